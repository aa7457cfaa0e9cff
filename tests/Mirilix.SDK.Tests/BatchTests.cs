using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.Batch;
using Xunit;

public class BatchTests : IDisposable
{
	const string APP = "SdkBatchTest";

	// a native application whose documents are existing files, one page each
	public class TestPlugin : APlugin
	{
		public TestPlugin(int pProductCode) : base(pProductCode)
		{
			TestSettings s = new TestSettings();
			s.Initialize(APP + ".plugin");
			m_oGlobalConversionSettings = s;
		}

		public override bool Initialize(object pNativeApp) { return true; }
		public override ArrayList BatchSupportedWhatToPlot { get { return new ArrayList(new string[] { "All Pages" }); } }
		public override string PageDescriptor { get { return "Page"; } }
		protected override ANativeDoc CreateNativeDoc() { return new TestDoc(this); }
	}

	public class TestSettings : AConversionSettings
	{
	}

	public class TestDoc : ANativeDoc
	{
		public static int Closed;
		public static string LastPs;

		public TestDoc(APlugin pPlugin) : base(pPlugin) { }

		public override bool OpenDoc(ref object pNativeApp, string pFileName) { return File.Exists(pFileName); }
		public override bool CloseDoc(bool pSave) { Closed++; return true; }
		public override ArrayList FilterSheets(string pFilter) { return new ArrayList(new string[] { "1" }); }

		public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pDoc, string[] pSheets, JobOpts pJobOpts, bool pSilent,
			bool pPlotByView, XmlTextWriter pXw, string pOutFile)
		{
			string ps = pDoc.GetTempPsFileName() + ".ps";
			LastPs = ps;
			File.WriteAllText(ps, "%!PS\n/Helvetica findfont 24 scalefont setfont 72 700 moveto (Batch) show showpage\n");
			pDoc.AddPage(ps, 1, pJobOpts, 0);
			Plugin.OnAddPageStub(pDoc, "1", pSilent);
			return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
		}
	}

	// a settings tab that notes the batch events it is given
	public class BatchTab : ATabin
	{
		public static string Events = "";

		public override void OnBatchBegin() { Events += "begin "; }
		public override void OnAddPage(PubDoc pPubDoc, string pSheet, bool pSilent) { Events += "page "; }
		public override void OnBatchEnd() { Events += "end"; }
	}

	private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "sdkbatch" + Guid.NewGuid().ToString("N"));

	public BatchTests()
	{
		Directory.CreateDirectory(m_Dir);
		RegistryKey plugin = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP);
		plugin.SetValue("Plugin", typeof(TestPlugin).FullName + ", " + typeof(TestPlugin).Assembly.Location);
		plugin.Close();
		RegistryKey batch = Registry.CurrentUser.CreateSubKey(TextConstants.Primary);
		batch.SetValue("ShowBatchComplete", "0");
		batch.SetValue("ShowOnStartup", "0");
		batch.Close();
	}

	public void Dispose()
	{
		Registry.LocalMachine.DeleteSubKeyTree(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP, false);
		Registry.CurrentUser.DeleteSubKeyTree(TextConstants.Primary, false);
		Registry.CurrentUser.DeleteSubKeyTree(AConversionSettings.BREW_REG_ROOT + APP + ".plugin", false);
		Directory.Delete(m_Dir, true);
	}

	[Fact]
	public void BatchConvertsEachFileAndSkipsTheRestOfAFileThatFails()
	{
		PushbuttonPub pub = new PushbuttonPub();
		Assert.Equal(pbResult.pbSuccess, pub.CreateNativeApp(APP, 0));
		string good = Path.Combine(m_Dir, "good.txt");
		File.WriteAllText(good, "x");

		BatchCommandManager manager = new BatchCommandManager(pub);
		manager.AddFile(Path.Combine(m_Dir, "missing.txt"));
		manager.AddFile(good);
		int errors = manager.Run(null);

		Assert.Equal(1, errors);
		Assert.True(File.Exists(Path.Combine(m_Dir, "good.pdf")));
		Assert.False(File.Exists(Path.Combine(m_Dir, "missing.pdf")));
	}

	[Fact]
	public void BatchTellsTheTabsWhereItBeginsAndEnds()
	{
		RegistryKey plugin = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP);
		plugin.SetValue("Tabs", new string[] { typeof(BatchTab).FullName + ", " + typeof(BatchTab).Assembly.Location });
		plugin.Close();
		PushbuttonPub pub = new PushbuttonPub();
		pub.CreateNativeApp(APP, 0);
		string file = Path.Combine(m_Dir, "one.txt");
		File.WriteAllText(file, "x");
		BatchTab.Events = "";

		BatchCommandManager manager = new BatchCommandManager(pub);
		manager.AddFile(file);
		manager.Run(null);

		Assert.Equal("begin page end", BatchTab.Events);
	}

	[Fact]
	public void BatchSavesWithItsOwnViewerAndPostScriptOptionsAndCountsAPdfWithNoViewerAsSaved()
	{
		PushbuttonPub pub = new PushbuttonPub();
		pub.CreateNativeApp(APP, 0);
		RegistryKey plugin = Registry.CurrentUser.CreateSubKey(AConversionSettings.BREW_REG_ROOT + APP + ".plugin");
		plugin.SetValue("OpenInViewer", "0");
		plugin.Close();
		RegistryKey batch = Registry.CurrentUser.CreateSubKey(TextConstants.Primary);
		batch.SetValue("OpenInViewer", "1");	// there is no PDF viewer here: the save says ViewerNotInstalled
		batch.SetValue("DeleteTargetPs", "0");
		batch.Close();
		string file = Path.Combine(m_Dir, "one.txt");
		File.WriteAllText(file, "x");
		TestDoc.Closed = 0;

		BatchCommandManager manager = new BatchCommandManager(pub);
		manager.AddFile(file);

		Assert.Equal(0, manager.Run(null));
		Assert.True(File.Exists(Path.Combine(m_Dir, "one.pdf")));
		Assert.True(File.Exists(TestDoc.LastPs));
		File.Delete(TestDoc.LastPs);
		Assert.Equal(1, TestDoc.Closed);
		Assert.Equal("0", Registry.CurrentUser.OpenSubKey(AConversionSettings.BREW_REG_ROOT + APP + ".plugin").GetValue("OpenInViewer"));
	}

	[Fact]
	public void BatchOptionsShowTheStoredSettingsAndOkStoresTheChanges()
	{
		PushbuttonPub pub = new PushbuttonPub();
		pub.CreateNativeApp(APP, 0);
		BatchCommandManager manager = new BatchCommandManager(pub);
		bool shownUnchecked = false;
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			Form form = Application.OpenForms["BatchOptionsForm"];
			if (form == null)
				return;
			timer.Stop();
			CheckBox showComplete = (CheckBox)form.Controls.Find("checkBoxShowComplete", true)[0];
			shownUnchecked = !showComplete.Checked;
			showComplete.Checked = true;
			((Button)form.AcceptButton).PerformClick();
		};
		timer.Start();

		Assert.True(manager.ShowOptions(null));
		Assert.True(shownUnchecked);
		RegistryKey batch = Registry.CurrentUser.OpenSubKey(TextConstants.Primary);
		Assert.Equal("1", batch.GetValue("ShowBatchComplete"));
		batch.Close();
	}
}
