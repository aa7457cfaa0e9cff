/*
 * Adapts a PDF publishing framework to a CAD application driven through COM automation: it
 * attaches to or starts the application, tracks open models as native-document wrappers, and turns
 * the active model's sheets into a PDF. ConvertToPDF picks and probes an output file and stores
 * the document, job options, writer and path in fields. It then runs DoProcessPlotSheets on a
 * progress form, which reads those fields, and saves the result; its finally block clears the
 * fields again. Application event handlers keep the wrapper list in step with models as they are
 * activated, loaded or created. SaveAsByConfig exports one configuration of a model and then
 * restores the previous configuration and active document.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Web;
using Microsoft.Win32;
using System.IO;
using System.Threading;

using Mirilix.Interop.sldworks;
using Mirilix.Interop.sldconst;
using swDocumentTypes_e = Mirilix.Interop.sldconst.swDocumentTypes_e;

using Mirilix.SDK;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

namespace Mirilix.DorvoMex {
	public partial class SwPlugin : APlugin {
		// REGISTRY VARIABLES
		public const string APP_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF\SolidWorks";
        /// <summary>
        /// Registry paths; APP_REG_KEY is read under HKEY_LOCAL_MACHINE by GetHelpFile.
        /// </summary>
        public const string PBPDF_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF";

        /// <summary>
        /// Most of these value names are read by OnFileNew from the per-user file-properties key.
        /// </summary>
        public const string KEY_ENABLE_GLOBAL_SETTINGS = "EnableGlobalSettings";
        public const string KEY_SHOW_ON_NEW = "ShowOnNew";
        public const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        public const string KEY_USE_SAME_TEMPLATE_FOR_ALL = "UseSameForAll";
        public const string KEY_DEFAULT_TEMPLATE = "DefaultTemplate";
        public const string KEY_DRAWING_ENABLED = "DrawingEnabled";
        public const string KEY_PART_ENABLED = "PartEnabled";
        public const string KEY_ASSEMBLY_ENABLED = "AssemblyEnabled";
        public const string KEY_DRAWING_TEMPLATE = "DrawingTemplate";
        public const string KEY_PART_TEMPLATE = "PartTemplate";
        public const string KEY_ASSEMBLY_TEMPLATE = "AssemblyTemplate";

        /// <summary>
        /// Static, so each new SwPlugin replaces the helper that every instance uses; the
        /// constructor must run before any MsgBox call.
        /// </summary>
        private static BBMsgBox s_BBMsgBox;
		/// <summary>
		/// Shows the resource message named by pErrorId over the window in Hwnd; a single empty
		/// string fills the parameter slot when the caller has none.
		/// </summary>
		public DialogResult MsgBox(string pErrorId)
		{
			return s_BBMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId, new string[] { "" });
		}

		/// <summary>
		/// Same as the one-argument form, with pParam passed as the message's only parameter, such
		/// as a file path.
		/// </summary>
		public DialogResult MsgBox(string pErrorId, string pParam)
		{
			return s_BBMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId, new string[] { pParam });
		}

		// Internal Variables

		public const string CURRENT_SHEET = "*Current*";
		/// <summary>
		/// The three "what to plot" choices offered to batch runs through BatchSupportedWhatToPlot.
		/// </summary>
		public const string ALL_SHEETS = "All Sheets";
		public const string ALL_SHEETS_BY_NAME = "All Sheets by Name";

		/// <summary>
		/// m_oSw and m_oSwApp are two typed views of the same application object; Initialize sets
		/// both, and InitializeNoApp and ReleaseApp clear both.
		/// </summary>
		private ISldWorks					m_oSw;
		private SldWorks					m_oSwApp;
		/// <summary>
		/// m_oDoc, m_oTextWriter, m_oJobOpts and m_sOutputPath hold one conversion's state; they
		/// are set by ConvertToPDF, read by the plot worker, and reset to null in ConvertToPDF's
		/// finally block.
		/// </summary>
		private PubDoc						m_oDoc;
		private System.Xml.XmlTextWriter	m_oTextWriter;
		private JobOpts						m_oJobOpts;
		private string						m_sOutputPath;
		/// <summary>
		/// Set only when Initialize creates the application instance itself, so QuitApp releases
		/// only an instance it created.
		/// </summary>
		private object						m_oObject;
		/// <summary>
		/// Set by SetBatchEnabled; while true, OnDocChange does not create wrappers for newly
		/// activated models.
		/// </summary>
		private bool						m_bBatchEnabled;

		// Constructor
		//=========================================
		public SwPlugin(int pProductCode) : base(pProductCode)
		{
			// The log is opened before the message-box helper because that helper is given the
			// same log.
			PushbuttonPub.log.Open("PbPlusSw.log", "Pushbutton Plus for SolidWorks Version: " + 
				PushbuttonPub.GetVersion() + " dll:" + Version(),
				PushbuttonPub.GetVersionNumber(ProductCode));

			s_BBMsgBox = new BBMsgBox("Mirilix.DorvoMex.SwResource", Assembly.GetExecutingAssembly(),
					GetHelpFile(), PushbuttonPub.APP_NAME, PushbuttonPub.log);

			m_oDoc = null;
			m_oTextWriter = null;
			m_oJobOpts = null;
			m_sOutputPath = null;
			m_oObject = null;
			m_bBatchEnabled = false;
		}

		//=========================================

		#region Conversion

		//#################################
		// ConvertToPDF
		//#################################
		public override bool ConvertToPDF(int pHwnd)
		{
			// The interactive entry point: there is no XML writer and no output path, so the
			// filename comes from the model's folder, the last folder, or the save dialog.
			bool prompt = m_oGlobalConversionSettings.GetBool("PromptForFileName");

			return ConvertToPDF(pHwnd, null, null, prompt);
		}
		
		//--------------------------
		public override bool ConvertToPDF(int pHwnd, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName)
		{
			try
			{
				PushbuttonPub.log.Log("", "");
				PushbuttonPub.log.Begin("DorvoMex.SwPlugin.ConvertToPDF()");
				
				// A locked interface ends the call with false before any state is touched.
				if (GetInterfaceLocked(pHwnd))
				{
					return false;
				}

				SwNativeDoc doc = (SwNativeDoc) this.GetActiveDoc();

				// When ShowRegister returns false nothing is converted, yet the method still falls
				// through to return true.
				if (PushbuttonPub.ShowRegister(pHwnd, this.ProductCode))
				{
					if (doc != null)
					{
						ModelDoc2 m = doc.SwDoc;

						m_oDoc = new PubDoc();
						// A copy of the job options, so changes made in the save dialog for this
						// run do not alter the global settings object.
						m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
						m_oTextWriter = pXw;

						// if the path has a .PDF at the end of it, then don't bother to 
						// ask the user to select a filename, just set it as is.

						string ext = "";
						string sOutputFilename = "";

						if (pOutputPath != null)
						{
							ext = Path.GetExtension(pOutputPath);
						}
						// Example: pOutputPath "C:\out\a.pdf" is used as-is, while "C:\out" makes
						// the folder into which "<model name>.pdf" is written.
						if (string.Equals(ext, ".PDF", StringComparison.OrdinalIgnoreCase))
						{
							sOutputFilename = pOutputPath;
						}
						else
						{
							string sModelFullPath = doc.FullName;
							string sModelFilename = doc.Name;

							// default to the directory of the model
							sOutputFilename = Path.GetDirectoryName(sModelFullPath) + "\\" + sModelFilename + ".pdf"; 

							// Precedence of the folder: an explicit non-empty pOutputPath wins,
							// then the last used folder when UseLastFolder is on and a folder is
							// stored, else the model's own folder.
							if (pOutputPath != null && pOutputPath.Length > 0)
							{
								sOutputFilename = pOutputPath + "\\" + sModelFilename + ".pdf";
							}
							else if (m_oGlobalConversionSettings.GetBool("UseLastFolder"))
							{
								string sLastFolder = m_oGlobalConversionSettings.GetString("LastFolder");

								if (sLastFolder.Length > 0)
								{
									sOutputFilename = sLastFolder + "\\" + sModelFilename + ".pdf";
								}
							}

							if (sModelFullPath == "")
							{
								return false;
							}
							// The dialog is also forced when the model's full path has no
							// directory part, since no default folder can be derived.
							if (pPromtFileName || Path.GetDirectoryName(sModelFullPath).Length == 0)
							{
								sOutputFilename = m_oDoc.ShowSaveAs(pHwnd, sOutputFilename, m_oGlobalConversionSettings.AppName, m_oJobOpts);
								// Reloaded because the save dialog may have changed the stored
								// conversion settings.
								m_oGlobalConversionSettings.Reload();
							}
							else
							{
								// Probes write access by creating and deleting the target file, so
								// an existing file at that path is overwritten and then removed
								// before plotting; on failure the user is asked again until access
								// succeeds or Cancel is chosen.
								while (true)
								{
									try
									{
										FileInfo fi = new FileInfo(sOutputFilename);
										FileStream fs = fi.Create();

										fs.Close();

										File.Delete(sOutputFilename);

										break;  // file is accesable continue with regular code
									}
									catch(Exception)
									{
										if (MsgBox("MSG_ERR_FILE_ACCESS_ERROR", sOutputFilename) == DialogResult.Cancel)
										{
											return false;
										}
									}
								}
							}
						}
						// The save dialog can return an empty string, so this also catches a
						// cancelled dialog.
						if (sOutputFilename == "")
						{
							PushbuttonPub.log.Err(null, "Could not get a valid Output Filename", null);
							return false;
						}

						// The plot worker reads this field, so it must be set before ProgressShow
						// starts.
						m_sOutputPath = sOutputFilename;

						this.OnSaveAsBeginStub(sOutputFilename);
						PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + sOutputFilename);

						WinWrapper ww = new WinWrapper((IntPtr) pHwnd);

						// Plot the Pages
						FormProgress fp = FormProgress.ProgressShow(ww, new WaitCallback(this.DoProcessPlotSheets), "Plot Progress");

						// Result comes from the worker: a negative plot code is a failure, 1 is a
						// cancel, and an exception in the worker also sets 1, so it is logged as a
						// cancel.
						if (fp.Result < 0)
						{
							PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + fp.Result.ToString(), null);
							return false;
						}

						if (fp.Result == 1) // user cancelled
						{
							PushbuttonPub.log.Log("", "User Cancelled");
							return false;
						}

						this.OnSaveAsNotifyStub(m_oDoc);

						// Save the File to Disk
						pbSaveAsResultEnu res = m_oDoc.SaveAs(pHwnd, this.ProductCode, sOutputFilename, m_oGlobalConversionSettings.AppName);

						if (res == pbSaveAsResultEnu.UserCancel)
						{
							PushbuttonPub.log.Log("", "User Cancelled");
						}
						else if (res == pbSaveAsResultEnu.ViewerNotInstalled)
						{
							PushbuttonPub.log.Err(null, "Reader Not Installed", null);
							MsgBox("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(sOutputFilename));
						}
						else if (res < 0)
						{
							PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + ((int) res).ToString() + " : " + res.ToString() + ", " + m_oDoc.ConverterErrorDescription, null);

							if (MsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
							{
								PushbuttonPub.log.Show("");
							}
						}
						else
						{
							//-----------------------------
							this.OnSaveAsEndStub(sOutputFilename);
							PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");

							// Only a successful save updates the last folder, so later runs with
							// UseLastFolder start from it.
							m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFilename));
							m_oGlobalConversionSettings.Update();
						}
					}
					else
					{
						PushbuttonPub.log.Err(null, "Could Not Validate Active Document", null);
						return false;
					}
				}
				return true;
			}
			catch (Exception Excpt)
			{
				// Any exception asks the user whether to show the log, then logs the exception and
				// returns false.
				if (MsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
				{
					PushbuttonPub.log.Show("");
				}

				PushbuttonPub.log.Err(null, null, Excpt);
				return false;
			}
			finally
			{
				// Finish Up
				PushbuttonPub.ResetPrinterPageSize();

				// Clearing the per-run fields on every exit keeps a later run or event from seeing
				// stale conversion state.
				m_oJobOpts = null;
				m_oDoc = null;
				m_oTextWriter = null;
				m_sOutputPath = null;

				PushbuttonPub.log.Log(null, "-------------------------------");
				PushbuttonPub.log.Log(null, "-   End Creation\t\t\t   -");
				PushbuttonPub.log.Log(null, "-------------------------------");
				PushbuttonPub.log.End();
				PushbuttonPub.log.Log("", "");
			}
		}

		//################################
		// DoProcessPlotSheets
		//################################

		internal void DoProcessPlotSheets(object pO)
		{
			// Worker run by the progress form; pO is expected to be the progress callback, and the
			// integer result is handed back through pcb.Result.
			IProgressCallback pcb = pO as IProgressCallback;

			try
			{
				//-------------------------------
				if (pcb != null)
				{
					pcb.Begin(0, 100);
				}

				// -----------------------------

				pcb.Result = DoProcessPlotSheets(pcb);
				// A short pause after plotting before the progress form is ended.
				Thread.Sleep(100);
			}
			catch (Exception err)
			{
				// Setting 1 makes ConvertToPDF treat the failure as a user cancel and not as an
				// error code.
				pcb.Result = 1;
				PushbuttonPub.log.Err("DorvoMex.SwPlugin.DoProcessPlotSheets", null, err);
			}
			finally
			{
				if( pcb != null)
				{
					pcb.End();
				}
			}
		}

		internal int DoProcessPlotSheets(IProgressCallback pcb)
		{
			// Reads the active document again on the worker side, so the active model must not
			// change between ConvertToPDF and this call.
			SwNativeDoc doc = (SwNativeDoc)this.GetActiveDoc();
			ModelDoc2 m = doc.SwDoc;
			ArrayList sheets = GetSheetNames(doc);
			// The current sheet name is saved here and written back after plotting, so the
			// document ends on the sheet it started on.
			string sSheet = doc.CurrentSheetName;
			int nRet = 0;

			// -------------------------------
			string[] sAry = (string[]) sheets.ToArray(typeof(string));
			// Plots every listed sheet into the shared PubDoc using a fresh copy of the job
			// options and the shared writer and path; the callback is also passed as the owning
			// Form.
			nRet = (int) doc.PlotLayoutToPubDocStub(m_oDoc, sAry, m_oJobOpts.Copy(), false, false, m_oTextWriter, m_sOutputPath, (Form) pcb);
			doc.CurrentSheetName = sSheet;
			// -------------------------------

			if (pcb != null)
			{
				pcb.SetText("Done Plotting");
			}
			
			return nRet;
		}

		#endregion

		//==================================
		// Overloaded Functions
		//==================================
		#region Read Only App Properties

		#region Version and File Extensions

		public override ArrayList SupportedFileTypes
		{
			// Each entry is a file-dialog filter in "description|patterns" form; the first entry
			// covers all three native model types.
			get
			{
				ArrayList lTypes = new ArrayList();  

				lTypes.Add("SolidWorks Files (*.sldprt;*.sldasm;*.slddrw)|*.sldprt;*.sldasm;*.slddrw");
				lTypes.Add("Drawing (*.slddrw;*.drw)|*.slddrw;*.drw");
				lTypes.Add("Part (*.sldprt;*.prt)|*.sldprt;*.prt");
				lTypes.Add("Assembly (*.sldasm;*.asm)|*.sldasm;*.asm");
				lTypes.Add("All Files (*.*)|*.*");

				return lTypes;
			}
		}

		public override ArrayList SupportedFileExtensions
		{
			get
			{
				ArrayList lExt = new ArrayList();  

				lExt.Add(".slddrw");
				lExt.Add(".sldprt");
				lExt.Add(".sldasm");
				lExt.Add(".prt");
				lExt.Add(".asm");
				lExt.Add(".drw");

				return lExt;
			}
		}

		#endregion

		#region Batch

		/// <summary>
		/// Returns the three plot choices declared as constants above, in a fixed order.
		/// </summary>
		public override ArrayList BatchSupportedWhatToPlot
		{
			get
			{
				ArrayList l = new ArrayList();

				l.Add(CURRENT_SHEET);
				l.Add(ALL_SHEETS);
				l.Add(ALL_SHEETS_BY_NAME);

				return l;
			}
		}

		public override string PageDescriptor
		{
			get 
			{
				return "Sheet";
			}
		}

		#endregion

		#endregion

		#region Active Document & Help

		public override ANativeDoc GetActiveDoc()
		{
			// Maps the application's active model to its tracked wrapper; the result is null when
			// the model is not tracked.
			return GetDocByModelDoc((ModelDoc2) m_oSw.ActiveDoc);
		}

		/// <summary>
		/// Reads the help file path from HKEY_LOCAL_MACHINE; returns "" when the key is absent and
		/// null when the key exists without a HelpFile value.
		/// </summary>
		public override string GetHelpFile()
		{
			string sHelpFile = "";
			RegistryKey key = Registry.LocalMachine.OpenSubKey(APP_REG_KEY);

			if (key != null)
			{
				sHelpFile = (string) key.GetValue("HelpFile");
				key.Close();
			}

			return sHelpFile;
		}

		#endregion

		#region StartUp & ShutDown

		/// <summary>
		/// Attaches to a passed application object or creates one, then loads settings, hooks
		/// events and wraps every already open model that is not yet tracked.
		/// </summary>
		public override bool Initialize(object pNativeApp)
		{
			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwPlugin.Initialize()");

				if (pNativeApp != null)
				{
					m_oNativeApp = pNativeApp;
					m_oSw = (ISldWorks)pNativeApp;
					m_oSwApp = (SldWorks)pNativeApp;
				}
				else
				{
					// Without an application object, the user is warned while processes named
					// sldworks are running: Abort stops, Ignore continues, and any other answer
					// checks again.
					while ( Process.GetProcessesByName("sldworks").Length > 0)
					{
						DialogResult res = this.MsgBox("SW_AUTOMATION_ERROR");

						if (res == DialogResult.Abort)
						{
							return false;
						}
						else if (res == DialogResult.Ignore)
						{
							break;
						}
					}

					Type swAppType = typeof(SldWorksClass);	// the coclass of ProgID "SldWorks.Application"
					// Creates a new application instance through its COM class; keeping it in
					// m_oObject lets QuitApp release it.
					m_oObject = Activator.CreateInstance(swAppType);
					m_oSw = (ISldWorks) m_oObject;
					m_oSwApp = (SldWorks) m_oSw;

					m_oNativeApp = m_oSw;
				}
				m_oGlobalConversionSettings = new SwConversionSettings();
				this.LoadSettings();
				AttachEventHandlers();

				// Walks the application's document chain so models opened before the plugin
				// attached also get wrappers.
				ModelDoc2 d = (ModelDoc2) m_oSw.GetFirstDocument();
				while (d != null)
				{
					if (!HasNativeDoc(d))
					{
						SwNativeDoc nd = (SwNativeDoc) this.CreateNativeDoc();
						nd.Initialize(d);
						m_oNativeDocs.Add(nd);
					}
					d = (ModelDoc2) d.GetNext();
				}
				return true;
			}
			catch(Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// Runs without any application: creates settings, clears both application references and
		/// releases and forgets every tracked document.
		/// </summary>
		public override bool InitializeNoApp()
		{
			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwPlugin.InitializeNoApp()");

				//---------------------------
				// global conversion settings
				m_oGlobalConversionSettings = new SwConversionSettings();

				m_oSw = null;
				m_oSwApp = null;

				foreach (SwNativeDoc nd in m_oNativeDocs)
				{
					nd.ReleaseDoc();
				}
				m_oNativeDocs.Clear();

				return true;
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		// This function will return a native document created within the plugin,
		// if the plugin does not redefine this function the APlugin will call its
		// default native document.  This function is called by the APlugin only
		protected override ANativeDoc CreateNativeDoc()
		{
			return new SwNativeDoc(this);
		}

		#endregion

		/// <summary>
		/// Saves one configuration of a model as a separate file next to it and returns that path,
		/// null for an empty pPath, or "" when opening, saving or anything else fails.
		/// </summary>
		public string SaveAsByConfig(string pPath, string sConfiguration, string pExtension)
		{
			if (pPath == null || pPath == "")
			{
				return null;
			}

			try
			{
				string sActiveModelPath = this.GetActiveDoc().FullName;
				PushbuttonPub.log.Begin("DorvoMex.SwPlugin.SaveAsByConfig()");
				PushbuttonPub.log.Log("", "Path = " + pPath);
				PushbuttonPub.log.Log("", "Configuration = " + sConfiguration);
				PushbuttonPub.log.Log("", "Extension = " + pExtension);

				// Example: pPath "C:\m\bracket.sldprt", configuration "Long" and extension "step"
				// give "C:\m\bracket - Long.step"; pExtension is expected without a leading dot.
				string sOutputPath = Path.GetDirectoryName(pPath) + "\\" + 
					Path.GetFileNameWithoutExtension(pPath) +
					" - " + sConfiguration + "." + pExtension;

				bool bAlreadyOpened = false;
				bool bAlreadyClosed = false;

				ModelDoc2 m = OpenModel(pPath, sConfiguration,
						out bAlreadyOpened,
						out bAlreadyClosed);

				if (m == null)
				{
					MsgBox("MSG_ERR_COULD_NOT_SAVE_MODEL", pPath);
					return "";
				}

				// The currently shown configuration is recorded so it can be shown again after the
				// export.
				Configuration c = (Configuration)m.GetActiveConfiguration();
				string sActiveConfiguration = c.Name;

				m.ShowConfiguration2(sConfiguration);

				int lErrors = 0;
				int lWarnings = 0;

				// SaveAs4 reports through lErrors and lWarnings; warnings are only logged, while
				// any error blanks the returned path.
				m.SaveAs4(sOutputPath, 0, 0, ref lErrors, ref lWarnings);

				m.ShowConfiguration2(sActiveConfiguration);

				if (lWarnings != 0)
				{
					PushbuttonPub.log.Warn("", "ModelDoc2.SaveAs4 Warning = " + lWarnings);
				}
				if (lErrors != 0)
				{
					PushbuttonPub.log.Warn("", "ModelDoc2.SaveAs4 Error = " + lErrors);
					sOutputPath = "";
				}

				// Restores visibility as OpenModel found it: a model this call opened is closed,
				// and one that was open but hidden is hidden again.
				if (bAlreadyClosed)
				{
					m.Close();
				}
				else if (bAlreadyOpened)
				{
					m.Visible = false;
				}

				// lErrors is reused here, so its value after this point no longer reflects the
				// save.
				try
				{
					// Always attempt to re-activate the model that was active 
					// before calling this function.
					m_oSw.ActivateDoc2(sActiveModelPath, true, ref lErrors);
				}
				catch
				{
				}

				return sOutputPath;
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
				return "";
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// Returns the model for sFile, activated, opening it first if needed; bAlreadyOpened is
		/// true when it was already open but not visible, and bAlreadyClosed is true when this call
		/// opened it.
		/// </summary>
		private ModelDoc2 OpenModel(string sFile, string sConfig,
						out bool bAlreadyOpened,	// Return flag
						out bool bAlreadyClosed)	// Return flag
		{
			try
			{
				// Check to see if the file is already opened

				for (ModelDoc2 openM = (ModelDoc2) m_oSw.GetFirstDocument(); openM != null; openM = (ModelDoc2) openM.GetNext())
				{
					string path = openM.GetPathName();

					// Paths are compared ignoring case, so differently cased spellings of the same
					// file match.
					if (string.Equals(path, sFile, StringComparison.OrdinalIgnoreCase))
					{
						if (openM.Visible)
						{
							bAlreadyOpened = false;
						}
						else
						{
							bAlreadyOpened = true;
						}

						int openError = 0;
						ModelDoc2 M = (ModelDoc2) m_oSw.ActivateDoc2(path, true, ref openError);

						bAlreadyClosed = false;
						return M;
					}
				}

				// Maps the extension to a document type; an unknown extension leaves the type at
				// 0.
				string Ext = Path.GetExtension(sFile).ToLower();
				int t = 0;

				switch (Ext)
				{
					case ".sldprt":
					case ".prt":
						t = (int) swDocumentTypes_e.swDocPART;
						break;
					case ".sldasm":
					case ".asm":
						t = (int) swDocumentTypes_e.swDocASSEMBLY;
						break;
					case ".slddrw":
					case ".drw":
						t = (int) swDocumentTypes_e.swDocDRAWING;
						break;
				}

				int iOpenError = 0;
				int iOptions = 0;
				// iOptions is passed both as the options and as the by-reference warnings output,
				// so it may be changed by the call.
				ModelDoc2 newM = m_oSw.OpenDoc6(sFile, t, iOptions, sConfig, ref iOpenError, ref iOptions);
				if (newM == null)
				{
					bAlreadyOpened = false;
					bAlreadyClosed = false;
					return null;
				}

				// Calls itself with the opened path so the model is found by the loop above and
				// activated there; bAlreadyClosed is then forced true because this call opened it.
				ModelDoc2 opened = OpenModel(newM.GetPathName(), sConfig, out bAlreadyOpened, out bAlreadyClosed);
				bAlreadyClosed = true;
				return opened;
			}
			catch (Exception err)
			{
				// On any exception both flags are false and null is returned, so callers report
				// the model as not opened.
				bAlreadyClosed = false;
				bAlreadyOpened = false;
				PushbuttonPub.log.Err("DorvoMex.SwPlugin.OpenModel", null, err);
				return null;
			}
		}

		#region Process Cleanup

		// Quit Application completely, close all documents and close the SolidWorks App.
		public override void QuitApp()
		{
			// Saves settings, closes every tracked document without saving and exits the
			// application; nothing happens when no application is attached.
			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwPlugin.QuitApp()");

				if (m_oSw != null)
				{
					SaveSettings();

					int i = 0;
					// Walks from the end so the remaining indices stay valid if closing a document
					// removes it from the list.
					for (i = m_oNativeDocs.Count - 1; i >= 0; i--)
					{
						((SwNativeDoc) m_oNativeDocs[i]).CloseDoc(false);
					}

					// NOTE: If this is not performed, the SolidWorks Session is not ended correctly!
					m_oSw.ExitApp();

					if (m_oObject != null)
					{
						Marshal.ReleaseComObject(m_oObject);
					}				
				}
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		// Release Application, close all native documents, keep SolidWorks instance open.
		public override void ReleaseApp()
		{
			// Detaches from the application but leaves it running: wrappers are released, events
			// unhooked and both references cleared.
			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwPlugin.ReleaseApp()");

				if (m_oSw != null)
				{
					SaveSettings();

					//----------------------------
					foreach (SwNativeDoc nd in m_oNativeDocs)
					{
						nd.ReleaseDoc();
					}
					m_oNativeDocs.Clear();
					//----------------------------
					DetachEventHandlers();
					m_oSw = null;
					m_oSwApp = null;
				}
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// Returns true in all cases; the flag only affects OnDocChange.
		/// </summary>
		public override bool ResetBatchEnabled()
		{
			m_bBatchEnabled = false;

			return true;
		}

		public override bool SetBatchEnabled()
		{
			m_bBatchEnabled = true;

			return true;
		}

		#endregion

		#region Readonly GUI Variables

		/// <summary>
		/// Returns the executing assembly's version, or "No Version" if it cannot be read.
		/// </summary>
		public override string Version()
		{
			string strVersion = "No Version";

			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				strVersion = assembly.GetName().Version.ToString();
			}
			catch (Exception)
			{
			}

			return strVersion;
		}

		public override string DefaultUnit()
		{
			return "m";
		}

		/// <summary>
		/// Rewrites a length typed into a text box in the active model's display unit. Example:
		/// with millimetres shown, "2.5in" becomes 2.5 × 0.0254 = 0.0635 m, then 0.0635 / 0.001 =
		/// 63.5, shown as "63.5mm", and Data keeps 0.0635 in metres.
		/// </summary>
		public override void OnTextFormat(Object sender)
		{
			PushbuttonTextBox txt;

			try
			{
				txt = (PushbuttonTextBox) sender;
			}
			catch (Exception)
			{
				return; // If we cannot convert it, then there is nothing to do here.
			}
			
			try 
			{
				// The first element of GetUnits is used as the display unit and the fourth as its
				// decimal places; a non-zero Precision on the text box overrides the latter.
				ModelDoc2 m = (ModelDoc2)m_oSw.ActiveDoc;
				short[] UnitAry = (short[])m.GetUnits();
				short viewUnit = UnitAry[0];
				short viewPrecision = UnitAry[3];

				if (txt.Precision != 0)
				{
					viewPrecision = txt.Precision;
				}

				short unitSystem;
				string s = txt.Text.Trim();
				string unit = "";
				string unitString = "";
				int iSplitter = 0;
				double dA;
				int i;

				// Walk backwards until we find a non-alpha character.

				for (i = s.Length - 1; i >= 0; i--)
				{
					unitString = s.Substring(i,1).ToUpper();

					if(unitString[0]<'A'||unitString[0]>'Z')
					{
						iSplitter = i;
						break;
					}
				}

				unit = s.Substring(iSplitter+1, s.Length-1-iSplitter).ToUpper();
				s = s.Substring(0, iSplitter+1).Trim();
				// A non-numeric remainder throws here, and the catch below puts back the last good
				// text from Buffer.
				dA = Double.Parse(s);

				// check to see if we are entering the measurement in a different
				// unit then the view is in. If so, let's do what we need
				// to do to enter it in the current view unit.

				if (unit == "MM" || unit == "MILLIMETERS" || unit == "MILLIMETER")
				{
					unitSystem = (short)swLengthUnit_e.swMM;
				}
				else if ( unit == "CM"  || unit == "CENTIMETERS" || unit == "CENTIMETER")
				{
					unitSystem = (short)swLengthUnit_e.swCM;
				}
				else if ( unit == "M" || unit == "METERS" || unit == "METER")
				{
					unitSystem = (short)swLengthUnit_e.swMETER;
				}
				else if ( unit == "IN" || unit == "INCHES" || unit == "INCH")
				{
					unitSystem = (short)swLengthUnit_e.swINCHES;
				}
				else if ( unit == "FT" || unit == "FEET")
				{
					unitSystem = (short)swLengthUnit_e.swFEET;
				}
				else
				{
					// A missing or unrecognised unit is read as the display unit.
					unitSystem = viewUnit;
				}

				dA = dA * this.ToMeter(unitSystem);

				// Holds the value in metres for txt.Data before it is converted to the display
				// unit.
				double temp_dA= dA / ToMeter((short) swLengthUnit_e.swMETER);

				// Convert if different unit
				dA = dA / this.ToMeter(viewUnit);

				s = System.Math.Round(dA, viewPrecision).ToString();

				switch (viewUnit)
				{
					// Millimeters
					case (short)swLengthUnit_e.swMM:
						s += "mm";
						break;

					// Centimeters
					case (short)swLengthUnit_e.swCM:
						s += "cm";
						break;

					// Meters
					case (short)swLengthUnit_e.swMETER:
						s += "m";
						break;

					// Inches
					case (short)swLengthUnit_e.swINCHES:
						s += "in";
						break;

					// Feet
					case (short)swLengthUnit_e.swFEET:
						s += "ft";
						break;

					// Feet & Inches
					case (short)swLengthUnit_e.swFEETINCHES:
						// Feet-and-inches is shown as inches, matching the inch factor ToMeter
						// gives it.
						s += "in";
						break;
						
					default:
						s += "m";
						break;
				}

				txt.Text = s;
				txt.Buffer = s;
				txt.Data = temp_dA;
	
			}
			catch (Exception)
			{
				txt.Text = txt.Buffer;
			}
		}

		/// <summary>
		/// Returns how many metres one of the given unit is; feet-and-inches counts as inches and
		/// any unknown unit as metres.
		/// </summary>
		double ToMeter(short unitSystem) 
		{
			switch (unitSystem)
			{
				// Millimeters
				case (short)swLengthUnit_e.swMM:
					return .001;

				// Centimeters
				case (short)swLengthUnit_e.swCM:
					return .01;

				// Meters
				case (short)swLengthUnit_e.swMETER:
					return 1;

				// Inches
				case (short)swLengthUnit_e.swINCHES:
					return .0254;

				// Feet
				case (short)swLengthUnit_e.swFEET:
					return .3048;

				// Feet & Inches
				case (short)swLengthUnit_e.swFEETINCHES:
					return .0254;

				default:
					return 1;
			}
		}

		/// <summary>
		/// True only when the active model is a drawing; any failure, such as having no active
		/// model, gives false.
		/// </summary>
		public override bool EnableGetPoint
		{
			get
			{
				try
				{
					ModelDoc2 m = (ModelDoc2)m_oSw.ActiveDoc;

					int docType = m.GetType();

					if (docType == (int) swDocumentTypes_e.swDocDRAWING)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override string GetProductName()
		{
			return "SolidWorks";
		}

		#endregion // Readonly

		#region Utilities

		/// <summary>
		/// Lists every sheet by index when the WhatToPlot setting is 1, otherwise only the current
		/// sheet.
		/// </summary>
		ArrayList GetSheetNames(SwNativeDoc pndDoc)
		{
			ArrayList l = new ArrayList();

			if (m_oGlobalConversionSettings.GetInt("WhatToPlot") == 1)
			{
				for (int i = 0; i < pndDoc.SheetCount; i++)
				{
					l.Add(pndDoc.GetSheetName(i));
				}
			}
			else
			{
				l.Add(pndDoc.CurrentSheetName);
			}

			return l;
		}

		#endregion 

		#region Internal Utilities

		internal bool PlugSwNativeDocDestroyed(SwNativeDoc pndDoc)
		{
			try
			{
				m_oNativeDocs.Remove(pndDoc);
				pndDoc = null;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Does nothing and returns true for a null or empty name; pbCloseOnly selects CloseDoc,
		/// otherwise QuitDoc is used.
		/// </summary>
		internal bool CloseDoc(string pNameOrPath, bool pbCloseOnly)
		{
			try
			{
				if (pNameOrPath != null && pNameOrPath != "")
				{
					if (pbCloseOnly)
					{
						m_oSw.CloseDoc(pNameOrPath);
					}
					else
					{
						m_oSw.QuitDoc(pNameOrPath);
					}
				}
				return true;
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("DorvoMex.SwPlugin.CloseDoc()", null, err);
				return false;
			}
		}

		internal bool HasNativeDoc(ModelDoc2 pMod)
		{
			SwNativeDoc nd = GetDocByModelDoc(pMod);
			
			if (nd == null)
			{
				return false;
			}
			return true; 
		}

		/// <summary>
		/// First looks for the same model object; failing that, it matches by path, or by title
		/// when the model has no path yet, so an unsaved model is found by its title.
		/// </summary>
		internal SwNativeDoc GetDocByModelDoc(ModelDoc2 pMod)
		{
			foreach (SwNativeDoc nd in (ArrayList) m_oNativeDocs)
			{
				try
				{
					if (pMod == nd.SwDoc)
					{
						return nd;
					}
				}
				catch (Exception)
				{
				}
			}
			foreach (SwNativeDoc nd in (ArrayList) m_oNativeDocs)
			{
				try
				{
					string pn0 = pMod.GetPathName();
					string pn1 = nd.SwDoc.GetPathName();
					string t0 = pMod.GetTitle();
					string t1 = nd.SwDoc.GetTitle();

					if ((pn0 != "" && pn0 == pn1) || (pn0 == "" && t0 == t1))
					{
						return nd;
					}
				}
				catch (Exception)
				{
				}
			}
			return null;
		}

		#endregion

		#region Application Level Events

		/// <summary>
		/// Handles activation of a saved model; models with an empty path are ignored.
		/// </summary>
		public int OnDocChange()
		{
			ModelDoc2 m = (ModelDoc2) m_oSw.ActiveDoc;

			string path = m.GetPathName();

			if (path != null && path != "")
			{
				bool bFound = false;

				foreach (SwNativeDoc nd in (ArrayList) m_oNativeDocs)
				{
					// Reading Name probes whether the wrapper's model still responds; if it
					// throws, the wrapper is re-initialized with the active model.
					if (nd.CachedPathName == path)
					{
						try
						{
							bFound = true;
							string test = nd.Name;
						}
						catch (Exception)
						{
							try
							{
								PushbuttonPub.log.Log("SwPlugin.OnDocChange", "Document Activated From Memory, Re-Initializing Document");
								nd.Initialize(m);
							}
							catch (Exception err)
							{
								PushbuttonPub.log.Err ( "SwPlugin.OnDocChange", "Re-Initialization Failed", err);
							}
						}
					}
				}

				// An untracked model gets a new wrapper and an open notification, unless batch
				// mode is on.
				if (!bFound && !m_bBatchEnabled)
				{
					ANativeDoc nd = this.CreateNativeDoc();

					nd.Initialize(m);

					m_oNativeDocs.Add(nd);

					if (path != null)
					{
						this.OnDocOpenStub(path);
					}
					else
					{
						this.OnDocOpenStub(m.GetTitle());
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Wraps the first matching model that is not yet tracked and stops; a match is by path, or
		/// by title when docPath is empty.
		/// </summary>
		public int OnDocLoad(string docTitle, string docPath)
		{
			ModelDoc2 m = (ModelDoc2) m_oSw.GetFirstDocument();

			while (m != null)
			{
				bool v = m.Visible;

				if (docPath == m.GetPathName() || (docPath == "" && m.GetTitle() == docTitle))
				{
					if (!HasNativeDoc(m))
					{
						ANativeDoc nd = this.CreateNativeDoc();

						nd.Initialize(m);

						m_oNativeDocs.Add(nd);

						if (docPath != "")
						{
							this.OnDocOpenStub(docPath);
						}
						else
						{
							this.OnDocOpenStub(docTitle);
						}
						break;
					}
				}
				m = (ModelDoc2) m.GetNext();
			}
			return 0;
		}

		public int OnFileNew(Object newDoc, int docType, string templateName)
		{
			// New models that are not tracked are ignored.
			SwNativeDoc doc = this.GetDocByModelDoc((ModelDoc2) newDoc);
			
			if (doc == null)
			{
				return 0;
			}

			#region get file tear off properties
			//---------------------------
			// get file tear off properties

			string sDefaultTemplate = "";
			string sDrawingTemplate = "";
			string sPartTemplate = "";
			string sAssemblyTemplate = "";

			bool enableFileTearOffProperties = false;
			bool enableTearOff = false; 
			bool showOnNew = false;

			bool useSameTemplateForAll = false;
			bool enableDrawingTemplate = false;
			bool enablePartTemplate = false;
			bool enableAssemblyTemplate = false;

			try
			{
				// CreateSubKey opens the per-user key, creating it if missing; a value that is not
				// "True" or "False" throws out of the parse sequence, leaving that value and all
				// later ones at their defaults.
				RegistryKey propertiesKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\SwFileProperties");
				if (propertiesKey != null)
				{
					sDefaultTemplate = (string)propertiesKey.GetValue(KEY_DEFAULT_TEMPLATE, "");
					sDrawingTemplate = (string)propertiesKey.GetValue(KEY_DRAWING_TEMPLATE, "");
					sPartTemplate = (string)propertiesKey.GetValue(KEY_PART_TEMPLATE, "");
					sAssemblyTemplate = (string)propertiesKey.GetValue(KEY_ASSEMBLY_TEMPLATE, "");

					enableFileTearOffProperties = bool.Parse((string)propertiesKey.GetValue("EnableFileProperties", "False"));
					enableTearOff = bool.Parse((string)propertiesKey.GetValue(KEY_ENABLE_GLOBAL_SETTINGS, "False"));
					showOnNew = bool.Parse((string)propertiesKey.GetValue(KEY_SHOW_ON_NEW, "False"));

					useSameTemplateForAll = bool.Parse((string)propertiesKey.GetValue(KEY_USE_SAME_TEMPLATE_FOR_ALL, "True"));
					enableDrawingTemplate = bool.Parse((string)propertiesKey.GetValue(KEY_DRAWING_ENABLED, "False"));
					enablePartTemplate = bool.Parse((string)propertiesKey.GetValue(KEY_PART_ENABLED, "False"));
					enableAssemblyTemplate = bool.Parse((string)propertiesKey.GetValue(KEY_ASSEMBLY_ENABLED, "False"));
				}
			}
			catch (Exception) 
			{
			}

			// The File Properties tab is shown only when the feature, global settings and
			// show-on-new flags are all on and the chosen template file exists.
			if (enableFileTearOffProperties)
			{
				if (enableTearOff)
				{
					if (showOnNew)
					{
						string template = "";

						// useSameTemplateForAll defaults to true, so the default template is used
						// unless the registry turns it off; the per-type template counts only when
						// its type is enabled.
						if (useSameTemplateForAll)
						{
							template = sDefaultTemplate;
						}
						else
						{
							switch (docType)
							{
								case ((int)swDocumentTypes_e.swDocASSEMBLY):
									{
										if (enableAssemblyTemplate)
										{
											template = sAssemblyTemplate;
										}
									}
									break;
								case ((int)swDocumentTypes_e.swDocPART):
									{
										if (enablePartTemplate)
										{
											template = sPartTemplate;
										}
									}
									break;
								case ((int)swDocumentTypes_e.swDocDRAWING):
									{
										if (enableDrawingTemplate)
										{
											template = sDrawingTemplate;
										}
									}
									break;
								default:
									{
										template = "";
									}
									break;
							}
						}

						// An empty template path fails this check, so no tab opens when no
						// template applies; the template is only tested for existence and is not
						// passed to the tab.
						if (File.Exists(template))
						{
							IFrame f = (IFrame)m_oSw.Frame();
							int frameHwnd = f.GetHWnd();
							m_oPushbuttonPub.GUI.ShowSingleTab(frameHwnd, "File Properties");
						}
					}
				}
			}

			#endregion

			return 0;
		}

		public int OnModelChange()
		{
			return 0;
		}

		/// <summary>
		/// Forwards the saved file name to the framework's save notification.
		/// </summary>
		public void OnFileSave(string pFileName)
		{
			OnDocSaveStub(pFileName);
		}

		#endregion
	}
}
