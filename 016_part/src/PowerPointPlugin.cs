/*
 * Connects to a PowerPoint COM application, subscribes to its application events and turns the
 * slides of the active presentation into a PDF through a PubDoc. Initialize must run first: it
 * sets m_oPPT, the conversion settings and the list of tracked presentations that GetActiveDoc and
 * the event handlers use. ConvertToPDF picks an output path and stores per-run state in fields
 * (m_oPDFDoc, m_oJobOpts, m_oXmlTracking, m_sOutput). It then shows a progress form whose worker
 * calls DoProcessPlotSheetsS, which runs InternalProcessPlotSheets on the form's thread to plot
 * into that PubDoc. After saving, the finally block clears those fields, and QuitApp later shuts
 * PowerPoint down when m_bCloseApp allows it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Mirilix.SDK;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

using Microsoft.Office.Interop.PowerPoint;

using System.Text;
using Microsoft.Win32;

public class PowerPointPlugin : APlugin, EApplication
{
	/// <summary>
	/// Lets QuitApp map PowerPoint's main window handle to its process id, so that exact process
	/// can be closed or killed after Quit.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true)]
	static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int pProcessId);

	/// <summary>
	/// The PowerPoint COM application, set in Initialize; every conversion and event lookup goes
	/// through it.
	/// </summary>
	private Microsoft.Office.Interop.PowerPoint.Application m_oPPT;
	/// <summary>
	/// Connection point and cookie returned by Advise in Initialize; the cookie identifies this
	/// object's event subscription.
	/// </summary>
	private UCOMIConnectionPoint m_oConnectionPoint;
	private int m_iCookie;
	/// <summary>
	/// PubDoc for the conversion in progress; it is only non-null between its creation in
	/// ConvertToPDF and that method's finally block.
	/// </summary>
	private PubDoc m_oPDFDoc;

	/// <summary>
	/// Per-run inputs that InternalProcessPlotSheets reads, since that method takes no arguments;
	/// ConvertToPDF sets them before the progress form and nulls them afterwards.
	/// </summary>
	private XmlTextWriter m_oXmlTracking = null;
	private JobOpts m_oJobOpts;
	private string m_sOutput;

    /// <summary>
    /// Shows sText with this plugin's window as owner and one empty substitution argument; callers
    /// branch on the returned Yes or Cancel.
    /// </summary>
    public DialogResult CallMsgBox(string sText)
    {
        return m_oMsgBox.MsgBox(new WinWrapper(this.Hwnd), sText, new string[1] { "" });
    }

    /// <summary>
    /// Same as above, but sName is the single argument, e.g. the output path that could not be
    /// created.
    /// </summary>
    public DialogResult CallMsgBox(string sText, string sName)
    {
        return m_oMsgBox.MsgBox(new WinWrapper(this.Hwnd), sText, new string[1] { sName });
    }

	//Progress bar stuffs
	IProgressCallback m_pProgressCallback = null;
	/// <summary>
	/// Value that DoProcessPlotSheets returns to the progress form; InternalProcessPlotSheets sets
	/// it to 0 on every run that finishes.
	/// </summary>
	int m_result = 0;

	/// <summary>
	/// Static, so every instance shares one message box, and each constructor replaces it.
	/// </summary>
	static BBMsgBox m_oMsgBox = null;
	/// <summary>
	/// When true, InitSlidePresentation ignores presentation events and does not register new
	/// documents.
	/// </summary>
	bool m_bVisible = false;
	bool m_bCloseApp = true;	// close when usage count == 0 (regardless)


	public PowerPointPlugin( int pProductCode )
		: base( pProductCode )
	{
		// Opens the log before anything else, because the message box and later calls write to it.
		PushbuttonPub.log.Open( "PbPlusPowerPoint.log", "Pushbutton Plus for PowerPoint Version: " + PushbuttonPub.GetVersion()+ " dll:" + Version()
			, PushbuttonPub.GetSerialNumber( this.ProductCode ) );
		m_oMsgBox = new BBMsgBox( "Mirilix.BelnoTia.PPTResource", Assembly.GetExecutingAssembly(), GetHelpFile(), PushbuttonPub.APP_NAME, PushbuttonPub.log);

		m_oPPT = null;
		m_oPDFDoc = null;
		m_sOutput = null;
        m_bCloseApp = true;
        m_bVisible = false;
	}

	public bool Visible
	{
		get { return this.m_bVisible; }
		set { this.m_bVisible = value; }
	}

	public Microsoft.Office.Interop.PowerPoint.Application App
	{
		get { return m_oPPT; }
	}

	/// <summary>
	/// Choices offered for batch runs; their positions match the WhatToPlot values 0, 1 and 2 that
	/// InternalProcessPlotSheets switches on.
	/// </summary>
	public override ArrayList BatchSupportedWhatToPlot
	{
		get
		{
			ArrayList arr = new ArrayList();
			arr.Add("*Current*");
			arr.Add("All Slides");
            arr.Add("All Slides by Name");
			return arr;
		}
	}

	public override bool ConvertToPDF( int pHwnd)
	{
		// Interactive entry point: no tracking writer and no output folder, and the prompt follows
		// the PromptForFileName setting.
		bool promptForFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");
		return this.ConvertToPDF(pHwnd, null, null, promptForFileName);
	}



	/// <summary>
	/// Returns false on lock, missing document, bad path, plotting failure or cancel, and on any
	/// exception after a message box. It returns true without converting when ShowRegister returns
	/// false, and also after SaveAs errors that were reported to the user.
	/// </summary>
	public override bool ConvertToPDF(int pHwnd, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName )
	{
		try
		{
			PushbuttonPub.log.Log( "", "" );
			PushbuttonPub.log.Begin("BelnoTia.PPTPlugin.ConvertToPDF()");

			if (this.GetInterfaceLocked(pHwnd))
				return false;

            PowerPointNativeDoc oPPTDoc = (PowerPointNativeDoc)this.GetActiveDoc();

            if (!PushbuttonPub.ShowRegister(pHwnd, ProductCode))
                return true;

            if (oPPTDoc != null)
            {
                oPPTDoc.GetPresentation();
				m_oPDFDoc = new PubDoc();
				m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
				m_oXmlTracking = pXw;

				string sOutputFile = "";
				string sPPTDocPath = oPPTDoc.FullName;

				string sOutputPath = pOutputPath;
				string sInputFile = oPPTDoc.Name;
				string sDefaultSaveAsPath = "";

				// Only a lowercase ".ppt" suffix is stripped: "Deck.ppt" in C:\Docs gives
				// C:\Docs\Deck.pdf, while "Deck.pptx" gives Deck.pptx.pdf.
				if (sInputFile.EndsWith(".ppt"))
					sInputFile = sInputFile.Substring(0, sInputFile.Length - 4);
				sDefaultSaveAsPath = Path.GetDirectoryName(sPPTDocPath) + "\\" + sInputFile + ".pdf";
				// Folder priority: an explicit pOutputPath, then LastFolder if UseLastFolder is
				// set and it is not empty, otherwise the presentation's own folder.
				if ((sOutputPath != null) && (sOutputPath.Length > 0))
				{
					sDefaultSaveAsPath = sOutputPath + "\\" + sInputFile + ".pdf";
				}
				else
				{
					if (m_oGlobalConversionSettings.GetBool("UseLastFolder"))
					{
						string sTemp = m_oGlobalConversionSettings.GetString("LastFolder");
						if (sTemp.Length > 0)
						{
							sDefaultSaveAsPath = sTemp + "\\" + sInputFile + ".pdf";
						}
					}
				}

				if (sPPTDocPath == "") return false;


				// A FullName with no directory part, as for a presentation never saved, forces the
				// Save As dialog; settings are reloaded after the dialog returns.
				if ((pPromtFileName == true) || (Path.GetDirectoryName(sPPTDocPath).Length == 0))
                {
					sOutputFile = m_oPDFDoc.ShowSaveAs(pHwnd, sDefaultSaveAsPath, m_oGlobalConversionSettings.AppName, m_oJobOpts);
					m_oGlobalConversionSettings.Reload();
                }
				else
				{
					// Creates and deletes the target file to confirm it can be written; on failure
					// the user is asked again until it succeeds or they press Cancel.
					while(true)
					{
						try
						{
							FileInfo fileInfo = new FileInfo( sDefaultSaveAsPath);
							FileStream stream = fileInfo.Create();
							stream.Close();
							File.Delete( sDefaultSaveAsPath );
							break;
						}
						catch(Exception)
						{
							if (CallMsgBox( "MSG_ERR_FILE_ACCESS_ERROR", sDefaultSaveAsPath ) == DialogResult.Cancel)
							{
								return false;
							}
						}
					}
					sOutputFile = sDefaultSaveAsPath;
				}

				// An empty name from the Save As dialog ends the conversion with false.
				if ( sOutputFile == "")
				{
                    PushbuttonPub.log.Err(null, "Could not get a valid Output Filename", null);
					return false;
				}

				m_sOutput = sOutputFile;
				this.OnSaveAsBeginStub( sOutputFile );

				PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + sOutputFile );
				WinWrapper win = new WinWrapper( new IntPtr(pHwnd) );
                // The dialog's Result decides the outcome: below 0 is a plotting failure, 1 is a
                // cancel (DoProcessPlotSheetsS also sets 1 on an exception), and any other value
                // continues to SaveAs.
                FormProgress dlg = FormProgress.ProgressShow(win, DoProcessPlotSheetsS, "Plot Progress");

                if (dlg.Result < 0)
                {
                    PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + dlg.Result.ToString(), null);
                    return false;
                }

                if (dlg.Result == 1)
                {
                    PushbuttonPub.log.Log("", "User Cancelled");
                    return false;
                }

                this.OnSaveAsNotifyStub(m_oPDFDoc);
                // Only a non-negative result other than UserCancel and ViewerNotInstalled counts
                // as success; it is the one case that stores the output folder as LastFolder for
                // the next default path.
                pbSaveAsResultEnu eResult = m_oPDFDoc.SaveAs(pHwnd, ProductCode, sOutputFile, m_oGlobalConversionSettings.AppName);

                if (eResult == pbSaveAsResultEnu.UserCancel)
                {
                    PushbuttonPub.log.Log("", "User Cancelled");
                }
                else if (eResult == pbSaveAsResultEnu.ViewerNotInstalled)
                {
                    PushbuttonPub.log.Err(null, "Reader Not Installed", null);
                    CallMsgBox("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(sOutputFile));
                }
                else if ((int)eResult < 0)
                {
                    PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + ((int)eResult).ToString() + " : " + eResult.ToString() + ", " + m_oPDFDoc.ConverterErrorDescription, null);
                    if (CallMsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
                        PushbuttonPub.log.Show("");
                }
                else
                {
                    this.OnSaveAsEndStub(sOutputFile);
                    PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
                    m_oGlobalConversionSettings.SetString( "LastFolder", Path.GetDirectoryName(sOutputFile));
                    m_oGlobalConversionSettings.Update();
                }
            
			}
			else
			{
				PushbuttonPub.log.Err(null, "Could Not Validate Active Document", null);
				return false;
			}
		}
		catch (Exception ex)
		{
            if (CallMsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
                PushbuttonPub.log.Show("");

			PushbuttonPub.log.Err(null, null, ex);
			return false;
		}
		finally
		{
            // Runs on every exit path, so no per-run state is left for a later conversion or event
            // handler.
            PushbuttonPub.ResetPrinterPageSize();

			m_oJobOpts = null;
			m_oPDFDoc = null;
            m_oXmlTracking = null;
			m_sOutput = null;

			PushbuttonPub.log.Log(null, "-------------------------------" );
			PushbuttonPub.log.Log(null, "-   End Creation\t\t\t   -");
			PushbuttonPub.log.Log(null, "-------------------------------" );
			
			PushbuttonPub.log.End();
			PushbuttonPub.log.Log( "", "" );
		}

		return true;
	}

	internal void DoProcessPlotSheetsS(Object oInfo)
	{

		// Sets the progress range to 0–100; InternalProcessPlotSheets adds 10 after choosing
		// slides, and PlotLayoutCore gets the same callback for the rest.
		IProgressCallback pProgressCallback = oInfo as IProgressCallback;

		try
		{
			if (pProgressCallback != null)
			{
				pProgressCallback.Begin(0,100);
			}

			pProgressCallback.Result = DoProcessPlotSheets(pProgressCallback);
			System.Threading.Thread.Sleep(100);
		}
		catch (Exception ex)
		{
			// An exception is reported as 1, which ConvertToPDF handles like a user cancel.
			pProgressCallback.Result = 1;
			PushbuttonPub.log.Err("BelnoTia.PPTPlugin.DoProcessPlotSheets", null, ex);
		}
		finally
		{
			if (pProgressCallback != null)
			{
				pProgressCallback.End();
			}
		}
	}

	/// <summary>
	/// Builds the list of slide names from WhatToPlot and plots them into m_oPDFDoc. Value 0 takes
	/// the current slide, 1 takes every index from 0 to SheetCount-1, and 2 takes the window's
	/// selected slides. Any other value leaves the list empty.
	/// </summary>
	void InternalProcessPlotSheets()
	{
		PowerPointNativeDoc oPPTDoc = (PowerPointNativeDoc)this.GetActiveDoc();
		oPPTDoc.GetPresentation();
		string sActiveSlideName = oPPTDoc.CurrentSheetName;
		int iSheetCount = oPPTDoc.SheetCount;


		int nReturnResult = 0;

		ArrayList arrlistSheetNames = new ArrayList();

		int nWhatToPlot = m_oGlobalConversionSettings.GetInt("WhatToPlot");
		switch (nWhatToPlot)
		{
			case 0:
			{
				// Save Current Slide
				String sSlideName = oPPTDoc.CurrentSheetName;
				arrlistSheetNames.Add(sSlideName);
				if (m_pProgressCallback != null)
					m_pProgressCallback.SetText( "Plotting Current Slide" );
				break;
			}
			
			case 1:
			{
				// Save All Slides
				for (int i = 0; i < iSheetCount; ++i)
				{
					String sSlideName = oPPTDoc.GetSheetName(i);
					arrlistSheetNames.Add(sSlideName);
				}

				if (m_pProgressCallback != null)
					m_pProgressCallback.SetText( "Plotting All Slides" );
				
				break;
			}
		
			case 2:
			{
				// Save Range
				SlideRange pSlideRange = m_oPPT.ActiveWindow.Selection.SlideRange;

				foreach (Microsoft.Office.Interop.PowerPoint.Slide pSlide in pSlideRange)
				{
					// Names are built from the slide index, e.g. the third slide becomes "Slide
					// 3".
					arrlistSheetNames.Add("Slide " + pSlide.SlideIndex);
				}

				if (m_pProgressCallback != null)
					m_pProgressCallback.SetText( "Plotting Slide Range" );
				break;
			}
		}

		if (m_pProgressCallback != null)
			m_pProgressCallback.Increment(10);

		oPPTDoc.PlotLayoutCore(m_oPDFDoc, (string[])arrlistSheetNames.ToArray(typeof(string)), m_oJobOpts, false, false, m_oXmlTracking, m_sOutput, m_pProgressCallback);
		
		// Selects again the slide that was current before plotting.
		oPPTDoc.CurrentSheetName = sActiveSlideName;

		m_result = nReturnResult;
		// Clears the callback so a later call does not report to a closed form.
		m_pProgressCallback = null;
	}

    //Progress Dialog callback
	internal int DoProcessPlotSheets(IProgressCallback pProgressCallback)
	{
		// Stored in a field because MethodInvoker takes no arguments. Invoke runs
		// InternalProcessPlotSheets synchronously on the form's UI thread and blocks until it
		// returns, so m_result is already set when it is read.
		m_pProgressCallback = pProgressCallback;

		Form theForm = (Form)m_pProgressCallback;
		MethodInvoker fn = new MethodInvoker(InternalProcessPlotSheets);
		theForm.Invoke(fn);

		return m_result;
	}
  

	protected override ANativeDoc CreateNativeDoc()
	{
		return new PowerPointNativeDoc(this);
	}

	public override string DefaultUnit()
	{
		return "";
	}

	public override bool VisibleGetPoint
	{
		get
		{
			return false;
		}
	}

	public override ANativeDoc GetActiveDoc()
	{
        // Returns whatever GetNativeDoc finds, which is null if the active presentation is not
        // tracked. The fallback to the most recently appended tracked document is used only when
        // reading ActivePresentation or the lookup throws, e.g. with no open presentation.
        try
        {
            PowerPointNativeDoc oDoc = GetNativeDoc(m_oPPT.ActivePresentation);
            return oDoc;
        }
        catch (Exception) { }

        if (this.m_oNativeDocs.Count > 0)
            return (PowerPointNativeDoc)this.m_oNativeDocs[this.m_oNativeDocs.Count - 1];

        return null;
	}

	public override string GetHelpFile()
	{
		// Returns an empty string when the HKLM key is missing, and null when the key exists
		// without a HelpFile value.
		string sReturn = "";
		string sResourceFile = @"Software\Mirilix Software\Pushbutton PDF\Office";
		RegistryKey pKey = Registry.LocalMachine.OpenSubKey(sResourceFile);
		if (pKey != null)
		{
			sReturn = (string)pKey.GetValue("HelpFile");
			pKey.Close();
		}
		return sReturn;
	}

	public override string GetProductName( )
	{
		return "PowerPoint";
	}
    public override bool Initialize(object pNativeApp)
    {
        // Always returns true, even after an exception; failures only appear in the log.
        bool bReturn = true;
        try
        {
            PushbuttonPub.log.Begin("BelnoTia.PPTPlugin.Initialize()");

            if (pNativeApp != null)
            {
                m_oNativeApp = pNativeApp;
                m_oPPT = (Microsoft.Office.Interop.PowerPoint.Application)pNativeApp;
            }
            else
            {
                // Checked before the new ApplicationClass is created, since that instance would
                // itself show up as powerpnt. If PowerPoint was already running, QuitApp leaves it
                // open.
                Process[] localByName = Process.GetProcessesByName("powerpnt");
				m_bCloseApp = localByName.Length == 0;
                m_oPPT = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                m_oNativeApp = m_oPPT;
            }

            // Reads Version by late binding through reflection rather than through the typed
            // property.
            string sVersion = (string)m_oPPT.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oPPT, null);
            PushbuttonPub.log.Log("PowerPoint Version", sVersion);

            UCOMIConnectionPointContainer pConnectionCtr = (UCOMIConnectionPointContainer)m_oPPT;
            Guid EApplicationGUID = typeof(EApplication).GUID;
            pConnectionCtr.FindConnectionPoint(ref EApplicationGUID, out m_oConnectionPoint);
            // Registers this object as the sink for EApplication events; the handlers below are
            // matched by their DispId.
            m_oConnectionPoint.Advise(this, out m_iCookie);

            m_oGlobalConversionSettings = new PptConversionSettings();

            // Registers every open presentation except the active one, each inserted at the front,
            // so the last enumerated ends up first.
            foreach (Presentation oPres in m_oPPT.Presentations)
            {
                if (oPres != m_oPPT.ActivePresentation)
                {
                    ANativeDoc doc = this.CreateNativeDoc();
                    doc.Initialize(oPres);
                    this.m_oNativeDocs.Insert(0, doc);
                }
            }
        }
        catch (Exception e)
        {
            PushbuttonPub.log.Err( null, null, e );
        }
        finally
        {
            PushbuttonPub.log.End(bReturn.ToString());
        }

        return true;
    }

	public override bool InitializeNoApp()
    {
		return false;
    }

    public override string PageDescriptor
    {
		get
		{
			return "Slide";
		}
	}
    public override void QuitApp()
    {
		try
		{
			PushbuttonPub.log.Begin( "BelnoTia.PPTPlugin.QuitApp()" );
			// A passed-in application keeps the constructor's true, so only the already-running
			// check in Initialize stops QuitApp from closing it.
			if (m_oPPT != null && m_bCloseApp)
			{
				int pProcessID = 0;
				int nHWND = 0;

				try
				{
					//This may fail due to COM error
					nHWND = m_oPPT.HWND;
				}
				catch {}

				// The process id is read before Quit, because the window handle is gone once
				// PowerPoint exits.
				if ( nHWND != 0 )
					GetWindowThreadProcessId(new IntPtr(nHWND), ref pProcessID);

				PushbuttonPub.log.Log(null, "Attempting to close PowerPoint");

				m_oPPT.Quit();
				// Finalizes outstanding runtime wrappers before the main application reference is
				// released.
				GC.Collect();
				GC.WaitForPendingFinalizers();

				SafeRelease(m_oPPT);

				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(1000);

				try
				{
					Process oProcess = null;
					// Without a process id, falls back to the first process named powerpnt.
					if (pProcessID != 0)
					{
						oProcess = Process.GetProcessById(pProcessID);
					}
					else
					{
						Process[] pProcesses = Process.GetProcessesByName("powerpnt");
						if (pProcesses.Length > 0)
							oProcess = pProcesses[0];
					}

					if (oProcess == null)
						return;

					// Asks the main window to close, waits a second, and kills the process only if
					// it is still running.
					oProcess.CloseMainWindow();

					System.Windows.Forms.Application.DoEvents();
					Thread.Sleep(1000);

					if (oProcess.HasExited == false)
						oProcess.Kill();
				}
				catch(Exception) { }
			}
		}
		catch (Exception e)
		{
			PushbuttonPub.log.Err("", "", e);
		}
		finally
		{
			PushbuttonPub.log.End();
		}
    }

	internal void SafeRelease(object comObject)
	{
		try
		{
			// Decrements the runtime wrapper's reference count; any exception is ignored.
			Marshal.ReleaseComObject(comObject);
		}
		catch (Exception) { }
		finally
		{
			comObject = null;
		}
	}

    public override void ReleaseApp()
    {
		base.ReleaseApp();
	}
    public override ArrayList SupportedFileExtensions
    {
		get
		{
			return null;
		}
	}
    public override ArrayList SupportedFileTypes
    {
		get
		{
			return null;
		}
	}
	public override bool ResetBatchEnabled()
	{
		// Turns the batch flag on and returns it, so the result is always true.
		this.m_bIsBatchEnabled = true;
		return m_bIsBatchEnabled;
	}
	public override bool SetBatchEnabled()
	{
		// Turns the batch flag off and returns true.
		this.m_bIsBatchEnabled = false;
		return true;
	}

	public override string Version()
	{
		string sReturn = "No Version";
		try
		{
			// Falls back to "No Version" if the assembly version can't be read.
			Assembly assembly = Assembly.GetExecutingAssembly();
			sReturn = assembly.GetName().Version.ToString();
		}
		catch (Exception){}
		return sReturn;
	}

	/// Force the output of the Text Box to a valid number if the PbPushbutton control otherwise the text box control is used
	public override void OnTextFormat(object sender)
	{
		// For a PushbuttonTextBox, the parsed number replaces the text and is stored in Data, e.g.
		// "1.50" becomes "1.5" with Data 1.5 under the current culture. Unparsable text becomes
		// "0" and 0.0.
		if (sender is PushbuttonTextBox)
		{
			PushbuttonTextBox txt = (PushbuttonTextBox)sender;
			try
			{
				double value = double.Parse(txt.Text);
				txt.Text = value.ToString();
				txt.Data = value;
			}
			catch (Exception)
			{
				txt.Text = "0";
				txt.Data = (double) 0.0;
			}
		}
		else if (sender is TextBox)
		{
			// A plain TextBox keeps valid text unchanged and only has invalid text replaced by
			// "0".
			TextBox txt = (TextBox)sender;
			try
			{
				double value = double.Parse(txt.Text);
			}
			catch (Exception)
			{
				txt.Text = "0";
			}
		}
	}

	#region IPPT_PresentationsEvents2 Members

	/// <summary>
	/// DispId attributes bind these methods to the PowerPoint events they receive; this one and the
	/// next do nothing.
	/// </summary>
	[DispId(2018)]
	public void PresentationOpen( Microsoft.Office.Interop.PowerPoint.Presentation Pres, ref bool Cancel)
	{
		// NO-OP
	}

	#endregion
    
	#region IPPT_PresentationsEvents2

	[DispId(2004)]
	public void PresentationBeforeClose( Microsoft.Office.Interop.PowerPoint.Presentation Pres)
	{
		// NO-OP
	}

	/// <summary>
	/// Both this handler and PresentationSave register the presentation through
	/// InitSlidePresentation.
	/// </summary>
	[DispId(2006)]
	public void PresentationNewSlide( Microsoft.Office.Interop.PowerPoint.Presentation Pres)
	{
		InitSlidePresentation( Pres );
	}

	[DispId(2007)]
	public void PresentationSave( Microsoft.Office.Interop.PowerPoint.Presentation Pres)
	{
		InitSlidePresentation( Pres );
	}

	/// <summary>
	/// Adds a presentation that is not yet tracked at the front of m_oNativeDocs, then raises
	/// OnDocOpenStub with its full name. It does nothing while Visible is true, and errors are only
	/// logged.
	/// </summary>
	private void InitSlidePresentation(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
	{
		try
		{
			if (m_bVisible == true)
				return;

			if (this.GetNativeDoc(Pres) == null)
			{
				ANativeDoc pNativeDoc1 = this.CreateNativeDoc();
				pNativeDoc1.Initialize(Pres);
				this.m_oNativeDocs.Insert(0, pNativeDoc1);
			}

			OnDocOpenStub(Pres.FullName);
		}
		catch (Exception e)
		{
			PushbuttonPub.log.Err("BelnoTia.PPTPlugin.OpenHandler", null, e);
		}
	}

	[DispId(2009)]
	public void PresentationSlideShowBegin( Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn)
	{
	}

	[DispId(2010)]
	public void PresentationSlideShowEnd( Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn)
	{
	}
	#endregion

	/// <summary>
	/// Linear scan that compares each tracked document's presentation reference with pres and
	/// returns the first match, or null.
	/// </summary>
	private PowerPointNativeDoc GetNativeDoc(Microsoft.Office.Interop.PowerPoint.Presentation pres)
	{
		PowerPointNativeDoc pDocReturn = null;

		foreach (PowerPointNativeDoc pDoc in this.m_oNativeDocs)
		{
			if (pDoc.GetPresentation() == pres)
			{
				pDocReturn = pDoc;
				break;
			}
        }

        return pDocReturn;
	}
}
