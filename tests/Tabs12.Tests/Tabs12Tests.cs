using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Mirilix.Tab;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using static FormTestHelpers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The bookmarks (006), digital signature (007), text stamp (013) and PDF security (024) tabs registered for the Word
// plug-in (008) in the stand-in Word: in each tab's dialog an empty required field gets the code's message, then what
// OK stores reaches the PDF of the next conversion (read back with poppler-utils).
public class Tabs12Tests : ScratchFolder
{
	// a registration of its own for the Word plug-in, so other tests' "Word" keeps its tabs
	private const string APP = "Tabs12Word";
	private const string BREW_KEY = AConversionSettings.BREW_REG_ROOT + "Word.plugin";
	private const string STAMP_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\TextStampEx";

	private readonly Dictionary<string, Dictionary<string, object>> m_oSaved = new Dictionary<string, Dictionary<string, object>>();
	private readonly PushbuttonPub m_oPub = new PushbuttonPub();
	private readonly List<string> m_oMessages = new List<string>();
	private Timer m_oMessageCatcher;
	private Exception m_oFailed;

	public Tabs12Tests()
	{
		foreach (string key in new string[] { BREW_KEY, BREW_KEY + "\\Encryption", BREW_KEY + "\\Bookmarks", STAMP_KEY })
			m_oSaved[key] = Snapshot(key);
		Registry.CurrentUser.CreateSubKey(BREW_KEY).SetValue("OpenInViewer", "0");
		Registry.CurrentUser.CreateSubKey(BREW_KEY).SetValue("WhatToPlot", "1");

		// what the installer registers: the plug-in and its tabs
		RegistryKey app = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP);
		app.SetValue("Plugin", "WordPlugin, Mirilix.BbWordPlus");
		app.SetValue("Tabs", new string[] {
			"Mirilix.Tab.BookmarksTab, Mirilix.Tab.Bookmarks",
			"Mirilix.Tab.DigSigTab, Mirilix.Tab.DigSig",
			"Mirilix.Tab.TextStampExTab, Mirilix.Tab.TextStampEx",
			"Mirilix.Tab.PDFEncryptionTab, Mirilix.Tab.PDFEncryption" }, RegistryValueKind.MultiString);
		app.Close();

		string doc = Write("Report.doc", "# Report", "First page.", "---", "Second page.");
		Word.Application word = new Word.ApplicationClass();
		object file = doc, missing = Missing.Value;
		word.Documents.Open(ref file, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
			ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
		Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp(APP, word, 204));
	}

	public override void Dispose()
	{
		if (m_oMessageCatcher != null)
			m_oMessageCatcher.Stop();
		m_oPub.ReleaseNativeApp();
		foreach (KeyValuePair<string, Dictionary<string, object>> saved in m_oSaved)
			Restore(saved.Key, saved.Value);
		Registry.LocalMachine.DeleteSubKeyTree(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP, false);
		base.Dispose();
	}

	private static void Click(object pForm, string pButton)
	{
		Field<Button>(pForm, pButton).PerformClick();
	}

	// runs pAct on the form of type T once it shows (a modal dialog opened after this call); a failure closes it
	private void WhenShown<T>(Action<T> pAct) where T : Form
	{
		FormTestHelpers.WhenShown<T>(delegate(T f)
		{
			try
			{
				pAct(f);
			}
			catch (Exception ex)
			{
				if (m_oFailed == null)
					m_oFailed = ex;
				f.Close();
			}
		});
	}

	// the settings dialog with the tab of that caption: pEdit changes it, then OK
	private void Settings<TTab>(string pTab, Action<TTab> pEdit) where TTab : ATabin
	{
		if (m_oMessageCatcher == null)
		{
			// the message boxes the dialogs show: their text noted, then closed
			m_oMessageCatcher = new Timer();
			m_oMessageCatcher.Interval = 50;
			m_oMessageCatcher.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				{
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text != null && f.Visible)
					{
						m_oMessages.Add((string)text.GetValue(f));
						f.Close();
					}
				}
			};
			m_oMessageCatcher.Start();
		}
		WhenShown<SettingsDialog>(delegate(SettingsDialog dlg)
		{
			pEdit(Find<TTab>(dlg));
			Click(dlg, "buttonOK");
		});
		Assert.True(SettingsDialog.ShowSettings(m_oPub.Plugin, 0, pTab));
		if (m_oFailed != null)
			throw new Exception("In the dialog", m_oFailed);
	}

	// the conversion the licence check guards in the plug-in (as the host runner's --convert): all pages
	private string Convert()
	{
		APlugin plugin = m_oPub.Plugin;
		ANativeDoc doc = plugin.GetActiveDoc();
		string pdf = Path.Combine(m_sDir, "Report.pdf");
		PubDoc pubDoc = new PubDoc();
		string[] sheets = (string[])doc.FilterSheets("All " + plugin.PageDescriptor + "s").ToArray(typeof(string));
		plugin.OnSaveAsBeginStub(pdf);
		Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful,
			doc.PlotLayoutToPubDoc(pubDoc, sheets, plugin.GlobalConversionSettings.GetJobOptsCopy(), false, false, null, pdf));
		plugin.OnSaveAsNotifyStub(pubDoc);
		Assert.Equal(pbSaveAsResultEnu.SaveAsSuccessful, pubDoc.SaveAs(0, plugin.ProductCode, pdf, plugin.GlobalConversionSettings.AppName));
		plugin.OnSaveAsEndStub(pdf);
		return pdf;
	}

	// a PushbuttonTextBox typed into and left (the dialogs format it on Leave)
	private static void Type(Form pDialog, string pBox, string pText)
	{
		PushbuttonTextBox box = Field<PushbuttonTextBox>(pDialog, pBox);
		box.Text = pText;
		pDialog.GetType().GetMethod("OnTextFormat").Invoke(pDialog, new object[] { box, EventArgs.Empty });
	}

	[Fact]
	public void Bookmarks_CustomBookmark_IsInTheNextPdfsOutline()
	{
		Settings<BookmarksTab>("Bookmarks", delegate(BookmarksTab tab)
		{
			Field<CheckBox>(tab, "checkBoxEnableBookmarks").Checked = true;
			// Mono leaves no radio button checked once the dialog shows: the user picks another structure, then "Drawing Name"
			Field<RadioButton>(tab, "radioButtonUseLayoutName").Checked = true;
			Field<RadioButton>(tab, "radioButtonDrawingName").Checked = true;
			TreeView tree = Field<TreeView>(tab, "treeViewStructure");
			tree.SelectedNode = tree.Nodes[0].Nodes[0];		// document > first page
			Field<ComboBox>(tab, "comboBoxSelectType").SelectedIndex = 3;	// Jump to Page
			WhenShown<CustomBookmark>(delegate(CustomBookmark dlg)
			{
				Click(dlg, "buttonOk");
				Assert.Equal(new[] { "Please enter a title for the bookmark." }, m_oMessages);
				Field<TextBox>(dlg, "textBoxTitle").Text = "Summary";
				Click(dlg, "buttonOk");
			});
			Click(tab, "buttonAdd");
			tree.CollapseAll();		// Mono hangs closing a dialog whose tree shows an expanded added node
		});

		string pdf = Convert();
		string outline = Tool("pdftohtml", "-xml -i -stdout \"" + pdf + "\" \"" + Path.Combine(m_sDir, "x") + "\"");
		Assert.Matches("<item page=\"1\">Report.doc</item>\\s*<outline>\\s*<item page=\"1\">[^<]*</item>\\s*<outline>\\s*<item page=\"1\">Summary</item>", outline);
	}

	[Fact]
	public void DigSig_SignatureField_IsInTheNextPdf()
	{
		Settings<DigSigTab>("Digital Signatures", delegate(DigSigTab tab)
		{
			WhenShown<DigSigForm>(delegate(DigSigForm dlg)
			{
				Click(dlg, "buttonOK");
				Assert.Equal(new[] { "Please enter a name and a valid position and size for the signature field." }, m_oMessages);
				Field<TextBox>(dlg, "textBoxTitle").Text = "Approver";
				Field<TextBox>(dlg, "textBoxDescription").Text = "Sign here";
				Type(dlg, "textBoxX1", "1");
				Type(dlg, "textBoxY1", "2");
				Type(dlg, "textBoxX2", "3");
				Type(dlg, "textBoxY2", "2.5");
				Click(dlg, "buttonOK");
			});
			Click(tab, "buttonAdd");
		});

		string pdf = Convert();
		Assert.Contains("Form:            AcroForm", Tool("pdfinfo", "\"" + pdf + "\""));
		string raw = Regex.Replace(File.ReadAllText(pdf), "\\s", "");
		Assert.Contains("/FT/Sig", raw);
		Assert.Contains("/T(\\376\\377Approver)", raw.Replace("\\000", ""));	// the field's name, UTF-16
	}

	private void WriteStamps()
	{
		foreach (string name in new[] { "approved", "draft" })
			Write(name + ".brx", "<Stamp Name='" + name + "' Author='QA' Width='200' Height='50'><Object Index='1' Type='Text' Description='"
				+ name.ToUpper() + "' X='0' Y='0' Width='200' Height='50' Font='Arial' Size='24' Style='1' Color='Red'/></Stamp>");
		Registry.CurrentUser.CreateSubKey(STAMP_KEY).SetValue("TemplateFolder", m_sDir);
	}

	[Fact]
	public void TextStamp_OnAllPages_IsOnEachPageOfTheNextPdf_TheListShowsTheStamps_ADeletedOneIsNot()
	{
		WriteStamps();

		Settings<TextStampExTab>("Text Stamps", delegate(TextStampExTab tab)
		{
			WhenShown<FormAddTextStamp>(delegate(FormAddTextStamp dlg)
			{
				Click(dlg, "buttonOK");
				Assert.Equal(new[] { "Please select a stamp." }, m_oMessages);
				Field<ComboBox>(dlg, "comboBoxStamps").SelectedItem = "approved.brx";
				Type(dlg, "textBoxX", "1");
				Type(dlg, "textBoxY", "3");
				Field<ComboBox>(dlg, "comboBoxLayoutTab").SelectedIndex = 0;	// All Pages
				Click(dlg, "buttonOK");
			});
			Click(tab, "buttonAdd");
			WhenShown<FormAddTextStamp>(delegate(FormAddTextStamp dlg)
			{
				Field<ComboBox>(dlg, "comboBoxStamps").SelectedItem = "draft.brx";
				Field<ComboBox>(dlg, "comboBoxLayoutTab").SelectedIndex = 0;
				Click(dlg, "buttonOK");
			});
			Click(tab, "buttonAdd");
			// both listed with their values; the user selects the second and deletes it
			ListView list = Field<ListView>(tab, "listView");
			Assert.Equal("approved | " + m_sDir + "\\approved.brx | 1 | 3 | All, draft | " + m_sDir + "\\draft.brx | 0 | 0 | All", string.Join(", ",
				list.Items.Cast<ListViewItem>().Select(i => string.Join(" | ", list.Columns.Cast<ColumnHeader>().Select(c => i.SubItems[c.Index].Text)))));
			list.Items[1].Selected = true;
			Click(tab, "buttonDelete");
		});

		string pdf = Convert();
		Assert.Contains("APPROVED", Tool("pdftotext", "-f 1 -l 1 \"" + pdf + "\" -"));
		Assert.Contains("APPROVED", Tool("pdftotext", "-f 2 -l 2 \"" + pdf + "\" -"));
		Assert.DoesNotContain("DRAFT", Tool("pdftotext", "\"" + pdf + "\" -"));
	}

	[Fact]
	public void TextStamp_WhoseFileIsGone_IsReported_TheStampsAfterItAreStillOnThePage()
	{
		WriteStamps();
		Settings<TextStampExTab>("Text Stamps", delegate(TextStampExTab tab)
		{
			foreach (string name in new[] { "approved", "draft" })
			{
				WhenShown<FormAddTextStamp>(delegate(FormAddTextStamp dlg)
				{
					Field<ComboBox>(dlg, "comboBoxStamps").SelectedItem = name + ".brx";
					Field<ComboBox>(dlg, "comboBoxLayoutTab").SelectedIndex = 0;
					Click(dlg, "buttonOK");
				});
				Click(tab, "buttonAdd");
			}
		});
		File.Delete(Path.Combine(m_sDir, "approved.brx"));

		string pdf = Convert();
		Assert.Single(m_oMessages);
		Assert.Contains("DRAFT", Tool("pdftotext", "\"" + pdf + "\" -"));
	}

	[Fact]
	public void PdfSecurity_OpenPassword_IsAskedByTheNextPdf()
	{
		string title = null;
		Settings<PDFEncryptionTab>("PDF Security", delegate(PDFEncryptionTab tab)
		{
			Field<CheckBox>(tab, "m_cbOwner").Checked = true;
			Field<CheckBox>(tab, "m_cbPrompt").Checked = false;
			Field<TextBox>(tab, "m_tbOwner").Text = "open";
			Field<TextBox>(tab, "m_tbOwnerConfirm").Text = "opne";
			WhenShown<EnterPassword>(delegate(EnterPassword dlg)
			{
				title = dlg.Text;
				Click(dlg, "buttonOk");
				Assert.Equal(new[] { "The password and its confirmation do not match, or the password is empty." }, m_oMessages);
				Field<TextBox>(dlg, "textBoxOwnerConfirm").Text = "open";
				Click(dlg, "buttonOk");
			});
		});
		Assert.Equal("Please confirm passwords", title);

		string pdf = Convert();
		Assert.DoesNotContain("Pages:", Tool("pdfinfo", "\"" + pdf + "\""));
		string info = Tool("pdfinfo", "-upw open \"" + pdf + "\"");
		Assert.Contains("Encrypted:       yes", info);
		Assert.Contains("Pages:           2", info);
	}
}
