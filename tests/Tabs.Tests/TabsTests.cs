using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Mirilix.Tab;
using Xunit;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;
using static FormTestHelpers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The settings dialog of the Word plug-in (008) in the stand-in Word with the tabs registered for Word
// (019 General Settings, 029 Page Setup), of the PowerPoint plug-in (016) with its Page Setup tab (020), of the
// Excel plug-in (002) with its tabs (014 General Settings, 015 Page Setup),
// and the units of 029's UnitHandlingUpDown.
public class TabsTests : ScratchFolder
{
	private const string OFFICE_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\";
	private const string PAGESETUP_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\PageSetup";

	private const string ADDIN = "Mirilix.BbWordPlus.BbWordPlusAddin, Mirilix.BbWordPlus";

	private readonly string m_sDoc;
	private string m_sApp;
	private readonly Dictionary<string, Dictionary<string, object>> m_oSaved = new Dictionary<string, Dictionary<string, object>>();
	private readonly PushbuttonPub m_oPub = new PushbuttonPub();

	public TabsTests()
	{
		// the HKCU values the settings are stored in, restored afterwards; no viewer opens the PDFs; what to print starts
		// at the current page/slide/active sheet, Word's warning that bookmarks need all pages off
		m_oSaved[PAGESETUP_KEY] = Snapshot(PAGESETUP_KEY);
		foreach (string app in new string[] { "Word", "Excel", "PowerPoint" })
		{
			string brew = AConversionSettings.BREW_REG_ROOT + app + ".plugin";
			foreach (string key in new string[] { OFFICE_KEY + app, brew, brew + "\\JobOptions" })
				m_oSaved[key] = Snapshot(key);
			Registry.CurrentUser.CreateSubKey(brew).SetValue("OpenInViewer", "0");
			Registry.CurrentUser.CreateSubKey(OFFICE_KEY + app).SetValue("WhatToPlot", "0");
		}
		Registry.CurrentUser.CreateSubKey(OFFICE_KEY + "Word").SetValue("ProcessBookmarksWarning", "0");
		Registry.CurrentUser.CreateSubKey(PAGESETUP_KEY).SetValue("ConfigFolder", m_sDir);
		m_sDoc = Path.Combine(m_sDir, "Letter.doc");
	}

	// what the installer registers for the application, then the application bound as its add-in binds it
	private void Bind(string pApp, object pNativeApp, string pPlugin, params string[] pTabs)
	{
		List<string> args = new List<string>(new string[] { "--register", pApp, pPlugin, "--tabs" });
		args.AddRange(pTabs);
		Assert.Equal(0, RunHost("OfficeHost", args.ToArray()));
		m_sApp = pApp;
		Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp(pApp, pNativeApp, 204));
	}

	// the stand-in Word with a Letter document
	private void StartWord()
	{
		Word.Application word = new Word.ApplicationClass();
		Bind("Word", word, "WordPlugin, Mirilix.BbWordPlus",
			"Mirilix.Tab.WordConversionSettingsTab, Mirilix.Tab.WordConversionSettings",
			"Mirilix.Tab.WordPageSetupTab, Mirilix.Tab.WordPageSetup");
		File.WriteAllLines(m_sDoc, new string[] { "%Paper=Letter", "# Letter", "Dear reader." });
		object file = m_sDoc, missing = Missing.Value;
		word.Documents.Open(ref file, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
			ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
	}

	public override void Dispose()
	{
		m_oPub.ReleaseNativeApp();
		if (m_sApp != null)
			using (RegistryKey app = Registry.LocalMachine.OpenSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\" + m_sApp, true))
				app.DeleteValue("Tabs", false);
		foreach (KeyValuePair<string, Dictionary<string, object>> saved in m_oSaved)
			Restore(saved.Key, saved.Value);
		base.Dispose();
	}

	// the settings dialog pOpen opens: pEdit changes the tab, then OK or Cancel
	private static TTab Settings<TTab>(Action pOpen, Action<TTab> pEdit, bool pOk) where TTab : ATabin
	{
		TTab tab = null;
		Exception failed = null;
		Timer timer = WhenShown<SettingsDialog>(delegate(SettingsDialog dlg)
		{
			try
			{
				tab = Find<TTab>(dlg);
				pEdit(tab);
				Field<Button>(dlg, pOk ? "buttonOK" : "buttonCancel").PerformClick();
			}
			catch (Exception ex)
			{
				failed = ex;
				dlg.Close();
			}
		});
		pOpen();
		timer.Dispose();
		if (failed != null)
			throw new Exception("In the dialog", failed);
		Assert.NotNull(tab);
		return tab;
	}

	// the conversion the add-in's PDF command runs behind the licence check (stubs/OfficeHost --convert: the plug-in's own
	// plot step, which plots what its "What to print" setting names): page sizes of the PDF
	private string ConvertAndGetPageSizes()
	{
		string pdf = Path.Combine(m_sDir, "Out.pdf");
		Assert.Equal(0, Assembly.Load("OfficeHost").GetType("OfficeHost").GetMethod("PlotAndSave", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { m_oPub.Plugin, pdf }));
		return Tool("pdfinfo", "-f 1 -l 9 \"" + pdf + "\"");
	}

	// the add-in's Settings command in the stand-in Word with the document, then in the same run its conversion
	private void SettingsCommand()
	{
		Assert.Equal(0, RunHost("OfficeHost", "Word", m_sDoc, ADDIN, "--press", "Settings", "--convert"));
	}

	// the add-ins' Page Setup command, on the plug-in bound here
	private void PageSetupCommand()
	{
		m_oPub.GUI.ShowSingleTab(0, "Page Setup");
	}

	[Fact]
	public void GeneralSettings_OkStoresForTheNextConversion_CancelLeavesThem()
	{
		StartWord();
		File.WriteAllLines(m_sDoc, new string[] { "One", "---", "Two", "---", "Three", "---", "Four" });
		Settings<WordConversionSettingsTab>(SettingsCommand, delegate(WordConversionSettingsTab tab)
		{
			TabControl pages = (TabControl)tab.Parent.Parent;
			Assert.Equal(new string[] { "General Settings", "Page Setup" }, new string[] { pages.TabPages[0].Text, pages.TabPages[1].Text });
			Field<CheckBox>(tab, "checkBoxViewResultsInPDFReader").Checked = true;
			Field<RadioButton>(tab, "radioButtonPlotPages").Checked = true;
			Field<TextBox>(tab, "textBoxPlotPages").Text = "2-3";
			Field<ComboBox>(tab, "comboBoxRasterImageQuality").Text = "150";
		}, true);
		// the run's conversion: pages 2-3, the PDF made though no viewer can show it
		Assert.Contains("Pages:           2", Tool("pdfinfo", "\"" + Path.ChangeExtension(m_sDoc, ".pdf") + "\""));

		WordConversionSettings stored = new WordConversionSettings();
		Assert.True(stored.GetBool("OpenInViewer"));
		Assert.Equal(2, stored.GetInt("WhatToPlot"));
		Assert.Equal(150, stored.GetInt("ImageResDPI"));

		// the plug-in of this session: "Advanced..." writes into its settings, Cancel restores them
		AConversionSettings settings = m_oPub.Plugin.GlobalConversionSettings;
		string dpi = settings.GetString("ImageResDPI");
		Settings<WordConversionSettingsTab>(delegate { m_oPub.GUI.ShowSettings(0); }, delegate(WordConversionSettingsTab tab)
		{
			WhenShown<AdvancedSettingsForm>(delegate(AdvancedSettingsForm advanced)
			{
				Field<ComboBox>(advanced, "comboBoxResolution").Text = "600";
				Field<Button>(advanced, "buttonOK").PerformClick();
			});
			Field<Button>(tab, "buttonAdvanced").PerformClick();
			Assert.Equal("600", settings.GetString("ImageResDPI"));
		}, false);
		Assert.Equal(dpi, settings.GetString("ImageResDPI"));

		// reopened: what OK stored
		Settings<WordConversionSettingsTab>(SettingsCommand, delegate(WordConversionSettingsTab tab)
		{
			Assert.True(Field<CheckBox>(tab, "checkBoxViewResultsInPDFReader").Checked);
			Assert.Equal("150", Field<ComboBox>(tab, "comboBoxRasterImageQuality").Text);
		}, false);
	}

	[Fact]
	public void PageSetup_CustomMarginsAndPaper_AreKeptWithTheDocument_AnInvalidMarginKeepsTheDialogOpen()
	{
		StartWord();
		List<string> messages = PressOk<SettingsDialog>(PageSetupCommand, delegate(SettingsDialog dlg)
		{
			WordPageSetupTab tab = Find<WordPageSetupTab>(dlg);
			Field<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex = 1;	// Custom
			Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownTop").Text = "wide";
			ComboBox paper = Field<ComboBox>(tab, "comboBoxPaperSize");
			paper.SelectedIndex = paper.FindStringExact("A4");
			Field<RadioButton>(tab, "radioButtonLandscape").Checked = true;
		}, delegate(SettingsDialog dlg)
		{
			WordPageSetupTab tab = Find<WordPageSetupTab>(dlg);		// still open with the user's input
			Assert.Equal("A4", Field<ComboBox>(tab, "comboBoxPaperSize").Text);
			Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownTop").Text = "2 in";
		});
		Assert.Equal(new[] { "One or more margins are not valid." }, messages);

		APageSetup ps = m_oPub.Plugin.GetActiveDoc().PageSetup;
		Assert.Equal(144.0, ps.GetDouble("PaperMarginTop"));
		Assert.Equal("A4", ps.GetString("MediaName"));
		Assert.Equal((int)pbPaperOrientationEnu.pbPoLandscape, ps.GetInt("PageOrientation"));
		Assert.Contains("size:  841.89 x 595.28", ConvertAndGetPageSizes());	// A4 landscape, the document is Letter

		Settings<WordPageSetupTab>(PageSetupCommand, delegate(WordPageSetupTab tab)
		{
			Assert.Equal("Custom", Field<ComboBox>(tab, "comboBoxPageSetup").Text);
			Assert.Equal(144.0, Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownTop").InternalValue);
			Assert.Equal("A4", Field<ComboBox>(tab, "comboBoxPaperSize").Text);
			Assert.True(Field<RadioButton>(tab, "radioButtonLandscape").Checked);
		}, false);
	}

	[Fact]
	public void PageSetup_NamedGlobalSetup_IsSavedAndReadBack()
	{
		StartWord();
		Settings<WordPageSetupTab>(PageSetupCommand, delegate(WordPageSetupTab tab)
		{
			WhenShown<PageSetupManagementForm>(delegate(PageSetupManagementForm manage)
			{
				Field<TextBox>(manage, "textBoxName").Text = "Wide";
				Field<Button>(manage, "buttonAdd").PerformClick();
				Field<Button>(manage, "buttonOK").PerformClick();
			});
			Field<Button>(tab, "buttonManage").PerformClick();
			ComboBox setups = Field<ComboBox>(tab, "comboBoxPageSetup");
			setups.SelectedIndex = setups.FindStringExact("Wide");
			Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownLeft").Text = "1.5 cm";
			ComboBox paper = Field<ComboBox>(tab, "comboBoxPaperSize");
			paper.SelectedIndex = paper.FindStringExact("Legal");
			Field<RadioButton>(tab, "radioButtonPortrait").Checked = true;
		}, true);

		Assert.Contains("Wide", File.ReadAllText(Path.Combine(m_sDir, "Word.plugin.xml")));
		Assert.Contains("size:  612 x 1008", ConvertAndGetPageSizes());

		Settings<WordPageSetupTab>(PageSetupCommand, delegate(WordPageSetupTab tab)
		{
			Assert.Equal("Wide", Field<ComboBox>(tab, "comboBoxPageSetup").Text);
			Assert.Equal(1.5 * 72 / 2.54, Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownLeft").InternalValue, 6);
			Assert.Equal("Legal", Field<ComboBox>(tab, "comboBoxPaperSize").Text);
		}, false);
	}

	[Fact]
	public void PowerPointPageSetup_NewProfile_ZeroSizeKeepsTheDialogOpen_OkIsAppliedAndKept_CancelRestores()
	{
		Registry.CurrentUser.DeleteSubKeyTree(OFFICE_KEY + "PowerPoint", false);	// the plug-in writes its defaults
		PowerPoint.Application app = new PowerPoint.ApplicationClass();
		Bind("PowerPoint", app, "PowerPointPlugin, Mirilix.BelnoTia", "Mirilix.Tab.PPTPageSetupTab, Mirilix.Tab.PPTPageSetup");
		string deck = Path.Combine(m_sDir, "Deck.ppt");
		File.WriteAllLines(deck, new string[] { "# One", "Hello" });
		app.Presentations.Open(deck, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);

		List<string> messages = PressOk<SettingsDialog>(PageSetupCommand, delegate(SettingsDialog dlg)
		{
			PPTPageSetupTab tab = Find<PPTPageSetupTab>(dlg);
			Field<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex = 1;	// Custom
			Field<ComboBox>(tab, "comboBoxPaperSize").SelectedIndex = 1;	// Custom paper: its size fields
			Assert.True(Field<TextBox>(tab, "textBoxWidth").Enabled);
			Field<TextBox>(tab, "textBoxWidth").Text = "0";
			Field<TextBox>(tab, "textBoxHeight").Text = "0";
		}, delegate(SettingsDialog dlg)
		{
			PPTPageSetupTab tab = Find<PPTPageSetupTab>(dlg);
			ComboBox paper = Field<ComboBox>(tab, "comboBoxPaperSize");
			paper.SelectedIndex = paper.FindStringExact("Legal");
			Field<RadioButton>(tab, "radioButtonPortrait").Checked = true;
		});
		Assert.Equal(new[] { "The custom page size is not valid. Width and height must be between 1 and 129 inches." }, messages);
		Assert.Contains("size:  1008 x 612", ConvertAndGetPageSizes());	// Legal (not the slides' Letter), turned the slides' way

		Settings<PPTPageSetupTab>(PageSetupCommand, delegate(PPTPageSetupTab tab)
		{
			ComboBox paper = Field<ComboBox>(tab, "comboBoxPaperSize");
			Assert.Equal("Legal", paper.Text);
			paper.SelectedIndex = paper.FindStringExact("A3");
		}, false);
		Assert.Equal("Legal", m_oPub.Plugin.GetActiveDoc().PageSetup.GetString("MediaName"));
	}

	[Fact]
	public void ExcelSettings_OkIsAppliedToTheNextPdf_CancelLeavesThem()
	{
		Excel.Application app = new Excel.ApplicationClass();
		Bind("Excel", app, "ExcelPlugin, Mirilix.SyneZa",
			"Mirilix.Tab.ExcelConversionSettingsTab, Mirilix.Tab.ExcelConversionSettings",
			"Mirilix.Tab.ExcelPageSetupTab, Mirilix.Tab.ExcelPageSetup");
		string book = Path.Combine(m_sDir, "Sales.xls");
		File.WriteAllLines(book, new string[] { "[North]", "North 12", "[South]", "South 7" });
		object m = Type.Missing;
		app.Workbooks.Open(book, m, m, m, m, m, m, m, m, m, m, m, m, m, m);

		Settings<ExcelPageSetupTab>(delegate { m_oPub.GUI.ShowSettings(0); }, delegate(ExcelPageSetupTab tab)
		{
			ExcelConversionSettingsTab general = Find<ExcelConversionSettingsTab>(tab.FindForm());
			Field<RadioButton>(general, "radioButtonEntireWorkbook").Checked = true;
			Field<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex = 1;	// Custom
			ComboBox paper = Field<ComboBox>(tab, "comboBoxPaperSize");
			paper.SelectedIndex = paper.FindStringExact("A4");
			Field<RadioButton>(tab, "radioButtonLandscape").Checked = true;
		}, true);
		string pdf = ConvertAndGetPageSizes();
		Assert.Contains("Pages:           2", pdf);
		Assert.Contains("size:  841.89 x 595.28", pdf);
		Assert.Equal(1, new ExcelConversionSettings().GetInt("WhatToPlot"));

		Settings<ExcelPageSetupTab>(delegate { m_oPub.GUI.ShowSettings(0); }, delegate(ExcelPageSetupTab tab)
		{
			Assert.True(Field<RadioButton>(tab, "radioButtonLandscape").Checked);
			Field<RadioButton>(tab, "radioButtonPortrait").Checked = true;
		}, false);
		Assert.Contains("size:  841.89 x 595.28", ConvertAndGetPageSizes());
	}

	// a custom paper size (the tab has no entry for it) is not shown, nor saved, as the first named paper
	[Fact]
	public void ExcelSettings_CustomPaperSize_IsNotTakenForTheFirstNamedPaper()
	{
		Excel.Application app = new Excel.ApplicationClass();
		Bind("Excel", app, "ExcelPlugin, Mirilix.SyneZa", "Mirilix.Tab.ExcelPageSetupTab, Mirilix.Tab.ExcelPageSetup");
		string book = Path.Combine(m_sDir, "Sales.xls");
		File.WriteAllLines(book, new string[] { "[North]", "North 12" });
		object m = Type.Missing;
		app.Workbooks.Open(book, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
		ANativeDoc doc = m_oPub.Plugin.GetActiveDoc();
		Assert.True(doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup));
		doc.PageSetup.Set("PlotSizeType", "2");
		Assert.True(doc.PageSetup.Update(doc, "Custom"));

		Settings<ExcelPageSetupTab>(delegate { m_oPub.GUI.ShowSettings(0); }, delegate(ExcelPageSetupTab tab)
		{
			Assert.Equal("Default", Field<ComboBox>(tab, "comboBoxPaperSize").Text);
		}, true);
		Assert.NotEqual(1, m_oPub.Plugin.GetActiveDoc().PageSetup.GetInt("PlotSizeType"));
	}

	[Fact]
	public void UnitHandlingUpDown_ParsesAnyUnitAndShowsItsOwn()
	{
		UnitHandlingUpDown upDown = new UnitHandlingUpDown();
		upDown.Unit = UnitHandlingUpDown.UnitHandlingEnum.MM;
		upDown.Text = "1 in";
		Assert.True(upDown.UpdateText());
		Assert.Equal(72.0, upDown.InternalValue, 6);
		Assert.Equal("25.40 mm", upDown.Text);

		upDown.Text = "3";		// no unit: the control's own
		Assert.True(upDown.UpdateText());
		Assert.Equal(3 * 72 / 25.4, upDown.InternalValue, 6);

		upDown.Text = "wide";
		Assert.False(upDown.UpdateText());
	}
}
