// Stand-in for SolidWorks and its interop (Mirilix.Interop.sldworks, SolidWorks' sldworks type library): only the
// members the product's code calls, and the events its add-in side listens to. SolidWorks itself cannot run here;
// this does the host's part plainly.
//
// DOCUMENT FILE (what OpenDoc6 reads, Save3/SaveAs4 write): plain text, UTF-8, one "Key=Value" a line, # = comment.
//   Type=Drawing|Part|Assembly          (default: from the extension .slddrw/.drw, .sldasm/.asm, else Part)
//   Units=mm|cm|m|in|ft|ftin            length unit of the document (GetUnits), default mm
//   Sheet=<name>;<width m>;<height m>   a drawing sheet (size in metres); the first is the current sheet
//   Note@<sheet>=<text>                 a line of text drawn on that sheet (parts/assemblies: Note=<text>)
//   Configuration=<name>                a configuration; the first is the active one (default: "Default")
//   Property=<name>;<value>             a custom property of the document
//   Property@<configuration>=<name>;<value>   a custom property of one configuration
//   Summary.<Title|Subject|Author|Keywords|Comment|SavedBy>=<value>   summary information
//   Depends=<name>;<path>               a model the drawing references (GetDependencies2; path relative to the
//                                       document's folder), opened hidden with the drawing
//   Storage.<stream>=<base64>           third-party storage of add-ins (IGet3rdPartyStorage), written on save
// PRINTING: PrintOut2 writes PostScript of the sheets through the printer stand-in (Mirilix.Stubs.PdfPrinter) on the
// page size the printer was given: one page a sheet, the sheet's notes as text.
// EVENTS: SolidWorks raises document events on PartDoc/AssemblyDoc/DrawingDoc; here one set is raised by every
// ModelDoc2, and the application events by SldWorks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Mirilix.Stubs;

namespace Mirilix.Interop.sldworks
{
	public enum swDocumentTypes_e
	{
		swDocNONE = 0,
		swDocPART = 1,
		swDocASSEMBLY = 2,
		swDocDRAWING = 3
	}

	[Flags]
	public enum swOpenDocOptions_e
	{
		swOpenDocOptions_Silent = 1,
		swOpenDocOptions_ReadOnly = 2,
		swOpenDocOptions_LoadModel = 16
	}

	public enum swSummInfoField_e
	{
		swSumInfoTitle = 0,
		swSumInfoSubject = 1,
		swSumInfoAuthor = 2,
		swSumInfoKeywords = 3,
		swSumInfoComment = 4,
		swSumInfoSavedBy = 5
	}

	public delegate int DSldWorksEvents_ActiveDocChangeNotifyEventHandler();
	public delegate int DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler();
	public delegate int DSldWorksEvents_DocumentLoadNotify2EventHandler(string docTitle, string docPath);
	public delegate int DSldWorksEvents_FileNewNotify2EventHandler(object NewDoc, int DocType, string TemplateName);
	public delegate int DModelDocEvents_NotifyEventHandler();
	public delegate int DModelDocEvents_FileSaveNotifyEventHandler(string FileName);
	public delegate int DModelDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);
	public delegate int DModelViewEvents_DestroyNotify2EventHandler(int DestroyType);
	public delegate int DMouseEvents_MouseSelectNotifyEventHandler(int Ix, int Iy, double X, double Y, double Z);

	public interface ISldWorks
	{
		object ActiveDoc { get; }
		object GetFirstDocument();
		ModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings);
		object NewDocument(string TemplateName, int PaperSize, double Width, double Height);
		object ActivateDoc2(string Name, bool Silent, ref int Errors);
		void CloseDoc(string Name);
		void QuitDoc(string Name);
		void ExitApp();
		object Frame();
		bool SetCurrentWorkingDirectory(string CurrentWorkingDirectory);
		bool GetUserPreferenceToggle(int UserPreferenceValue);
		double GetUserPreferenceDoubleValue(int UserPreferenceValue);
		int GetUserPreferenceIntegerValue(int UserPreferenceValue);
		void SetUserPreferenceToggle(int UserPreferenceValue, bool OnFlag);
		bool SetUserPreferenceDoubleValue(int UserPreferenceValue, double Value);
		bool SetUserPreferenceIntegerValue(int UserPreferenceValue, int Value);
	}

	public interface SldWorks : ISldWorks
	{
		event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
		event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
		event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
		event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;
	}

	public interface IFrame
	{
		int GetHWnd();
	}

	public interface IModelDoc2
	{
		string GetPathName();
		string GetTitle();
		int GetType();
		object GetNext();
		bool Visible { get; set; }
		void Close();
		bool Save3(int Options, ref int Errors, ref int Warnings);
		bool SaveAs4(string NewName, int SaveAsVersion, int Options, ref int Errors, ref int Warnings);
		void SetSaveFlag();
		object GetActiveConfiguration();
		object GetConfigurationNames();
		bool ShowConfiguration2(string ConfigurationName);
		object GetDependencies2(bool Traverseflag, bool Searchflag, bool AddReadOnlyInfo);
		object GetUnits();
		object ActiveView { get; }
		object PageSetup { get; }
		ModelDocExtension Extension { get; }
		string printer { get; set; }
		void PrintOut2(int FromPage, int ToPage, int NumCopies, bool Collate, string Printer, double Scale, bool PrintToFile, string PrintFileName);
		object IGet3rdPartyStorage(string StreamName, bool IsStoring);
		bool IRelease3rdPartyStorage(string StreamName);
		int GetCustomInfoCount2(string Configuration);
		object GetCustomInfoNames2(string Configuration);
		string get_CustomInfo2(string Configuration, string FieldName);
		void set_CustomInfo2(string Configuration, string FieldName, string Value);
		bool AddCustomInfo3(string Configuration, string FieldName, int FieldType, string FieldValue);
		string GetCustomInfoValue(string Configuration, string FieldName);
		string get_SummaryInfo(int FieldId);
	}

	public interface ModelDoc2 : IModelDoc2
	{
		event DModelDocEvents_NotifyEventHandler DestroyNotify;
		event DModelDocEvents_NotifyEventHandler NewSelectionNotify;
		event DModelDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
		event DModelDocEvents_NotifyEventHandler LoadFromStorageNotify;
		event DModelDocEvents_NotifyEventHandler SaveToStorageNotify;
		event DModelDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
	}

	public interface IDrawingDoc
	{
		bool ActivateSheet(string Name);
		object GetCurrentSheet();
		object GetSheetNames();
		int GetSheetCount();
	}

	public interface DrawingDoc : IDrawingDoc
	{
	}

	public interface ISheet
	{
		string GetName();
		object GetProperties();
	}

	public interface Sheet : ISheet
	{
	}

	public interface Configuration
	{
		string Name { get; }
	}

	public interface ModelView
	{
		object GetMouse();
		event DModelViewEvents_DestroyNotify2EventHandler DestroyNotify2;
	}

	public interface Mouse
	{
		event DMouseEvents_MouseSelectNotifyEventHandler MouseSelectNotify;
	}

	public interface ModelDocExtension
	{
		int UsePageSetup { get; }
		PageSetup AppPageSetup { get; }
	}

	public interface PageSetup
	{
		bool UsePageSetupOnSheets { get; set; }
		int Orientation { get; set; }
		int PrinterPaperSize { get; set; }
		int PrinterPaperLength { get; set; }
		int PrinterPaperWidth { get; set; }
		bool ScaleToFit { get; set; }
		double Scale2 { get; set; }
	}

	/// <summary>
	/// Raising an event as COM does for SolidWorks: a handler's exception goes back to SolidWorks, which ignores it.
	/// </summary>
	internal static class Events
	{
		internal static void Raise(Delegate pEvent, params object[] pArgs)
		{
			if (pEvent == null)
				return;
			foreach (Delegate d in pEvent.GetInvocationList())
			{
				try
				{
					d.DynamicInvoke(pArgs);
				}
				catch (System.Reflection.TargetInvocationException)
				{
				}
			}
		}
	}

	/// <summary>
	/// The SolidWorks application (coclass): what Activator.CreateInstance starts.
	/// </summary>
	public class SldWorksClass : SldWorks, IFrame
	{
		private readonly List<Document> m_oDocs = new List<Document>();
		private readonly Hashtable m_oPrefs = new Hashtable();
		private Document m_oActive;
		private string m_sWorkingDir = "";

		public event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
		public event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
		public event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
		public event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;

		public object ActiveDoc
		{
			get { return m_oActive; }
		}

		public object GetFirstDocument()
		{
			return m_oDocs.Count > 0 ? m_oDocs[0] : null;
		}

		internal object NextOf(Document pDoc)
		{
			int i = m_oDocs.IndexOf(pDoc);
			return i >= 0 && i + 1 < m_oDocs.Count ? m_oDocs[i + 1] : null;
		}

		private Document Find(string pName)
		{
			foreach (Document d in m_oDocs)
			{
				if (string.Compare(d.GetPathName(), pName, true) == 0 || string.Compare(d.GetTitle(), pName, true) == 0)
					return d;
			}
			return null;
		}

		public ModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings)
		{
			Errors = 0;
			Warnings = 0;
			string path = Path.IsPathRooted(FileName) || m_sWorkingDir == "" ? FileName : Path.Combine(m_sWorkingDir, FileName);
			Document doc = Find(Path.GetFullPath(path));
			if (doc == null)
			{
				if (!File.Exists(path))
				{
					Errors = 2;	// swFileNotFoundError
					return null;
				}
				doc = Document.Load(this, Path.GetFullPath(path));
				if (Configuration != null && Configuration != "")
					doc.ShowConfiguration2(Configuration);
				m_oDocs.Add(doc);
				// the models a drawing references are loaded with it, hidden
				string[] deps = (string[])doc.GetDependencies2(false, false, false);
				for (int i = 1; i < deps.Length; i += 2)
				{
					if (File.Exists(deps[i]) && Find(deps[i]) == null)
					{
						Document model = Document.Load(this, deps[i]);
						model.Visible = false;
						m_oDocs.Add(model);
					}
				}
				Activate(doc);
				Events.Raise(DocumentLoadNotify2, doc.GetTitle(), doc.GetPathName());
			}
			else
			{
				Activate(doc);
			}
			doc.Visible = true;
			return doc;
		}

		/// <summary>
		/// File, New: an unsaved document of the template's type (TemplateName names a document file or only its
		/// extension, e.g. "x.slddrw").
		/// </summary>
		public object NewDocument(string TemplateName, int PaperSize, double Width, double Height)
		{
			Document doc = File.Exists(TemplateName) ? Document.Load(this, Path.GetFullPath(TemplateName)) : Document.Create(this, Document.TypeOf(TemplateName, ""));
			doc.MakeNew(m_oDocs.Count + 1);
			m_oDocs.Add(doc);
			Activate(doc);
			Events.Raise(DocumentLoadNotify2, doc.GetTitle(), "");
			Events.Raise(FileNewNotify2, doc, doc.GetType(), TemplateName);
			return doc;
		}

		private void Activate(Document pDoc)
		{
			if (m_oActive == pDoc)
				return;
			m_oActive = pDoc;
			Events.Raise(ActiveDocChangeNotify);
			Events.Raise(ActiveModelDocChangeNotify);
		}

		public object ActivateDoc2(string Name, bool Silent, ref int Errors)
		{
			Document doc = Find(Name);
			Errors = doc == null ? 1 : 0;
			if (doc != null)
				Activate(doc);
			return doc;
		}

		public void CloseDoc(string Name)
		{
			Document doc = Find(Name);
			if (doc != null)
				doc.Close();
		}

		public void QuitDoc(string Name)
		{
			CloseDoc(Name);
		}

		internal void Remove(Document pDoc)
		{
			m_oDocs.Remove(pDoc);
			if (m_oActive == pDoc)
			{
				m_oActive = null;
				if (m_oDocs.Count > 0)
					Activate(m_oDocs[m_oDocs.Count - 1]);
			}
		}

		public void ExitApp()
		{
			while (m_oDocs.Count > 0)
				m_oDocs[m_oDocs.Count - 1].Close();
		}

		public object Frame()
		{
			return this;
		}

		public int GetHWnd()
		{
			return 0;
		}

		public bool SetCurrentWorkingDirectory(string CurrentWorkingDirectory)
		{
			m_sWorkingDir = CurrentWorkingDirectory ?? "";
			return true;
		}

		public bool GetUserPreferenceToggle(int UserPreferenceValue)
		{
			return m_oPrefs.Contains(UserPreferenceValue) && (bool)m_oPrefs[UserPreferenceValue];
		}

		public double GetUserPreferenceDoubleValue(int UserPreferenceValue)
		{
			return m_oPrefs.Contains(UserPreferenceValue) ? (double)m_oPrefs[UserPreferenceValue] : 0;
		}

		public int GetUserPreferenceIntegerValue(int UserPreferenceValue)
		{
			return m_oPrefs.Contains(UserPreferenceValue) ? (int)m_oPrefs[UserPreferenceValue] : 0;
		}

		public void SetUserPreferenceToggle(int UserPreferenceValue, bool OnFlag)
		{
			m_oPrefs[UserPreferenceValue] = OnFlag;
		}

		public bool SetUserPreferenceDoubleValue(int UserPreferenceValue, double Value)
		{
			m_oPrefs[UserPreferenceValue] = Value;
			return true;
		}

		public bool SetUserPreferenceIntegerValue(int UserPreferenceValue, int Value)
		{
			m_oPrefs[UserPreferenceValue] = Value;
			return true;
		}
	}

	/// <summary>
	/// An open part, assembly or drawing (see the file format at the top).
	/// </summary>
	public class Document : ModelDoc2, DrawingDoc, ModelDocExtension
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		private readonly SldWorksClass m_oApp;
		private int m_nType;
		private string m_sPath = "";
		private string m_sTitle = "";
		private string m_sUnits = "mm";
		private readonly List<SheetClass> m_oSheets = new List<SheetClass>();
		private SheetClass m_oCurrentSheet;
		private readonly List<string> m_oNotes = new List<string>();
		private readonly List<string> m_oConfigs = new List<string>();
		private string m_sActiveConfig;
		// configuration ("" = the document) -> ordered list of {name, value}
		private readonly Dictionary<string, List<string[]>> m_oProps = new Dictionary<string, List<string[]>>();
		private readonly Dictionary<string, string> m_oSummary = new Dictionary<string, string>();
		private readonly List<string> m_oDepends = new List<string>();
		private readonly Dictionary<string, byte[]> m_oStorage = new Dictionary<string, byte[]>();
		private readonly Dictionary<string, StorageStream> m_oOpenStreams = new Dictionary<string, StorageStream>();
		private readonly PageSetupClass m_oPageSetup = new PageSetupClass();
		private readonly ModelViewClass m_oView = new ModelViewClass();
		private bool m_bVisible = true;
		private bool m_bViewAnnounced;
		private string m_sPrinter = "";

		public event DModelDocEvents_NotifyEventHandler DestroyNotify;
		public event DModelDocEvents_NotifyEventHandler NewSelectionNotify;
		public event DModelDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
#pragma warning disable 67	// raised by SolidWorks while the file loads, before anyone can listen
		public event DModelDocEvents_NotifyEventHandler LoadFromStorageNotify;
#pragma warning restore 67
		public event DModelDocEvents_NotifyEventHandler SaveToStorageNotify;

		private DModelDocEvents_ViewNewNotify2EventHandler m_oViewNew;
		/// <summary>The document's window shows its view: told to whoever listens as soon as they listen.</summary>
		public event DModelDocEvents_ViewNewNotify2EventHandler ViewNewNotify2
		{
			add
			{
				m_oViewNew += value;
				if (m_bViewAnnounced)
					Events.Raise(value, m_oView);
			}
			remove { m_oViewNew -= value; }
		}

		private Document(SldWorksClass pApp)
		{
			m_oApp = pApp;
		}

		internal static int TypeOf(string pFile, string pType)
		{
			switch ((pType ?? "").ToLowerInvariant())
			{
				case "drawing": return (int)swDocumentTypes_e.swDocDRAWING;
				case "assembly": return (int)swDocumentTypes_e.swDocASSEMBLY;
				case "part": return (int)swDocumentTypes_e.swDocPART;
			}
			switch (Path.GetExtension(pFile).ToLowerInvariant())
			{
				case ".slddrw": case ".drw": return (int)swDocumentTypes_e.swDocDRAWING;
				case ".sldasm": case ".asm": return (int)swDocumentTypes_e.swDocASSEMBLY;
			}
			return (int)swDocumentTypes_e.swDocPART;
		}

		internal static Document Create(SldWorksClass pApp, int pType)
		{
			Document doc = new Document(pApp);
			doc.m_nType = pType;
			doc.Complete();
			return doc;
		}

		internal static Document Load(SldWorksClass pApp, string pPath)
		{
			Document doc = new Document(pApp);
			string type = "";
			foreach (string raw in File.ReadAllLines(pPath, Encoding.UTF8))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.Length == 0 || line[0] == '#' || eq < 0)
					continue;
				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1);
				string scope = "";
				int at = key.IndexOf('@');
				if (at >= 0)
				{
					scope = key.Substring(at + 1);
					key = key.Substring(0, at);
				}
				string[] parts = value.Split(new char[] { ';' }, 2);
				switch (key)
				{
					case "Type": type = value.Trim(); break;
					case "Units": doc.m_sUnits = value.Trim(); break;
					case "Sheet":
						string[] s = value.Split(';');
						doc.m_oSheets.Add(new SheetClass(s[0], s.Length > 1 ? double.Parse(s[1], Inv) : 0.2794, s.Length > 2 ? double.Parse(s[2], Inv) : 0.2159));
						break;
					case "Note":
						doc.m_oNotes.Add((scope == "" ? "" : scope + "\n") + value);
						break;
					case "Configuration": doc.m_oConfigs.Add(value.Trim()); break;
					case "Property": doc.SetProperty(scope, parts[0], parts.Length > 1 ? parts[1] : ""); break;
					case "Depends":
						doc.m_oDepends.Add(parts[0]);
						doc.m_oDepends.Add(parts.Length > 1 ? Path.GetFullPath(Path.Combine(Path.GetDirectoryName(pPath), parts[1])) : "");
						break;
					default:
						if (key.StartsWith("Summary."))
							doc.m_oSummary[key.Substring(8)] = value;
						else if (key.StartsWith("Storage."))
							doc.m_oStorage[key.Substring(8)] = Convert.FromBase64String(value.Trim());
						break;
				}
			}
			doc.m_nType = TypeOf(pPath, type);
			doc.m_sPath = pPath;
			doc.m_sTitle = Path.GetFileName(pPath);
			doc.Complete();
			return doc;
		}

		private void Complete()
		{
			if (m_oConfigs.Count == 0)
				m_oConfigs.Add("Default");
			m_sActiveConfig = m_oConfigs[0];
			if (m_nType == (int)swDocumentTypes_e.swDocDRAWING && m_oSheets.Count == 0)
				m_oSheets.Add(new SheetClass("Sheet1", 0.2794, 0.2159));
			m_oCurrentSheet = m_oSheets.Count > 0 ? m_oSheets[0] : null;
			m_bViewAnnounced = true;
		}

		internal void MakeNew(int pNumber)
		{
			string kind = m_nType == (int)swDocumentTypes_e.swDocDRAWING ? "Draw" : m_nType == (int)swDocumentTypes_e.swDocASSEMBLY ? "Assem" : "Part";
			m_sPath = "";
			m_sTitle = kind + pNumber;
		}

		private void Save(string pPath)
		{
			Events.Raise(SaveToStorageNotify);
			StringBuilder sb = new StringBuilder();
			sb.Append("Type=").Append(m_nType == 3 ? "Drawing" : m_nType == 2 ? "Assembly" : "Part").Append('\n');
			sb.Append("Units=").Append(m_sUnits).Append('\n');
			foreach (SheetClass s in m_oSheets)
				sb.Append("Sheet=").Append(s.GetName()).Append(';').Append(s.Width.ToString(Inv)).Append(';').Append(s.Height.ToString(Inv)).Append('\n');
			foreach (string n in m_oNotes)
			{
				int nl = n.IndexOf('\n');
				sb.Append(nl < 0 ? "Note=" + n : "Note@" + n.Substring(0, nl) + "=" + n.Substring(nl + 1)).Append('\n');
			}
			List<string> configs = new List<string>(m_oConfigs);
			configs.Remove(m_sActiveConfig);
			configs.Insert(0, m_sActiveConfig);
			foreach (string c in configs)
				sb.Append("Configuration=").Append(c).Append('\n');
			foreach (KeyValuePair<string, List<string[]>> scope in m_oProps)
				foreach (string[] p in scope.Value)
					sb.Append(scope.Key == "" ? "Property=" : "Property@" + scope.Key + "=").Append(p[0]).Append(';').Append(p[1].Replace("\r", "").Replace("\n", " ")).Append('\n');
			foreach (KeyValuePair<string, string> s in m_oSummary)
				sb.Append("Summary.").Append(s.Key).Append('=').Append(s.Value).Append('\n');
			for (int i = 0; i + 1 < m_oDepends.Count; i += 2)
				sb.Append("Depends=").Append(m_oDepends[i]).Append(';').Append(m_oDepends[i + 1]).Append('\n');
			foreach (KeyValuePair<string, byte[]> s in m_oStorage)
				sb.Append("Storage.").Append(s.Key).Append('=').Append(Convert.ToBase64String(s.Value)).Append('\n');
			File.WriteAllText(pPath, sb.ToString(), new UTF8Encoding(false));
		}

		#region ModelDoc2

		public string GetPathName() { return m_sPath; }
		public string GetTitle() { return m_sTitle; }
		public new int GetType() { return m_nType; }
		public object GetNext() { return m_oApp.NextOf(this); }

		public bool Visible
		{
			get { return m_bVisible; }
			set { m_bVisible = value; }
		}

		public void Close()
		{
			Events.Raise(DestroyNotify);
			m_oView.Destroy();
			m_oApp.Remove(this);
		}

		public bool Save3(int Options, ref int Errors, ref int Warnings)
		{
			Errors = 0;
			Warnings = 0;
			if (m_sPath == "")
			{
				Errors = 1;
				return false;
			}
			Save(m_sPath);
			Events.Raise(FileSaveNotify, m_sPath);
			return true;
		}

		public bool SaveAs4(string NewName, int SaveAsVersion, int Options, ref int Errors, ref int Warnings)
		{
			Errors = 0;
			Warnings = 0;
			try
			{
				Save(NewName);
				return true;
			}
			catch (Exception)
			{
				Errors = 1;
				return false;
			}
		}

		public void SetSaveFlag()
		{
		}

		public object GetActiveConfiguration()
		{
			return new ConfigurationClass(m_sActiveConfig);
		}

		public object GetConfigurationNames()
		{
			return m_oConfigs.ToArray();
		}

		public bool ShowConfiguration2(string ConfigurationName)
		{
			if (!m_oConfigs.Contains(ConfigurationName))
				return false;
			m_sActiveConfig = ConfigurationName;
			return true;
		}

		public object GetDependencies2(bool Traverseflag, bool Searchflag, bool AddReadOnlyInfo)
		{
			List<string> deps = new List<string>(m_oDepends);
			if (Traverseflag)
			{
				for (int i = 0; i + 1 < m_oDepends.Count; i += 2)
				{
					if (!File.Exists(m_oDepends[i + 1]))
						continue;
					foreach (string line in File.ReadAllLines(m_oDepends[i + 1]))
					{
						if (line.StartsWith("Depends=") && !deps.Contains(line.Substring(8).Split(';')[0]))
						{
							string[] p = line.Substring(8).Split(new char[] { ';' }, 2);
							deps.Add(p[0]);
							deps.Add(p.Length > 1 ? p[1] : "");
						}
					}
				}
			}
			return deps.ToArray();
		}

		/// <summary>{length unit (swLengthUnit_e), angle unit, fraction base, fraction value, significant digits}</summary>
		public object GetUnits()
		{
			string[] names = { "mm", "cm", "m", "in", "ft", "ftin" };
			int unit = Array.IndexOf(names, m_sUnits.ToLowerInvariant());
			return new short[] { (short)(unit < 0 ? 0 : unit), 0, 0, 2, 2 };
		}

		public object ActiveView
		{
			get { return m_oView; }
		}

		public object PageSetup
		{
			get { return m_oPageSetup; }
		}

		public ModelDocExtension Extension
		{
			get { return this; }
		}

		public string printer
		{
			get { return m_sPrinter; }
			set { m_sPrinter = value ?? ""; }
		}

		/// <summary>
		/// Prints sheets FromPage..ToPage (1-based; 0, 0 = the current sheet) to a PostScript file through the printer
		/// stand-in, at the page size the printer was given.
		/// </summary>
		public void PrintOut2(int FromPage, int ToPage, int NumCopies, bool Collate, string Printer, double Scale, bool PrintToFile, string PrintFileName)
		{
			List<string[]> pages = new List<string[]>();
			if (m_nType != (int)swDocumentTypes_e.swDocDRAWING)
			{
				pages.Add(PageText(null));
			}
			else if (FromPage <= 0)
			{
				pages.Add(PageText(m_oCurrentSheet));
			}
			else
			{
				for (int i = FromPage; i <= ToPage && i <= m_oSheets.Count; i++)
					pages.Add(PageText(m_oSheets[i - 1]));
			}
			// the page setup's orientation turns the printer's paper, as the printer driver does
			double width, height;
			PdfPrinter.GetPageSize(out width, out height);
			bool turn = m_oPageSetup.Orientation == 2 && width < height;
			if (turn)
				PdfPrinter.SetPageSize(height, width, 0, 1200, PdfPrinter.GetColor());
			PdfPrinter.WritePostScript(PrintFileName, pages);
			if (turn)
				PdfPrinter.SetPageSize(width, height, 0, 1200, PdfPrinter.GetColor());
		}

		private string[] PageText(SheetClass pSheet)
		{
			List<string> lines = new List<string>();
			lines.Add(m_sTitle + (pSheet != null ? " - " + pSheet.GetName() : "") + " [" + m_sActiveConfig + "]");
			foreach (string n in m_oNotes)
			{
				int nl = n.IndexOf('\n');
				if (nl < 0 && pSheet == null)
					lines.Add(n);
				else if (nl >= 0 && pSheet != null && n.Substring(0, nl) == pSheet.GetName())
					lines.Add(n.Substring(nl + 1));
			}
			return lines.ToArray();
		}

		public object IGet3rdPartyStorage(string StreamName, bool IsStoring)
		{
			StorageStream stream;
			if (IsStoring)
			{
				stream = new StorageStream(new byte[0]);
			}
			else
			{
				byte[] data;
				if (!m_oStorage.TryGetValue(StreamName, out data))
					return null;
				stream = new StorageStream(data);
			}
			m_oOpenStreams[StreamName] = stream;
			return stream;
		}

		public bool IRelease3rdPartyStorage(string StreamName)
		{
			StorageStream stream;
			if (!m_oOpenStreams.TryGetValue(StreamName, out stream))
				return false;
			m_oOpenStreams.Remove(StreamName);
			if (stream.Written)
				m_oStorage[StreamName] = stream.ToArray();
			return true;
		}

		private List<string[]> Props(string pConfig, bool pCreate)
		{
			List<string[]> list;
			string key = pConfig ?? "";
			if (!m_oProps.TryGetValue(key, out list) && pCreate)
			{
				list = new List<string[]>();
				m_oProps[key] = list;
			}
			return list;
		}

		private void SetProperty(string pConfig, string pName, string pValue)
		{
			List<string[]> list = Props(pConfig, true);
			foreach (string[] p in list)
			{
				if (string.Compare(p[0], pName, true) == 0)
				{
					p[1] = pValue;
					return;
				}
			}
			list.Add(new string[] { pName, pValue });
		}

		public int GetCustomInfoCount2(string Configuration)
		{
			List<string[]> list = Props(Configuration, false);
			return list == null ? 0 : list.Count;
		}

		public object GetCustomInfoNames2(string Configuration)
		{
			List<string> names = new List<string>();
			List<string[]> list = Props(Configuration, false);
			if (list != null)
				foreach (string[] p in list)
					names.Add(p[0]);
			return names.ToArray();
		}

		public string get_CustomInfo2(string Configuration, string FieldName)
		{
			List<string[]> list = Props(Configuration, false);
			if (list != null)
				foreach (string[] p in list)
					if (string.Compare(p[0], FieldName, true) == 0)
						return p[1];
			return "";
		}

		public void set_CustomInfo2(string Configuration, string FieldName, string Value)
		{
			if (GetCustomInfoCount2(Configuration) > 0 && Array.IndexOf((string[])GetCustomInfoNames2(Configuration), FieldName) >= 0)
				SetProperty(Configuration, FieldName, Value);
		}

		public bool AddCustomInfo3(string Configuration, string FieldName, int FieldType, string FieldValue)
		{
			if (Array.IndexOf((string[])GetCustomInfoNames2(Configuration), FieldName) >= 0)
				return false;
			SetProperty(Configuration, FieldName, FieldValue);
			return true;
		}

		public string GetCustomInfoValue(string Configuration, string FieldName)
		{
			return get_CustomInfo2(Configuration, FieldName);
		}

		public string get_SummaryInfo(int FieldId)
		{
			string value;
			return m_oSummary.TryGetValue(((swSummInfoField_e)FieldId).ToString().Substring(9), out value) ? value : "";
		}

		#endregion

		#region DrawingDoc

		public bool ActivateSheet(string Name)
		{
			foreach (SheetClass s in m_oSheets)
			{
				if (s.GetName() == Name)
				{
					m_oCurrentSheet = s;
					return true;
				}
			}
			return false;
		}

		public object GetCurrentSheet()
		{
			if (m_nType != (int)swDocumentTypes_e.swDocDRAWING)
				throw new InvalidCastException("Not a drawing");
			return m_oCurrentSheet;
		}

		public object GetSheetNames()
		{
			List<string> names = new List<string>();
			foreach (SheetClass s in m_oSheets)
				names.Add(s.GetName());
			return names.ToArray();
		}

		public int GetSheetCount()
		{
			return m_oSheets.Count;
		}

		#endregion

		#region ModelDocExtension

		public int UsePageSetup
		{
			get { return 0; }
		}

		public PageSetup AppPageSetup
		{
			get { return m_oPageSetup; }
		}

		#endregion

		/// <summary>A selection in the document's view (raises NewSelectionNotify and the view's mouse select).</summary>
		public void Select(double pX, double pY)
		{
			Events.Raise(NewSelectionNotify);
			m_oView.Click(pX, pY);
		}
	}

	internal class SheetClass : Sheet
	{
		private readonly string m_sName;
		internal readonly double Width;
		internal readonly double Height;

		internal SheetClass(string pName, double pWidth, double pHeight)
		{
			m_sName = pName;
			Width = pWidth;
			Height = pHeight;
		}

		public string GetName()
		{
			return m_sName;
		}

		/// <summary>{paper size, template, scale 1, scale 2, first angle, width m, height m, ...}</summary>
		public object GetProperties()
		{
			return new double[] { 12, 12, 1, 1, 0, Width, Height, 0 };
		}
	}

	internal class ConfigurationClass : Configuration
	{
		private readonly string m_sName;

		internal ConfigurationClass(string pName)
		{
			m_sName = pName;
		}

		public string Name
		{
			get { return m_sName; }
		}
	}

	internal class PageSetupClass : PageSetup
	{
		public bool UsePageSetupOnSheets { get; set; }
		public int Orientation { get; set; } = 1;
		public int PrinterPaperSize { get; set; } = 1;
		public int PrinterPaperLength { get; set; } = 2794;
		public int PrinterPaperWidth { get; set; } = 2159;
		public bool ScaleToFit { get; set; } = true;
		public double Scale2 { get; set; } = 100;
	}

	internal class ModelViewClass : ModelView, Mouse
	{
		public event DModelViewEvents_DestroyNotify2EventHandler DestroyNotify2;
		public event DMouseEvents_MouseSelectNotifyEventHandler MouseSelectNotify;

		public object GetMouse()
		{
			return this;
		}

		internal void Click(double pX, double pY)
		{
			Events.Raise(MouseSelectNotify, 0, 0, pX, pY, 0.0);
		}

		internal void Destroy()
		{
			Events.Raise(DestroyNotify2, 0);
		}
	}

	/// <summary>A COM stream over the bytes of a third-party storage.</summary>
	internal class StorageStream : UCOMIStream
	{
		private readonly MemoryStream m_oData;
		internal bool Written;

		internal StorageStream(byte[] pData)
		{
			m_oData = new MemoryStream();
			m_oData.Write(pData, 0, pData.Length);
			m_oData.Position = 0;
		}

		internal byte[] ToArray()
		{
			return m_oData.ToArray();
		}

		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			int n = m_oData.Read(pv, 0, cb);
			if (pcbRead != IntPtr.Zero)
				Marshal.WriteInt32(pcbRead, n);
		}

		public void Write(byte[] pv, int cb, IntPtr pcbWritten)
		{
			m_oData.Write(pv, 0, cb);
			Written = true;
			if (pcbWritten != IntPtr.Zero)
				Marshal.WriteInt32(pcbWritten, cb);
		}

		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
		{
			long pos = m_oData.Seek(dlibMove, (SeekOrigin)dwOrigin);
			if (plibNewPosition != IntPtr.Zero)
				Marshal.WriteInt64(plibNewPosition, pos);
		}

		public void SetSize(long libNewSize)
		{
			m_oData.SetLength(libNewSize);
			Written = true;
		}

		public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
		{
			byte[] buf = new byte[cb];
			int n = m_oData.Read(buf, 0, (int)cb);
			pstm.Write(buf, n, IntPtr.Zero);
			if (pcbRead != IntPtr.Zero)
				Marshal.WriteInt64(pcbRead, n);
			if (pcbWritten != IntPtr.Zero)
				Marshal.WriteInt64(pcbWritten, n);
		}

		public void Commit(int grfCommitFlags)
		{
		}

		public void Revert()
		{
		}

		public void LockRegion(long libOffset, long cb, int dwLockType)
		{
		}

		public void UnlockRegion(long libOffset, long cb, int dwLockType)
		{
		}

		public void Stat(out STATSTG pstatstg, int grfStatFlag)
		{
			pstatstg = new STATSTG();
			pstatstg.type = 2;	// STGTY_STREAM
			pstatstg.cbSize = m_oData.Length;
		}

		public void Clone(out UCOMIStream ppstm)
		{
			ppstm = new StorageStream(m_oData.ToArray());
		}
	}
}
