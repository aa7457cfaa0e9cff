using System;
using System.IO;
using Xunit;

// The batch exporter (021 PluginProcess) converting Office documents through the plug-ins in the stand-in hosts.
[Collection("Office")]
public class BatchTests : ScratchFolder
{
	[Theory]
	[InlineData("Word", "WordPlugin, Mirilix.BbWordPlus", ".doc")]
	[InlineData("PowerPoint", "PowerPointPlugin, Mirilix.BelnoTia", ".ppt")]
	public void BatchExporter_ConvertsTwoDocumentsInOneRun(string pApp, string pPlugin, string pExt)
	{
		Assert.Equal(0, RunHost("OfficeHost", "--register", pApp, pPlugin));
		string a = Path.Combine(m_sDir, "A" + pExt), b = Path.Combine(m_sDir, "B" + pExt), list = Path.Combine(m_sDir, "list.txt");
		File.WriteAllLines(a, new[] { "# First", "Alpha text." });
		File.WriteAllLines(b, new[] { "# Second", "Beta text." });
		File.WriteAllLines(list, new[] { a, Path.Combine(m_sDir, "A.pdf"), b, Path.Combine(m_sDir, "B.pdf") });

		Assert.Equal(0, RunPluginProcess(pApp, pApp, "204", list));

		Assert.Contains("Alpha text.", Tool("pdftotext", "\"" + Path.Combine(m_sDir, "A.pdf") + "\" -"));
		Assert.Contains("Beta text.", Tool("pdftotext", "\"" + Path.Combine(m_sDir, "B.pdf") + "\" -"));
	}
}
