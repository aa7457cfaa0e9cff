// Stand-in for an Office host application (Word, Excel, PowerPoint) loading COM add-ins: the host's part and no more.
// It starts the stand-in application, loads each add-in class by name and connects it as the host does at its start
// (IDTExtensibility2.OnConnection with the application and a COMAddIn object, then OnStartupComplete), opens the document
// given and presses a control of the command bars (default: the add-in's "Convert to PDF" button, tag "Mirilix PDF").
//
//   OfficeHost <Word|Excel|PowerPoint> <document or -> "<add-in class>, <assembly name or file>" ... [--press <tag or caption>] [--list] [--convert]
//   OfficeHost --register <Word|Excel|PowerPoint> "<plug-in class>, <assembly name or file>" [--tabs "<tab class>, <assembly>"...]
// "-" starts the host without a document. Word documents, PowerPoint presentations and Excel workbooks are the plain-text
// files the stand-ins read (stubs/Office/Word.cs, PowerPoint.cs, Excel.cs).
//
// --list     prints the command bars and their controls after connecting.
// --convert  instead of pressing: the conversion the licence check (PushbuttonPub.ShowRegister, which refuses) guards in
//            the plug-in's ConvertToPDF, run for the active document with the plug-in the add-in bound: all pages,
//            PDF next to the document.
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
		List<string> addins = new List<string>();
		string press = "Mirilix PDF";
		bool list = false, convert = false;
		for (int i = 2; i < args.Length; i++)
		{
			if (args[i] == "--press" && i + 1 < args.Length)
				press = args[++i];
			else if (args[i] == "--list")
				list = true;
			else if (args[i] == "--convert")
				convert = true;
			else
				addins.Add(args[i]);
		}

		object app = StartHost(args[0]);
		List<IDTExtensibility2> connected = new List<IDTExtensibility2>();
		foreach (string addin in addins)
			connected.Add(Connect(app, addin));
		if (document != null)
			Open(app, document);

		if (list)
			ListCommandBars(app);

		int result = 0;
		if (convert)
			result = ConvertBehindLicenceCheck(connected, document);
		else if (!list || Array.IndexOf(args, "--press") >= 0)
			result = Press(app, press) ? 0 : 1;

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
			if (pub == null || pub.Plugin == null)
				continue;

			APlugin plugin = pub.Plugin;
			ANativeDoc doc = plugin.GetActiveDoc();
			string pdf = Path.ChangeExtension(pDocument, ".pdf");
			PubDoc pubDoc = new PubDoc();
			string[] sheets = (string[])doc.FilterSheets("All " + plugin.PageDescriptor + "s").ToArray(typeof(string));
			plugin.OnSaveAsBeginStub(pdf);
			AddToPubDocResultEnu plot = doc.PlotLayoutToPubDoc(pubDoc, sheets, plugin.GlobalConversionSettings.GetJobOptsCopy(), false, false, null, pdf);
			if (plot != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
			{
				Console.Error.WriteLine("PlotLayoutToPubDoc: " + plot);
				return 1;
			}
			plugin.OnSaveAsNotifyStub(pubDoc);
			pbSaveAsResultEnu saved = pubDoc.SaveAs(0, plugin.ProductCode, pdf, plugin.GlobalConversionSettings.AppName);
			if (saved != pbSaveAsResultEnu.SaveAsSuccessful)
			{
				Console.Error.WriteLine("SaveAs: " + saved + " " + pubDoc.ConverterErrorDescription);
				return 1;
			}
			plugin.OnSaveAsEndStub(pdf);
			Console.WriteLine(pdf);
			return 0;
		}
		Console.Error.WriteLine("No add-in bound a plug-in");
		return 1;
	}
}
