using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.PbMngr5;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PbMngrTests : IDisposable
{
	const string GroupKey = "\\Profiles\\<<Unnamed Profile>>";
	const string Cui = "<?xml version=\"1.0\"?>\n<MenuGroup>\n    <CommonItems>\n        <PartialMenuFile>acad.cui</PartialMenuFile>\n    </CommonItems>\n</MenuGroup>\n";
	static readonly string Data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software", "Pushbutton PDF", "AutoCAD");
	readonly string dir = Path.Combine(Path.GetTempPath(), "pbmngr-" + Guid.NewGuid().ToString("N"));
	string key;

	static PbMngrTests()
	{
		// HKLM of this test process is a scratch store (HKCU keys are unique per test and deleted afterwards)
		string hklm = Path.Combine(Path.GetTempPath(), "pbmngr-hklm");
		if (Directory.Exists(hklm))
			Directory.Delete(hklm, true);
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", hklm);
		foreach (string f in new[] { "BbPdfSm.bmp", "BbPdfLg.bmp", "BbSetSm.bmp", "BbSetLg.bmp", "BbBatSm.bmp", "BbBatLg.bmp", "BbOLPSm.bmp", "BbOLPLg.bmp",
			"PbPDF.mns", "PbPDF.mnu", "PbPDFLt.mns", "PbPDFLt.mnu", "pbpdflt.cui" })
			Put(Path.Combine(Data, "Menus", f), "menu " + f);
		foreach (string f in new[] { "Mirilix PS Color.pc3", "Mirilix PS Mono.pc3", "Mirilix.pmp", "Mirilix DWF.pmp", "Mirilix PDF Printer.pmp" })
			Put(Path.Combine(Data, "PC3", f), "plotter " + f);
	}

	static void Put(string file, string text)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}

	// One AutoCAD installation as the manager finds it: HKLM product key, HKCU user key and profile, install and user folders
	string Install(string product, string release, string name)
	{
		Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Autodesk", false);
		key = "SOFTWARE\\Autodesk\\" + product + "\\" + release + "\\ACAD-" + Guid.NewGuid().ToString("N");
		using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
		{
			k.SetValue("AcadLocation", dir + "/app");
			k.SetValue("Location", dir + "/app");
			k.SetValue("ProductName", name);
		}
		using (RegistryKey k = Registry.LocalMachine.CreateSubKey(AutoCADPlugin.REG_KEY_ACAD_APP + "\\ARX16"))
		{
			k.SetValue("DESCRIPTION", "Pushbutton PDF");
			k.SetValue("LOADCTRLS", 2);
			k.SetValue("LOADER", "/opt/pbpdf16.arx");
		}
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
			k.SetValue("RoamableRootFolder", dir + "/user/");
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key + GroupKey + "\\Menus"))
			k.SetValue("Group1", "ACAD " + dir + "/user/Support/acad");
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key + GroupKey + "\\General Configuration"))
			k.SetValue("MenuFile", dir + "/user/Support/acad.mnu");
		foreach (string d in new[] { "app/Support", "app/Drv", "user/Support", "user/Plotters/PMP Files" })
			Directory.CreateDirectory(Path.Combine(dir, d));
		File.WriteAllText(Path.Combine(dir, "user/Support/acad.CUI"), Cui);
		return key;
	}

	public void Dispose()
	{
		if (key != null)
			Registry.CurrentUser.DeleteSubKeyTree(key, false);
		if (Directory.Exists(dir))
			Directory.Delete(dir, true);
	}

	static CheckedListBox List(Form f)
	{
		return (CheckedListBox)f.Controls.Find("checkedListBoxApps", true)[0];
	}

	static bool Listed(string name)
	{
		using (FormPbMngr f = new FormPbMngr())
		{
			Assert.Equal(new object[] { name }, List(f).Items.Cast());
			return List(f).GetItemChecked(0);
		}
	}

	[Theory]
	[InlineData("AutoCAD", "R15.0", "AutoCAD 2002", "app", "PbPDF.mns")]			// AutoCADPlugin
	[InlineData("AutoCAD", "R16.0", "AutoCAD 2004", "user", "PbPDF.mns")]			// AutoCAD16Plugin
	[InlineData("AutoCAD LT", "R8", "AutoCAD LT 2002", "app", "PbPDFLt.mns")]		// AutoCADLtPlugin
	[InlineData("AutoCAD LT", "R9", "AutoCAD LT 2004", "user", "PbPDFLt.mns")]		// AutoCAD16LtPlugin
	[InlineData("AutoCAD LT", "R11", "AutoCAD LT 2006", "user", "pbpdflt.cui")]		// AutoCAD16_2LtPlugin
	public void CheckingAnApplication_InstallsItsMenus_UncheckingRemovesThem(string product, string release, string name, string folder, string menu)
	{
		Install(product, release, name);
		string menuFile = Path.Combine(dir, folder, "Support", menu);
		Assert.False(Listed(name));

		using (FormPbMngr f = new FormPbMngr())
		{
			f.Show();
			List(f).SetItemChecked(0, true);
			((Button)f.Controls.Find("buttonApply", true)[0]).PerformClick();
			Assert.True(File.Exists(menuFile));
			Assert.True(Listed(name));

			List(f).SetItemChecked(0, false);
			((Button)f.Controls.Find("buttonApply", true)[0]).PerformClick();
			Assert.False(File.Exists(menuFile));
			Assert.False(Listed(name));
		}
	}

	[Fact]
	public void AutoCADLt2006_AddsThePartialMenuToTheUserCui_AndRemovesItAgain()
	{
		AutoCAD16_2LtPlugin plugin = new AutoCAD16_2LtPlugin(Install("AutoCAD LT", "R11", "AutoCAD LT 2006"));
		string cui = Path.Combine(dir, "user/Support/acad.CUI");

		Assert.True(plugin.AddMenus());
		string added = File.ReadAllText(cui);
		Assert.Contains("<PartialMenuFile>pbpdflt.cui</PartialMenuFile>", added);
		Assert.True(added.IndexOf("pbpdflt.cui") < added.IndexOf("</CommonItems>"));
		Assert.True(plugin.AddMenus());
		Assert.Equal(added, File.ReadAllText(cui));						// only once

		Assert.True(plugin.DeleteMenus());
		Assert.Equal(Cui, File.ReadAllText(cui));
		Assert.Equal(Cui, File.ReadAllText(cui + "_BB.bak"));
	}

	[Fact]
	public void CopyPC3Files_MergeKeepsExistingFiles_CopyAllReplacesThem()
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "Mirilix.pmp"), "mine");

		Assert.True(AutoCADPlugin.CopyPC3FilesToFolder(null, dir, CopyFilesEnum.Merge));
		Assert.Equal("mine", File.ReadAllText(Path.Combine(dir, "Mirilix.pmp")));
		Assert.Equal("plotter Mirilix PS Mono.pc3", File.ReadAllText(Path.Combine(dir, "Mirilix PS Mono.pc3")));
		Assert.True(File.Exists(Path.Combine(dir, "Mirilix DWF.pmp")));
		Assert.False(File.Exists(Path.Combine(dir, "Mirilix PDF Printer.pmp")));

		Assert.True(AutoCADPlugin.CopyPC3FilesToFolder(null, dir, CopyFilesEnum.All));
		Assert.Equal("plotter Mirilix.pmp", File.ReadAllText(Path.Combine(dir, "Mirilix.pmp")));
	}
}

static class ListExtensions
{
	public static object[] Cast(this CheckedListBox.ObjectCollection items)
	{
		object[] a = new object[items.Count];
		items.CopyTo(a, 0);
		return a;
	}
}
