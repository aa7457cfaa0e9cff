// Stand-in for the product's PDF printer driver.
// The printer is a folder (MIRILIX_PRINTER_DIR, else ~/.mirilix-printer) holding page.txt (size of the next page)
// and forms.txt (paper forms); the native winspool/gdi32 stand-in (stubs/native) reads and writes the same files.
// Under Mono, System.Drawing prints through libcups: the printer points it at the native stand-in's CUPS functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Stubs
{
	public static class PdfPrinter
	{
		public const string Name = "Mirilix PDF";

		// the page layout of WritePostScript (points): Courier, first line Top below the top edge, lines Line apart,
		// Left from the left edge; a character is CharWidth wide
		public const double Top = 48, Line = 12, Left = 36, FontSize = 10, CharWidth = 6;

		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

		// Installing the printer's driver for Mono: System.Drawing's "libcups" is mapped to libmirilix-native.so.
		static PdfPrinter()
		{
			if (!OnMono)
			{
				return;
			}
			try
			{
				string native = Path.Combine(Path.GetDirectoryName(new Uri(typeof(PdfPrinter).Assembly.CodeBase).LocalPath), "libmirilix-native.so");
				mono_dllmap_insert(mono_image_loaded(typeof(System.Drawing.Printing.PrintDocument).Assembly.GetName().Name), "libcups", null, native, null);
			}
			catch (Exception)
			{
			}
		}

		[DllImport("libcups")]
		private static extern int cupsPrintFile(string printer, string file, string title, int numOptions, IntPtr options);

		// Prints a PostScript file on the printer; its port hands the job on (see stubs/native).
		public static bool PrintFile(string psPath, string title)
		{
			return cupsPrintFile(Name, psPath, title, 0, IntPtr.Zero) > 0;
		}

		[DllImport("__Internal")]
		private static extern IntPtr mono_image_loaded(string name);

		[DllImport("__Internal")]
		private static extern void mono_dllmap_insert(IntPtr image, string dll, string func, string targetDll, string targetFunc);

		public static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("MIRILIX_PRINTER_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mirilix-printer");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		private static string PageFile => Path.Combine(Folder, "page.txt");

		private static string FormsFile => Path.Combine(Folder, "forms.txt");

		public static void SetPageSize(double widthPt, double heightPt, int orientation, int dpi, int color)
		{
			File.WriteAllText(PageFile, string.Format(Inv, "{0} {1} {2} {3} {4}\n", widthPt, heightPt, orientation, dpi, color));
		}

		public static void ResetPageSize()
		{
			SetPageSize(612, 792, 1, 600, 2);
		}

		private static string[] ReadPage()
		{
			if (!File.Exists(PageFile))
			{
				ResetPageSize();
			}
			return File.ReadAllText(PageFile).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public static void GetPageSize(out double widthPt, out double heightPt)
		{
			string[] p = ReadPage();
			widthPt = double.Parse(p[0], Inv);
			heightPt = double.Parse(p[1], Inv);
		}

		public static int GetColor()
		{
			string[] p = ReadPage();
			return p.Length > 4 ? int.Parse(p[4], Inv) : 2;
		}

		public static IList<string[]> GetForms()
		{
			if (!File.Exists(FormsFile))
			{
				File.WriteAllText(FormsFile, "Letter\t612\t792\nLegal\t612\t1008\nTabloid\t792\t1224\nA4\t595.28\t841.89\nA3\t841.89\t1190.55\nA5\t419.53\t595.28\n");
			}
			List<string[]> forms = new List<string[]>();
			foreach (string line in File.ReadAllLines(FormsFile))
			{
				string[] f = line.Split('\t');
				if (f.Length >= 3)
				{
					forms.Add(new[] { f[0], f[1], f[2] });
				}
			}
			return forms;
		}

		public static void AddForm(string name, double widthPt, double heightPt)
		{
			DeleteForm(name);
			File.AppendAllText(FormsFile, string.Format(Inv, "{0}\t{1}\t{2}\n", name, widthPt, heightPt));
			if (OnMono)
			{
				// Mono keeps a printer's papers from its first use; listing the printers again reloads them.
				System.Drawing.Printing.PrinterSettings.InstalledPrinters.GetEnumerator();
			}
		}

		public static void DeleteForm(string name)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string[] f in GetForms())
			{
				if (f[0] != name)
				{
					sb.Append(string.Join("\t", f)).Append('\n');
				}
			}
			File.WriteAllText(FormsFile, sb.ToString());
		}

		public static void WritePostScript(string psPath, IList<string[]> pages)
		{
			GetPageSize(out double w, out double h);
			StringBuilder ps = new StringBuilder();
			ps.Append("%!PS-Adobe-3.0\n");
			ps.AppendFormat(Inv, "%%BoundingBox: 0 0 {0} {1}\n", (int)Math.Ceiling(w), (int)Math.Ceiling(h));
			ps.AppendFormat(Inv, "%%Pages: {0}\n%%EndComments\n", pages.Count);
			for (int i = 0; i < pages.Count; i++)
			{
				ps.AppendFormat(Inv, "%%Page: {0} {0}\n", i + 1);
				ps.AppendFormat(Inv, "<< /PageSize [{0} {1}] >> setpagedevice\n/Courier findfont {2} selectfont\n", w, h, FontSize);
				double y = h - Top;
				foreach (string line in pages[i] ?? new string[0])
				{
					ps.AppendFormat(Inv, "{0} {1} moveto ({2}) show\n", Left, y, Escape(line));
					y -= Line;
				}
				ps.Append("showpage\n");
			}
			ps.Append("%%EOF\n");
			File.WriteAllText(psPath, ps.ToString(), Encoding.ASCII);
		}

		private static string Escape(string s)
		{
			return (s ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
		}
	}
}
