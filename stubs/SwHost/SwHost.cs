// Stand-in for SolidWorks starting with the product's add-in: the host's part and no more. It starts the stand-in
// SolidWorks (Mirilix.Interop.sldworks.SldWorksClass), binds the plug-in registered for "SolidWorks" as the add-in
// does when SolidWorks loads it (PushbuttonPub.SetNativeApp("SolidWorks", app, code)), opens the document given as the
// user would, and runs the commands asked for in order.
//
//   SwHost <document> [--settings] [--tab "<caption>"] [--new <template or extension>] [--save] [--convert [<pdf>]]
//   SwHost --register
//
// --settings the plug-in's settings dialog, all its tabs (PushbuttonPub.GUI.ShowSettings)
// --tab      the plug-in's settings tab of that caption alone (PushbuttonPub.GUI.ShowSingleTab), e.g. "File Properties"
// --new      File, New in SolidWorks (FileNewNotify2: the plug-in may show the File Properties tab)
// --save     saves the document (the plug-in's data for it goes into the document file)
// --convert  what the plug-in's ConvertToPDF does behind the licence check (PushbuttonPub.ShowRegister, which refuses):
//            the sheets the General Settings say (current / all), PDF next to the document or <pdf>
// --register what the product's installer does: registers the SolidWorks plug-in and its tabs
//            (HKLM\Software\Mirilix Software\Pushbutton PDF\Plugins\SolidWorks, values Plugin and Tabs)
using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Interop.sldworks;
using Mirilix.SDK;

internal static class SwHost
{
	private const int PRODUCT_CODE = 204;

	[STAThread]
	private static int Main(string[] args)
	{
		if (args.Length == 1 && args[0] == "--register")
		{
			Register(AppDomain.CurrentDomain.BaseDirectory);
			return 0;
		}
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: SwHost <document> [--settings] [--tab \"<caption>\"] [--new <template>] [--save] [--convert [<pdf>]]");
			Console.Error.WriteLine("       SwHost --register");
			return 2;
		}

		SldWorksClass app = new SldWorksClass();
		PushbuttonPub pub = new PushbuttonPub();
		if (pub.SetNativeApp("SolidWorks", app, PRODUCT_CODE) != pbResult.pbSuccess)
		{
			Console.Error.WriteLine("The SolidWorks plug-in could not be bound (SwHost --register registers it)");
			return 1;
		}

		string document = Path.GetFullPath(args[0]);
		int errors = 0, warnings = 0;
		ModelDoc2 doc = app.OpenDoc6(document, 0, 0, "", ref errors, ref warnings);
		if (doc == null)
		{
			Console.Error.WriteLine("SolidWorks could not open " + document + " (error " + errors + ")");
			return 1;
		}

		int result = 0;
		for (int i = 1; i < args.Length && result == 0; i++)
		{
			switch (args[i])
			{
				case "--settings":
					pub.GUI.ShowSettings(0);
					break;
				case "--tab":
					pub.GUI.ShowSingleTab(0, args[++i]);
					break;
				case "--new":
					app.NewDocument(args[++i], 0, 0, 0);
					break;
				case "--save":
					result = doc.Save3(1, ref errors, ref warnings) ? 0 : 1;
					break;
				case "--convert":
					string pdf = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? Path.GetFullPath(args[++i]) : Path.ChangeExtension(document, ".pdf");
					result = ConvertBehindLicenceCheck(pub.Plugin, pdf);
					break;
				default:
					Console.Error.WriteLine("Unknown command " + args[i]);
					result = 2;
					break;
			}
		}

		pub.ReleaseNativeApp();
		app.ExitApp();
		return result;
	}

	// what SwPlugin.ConvertToPDF does once ShowRegister lets it through
	internal static int ConvertBehindLicenceCheck(APlugin pPlugin, string pPdf)
	{
		ANativeDoc doc = pPlugin.GetActiveDoc();
		string filter = pPlugin.GlobalConversionSettings.GetInt("WhatToPlot") == 1 ? "All Sheets" : "*Current*";
		string[] sheets = (string[])doc.FilterSheets(filter).ToArray(typeof(string));
		string current = doc.CurrentSheetName;
		PubDoc pubDoc = new PubDoc();
		pPlugin.OnSaveAsBeginStub(pPdf);
		AddToPubDocResultEnu plot = doc.PlotLayoutToPubDoc(pubDoc, sheets, pPlugin.GlobalConversionSettings.GetJobOptsCopy(), false, false, null, pPdf);
		doc.CurrentSheetName = current;
		PushbuttonPub.ResetPrinterPageSize();
		if (plot != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
		{
			Console.Error.WriteLine("PlotLayoutToPubDoc: " + plot);
			return 1;
		}
		return HostSave.SaveAs(pPlugin, pubDoc, pPdf);
	}

	// the installer's registration of the plug-in and its tabs (assemblies by file in pFolder)
	internal static void Register(string pFolder)
	{
		RegistryKey key = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\SolidWorks");
		key.SetValue("Plugin", "Mirilix.DorvoMex.SwPlugin, " + Path.Combine(pFolder, "Mirilix.DorvoMex.dll"));
		key.SetValue("Tabs", new string[] {
			"Mirilix.Tab.SwConversionSettingsTab, " + Path.Combine(pFolder, "Mirilix.Tab.SwConversionSettings.dll"),
			"Mirilix.SwFileAttachTab, " + Path.Combine(pFolder, "Mirilix.Tab.SwFileAttach.dll"),
			"Mirilix.Tab.SwFilePropertiesTab, " + Path.Combine(pFolder, "Mirilix.Tab.SwFileProperties.dll") }, RegistryValueKind.MultiString);
		key.Close();
	}
}
