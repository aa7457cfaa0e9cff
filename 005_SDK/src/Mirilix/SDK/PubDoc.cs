using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Mirilix.SDK
{
	/// <summary>
	/// The PDF document being built: collects the PostScript page files the native documents
	/// print, plus bookmarks, links, document properties, text stamps and signature fields, and
	/// hands them on to the converter (Ghostscript) in SaveAs.
	/// </summary>
	/// <remarks>
	/// Page numbers: 0 is the current page, i.e. the last page added moved by PageOffset (the
	/// plug-ins set PageOffset to -(pages plotted - 1) and step it up page by page); any other
	/// number is the 1-based page of the document.
	/// </remarks>
	public class PubDoc
	{
		private const string CONVERTER = "gs";

		private static readonly NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;

		private ArrayList m_oPsFiles = new ArrayList();
		private int m_nPageCount;
		private int m_nPageOffset;
		private JobOpts m_oJobOpts;

		private ArrayList m_oBookmarks = new ArrayList();
		private ArrayList m_oAnnotations = new ArrayList();
		private ArrayList m_oSignatures = new ArrayList();
		private ArrayList m_oStamps = new ArrayList();
		private ArrayList m_oDocInfo = new ArrayList();
		private ArrayList m_oDocView = new ArrayList();

		private string m_sConverterError = "";

		public PubDoc()
		{
		}

		#region Pages

		/// <summary>
		/// A new temporary file name (without extension) for the next PostScript page file.
		/// </summary>
		public string GetTempPsFileName()
		{
			return Path.Combine(Path.GetTempPath(), "pb" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Adds a printed PostScript file holding pPageCount pages. 0 = ok, -1 = the file is missing.
		/// </summary>
		public int AddPage(string pPsFile, int pPageCount, JobOpts pJobOpts, int pFlags)
		{
			if (pPsFile == null || !File.Exists(pPsFile))
				return -1;

			m_oPsFiles.Add(pPsFile);
			m_nPageCount += pPageCount;
			if (pJobOpts != null)
				m_oJobOpts = pJobOpts;

			return 0;
		}

		public int PageOffset
		{
			get { return m_nPageOffset; }
			set { m_nPageOffset = value; }
		}

		/// <summary>
		/// The 1-based page a page argument stands for (see remarks of the class).
		/// </summary>
		internal int ResolvePage(int pPage)
		{
			if (pPage == 0)
				return m_nPageCount + m_nPageOffset;

			return pPage;
		}

		#endregion

		#region Bookmarks

		public void AddJumpToPageBookmark(string pTitle, int pChildCount, int pColor, int pStyle, int pPage)
		{
			AddBookmark(pTitle, pChildCount, pColor, pStyle, "/Page " + ResolvePage(pPage) + " /View [/XYZ null null null]");
		}

		public void AddHyperlinkBookmark(string pTitle, int pChildCount, int pColor, int pStyle, int pPage, string pUrl)
		{
			AddBookmark(pTitle, pChildCount, pColor, pStyle, "/Action << /Subtype /URI /URI " + PdfString(pUrl) + " >>");
		}

		public void AddLinkToFileBookmark(string pTitle, int pChildCount, int pColor, int pStyle, int pPage, string pFile)
		{
			AddBookmark(pTitle, pChildCount, pColor, pStyle, "/Action /Launch /File " + PdfString(pFile));
		}

		public void AddSnapshotViewBookmark(string pTitle, int pChildCount, int pColor, int pStyle, int pPage,
			double pX1, double pY1, double pX2, double pY2)
		{
			AddBookmark(pTitle, pChildCount, pColor, pStyle, "/Page " + ResolvePage(pPage) + " /View [/FitR "
				+ Num(Math.Min(pX1, pX2)) + " " + Num(Math.Min(pY1, pY2)) + " "
				+ Num(Math.Max(pX1, pX2)) + " " + Num(Math.Max(pY1, pY2)) + "]");
		}

		/// <summary>
		/// One outline entry; its pChildCount children are the entries added right after it.
		/// pColor is an ARGB value, pStyle 0 regular, 1 italic, 2 bold, 3 bold italic.
		/// </summary>
		private void AddBookmark(string pTitle, int pChildCount, int pColor, int pStyle, string pTarget)
		{
			StringBuilder sb = new StringBuilder("[ /Title ");
			sb.Append(PdfText(pTitle));
			if (pChildCount > 0)
				sb.Append(" /Count ").Append(pChildCount);
			sb.Append(" ").Append(pTarget);
			sb.Append(" /C [").Append(Color(pColor)).Append("]");
			if (pStyle != 0)
				sb.Append(" /F ").Append(pStyle & 3);
			sb.Append(" /OUT pdfmark");
			m_oBookmarks.Add(sb.ToString());
		}

		#endregion

		#region Annotations

		/// <summary>
		/// A link on page pPage (rectangle in points) to a URL.
		/// </summary>
		public void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pUrl)
		{
			m_oAnnotations.Add("[ /Rect " + Rect(pX1, pY1, pX2, pY2) + " /Border [0 0 0] /Action << /Subtype /URI /URI "
				+ PdfString(pUrl) + " >> /Subtype /Link /SrcPg " + ResolvePage(pPage) + " /ANN pdfmark");
		}

		/// <summary>
		/// A link on page pPage (rectangle in points) to page pTargetPage of this document.
		/// </summary>
		public void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, int pTargetPage)
		{
			m_oAnnotations.Add("[ /Rect " + Rect(pX1, pY1, pX2, pY2) + " /Border [0 0 0] /Page " + pTargetPage
				+ " /View [/XYZ null null null] /Subtype /Link /SrcPg " + ResolvePage(pPage) + " /ANN pdfmark");
		}

		/// <summary>
		/// An empty (unsigned) signature field named pName on page pPage.
		/// </summary>
		public void AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription)
		{
			m_oSignatures.Add(new object[] { ResolvePage(pPage), Rect(pX1, pY1, pX2, pY2), pName, pDescription });
		}

		/// <summary>
		/// A stamp for page pPage; it takes effect when the caller Writes it.
		/// </summary>
		public PubDocStamp AddStamp(int pPage, double pRotation)
		{
			return new PubDocStamp(this, ResolvePage(pPage), pRotation);
		}

		internal void WriteStamp(PubDocStamp pStamp)
		{
			m_oStamps.Add(pStamp);
		}

		/// <summary>
		/// Drops the links, signature fields and stamps placed so far.
		/// </summary>
		public void ClearAnnotations()
		{
			m_oAnnotations.Clear();
			m_oSignatures.Clear();
			m_oStamps.Clear();
		}

		#endregion

		#region Document properties

		public void SetDocInfo(string pTitle, string pAuthor, DateTime pCreated, DateTime pModified)
		{
			AddCustomInfo("Title", pTitle);
			AddCustomInfo("Author", pAuthor);
			SetInfo("CreationDate", PdfDate(pCreated));
			SetInfo("ModDate", PdfDate(pModified));
		}

		public void AddCustomInfo(string pName, string pValue)
		{
			if (pName == null || pName.Length == 0 || pValue == null)
				return;

			SetInfo(pName, PdfText(pValue));
		}

		private void SetInfo(string pName, string pValue)
		{
			for (int i = 0; i < m_oDocInfo.Count; i++)
			{
				if (((string[])m_oDocInfo[i])[0] == pName)
				{
					m_oDocInfo.RemoveAt(i);
					break;
				}
			}
			m_oDocInfo.Add(new string[] { pName, pValue });
		}

		/// <summary>
		/// A viewer setting of the document catalog, e.g. ("PageMode", "/UseOutlines").
		/// </summary>
		public void SetDocView(string pKey, string pValue)
		{
			m_oDocView.Add("/" + pKey + " " + pValue);
		}

		#endregion

		#region Save

		public string ConverterErrorDescription
		{
			get { return m_sConverterError; }
		}

		/// <summary>
		/// The save dialog: returns the chosen file name, "" if cancelled.
		/// </summary>
		public string ShowSaveAs(int pHwnd, string pDefaultPath, string pAppName, JobOpts pJobOpts)
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "PDF Files (*.pdf)|*.pdf";
				dlg.DefaultExt = "pdf";
				dlg.OverwritePrompt = true;
				if (pDefaultPath != null && pDefaultPath.Length > 0)
				{
					dlg.FileName = Path.GetFileName(pDefaultPath);
					string dir = Path.GetDirectoryName(pDefaultPath);
					if (dir != null && dir.Length > 0)
						dlg.InitialDirectory = dir;
				}

				DialogResult res = dlg.ShowDialog(PushbuttonPub.Owner(new IntPtr(pHwnd)));
				return res == DialogResult.OK ? dlg.FileName : "";
			}
		}

		/// <summary>
		/// Converts the collected pages into pTargetFile with the settings of pAppName
		/// (HKCU\SOFTWARE\Mirilix Software\Brewery\V45\pAppName and its Encryption key).
		/// </summary>
		public pbSaveAsResultEnu SaveAs(int pHwnd, int pProductCode, string pTargetFile, string pAppName)
		{
			m_sConverterError = "";

			if (pTargetFile == null || pTargetFile.Trim().Length == 0)
				return pbSaveAsResultEnu.BlankTargetFileName;

			if (m_oPsFiles.Count == 0)
				return pbSaveAsResultEnu.NoPsFiles;

			if (!Path.GetExtension(pTargetFile).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
				return pbSaveAsResultEnu.FileTypeNotAvail;

			string regPath = AConversionSettings.BREW_REG_ROOT + pAppName;
			string optsFile = GetTempPsFileName() + ".ps";
			string marksFile = GetTempPsFileName() + ".ps";
			string tempPdf = GetTempPsFileName() + ".pdf";
			try
			{
				ArrayList args = new ArrayList();
				args.Add("-q");
				args.Add("-dNOPAUSE");
				args.Add("-dBATCH");
				args.Add("-dSAFER");
				args.Add("-sDEVICE=pdfwrite");
				if (m_oStamps.Count > 0)
					args.Add("-dALLOWPSTRANSPARENCY");

				try
				{
					AddJobOptions(args, regPath);
					AddEncryption(args, regPath);
					File.WriteAllText(optsFile, StampProlog(), Encoding.ASCII);
				}
				catch (Exception e)
				{
					m_sConverterError = e.Message;
					return pbSaveAsResultEnu.AddingJobOptionsFailed;
				}

				try
				{
					File.WriteAllText(marksFile, PdfMarks(), Encoding.ASCII);
				}
				catch (Exception e)
				{
					m_sConverterError = e.Message;
					return pbSaveAsResultEnu.AddingPdfMarksFailed;
				}

				args.Add("-sOutputFile=" + tempPdf);
				args.Add(optsFile);
				args.AddRange(m_oPsFiles);
				args.Add(marksFile);

				pbSaveAsResultEnu res = RunConverter((string[])args.ToArray(typeof(string)), tempPdf);
				if (res != pbSaveAsResultEnu.SaveAsSuccessful)
					return res;

				try
				{
					if (File.Exists(pTargetFile))
						File.Delete(pTargetFile);
				}
				catch (Exception e)
				{
					m_sConverterError = e.Message;
					return pbSaveAsResultEnu.DeleteExistingTargetFailed;
				}

				try
				{
					File.Move(tempPdf, pTargetFile);
				}
				catch (Exception e)
				{
					m_sConverterError = e.Message;
					return pbSaveAsResultEnu.MoveToTargetFailed;
				}

				if (ReadSetting(regPath, "DeleteTargetPs", "1") == "1")
				{
					foreach (string ps in m_oPsFiles)
					{
						try { File.Delete(ps); } catch (Exception) { }
					}
				}

				if (ReadSetting(regPath, "OpenInViewer", "1") == "1")
				{
					try
					{
						Process.Start(pTargetFile);
					}
					catch (Exception e)
					{
						m_sConverterError = e.Message;
						return pbSaveAsResultEnu.ViewerNotInstalled;
					}
				}

				return pbSaveAsResultEnu.SaveAsSuccessful;
			}
			finally
			{
				foreach (string f in new string[] { optsFile, marksFile, tempPdf })
				{
					try { if (File.Exists(f)) File.Delete(f); } catch (Exception) { }
				}
			}
		}

		private pbSaveAsResultEnu RunConverter(string[] pArgs, string pOutFile)
		{
			StringBuilder cmd = new StringBuilder();
			foreach (string a in pArgs)
			{
				if (cmd.Length > 0)
					cmd.Append(' ');
				cmd.Append('"').Append(a.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
			}

			ProcessStartInfo psi = new ProcessStartInfo(CONVERTER, cmd.ToString());
			psi.UseShellExecute = false;
			psi.CreateNoWindow = true;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;

			Process p;
			try
			{
				p = Process.Start(psi);
			}
			catch (Win32Exception e)
			{
				m_sConverterError = CONVERTER + ": " + e.Message;
				return pbSaveAsResultEnu.ConverterNotAvail;
			}

			using (p)
			{
				System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				m_sConverterError = (output + err.Result).Trim();

				if (p.ExitCode != 0 || !File.Exists(pOutFile) || new FileInfo(pOutFile).Length == 0)
				{
					if (m_sConverterError.Length == 0)
						m_sConverterError = CONVERTER + " exit code " + p.ExitCode;
					return pbSaveAsResultEnu.ConverterFailed;
				}
			}
			return pbSaveAsResultEnu.SaveAsSuccessful;
		}

		/// <summary>
		/// The job options and the converter settings (ColorDepth) as converter switches.
		/// </summary>
		private void AddJobOptions(ArrayList pArgs, string pRegPath)
		{
			if (m_oJobOpts != null)
				m_oJobOpts.AddConverterSwitches(pArgs);

			int colorDepth = int.Parse(ReadSetting(pRegPath, "ColorDepth", "4"), NFI);
			if (colorDepth == (int)pbColorDepthEnu.cMonochrome || colorDepth == (int)pbColorDepthEnu.cGrayScale)
			{
				pArgs.Add("-sColorConversionStrategy=Gray");
				pArgs.Add("-dProcessColorModel=/DeviceGray");
			}
		}

		/// <summary>
		/// The PDF Security settings (Encryption key): "Owner" = open password, "Permissions" =
		/// master password plus the allowed actions.
		/// </summary>
		private void AddEncryption(ArrayList pArgs, string pRegPath)
		{
			string key = pRegPath + "\\Encryption";
			bool open = ReadSetting(key, "Owner", "0") == "1";
			bool master = ReadSetting(key, "Permissions", "0") == "1";
			if (!open && !master)
				return;

			string openPw = open ? Encryption.Decrypt(ReadSetting(key, "OwnerPW", "")) : "";
			string masterPw = master ? Encryption.Decrypt(ReadSetting(key, "PermissionsPW", "")) : "";
			if (openPw == null) openPw = "";
			if (masterPw == null) masterPw = "";

			int permissions = -4;
			if (master)
			{
				permissions = unchecked((int)0xFFFFF0C0);
				if (ReadSetting(key, "EnablePrinting", "0") == "1")
				{
					permissions |= 4;
					if (ReadSetting(key, "PrintQuality", "0") == "0")
						permissions |= 2048;
				}
				if (ReadSetting(key, "Modify", "0") == "1")
					permissions |= 8;
				if (ReadSetting(key, "Copy", "0") == "1")
					permissions |= 16 | 512;
				if (ReadSetting(key, "Annotations", "0") == "1")
					permissions |= 32;
				if (ReadSetting(key, "Sign", "0") == "1")
					permissions |= 256;
				if (ReadSetting(key, "Insert", "0") == "1")
					permissions |= 1024;
			}

			pArgs.Add("-sOwnerPassword=" + (masterPw.Length > 0 ? masterPw : openPw));
			if (openPw.Length > 0)
				pArgs.Add("-sUserPassword=" + openPw);
			pArgs.Add("-dPermissions=" + permissions.ToString(NFI));
			pArgs.Add("-dEncryptionR=3");
			pArgs.Add("-dKeyLength=128");
		}

		private static string ReadSetting(string pRegPath, string pName, string pDefault)
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(pRegPath);
			if (key == null)
				return pDefault;

			object val = key.GetValue(pName, pDefault);
			key.Close();
			return val == null ? pDefault : Convert.ToString(val, NFI);
		}

		/// <summary>
		/// PostScript run before the pages: draws the written stamps over their pages.
		/// </summary>
		private string StampProlog()
		{
			StringBuilder sb = new StringBuilder("%!PS\n");
			if (m_oStamps.Count == 0)
				return sb.ToString();

			Hashtable pages = new Hashtable();
			foreach (PubDocStamp stamp in m_oStamps)
			{
				pages[stamp.Page] = (pages[stamp.Page] as string) + stamp.ToPostScript();
			}

			sb.Append("currentglobal true setglobal\n");
			sb.Append("globaldict /MxPage 0 put\n");
			sb.Append("globaldict /MxStamps ").Append(pages.Count).Append(" dict put\n");
			foreach (DictionaryEntry e in pages)
			{
				sb.Append("globaldict /MxStamps get ").Append(e.Key).Append(" {\n").Append(e.Value).Append("} put\n");
			}
			sb.Append("<< /EndPage { exch pop 2 ne dup {\n");
			sb.Append("  globaldict /MxPage 2 copy get 1 add put\n");
			sb.Append("  globaldict /MxStamps get globaldict /MxPage get 2 copy known\n");
			sb.Append("  { get gsave initgraphics userdict begin exec end grestore } { pop pop } ifelse\n");
			sb.Append("} if } bind >> setpagedevice\n");
			sb.Append("setglobal\n");
			return sb.ToString();
		}

		/// <summary>
		/// The pdfmark file run after the pages: document info, viewer settings, outline, links
		/// and signature fields.
		/// </summary>
		private string PdfMarks()
		{
			StringBuilder sb = new StringBuilder("%!PS\n");
			if (m_oDocInfo.Count > 0)
			{
				sb.Append("[");
				foreach (string[] info in m_oDocInfo)
				{
					sb.Append(" ").Append(PdfName(info[0])).Append(" ").Append(info[1]);
				}
				sb.Append(" /DOCINFO pdfmark\n");
			}
			foreach (string view in m_oDocView)
			{
				sb.Append("[ ").Append(view).Append(" /DOCVIEW pdfmark\n");
			}
			foreach (string mark in m_oBookmarks)
			{
				sb.Append(mark).Append('\n');
			}
			foreach (string mark in m_oAnnotations)
			{
				sb.Append(mark).Append('\n');
			}
			if (m_oSignatures.Count > 0)
			{
				StringBuilder fields = new StringBuilder();
				for (int i = 0; i < m_oSignatures.Count; i++)
				{
					object[] sig = (object[])m_oSignatures[i];
					string name = "{MxSig" + i + "}";
					sb.Append("[ /_objdef ").Append(name).Append(" /Subtype /Widget /FT /Sig /F 4 /T ").Append(PdfText((string)sig[2]));
					sb.Append(" /TU ").Append(PdfText((string)sig[3])).Append(" /Rect ").Append(sig[1]);
					sb.Append(" /SrcPg ").Append(sig[0]).Append(" /ANN pdfmark\n");
					fields.Append(' ').Append(name);
				}
				sb.Append("[ {Catalog} << /AcroForm << /Fields [").Append(fields).Append(" ] >> >> /PUT pdfmark\n");
			}
			return sb.ToString();
		}

		#endregion

		#region PDF syntax

		internal static string Num(double pValue)
		{
			return pValue.ToString("0.###", NFI);
		}

		private static string Rect(double pX1, double pY1, double pX2, double pY2)
		{
			return "[" + Num(Math.Min(pX1, pX2)) + " " + Num(Math.Min(pY1, pY2)) + " "
				+ Num(Math.Max(pX1, pX2)) + " " + Num(Math.Max(pY1, pY2)) + "]";
		}

		internal static string Color(int pArgb)
		{
			return Num(((pArgb >> 16) & 255) / 255.0) + " " + Num(((pArgb >> 8) & 255) / 255.0) + " " + Num((pArgb & 255) / 255.0);
		}

		private static string PdfDate(DateTime pTime)
		{
			return "(D:" + pTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ")";
		}

		/// <summary>
		/// A text string (UTF-16 with byte order mark, as hex).
		/// </summary>
		internal static string PdfText(string pText)
		{
			StringBuilder sb = new StringBuilder("<FEFF");
			foreach (char c in pText ?? "")
			{
				sb.Append(((int)c).ToString("X4"));
			}
			return sb.Append('>').ToString();
		}

		/// <summary>
		/// A byte string (URLs, file names).
		/// </summary>
		internal static string PdfString(string pText)
		{
			StringBuilder sb = new StringBuilder("(");
			foreach (char c in pText ?? "")
			{
				if (c == '(' || c == ')' || c == '\\')
					sb.Append('\\').Append(c);
				else if (c < 32 || c > 126)
					sb.Append('\\').Append(Convert.ToString(c & 255, 8).PadLeft(3, '0'));
				else
					sb.Append(c);
			}
			return sb.Append(')').ToString();
		}

		private static string PdfName(string pName)
		{
			StringBuilder sb = new StringBuilder("/");
			foreach (byte b in Encoding.UTF8.GetBytes(pName))
			{
				if (b > 32 && b < 127 && "()<>[]{}/%#".IndexOf((char)b) < 0)
					sb.Append((char)b);
				else
					sb.Append('#').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		#endregion
	}
}
