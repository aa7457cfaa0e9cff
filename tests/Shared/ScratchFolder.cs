using System;
using System.Diagnostics;
using System.IO;

// Base of the tests that convert documents: a scratch folder of their own, which also holds the printer stand-in's
// state, the files they write into it, and the output of a command-line tool (pdfinfo, pdftotext...).
public abstract class ScratchFolder : IDisposable
{
	protected readonly string m_sDir = Path.Combine(Path.GetTempPath(), "mirilix-tests-" + Guid.NewGuid().ToString("N"));

	protected ScratchFolder()
	{
		Directory.CreateDirectory(m_sDir);
		Environment.SetEnvironmentVariable("MIRILIX_PRINTER_DIR", Path.Combine(m_sDir, "printer"));
	}

	public virtual void Dispose()
	{
		try { Directory.Delete(m_sDir, true); } catch (Exception) { }
	}

	protected string Write(string name, params string[] lines)
	{
		string file = Path.Combine(m_sDir, name);
		File.WriteAllLines(file, lines);
		return file;
	}

	protected static string Tool(string tool, string args)
	{
		ProcessStartInfo psi = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true };
		using (Process p = Process.Start(psi))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
