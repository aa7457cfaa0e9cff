using System;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

namespace Mirilix.Office.Library
{
	/// <summary>
	/// Finds the main window of an Office application that does not give its window handle itself.
	/// </summary>
	public class HwndHandler
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		/// <summary>
		/// Excel's main window (class "XLMAIN"), for Excel 2000 whose Hwnd holds only the low 16 bits; 0 if there is none.
		/// </summary>
		public static int GetHwndExcel(Excel.Application pExcelApp)
		{
			try
			{
				return FindWindow("XLMAIN", null).ToInt32();
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Word's main window (class "OpusApp"): found by giving Word a unique caption for a moment; 0 if there is none.
		/// </summary>
		public static int GetHwndWord(Word.Application pWordApp)
		{
			string caption = null;
			try
			{
				caption = pWordApp.Caption;
				string unique = "Mirilix " + Guid.NewGuid().ToString("N");
				pWordApp.Caption = unique;
				return FindWindow("OpusApp", unique).ToInt32();
			}
			catch (Exception)
			{
				return 0;
			}
			finally
			{
				if (caption != null)
					pWordApp.Caption = caption;
			}
		}
	}
}
