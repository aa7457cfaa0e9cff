using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;
using Bb = Mirilix;
using Word = Microsoft.Office.Interop.Word;
using Pdf = Mirilix.SDK;
using System.Runtime.InteropServices;
using System.Threading;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities;

// This is the main 'Plugin' class
// It converts the active Word document to PDF.
public class WordPlugin : Pdf.APlugin
{
	private Word.Application dWord;
	private Pdf.PubDoc m_pdfDoc;
	private XmlTextWriter m_PdfMarkWriter;
	private Pdf.JobOpts m_joboptions;
	private string m_batchedOutputFiles;
	private ArrayList m_sectionExtents;
	private static BBMsgBox m_oMessageBox;

	// constructor
	public WordPlugin (int pProductCode)
	: base (pProductCode)
	{
		// Always write the state line first
		Pdf.PushbuttonPub.log.Open(
		    "PbPlusWord.log",
		    "Word v" + Pdf.PushbuttonPub.GetVersion() + " dll:" + this.Version(),
		    Pdf.PushbuttonPub.GetSerialNumber(this.ProductCode));

		// setup up message box
		m_oMessageBox = new BBMsgBox(
		                    "Mirilix.BbWordPlus.WordResource",
		                    Assembly.GetExecutingAssembly(),
		                    GetHelpFile(), Pdf.PushbuttonPub.APP_NAME,
		                    Pdf.PushbuttonPub.log);

		m_sectionExtents = new ArrayList();
	}

	public DialogResult ShowMessage(string stringID)
	{
		// The message takes a token array, so a single empty token is passed when there is nothing
		// to insert.
		return m_oMessageBox.MsgBox(new WinWrapper(this.Hwnd), stringID, new string[] { "" });
	}

	public DialogResult ShowMessage(string stringID, string tokenValue)
	{
		return m_oMessageBox.MsgBox(new WinWrapper(this.Hwnd), stringID, new string[] { tokenValue });
	}

	// records the adjusted page number at the end of each section
	private void SectionsFixup(Word._Document doc)
	{
		// Cleared first so extents from an earlier conversion or document never carry over.
		m_sectionExtents.Clear();
		foreach (Word.Section section in doc.Sections)
			m_sectionExtents.Add(section.Range.get_Information(Word.WdInformation.wdActiveEndAdjustedPageNumber));

	} // SectionsFixup

	internal int GetSectionPage(int index)
	{
		// Section indexes are 1-based. With three sections, 1 to 3 return a page and 0 or 4 return
		// -1.
		if ((index > 0) && (index <= m_sectionExtents.Count))
			return (int)m_sectionExtents[index - 1];
		else
			return (-1);
	}

	// virtual from aplugin
	// this function performs the layout and publish actions
	// it is the app specific code
	// returns true if it did something and false if not
	public override bool ConvertToPDF(int pHwnd)
	{
		bool askUser = m_oGlobalConversionSettings.GetBool("PromptForFileName");
		return (this.ConvertToPDF(pHwnd, null, null, askUser));
	}

	public override bool ConvertToPDF(
	    int pHwnd, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName)
	{
		try
		{
			Pdf.PushbuttonPub.log.Log("", "");
			Pdf.PushbuttonPub.log.Begin("BbWordPdf.WordPlugin.ConvertToPDF()");

			if (this.GetInterfaceLocked(pHwnd)) return (false);

			WordNativeDoc doc = (WordNativeDoc)GetActiveDoc();
			Word._Document activeDoc = doc.GetWordDocument();
			// Only unprotected documents (-1 is Word's no-protection value) and documents
			// protected for revisions only are converted. Any other protection stops here with a
			// message.
			if ((activeDoc.ProtectionType != Word.WdProtectionType.wdAllowOnlyRevisions) &&
			    ((int)activeDoc.ProtectionType != (-1)))
			{
				this.ShowMessage("MSG_ERR_PROTECTED_DOCUMENT");
				return (false);
			}

			this.SectionsFixup(activeDoc);

			if (Pdf.PushbuttonPub.ShowRegister(pHwnd, this.ProductCode))
			{
				if (doc != null)
				{
					activeDoc = doc.GetWordDocument();
					Word.WdViewType activeViewType = activeDoc.ActiveWindow.View.Type;

					try
					{
						m_pdfDoc = new Pdf.PubDoc();
						// Each run works on its own copy of the job options. The field is cleared
						// in the finally block.
						m_joboptions = m_oGlobalConversionSettings.GetJobOptsCopy();
						m_PdfMarkWriter = pXw;
						String sOutputName = "";

						String inName = doc.FullName;
						String fname = doc.Name;
						// Only a lowercase ".doc" suffix is stripped. "report.doc" becomes
						// "report.pdf", but "report.DOC" becomes "report.DOC.pdf".
						if (fname.EndsWith(".doc")) fname = fname.Substring(0, fname.Length - 4);
						sOutputName = System.IO.Path.GetDirectoryName(inName) + "\\" + fname + ".pdf";

						// Override FileName if Output Path was specified.
						if ((pOutputPath != null) && (pOutputPath.Length > 0))
							sOutputName = pOutputPath + "\\" + fname + ".pdf";
						else
						{
							// Use the last folder
							if ((m_oGlobalConversionSettings.GetBool("UseLastFolder")) == true)
							{
								string lastFolder = m_oGlobalConversionSettings.GetString("LastFolder");
								if (lastFolder.Length > 0)
									sOutputName = lastFolder + "\\" + fname + ".pdf";
							}
						}

						//if the TopDoc is unsaved, just return.
						if (inName == "") return (false);

						// allow the user to specify the name
						if (pPromtFileName || (System.IO.Path.GetDirectoryName(inName).Length == 0))
						{
							sOutputName = m_pdfDoc.ShowSaveAs(
							                  pHwnd, sOutputName, m_oGlobalConversionSettings.AppName, m_joboptions);
							m_oGlobalConversionSettings.Reload();
						}
						else
						{
							// validate it before cranking the converter for a long time
							while (true)
							{
								try
								{
									//check and see if we can create the file
									FileInfo f1 = new FileInfo(sOutputName);
									// Probe for write access. Create overwrites any existing file
									// at this path, and the next lines delete it, so an older PDF
									// of the same name is gone before conversion starts.
									System.IO.Stream s = f1.Create();
									s.Close();
									System.IO.File.Delete(sOutputName);
									break;
								}
								catch (Exception)
								{
									// The probe repeats until it succeeds or the user picks
									// Cancel.
									if (this.ShowMessage("MSG_ERR_FILE_ACCESS_ERROR", sOutputName) == DialogResult.Cancel)
										return false;
								} // catch
							} // while
						} // else

						// An empty name from the Save As dialog ends the run without converting.
						if (sOutputName == "")
						{
							Pdf.PushbuttonPub.log.Err(null, "Could not get a valid Output Filename", null);
							return (false);
						}

						// Holds the output path passed to PlotSheets. It is cleared in the finally
						// block below.
						m_batchedOutputFiles = sOutputName;
						OnSaveAsBeginStub(sOutputName);
						Pdf.PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + sOutputName);

						// Plotting runs in print view. The view saved above is restored in the
						// finally block, on every exit.
						activeDoc.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

						// Word 10.0 runs the plot directly instead of through the progress window.

						String WordVer = (String)dWord.GetType().InvokeMember(
						                     "Version", BindingFlags.GetProperty, null, dWord, null);
						// Word 10.0 plots directly on this thread. Other versions plot through the
						// progress window.
						if (WordVer == "10.0")
						{
							DoProcessPrintSheets();
						}
						else
						{
							FormProgress dlg = FormProgress.ProgressShow(
							                       new WinWrapper(new System.IntPtr(pHwnd)),
							                       new WaitCallback(this.ProcessPlotSheets),
							                       "Plot Progress");

							// A negative Result is a failure and 1 is a cancel. Either one ends
							// the run before SaveAs.
							if (dlg.Result < 0)
							{
								Pdf.PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: "
								                          + dlg.Result.ToString(), null);
								return (false);
							}
							else
								if (dlg.Result == 1)
								{
									Pdf.PushbuttonPub.log.Log("", "User Cancelled");
									return (false);
								}

						}

						OnSaveAsNotifyStub(m_pdfDoc);

						Pdf.pbSaveAsResultEnu SaveAsResult = m_pdfDoc.SaveAs(
						                                         pHwnd, this.ProductCode, sOutputName, m_oGlobalConversionSettings.AppName);

						// UserCancel and ViewerNotInstalled are checked before the general
						// negative test, so they get their own handling and not the unknown-error
						// message.
						if (SaveAsResult == Pdf.pbSaveAsResultEnu.UserCancel)
						{
							Pdf.PushbuttonPub.log.Log("", "User Cancelled");
						}
						else
							if (SaveAsResult == Pdf.pbSaveAsResultEnu.ViewerNotInstalled)
							{
								Pdf.PushbuttonPub.log.Err(null, "Reader Not Installed", null);
								this.ShowMessage("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(sOutputName));
							}
							else
								if (SaveAsResult < 0)
								{
									Pdf.PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + ((int)SaveAsResult).ToString() +
									                          " : " + SaveAsResult.ToString() + ", " + m_pdfDoc.ConverterErrorDescription, null);
									if (this.ShowMessage("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
										Pdf.PushbuttonPub.log.Show("");
								}
								else
								{
									OnSaveAsEndStub(sOutputName);
									Pdf.PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
									// LastFolder is only updated after a successful save, and
									// UseLastFolder reads it on the next run.
									m_oGlobalConversionSettings.SetString(
									    "LastFolder", System.IO.Path.GetDirectoryName(sOutputName));
									m_oGlobalConversionSettings.Update();
								}
					} // end try
					finally
					{
						activeDoc.ActiveWindow.View.Type = activeViewType;
					} // end finally
				}
				else
				{
					Pdf.PushbuttonPub.log.Err(null, "Could Not Validate Active Document", null);
					return (false);
				}
			} // If user can save

			return (true);
		}
		catch (Exception e)
		{
			// The message is shown before the exception is logged. Yes opens the log.
			if (this.ShowMessage("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
				Pdf.PushbuttonPub.log.Show("");

			Pdf.PushbuttonPub.log.Err(null, null, e);

			return (false);
		}
		finally
		{
			// Runs on every exit, including the early returns. It resets the printer page size and
			// drops the per-run state so nothing leaks into the next conversion.
			Pdf.PushbuttonPub.ResetPrinterPageSize();
			m_joboptions = null;
			m_pdfDoc = null;
			m_PdfMarkWriter = null;
			m_batchedOutputFiles = null;

			Pdf.PushbuttonPub.log.Log(null, "-------------------------------");
			Pdf.PushbuttonPub.log.Log(null, "-   End Creation\t\t\t   -");
			Pdf.PushbuttonPub.log.Log(null, "-------------------------------");

			Pdf.PushbuttonPub.log.End();
			Pdf.PushbuttonPub.log.Log("", "");
		} // end finally
	} // ConvertToPDF

	// virtual from APlugin - This function instantiates the data accessor used within this
	// plugin. It is called in APlugin.OpenNewDoc.
	protected override Pdf.ANativeDoc CreateNativeDoc()
	{
		return (new WordNativeDoc(this));
	}


	// virtual from APlugin - this function is called in aplugin::Equals (object pObj)
	public override bool Equals(object obj)
	{
		return (base.Equals(obj));
	}

	//virtual from APlugin
	public override Pdf.ANativeDoc GetActiveDoc()
	{
		Pdf.ANativeDoc doc = null;

		try
		{
			Word._Document activeDoc = dWord.ActiveDocument;
			if (activeDoc != null)
			{
				String docName = WordNativeDoc.GetDocumentDisplayName(activeDoc);
				// Wrappers are reused by display name. A new wrapper goes to the front of
				// m_oNativeDocs.
				doc = base.GetDocByName(docName);
				if (doc == null)
				{
					doc = CreateNativeDoc();
					doc.Initialize(activeDoc);
					m_oNativeDocs.Insert(0, doc);
				}
			}
		}
		catch (Exception e)
		{
			// Any failure, including one from reading ActiveDocument, is logged and yields null.
			Pdf.PushbuttonPub.log.Err(null, null, e);
		}

		return (doc);
	} // GetActiveDoc
	
	// virtual from APlugin - this function is called in	aplugin::GetHashCode()
	public override int GetHashCode()
	{
		return (base.GetHashCode());
	}

	// virtual from APlugin - this function is called in
	// aplugin::GetHelpFile ()
	public override String GetHelpFile()
	{
		String sfullName = "";
		String sKeyAppName = "Software\\Mirilix Software\\Pushbutton PDF\\Office";
		RegistryKey AORegistry = Registry.LocalMachine.OpenSubKey(sKeyAppName);
		if (AORegistry != null)
		{
			// With the key missing this returns an empty string. With the key present but no
			// HelpFile value it returns null.
			sfullName = (String)AORegistry.GetValue("HelpFile");
			AORegistry.Close();
		}
		return (sfullName);
	}

	//virtual from APlugin - binds Word (starts it without one) and listens to its document events
	public override bool Initialize(object pNativeApp)
	{
		// With no application passed in, a new Word instance is started. Each call attaches the
		// event handlers again.
		m_oNativeApp = dWord = (pNativeApp != null) ? (Word.Application)pNativeApp : new Word.ApplicationClass();
		dWord.NewDocument += new Word.ApplicationEvents3_NewDocumentEventHandler(OnDocNew);
		dWord.DocumentOpen += new Word.ApplicationEvents3_DocumentOpenEventHandler(OnDocOpen);
		dWord.DocumentBeforeSave += new Word.ApplicationEvents3_DocumentBeforeSaveEventHandler(OnDocSave);
		m_oGlobalConversionSettings = new WordConversionSettings();
		return true;
	}

	//virtual from APlugin
	public override bool InitializeNoApp()
	{
		bool bUserLaunchedApp = false;
		return (bUserLaunchedApp);
	}

	//virtual from APlugin
	public override void QuitApp()
	{
		try
		{
			Pdf.PushbuttonPub.log.Begin("BbWordPdf.WordPlugin.QuitApp()");

			if (dWord != null)
			{
				object objMissing = System.Reflection.Missing.Value;
				// Word quits without saving, so unsaved edits in open documents are discarded.
				object saveOption = Word.WdSaveOptions.wdDoNotSaveChanges;
				((Word._Application)dWord).Quit(ref saveOption, ref objMissing, ref objMissing);
				ReleaseComObject(dWord);
			}
		}
		catch (Exception e)
		{
			Pdf.PushbuttonPub.log.Err("", "", e);
		}
		finally
		{
			Pdf.PushbuttonPub.log.End();
		}
	}

	internal void ReleaseComObject(object o)
	{
		try
		{
			// Failures while releasing are swallowed so QuitApp still finishes.
			System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
		}
		catch (Exception) { }
		finally
		{
			o = null;
		}
	}

	//virtual from APlugin
	public override void ReleaseApp()
	{
		//intentionally left blank
	}

	//virtual from APlugin
	public override bool ResetBatchEnabled()
	{
		// This enables batch mode, while SetBatchEnabled below disables it.
		m_bIsBatchEnabled = true;
		return (m_bIsBatchEnabled);
	}

	//virtual from APlugin
	public override bool SetBatchEnabled()
	{
		m_bIsBatchEnabled = false;
		return (true);
	}

	// virtual from APlugin - this function is called in aplugin::ToString()
	public override string ToString()
	{
		return (base.ToString());
	}

	// virtual from APlugin - called by Reset to get the version
	public override String Version()
	{
		String s = "No Version";
		try
		{
			Assembly info = Assembly.GetExecutingAssembly();
			s = info.GetName().Version.ToString();
		}
		catch (Exception)
		{
		}
		return (s);
	}




	//__________________________________________________________________________________________
	// member functions
	//__________________________________________________________________________________________

	// virtual from APlugin
	public override ArrayList BatchSupportedWhatToPlot
	{
		get
		{
			ArrayList AL = new ArrayList();
			AL.Add("*Current*");
			AL.Add("All Pages");
			AL.Add("All Pages by Name");

			return (AL);
		}
	}

	//virtual from APlugin
	public override String DefaultUnit()
	{
		String sDefaultUnit = "";
		return (sDefaultUnit);
	}

	// virtual from APlugin
	// format text
	public override void OnTextFormat(object sender)
	{
		if (sender is Pdf.PushbuttonTextBox)
		{
			Pdf.PushbuttonTextBox box = (Pdf.PushbuttonTextBox)sender;
			try
			{
				// Text that fails to parse (current culture) becomes "0" with Data 0.0. Valid text
				// is rewritten in the normalized form.
				double val = double.Parse(box.Text);
				box.Text = val.ToString();
				box.Data = val;
			}
			catch (Exception)
			{
				box.Text = "0";
				box.Data = 0.0;
			}
		}
		else
			if (sender is System.Windows.Forms.TextBox)
			{
				System.Windows.Forms.TextBox box = (System.Windows.Forms.TextBox)sender;
				try
				{
					if (box != null)
					{
						// A plain TextBox is only validated. Parseable text is left exactly as
						// typed.
						double val = double.Parse(box.Text);
					}
				}
				catch (Exception)
				{
					box.Text = "0";
				}
			} // else if TextBox
	} // OnTextFormat

	//virtual from APlugin
	public override String PageDescriptor
	{
		get { return "Page"; }
	}

	// virtual from APlugin
	// returns the supported file extensions
	public override System.Collections.ArrayList SupportedFileExtensions
	{
		get
		{
			ArrayList a = new ArrayList();
			a.Add(".doc");
			return (a);
		}
	}

	// Used to populate the OpenFileDialog.Filter property
	public override System.Collections.ArrayList SupportedFileTypes
	{
		get
		{
			ArrayList a = new ArrayList();
			a.Add("Word Document (*.doc)|*.doc");
			a.Add("All Files (*.*)|*.*");
			return (a);
		}
	}

	internal void OnDocNew(Word.Document doc)
	{
		try
		{
			OnDocOpenStub(((Word._Document)doc).FullName);
		}
		catch (Exception e)
		{
			Pdf.PushbuttonPub.log.Err("BbWordPdf.WordPlugin.OnDocNewX",
			                          null, e);
		}
	}

	internal void OnDocOpen(Word.Document doc)
	{
		try
		{
			OnDocOpenStub(((Word._Document)doc).FullName);
		}
		catch (Exception e)
		{
			Pdf.PushbuttonPub.log.Err("BbWordPdf.WordPlugin.OnDocOpenX",
			                          null, e);
		}
	}

	internal void OnDocSave(Word.Document doc, ref bool noDlgNoCancel, ref bool saveNoDlg)
	{
		OnDocSaveStub(((Word._Document)doc).FullName);
	}

	//virtual from APlugin
	public override bool VisibleGetPoint
	{
		get { return (false); }
	}

	// virtual from APlugin
	public override string GetProductName()
	{
		return "Word";
	}

	public bool IsPlotAvailable()
	{
		return true;
	}

	internal void ProcessPlotSheets(object pAsyncData)
	{
		IProgressCallback async = pAsyncData as IProgressCallback;
		try
		{
			if (async != null)
				async.Begin(0, 100);
			// An exception here sets Result to 1, which ConvertToPDF handles the same way as a
			// user cancel.
			async.Result = StartPlotProgress(async);
			Thread.Sleep(100);
		}
		catch (Exception e)
		{
			async.Result = 1;
			Pdf.PushbuttonPub.log.Err("BbWordPdf.WordPlugin.DoProcessPlotSheets",
			                          null, e);
		}
		finally
		{
			if (async != null)
				async.End();
		}
	}

	// This does the actual work.
	// Note: this function HAS to be run from the main thread to work,
	// so don't call this directly; StartPlotProgress invokes it
	// on the progress window's thread.
	private void DoProcessPrintSheets()
	{
		WordNativeDoc doc = (WordNativeDoc)GetActiveDoc();
		doc.GetWordDocument();
		PageHandler printer = new PageHandler(doc);
		printer.BuildSections();

		string[] SheetsToPrint = null;
		int layoutMode = (int)GlobalConversionSettings.GetInt("WhatToPlot");

		// WhatToPlot selects the pages: 0 is the current page, 1 is all pages, 2 is the range in
		// PlotPages. Any other value leaves SheetsToPrint null.
		switch (layoutMode)
		{
		case 0: // Current page
			SheetsToPrint = new string[1];
			SheetsToPrint[0] = doc.CurrentSheetName;
			break;
		case 1: // all pages
			SheetsToPrint = printer.GetPageNames();
			break;
		case 2: // pages range
			String plotPages = GlobalConversionSettings.GetString("PlotPages");
			SheetsToPrint = printer.ParsePageRange(plotPages);
			break;
		} // end switch

		int result = (int)doc.PlotSheets(
		                 m_pdfDoc, SheetsToPrint, m_joboptions.Copy(), false, false,
		                 m_PdfMarkWriter, m_batchedOutputFiles, m_progress);
		// MethodInvoker returns nothing, so the plot result comes back to StartPlotProgress
		// through this field.
		plotResult = result;
	} // DoProcessPrintSheets

	int plotResult = 0;
	IProgressCallback m_progress = null;
	internal int StartPlotProgress(IProgressCallback progress)
	{
		m_progress = progress;
		// The progress object must be a Form. Invoke runs DoProcessPrintSheets on that window's
		// thread and blocks until it returns, so plotResult is set before it is read below.
		Form progressWindow = (Form)m_progress;
		MethodInvoker method = new MethodInvoker(DoProcessPrintSheets);
		progressWindow.Invoke(method);
		return (plotResult);
	} // StartPlotProgress

} // end public class WordPlugin : APlugin
