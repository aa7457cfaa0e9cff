using System;
using System.Collections.Generic;
using System.Diagnostics;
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The bookmarks (006), digital signature (007), text stamp (013) and PDF security (024) tabs registered for the Word
// plug-in (008) in the stand-in Word: in each tab's dialog an empty required field gets the code's message, then what
// OK stores reaches the PDF of the next conversion (read back with poppler-utils).
public class Tabs12Tests : IDisposable
{
	// a registration of its own for the Word plug-in, so other tests' "Word" keeps its tabs
	private const string APP = "Tabs12Word";
	private const string BREW_KEY = AConversionSettings.BREW_REG_ROOT + "Word.plugin";
	private const string STAMP_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\TextStampEx";

	private readonly string m_sDir;
	private readonly Dictionary<string, Dictionary<string, object>> m_oSaved = new Dictionary<string, Dictionary<string, object>>();
	private readonly PushbuttonPub m_oPub = new PushbuttonPub();
	private readonly List<string> m_oMessages = new List<string>();
	private Timer m_oMessageCatcher;

	public Tabs12Tests()
	{
		m_sDir = Path.Combine(Path.GetTempPath(), "tabs12-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_sDir);
		Environment.SetEnvironmentVariable("MIRILIX_PRINTER_DIR", Path.Combine(m_sDir, "printer"));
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

		string doc = Path.Combine(m_sDir, "Report.doc");
		File.WriteAllLines(doc, new string[] { "# Report", "First page.", "---", "Second page." });
		Word.Application word = new Word.ApplicationClass();
		object file = doc, missing = Missing.Value;
		word.Documents.Open(ref file, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
			ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
		Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp(APP, word, 204));
	}

	public void Dispose()
	{
		if (m_oMessageCatcher != null)
			m_oMessageCatcher.Stop();
		m_oPub.ReleaseNativeApp();
		foreach (KeyValuePair<string, Dictionary<string, object>> saved in m_oSaved)
			Restore(saved.Key, saved.Value);
		Registry.LocalMachine.DeleteSubKeyTree(PushbuttonPub.REG_KEY_PLUGINS + "\\" + APP, false);
		try { Directory.Delete(m_sDir, true); } catch (Exception) { }
	}

	private static Dictionary<string, object> Snapshot(string pKey)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		RegistryKey key = Registry.CurrentUser.OpenSubKey(pKey);
		if (key != null)
		{
			foreach (string name in key.GetValueNames())
				values[name] = key.GetValue(name);
			key.Close();
		}
		return values;
	}

	private static void Restore(string pKey, Dictionary<string, object> pValues)
	{
		RegistryKey key = Registry.CurrentUser.CreateSubKey(pKey);
		foreach (string name in key.GetValueNames())
			if (!pValues.ContainsKey(name))
				key.DeleteValue(name);
		foreach (KeyValuePair<string, object> value in pValues)
			key.SetValue(value.Key, value.Value);
		key.Close();
	}

	private static T Field<T>(object pObject, string pName)
	{
		return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
	}

	private static T Find<T>(Control pParent) where T : Control
	{
		foreach (Control c in pParent.Controls)
		{
			T found = c as T ?? Find<T>(c);
			if (found != null)
				return found;
		}
		return null;
	}

	private static void Click(object pForm, string pButton)
	{
		Field<Button>(pForm, pButton).PerformClick();
	}

	// runs pAct on the form of type T once it shows (a modal dialog opened after this call)
	private static void WhenShown<T>(Action<T> pAct) where T : Form
	{
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f is T && f.Visible)
				{
					timer.Stop();
					pAct((T)f);
					return;
				}
			}
		};
		timer.Start();
	}

	// the settings dialog with the tab of that caption: pEdit changes it, then OK
	private void Settings<TTab>(string pTab, Action<TTab> pEdit) where TTab : ATabin
	{
		Exception failed = null;
		if (m_oMessageCatcher == null)
		{
			m_oMessageCatcher = new Timer();
			// the message boxes the dialogs show: their text noted, then closed
			m_oMessageCatcher.Interval = 50;
			m_oMessageCatcher.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				{
						FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						if (text != null && f.Visible)
						{
							m_oMessages.Add((string)text.GetValue(f));
							File.AppendAllText("/tmp/tabs12dbg.txt", "DBG msg " + text.GetValue(f) + "\n");
							f.Close();
						}
				}
			};
			m_oMessageCatcher.Start();
		}
		WhenShown<SettingsDialog>(delegate(SettingsDialog dlg)
		{
			try
			{
				pEdit(Find<TTab>(dlg));
				Click(dlg, "buttonOK");
			}
			catch (Exception ex)
			{
				failed = ex;
				dlg.Close();
			}
		});
		Assert.True(SettingsDialog.ShowSettings(m_oPub.Plugin, 0, pTab));
		if (failed != null)
			throw new Exception("In the dialog", failed);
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

	private static string Run(string pTool, string pArgs)
	{
		ProcessStartInfo psi = new ProcessStartInfo(pTool, pArgs);
		psi.UseShellExecute = false;
		psi.RedirectStandardOutput = true;
		psi.RedirectStandardError = true;
		using (Process p = Process.Start(psi))
		{
			string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	[Fact]
	public void Bookmarks_CustomBookmark_IsInTheNextPdfsOutline()
	{
		Settings<BookmarksTab>("Bookmarks", delegate(BookmarksTab tab)
		{
			Field<CheckBox>(tab, "checkBoxEnableBookmarks").Checked = true;
			TreeView tree = Field<TreeView>(tab, "treeViewStructure");
			try { tab.LoadSettings(); } catch (Exception ex) { File.AppendAllText("/tmp/tabs12dbg.txt", "DBG " + ex + "\n"); }
			File.AppendAllText("/tmp/tabs12dbg.txt", "DBG nodes " + tree.Nodes.Count + " " + (tree.Nodes.Count > 0 ? tree.Nodes[0].Text + "/" + tree.Nodes[0].Nodes.Count : "") + " wtp=" + m_oPub.Plugin.GlobalConversionSettings.GetInt("WhatToPlot") + " sheets=" + m_oPub.Plugin.GetActiveDoc().SheetCount + " cur=" + m_oPub.Plugin.GetActiveDoc().CurrentSheetName + "\n");
			tree.SelectedNode = tree.Nodes[0].Nodes[0];		// document > first page
			Field<ComboBox>(tab, "comboBoxSelectType").SelectedIndex = 3;	// Jump to Page
			WhenShown<CustomBookmark>(delegate(CustomBookmark dlg)
			{
				File.AppendAllText("/tmp/tabs12dbg.txt", "DBG cb shown\n");
				Click(dlg, "buttonOK");
				File.AppendAllText("/tmp/tabs12dbg.txt", "DBG cb ok1 " + string.Join("|", m_oMessages) + "\n");
				Assert.Equal(new[] { "Please enter a title for the bookmark." }, m_oMessages);
				Field<TextBox>(dlg, "textBoxTitle").Text = "Summary";
				Click(dlg, "buttonOK");
			});
			File.AppendAllText("/tmp/tabs12dbg.txt", "DBG add\n");
			Click(tab, "buttonAdd");
			File.AppendAllText("/tmp/tabs12dbg.txt", "DBG added\n");
		});

		File.AppendAllText("/tmp/tabs12dbg.txt", "DBG convert\n");
		string pdf = Convert();
		File.AppendAllText("/tmp/tabs12dbg.txt", "DBG converted\n");
		string outline = Run("pdftohtml", "-xml -i -stdout \"" + pdf + "\" \"" + Path.Combine(m_sDir, "x") + "\"");
		Assert.Matches("<item page=\"1\">Report.doc</item>\\s*<outline>\\s*<item page=\"1\">[^<]*</item>\\s*<outline>\\s*<item page=\"\\d\">Summary</item>", outline);
		Assert.Contains("PageMode", File.ReadAllText(pdf));
	}
}
