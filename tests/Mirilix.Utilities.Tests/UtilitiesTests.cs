using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Xunit;

public class UtilitiesTests
{
	static string TempLog()
	{
		return Path.Combine(Path.GetTempPath(), "lager-" + Guid.NewGuid().ToString("N") + ".log");
	}

	[Fact]
	public void LogFile_StartsWithStateLine_AndEntriesTakeTheOpenScope()
	{
		string file = TempLog();
		Lager log = new Lager();
		log.Open(file, "Word v1.0", "SN-42");
		log.Begin("WordPlugin.ConvertToPDF");
		log.Log(null, "PLUGIN STARTING");
		log.Err(null, "Save failed", new InvalidOperationException("disk full"));
		log.End("-1");
		log.Log("Main", "done");

		string[] lines = File.ReadAllLines(file);
		Assert.Contains("Word v1.0", lines[0]);
		Assert.Contains("Serial: SN-42", lines[0]);
		Assert.Contains("LOG WordPlugin.ConvertToPDF: PLUGIN STARTING", lines[2]);
		Assert.Contains("ERROR WordPlugin.ConvertToPDF: Save failed System.InvalidOperationException: disk full", lines[3]);
		Assert.Contains("END WordPlugin.ConvertToPDF: = -1", lines[4]);
		Assert.EndsWith("] LOG Main: done", lines[5]);
		File.Delete(file);
	}

	[Fact]
	public void MessageId_GivesText_Buttons_Icon_AndMissingIdIsLogged()
	{
		string file = TempLog();
		Lager log = new Lager();
		log.Open(file, "Test", "");
		BBMsgBox box = new BBMsgBox("Mirilix.Utilities.Tests.TestMessages", typeof(UtilitiesTests).Assembly, "", "App", log);
		MessageBoxButtons buttons;
		MessageBoxIcon icon;

		Assert.Equal("Delete report.pdf?", box.GetMessage("MSG_WARN_DELETE", new[] { "report.pdf" }, out buttons, out icon));
		Assert.Equal(MessageBoxButtons.YesNo, buttons);
		Assert.Equal(MessageBoxIcon.Warning, icon);

		Assert.Equal("MSG_NO_SUCH", box.GetMessage("MSG_NO_SUCH", new[] { "" }, out buttons, out icon));
		Assert.Equal(MessageBoxButtons.OK, buttons);
		Assert.Contains("Message id \"MSG_NO_SUCH\" not found in Mirilix.Utilities.Tests.TestMessages", File.ReadAllText(file));
		File.Delete(file);
	}
}
