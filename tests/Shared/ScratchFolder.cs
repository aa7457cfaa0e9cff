using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Base of the tests that convert documents: a scratch folder of their own, which also holds the printer stand-in's
// state, the files they write into it, the output of a command-line tool (pdfinfo, pdftotext...), the host runners
// (stubs/OfficeHost, stubs/SwHost) and the batch exporter (021 PluginProcess.exe).
public abstract class ScratchFolder : IDisposable
{
	protected readonly string m_sDir = Path.Combine(Path.GetTempPath(), "mirilix-tests-" + Guid.NewGuid().ToString("N"));

	protected ScratchFolder()
	{
		Directory.CreateDirectory(m_sDir);
		Environment.SetEnvironmentVariable("MIRILIX_PRINTER_DIR", PrinterDir);
	}

	// the printer stand-in's folder (MIRILIX_PRINTER_DIR)
	protected string PrinterDir
	{
		get { return Path.Combine(m_sDir, "printer"); }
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

	// the output of the tool, with what it wrote to stderr after it if withStderr
	public static string Tool(string tool, string args, bool withStderr = false)
	{
		ProcessStartInfo psi = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = withStderr };
		using (Process p = Process.Start(psi))
		{
			string output = p.StandardOutput.ReadToEnd();
			if (withStderr)
				output += p.StandardError.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	// Main of the host runner (the assembly and its class of that name)
	public static int RunHost(string host, params string[] args)
	{
		MethodInfo main = Assembly.Load(host).GetType(host).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
		return (int)main.Invoke(null, new object[] { args });
	}

	// Runs PluginProcess.exe as its own process (as README says) on the printer stand-in of this folder and returns its exit code
	protected int RunPluginProcess(params string[] args)
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginProcess.exe");
		ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
		psi.UseShellExecute = false;
		psi.EnvironmentVariables["MIRILIX_PRINTER_DIR"] = PrinterDir;
		psi.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (Process p = Process.Start(psi))
		{
			Assert.True(p.WaitForExit(120000), "PluginProcess did not end");
			return (sbyte)p.ExitCode;
		}
	}
}
