// Stand-in for PrintDWF.exe, the outside program that prints a DWF file's sheets to the Mirilix PDF printer
// (HKLM\Software\Mirilix Software\Pushbutton PDF\AutoCAD\DWF, value BBDWFPrint). Run as `PrintDWF.exe "<list file>"`,
// the list file holding the DWF path and the output path (<folder>\<name>.ps). It writes one PostScript file per sheet,
// <folder>\<name>_<i>_0.ps (i = 1..), through the printer stand-in; a DWF package (a zip) has one sheet per .w2d
// section, any other file counts as one sheet. The page names the DWF and the sheet: the drawing itself is not rendered.
// Exit codes as PrintDWF's: -1 bad arguments, 2 file not found, 3 exception, 0 done.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Mirilix.Stubs;

public static class PrintDwf
{
	public static int Main(string[] args)
	{
		try
		{
			if (args.Length < 1 || !File.Exists(args[0]))
				return -1;
			string[] lines = File.ReadAllLines(args[0]);
			if (lines.Length < 2)
				return -1;
			string dwf = lines[0].Replace('\\', Path.DirectorySeparatorChar), output = lines[1].Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(dwf))
				return 2;

			List<string> sheets = new List<string>();
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(dwf))
					foreach (ZipArchiveEntry entry in zip.Entries)
						if (entry.Name.EndsWith(".w2d", StringComparison.OrdinalIgnoreCase))
							sheets.Add(Path.GetFileNameWithoutExtension(entry.Name));
			}
			catch (InvalidDataException)
			{
			}
			if (sheets.Count == 0)
				sheets.Add("Sheet 1");

			string pre = Path.Combine(Path.GetDirectoryName(output), Path.GetFileNameWithoutExtension(output));
			for (int i = 0; i < sheets.Count; i++)
			{
				IList<string[]> pages = new List<string[]> { new string[] { Path.GetFileName(dwf), sheets[i] } };
				PdfPrinter.WritePostScript(pre + "_" + (i + 1) + "_0" + Path.GetExtension(output), pages);
			}
			return 0;
		}
		catch (Exception ex)
		{
			Console.Error.WriteLine(ex);
			return 3;
		}
	}
}
