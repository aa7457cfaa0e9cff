// Stand-in for an Office host application (Word, Excel, PowerPoint) loading COM add-ins: the host's part and no more.
// It starts the stand-in application, loads each add-in class by name and connects it as the host does at its start
// (IDTExtensibility2.OnConnection with the application and a COMAddIn object, then OnStartupComplete), opens the document
// given and presses a control of the command bars (default: the add-in's "Convert to PDF" button, tag "Mirilix PDF").
//
//   OfficeHost <Word|Excel|PowerPoint> <document or -> "<add-in class>, <assembly name or file>" ... [--list] [--press <tag or caption>]... [--convert]
//   OfficeHost --register <Word|Excel|PowerPoint> "<plug-in class>, <assembly name or file>" [--tabs "<tab class>, <assembly>"...]
// "-" starts the host without a document. Word documents, PowerPoint presentations and Excel workbooks are the plain-text
// files the stand-ins read (stubs/Office/Word.cs, PowerPoint.cs, Excel.cs).
// The steps --list, --press and --convert run in the order given, in the one host session (no step: the PDF button pressed).
//
// --list     prints the command bars and their controls.
// --convert  the conversion the licence check (PushbuttonPub.ShowRegister, which refuses) guards in the plug-in's
//            ConvertToPDF, run for the active document with the plug-in the add-in bound: the plug-in's own plot step
//            (the pages its "What to print" setting names), PDF next to the document.
// --register what the product's installer does: registers the SDK plug-in for the application and its settings tabs
//            (HKLM\Software\Mirilix Software\Pushbutton PDF\Plugins\<app>, value Plugin, multi-string value Tabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Mirilix.SDK;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

internal static class OfficeHost
{
	private static readonly List<string> s_oAddinFolders = new List<string>();

	[STAThread]
	private static int Main(string[] args)
	{
		if (args.Length >= 3 && args[0] == "--register")
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(PushbuttonPub.REG_KEY_PLUGINS + "\\" + args[1]);
			key.SetValue("Plugin", args[2]);
			if (args.Length > 4 && args[3] == "--tabs")
				key.SetValue("Tabs", new List<string>(args).GetRange(4, args.Length - 4).ToArray(), RegistryValueKind.MultiString);
			key.Close();
			return 0;
		}
		if (args.Length < 3)
		{
			Console.Error.WriteLine("usage: OfficeHost <Word|Excel|PowerPoint> <document or -> \"<add-in class>, <assembly>\"... [--press <tag or caption>] [--list] [--convert]");
			Console.Error.WriteLine("       OfficeHost --register <Word|Excel|PowerPoint> \"<plug-in class>, <assembly>\" [--tabs \"<tab class>, <assembly>\"...]");
			return 2;
		}

		AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;

		string document = args[1] == "-" ? null : Path.GetFullPath(args[1]);
		List<string> addins = new List<string>(), steps = new List<string>();
		for (int i = 2; i < args.Length; i++)
		{
			if (args[i] == "--press" && i + 1 < args.Length)
				steps.Add(args[++i]);
			else if (args[i] == "--list" || args[i] == "--convert")
				steps.Add(args[i]);
			else
				addins.Add(args[i]);
		}
		if (steps.Count == 0)
			steps.Add("Mirilix PDF");

		object app = StartHost(args[0]);
		List<IDTExtensibility2> connected = new List<IDTExtensibility2>();
		foreach (string addin in addins)
			connected.Add(Connect(app, addin));
		if (document != null)
			Open(app, document);

		int result = 0;
		for (int i = 0; i < steps.Count && result == 0; i++)
		{
			if (steps[i] == "--list")
				ListCommandBars(app);
			else if (steps[i] == "--convert")
				result = ConvertBehindLicenceCheck(connected, document);
			else
				result = Press(app, steps[i]) ? 0 : 1;
		}

		Array custom = new object[0];
		foreach (IDTExtensibility2 addin in connected)
			addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		return result;
	}

	// the stand-in application
	internal static object StartHost(string pHost)
	{
		switch (pHost.ToLowerInvariant())
		{
			case "word":
				return new Word.ApplicationClass();
			case "excel":
				return new Excel.ApplicationClass();
			case "powerpoint":
				return new PowerPoint.ApplicationClass();
		}
		throw new ArgumentException("Unknown host application: " + pHost);
	}

	// the document opened in it, as from the host's command line
	internal static void Open(object pApp, string pDocument)
	{
		if (pApp is Word.Application)
		{
			object file = pDocument, missing = Missing.Value;
			((Word.Application)pApp).Documents.Open(ref file, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
				ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
		}
		else if (pApp is PowerPoint.Application)
			((PowerPoint.Application)pApp).Presentations.Open(pDocument, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
		else if (pApp is Excel.Application)
		{
			object m = Missing.Value;
			((Excel.Application)pApp).Workbooks.Open(pDocument, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
		}
		else
			throw new NotSupportedException("The stand-in host opens no documents: " + pDocument);
	}

	// loads the add-in class and connects it as Office does
	internal static IDTExtensibility2 Connect(object pApp, string pAddin)
	{
		Type type = LoadType(pAddin);
		IDTExtensibility2 addin = (IDTExtensibility2)Activator.CreateInstance(type);
		object[] progId = type.GetCustomAttributes(typeof(ProgIdAttribute), false);
		COMAddIn instance = new COMAddIn();
		instance.ProgId = progId.Length > 0 ? ((ProgIdAttribute)progId[0]).Value : type.FullName;
		instance.Description = type.Name;
		instance.Connect = true;
		instance.Object = addin;

		Array custom = new object[0];
		addin.OnConnection(pApp, ext_ConnectMode.ext_cm_Startup, instance, ref custom);
		addin.OnStartupComplete(ref custom);
		return addin;
	}

	private static Type LoadType(string pSpec)
	{
		int comma = pSpec.IndexOf(',');
		if (comma < 0)
			return Type.GetType(pSpec, true);
		string assembly = pSpec.Substring(comma + 1).Trim();
		Assembly asm;
		if (File.Exists(assembly))
		{
			s_oAddinFolders.Add(Path.GetDirectoryName(Path.GetFullPath(assembly)));
			asm = Assembly.LoadFrom(assembly);
		}
		else
			asm = Assembly.Load(assembly);
		return asm.GetType(pSpec.Substring(0, comma).Trim(), true);
	}

	// as Office finds an add-in's assemblies: those loaded already, then the add-ins' folders
	private static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
	{
		string name = new AssemblyName(e.Name).Name;
		foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			if (asm.GetName().Name == name)
				return asm;
		foreach (string folder in s_oAddinFolders)
		{
			string file = Path.Combine(folder, name + ".dll");
			if (File.Exists(file))
				return Assembly.LoadFrom(file);
		}
		return null;
	}

	private static CommandBars GetCommandBars(object pApp)
	{
		return (CommandBars)pApp.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, pApp, null);
	}

	private static void ListCommandBars(object pApp)
	{
		foreach (CommandBar bar in GetCommandBars(pApp))
		{
			Console.WriteLine(bar.Name);
			ListControls(bar, "  ");
		}
	}

	private static void ListControls(CommandBar pBar, string pIndent)
	{
		foreach (CommandBarControl ctrl in pBar.Controls)
		{
			Console.WriteLine(pIndent + ctrl.Caption + (ctrl.Tag != null ? "  [" + ctrl.Tag + "]" : ""));
			if (ctrl is CommandBarPopup)
				ListControls(((CommandBarPopup)ctrl).CommandBar, pIndent + "  ");
		}
	}

	// a click on the first control with that tag or caption
	internal static bool Press(object pApp, string pControl)
	{
		foreach (CommandBar bar in GetCommandBars(pApp))
		{
			CommandBarControl ctrl = Find(bar, pControl);
			if (ctrl != null)
			{
				ctrl.Execute();
				return true;
			}
		}
		Console.Error.WriteLine("No control " + pControl);
		return false;
	}

	private static CommandBarControl Find(CommandBar pBar, string pControl)
	{
		foreach (CommandBarControl ctrl in pBar.Controls)
		{
			if (ctrl.Tag == pControl || (ctrl.Caption != null && ctrl.Caption.Replace("&", "") == pControl))
				return ctrl;
			if (ctrl is CommandBarPopup)
			{
				CommandBarControl found = Find(((CommandBarPopup)ctrl).CommandBar, pControl);
				if (found != null)
					return found;
			}
		}
		return null;
	}

	// the plug-in an add-in bound (AddinShared.m_oPushbuttonPub) and what its ConvertToPDF does behind the licence check
	internal static int ConvertBehindLicenceCheck(List<IDTExtensibility2> pAddins, string pDocument)
	{
		foreach (IDTExtensibility2 addin in pAddins)
		{
			FieldInfo field = null;
			for (Type t = addin.GetType(); t != null && field == null; t = t.BaseType)
				field = t.GetField("m_oPushbuttonPub", BindingFlags.Instance | BindingFlags.NonPublic);
			PushbuttonPub pub = field != null ? (PushbuttonPub)field.GetValue(addin) : null;
			if (pub != null && pub.Plugin != null)
				return PlotAndSave(pub.Plugin, Path.ChangeExtension(pDocument, ".pdf"));
		}
		Console.Error.WriteLine("No add-in bound a plug-in");
		return 1;
	}

	// ConvertToPDF once ShowRegister lets it through: the plug-in's plot step on the PDF, job options and file its fields
	// hold (Word DoProcessPrintSheets, PowerPoint InternalProcessPlotSheets, Excel PlotWhatToPlot), then SaveAs
	internal static int PlotAndSave(APlugin pPlugin, string pPdf)
	{
		PubDoc pubDoc = new PubDoc();
		JobOpts opts = pPlugin.GlobalConversionSettings.GetJobOptsCopy();
		Type type = pPlugin.GetType();
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		bool word = type.Name == "WordPlugin";
		type.GetField(word ? "m_pdfDoc" : "m_oPDFDoc", flags).SetValue(pPlugin, pubDoc);
		type.GetField(word ? "m_joboptions" : "m_oJobOpts", flags).SetValue(pPlugin, opts);
		type.GetField(word ? "m_batchedOutputFiles" : "m_sOutput", flags).SetValue(pPlugin, pPdf);
		pPlugin.OnSaveAsBeginStub(pPdf);
		int plot;
		if (type.Name == "ExcelPlugin")
			plot = (int)type.GetMethod("PlotWhatToPlot", flags).Invoke(pPlugin, new object[] { pPlugin.GetActiveDoc(), pubDoc, opts, null, pPdf, null });
		else
		{
			type.GetMethod(word ? "DoProcessPrintSheets" : "InternalProcessPlotSheets", flags).Invoke(pPlugin, null);
			plot = (int)type.GetField(word ? "plotResult" : "m_result", flags).GetValue(pPlugin);
		}
		if (plot != (int)AddToPubDocResultEnu.pbAddToPubDocSuccessful)
		{
			Console.Error.WriteLine("Plot: " + (AddToPubDocResultEnu)plot);
			return 1;
		}
		return HostSave.SaveAs(pPlugin, pubDoc, pPdf);
	}
}
