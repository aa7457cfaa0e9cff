using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix;
using Mirilix.DorvoMex;
using Mirilix.Interop.sldworks;
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Mirilix.Tab;
using Xunit;

// The SolidWorks plug-in (003) and its tabs (026-028) in the stand-in SolidWorks, bound as the add-in binds it.
[Collection("SolidWorks")]
public class SolidWorksTests : ScratchFolder
{
	private const string SW_KEY = @"Software\Mirilix Software\Pushbutton PDF\SolidWorks";
	private const string PROPS_KEY = @"Software\Mirilix Software\Pushbutton PDF\SwFileProperties";

	private readonly string m_sDrawing;
	private readonly string m_sTemplate;

	public SolidWorksTests()
	{
		Registry.CurrentUser.DeleteSubKeyTree(SW_KEY, false);
		Registry.CurrentUser.DeleteSubKeyTree(PROPS_KEY, false);
		SetValue(SW_KEY, "WhatToPlot", "1");
		SetValue(AConversionSettings.BREW_REG_ROOT + "SolidWorks.plugin", "OpenInViewer", "0");
		Assert.Equal(0, RunHost("SwHost", "--register"));

		m_sDrawing = Write("Bracket.slddrw", "Type=Drawing", "Sheet=Front;0.420;0.297", "Sheet=Details;0.297;0.210",
			"Note@Front=FRONT VIEW", "Note@Details=DETAIL A", "Configuration=Default", "Configuration=Long",
			"Property=PartNo;BR-1001", "Property=_PID_HLINKS;x", "Property@Default=Length;80", "Summary.Title=Bracket",
			"Depends=Bracket;Bracket.sldprt");
		Write("Bracket.sldprt", "Type=Part", "Configuration=Default", "Property=Description;Pump bracket");
		m_sTemplate = Write("Props.xml", "<FileProperties>",
			"<Property Prompt=\"Drawn by\" Name=\"DrawnBy\" Type=\"Text\" Default=\"-Current User-\" CurrentUser=\"True\" Required=\"True\" />",
			"<Property Prompt=\"Part number\" Name=\"PartNo\" Type=\"Text\" />",
			"<Separator />",
			"<Property Prompt=\"Approved\" Name=\"Approved\" Type=\"YesOrNo\" Default=\"No\" />",
			"</FileProperties>");
	}

	private static void SetValue(string key, string name, string value)
	{
		RegistryKey k = Registry.CurrentUser.CreateSubKey(key);
		k.SetValue(name, value);
		k.Close();
	}

	// SolidWorks started, the plug-in bound as the add-in binds it, then the drawing opened
	private PushbuttonPub Open(out SwNativeDoc pDoc)
	{
		SldWorksClass app = new SldWorksClass();
		PushbuttonPub pub = new PushbuttonPub();
		Assert.Equal(pbResult.pbSuccess, pub.SetNativeApp("SolidWorks", app, 204));
		int err = 0, warn = 0;
		app.OpenDoc6(m_sDrawing, 3, 0, "", ref err, ref warn);
		pDoc = (SwNativeDoc)pub.Plugin.GetActiveDoc();
		return pub;
	}

	private static void Save(PushbuttonPub pPub, SwNativeDoc pDoc)
	{
		int err = 0, warn = 0;
		Assert.True(pDoc.SwDoc.Save3(1, ref err, ref warn));
		pPub.ReleaseNativeApp();
	}

	// clicks the button of that name in the first open form of type T, once, when the dialog waits for the user
	private static void ClickWhenShown<T>(string pButton, Action<T> pCheck) where T : Form
	{
		EventHandler idle = null;
		idle = delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f is T && f.Visible)
				{
					Application.Idle -= idle;
					if (pCheck != null)
						pCheck((T)f);
					((Button)f.Controls.Find(pButton, true)[0]).PerformClick();
					return;
				}
			}
		};
		Application.Idle += idle;
	}

	[Fact]
	public void Drawing_TwoSheetsBecomeTwoPages_WithTheFilePropertiesTabsValues()
	{
		SetValue(PROPS_KEY, "EnableFileProperties", "True");
		SetValue(PROPS_KEY, "EnableGlobalSettings", "True");
		SetValue(PROPS_KEY, "DefaultTemplate", m_sTemplate);
		SetValue(SW_KEY, "TransferFileProperties", "0");
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);
		SwFilePropertiesTab tab = new SwFilePropertiesTab();
		tab.Init(pub.Plugin, null);
		tab.LoadSettings();
		tab.OnOk(null, EventArgs.Empty);
		Save(pub, doc);

		Assert.Equal(0, RunHost("SwHost", m_sDrawing, "--convert"));

		string pdf = Path.ChangeExtension(m_sDrawing, ".pdf");
		Assert.Contains("Pages:           2", Tool("pdfinfo", "\"" + pdf + "\""));
		string info = Tool("pdfinfo", "-custom \"" + pdf + "\"");
		Assert.Contains("DrawnBy:         " + Environment.UserName, info);	// "-Current User-" through GetUserName
		Assert.Contains("Approved:        No", info);
		Assert.Contains("PartNo:          BR-1001", info);
		Assert.Contains("FRONT VIEW", Tool("pdftotext", "-f 1 -l 1 \"" + pdf + "\" -"));
		Assert.Contains("DETAIL A", Tool("pdftotext", "-f 2 -l 2 \"" + pdf + "\" -"));
	}

	[Fact]
	public void FileProperties_ARequiredOneEmpty_OrATemplateNotSaved_KeepTheDialogOpen()
	{
		string template = Path.Combine(m_sDir, "templates", "Props.xml");
		Directory.CreateDirectory(Path.GetDirectoryName(template));
		File.Copy(m_sTemplate, template);
		SetValue(PROPS_KEY, "EnableFileProperties", "True");
		SetValue(PROPS_KEY, "EnableGlobalSettings", "True");
		SetValue(PROPS_KEY, "DefaultTemplate", template);
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);

		// the File Properties tab alone, as --tab opens it: "Drawn by" (required) emptied, then filled in
		List<string> messages = FormTestHelpers.PressOk<SettingsDialog>(delegate { pub.GUI.ShowSingleTab(0, "File Properties"); },
			delegate(SettingsDialog dlg) { DrawnBy(dlg).Text = ""; },
			delegate(SettingsDialog dlg) { DrawnBy(dlg).Text = "Ada"; });
		Assert.Equal(new[] { "Please fill in all required file properties." }, messages);
		Assert.Equal("Ada", doc.SwDoc.get_CustomInfo2("", "DrawnBy"));

		// Customize...: the template's folder gone when saving, the message and the form stays open; back, OK saves
		SwFilePropertiesTab tab = new SwFilePropertiesTab();
		using (Shown(tab, pub))
		{
			messages = FormTestHelpers.PressOk<FormCustomizeFileProperties>(delegate { ((Button)tab.Controls.Find("buttonCustomize", true)[0]).PerformClick(); },
				delegate(FormCustomizeFileProperties f) { Directory.Delete(Path.GetDirectoryName(template), true); },
				delegate(FormCustomizeFileProperties f) { Directory.CreateDirectory(Path.GetDirectoryName(template)); });
		}
		Assert.Single(messages);
		Assert.Contains("DrawnBy", File.ReadAllText(template));
		pub.ReleaseNativeApp();
	}

	// the tab loaded for the plug-in and shown on a form of its own, as SolidWorks' menu shows it
	private static Form Shown(ATabin pTab, PushbuttonPub pPub)
	{
		pTab.Init(pPub.Plugin, null);
		pTab.LoadSettings();
		Form host = new Form();
		host.Controls.Add(pTab);
		host.Show();
		return host;
	}

	// the text box of the template's first property, "Drawn by"
	private static TextBox DrawnBy(Form pDialog)
	{
		return ((Control)pDialog.Controls.Find("panelMain", true)[0]).Controls[0].Controls.OfType<TextBox>().First();
	}

	[Fact]
	public void FileAttachment_ModelChosenInTheDialog_IsEmbeddedInItsSheetsPage()
	{
		SetValue(SW_KEY, "FileAttachMode", "1");
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);
		SwFileAttachTab tab = new SwFileAttachTab();
		using (Shown(tab, pub))
		{
			string model = null;
			ClickWhenShown<SwFileAttachForm>("buttonOK", delegate(SwFileAttachForm f)
			{
				ComboBox models = (ComboBox)f.Controls.Find("comboBoxModel", true)[0];
				ComboBox configurations = (ComboBox)f.Controls.Find("comboBoxConfiguration", true)[0];
				models.Text = models.Items[0].ToString();	// the user picks the first model listed, and its configuration
				configurations.Text = configurations.Items[0].ToString();
				model = models.Text;
			});
			((Button)tab.Controls.Find("buttonAdd", true)[0]).PerformClick();
			Assert.Equal("Bracket", model);	// the drawing's model, listed by the dialog
		}
		tab.OnOk(null, EventArgs.Empty);
		Save(pub, doc);

		Assert.Equal(0, RunHost("SwHost", m_sDrawing, "--convert"));

		string pdf = Path.ChangeExtension(m_sDrawing, ".pdf");
		Assert.Contains("Bracket - Default.sldprt", Tool("pdfdetach", "-list \"" + pdf + "\""));
		Assert.True(File.Exists(Path.Combine(m_sDir, "Bracket - Default.sldprt")));
	}

	[Fact]
	public void FileAttachment_ModelPathInOtherLetterCase_FindsTheOpenModel()
	{
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);
		string saved = ((SwPlugin)pub.Plugin).SaveAsByConfig(Path.Combine(m_sDir, "BRACKET.SLDPRT"), "Long", "sldprt");
		pub.ReleaseNativeApp();
		Assert.True(File.Exists(saved));
	}

	// the drawing's own page setup: the stand-in's letter paper (longer than wide) stands portrait, the sheet's size is in points
	[Fact]
	public void NativePageSetup_PaperLongerThanWideIsPortrait_SheetSizeInPoints()
	{
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);
		SwPageSetup ps = (SwPageSetup)doc.PageSetup;
		System.Drawing.SizeF size = ps.GetNativePageSize(doc);
		pub.ReleaseNativeApp();

		Assert.Equal(1, ps.GetInt(SwPageSetup.PAGE_ORIENTATION));
		Assert.Equal(1190.55, size.Width, 2);	// the Front sheet, 420 x 297 mm
		Assert.Equal(841.89, size.Height, 2);
	}

	[Fact]
	public void BatchExporter_ConvertsTheDrawing_AllSheets()
	{
		SetValue(SW_KEY, "WhatToPlot", "0");
		string pdf = Path.Combine(m_sDir, "batch.pdf");
		string info = Write("info.txt", m_sDrawing, pdf);
		Assert.Equal(0, RunPluginProcess("SolidWorks", "SolidWorks", "204", info));
		Assert.Contains("Pages:           2", Tool("pdfinfo", "\"" + pdf + "\""));
	}

	[Fact]
	public void SheetFilters_CurrentAllAndByName_UnknownSheetIsNotPlotted()
	{
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);
		doc.CurrentSheetName = "Details";

		Assert.Equal(new object[] { "Details" }, doc.FilterSheets(SwPlugin.CURRENT_SHEET).ToArray());
		Assert.Equal(new object[] { "Front", "Details" }, doc.FilterSheets(SwPlugin.ALL_SHEETS).ToArray());
		Assert.Equal(new object[] { "Front" }, doc.FilterSheets("Front").ToArray());
		Assert.Equal(AddToPubDocResultEnu.pbLayoutNotExist,
			doc.PlotLayoutToPubDoc(new PubDoc(), new[] { "Back" }, new JobOpts(), true, false, null, null));
		pub.ReleaseNativeApp();
	}

	[Fact]
	public void FileProperties_TransferredOnlyWhenATabSaysSo_ConfigurationFirst_NoHyperlinkProperty()
	{
		SetValue(SW_KEY, "TransferFileProperties", "0");
		string pdf = Path.ChangeExtension(m_sDrawing, ".pdf");
		Assert.Equal(0, RunHost("SwHost", m_sDrawing, "--convert"));
		Assert.DoesNotContain("PartNo", Tool("pdfinfo", "-custom \"" + pdf + "\""));	// no EnableFileProperties value

		SetValue(SW_KEY, "TransferFileProperties", "1");
		Assert.Equal(0, RunHost("SwHost", m_sDrawing, "--convert"));
		string info = Tool("pdfinfo", "-custom \"" + pdf + "\"");
		Assert.Contains("PartNo:          BR-1001", info);
		Assert.Contains("Length:          80", info);	// the active configuration's
		Assert.DoesNotContain("_PID_HLINKS", info);
	}

	[Fact]
	public void NewDocument_ShowsTheFilePropertiesTab_WhenSetToShowOnNew()
	{
		SetValue(PROPS_KEY, "EnableFileProperties", "True");
		SetValue(PROPS_KEY, "EnableGlobalSettings", "True");
		SetValue(PROPS_KEY, "ShowOnNew", "True");
		SetValue(PROPS_KEY, "DefaultTemplate", m_sTemplate);
		SwNativeDoc doc;
		PushbuttonPub pub = Open(out doc);
		string shown = null;
		EventHandler idle = null;
		idle = delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f.Modal && f.Visible)
				{
					Application.Idle -= idle;
					shown = f.Text;
					f.DialogResult = DialogResult.Cancel;
					return;
				}
			}
		};
		Application.Idle += idle;

		((SldWorksClass)pub.Plugin.NativeApp).NewDocument("Draw.slddrw", 0, 0, 0);

		Assert.Equal(PushbuttonPub.APP_NAME + " - File Properties", shown);
		pub.ReleaseNativeApp();
	}
}
