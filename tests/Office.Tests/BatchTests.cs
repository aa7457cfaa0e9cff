using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

// The batch exporter (021 PluginProcess) converting Office documents through the plug-ins in the stand-in hosts.
[Collection("Office")]
public class BatchTests : IDisposable
{
	private readonly string m_sDir;

	public BatchTests()
	{
		m_sDir = Path.Combine(Path.GetTempPath(), "office-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_sDir);
	}

	public void Dispose()
	{
		try { Directory.Delete(m_sDir, true); } catch (Exception) { }
	}

	[Theory]
	[InlineData("Word", "WordPlugin, Mirilix.BbWordPlus", ".doc")]
	[InlineData("PowerPoint", "PowerPointPlugin, Mirilix.BelnoTia", ".ppt")]
	public void BatchExporter_ConvertsTwoDocumentsInOneRun(string pApp, string pPlugin, string pExt)
	{
		string bin = AppDomain.CurrentDomain.BaseDirectory;
		MethodInfo main = Assembly.Load("OfficeHost").GetType("OfficeHost").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
		Assert.Equal(0, main.Invoke(null, new object[] { new[] { "--register", pApp, pPlugin } }));
		string a = Path.Combine(m_sDir, "A" + pExt), b = Path.Combine(m_sDir, "B" + pExt), list = Path.Combine(m_sDir, "list.txt");
		File.WriteAllLines(a, new[] { "# First", "Alpha text." });
		File.WriteAllLines(b, new[] { "# Second", "Beta text." });
		File.WriteAllLines(list, new[] { a, Path.Combine(m_sDir, "A.pdf"), b, Path.Combine(m_sDir, "B.pdf") });

		ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "PluginProcess.exe") + "\" " + pApp + " " + pApp + " 204 \"" + list + "\"");
		psi.UseShellExecute = false;
		psi.EnvironmentVariables["MIRILIX_PRINTER_DIR"] = Path.Combine(m_sDir, "printer");
		psi.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (Process p = Process.Start(psi))
		{
			Assert.True(p.WaitForExit(120000));
			Assert.Equal(0, p.ExitCode);
		}

		Assert.Contains("Alpha text.", Text(Path.Combine(m_sDir, "A.pdf")));
		Assert.Contains("Beta text.", Text(Path.Combine(m_sDir, "B.pdf")));
	}

	private static string Text(string pPdf)
	{
		ProcessStartInfo psi = new ProcessStartInfo("pdftotext", "\"" + pPdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
		using (Process p = Process.Start(psi))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
