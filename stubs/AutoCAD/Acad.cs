// Stand-in for AutoCAD (acad.exe), started by 012's Stapler for a dropped .dwg when no AutoCAD plug-in is installed:
// `acad "<drawing>" /b "<script>"` (the program comes from HKCR\.dwg -> <ProgID>\shell\open\command). It runs the
// script's commands: -PLOT answered line by line (detailed? / layout / page setup / output device / write to file? /
// save page setup? / proceed?) plots the drawing on the Mirilix PDF printer stand-in as a job titled <drawing> (a page
// naming the drawing and layout: the drawing itself is not rendered), which the printer's port hands to the open
// Stapler or else leaves as <printer folder>/<drawing>.ps; QUIT ends. Exit code 0, 2 if the
// drawing or script is missing.
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Stubs;

public static class Acad
{
	public static int Main(string[] args)
	{
		string drawing = null, script = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (string.Equals(args[i], "/b", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
				script = args[++i];
			else if (drawing == null)
				drawing = args[i];
		}
		drawing = drawing == null ? null : drawing.Replace('\\', Path.DirectorySeparatorChar);
		script = script == null ? null : script.Replace('\\', Path.DirectorySeparatorChar);
		if (drawing == null || script == null || !File.Exists(drawing) || !File.Exists(script))
			return 2;

		Queue<string> lines = new Queue<string>(File.ReadAllLines(script));
		while (lines.Count > 0)
		{
			string command = lines.Dequeue().Trim().ToUpperInvariant();
			if (command == "QUIT")
				break;
			if (command != "-PLOT")
				continue;
			string[] answers = new string[7];
			for (int i = 0; i < answers.Length; i++)
				answers[i] = lines.Count > 0 ? lines.Dequeue().Trim() : "";
			string layout = answers[1] == "" ? "Model" : answers[1];
			bool proceed = !answers[6].StartsWith("N", StringComparison.OrdinalIgnoreCase);
			if (proceed && answers[3] == PdfPrinter.Name)
			{
				string ps = Path.GetTempFileName();
				PdfPrinter.WritePostScript(ps, new List<string[]> { new string[] { Path.GetFileName(drawing), layout } });
				PdfPrinter.PrintFile(ps, Path.GetFileNameWithoutExtension(drawing));
				File.Delete(ps);
			}
		}
		return 0;
	}
}
