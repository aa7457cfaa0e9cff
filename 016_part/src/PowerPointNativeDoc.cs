using System;

using System.Text;
using System.Windows.Forms;

using Mirilix.SDK;
using Mirilix.Utilities;

using System.Reflection;

using System.Collections;
using System.IO;

using Mirilix.Utilities.GUI;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

using System.Web;
using System.Xml;


/// <summary>
/// Native document wrapper for a PowerPoint presentation.
/// </summary>
public class PowerPointNativeDoc : Mirilix.SDK.ANativeDoc
{
	private PowerPointPlugin m_oPluginPPT;
	private Microsoft.Office.Interop.PowerPoint.Presentation m_oPPTDoc;
	private bool m_bInitiallized;

#region Initialization
	public PowerPointNativeDoc(PowerPointPlugin pPlugin) : base(pPlugin)
	{
		m_oPluginPPT = pPlugin;
		m_bInitiallized = false;
	}
#endregion
#region Methods
#region PPT Specific Methods

	public Microsoft.Office.Interop.PowerPoint.Presentation GetPresentation()
	{
			return m_oPPTDoc;
	}
#endregion

	/// <summary>
	/// Closes the document.
	/// </summary>
	/// <param name="pSave">If set to <c>true</c> save the document.</param>
	/// <returns><c>true</c> if sucessful; <c>false</c> otherwise.</returns>
	public override bool CloseDoc(bool pSave)
	{
		m_oPPTDoc.Close();

		return false;
	}
	/// <summary>
	/// Gets the type of the current page.
	/// </summary>
	/// <value>The type of the current page.</value>
	public override string CurrentPageType
	{
		get
		{
			return null; 
		}
	}



	/// <summary>
	/// Gets or sets the current sheet name.
	/// </summary>
	/// <value>The current sheet name.</value>
	public override string CurrentSheetName
	{
		get
		{
			try
			{
				// The first selected slide is used. With no selection, slide 1 is used instead.
				Microsoft.Office.Interop.PowerPoint.SlideRange oSelectedSlides = m_oPluginPPT.App.ActiveWindow.Selection.SlideRange;

				Microsoft.Office.Interop.PowerPoint.Slide oSlide;
				if (oSelectedSlides.Count > 0)
					oSlide = (Microsoft.Office.Interop.PowerPoint.Slide)oSelectedSlides[1];
				else
					oSlide = (Microsoft.Office.Interop.PowerPoint.Slide)m_oPPTDoc.Slides[1];

				return "Slide " + oSlide.SlideIndex; ;
			}
			catch (Exception)
			{
				// If we can't determine the slide they selected, it's probably because they just opened the deck
				// and haven't even saved it yet.
				Microsoft.Office.Interop.PowerPoint.Slide oSlide = (Microsoft.Office.Interop.PowerPoint.Slide)m_oPPTDoc.Slides[1];
				return "Slide " + oSlide.SlideIndex; 
			}
		}
		set
		{
			try
			{
				foreach (Microsoft.Office.Interop.PowerPoint.Slide oSlide in m_oPPTDoc.Slides)
				{
					// The value must match "Slide n" exactly, with the same case and spacing.
					// Errors from selecting are ignored.
					if( "Slide " + oSlide.SlideIndex == value)
					{
						oSlide.Select();
					}
				}
			}
			catch (Exception)
			{

			}

		}
	}
	/// <summary>
	/// Executes the command.
	/// </summary>
	/// <param name="pCmd">The command to execute.</param>
	/// <param name="pArgs">The command arguments.</param>
	/// <returns><c>true</c> if successful; <c>false</c> otherwise.</returns>
	public override bool ExeCmd(string pCmd, string pArgs)
	{
		return false;
	}


	/// <summary>
	/// Apply a filter to the array of native sheets to determine what sheets to print
	/// </summary>
	/// <param name="pSheetFilter">The p sheet filter.</param>
	public override ArrayList FilterSheets(string pSheetFilter)
	{
		ArrayList oSheets = new ArrayList();
		// "*Current*" yields just the current slide, and null, empty or the two "All" names yield
		// every slide. Any other value is passed through as one sheet name without being parsed.
		switch(pSheetFilter)
		{
			case "*Current*":
				oSheets.Add(CurrentSheetName);
				break;
			case null:
			case "":
			case "All Slides by Name":
			case "All Slides":
				// Add all slides (by name)
				for (int i = 0; i < SheetCount; i++)
				{
					oSheets.Add(GetSheetName(i));
				}
				break;
			default:
				oSheets.Add(pSheetFilter);
				break;
		}
		return oSheets;
	}
	/// <summary>
	/// Gets the name of the document (the file path)
	/// </summary>
	/// <value>The name of the document.</value>
	public override string FullName
	{
		get
		{
			try
			{
				if( m_oPPTDoc != null )
					return m_oPPTDoc.FullName;
				else
					return null;
			}
			catch(Exception)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Gets the Doc object.
	/// </summary>
	/// <param name="pNativeApp">The p native app.</param>
	/// <param name="pDoc">The p doc.</param>
	public override bool GetDoc(ref object pNativeApp, ref object pDoc)
	{
		return false;
	}
	/// <summary>
	/// Gets the x, y color of a selected point.
	/// </summary>
	/// <param name="pXpos">The p xpos.</param>
	/// <param name="pYpos">The p ypos.</param>
	/// <param name="pImage">The p image.</param>
	/// <param name="pHotSpot">The p hot spot.</param>
	/// <param name="pScaleBitmap">if set to <c>true</c> [p scale bitmap].</param>
	/// <param name="sLayout">The s layout.</param>
	public override bool GetPoint(out double pXpos, out double pYpos, object pImage, object pHotSpot, bool pScaleBitmap, string sLayout)
	{
		pXpos = 0;
		pYpos = 0;
		return false;
	}
	/// <summary>
	/// Gets the x, y location of a data point selected by user input.
	/// </summary>
	/// <param name="pXpos">The p xpos.</param>
	/// <param name="pYpos">The p ypos.</param>
	/// <param name="sLayout">The s layout.</param>
	public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
	{
		pXpos = 0;
		pYpos = 0;
		return false;
	}
	/// <summary>
	/// Gets the selected rectangle.
	/// </summary>
	/// <param name="pX1">The p X1.</param>
	/// <param name="pY1">The p Y1.</param>
	/// <param name="pX2">The p X2.</param>
	/// <param name="pY2">The p Y2.</param>
	/// <param name="pImage">The p image.</param>
	/// <param name="pHotSpot">The p hot spot.</param>
	/// <param name="pScaleBitmap">if set to <c>true</c> [p scale bitmap].</param>
	/// <param name="sLayout">The s layout.</param>
	public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, object pImage, object pHotSpot, bool pScaleBitmap, string sLayout)
	{
		pX1 = 0;
		pY1 = 0;
		pX2 = 0;
		pY2 = 0;
		return false;
	}
	/// <summary>
	/// Gets the rectanlge the user selected.
	/// </summary>
	/// <param name="pX1">The p X1.</param>
	/// <param name="pY1">The p y1.</param>
	/// <param name="pX2">The p X2.</param>
	/// <param name="pY2">The p Y2.</param>
	/// <param name="sLayout">The s layout.</param>
	public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout)
	{
		pX1 = 0;
		pY1 = 0;
		pX2 = 0;
		pY2 = 0;
		return false;
	}
	/// <summary>
	/// Gets the name of the sheet (i.e. tab, slide in PPT, etc.)
	/// </summary>
	/// <param name="pSheetNum">The p sheet num.</param>
	public override string GetSheetName(int pSheetNum)
	{
		// Slides are 1...#, so add one
		return "Slide " + (pSheetNum + 1).ToString();
	}
	/// <summary>
	/// Called when the plugin is intially loaded
	/// </summary>
	/// <param name="pCadDoc">The p CAD doc.</param>
	public override bool Initialize(object pCadDoc)
	{
		bool bRtn = true;
		try
		{
			PushbuttonPub.log.Begin("Mirilix.BelnoTia.PPTNativeDocInitialize()");
			// The presentation is replaced only when a different object is passed, so
			// re-initializing with the same one keeps the reference.
			if (m_oPPTDoc != pCadDoc)
			{
				m_oPPTDoc = (Microsoft.Office.Interop.PowerPoint.Presentation)pCadDoc;
			}
			// Init Page Setup ------------------------------------------------
			if (m_oPageSetup == null)
			{
				m_oPageSetup = new PowerPointPageSetup();
			}

			// Init page setup
			m_oPageSetup.Initialize(this);

			// Setup flag for initial plugin load (tell the app we are ready)----
			m_bInitiallized = true;

		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err(null, null, pEx);
			bRtn = false;
		}
		finally
		{
			PushbuttonPub.log.End(bRtn.ToString());
		}
		return bRtn;
	}
	/// <summary>
	/// Gets a value indicating whether this instance is active.
	/// </summary>
	/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>

	public override bool IsActive
	{
		get
		{
			return false;
		}
	}
	/// <summary>
	/// Gets the name of this instance (window caption)
	/// </summary>
	/// <returns>The name of the native doc</returns>
	public override string Name
	{
		get
		{
			try
			{
				if( m_oPPTDoc != null )
					return m_oPPTDoc.Name;
				else
					return null;
			}
			catch(Exception )
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Opens the doc.
	/// </summary>
	/// <param name="pNativeApp">The p native app.</param>
	/// <param name="pFileName">Name of the p file.</param>
	/// <returns>
	/// 	<c>true</c> if successful; <c>false</c> otherwise.
	/// </returns>
	public override bool OpenDoc(ref object pNativeApp, string pFileName)
	{
		try
		{
			//If you open another instance MS PPT will create a new Windows Task in the taskbar
			//and won't minimize
			m_oPluginPPT.Visible = true;
			Microsoft.Office.Interop.PowerPoint.Application oPPTApp = (Microsoft.Office.Interop.PowerPoint.Application)pNativeApp;
			Microsoft.Office.Interop.PowerPoint.Presentation oPPTDoc = null;

			if( IsPowerPoint9() == true )
			{
				// The arguments are ReadOnly = true, Untitled = false and WithWindow = false. The
				// file is opened read-only and without a window.
				oPPTDoc = oPPTApp.Presentations.OpenOld(pFileName, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
			}
			else
			{
				oPPTDoc = oPPTApp.Presentations.Open(pFileName, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
			}
			
		if( oPPTDoc == null )
				return false;

			// Only the first open through this instance initializes and registers the document.
			// Later opens return true but leave m_oPPTDoc on the first presentation.
			if( m_bInitiallized == false)
			{
				Initialize(oPPTDoc);
				m_oPlugin.NativeDocList.Add(this);
				m_oPlugin.OnDocOpenStub(pFileName);
			}
			return true;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocOpenDoc()", null, pEx);
			return false;
		}
		finally
		{
			// Visibility is reset even when the open throws.
			m_oPluginPPT.Visible = false;
		}
	}

#region Plot
	/// <summary>
	/// Plots the layout to PubDoc using the default page setup.
	/// </summary>
	/// <param name="pPubDoc">The p pub doc.</param>
	/// <param name="pSheets">The p sheets.</param>
	/// <param name="pJobOptions">The p job options.</param>
	/// <param name="pSilent">if set to <c>true</c> [p silent].</param>
	/// <param name="pPlotByView">if set to <c>true</c> [p plot by view].</param>
	/// <param name="pXw">The p xw.</param>
	/// <param name="pOutFile">The p out file.</param>
	public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSilent, bool pPlotByView, System.Xml.XmlTextWriter pXw, string pOutFile)
	{
		return this.PlotLayoutCore(pPubDoc, pSheets, pJobOptions, pSilent, pPlotByView, pXw, pOutFile, null);
	}

	internal AddToPubDocResultEnu PlotLayoutCore(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSilent, bool pPlotByView, System.Xml.XmlTextWriter pXw, string pOutFile,IProgressCallback callback)
	{
		
		AddToPubDocResultEnu iRtn = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
		PowerPointPageSetup oCurrentPageSetup = null;

		try
		{
			PushbuttonPub.log.Begin("Mirilix.BelnoTia.PPTNativeDocPlotLayoutToPubDoc()");

			PowerPointPageSetup oPageSetup = (PowerPointPageSetup)m_oPageSetup;
			oCurrentPageSetup = new PowerPointPageSetup();



			if (!oCurrentPageSetup.Initialize(this, pbPageSetupTypeEnu.pbNativePageSetup))
			{
				// Could not initialize the current page setup
				return iRtn = AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
			}

			// The stored setup is used only when it is initialized and UsePageSetup is set.
			// Otherwise the live native setup just read from the presentation is used.
			if (!oPageSetup.IsInitiallized || !oPageSetup.GetBool("UsePageSetup"))
			{
				// This is the correct page setup to use since we are using the application page setup
				oPageSetup = oCurrentPageSetup;
			}

			// The chosen setup is pushed into the presentation before GetPageSize, so the size
			// reported matches what PrintOut will use.
			oPageSetup.SaveNativePageSetup(this, pJobOptions, false);
			pJobOptions.Save();

			// Get page info ------------------------------------------
			double dPageWIP = 0.0;
			double dPageHIP = 0.0;
			int iPageOrientation = 0;
			oPageSetup.GetPageSize(this, out dPageWIP, out dPageHIP, out iPageOrientation);

			// Turn off background printing
			m_oPPTDoc.PrintOptions.PrintInBackground = Microsoft.Office.Core.MsoTriState.msoFalse;

			ArrayList olSlideNames = new ArrayList(pSheets);
			ArrayList olSlideNums = new ArrayList();

			int iAddPageRtn = 0;
			int iPageNum = 0;

			int iPrintStart = 0;
			int iPrintEnd = 0;

			int iThisPageNum = 0;

			// Has hyperlink properties
			bool bTransferHyperlinks = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks");

			// Has bookmarks
			bool bTransferBookmarks = m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");

			foreach (Microsoft.Office.Interop.PowerPoint.Slide oSlide in m_oPPTDoc.Slides)
			{
				string sThisSlide = "Slide " + oSlide.SlideIndex;
				if (olSlideNames.Contains(sThisSlide))
				{
					iPageNum = oSlide.SlideIndex;  // Don't forget, we just want to print this page!
					olSlideNums.Add(iPageNum);
				}
			}

			// Run merging requires ascending order. Each slide is visited once, so the list holds
			// no duplicates.
			olSlideNums.Sort();

			if (callback != null)
			{
				callback.Increment(10d);
				if (callback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
			}


			// Both lists are rebuilt in the same order as olSlideNums. The loop below indexes
			// olSlideNums, olSlideNames and olSlideName with the same i, so all three must stay
			// parallel and equal in length.
			olSlideNames = new ArrayList();
			ArrayList olSlideName = new ArrayList();
			for (int i = 0; i < olSlideNums.Count; i++)
			{
				foreach (Microsoft.Office.Interop.PowerPoint.Slide oSlide in m_oPPTDoc.Slides)
				{
					if (oSlide.SlideIndex == (int)olSlideNums[i])
					{
						olSlideNames.Add(oSlide.Name);
						olSlideName.Add("Slide " + oSlide.SlideIndex);
						break;
					}
				}

			}

			string sTempPsFile = pPubDoc.GetTempPsFileName() + ".ps";
			if (olSlideNums.Count > 0)
			{
				iPrintStart = (int)olSlideNums[0];
				iPrintEnd = (int)olSlideNums[0];
				// Consecutive slide indexes are merged into one PrintOut and one AddPage. For
				// [2,3,4,7], slides 2..4 are printed as one 3-page file when 7 breaks the run. The
				// last run (7..7) is printed after the loop.
				for (int iCountSlides = 1; iCountSlides < olSlideNums.Count; iCountSlides++)
				{
					int iNewPageNum = (int)olSlideNums[iCountSlides];
					if (iNewPageNum == (iPrintEnd + 1))
					{
						iPrintEnd++;
					}
					else
					{
						// PowerPoint numbers slides from PageSetup.FirstSlideNumber, so the run is
						// shifted by FirstSlideNumber − 1 before PrintOut. With FirstSlideNumber 1
						// the shift is 0 and slides 3..5 print as 3..5. With FirstSlideNumber 0
						// the shift is −1 and they print as 2..4.
						iPageNum = m_oPPTDoc.PageSetup.FirstSlideNumber - 1; //if FirstSlideNumber = 0 iPageNum must equal -1 and not 0 except if first slide number = 1 and not 0
						iPrintStart += iPageNum;
						iPrintEnd += iPageNum;

						iThisPageNum = iPrintEnd - iPrintStart + 1;
						//*** Do the actual printing
						Application.DoEvents();
						m_oPPTDoc.PrintOut(iPrintStart, iPrintEnd, sTempPsFile, 1, Microsoft.Office.Core.MsoTriState.msoFalse);
						iAddPageRtn |= pPubDoc.AddPage(sTempPsFile, iThisPageNum, pJobOptions, 0);

						// Make a new ps file name for the next page/slide
						iPrintStart = iNewPageNum;
						iPrintEnd = iNewPageNum;
						sTempPsFile = pPubDoc.GetTempPsFileName() + ".ps";
					}
				}

				// This prints the final run left open by the loop. It uses the same
				// FirstSlideNumber shift as the mid-loop flush, and both places must stay in step.
				iPageNum = m_oPPTDoc.PageSetup.FirstSlideNumber -1;  //if FirstSlideNumber = 0 iPageNum must equal -1 and not 0 except if first slide number = 1 and not 0
				iPrintStart += iPageNum;
				iPrintEnd += iPageNum;
				iThisPageNum = iPrintEnd - iPrintStart + 1;

				Application.DoEvents();
				m_oPPTDoc.PrintOut(iPrintStart, iPrintEnd, sTempPsFile, 1, Microsoft.Office.Core.MsoTriState.msoFalse);
				iAddPageRtn |= pPubDoc.AddPage(sTempPsFile, iThisPageNum, pJobOptions, 0);


				// A failure while resetting the printer is swallowed so it cannot turn a completed
				// plot into an error.
				try
				{
					// Reset number of copies after printer left pdf writer
					m_oPPTDoc.PrintOut(0, 0, "", 0, Microsoft.Office.Core.MsoTriState.msoFalse);
				}
				catch
				{
				}

				if (callback != null)
				{
					callback.SetText("Done Plotting");
					if (callback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
				}

				// AddPage results are OR'd together, so any nonzero result from any run lands
				// here. In that case the XML info, links, bookmarks, XRefs and properties are all
				// skipped.
				if (iAddPageRtn != 0)
				{
					PushbuttonPub.log.Err(null, "AddPage Failed With: " + iAddPageRtn.ToString(), null);
				}
				else
				{
					// Hyperlinks and bookmarks are transferred only when OutputType is 0.
					bool bEditableOutput = oPageSetup.GetInt("OutputType") == 0 /*PDF*/;

					// PageOffset starts at 1 − count and goes up by one per slide. For 3 slides it
					// runs −2, −1, 0, and it is reset to 0 once the loop ends.
					int sPageOffset = -olSlideNames.Count + 1;
					pPubDoc.PageOffset = sPageOffset;

					int count = olSlideNames.Count;

					for (int i = 0; i < count; i++)
					{
						if ( pXw != null )
						{
							pXw.WriteStartElement("DrawingInfo");

							pXw.WriteStartElement("FileName");
							pXw.WriteString(HttpUtility.UrlEncode(Path.GetFileName(pOutFile)));
							pXw.WriteEndElement();	//FileName

							pXw.WriteStartElement("SheetName");
							pXw.WriteString(HttpUtility.UrlEncode("Slide " + (i + 1) ));
							pXw.WriteEndElement();	//SheetName


							pXw.WriteStartElement("SheetView");
							pXw.WriteString(HttpUtility.UrlEncode(""));
							
							pXw.WriteEndElement();	//SheetView

							pXw.WriteStartElement("Width");
							// The page size is converted from points to inches with one decimal
							// place. For example, 792 becomes 11.0.
							double doubleVal = (dPageWIP / 72.0);
							pXw.WriteString(doubleVal.ToString("0.0", PushbuttonPub.NFI));
							pXw.WriteEndElement();	//Width

							pXw.WriteStartElement("Height");
							doubleVal = (dPageHIP / 72.0);
							pXw.WriteString(doubleVal.ToString("0.0", PushbuttonPub.NFI));
							pXw.WriteEndElement();	//Height

							pXw.WriteEndElement();	//DrawingInfo
						}

						if (callback != null)
						{
							callback.Increment(20d);
							if (callback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
						}

						if (bEditableOutput)
						{
							// Transfer Hyperlinks if neccessary
							if (bTransferHyperlinks)
							{
								if (callback != null)
								{
									callback.SetText("Transferring Hyperlinks");
									if (callback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
								}
								// olSlideNums holds 1-based SlideIndex values, which index Slides
								// directly.
								this.TransferHyperlinks(pPubDoc, (int)olSlideNums[i], 0);
							}

							// Transfer Bookmarks (Create the jump to page link as well)if neccessary
							if (bTransferBookmarks)
							{
								if (callback != null)
								{
									callback.SetText("Transferring Bookmarks");
									if (callback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
								}
								this.TransferBookmarks(pPubDoc, (int)olSlideNums[i], 0);
							}

						}

						// Create the XRef (for GetXRef())
						m_oPlugin.OnAddPageStub(pPubDoc, (string)olSlideName[i], pSilent);

						// Increment the page offset
						pPubDoc.PageOffset++;
					}

					pPubDoc.PageOffset = 0;
					// For any other output type, annotations are cleared instead.
					if( bEditableOutput == false )
					{
						pPubDoc.ClearAnnotations();

						// Issue warning about annots?
						try
						{
							// The warning appears only when the registry value is empty and the
							// run is not silent. Answering No stores "0", so the warning is not
							// shown again.
							if (PptConversionSettings.RegRead("ShowAnnotationWarning", "") == "" &&
								pSilent == false)
							{
								if (((PowerPointPlugin)m_oPlugin).CallMsgBox("MSG_WARN_NOT_PROCESS_ANNOTATIONS") == DialogResult.No)
								{
									PptConversionSettings.RegWrite("ShowAnnotationWarning", "0");
								}
							}
						}
						catch (Exception)
						{
						}
					}

					this.TransferFileProperties(pPubDoc);
				}
			}

			return iRtn;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("", "", pEx);
			return iRtn = AddToPubDocResultEnu.pbRuntimeError;
		}
		finally
		{
			try
			{
				// This runs on success, failure and cancel alike. It puts back the native page
				// setup and printer that were captured at the start. A copy of the job options is
				// passed so this restore is not saved into them.
				if (oCurrentPageSetup != null && oCurrentPageSetup.IsInitiallized)
				{
					oCurrentPageSetup.Restore();
					oCurrentPageSetup.SaveNativePageSetup(this, pJobOptions.Copy() /*No Save*/, true);
					oCurrentPageSetup.RestorePrinter(this);
				}
			}
			catch (Exception pEx)
			{
				PushbuttonPub.log.Err("", "", pEx);
			}
			PushbuttonPub.log.End();
		}
	}
#endregion

	/// <summary>
	/// Transfer PPT slide bookmarks to the pdf being generated
	/// </summary>
	/// <param name="pPubDoc">The publish document.</param>
	/// <param name="pSlideNumber">The slide number.</param>
	/// <param name="iLayerCTM">The layer CTM.</param>
	private void TransferBookmarks(Mirilix.SDK.PubDoc pPubDoc, int pSlideNumber, int iLayerCTM)
	{
		try
		{
			Microsoft.Office.Interop.PowerPoint.Slide oSlide = (Microsoft.Office.Interop.PowerPoint.Slide)m_oPPTDoc.Slides[pSlideNumber];
			if (oSlide.Shapes != null && oSlide.Shapes.Title != null)
			{
				Microsoft.Office.Interop.PowerPoint.Shape oShape = oSlide.Shapes.Title;
				if (oShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
				{
					string sBookmarkName = oShape.TextFrame.TextRange.Text;
					// The bookmark text is the slide's title text. Slides without a title
					// placeholder, or with an empty title, get no bookmark.
					if (sBookmarkName != null && sBookmarkName != "")
					{
						pPubDoc.AddJumpToPageBookmark(sBookmarkName, 0, 0, 0, iLayerCTM);
					}
				}
			}
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocTransferBookmarks()", null, pEx);
		}
	}

	/// <summary>
	/// Transfer PPT slide hyperlinks to the pdf being generated
	/// </summary>
	/// <param name="pPubDoc">The publish document.</param>
	/// <param name="pSlideNumber">The slide number.</param>
	/// <param name="iLayerCTM">The layer CTM.</param>
	private void TransferHyperlinks(Mirilix.SDK.PubDoc pPubDoc, int pSlideNumber, int iLayerCTM)
	{
		try
		{
			Microsoft.Office.Interop.PowerPoint.Slide oSlide = (Microsoft.Office.Interop.PowerPoint.Slide)m_oPPTDoc.Slides[pSlideNumber];
			foreach (Microsoft.Office.Interop.PowerPoint.Hyperlink oLink in oSlide.Hyperlinks)
			{
				Microsoft.Office.Core.MsoHyperlinkType hlType = oLink.Type;
				// The hyperlink's Parent is an ActionSetting, and that setting's Parent is a Shape
				// or a TextRange depending on the link type. Other link types are ignored.
				Microsoft.Office.Interop.PowerPoint.ActionSetting oActSetting = (Microsoft.Office.Interop.PowerPoint.ActionSetting)oLink.Parent;
				switch (hlType)
				{
					case Microsoft.Office.Core.MsoHyperlinkType.msoHyperlinkShape:
						Microsoft.Office.Interop.PowerPoint.Shape oShape = (Microsoft.Office.Interop.PowerPoint.Shape)oActSetting.Parent;

						// Shape bounds are converted to inches with a bottom-left origin. With
						// SlideHeight 540, Top 100 and Height 50, y1 = 390/72 ≈ 5.42 and y2 =
						// 440/72 ≈ 6.11.
						double dX1 = (double)oShape.Left / 72.0;
						double dY1 = (double)(m_oPPTDoc.PageSetup.SlideHeight - (oShape.Top + oShape.Height)) / 72.0;
						double dX2 = (double)(oShape.Left + oShape.Width) / 72.0;
						double dY2 = (double)(m_oPPTDoc.PageSetup.SlideHeight - oShape.Top) / 72.0;

						double dHundX1;
						double dHundY1;
						double dHundX2;
						double dHundY2;
						TranslatePPTToMirilix(dX1, dY1, out dHundX1, out dHundY1);
						TranslatePPTToMirilix(dX2, dY2, out dHundX2, out dHundY2);

						// Create Link
						pPubDoc.AddHyperLink(iLayerCTM, dHundX1, dHundY1, dHundX2, dHundY2, oLink.Address);
						break;
					case Microsoft.Office.Core.MsoHyperlinkType.msoHyperlinkRange:
						Microsoft.Office.Interop.PowerPoint.TextRange oRange = (Microsoft.Office.Interop.PowerPoint.TextRange)oActSetting.Parent;

						double dNewX1 = (double)(oRange.BoundLeft) / 72.0;
						double dNewY1 = (double)(m_oPPTDoc.PageSetup.SlideHeight - (oRange.BoundTop + oRange.BoundHeight)) / 72.0;
						double dNewX2 = (double)(oRange.BoundLeft + oRange.BoundWidth) / 72.0;
						double dNewY2 = (double)(m_oPPTDoc.PageSetup.SlideHeight - oRange.BoundTop) / 72.0;

						double dNewHundX1;
						double dNewHundY1;
						double dNewHundX2;
						double dNewHundY2;
						TranslatePPTToMirilix(dNewX1, dNewY1, out dNewHundX1, out dNewHundY1);
						TranslatePPTToMirilix(dNewX2, dNewY2, out dNewHundX2, out dNewHundY2);

						// Create Link
						pPubDoc.AddHyperLink(iLayerCTM, dNewHundX1, dNewHundY1, dNewHundX2, dNewHundY2, oLink.Address);
						break;
				}

			}
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocTransferHyperlinks()", null, pEx);
		}
	}

	/// <summary>
	/// Transfer document file properties
	/// </summary>
	/// <param name="pPubDoc">The p pub doc.</param>
	private void TransferFileProperties(Mirilix.SDK.PubDoc pPubDoc)
	{
		try
		{
			//Transfer title, author and creator
			TransferProperties(pPubDoc);

			// Custom properties are transferred only when TransferFileProperties is set. Built-in
			// properties are always transferred, after title and author have been set.
			if (m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties"))
			{
				// Transfer Custom properties
				TransferCustomProperties(m_oPPTDoc.CustomDocumentProperties, pPubDoc);
			}
			// Transfer Built in Properties
			TransferCustomProperties(m_oPPTDoc.BuiltInDocumentProperties, pPubDoc);

		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocTransferFileProperties()", null, pEx);
		}
	}

	/// <summary>
	/// Transfers the custom properties.
	/// </summary>
	/// <param name="prop">The document properties object.</param>
	/// <param name="pPubDoc">The CTM doc.</param>
	private void TransferCustomProperties(object prop, Mirilix.SDK.PubDoc pPubDoc)
	{
		Type docPropertiesType = prop.GetType();
		int cCustomProperties = (int)docPropertiesType.InvokeMember(
			"Count",
			BindingFlags.GetProperty,
			null,
			prop,
			null);

		// The Office DocumentProperties collection is 1-based, hence iPropertyNum + 1. A property
		// whose Value is not a string fails the cast and is skipped by the per-item catch.
		for (int iPropertyNum = 0; iPropertyNum < cCustomProperties; iPropertyNum++)
		{
			try
			{
				object docProperty = docPropertiesType.InvokeMember(
					"Item",
					BindingFlags.GetProperty,
					null,
					prop,
					new object[] { iPropertyNum + 1 });

				Type docPropertyType = docProperty.GetType();

				string propVal = (string)docPropertyType.InvokeMember(
					"Value",
					BindingFlags.GetProperty,
					null,
					docProperty,
					null);

				string propName = (string)docPropertyType.InvokeMember(
					"Name",
					BindingFlags.GetProperty,
					null,
					docProperty,
					null);

				// Properties with an empty name or empty value are not transferred.
				if (propName != null && propName != "" && propVal != null && propVal != "")
					pPubDoc.AddCustomInfo(propName, propVal);

			}
			catch (Exception) { }
		}
	}

	/// <summary>
	/// Transfers the properties.
	/// </summary>
	/// <param name="pPubDoc">The p pub doc.</param>
	private void TransferProperties(Mirilix.SDK.PubDoc pPubDoc)
	{
		try
		{
			Type docPropertiesType = m_oPPTDoc.BuiltInDocumentProperties.GetType();
			//get the value returned
			object docPropertyAuthor = docPropertiesType.InvokeMember(
			"Item",
			BindingFlags.GetProperty,
			null,
			m_oPPTDoc.BuiltInDocumentProperties,
			new object[] { "Author" });

			Type docPropertyTypeAuthor = docPropertyAuthor.GetType();

			//need to get PPT Author property
			string author = (string)docPropertyTypeAuthor.InvokeMember(
				"Value",
				BindingFlags.GetProperty,
				null,
				docPropertyAuthor,
				null);

			//get the value returned
			object docPropertyTitle = docPropertiesType.InvokeMember(
			"Item",
			BindingFlags.GetProperty,
			null,
			m_oPPTDoc.BuiltInDocumentProperties,
			new object[] { "Title" });

			Type docPropertyTypeTitle = docPropertyTitle.GetType();

			//need to get PPT Title property
			string title = (string)docPropertyTypeTitle.InvokeMember(
				"Value",
				BindingFlags.GetProperty,
				null,
				docPropertyTitle,
				null);

			//if PPT title is NULL, then use the Filename
			if ((null == title) || (title.Length == 0))
			{
				title = this.FullName;
			}

			pPubDoc.SetDocInfo(title, author, DateTime.Now, DateTime.Now);

			pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(m_oPlugin.ProductCode));
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err(null, "Error Setting Properties!", pEx);
		}

	}
	/// <summary>
	/// Refreshes this instance.
	/// </summary>
	public override bool Refresh()
	{
		return false;
	}
	/// <summary>
	/// Releases the doc from memory.
	/// </summary>
	public override bool ReleaseDoc()
	{
		// Since the plugin object is cached by the application we don't want to release the m_oPPTDoc until the plugin is actually unloaded.
		return false;
	}
	/// <summary>
	/// Sets the native data as custo properties of the document.
	/// </summary>
	/// <param name="pKey">Identifier.</param>
	/// <param name="pData">The data.</param>
	public override bool SetNativeData(string pKey, string[] pData)
	{
		if (m_oPPTDoc != null)
		{
			//Build the string
			StringBuilder oStringBuilder = new StringBuilder();
			for (int i = 0; i < pData.Length; i++)
			{
				oStringBuilder.Append(pData[i]);
				if (i != pData.Length - 1)
				{
					// Items are joined with 'þ' and split on it again in GetNativeData. An item
					// that contains 'þ' comes back as several items. pData must not be null,
					// because nothing here catches that.
					oStringBuilder.Append('þ');
				}
			}
			m_oPPTDoc.Tags.Add("BSI" + pKey, oStringBuilder.ToString());
			return true;
		}
		else
		{
			return false;
		}
	}

	public override string[] GetNativeData(string pKey)
	{
		try
		{
			if (m_oPPTDoc != null)
			{
				// Tags are 1-based.
				for (int i = 1; i <= m_oPPTDoc.Tags.Count; i++)
				{
					string sKeyFound = m_oPPTDoc.Tags.Name(i);
					// Tag names are matched case-insensitively with the "BSI" prefix. An empty
					// value, which is what an empty pData array stores, is returned as null rather
					// than as an empty array.
					if( sKeyFound.ToLower() == ("BSI" + pKey).ToLower() )
					{
						string sValue = m_oPPTDoc.Tags.Value(i);

						if( sValue == "" )
						{
							return null;
						}

						string[] split = sValue.Split('þ');

						return split;

					}

				}

				return null;
			}
			else
			{
				return null;
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Gets the number of sheets.
	/// </summary>
	/// <returns>The number of sheets</returns>
	public override int SheetCount
	{
		get
		{
			try
			{
				// −1 distinguishes a missing or failing presentation from an empty one, which
				// returns 0.
				if (m_oPPTDoc != null)
					return m_oPPTDoc.Slides.Count;
				else
					return -1;
			}
			catch (Exception)
			{
				return -1;
			}
		}
	}

	/// <summary>
	/// Transform PPT to PDF coordinates  
	/// </summary>
	/// <param name="pXpos">PPT input x.</param>
	/// <param name="pYpos">PPT input y.</param>
	/// <param name="pX">Mirilix output x.</param>
	/// <param name="pY">Mirilix output y.</param>
	public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
	{
		return TranslatePPTToMirilix(pXpos, pYpos, out pX, out pY, true);
	}

	private bool TranslatePPTToMirilix(double xIn, double yIn, out double xOut, out double yOut)
	{
		return TranslatePPTToMirilix(xIn, yIn, out xOut, out yOut, false);
	}

	/// <summary>
	/// Inputs are in inches and outputs are in the units of GetPageSize. When PPT2Bb is set, y is
	/// flipped from a top origin to a bottom origin. The private overload skips the flip because
	/// its callers have already flipped.
	/// </summary>
	private bool TranslatePPTToMirilix(double xIn, double yIn, out double xOut, out double yOut, bool PPT2Bb)
	{
		// PPT is measured in points, so convert the inch input to points
		xIn = xIn * 72.0;
		yIn = yIn * 72.0;

		PowerPointPageSetup pageSetup = (PowerPointPageSetup)base.PageSetup;

		double wPPT = m_oPPTDoc.PageSetup.SlideWidth;
		double hPPT = m_oPPTDoc.PageSetup.SlideHeight;

		if (PPT2Bb)
		{
			yIn = hPPT - yIn;
		}

		// Only a FitToPage value of 1 enables fitting.
		bool fitToPage = pageSetup.GetInt("FitToPage") == 1 ? true : false;
		double xBb;
		double yBb;
		int rotBb;
		pageSetup.GetPageSize(this, out xBb, out yBb, out rotBb);

		//-------------------------------------------------------------
		//figure out scaling factors
		//-------------------------------------------------------------
		double eScaling;

		// Fit-to-page takes the smaller ratio and then centres the slide. For a 720x540 slide on a
		// 792x612 page, the ratios are 1.1 and 1.133, so the scale is 1.1. The scaled size is
		// 792x594, giving offsets 0 and 9, and (1in,1in) maps to (79.2, 88.2). Without fitting,
		// the scale is 1 and both offsets are 36.
		if (fitToPage)
		{
			double fitHorz = xBb / wPPT;
			double fitVert = yBb / hPPT;

			if (fitHorz > fitVert)
				eScaling = fitVert;
			else
				eScaling = fitHorz;
		}
		else
			eScaling = 1; /*don't scale*/

		//First get the native size, and factor in the scaling
		wPPT *= eScaling;
		hPPT *= eScaling;

		xOut = (xIn * eScaling) + ((xBb - wPPT) / 2);
		yOut = (yIn * eScaling) + ((yBb - hPPT) / 2);

		return true;
	}

	/// <summary>
	/// Gets or sets the state of the window.
	/// </summary>
	/// <value>The state of the window.</value>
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

#endregion

#region Private Methods
	internal bool IsPowerPoint9()
	{
		object oPPTApp = m_oPluginPPT.NativeApp;

		Type type = oPPTApp.GetType();

		// Only the exact string "9.0" selects OpenOld. Any other version string takes the Open
		// path.
		string sRtn = (string)type.InvokeMember("Version", BindingFlags.GetProperty, null, oPPTApp, null);

		//Offical version is 9.0 but MS DOCS says 9
		return ( sRtn == "9.0" );
	}


#endregion
}
