/*
 * Wraps an open Word document so its pages can be printed to PostScript and added to a PubDoc,
 * together with table-of-contents bookmarks, hyperlinks and document properties. OpenDoc opens the
 * file and calls Initialize, which binds the Word document and the shared WordPageSetup.
 * PlotLayoutToPubDoc hands off to PlotSheets, which uses PageHandler to group the requested page
 * names into per-section ranges. For each section in ascending order, PlotSectionToPubDoc applies
 * a page setup, prints the range to a temporary .ps file through a temporarily selected printer,
 * restores the settings and calls AddPage. Only after every section succeeds are bookmarks,
 * properties, hyperlinks and page stubs added. Positions move between points and inches (divide or
 * multiply by 72) and are then scaled onto the configured paper using the page size of the current
 * section.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using System.Web;
using Mirilix.SDK;

public class WordNativeDoc : ANativeDoc
{
	/// <summary>
	/// The Word document that every member works on. It stays null until Initialize casts the
	/// object passed to it, so members such as Name, FullName and CurrentSheetName need Initialize
	/// to have run first.
	/// </summary>
	private Microsoft.Office.Interop.Word._Document m_oWordDoc;
	private WordPlugin m_oWordPlugin;
	/// <summary>
	/// Points at this instance only while OpenDoc runs. OpenDoc resets it to null in its finally
	/// block, so outside that call it is null.
	/// </summary>
	public static WordNativeDoc ActiveDoc;
	/// <summary>
	/// Version string read from the Word application in OpenDoc; the exact text "9.0" selects the
	/// Open2000 call.
	/// </summary>
	private string m_OfficeVer;
	// used in initialize so that it only initializes once!
	private bool m_clsInit;
	/// <summary>
	/// Table-of-contents entries in document order. TransferBookmarks fills it through
	/// SetOffsetBookmark and PlotSheets reads it back to add page bookmarks. BookmarkEntry is a
	/// struct, so the entries are stored boxed.
	/// </summary>
	private ArrayList m_sectionBookmarks;
	/// <summary>
	/// Section index that TranslateCoordinatesDetail passes to Sections[]; -1 makes it use the
	/// document-wide PageSetup instead. PlotSheets sets it to each sheet's first section before
	/// raising that sheet's page stub, and it keeps the last value afterwards.
	/// </summary>
	private int m_CurrentSectionNum;

	public WordNativeDoc(WordPlugin pPlugin) : base(pPlugin)
	{
		PushbuttonPub.log.Debug("Mirilix.BbWordPlus.WordNativeDoc.WordNativeDoc()", null);

		m_clsInit = false;

		m_oWordPlugin = pPlugin;
		// Native page setup is the default type. m_CurrentSectionNum starts at -1, so coordinate
		// translation uses the document-level page setup until a plot sets a section.
		this.m_SelectedPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
		m_oWordDoc = null;
		m_sectionBookmarks = new ArrayList();
		m_CurrentSectionNum = -1;
	}

	/// <summary>
	/// Returns the base-class plugin cast to WordPlugin; the constructor also keeps the same object
	/// in m_oWordPlugin.
	/// </summary>
	internal WordPlugin GetPlugin()
	{
		return (WordPlugin)m_oPlugin;
	}

	/// <summary>
	/// Returns the document's full path, or its Name when FullName is empty. Returns "" for a null
	/// document.
	/// </summary>
	public static string GetDocumentDisplayName( Microsoft.Office.Interop.Word._Document pdoc )
	{
		string strvalue = "";
		if( pdoc != null )
		{
			strvalue = pdoc.FullName;
			if( strvalue.Length == 0 )
			{
				strvalue = pdoc.Name;
			}
		}
		return strvalue;
	}

	#region Public Functions
	/// <summary>
	/// Closes the Word document with pSave as the save flag and Missing for the format and routing
	/// arguments, so Word uses its defaults. With no document bound it does nothing and reports
	/// true; any exception is logged and makes the result false.
	/// </summary>
	public override bool CloseDoc(bool pSave)
	{
		bool functionReturnValue = true;
		try
		{
			PushbuttonPub.log.Begin("Mirilix.BbWordPlus.WordNativeDoc.CloseDoc()");

			if (m_oWordDoc != null)
			{
				object objSave = pSave;
				object objOriginalFormat = Missing.Value;
				object objroutingRecipients = Missing.Value;
				m_oWordDoc.Close(ref objSave, ref objOriginalFormat, ref objroutingRecipients);
			}

		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err(null, null, ex);
			functionReturnValue = false;
			return functionReturnValue;
		}
		finally
		{
			PushbuttonPub.log.End(functionReturnValue.ToString());
		}

		return true;
	}
	public override string CurrentPageType
	{
		get
		{
			return null;
		}
	}
	public override string CurrentSheetName
	{
		// Builds a label such as "Page 3 Sec 2" from the active end of the current selection.
		// Screen updating is switched off around the two information queries and back on
		// afterwards. FilterSheets passes this label on as a sheet name, and the setter ignores
		// its value.
		get
		{
			((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).ScreenUpdating = false;

			// section number
			int currentSecNum = Convert.ToInt32(this.m_oWordDoc.ActiveWindow.Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndSectionNumber));
			int currentPageNum = Convert.ToInt32(m_oWordDoc.ActiveWindow.Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber));

			((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).ScreenUpdating = true;

			return "Page " +currentPageNum.ToString() + " Sec " + currentSecNum.ToString() ;
		}
		set
		{
		}
	}

	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}
	public override bool ExeCmd(string pCmd, string pArgs)
	{
		return false;
	}
	public override string FullName
	{
		get
		{
			return m_oWordDoc.FullName;
		}
	}
	public override bool GetDoc(ref object pNativeApp, ref object pDoc)
	{
		return false;
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	/// <summary>
	/// Builds a new PageHandler on every call, so the sections reflect the document as it is now,
	/// then asks it for the name at pSheetNum.
	/// </summary>
	public override string GetSheetName(int pSheetNum)
	{
		PageHandler sectionCol = new PageHandler(this);
		sectionCol.BuildSections();

		return sectionCol.GetPageName( pSheetNum );
	}
	/// <summary>
	/// Binds the Word document and prepares its page setup. The WordPageSetup object is created
	/// once and reused, but its Initialize runs on every call, which is how Refresh reloads it.
	/// m_clsInit becomes true only when every step succeeds; a failure is logged and returns false.
	/// </summary>
	public override bool Initialize(object pWordDoc)
	{
		bool functionReturnValue = true;
		try
		{
			PushbuttonPub.log.Begin("Mirilix.BbWordPlus.WordNativeDoc.Initialize()");

			if (m_oWordDoc != pWordDoc)
			{
				m_oWordDoc = (Microsoft.Office.Interop.Word._Document)pWordDoc;
			}
			if (m_oPageSetup == null)
			{
				m_oPageSetup = new WordPageSetup();
			}
			m_oPageSetup.Initialize(this);
			m_clsInit = true;

		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err(null, null, ex);
			functionReturnValue = false;
		}
		finally
		{
			PushbuttonPub.log.End(functionReturnValue.ToString());
		}

		return functionReturnValue;
	}
	public override bool IsActive
	{
		get
		{
			return false;
		}
	}
	public override string Name
	{
		get
		{
			return m_oWordDoc.Name;
		}
	}
	/// <summary>
	/// Opens pFileName in the Word application passed in. The result is whether Word returned a
	/// document. If this instance has not been initialized yet, the document is also bound through
	/// Initialize and the instance is inserted at index 0 of the plugin's NativeDocList. An
	/// exception is logged and leaves the result at whatever value it held when thrown.
	/// </summary>
	public override bool OpenDoc(ref object pNativeApp, string pFileName)
	{
		bool functionReturnValue = false;
		try
		{
			PushbuttonPub.log.Begin("Mirilix.BbWordPlus.WordNativeDoc.OpenDoc()");
			PushbuttonPub.log.Log(null, "FileName = " + pFileName);

			Microsoft.Office.Interop.Word.Application wordApp = (Microsoft.Office.Interop.Word.Application)pNativeApp;
			WordNativeDoc.ActiveDoc = this;

			object objMissing = Missing.Value;

			// The version is read by reflection and compared as literal text, so it must match
			// "9.0" exactly to take the older open call.
			m_OfficeVer = (string)wordApp.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, wordApp, null);

			Microsoft.Office.Interop.Word._Document wordDoc = null;

			//using Office 2000 to open a wordfile (ver 9)
			if (m_OfficeVer == "9.0")
			{
				// Open2000 takes twelve arguments and Open takes fifteen. Every argument after the
				// file name is Missing, so Word applies its defaults.
				object objFileName = pFileName;
				wordDoc = wordApp.Documents.Open2000(ref objFileName, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing);
			}
			//using office 2002 and higher to open a wordfile (ver 10.0 and above)
			else
			{
				object objFileName = pFileName;
				wordDoc = wordApp.Documents.Open(ref objFileName, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing);
			}

			functionReturnValue = wordDoc != null;

			if( !m_clsInit && wordDoc != null )
			{
				functionReturnValue = Initialize(wordDoc);
				base.m_oPlugin.NativeDocList.Insert(0, this);
			}
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err(null, "Error Opening Document", ex);
		}
		finally
		{
			WordNativeDoc.ActiveDoc = null;
			PushbuttonPub.log.End(functionReturnValue.ToString());
		}
		return functionReturnValue;
	}
	/// <summary>
	/// Delegates to PlotSheets without a progress callback, so no progress is reported and no
	/// cancel check is made.
	/// </summary>
	public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
	{
		return PlotSheets(pubDoc, pSheetNames, pJobOptions, pSilent, pPlotByView, pXw, pOutFile, null);
	}

	/// <summary>
	/// Returns the first non-success result from any section, pbUserCancelled on abort,
	/// pbRuntimeError on any exception, and success otherwise. All sections are printed first;
	/// bookmarks, properties and hyperlinks are added only once every section has succeeded, and
	/// page stubs come last.
	/// </summary>
	internal AddToPubDocResultEnu PlotSheets(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent,
		bool pPlotByView, XmlTextWriter pXw, string pOutFile, Mirilix.Utilities.GUI.IProgressCallback pProgressCallback)
	{
		int j;
		try
		{
			PushbuttonPub.ResetPrinterPageSize();
			PageHandler wsectionCol = new PageHandler(this);
			wsectionCol.BuildSections();
			// Maps each section number to the PageRange of requested pages in that section. The
			// keys are copied and sorted because Hashtable enumeration has no defined order, so
			// sections print in ascending order.
			Hashtable wsectionPageMatches = wsectionCol.SetPagesToPlot(pSheetNames);

			ArrayList wsectionNums = new ArrayList(wsectionPageMatches.Keys);
			wsectionNums.Sort();

			// Each section's share of 80 progress units, using integer division. For example, 3
			// sections give 80/4 = 20 each. The +1 keeps the divisor non-zero when there are no
			// sections.
			int progressiveStep = 80 / (wsectionNums.Count + 1);

			foreach (int key in wsectionNums)
			{
				PageRange wPageRange = (PageRange)wsectionPageMatches[key];

				// The callback advances before the section prints, and the abort flag is checked
				// at that point. A cancel therefore stops before the next section starts, but
				// earlier sections have already been added.
				if (pProgressCallback != null)
				{
					pProgressCallback.SetText("Plotting Range: " + wPageRange.ToString());
					pProgressCallback.Increment(progressiveStep);
					if (pProgressCallback.IsAborting)
						return AddToPubDocResultEnu.pbUserCancelled;
				}

				// Each section gets its own copy of the job options, because PlotSectionToPubDoc
				// applies and saves them while changing the page setup.
				AddToPubDocResultEnu apResult = PlotSectionToPubDoc(pubDoc, key,
					wPageRange, pJobOptions.Copy(), pSilent, pPlotByView, pXw);

				if (apResult != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
					return apResult;

				// Must run after PlotSectionToPubDoc, because that call stores the section's paper
				// size in wPageRange.PageWidth and PageHeight. One DrawingInfo element is written
				// per page name, with URL-encoded file and sheet names and an empty view.
				if (pXw != null)
				{
					foreach (string secName in wPageRange.PageNames)
					{
						pXw.WriteStartElement("DrawingInfo");
						pXw.WriteStartElement("FileName");
						pXw.WriteString(System.Web.HttpUtility.UrlEncode(System.IO.Path.GetFileName(pOutFile)));
						pXw.WriteEndElement();
						pXw.WriteStartElement("SheetName");
						pXw.WriteString(System.Web.HttpUtility.UrlEncode(secName));
						pXw.WriteEndElement();
						pXw.WriteStartElement("SheetView");
						pXw.WriteString(System.Web.HttpUtility.UrlEncode(""));
						pXw.WriteEndElement();
						pXw.WriteStartElement("Width");
						// Paper sizes are in points; dividing by 72 gives inches. For example, 612
						// points is written as "8.5" with one decimal, using the NFI format.
						double aWidth = (wPageRange.PageWidth / 72);
						pXw.WriteString(aWidth.ToString("0.0", PushbuttonPub.NFI));
						pXw.WriteEndElement();
						pXw.WriteStartElement("Height");
						double aHeight = (wPageRange.PageHeight / 72);
						pXw.WriteString(aHeight.ToString("0.0", PushbuttonPub.NFI));
						pXw.WriteEndElement();
						pXw.WriteEndElement();
					}
				}
			}
			// Drops entries from any earlier run; TransferBookmarks also replaces the list with a
			// new one.
			this.m_sectionBookmarks.Clear();
			if ((bool)base.Plugin.GlobalConversionSettings.GetBool("TransferBookmarks"))
			{
				// Bookmarks are built only when WhatToPlot is 1. Before each jump bookmark is
				// added, PageOffset is set to the entry's Word page minus the number of requested
				// sheets: with 5 sheets and a bookmark on page 3, the offset is -2.
				if ((int)base.Plugin.GlobalConversionSettings.GetInt("WhatToPlot") == 1)
				{
					TransferBookmarks(pubDoc);
					for (j = 0; j < this.m_sectionBookmarks.Count; j++)
					{
						BookmarkEntry bInfo = (BookmarkEntry)m_sectionBookmarks[j];
						pubDoc.PageOffset = -pSheetNames.Length + bInfo.Page;
						pubDoc.AddJumpToPageBookmark(bInfo.Text, bInfo.ChildCount, 0, 0, 0);
					}
				}
				else if (((WordConversionSettings.ReadRegistryValue("ProcessBookmarksWarning", "") == "") 
					&& !pSilent) && (((WordPlugin)this.m_oPlugin).ShowMessage("MSG_WARN_NOT_PROCESS_BOOKMARKS") == System.Windows.Forms.DialogResult.No)) 
				{
					// The warning appears only while the registry value is still empty and the run
					// is not silent. Answering No stores "0", so the empty check fails on later
					// runs.
					WordConversionSettings.WriteRegistryValue("ProcessBookmarksWarning", "0");
				}
			}
			// Document properties are always transferred; hyperlinks only when TransferHyperlinks
			// is set. Hyperlink coordinates are translated with whatever m_CurrentSectionNum holds
			// at this point, which is -1 on a fresh instance.
			TransferFileProperties(pubDoc);
			if ((bool)base.Plugin.GlobalConversionSettings.GetBool("TransferHyperlinks"))
			{
				TransferHyperlinks(pubDoc);
			}
			// PageOffset starts at 1 minus the sheet count and rises by one per sheet, so with 3
			// sheets the stubs see -2, -1 and 0. Before each stub, m_CurrentSectionNum is set to
			// that sheet's first section so coordinate translation uses that section's page setup.
			// PageOffset is reset to 0 afterwards.
			j = -pSheetNames.Length + 1;
			pubDoc.PageOffset = j;
			foreach (string key in pSheetNames)
			{
				m_CurrentSectionNum = wsectionCol.FindFirstSectionIndex(key);
				base.m_oPlugin.OnAddPageStub(pubDoc, key, pSilent);
				pubDoc.PageOffset++;
			}
			pubDoc.PageOffset = 0;
		}
		catch (Exception caughtEx)
		{
			PushbuttonPub.log.Err("Mirilix.BbWordPlus.WordNativeDoc.PlotLayoutToPubDoc()", null, caughtEx);
			return AddToPubDocResultEnu.pbRuntimeError;
		}

		return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
	}

	/// <summary>
	/// Prints one section's page range to a temporary PostScript file and adds it to the PubDoc.
	/// Word alerts are silenced, background printing is turned off and the print view is selected.
	/// The page setup is then chosen and applied, the configured printer selected, the range
	/// printed to file, the printer restored and the file added. The finally blocks restore the
	/// page setup and the alert level even on early returns.
	/// </summary>
	internal AddToPubDocResultEnu PlotSectionToPubDoc(PubDoc pubDoc, int pSectionNum, PageRange pRange, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw)
	{
		AddToPubDocResultEnu functionReturnValue = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
		Microsoft.Office.Interop.Word.WdAlertLevel displayAlerts;
		WordPageSetup useDefaults = null, originalPageSetup = null;

		try
		{
			PushbuttonPub.log.Begin("Mirilix.BbWordPlus.WordNativeDoc.PlotLayoutToPubDocWord()");

			PushbuttonPub.log.Log(null, "Section: " + pSectionNum.ToString());
			PushbuttonPub.log.Log(null, "Range: " + pRange.ToString());

			// The current alert level is saved here and put back in the inner finally block.
			displayAlerts = ((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).DisplayAlerts;
			((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).DisplayAlerts = Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsNone;
			((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Options.PrintBackground = false;

			try
			{
				// Switching to print view is best effort: any failure is swallowed and the plot
				// continues in the current view.
				if (m_oWordDoc.ActiveWindow.View.Type != Microsoft.Office.Interop.Word.WdViewType.wdPrintView)
				{
					m_oWordDoc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
				}
			}
			catch
			{
			}


			// originalPageSetup is this document's shared page setup. useDefaults is a new native
			// setup for the same section; it is the fallback setup and is reapplied in the finally
			// block.
			originalPageSetup = (WordPageSetup)this.m_oPageSetup;
			useDefaults = new WordPageSetup();

			originalPageSetup.SetSectionIndex(pSectionNum);
			useDefaults.SetSectionIndex(pSectionNum);

			try
			{
				try
				{
					// A failed native initialization shows an error unless silent, but it aborts
					// only when the object is left uninitialized; otherwise plotting continues
					// with it.
					if (!useDefaults.Initialize(this, pbPageSetupTypeEnu.pbNativePageSetup))
					{
						if( !pSilent )
							m_oWordPlugin.ShowMessage("MSG_ERR_MODEL_PAGE_SETUP");

						if( !useDefaults.IsInitiallized )
						{
							functionReturnValue = AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
							return functionReturnValue;
						}
					}

					PushbuttonPub.log.Log(null, "PageSetupType: " + originalPageSetup.PageSetupType);
					// Falls back to the native defaults when the shared setup was never
					// initialized or its UsePageSetup flag is off.
					if (!originalPageSetup.IsInitiallized || !originalPageSetup.GetBool("UsePageSetup"))
					{
						originalPageSetup = useDefaults;
					}

					//save active printer
					string activePrinter = ((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).ActivePrinter;
					// The dialog is driven by late binding. Printer selects the configured
					// printer, DoNotSetAsSysDefault keeps the system default unchanged, and
					// Execute applies the settings without displaying the dialog.
					object objPrintSetupDlg = ((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Dialogs[Microsoft.Office.Interop.Word.WdWordDialog.wdDialogFilePrintSetup];
					objPrintSetupDlg.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, objPrintSetupDlg, new object[] { PushbuttonPub.GetPrinterName() });
					objPrintSetupDlg.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, objPrintSetupDlg, new object[] { true });
					objPrintSetupDlg.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, objPrintSetupDlg, null);

					PushbuttonPub.log.Log(null, "Printer: " + PushbuttonPub.GetPrinterName() );

					// The order matters: the page setup is applied before the job options are
					// saved and before the paper size is read, so the size stored in pRange
					// reflects the applied setup.
					originalPageSetup.ApplyNativePageSetup( this, pSectionNum, pSilent, 0, pJobOptions );

					pJobOptions.Save();

					double pWidth = 0;
					double pHeight = 0;
					originalPageSetup.GetDocumentPaperSize(this,pSectionNum,out pWidth,out pHeight);
					pRange.PageWidth = pWidth;
					pRange.PageHeight = pHeight;
					PushbuttonPub.log.Debug(null, "Page Width: " + pWidth);
					PushbuttonPub.log.Debug(null, "Page Height: " + pHeight);
					// The same path, with ".ps" appended, goes to PrintOut as the output file and
					// then to AddPage.
					string tempPsFileName = pubDoc.GetTempPsFileName() + ".ps";

					PushbuttonPub.log.Log(null, "Temp File Name: " + System.IO.Path.GetFileName(tempPsFileName));

					try
					{
						System.Object bBackGround = false; //background
						System.Object bAppendToFile = System.Type.Missing; //append
						System.Object oFileName = tempPsFileName; //output file name
						System.Object oFrom = System.Type.Missing; //from
						System.Object oTo = System.Type.Missing; //to
						System.Object oItem = System.Type.Missing; //item
						System.Object oCopies = System.Type.Missing; //copies
						System.Object oPageType = Microsoft.Office.Interop.Word.WdPrintOutPages.wdPrintAllPages; //page type
						System.Object oPrintToFile = true; //print to file
						System.Object oCollate = System.Type.Missing; //collate
						System.Object oActivePrinterMacGX = System.Type.Missing; //active printer (mac)
						System.Object oManualDuplexPrint = System.Type.Missing; //manual duplex print
						System.Object oPrintZoomColumn = System.Type.Missing; //zoom column
						System.Object oPrintZoomRow = System.Type.Missing; //zoom row
						System.Object oPaperZoomWidth = System.Type.Missing; //zoom paper width
						System.Object oPaperZoomHeight = System.Type.Missing; //zoom paper height


						// Paper zoom is used only when the setup changed the section's page size
						// and the native size is not used. Word's paper zoom arguments are in
						// twips, so points are multiplied by 20: 612 by 792 points becomes 12240
						// by 15840. The 612 and 792 starting values are overwritten by
						// GetDocumentPaperSize.
						if( originalPageSetup.IsPageSizeChanged( this, pSectionNum ) && !originalPageSetup.IsNativePageSizeUsed() )
						{
							PushbuttonPub.log.Log(null, "PAPER ZOOM: True");
							double width = 612;
							double height = 792;
							originalPageSetup.GetDocumentPaperSize(this,pSectionNum,out width,out height);

							oPaperZoomWidth = width * 20;
							oPaperZoomHeight = height * 20;
						}
						else
						{
							PushbuttonPub.log.Log(null, "PAPER ZOOM: False");
							oPaperZoomHeight = System.Type.Missing;
							oPaperZoomWidth = System.Type.Missing;
						}

						System.Object oRange = System.Type.Missing;
						System.Object oRangeValue = System.Type.Missing;
						// Restricts printing to the pages named by pRange.ToString(), given as a
						// page range text.
						oRange = Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintRangeOfPages;
						oRangeValue = pRange.ToString();

						PushbuttonPub.log.Debug(null, "Printing...");
						// Lets pending window messages run before and after each print call.
						System.Windows.Forms.Application.DoEvents();
						// The version text is parsed as a number with NFI: 10 and above use
						// PrintOut, lower versions use PrintOut2000. Both receive the same
						// eighteen arguments.
						if(double.Parse(((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Version, PushbuttonPub.NFI) >= 10)
						{
							// Microsoft Office XP / Office 10.0
							m_oWordDoc.PrintOut(ref bBackGround, ref bAppendToFile, ref oRange, ref oFileName, ref oFrom, ref oTo, ref oItem, ref oCopies, ref oRangeValue, ref oPageType, ref oPrintToFile, ref oCollate, ref oActivePrinterMacGX, ref oManualDuplexPrint, ref oPrintZoomColumn, ref oPrintZoomRow, ref oPaperZoomWidth, ref oPaperZoomHeight );
						}
						else
						{
							// Microsoft Office 2000 / Office 9.0
							m_oWordDoc.PrintOut2000(ref bBackGround, ref bAppendToFile, ref oRange, ref oFileName, ref oFrom, ref oTo, ref oItem, ref oCopies, ref oRangeValue, ref oPageType, ref oPrintToFile, ref oCollate, ref oActivePrinterMacGX, ref oManualDuplexPrint, ref oPrintZoomColumn, ref oPrintZoomRow, ref oPaperZoomWidth, ref oPaperZoomHeight );
						}
						System.Windows.Forms.Application.DoEvents();

						// A second print call follows with the page text "0", printing to file off
						// and no file name, while the configured printer is still selected. The
						// temporary file was already written by the first call.
						oRangeValue = "0";
						oPrintToFile = false;
						oFileName = System.Type.Missing;
						if(double.Parse(((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Version, PushbuttonPub.NFI) >= 10)
						{
							m_oWordDoc.PrintOut(ref bBackGround, ref bAppendToFile, ref oRange, ref oFileName, ref oFrom, ref oTo, ref oItem, ref oCopies, ref oRangeValue, ref oPageType, ref oPrintToFile, ref oCollate, ref oActivePrinterMacGX, ref oManualDuplexPrint, ref oPrintZoomColumn, ref oPrintZoomRow, ref oPaperZoomWidth, ref oPaperZoomHeight );
						}
						else
						{
							m_oWordDoc.PrintOut2000(ref bBackGround, ref bAppendToFile, ref oRange, ref oFileName, ref oFrom, ref oTo, ref oItem, ref oCopies, ref oRangeValue, ref oPageType, ref oPrintToFile, ref oCollate, ref oActivePrinterMacGX, ref oManualDuplexPrint, ref oPrintZoomColumn, ref oPrintZoomRow, ref oPaperZoomWidth, ref oPaperZoomHeight );
						}
						System.Windows.Forms.Application.DoEvents();

						//reset active printer
						objPrintSetupDlg = ((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Dialogs[Microsoft.Office.Interop.Word.WdWordDialog.wdDialogFilePrintSetup];
						objPrintSetupDlg.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, objPrintSetupDlg, new object[] { activePrinter });
						objPrintSetupDlg.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, objPrintSetupDlg, new object[] { true });
						objPrintSetupDlg.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, objPrintSetupDlg, null);

						int pRetStatus = 0;
						PushbuttonPub.log.Debug(null, "Adding Page...");
						// AddPage receives the temporary file and the number of pages in the
						// range. Any non-zero status counts as a failure and is logged with its
						// value.
						pRetStatus = pubDoc.AddPage(tempPsFileName, pRange.PageCount, pJobOptions, 0);

						if (pRetStatus != 0)
						{
							PushbuttonPub.log.Err(null, "FAILED TO ADD PS TO PUB DOC = " + pRetStatus, null);

							functionReturnValue = AddToPubDocResultEnu.pbAddPstoPubDocFailed;
							return functionReturnValue;
						}
					}
					catch (Exception ex)
					{
						PushbuttonPub.log.Err(null, null, ex);
						functionReturnValue = AddToPubDocResultEnu.pbRuntimeError;
						return functionReturnValue;
					}
				}
				catch (Exception ex)
				{
					PushbuttonPub.log.Err(null, null, ex);
					functionReturnValue = AddToPubDocResultEnu.pbRuntimeError;
					return functionReturnValue;
				}
			}
			finally
			{
				// Runs on every exit from the inner try, including early returns. If the native
				// defaults were initialized, they are restored, applied again with a fresh copy of
				// the job options, and then the saved page setup for the section is restored.
				if (useDefaults.IsInitiallized)
				{
					useDefaults.Restore();
					useDefaults.ApplyNativePageSetup( this, pSectionNum, pSilent, 0.0, pJobOptions.Copy() );
					useDefaults.RestoreSavedPageSetup( this, pSectionNum );
				}

				((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).DisplayAlerts = displayAlerts;
			}
		}
		finally
		{
			PushbuttonPub.log.End(((int)functionReturnValue).ToString() + " : " + functionReturnValue.ToString());
			PushbuttonPub.log.Log("", "");
		}
		// Reached only when no early return happened.
		return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
	}


	/// <summary>
	/// Collects table-of-contents entries into m_sectionBookmarks, then computes child counts. Only
	/// paragraphs whose style name starts with "TOC" and is longer than three characters are used.
	/// In each such paragraph, the first PAGEREF field with at least three space-separated parts
	/// supplies the uppercased bookmark name. An exception is logged and stops the pass, keeping
	/// the entries already made.
	/// </summary>
	private void TransferBookmarks(PubDoc pubDoc)
	{
		try
		{
			m_sectionBookmarks = new ArrayList();

			// While ShowHidden is true, hidden bookmarks are part of the collection, so
			// SetOffsetBookmark can match them. The previous value is restored after the scan.
			bool b = m_oWordDoc.Bookmarks.ShowHidden;
			m_oWordDoc.Bookmarks.ShowHidden = true;

			string pageText = null;
			foreach (Microsoft.Office.Interop.Word.TableOfContents oTOC in m_oWordDoc.TablesOfContents)
			{
				foreach (Microsoft.Office.Interop.Word.Paragraph oPara in oTOC.Range.Paragraphs)
				{
					Microsoft.Office.Interop.Word.Style oPStyle = (Microsoft.Office.Interop.Word.Style)oPara.Style;
					string pStyle = oPStyle.NameLocal;
					if (pStyle != null && pStyle.Length > 3 && pStyle.Substring(0, 3) == "TOC")
					{
						foreach (Microsoft.Office.Interop.Word.Field oField in oPara.Range.Fields)
						{
							if (oField.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldPageRef)
							{
								// For a code text of " PAGEREF name \h ", splitting on single
								// spaces gives "", "PAGEREF", "name" and so on, so index 2 is the
								// bookmark name. The break keeps only the first usable field of
								// each paragraph.
								string[] wfieldlist = oField.Code.Text.Split(' ');
								if (wfieldlist != null && wfieldlist.Length > 2)
								{
									pageText = wfieldlist[2].ToUpper();
									SetOffsetBookmark(pageText, pStyle, oPara);
									break;
								}
							}
						}
					}
				}
			}

			m_oWordDoc.Bookmarks.ShowHidden = b;

			// Walks the entries from last to first to set ChildCount for shallower entries.
			// numMatchesOnPage counts repeats of the current indent, and a shallower entry gets
			// that count plus one. With indents 1, 2, 2, 1, the last entry gets 0, both 2s get 0
			// while one repeat is counted, and the first entry gets 2.
			int numMatchesOnPage = 0;
			int prevIndent = -1;
			for (int j = m_sectionBookmarks.Count - 1; j >= 0; j--)
			{
				BookmarkEntry bInfo = (BookmarkEntry)m_sectionBookmarks[j];
				if (prevIndent == -1)
				{
					bInfo.ChildCount = 0;
					prevIndent = bInfo.Indent;
				}
				else if (bInfo.Indent == prevIndent)
				{
					bInfo.ChildCount = 0;
					numMatchesOnPage++;
				}
				else if (bInfo.Indent < prevIndent)
				{
					bInfo.ChildCount = numMatchesOnPage + 1;
					prevIndent = bInfo.Indent;
					numMatchesOnPage = 0;
				}
				else if (bInfo.Indent > prevIndent)
				{
					bInfo.ChildCount = 0;
					prevIndent = bInfo.Indent;
					numMatchesOnPage = 0; 
				}
				// Reading a struct out of the ArrayList yields a copy, so the changed entry must
				// be stored back.
				m_sectionBookmarks[j] = bInfo;
			}
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("Mirilix.BbWordPlus.WordNativeDoc.TransferBookmarks()", null, ex);
		}
	}

	/// <summary>
	/// One table-of-contents entry. Indent is the TOC style level, ChildCount is set by the
	/// backward pass in TransferBookmarks, Page is the Word page of the target bookmark, and Text
	/// is the entry's paragraph text.
	/// </summary>
	private struct BookmarkEntry
	{
		public int Indent;
		public int ChildCount;
		public int Page;
		public string Text;

		public BookmarkEntry(int pIndent, int pCount, int pPage, string pText)
		{
			Indent = pIndent;
			ChildCount = pCount;
			Page = pPage;
			Text = pText;
		}
	}

	/// <summary>
	/// For every bookmark whose uppercased name equals pageText, records the page at the end of its
	/// range, the indent parsed from the style name ("TOC 2" gives 2), and the paragraph text. Line
	/// breaks are removed from the text and tabs become spaces. Empty text, or text starting with a
	/// form feed, is skipped. A style suffix that is not a number makes int.Parse throw, which ends
	/// the scan in TransferBookmarks' catch.
	/// </summary>
	private void SetOffsetBookmark(string pageText, string pStyle, Microsoft.Office.Interop.Word.Paragraph oPara)
	{
		if (pageText != null)
		{
			foreach (Microsoft.Office.Interop.Word.Bookmark oBookmark in m_oWordDoc.Bookmarks)
			{
				if (oBookmark.Name.ToUpper() == pageText)
				{
					int CurPage = Convert.ToInt32(oBookmark.Range.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber));
					int pindent = int.Parse(pStyle.Substring(3).Trim());
					string name = oPara.Range.Text.Replace("\r", "").Replace("\n", "").Replace("\t", " ");
					if (name.Length >= 1 && name[0] != '\f' )
					{
						BookmarkEntry newInfo = new BookmarkEntry(pindent, 0, CurPage, name);
						m_sectionBookmarks.Add(newInfo);
					}
				}
			}
		}
	}

	/// <summary>
	/// For each hyperlink, selects its range, reads the page and position from the selection, and
	/// works out a width and height. The box is converted into PubDoc coordinates and added either
	/// as an external link (Address) or as a jump to the page of the bookmark named by SubAddress.
	/// Links without an Address are skipped unless WhatToPlot is 1, and shape links are always
	/// skipped. Errors are logged and end the loop.
	/// </summary>
	private void TransferHyperlinks(PubDoc pubDoc)
	{
		try
		{
			PushbuttonPub.log.Begin("Mirilix.BbWordPlus.WordNativeDoc.TransferHyperlinks()");

			int hTop = 0, hLeft = 0;
			int hWidth = 0, hHeight = 0;
			int curPage = 0;

			Microsoft.Office.Interop.Word.Range wrange = null;

			Microsoft.Office.Interop.Word.Hyperlinks hyperlinkCol = m_oWordDoc.Hyperlinks;
			foreach (Microsoft.Office.Interop.Word.Hyperlink hyperLink in hyperlinkCol)
			{
				if (hyperLink.Address == null && (int)base.m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot") != 1)
					continue;
				if (hyperLink.Type == Microsoft.Office.Core.MsoHyperlinkType.msoHyperlinkShape)
					continue;

				wrange = hyperLink.Range;
				// Selecting the range moves the user's selection. Page and position are then read
				// from the application Selection, in points relative to the page.
				wrange.Select();

				curPage = Convert.ToInt32(((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber));
				hTop = Convert.ToInt32(((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdVerticalPositionRelativeToPage));
				hLeft = Convert.ToInt32(((Microsoft.Office.Interop.Word._Application)m_oWordDoc.Application).Selection.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage));

				switch (hyperLink.Type)
				{
					case Microsoft.Office.Core.MsoHyperlinkType.msoHyperlinkRange:
						{
							//drop the trailing '\r' before measuring the range
							wrange.End = wrange.End - 1;

							// After the last character is dropped, the range is collapsed to its
							// start. The width is the distance between that start and the
							// selection's horizontal position, kept positive by Math.Abs. The
							// height is taken as the font size in points.
							object oDirection = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseStart;
							wrange.Collapse(ref oDirection);

							int cLeft = Convert.ToInt32(wrange.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage));
							hWidth = Math.Abs(cLeft - hLeft);
							hHeight = Convert.ToInt32(wrange.Font.Size);

							break;
						}
					case Microsoft.Office.Core.MsoHyperlinkType.msoHyperlinkInlineShape:
						{
							// Word collections are 1-based, so this is the first inline shape in
							// the range; its size in points gives the box.
							Microsoft.Office.Interop.Word.InlineShape inlineShape = wrange.InlineShapes[1];
							hWidth = (int)inlineShape.Width;
							hHeight = (int)(inlineShape.Height);

							break;
						}
					case Microsoft.Office.Core.MsoHyperlinkType.msoHyperlinkShape:
						{
							Microsoft.Office.Interop.Word.Shape shape = hyperLink.Shape;
							object shapeName = shape.Name;
							Microsoft.Office.Interop.Word.ShapeRange shapeRange = m_oWordDoc.Shapes.Range(ref shapeName);

							hLeft += (int)shapeRange.Left;
							hTop += (int)shapeRange.Top;
							hWidth = (int)shape.Width;
							hHeight = (int)(shape.Height);

							break;
						}
				}
				// Word measures the top from the page's top edge; subtracting it from the page
				// height makes y count up from the bottom. For example, page height 792, top 100
				// and height 12 give hTop 692 and a bottom of 680, which become 9.61 and 9.44
				// inches.
				hTop = (int)(m_oWordDoc.PageSetup.PageHeight) - hTop;

				// Divided into inches because the translation multiplies by 72 again before
				// scaling.
				double dleft = hLeft / 72d;
				double dtop = hTop / 72d;
				double dright = (hLeft + hWidth) / 72d;
				double dbottom = (hTop - hHeight) / 72d;

				double wXfrm1 = 0, wYfrm1 = 0;
				double wXfrm2 = 0, wYfrm2 = 0;

				// The non-inverting translation is used because y was already flipped above; both
				// corners are scaled onto the configured paper.
				TranslateToRevuCoordinates(dleft, dtop, out wXfrm1, out wYfrm1);
				TranslateToRevuCoordinates(dright, dbottom, out wXfrm2, out wYfrm2);

				string hAdd = hyperLink.SubAddress;
				string hText = hyperLink.TextToDisplay;

				// Hidden bookmarks are made visible during the SubAddress search, and the previous
				// setting is restored after each link.
				bool bShowHidden = m_oWordDoc.Bookmarks.ShowHidden;
				m_oWordDoc.Bookmarks.ShowHidden = true;

				if (hyperLink.Address != null)
				{
					PushbuttonPub.log.Debug(null, "Transferring Hyperlink: " + hyperLink.Address);

					pubDoc.AddHyperLink(curPage, wXfrm1, wYfrm1, wXfrm2, wYfrm2, hyperLink.Address);
				}
				else if (hyperLink.SubAddress != null)
				{
					PushbuttonPub.log.Debug(null, "Found Intra-Document Link: " + hyperLink.SubAddress);

					// Names are compared after trimming and lowercasing. The first match gives the
					// target page from the end of its range and stops the search; a SubAddress
					// with no matching bookmark adds nothing.
					foreach (Microsoft.Office.Interop.Word.Bookmark cBookmark in m_oWordDoc.Bookmarks)
					{
						PushbuttonPub.log.Debug(null, "     Searching Bookmark: " + cBookmark.Name);

						string bmarkName = cBookmark.Name.ToLower().Trim();
						string linkName = hyperLink.SubAddress.ToLower().Trim();

						if (bmarkName == linkName)
						{
							int pagenumber = Convert.ToInt32(cBookmark.Range.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber));
							PushbuttonPub.log.Debug(null, "Transferring Intra-Document Link: " + pagenumber);

							pubDoc.AddHyperLink(curPage, wXfrm1, wYfrm1, wXfrm2, wYfrm2, pagenumber);

							break;
						}
					}
				}

				m_oWordDoc.Bookmarks.ShowHidden = bShowHidden;
			}
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err(null, null, ex);
		}
		finally
		{
			PushbuttonPub.log.End();
		}
	}

	/// <summary>
	/// Author, title and creator always go first. Custom properties are added only when
	/// TransferFileProperties is set; built-in properties always go through the same helper. An
	/// error is logged and skips the remaining steps.
	/// </summary>
	private void TransferFileProperties(PubDoc pubDoc)
	{
		try
		{
			TransferWordPageMetaData(pubDoc);

			if ((bool)base.Plugin.GlobalConversionSettings.GetBool("TransferFileProperties"))
				TransferCustomProperties(m_oWordDoc.CustomDocumentProperties, pubDoc);

			TransferCustomProperties(m_oWordDoc.BuiltInDocumentProperties, pubDoc);
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err("Mirilix.BbWordPlus.WordNativeDoc.TransferFileProperties()", null, ex);
		}
	}

	/// <summary>
	/// Walks an Office property collection by late binding, using Item indexes 1 to Count. Each
	/// Value is cast to string, so a non-text value throws and is skipped by the empty catch, as is
	/// any property that cannot be read. Only properties with a non-empty name and a non-empty
	/// value are added.
	/// </summary>
	private void TransferCustomProperties(object col, PubDoc pubDoc)
	{
		object prop;
		string propName, propValue;
		System.Type oType = col.GetType();

		int itemCount = (int)(oType.InvokeMember("Count", BindingFlags.GetProperty, null, col, null));
		for (int i = 0; i < itemCount; i++)
		{
			try
			{
				prop = oType.InvokeMember("Item", BindingFlags.GetProperty, null, col, new object[] { i + 1 });

				System.Type profType = prop.GetType();

				propValue = (string)(profType.InvokeMember("Value", BindingFlags.GetProperty, null, prop, null));
				propName = (string)(profType.InvokeMember("Name", BindingFlags.GetProperty, null, prop, null));

				if (propName != null)
				{
					if (propName != "" && propValue != null)
					{
						if (propValue != "")
						{
							string cname = propName;
							pubDoc.AddCustomInfo(cname, propValue);
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}
	}

	private void TransferWordPageMetaData(PubDoc pubDoc)
	{
		try
		{
			// Reads the author value by late binding on the built-in property collection. The Item
			// lookup appears twice in the expression: once to get the property's type and once as
			// the target of the Value call.
			string val = (string)(m_oWordDoc.BuiltInDocumentProperties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties, new object[] { Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyAuthor }).GetType().InvokeMember("Value", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties, new object[] { Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyAuthor }), null ));

			string title = (string)(m_oWordDoc.BuiltInDocumentProperties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties, new object[] { Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyTitle }).GetType().InvokeMember("Value", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties, new object[] { Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyTitle }), null ));

			// A missing or empty title falls back to the document's full path. Both document dates
			// are set to the current time.
			if( title == null || title.Length == 0 )
				title = FullName;

			pubDoc.SetDocInfo(title, val, DateTime.Now, DateTime.Now);

			pubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(m_oPlugin.ProductCode));
		}
		catch (Exception ex)
		{
			PushbuttonPub.log.Err(null, "Error Setting Properties!", ex);
		}
	}

	/// <summary>
	/// Runs Initialize again on the document already bound, reloading its page setup.
	/// </summary>
	public override bool Refresh()
	{
		return Initialize(m_oWordDoc);
	}
	public override bool ReleaseDoc()
	{
		return false;
	}
	/// <summary>
	/// Reads the built-in Pages property by late binding, turns its value into text and then into
	/// an int.
	/// </summary>
	public override int SheetCount
	{
		get
		{
			object builtInPr = m_oWordDoc.BuiltInDocumentProperties;
			System.Type docType = builtInPr.GetType();

			object pageCntl = docType.InvokeMember("Item", BindingFlags.GetProperty, null, builtInPr, new object[] { Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyPages});

			string valueString =
				pageCntl.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, pageCntl, new object[0]).ToString();

			int pageCount = Convert.ToInt32(valueString);

			return pageCount;
		}
	}
	/// <summary>
	/// Takes a point in inches measured down and right from the top-left margin corner. It returns
	/// points on the configured paper, with y counting up from the bottom.
	/// </summary>
	public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
	{
		return TranslateCoordinatesDetail(pXpos, pYpos, out pX, out pY, true);
	}

	private bool TranslateToRevuCoordinates(double pX, double pY, out double pXpos, out double pYpos)
	{
		return TranslateCoordinatesDetail(pX, pY, out pXpos, out pYpos, false);
	}

	/// <summary>
	/// Converts inches to points and, when invertPointYPos is set, moves the point from
	/// margin-relative to page-relative with y flipped. It then maps the point onto the paper
	/// stored in the page setup. The page size comes from the current section's PageSetup, or from
	/// the document's when m_CurrentSectionNum is negative. Always returns true.
	/// </summary>
	private bool TranslateCoordinatesDetail(double pX, double pY, out double pXpos, out double pYpos, bool invertPointYPos)
	{
		pX *= 72;
		pY *= 72;

		double orig_pageWidth, orig_pageHeight;

		WordPageSetup wPS = (WordPageSetup)base.PageSetup;
		Microsoft.Office.Interop.Word.PageSetup pageSetup = null;
		if( m_CurrentSectionNum < 0 )
			pageSetup = m_oWordDoc.PageSetup;
		else
			pageSetup = m_oWordDoc.Sections[m_CurrentSectionNum].PageSetup;

		orig_pageWidth = pageSetup.PageWidth;
		orig_pageHeight = pageSetup.PageHeight;

		Microsoft.Office.Interop.Word.WdOrientation origOrientation = pageSetup.Orientation;

		if (invertPointYPos)
		{
			double origMarginLeft = 0;
			double origMarginHeight = 0;
			// Word's own margins are used when UsePageSetup is 0 or standard margins are
			// requested; otherwise the paper margins stored in the setup apply. For example, 1
			// inch down with a 72-point top margin on a 792-point page gives y = 792 - 72 - 72 =
			// 648.
			if (wPS.GetInt("UsePageSetup") == 0 || wPS.GetBool("UseStandardMargins"))
			{
				origMarginLeft = pageSetup.LeftMargin;
				origMarginHeight = pageSetup.TopMargin;
			}
			else
			{
				origMarginLeft = wPS.GetDouble("PaperMarginLeft");
				origMarginHeight = wPS.GetDouble("PaperMarginTop");
			}

			pX = pX + origMarginLeft;
			pY = orig_pageHeight - origMarginHeight - pY;
		}

		double paperWidth = wPS.GetDouble("PaperWidth");
		double paperHeight = wPS.GetDouble("PaperHeight");
		int orient = wPS.GetInt("PageOrientation");

		// Orientation 1 swaps the stored paper width and height before scaling.
		if (orient == 1)
		{
			double temp = paperWidth;
			paperWidth = paperHeight;
			paperHeight = temp;
		}

		int paperScaleType = wPS.GetInt("PaperScaleType");
		// Scale type 0 fits the page onto the paper with the smaller of the two ratios and centres
		// it. For a 612×792 page on 792×612 paper, the ratios are 1.294 and 0.773, so 0.773 is
		// used. The page becomes 472.9×612, x shifts by 159.5, and a point at 72,72 lands near
		// 215.2, 55.6. Other scale types return the point unchanged.
		if (paperScaleType == 0)
		{
			double ratio;
			double ratio1 = paperWidth / orig_pageWidth;
			double ratio2 = paperHeight / orig_pageHeight;
			if (ratio1 > ratio2)
			{
				ratio = ratio2;
			}
			else
			{
				ratio = ratio1;
			}
			orig_pageWidth = orig_pageWidth * ratio;
			orig_pageHeight = orig_pageHeight * ratio;

			pXpos = pX * ratio + ((paperWidth - orig_pageWidth) / 2);
			pYpos = pY * ratio + ((paperHeight - orig_pageHeight) / 2);
		}
		else
		{
			pXpos = pX;
			pYpos = pY;
		}
		return true;
	}

	/// <summary>
	/// Always reports the normal state; assignments are ignored.
	/// </summary>
	public override PbWindowStateEnu WindowState
	{	
		get
		{
			return PbWindowStateEnu.pbNorm;
		}
		set
		{
		}
	}

	public Microsoft.Office.Interop.Word._Document GetWordDocument()
	{
		return m_oWordDoc;
	}

	/// <summary>
	/// "*Current*" yields the current page label. Null, empty text and the two "All Pages" names
	/// yield every page name from a newly built PageHandler. Any other text is returned as a single
	/// name without checking that it exists.
	/// </summary>
	public override ArrayList FilterSheets(string pSheetFilter)
	{
		ArrayList al = new ArrayList();
		switch (pSheetFilter)
		{
			case "*Current*":
				al.Add(CurrentSheetName);
				break;
			case null:
			case "":
			case "All Pages by Name":
			case "All Pages":
				PageHandler wPages = new PageHandler(this);
				wPages.BuildSections();
				string[] lst = wPages.GetPageNames();
				al.AddRange(lst);
				break;
			default:
				al.Add(pSheetFilter);
				break;
		}
		return al;
	}

	#endregion

	#region Obsolete Functions
	/// <summary>
	/// C# requires out parameters to be assigned, so these queries set them to zero and return
	/// false.
	/// </summary>
	public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
	{
		pXpos = 0;
		pYpos = 0;
		return false;
	}
	public override bool GetPoint(out double pXpos, out double pYpos, object pImage, object pHotSpot, bool pScaleBitmap, string sLayout)
	{
		pXpos = 0;
		pYpos = 0;
		return false;
	}
	public override bool GetRectangle( out double pX1, out double pY1, out double pX2, out double pY2, object pImage, object pHotSpot, bool pScaleBitmap, string sLayout)
	{
		pX1 = 0;
		pY1 = 0;
		pX2 = 0;
		pY2 = 0;
		return false;
	}
	public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout)
	{
		pX1 = 0;
		pY1 = 0;
		pX2 = 0;
		pY2 = 0;
		return false;
	}
	#endregion
}
