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
using Word = Microsoft.Office.Interop.Word;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The settings dialog of the Word plug-in (008) in the stand-in Word with the tabs registered for Word
// (019 General Settings, 029 Page Setup), and the units of 029's UnitHandlingUpDown.
public class TabsTests : IDisposable
{
	private const string WORD_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\Word";
	private const string BREW_KEY = AConversionSettings.BREW_REG_ROOT + "Word.plugin";
	private const string PAGESETUP_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\PageSetup";

	private readonly string m_sDir;
	private readonly Dictionary<string, Dictionary<string, object>> m_oSaved = new Dictionary<string, Dictionary<string, object>>();
	private readonly PushbuttonPub m_oPub = new PushbuttonPub();

	public TabsTests()
	{
		m_sDir = Path.Combine(Path.GetTempPath(), "tabs-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_sDir);
		Environment.SetEnvironmentVariable("MIRILIX_PRINTER_DIR", Path.Combine(m_sDir, "printer"));
		foreach (string key in new string[] { WORD_KEY, BREW_KEY, BREW_KEY + "\\JobOptions", PAGESETUP_KEY })
			m_oSaved[key] = Snapshot(key);
		Registry.CurrentUser.CreateSubKey(PAGESETUP_KEY).SetValue("ConfigFolder", m_sDir);

		// what the installer registers for Word
		RegistryKey app = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\Word");
		app.SetValue("Plugin", "WordPlugin, Mirilix.BbWordPlus");
		app.SetValue("Tabs", new string[] {
			"Mirilix.Tab.WordConversionSettingsTab, Mirilix.Tab.WordConversionSettings",
			"Mirilix.Tab.WordPageSetupTab, Mirilix.Tab.WordPageSetup" }, RegistryValueKind.MultiString);
		app.Close();

		string doc = Path.Combine(m_sDir, "Letter.doc");
		File.WriteAllLines(doc, new string[] { "%Paper=Letter", "# Letter", "Dear reader." });
		Word.Application word = new Word.ApplicationClass();
		object file = doc, missing = Missing.Value;
		word.Documents.Open(ref file, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
			ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
		Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp("Word", word, 204));
	}

	public void Dispose()
	{
		m_oPub.ReleaseNativeApp();
		foreach (KeyValuePair<string, Dictionary<string, object>> saved in m_oSaved)
			Restore(saved.Key, saved.Value);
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

	// runs pAct on the form of type T once it shows (a modal dialog opened after this call)
	private static Timer WhenShown<T>(Action<T> pAct) where T : Form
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
		return timer;
	}

	// the settings dialog with the tab of that caption: pEdit changes it, then OK or Cancel
	private TTab Settings<TTab>(string pTab, Action<TTab> pEdit, bool pOk) where TTab : ATabin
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
		bool shown = SettingsDialog.ShowSettings(m_oPub.Plugin, 0, pTab);
		timer.Dispose();
		Assert.True(shown);
		if (failed != null)
			throw new Exception("In the dialog", failed);
		return tab;
	}

	[Fact]
	public void GeneralSettings_OkStoresForTheNextConversion_CancelLeavesThem()
	{
		Settings<WordConversionSettingsTab>("General Settings", delegate(WordConversionSettingsTab tab)
		{
			Field<CheckBox>(tab, "checkBoxViewResultsInPDFReader").Checked = false;
			Field<RadioButton>(tab, "radioButtonPlotCurrent").Checked = true;
			Field<ComboBox>(tab, "comboBoxRasterImageQuality").Text = "150";
		}, true);

		WordConversionSettings stored = new WordConversionSettings();
		Assert.False(stored.GetBool("OpenInViewer"));
		Assert.Equal(0, stored.GetInt("WhatToPlot"));
		Assert.Equal(150, stored.GetInt("ImageResDPI"));

		Settings<WordConversionSettingsTab>("General Settings", delegate(WordConversionSettingsTab tab)
		{
			Assert.False(Field<CheckBox>(tab, "checkBoxViewResultsInPDFReader").Checked);
			Field<CheckBox>(tab, "checkBoxViewResultsInPDFReader").Checked = true;
			Field<RadioButton>(tab, "radioButtonPlotAll").Checked = true;
		}, false);

		Assert.False(m_oPub.Plugin.GlobalConversionSettings.GetBool("OpenInViewer"));
		Assert.Equal(0, m_oPub.Plugin.GlobalConversionSettings.GetInt("WhatToPlot"));
		Assert.False(new WordConversionSettings().GetBool("OpenInViewer"));
	}

	[Fact]
	public void PageSetup_CustomMarginsAndPaper_AreKeptWithTheDocument()
	{
		Settings<WordPageSetupTab>("Page Setup", delegate(WordPageSetupTab tab)
		{
			Field<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex = 1;	// Custom
			Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownTop").Text = "2 in";
			ComboBox paper = Field<ComboBox>(tab, "comboBoxPaperSize");
			paper.SelectedIndex = paper.FindStringExact("A4");
			Field<RadioButton>(tab, "radioButtonLandscape").Checked = true;
		}, true);

		APageSetup ps = m_oPub.Plugin.GetActiveDoc().PageSetup;
		Assert.Equal(144.0, ps.GetDouble("PaperMarginTop"));
		Assert.Equal("A4", ps.GetString("MediaName"));
		Assert.Equal((int)pbPaperOrientationEnu.pbPoLandscape, ps.GetInt("PageOrientation"));

		Settings<WordPageSetupTab>("Page Setup", delegate(WordPageSetupTab tab)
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
		Settings<WordPageSetupTab>("Page Setup", delegate(WordPageSetupTab tab)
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
		}, true);

		Assert.Contains("Wide", File.ReadAllText(Path.Combine(m_sDir, "Word.plugin.xml")));

		Settings<WordPageSetupTab>("Page Setup", delegate(WordPageSetupTab tab)
		{
			Assert.Equal("Wide", Field<ComboBox>(tab, "comboBoxPageSetup").Text);
			Assert.Equal(1.5 * 72 / 2.54, Field<UnitHandlingUpDown>(tab, "unitHandlingUpDownLeft").InternalValue, 6);
		}, false);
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
