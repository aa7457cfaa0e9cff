using System;

namespace FTPClientApp
{
	public partial class FTPClientItem
	{
		// listing format of the line: 0 UNIX, 1 UNIX without group (WS_FTP 5.02), 2 NetWare, 3 NetPresenz,
		// 4 and 5 not parsed, 6 WINDOWS (Microsoft FTP Service); the parsers switch it as the columns tell
		int mType;

		/// <summary>
		/// Splits the LIST line into its blank-separated columns and hands each one, with its start and
		/// end, to the parser of the line's format: a leading digit is a WINDOWS line ("05-24-07  01:25PM"),
		/// rights in brackets in the second column a NetWare line ("d [RWCEAFMS] ..."), anything else UNIX.
		/// </summary>
		private void SetupParts()
		{
			try
			{
				if (Char.IsDigit(mItemData[0]))
				{
					mType=6;
				}
				else if (mItemData.Length>2 && mItemData[2]=='[')
				{
					mType=2;
				}
				else
				{
					mType=0;
				}

				int pColumn=0;
				int pStart=0;
				while (pStart<mItemData.Length)
				{
					if (Char.IsWhiteSpace(mItemData[pStart]))
					{
						pStart++;
						continue;
					}
					int pEnd=pStart;
					while (pEnd<mItemData.Length && !Char.IsWhiteSpace(mItemData[pEnd]))
					{
						pEnd++;
					}
					switch (mType)
					{
						case 0:
							ProcessUnixType1(pColumn, pStart, pEnd);
							break;
						case 1:
							ProcessUnixType2(pColumn, pStart, pEnd);
							break;
						case 2:
							ProcessNetware(pColumn, pStart, pEnd);
							break;
						case 3:
							ProcessNetPresenz(pColumn, pStart, pEnd);
							break;
						case 4:
							ProcessFormat4(pColumn, pStart, pEnd);
							break;
						case 5:
							ProcessFormat5(pColumn, pStart, pEnd);
							break;
						case 6:
							ProcessWindows(pColumn, pStart, pEnd);
							break;
					}
					pColumn++;
					pStart=pEnd;
				}
			}
			catch (Exception excp)
			{
				FormRalroZo.log.Err(mClassName+"SetupParts", mItemData, excp);
			}
		}
	}
}
