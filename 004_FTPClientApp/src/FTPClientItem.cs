/*
 * Turns the lines of a remote directory listing into list-view rows and sorts them. StringsToItems
 * builds one FTPClientItem per usable line. The constructor passes each line through the Process*
 * column handlers and the Set* helpers, which fill shared fields: name, size, attributes, owner,
 * group, date and the directory flag. SetupDisplayColumns then reads those fields once to build
 * the subitems, so every field must be set before it runs. ListViewItemComparer orders the rows by
 * those subitem positions, with ".." kept first and directories ahead of files.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using Mirilix.Utilities;
namespace FTPClientApp
{
	public partial class FTPClientItem : System.Windows.Forms.ListViewItem
	{
		/// <summary>
		/// Prefix for log entries, joined with the method name.
		/// </summary>
		static string mClassName="FTPClientItem.";
		/// <summary>
		/// A fixed en-US culture without user overrides, so month names such as "May" and AM/PM
		/// markers parse the same on any machine.
		/// </summary>
		static IFormatProvider mFP=new CultureInfo("en-US", false);
		FTPClient mFTPClient;
		string mItemData, mName, mName2;
		bool mDir;
		int mCount;
		long mSize;
		string mAttrib, mUser, mGroup;
		DateTime mDTStamp;
		/// <summary>
		/// Remote path copied at construction, so it stays the directory the item was listed from
		/// even if the client later moves elsewhere.
		/// </summary>
		string dirpath;
		/// <summary>
		/// Holds the Windows date column until the time column arrives in the next call, when both
		/// are parsed together.
		/// </summary>
		string mConcatName;

		/// <summary>
		/// Returns null rather than a partial array if anything throws. Example: with RemotePath
		/// "/pub" and no ".." line in the listing, a ".." item is appended at the end. With
		/// RemotePath "/" (length 1) none is added.
		/// </summary>
		public static FTPClientItem[] StringsToItems(string[] pData, FTPClient pFTPClient)
		{
			try
			{
				bool pHaveParent=false;
				FTPClientItem mFTPClientItem=null;
				ArrayList pAL=new ArrayList();

				foreach (string pStr in pData)
				{
					// Lines of 25 characters or fewer are skipped, which drops blanks and short
					// header lines.
					if (pStr.Length>25)
					{
						mFTPClientItem=new FTPClientItem(pStr, pFTPClient);
						if (mFTPClientItem.Name=="..")
						{
							pHaveParent=true;
						}
						// don't allow this because it gets in the way of getting back levels
						if (mFTPClientItem.Name!=".")
						{
							pAL.Add(mFTPClientItem);
						}
					}
				}
				if (pFTPClient.RemotePath.Length>1 && !pHaveParent)
				{
					mFTPClientItem=new FTPClientItem("..", pFTPClient);
					pAL.Add(mFTPClientItem);
				}
				return (FTPClientItem[])pAL.ToArray(typeof(FTPClientItem));
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"StringToItems", null, excp);
				return null;
			}
		}
		/// <summary>
		/// A ".." item skips parsing, so its size, date, attributes, user and group stay at their
		/// defaults.
		/// </summary>
		public FTPClientItem(string pItemData, FTPClient pFTPClient)
		{
			mItemData=pItemData;
			mFTPClient=pFTPClient;
			dirpath=mFTPClient.RemotePath;
			if (mItemData != "..")
			{
				this.SetupParts();
			}
			else
			{
				mName ="..";
				mDir=true;
			}
			this.SetupDisplayColumns();
		}
		/// <summary>
		/// UNIX-STYLE / Secure Computing FTP Server 
		/// </summary>
		private void ProcessUnixType1(int pColumnType, int pStart, int pEnd)
		{
			// Handles one column, identified by pColumnType, whose text runs from pStart to pEnd.
			// The date case reads a fixed 12 characters from pStart, e.g. "May 24 13:25", so it
			// spans what would be columns 5 to 7.
			try
			{
				mType=0;
				switch (pColumnType)
				{
					case 0:
						this.SetAttrib(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 1:
						// A non-numeric link count means the line follows the NetPresenz layout,
						// so the same column is handed to that handler instead.
						if (!this.SetCount(mItemData.Substring(pStart, pEnd-pStart)))
						{
							ProcessNetPresenz(pColumnType, pStart, pEnd);
						}
						break;
					case 2:
						mUser=mItemData.Substring(pStart, pEnd-pStart);
						break;
					case 3:
						mGroup=mItemData.Substring(pStart, pEnd-pStart);
						// If the group column holds a number, the line has no group column. That
						// number is kept as the size, the group is cleared and mType becomes 1.
						if (this.SetSize(mGroup))
						{
							mType=1;
							mGroup="";
						}
						break;
					case 4:
						this.SetSize(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 5:
						this.SetUnixDate(mItemData.Substring(pStart, 12));
						break;
					case 8:
						this.SetName(mItemData.Substring(pStart).Trim());
						break;
				}

			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"ProcessUnixType1", null, excp);
			}
		}

		/// <summary>
		/// UNIX-STYLE / WS_FTP Server 5.02
		/// </summary>
		private void ProcessUnixType2(int pColumnType, int pStart, int pEnd)
		{
			// Assumes no group column, with the size in column 3, and corrects this in column 4 if
			// that guess is wrong.
			try
			{
				mType=1;
				switch (pColumnType)
				{
					case 0:
						this.SetAttrib(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 1:
						this.SetCount(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 2:
						mUser=mItemData.Substring(pStart, pEnd-pStart);
						break;
					case 3:
						this.SetSize(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 4:
						string pStr=mItemData.Substring(pStart, pEnd-pStart);
						// SetSize zeroes mSize on failure, so the column-3 value is saved first.
						// Example: a line with "100" in column 3 and "2048" in column 4 ends with
						// mSize 2048, mGroup "100" and mType 0. If column 4 is a date, mSize goes
						// back to 100.
						long pSaveCount=mSize;
						if (this.SetSize(pStr))
						{
							mType=0;
							mGroup=pSaveCount.ToString();
						}
						else
						{
							mSize=pSaveCount;
							this.SetUnixDate(mItemData.Substring(pStart, 12));
						}
						break;
					case 7:
						this.SetName(mItemData.Substring(pStart).Trim());
						break;
				}

			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"ProcessUnixType2", null, excp);
			}
		}
		/// <summary>
		/// NetWare
		/// </summary>
		private void ProcessNetware(int pColumnType, int pStart, int pEnd)
		{
			try
			{
				mType=2;
				switch (pColumnType)
				{
					case 0:
						this.SetAttrib(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 1:
						// The second NetWare column is appended to the attribute string from
						// column 0.
						mAttrib+=mItemData.Substring(pStart, pEnd-pStart);
						break;
					case 2:
						mUser=mItemData.Substring(pStart, pEnd-pStart);
						break;
					case 3:
						this.SetSize(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 4:
						this.SetUnixDate(mItemData.Substring(pStart, 12));
						break;
					case 7:
						this.SetName(mItemData.Substring(pStart).Trim());
						break;
				}

			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"ProcessNetware", null, excp);
			}
		}
		/// <summary>
		/// NetPresenz
		/// </summary>
		private void ProcessNetPresenz(int pColumnType, int pStart, int pEnd)
		{
			try
			{
				// Column 1 is ignored in this layout. The date is read as 12 characters from the
				// start of column 3.
				mType=3;
				switch (pColumnType)
				{
					case 0:
						this.SetAttrib(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 2:
						this.SetSize(mItemData.Substring(pStart, pEnd-pStart));
						break;
					case 3:
						this.SetUnixDate(mItemData.Substring(pStart, 12));
						break;
					case 6:
						this.SetName(mItemData.Substring(pStart).Trim());
						break;
				}

			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"ProcessNetPresenz", null, excp);
			}
		}
		private void ProcessFormat4(int pColumnType, int pStart, int pEnd)
		{
			mType=4;
		}
		private void ProcessFormat5(int pColumnType, int pStart, int pEnd)
		{
			mType=5;
		}

		/// <summary>
		/// WINDOWS-STYLE / Microsoft FTP Service
		/// </summary>
		private void ProcessWindows(int pColumnType, int pStart, int pEnd)
		{
			try
			{
				mType=6;

				switch (pColumnType)
				{
					case 0:
						mConcatName=mItemData.Substring(pStart, pEnd-pStart);
						break;
					case 1:
						mConcatName+=" "+mItemData.Substring(pStart, pEnd-pStart);
						this.SetWinDate(mConcatName);
						break;
					case 2:
						string pStr=mItemData.Substring(pStart, pEnd-pStart);

						// A "<DIR>" marker, in any letter case, marks a directory and leaves mSize
						// at 0. Otherwise the column is parsed as a size.
						if (pStr.Length>0 && pStr.ToLower().IndexOf("<dir>")>-1)
						{
							mDir=true;
						}
						else
						{
							this.SetSize(pStr);
						}
						break;
					case 3:
						this.SetName(mItemData.Substring(pStart).Trim());
						break;
				}

			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"ProcessWindows", null, excp);
			}
		}
		private void SetAttrib(string pAttrib)
		{
			try
			{
				mAttrib=pAttrib;
				if (mAttrib!=null && mAttrib.Length>0)
				{
					// drwx---r--, if begins with d is directory
					// a link (l) is treated as a directory too
					mDir=(mAttrib[0]=='d' || mAttrib[0]=='l' );
			   
				}
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"SetAttrib", null, excp);
			}
		}
		/// <summary>
		/// On failure the count becomes 1 and false is returned. ProcessUnixType1 uses that result
		/// to detect the layout.
		/// </summary>
		private bool SetCount(string pCount)
		{
			try
			{
				mCount=Int32.Parse(pCount);
				return true;
			}
			catch (Exception)
			{
				mCount=1;
				return false;
			}
		}
		private void SetUnixDate(string pDate)
		{
			try
			{
				// if need year MMMdyyyy
				// else MMMdH:mm
				string[] pFormat;
				pFormat=new string[] {"MMMdyyyy", "MMMdH:mm"};
				// A time-only listing has no year, so ParseExact supplies the current year. If
				// parsing fails, the error is logged and mDTStamp keeps its previous value.
				mDTStamp=DateTime.ParseExact(pDate, pFormat, mFP, DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AllowLeadingWhite);
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"SetUnixDate", "pDate : "+pDate, excp);
			}
		}
		private void SetWinDate(string pDate)
		{
			try
			{
				//05-24-07  01:25PM
				string[] pFormat;
				// The 12-hour AM/PM pattern is tried first, then the 24-hour one.
				pFormat=new string[] {"MM-dd-yy hh:mmtt", "MM-dd-yy HH:mm"};
				mDTStamp=DateTime.ParseExact(pDate, pFormat, mFP, DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AllowLeadingWhite);
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"SetWinDate", "pDate : "+pDate, excp);
			}
		}
		/// <summary>
		/// Zeroes mSize on failure. The Unix handlers use the result to tell numeric columns from
		/// others.
		/// </summary>
		private bool SetSize(string pSize)
		{
			try
			{
				mSize=Int64.Parse(pSize);
				return true;
			}
			catch (Exception)
			{
				mSize=0;
				return false;
			}
		}
		private void SetName(string pName)
		{
			try
			{
				mName=pName;
				// Splits link entries. Example: "lib -> usr/lib" gives mName "lib" and mName2
				// "usr/lib".
				if(mName.IndexOf("->")>-1)
				{
					mName2=mName.Substring(mName.IndexOf("->")+2).Trim();
					mName=mName.Substring(0, mName.IndexOf("->")).Trim();
				}
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"SetName", "pName : "+pName, excp);
			}
		}

		/// <summary>
		/// The subitem order (1 size, 2 type, 3 date, 4 attributes, 5 user, 6 group) is the column
		/// numbering that ListViewItemComparer relies on.
		/// </summary>
		private void SetupDisplayColumns()
		{
			try
			{
				//create columns 
				this.Text=mName;
				string pSize;
				if (mDir)
				{
					base.SubItems.Add("");
				}
				else
				{
					pSize=null;
					// Sizes shown in whole KB by integer division: 2048 gives "2 KB", 1500 gives
					// "1 KB". Any size from 1 to 1024 shows as "1 KB", and zero shows as "0 KB".
					if (mSize>1024)
					{
						pSize=(mSize/1024).ToString("#,0")+" KB";
					}
					else if (mSize>0)
					{
						pSize=(1).ToString("#,0")+" KB";
					}
					else
					{
						pSize=(0).ToString("#,0")+" KB";
					}
					base.SubItems.Add(pSize);
				}

				// Only the last extension is shown: "a.tar.gz" gives "gz".
				string pExt=Path.GetExtension(mName).Replace(".","");
				if (mDir)
				{
					base.SubItems.Add("Folder");
				}
				else if (pExt!="")
				{
					base.SubItems.Add(pExt);
				}
				else
				{
					base.SubItems.Add("File");
				}
				base.SubItems.Add(mDTStamp.ToString());
				if (mDir)
				{
					base.SubItems.Add("");
				}
				else
				{
					base.SubItems.Add(mAttrib);
				}
				base.SubItems.Add(mUser);
				base.SubItems.Add(mGroup);
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"SetupDisplayColumns", null, excp);
			}
		}
		/// <summary>
		/// Returns null on success, or the trimmed error message. mName changes only after the
		/// server call returns without throwing.
		/// </summary>
		public string Rename(string pNewName)
		{
			try
			{
				mFTPClient.RenameRemoteFile(mName, pNewName);
				mName=pNewName;
				return null;
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"Rename", pNewName, excp);
				return excp.Message.Trim();
			}
		}
		//getters
		public bool IsDir
		{
			get{return this.mDir;}
		}
		public int Count
		{
			get{return this.mCount;}
		}
		public long Size
		{
			get{return this.mSize;}
		}
		public string Attrib
		{
			get{return this.mAttrib;}
		}
		public string User
		{
			get{return this.mUser;}
		}
		public string Group
		{
			get{return this.mGroup;}
		}
		public string DTStampStr
		{
			get {return this.mDTStamp.ToString();}
		}
		public DateTime DTStamp
		{
			get{return this.mDTStamp;}
		}
		public string Name
		{
			get{return this.mName;}
		}
		public string DirPath
		{
			get{return dirpath;}
		}
		public override string ToString()
		{
			return this.mName;
		}
	}
}

/// <summary>
/// Sorts FTPClientItem rows for a list view. Comparisons use the item fields or subitem text
/// matching the chosen column, and ties are broken by name.
/// </summary>
internal class ListViewItemComparer : IComparer
{
	static string mName="ListViewItemComparer.";
	private int column;
	private bool inverted;
	/// <summary>
	/// Sorts by column 0, which uses the name only.
	/// </summary>
	public ListViewItemComparer(bool inverted)
	{
		this.column = 0;
		this.inverted=inverted;
	}
	public ListViewItemComparer(int column, bool inverted)
	{
		this.column = column;
		this.inverted=inverted;
	}
	public int Compare(object x, object y)
	{
		try
		{
			int r=0;

			if (x==null)
			{
				return -1;
			}
			if (y==null)
			{
				return 1;
			}
			
			FTPClientApp.FTPClientItem fx=(FTPClientApp.FTPClientItem)x;
			FTPClientApp.FTPClientItem fy=(FTPClientApp.FTPClientItem)y;
			
			// These early returns skip the inversion, so ".." stays on top in both sort
			// directions.
			if (fx.Name=="..")
			{
				return -1;
			}
			if (fy.Name=="..")
			{
				return 1;
			}
			// Directories come before files. Unlike the ".." rule, this order is flipped when
			// inverted.
			if (fx.IsDir && !fy.IsDir)
			{
				r=-1;
			}
			else if (!fx.IsDir && fy.IsDir)
			{
				r=1;
			}
			if (r==0)
			{
				switch(column) 
				{
					case 1:
						if (fx.Size<fy.Size)
						{
							r=-1;
						}
						else if (fx.Size>fy.Size)
						{
							r=1;
						}
						break;

					case 2:
						r=fx.SubItems[2].Text.CompareTo(fy.SubItems[2].Text);
						break;
		   
					case 3:
						if (fx.DTStamp<fy.DTStamp)
						{
							r=-1;
						}
						else if (fx.DTStamp>fy.DTStamp)
						{
							r=1;
						}
						break;
					case 4:
						// If x's value is null, the column is treated as a tie and the name
						// decides. String.CompareTo ranks any string above null.
						if (fx.Attrib==null)
						{
							break;
						}
						r=fx.Attrib.CompareTo(fy.Attrib);
						break;
					case 5:
						if (fx.User==null)
						{
							break;
						}
						r=fx.User.CompareTo(fy.User);
						break;
					case 6:
						if (fx.Group==null)
						{
							break;
						}
						r=fx.Group.CompareTo(fy.Group);
						break;
				}
			}
			if (r==0)
			{
				r=fx.Name.CompareTo(fy.Name);
			}
			if (inverted)
			{
				return r*-1;
			}
			return r;
		}
		catch (Exception excp)
		{
			FTPClientApp.FormRalroZo.log.Err(mName+"Compare", null, excp);
			// Any failure, such as a non-FTPClientItem argument, is logged and treated as equal.
			return 0;
		}
	}
}
