using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;
using static FormTestHelpers;

// The SDK façade (PushbuttonPub) and the batch exporter (021, PluginProcess.exe) with the Word plug-in (008).
public class FacadeTests : ScratchFolder
{
	// registered by these tests only, so that they leave the "Word" registration of the installer alone
	private const string APP = "FacadeTestWord";

	public FacadeTests()
	{
		RegistryKey key = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP);
		key.SetValue("Plugin", "WordPlugin, Mirilix.BbWordPlus");
		key.Close();
	}

	public override void Dispose()
	{
		Registry.LocalMachine.DeleteSubKeyTree(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP, false);
		base.Dispose();
	}

	[Fact]
	public void Exporter_SavesEachInputAsThePdfOnItsNextLine()
	{
		string doc1 = Write("One.doc", "# First", "Text of the first document.");
		string doc2 = Write("Two.doc", "# Second", "Page one.", "---", "Page two.");
		string pdf1 = Path.Combine(m_sDir, "out1.pdf");
		string pdf2 = Path.Combine(m_sDir, "out2.pdf");
		string pairs = Write("pairs.txt", doc1, pdf1, doc2, pdf2);

		Assert.Equal(0, RunPluginProcess(APP, "Microsoft Word", "204", pairs));

		Assert.StartsWith("%PDF", File.ReadAllText(pdf1));
		Assert.StartsWith("%PDF", File.ReadAllText(pdf2));
	}

	[Fact]
	public void Exporter_BadArgumentsOrMissingPairsFile_ExitsMinusOne()
	{
		string pairs = Write("pairs.txt", "a.doc", "a.pdf");

		Assert.Equal(-1, RunPluginProcess(APP, "Microsoft Word", "204"));
		Assert.Equal(-1, RunPluginProcess(APP, "Microsoft Word", "lights", pairs));
		Assert.Equal(-1, RunPluginProcess(APP, "Microsoft Word", "204", Path.Combine(m_sDir, "missing.txt")));
	}

	[Fact]
	public void Exporter_UnknownApplication_ExitsOne()
	{
		string pairs = Write("pairs.txt", Write("One.doc", "Text."), Path.Combine(m_sDir, "one.pdf"));

		Assert.Equal(1, RunPluginProcess("NoSuchApplication", "Nothing", "204", pairs));
	}

	[Fact]
	public void Exporter_InputThatCannotBeOpened_ExitsTwo()
	{
		string pairs = Write("pairs.txt", Path.Combine(m_sDir, "missing.doc"), Path.Combine(m_sDir, "missing.pdf"));

		Assert.Equal(2, RunPluginProcess(APP, "Microsoft Word", "204", pairs));
	}

	[Fact]
	public void PluginLookup_ByAppNameInAnyCase_UnknownAppHasNone()
	{
		PushbuttonPub pub = new PushbuttonPub();

		Assert.True(pub.IsPluginInstalled(APP.ToUpper()));
		Assert.False(pub.IsPluginInstalled("NoSuchApplication"));
		Assert.Equal(pbResult.pbNativeAppTypeUnknown, pub.CreateNativeApp("NoSuchApplication", 204));
		Assert.Null(pub.Plugin);

		Assert.Equal(pbResult.pbSuccess, pub.CreateNativeApp(APP.ToLower(), 204));
		Assert.Equal("WordPlugin", pub.Plugin.GetType().Name);
		Assert.Equal(204, pub.Plugin.ProductCode);
		pub.Plugin.QuitApp();
		pub.ReleaseNativeApp();
		Assert.Null(pub.Plugin);
	}

	[Fact]
	public void ShowRegister_WithNoRegistration_TellsTheUserAndRefuses()
	{
		bool registered = false;
		List<string> messages = Messages(delegate
		{
			registered = PushbuttonPub.ShowRegister(0, 204);
		});

		Assert.False(registered);
		Assert.Single(messages);
		Assert.StartsWith("This copy of Pushbutton PDF is not registered (product code 204).", messages[0]);
	}
}
