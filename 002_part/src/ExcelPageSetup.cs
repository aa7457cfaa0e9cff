/*
 * Maps between Excel's per-sheet PageSetup COM object and the keyed settings store inherited from
 * APageSetup. The values come from one of three sources: native (read from the sheet), custom
 * (per-document values kept in the workbook's native data under "PbPageSetup" keys), or a named
 * global setup. Initialize or ApplyPageSetup pick the source from the document's "WhichPageSetup"
 * entry unless a type was forced, load the printer media list, and fill the store. Update writes
 * the choice, and for custom the values, back into the document. SaveNativePageSetup pushes the
 * store into the sheet and the output printer, and ResetNativeSettings puts back the printer,
 * paper size and orientation that GetNativePageSetup captured.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Mirilix.SDK;

/// <summary>
/// "UsePageSetup" is kept as a string code: "0" means native and "2" means global.
/// LoadPageSetupType and SavePageSetupType treat any other value as custom, and ApplyPageSetup
/// writes "1" for custom.
/// </summary>
public class ExcelPageSetup : APageSetup
{
	/// <summary>
	/// Set to true by the two type-taking initializers and never cleared. After that, every later
	/// ApplyPageSetup on this instance keeps the forced m_epbPageSetupType instead of reading
	/// "WhichPageSetup" from the document.
	/// </summary>
	bool m_bUsePageSetupType = false;

	//
	// For export media list
	//
	ArrayList m_MediaArrayList;

	//
	// For save the Original application settings
	//
	Microsoft.Win32.RegistryKey m_RegistryKey;

	/// <summary>
	/// Captured from the sheet by GetNativePageSetup before anything is changed, and written back
	/// by ResetNativeSettings. Reset should therefore follow GetNativePageSetup for the same sheet;
	/// otherwise these fields still hold their initial values.
	/// </summary>
	XlPaperSize m_OriginalPaperSize;
	XlPageOrientation m_OriginalOrientation;
	/// <summary>
	/// Excel's ActivePrinter string at capture time. SaveNativePageSetup replaces the active
	/// printer, and ResetNativeSettings sets it back from this value.
	/// </summary>
	string m_OriginalNativePrinterSetting;

	public ExcelPageSetup()
	{
	}

	/***********************************/

	//
	// Help for test object
	//
	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}


	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Accepts only the three sheet kinds that expose PageSetup: worksheet, chart and dialog sheet.
	/// Anything else, including null, is logged and yields null.
	/// </summary>
	public static Microsoft.Office.Interop.Excel.PageSetup GetPageSetup(object pObj)
	{
		if (pObj is Microsoft.Office.Interop.Excel.Worksheet)
		{
			return ((Microsoft.Office.Interop.Excel.Worksheet)pObj).PageSetup;
		}
		else if (pObj is Microsoft.Office.Interop.Excel.Chart)
		{
			return ((Microsoft.Office.Interop.Excel.Chart)pObj).PageSetup;
		}
		else if (pObj is Microsoft.Office.Interop.Excel.DialogSheet)
		{
			return ((Microsoft.Office.Interop.Excel.DialogSheet)pObj).PageSetup;
		}
		else
		{
			PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.GetPageSetupFromSheet", "Refusing to get page setup from non-sheet object", null);
			return null;
		}
	}

	/// <summary>
	/// Reads the size from the store rather than from Excel. PaperWidth and PaperHeight are in
	/// points, and PageOrientation is cast straight to XlPageOrientation (1 portrait, 2 landscape,
	/// as GetNativePageSetup stores it).
	/// </summary>
	public bool TryGetPageSize(ExcelDocument pNative, out double pWidth, out double pHeight, out XlPageOrientation pOrientation)
	{
		try
		{
			int nOrientation = this.GetInt("PageOrientation");
			pWidth = this.GetDouble("PaperWidth");
			pHeight = this.GetDouble("PaperHeight");

			// With PlotSizeType 1, the named printer medium replaces the stored size. Its
			// dimensions are scaled by 72, the same inch-to-point factor Get_PageSize uses. For
			// example, a medium of 8.5 by 11 gives 612 by 792.
			int type = this.GetInt("PlotSizeType");
			if (type == 1)
			{
				// Needs m_MediaArrayList, which ApplyPageSetup fills; a null list throws here and
				// lands in the catch. The loop does not break, so if several media share the name,
				// the last one wins.
				foreach (Mirilix.SDK.Media media in m_MediaArrayList)
				{
					if (media.MediaName == this.GetString("MediaName"))
					{
						pWidth = media.Width * 72;
						pHeight = media.Height * 72;
					}
				}
			}

			pOrientation = (XlPageOrientation)nOrientation;

			return true;
		}
		catch (System.Exception exc)
		{
			// On any failure the out values fall back to US Letter landscape (792 by 612 points)
			// and the method returns false. Callers still get usable numbers either way.
			pWidth = 792;
			pHeight = 612;
			pOrientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape;

			PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.GetPageSize()", null, exc);
			return false;
		}
	}

	//
	// Init data from Document base on preferenec
	//
	public override bool Initialize(ANativeDoc pNativeDoc)
	{
		try
		{
			// Uses whichever sheet is active in the workbook at call time, so the result depends
			// on the selection in Excel.
			object currnetSheet = ((ExcelDocument)pNativeDoc).GetWorkbook().ActiveSheet;
			string sheetName = ExcelDocument.GetSheetName(currnetSheet);

			m_bIsInitialed = ApplyPageSetup(pNativeDoc, sheetName);

			((ExcelDocument)pNativeDoc).ReleaseSheet(currnetSheet);
			currnetSheet = null;

			return m_bIsInitialed;
		}
		catch (System.Exception exc)
		{
			PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.Initialize()", null, exc);
			return false;
		}
	}
	//
	// init pagesetup from special sheet
	//
	public bool ApplyPageSetup(ANativeDoc pNativeDoc, string pSheetName)
	{
		try
		{
			// Set to true up front, but each branch of the switch below overwrites it with that
			// branch's outcome.
			m_bIsInitialed = true;

			// The global setups must be loaded before the switch, because the global branch checks
			// ContainsGlobalPageSetup and GetGlobalPageSetup against them.
			LoadGlobalPageSetups(pNativeDoc);

			//
			// only Initalize form saved plugin data when
			// user did't call Initialize(APageSetus.Type)
			//
			if (!m_bUsePageSetupType)
			{
				LoadPageSetupType((ExcelDocument)pNativeDoc);
			}

			// Refreshed on every apply. TryGetPageSize and SaveNativePageSetup iterate this list
			// when PlotSizeType is 1.
			m_MediaArrayList = PushbuttonPub.GetPrinterForms();
			Set("Medias", m_MediaArrayList);

			switch (m_epbPageSetupType)
			{
				case pbPageSetupTypeEnu.pbCustomPageSetup:
					m_bIsInitialed = GetCustomPageSetup((ExcelDocument)pNativeDoc);
					Set("UsePageSetup", "1");
					break;
				case pbPageSetupTypeEnu.pbGlobalPageSetup:
					// The selected name may come from the document (LoadPageSetupType) or from an
					// earlier Set. A null, empty or unknown name becomes "Global".
					string currentglobal = GetString("GlobalPageSetupSelected");

					// default to "Global" when missing or unknown
					if (currentglobal == null || currentglobal == "" || !ContainsGlobalPageSetup(currentglobal))
						currentglobal = "Global";

					m_bIsInitialed = GetGlobalPageSetup(currentglobal);
					if (m_bIsInitialed)
					{
						Set("GlobalPageSetupSelected", currentglobal);
						Set("UsePageSetup", "2");
					}
					else
					{	// use native page setup
						// If even the global setup fails, the sheet's own settings are used and
						// UsePageSetup becomes "0". m_epbPageSetupType stays global here; the next
						// Update re-derives it from UsePageSetup.
						m_bIsInitialed = GetNativePageSetup((ExcelDocument)pNativeDoc, pSheetName);
						Set("UsePageSetup", "0");
					}
					break;
				case pbPageSetupTypeEnu.pbNativePageSetup:
					m_bIsInitialed = GetNativePageSetup((ExcelDocument)pNativeDoc, pSheetName);
					Set("UsePageSetup", "0");
					break;
			}

			UpdateSettings();

			return m_bIsInitialed;
		}
		catch (System.Exception exc)
		{
			PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.Initialize()", null, exc);
			return false;
		}
	}

	/// <summary>
	/// Loads the global setups and applies the named one. The type and selection are recorded only
	/// on success; on failure the store holds whatever GetGlobalPageSetup left and the method
	/// returns false.
	/// </summary>
	public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
	{
		LoadGlobalPageSetups(pNativeDoc);
		if (GetGlobalPageSetup(pName))
		{
			m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			Set("UsePageSetup", "2");
			Set("GlobalPageSetupSelected", pName);
			UpdateSettings();
			return true;
		}
		return false;
	}

	//
	// init pagesetup base on preference from special setting
	// then you will never use default global page setting
	public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
	{
		m_epbPageSetupType = pPageSetupTypeEnu;

		//
		// Do not load external initialize type page setup
		//
		m_bUsePageSetupType = true;

		// The active sheet object fetched here is only used for its name.
		string sheetName = ExcelDocument.GetSheetName(((ExcelDocument)pNativeDoc).GetWorkbook().ActiveSheet);
		// Succeeds only if ApplyPageSetup succeeded and the stored type still equals the requested
		// one after applying.
		m_bIsInitialed = ApplyPageSetup(pNativeDoc, sheetName) && m_epbPageSetupType == pPageSetupTypeEnu;
		return m_bIsInitialed;
	}

	//
	// init pagesetup base on preference from special setting
	// then you will never use default global page setting
	public bool InitializeWithType(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu, string pSheetName)
	{
		// Same as the type-taking Initialize, but the caller names the sheet instead of taking the
		// active one.
		m_epbPageSetupType = pPageSetupTypeEnu;

		//
		// Do not load external initialize type page setup
		//
		m_bUsePageSetupType = true;

		m_bIsInitialed = ApplyPageSetup(pNativeDoc, pSheetName) && m_epbPageSetupType == pPageSetupTypeEnu;
		return m_bIsInitialed;
	}

	public override string NativePageSetupName
	{
		get
		{
			return "Native (Excel)";
		}
	}

	public override string GlobalXMLFileName
	{
		get { return "Excel.plugin.xml"; }
	}

	/// <summary>
	/// Undoes changes through the base class's RestoreSettings. This does not touch Excel;
	/// ResetNativeSettings handles the sheet and printer.
	/// </summary>
	public override void Restore()
	{
		RestoreSettings();
	}

	/// <summary>
	/// Restores the values captured by GetNativePageSetup on the named sheet. Any failure is
	/// logged, not thrown.
	/// </summary>
	internal void ResetNativeSettings(ExcelDocument pNativeDoc, string pSheetName)
	{
		try
		{
			Microsoft.Office.Interop.Excel.Workbook workbook = pNativeDoc.GetWorkbook();
			Microsoft.Office.Interop.Excel.PageSetup pageSetup = ExcelPageSetup.GetPageSetup(workbook.Sheets[pSheetName]);
			try
			{
				// The printer is restored first and in its own try, so a rejected printer string
				// does not stop the paper size and orientation from being written back.
				pageSetup.Application.ActivePrinter = m_OriginalNativePrinterSetting;
			}
			catch (System.Exception)
			{
			}
			pageSetup.PaperSize = m_OriginalPaperSize;
			pageSetup.Orientation = m_OriginalOrientation;
		}
		catch (System.Exception exc)
		{
			PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.ResetNativeSettings()", null, exc);
		}
	}

	/// <summary>
	/// Pushes the store into the named sheet's PageSetup, switches Excel's active printer, and sets
	/// the printer's page size. Unless pForExportOnly is set, it also writes the final size and
	/// orientation back to the store and jobOpts. pImpose and pWidth are not read. It returns 0 on
	/// both the success and the failure path.
	/// </summary>
	public int SaveNativePageSetup(ExcelDocument pNativeDoc, string pSheetName, bool pImpose, double pWidth, JobOpts jobOpts, bool pForExportOnly)
	{
		try
		{
			Mirilix.SDK.PushbuttonPub.log.Begin("PbExcel.ExcelPageSetup.SaveNativePageSetup()");
			ExcelPlugin plugin = (ExcelPlugin)(pNativeDoc.Plugin);
			Microsoft.Office.Interop.Excel.Application application = (Microsoft.Office.Interop.Excel.Application)(plugin.NativeApp);

			Microsoft.Office.Interop.Excel.Workbook workbook = pNativeDoc.GetWorkbook();

			// Excel's ActivePrinter needs a "<name> on NeXX:" port suffix. Ports Ne00 to Ne09 are
			// tried in turn, and the loop stops at the first one Excel accepts. If none is
			// accepted, the active printer stays unchanged.
			for (int iPrinter = 0; iPrinter < 10; iPrinter++)
			{
				string strPrinterID = "0" + iPrinter.ToString();
				try
				{
					workbook.Application.ActivePrinter = PushbuttonPub.GetPrinterName() + " on Ne" + strPrinterID + ":";
					break;
				}
				catch (Exception)
				{
				}
			}

			// Each group of settings below sits in its own try. A failure in margins or flags
			// still lets zoom and size run.
			Microsoft.Office.Interop.Excel.PageSetup pageSetup = ExcelPageSetup.GetPageSetup(workbook.Sheets[pSheetName]);

			//
			// Set margins
			//
			try
			{
				pageSetup.BottomMargin = this.GetDouble("PaperMarginBottom");
				pageSetup.TopMargin = this.GetDouble("PaperMarginTop");
				pageSetup.RightMargin = this.GetDouble("PaperMarginRight");
				pageSetup.LeftMargin = this.GetDouble("PaperMarginLeft");
				pageSetup.FooterMargin = this.GetDouble("PaperMarginFooter");
				pageSetup.HeaderMargin = this.GetDouble("PaperMarginHeader");
				// BlackAndWhite comes from the DrawingColor key; GetNativePageSetup stores it the
				// other way round as "1" or "0".
				pageSetup.BlackAndWhite = this.GetBool("DrawingColor");
				pageSetup.Draft = this.GetBool("DraftQuality");
				pageSetup.PrintComments = (Microsoft.Office.Interop.Excel.XlPrintLocation)this.GetInt("PrintComments");
				// PrintErrors is skipped for read-only documents, matching the read in
				// GetNativePageSetup.
				if (!pNativeDoc.IsReadOnly())
				{
					pageSetup.PrintErrors = (Microsoft.Office.Interop.Excel.XlPrintErrors)this.GetInt("PrintCellErrors");
				}
				pageSetup.PrintGridlines = this.GetBool("PrintGridlines");
			}
			catch (System.Exception exc)
			{
				Mirilix.SDK.PushbuttonPub.log.Err(null, "Error Modifying Excel PageSetup Object", exc);
			}

			//
			// Apply zoom
			//
			try
			{
				// Zoom and the fit-to-pages counts are set through late-bound InvokeMember with
				// the integer from the store.
				Type type = pageSetup.GetType();
				if (this.GetBool("UseZoom"))
				{
					type.InvokeMember("Zoom", System.Reflection.BindingFlags.SetProperty, null, pageSetup, new object[] { this.GetInt("Zoom") });
				}
				else
				{
					// In Excel, fit-to-pages takes effect only when Zoom is False, so Zoom is
					// cleared before FitToPagesWide and FitToPagesTall are set.
					pageSetup.Zoom = false;
					type.InvokeMember("FitToPagesWide", System.Reflection.BindingFlags.SetProperty, null, pageSetup, new object[] { this.GetInt("FitToPagesWide") });
					type.InvokeMember("FitToPagesTall", System.Reflection.BindingFlags.SetProperty, null, pageSetup, new object[] { this.GetInt("FitToPagesTall") });
				}
			}
			catch (System.Exception exc)
			{
				Mirilix.SDK.PushbuttonPub.log.Err(null, "Error Modifying Excel PageSetup Zoom", exc);
			}

			// Default is US Letter portrait in points. These values stay in place when the sheet
			// uses xlPaperUser, because Get_PageSize would give 0 by 0 for it.
			int orient = 1; //portrait
			double width = 612;
			double height = 792;

			if (pageSetup.PaperSize != XlPaperSize.xlPaperUser)
			{
				Get_PageSize(pageSetup.PaperSize, out width, out height);
			}

			// The orientation code follows the store's convention: 1 portrait, 2 landscape. Any
			// other Excel value keeps the default of 1.
			XlPageOrientation custOrientation = pageSetup.Orientation;
			switch (custOrientation)
			{
				case XlPageOrientation.xlPortrait:
					orient = 1;
					break;
				case XlPageOrientation.xlLandscape:
					orient = 2;
					break;
				default:
					break;
			}

			// With PlotSizeType 1, the chosen medium overrides the sheet. Its size, its ID cast to
			// XlPaperSize, and the stored PageOrientation are all applied to the sheet.
			int iPlotSizeType = this.GetInt("PlotSizeType");
			if (iPlotSizeType == 1)
			{
				orient = this.GetInt("PageOrientation");
				foreach (Mirilix.SDK.Media media in m_MediaArrayList)
				{
					if (media.MediaName == this.GetString("MediaName"))
					{
						width = media.Width * 72;
						height = media.Height * 72;
						try
						{
							// A medium ID that Excel rejects is logged, but the medium's width and
							// height are still used for the output.
							pageSetup.PaperSize = (Microsoft.Office.Interop.Excel.XlPaperSize)media.ID;
						}
						catch (System.Exception exc)
						{
							Mirilix.SDK.PushbuttonPub.log.Err(null, "Error Setting PageSize", exc);
						}
						switch (orient)
						{
							case 1:
								pageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait;
								break;
							case 2:
								pageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape;
								break;
							default:
								break;
						}
						// Stops at the first medium with a matching name; TryGetPageSize instead
						// keeps the last match.
						break;
					}
				}
			}

			// Export-only calls leave the store and jobOpts untouched but still change the sheet
			// and the printer.
			if (!pForExportOnly)
			{
				this.Set("PageOrientation", orient);
				this.Set("PaperWidth", width);
				this.Set("PaperHeight", height);
			}

			// Converts to the code passed to jobOpts.Orient and SetPrinterPageSize: landscape (2)
			// becomes 3 and everything else becomes 0.
			int intPageOrientation = 0;

			//
			// Setting orientation_
			//
			if (orient == 2)
			{
				intPageOrientation = 3;
			}
			else
			{
				intPageOrientation = 0;
			}

			if (!pForExportOnly)
			{
				//
				// Set orientation_
				//
				jobOpts.Orient = intPageOrientation;

				jobOpts.Width = width;
				jobOpts.Height = height;
			}

			// The printer page size is always set here, including for export-only calls, with 1200
			// as the final argument.
			PushbuttonPub.SetPrinterPageSize(width, height, intPageOrientation, 1200);

			// Pumps pending window messages so Excel and the UI can process the changes before the
			// caller continues.
			System.Windows.Forms.Application.DoEvents();

			return 0;
		}
		catch (System.Exception exc)
		{
			Mirilix.SDK.PushbuttonPub.log.Err(null, null, exc);
			return 0;
		}
		finally
		{
			Mirilix.SDK.PushbuttonPub.log.End();
		}
	}


	public override void SetMedia(Media pMedia)
	{
	}


	public override string ToString()
	{
		return base.ToString();
	}

	/// <summary>
	/// Persists the current choice to the document. SavePageSetupType runs first so the switch
	/// follows the latest UsePageSetup value rather than the type in force at initialization.
	/// </summary>
	protected override bool Update(ANativeDoc pNativeDoc)
	{
		bool success = false;

		// First save the page setup type
		SavePageSetupType((ExcelDocument)pNativeDoc);

		switch (m_epbPageSetupType)
		{
			case pbPageSetupTypeEnu.pbCustomPageSetup:
				success = this.SaveNativePageSetup((ExcelDocument)pNativeDoc);
				break;
			case pbPageSetupTypeEnu.pbGlobalPageSetup:
				// For global, the current values are stored under m_sCurrentPageSetup before all
				// global setups are saved.
				SetGlobalPageSetup(m_sCurrentPageSetup);
				success = SaveGlobalPageSetups(pNativeDoc);
				break;
			case pbPageSetupTypeEnu.pbNativePageSetup:
				// Native needs no extra data, because the settings are re-read from the sheet on
				// the next apply.
				success = true;
				break;
		}
		UpdateSettings();
		return success;
	}

	//
	// handle local persistent specail
	// when use local or global type pagesetup this should
	// merge with global setting only other setting apply when choosed
	//
	private bool GetCustomPageSetup(ExcelDocument pDoc)
	{
		// Overlays values stored in the document onto the store, key by key. A key absent from the
		// document keeps whatever value the store already had, such as the one from the global
		// load in ApplyPageSetup.
		try
		{
			GetDataToPbPageSetup(pDoc, "PaperMarginBottom");
			GetDataToPbPageSetup(pDoc, "PaperMarginTop");
			GetDataToPbPageSetup(pDoc, "PaperMarginRight");
			GetDataToPbPageSetup(pDoc, "PaperMarginLeft");
			GetDataToPbPageSetup(pDoc, "PaperMarginHeader");
			GetDataToPbPageSetup(pDoc, "PaperMarginFooter");
			GetDataToPbPageSetup(pDoc, "UseStandardMargins");
			GetDataToPbPageSetup(pDoc, "UseZoom");
			GetDataToPbPageSetup(pDoc, "Zoom");
			GetDataToPbPageSetup(pDoc, "FitToPagesTall");
			GetDataToPbPageSetup(pDoc, "FitToPagesWide");
			GetDataToPbPageSetup(pDoc, "PageOrientation");
			GetDataToPbPageSetup(pDoc, "DrawingColor");
			GetDataToPbPageSetup(pDoc, "DraftQuality");
			GetDataToPbPageSetup(pDoc, "PrintCellErrors");
			GetDataToPbPageSetup(pDoc, "PrintComments");
			GetDataToPbPageSetup(pDoc, "PrintGridlines");
			GetDataToPbPageSetup(pDoc, "ChartSize");
			GetDataToPbPageSetup(pDoc, "PlotSizeType");
			GetDataToPbPageSetup(pDoc, "MediaName");
			GetDataToPbPageSetup(pDoc, "PaperWidth");
			GetDataToPbPageSetup(pDoc, "PaperHeight");
			return true;
		}
		catch (System.Exception exc)
		{
			Mirilix.SDK.PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.GetCustomPageSetup()", null, exc);
			return false;
		}
	}

	private void GetDataToPbPageSetup(ExcelDocument pDoc, string pDataName)
	{
		if (pDoc.GetNativeData("PbPageSetup" + pDataName) != null)
		{
			// Each key is stored as a one-element string array under "PbPageSetup" plus the key
			// name. Only element 0 is read.
			this.Set(pDataName, pDoc.GetNativeData("PbPageSetup" + pDataName)[0]);
		}
	}

	//
	// use to get page setup from document
	//
	public override bool GetGlobalPageSetup(string pName)
	{
		// Delegates to the base lookup. It returns false when the name is not found or cannot be
		// applied, and ApplyPageSetup relies on that to fall back to native.
		return base.GetGlobalPageSetup(pName);
	}

	/// <summary>
	/// Fills the store from per-user registry values, with hard-coded defaults for any value that
	/// is missing. The defaults are zero margins, 100% zoom, portrait, and Letter size in points
	/// (612 by 792).
	/// </summary>
	public override bool LoadDefaultGlobalPageSetup()
	{
		try
		{
			// CreateSubKey opens the key, or creates it if it does not exist, under
			// HKEY_CURRENT_USER.
			m_RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Excel");

			if (m_RegistryKey != null)
			{
				LoadData("PaperMarginBottom", "0.0");
				LoadData("PaperMarginTop", "0.0");
				LoadData("PaperMarginRight", "0.0");
				LoadData("PaperMarginLeft", "0.0");
				LoadData("PaperMarginHeader", "0.0");
				LoadData("PaperMarginFooter", "0.0");
				LoadData("UseStandardMargins", "0");
				LoadData("UseZoom", "1");
				LoadData("Zoom", "100");
				LoadData("FitToPagesTall", "1");
				LoadData("FitToPagesWide", "1");
				LoadData("PageOrientation", "1");
				LoadData("DrawingColor", "0");
				LoadData("DraftQuality", "0");
				LoadData("PrintCellErrors", "0");
				LoadData("PrintComments", "0");
				LoadData("PrintGridlines", "0");
				LoadData("ChartSize", "0");
				LoadData("PlotSizeType", "0");
				LoadData("MediaName", "Default");
				LoadData("PaperWidth", "612.0");
				LoadData("PaperHeight", "792.0");
				// The key is closed after the loads; LoadData and SaveDefaultGlobalPageSetupValue
				// both go through this field.
				m_RegistryKey.Close();
			}

			return true;
		}
		catch (System.Exception exc)
		{
			Mirilix.SDK.PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.GetGlobalPageSetup()", null, exc);
			return false;
		}
	}

	/// <summary>
	/// Builds a new list on each get. It holds the same 22 keys that GetCustomPageSetup reads and
	/// SaveNativePageSetup(ExcelDocument) writes.
	/// </summary>
	protected override System.Collections.ArrayList PersistantList
	{
		get
		{
			ArrayList arrylist = new ArrayList();

			arrylist.Add("PaperMarginBottom");
			arrylist.Add("PaperMarginTop");
			arrylist.Add("PaperMarginRight");
			arrylist.Add("PaperMarginLeft");
			arrylist.Add("PaperMarginHeader");
			arrylist.Add("PaperMarginFooter");
			arrylist.Add("UseStandardMargins");
			arrylist.Add("UseZoom");
			arrylist.Add("Zoom");
			arrylist.Add("FitToPagesTall");
			arrylist.Add("FitToPagesWide");
			arrylist.Add("PageOrientation");
			arrylist.Add("DrawingColor");
			arrylist.Add("DraftQuality");
			arrylist.Add("PrintCellErrors");
			arrylist.Add("PrintComments");
			arrylist.Add("PrintGridlines");
			arrylist.Add("ChartSize");
			arrylist.Add("PlotSizeType");
			arrylist.Add("MediaName");
			arrylist.Add("PaperWidth");
			arrylist.Add("PaperHeight");
			return arrylist;
		}
	}


	/// <summary>
	/// Copies the named sheet's PageSetup into the store and records the original paper size,
	/// orientation and printer for ResetNativeSettings. Any exception is logged and yields false.
	/// </summary>
	private bool GetNativePageSetup(ExcelDocument pNativeDoc, string pSheetName)
	{
		object obj = null;
		Microsoft.Office.Interop.Excel.PageSetup excelPageSetup = null;
		try
		{
			Microsoft.Office.Interop.Excel.Application application = (Microsoft.Office.Interop.Excel.Application)(pNativeDoc.Plugin.NativeApp);
			Microsoft.Office.Interop.Excel.Workbook workbook = pNativeDoc.GetWorkbook();
			// The sheet is looked up by name, so a name no longer in the workbook throws and ends
			// in the catch.
			obj = workbook.Sheets[pSheetName];
			excelPageSetup = ExcelPageSetup.GetPageSetup(obj);

			double width = 612;
			double height = 792;

			//
			//save orignal
			//
			this.m_OriginalPaperSize = excelPageSetup.PaperSize;
			// The printer is read through the PageSetup's Application, so it is Excel's global
			// active printer, not a per-sheet value.
			this.m_OriginalOrientation = excelPageSetup.Orientation;
			this.m_OriginalNativePrinterSetting = excelPageSetup.Application.ActivePrinter;

			// For xlPaperUser the Letter default of 612 by 792 is kept. For example, xlPaperA4
			// gives about 595.3 by 841.9 points.
			if (excelPageSetup.PaperSize != Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperUser)
			{
				Get_PageSize(excelPageSetup.PaperSize, out width, out height);
			}

			XlPageOrientation custOrientation = excelPageSetup.Orientation;
			switch (custOrientation)
			{
				case Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait:
					this.Set("PageOrientation", 1);
					break;
				case Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape:
					this.Set("PageOrientation", 2);
					break;
				default:
					break;
			}

			// save to pb page size
			this.Set("PaperWidth", width);
			this.Set("PaperHeight", height);
			this.Set("PaperMarginBottom", excelPageSetup.BottomMargin);
			this.Set("PaperMarginTop", excelPageSetup.TopMargin);
			this.Set("PaperMarginRight", excelPageSetup.RightMargin);
			this.Set("PaperMarginLeft", excelPageSetup.LeftMargin);
			this.Set("PaperMarginHeader", excelPageSetup.HeaderMargin);
			this.Set("PaperMarginFooter", excelPageSetup.FooterMargin);

			this.Set("UseStandardMargins", true);
			// Only worksheets have zoom and fit-to-pages here. Charts and dialog sheets get 100%
			// zoom on one page by one page.
			if (obj is Microsoft.Office.Interop.Excel.Worksheet)
			{
				// Excel returns False for Zoom when fit-to-pages is active. In that case UseZoom
				// is false and a placeholder zoom of 100 is stored.
				if (excelPageSetup.Zoom is bool)
				{
					this.Set("UseZoom", (bool)excelPageSetup.Zoom);
					this.Set("Zoom", 100);
				}
				else
				{
					// A numeric zoom is stored as is, and UseZoom is true when the zoom is
					// positive.
					this.Set("UseZoom", (int)excelPageSetup.Zoom > 0);
					this.Set("Zoom", excelPageSetup.Zoom);
				}

				this.Set("FitToPagesTall", excelPageSetup.FitToPagesTall);
				this.Set("FitToPagesWide", excelPageSetup.FitToPagesWide);
			}
			else
			{
				this.Set("UseZoom", true);
				this.Set("Zoom", 100);
				this.Set("FitToPagesTall", 1);
				this.Set("FitToPagesWide", 1);
			}
			// Stored as "1" or "0" so SaveNativePageSetup can read it back with GetBool into
			// BlackAndWhite.
			this.Set("DrawingColor", excelPageSetup.BlackAndWhite ? "1" : "0");
			this.Set("DraftQuality", excelPageSetup.Draft);
			// PrintErrors is read only when the document is not read-only, so a read-only document
			// keeps the store's previous PrintCellErrors.
			if (!pNativeDoc.IsReadOnly())
			{
				this.Set("PrintCellErrors", (int)excelPageSetup.PrintErrors);
			}
			this.Set("PrintComments", (int)excelPageSetup.PrintComments);
			this.Set("PrintGridlines", excelPageSetup.PrintGridlines);
			this.Set("ChartSize", (int)excelPageSetup.ChartSize);

			//
			// do not reset to one if documnet is load because user still can specail plot size type
			//
			this.Set("PlotSizeType", "0");

			// PlotSizeType is reset to "0" on every native read, so a native apply never keeps a
			// media override.
			return true;
		}
		catch (System.Exception exc)
		{
			Mirilix.SDK.PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.GetNativePageSetup()", null, exc);
			return false;
		}
		finally
		{
			pNativeDoc.ReleaseSheet(excelPageSetup);
			excelPageSetup = null;
		}
	}

	/// <summary>
	/// Converts an Excel paper size to portrait width and height in points. Inch-based sizes use 72
	/// points per inch, and metric sizes use 72/25.4, about 2.8346 points per mm.
	/// </summary>
	private static void Get_PageSize(XlPaperSize pSize, out double pWidth, out double pHeight)
	{
		int inches2Points = 72;
		double mm2Points = 2.83464567;
		switch (pSize)
		{
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaper10x14:
				pWidth = 10 * inches2Points;
				pHeight = 14 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaper11x17:
				pWidth = 11 * inches2Points;
				pHeight = 17 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA3:
				pWidth = 297 * mm2Points;
				pHeight = 420 * mm2Points;
				break;
			// A4 gives 210 by 297 mm, about 595.3 by 841.9 points; A4Small maps to the same size.
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA4:
				pWidth = 210 * mm2Points;
				pHeight = 297 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA4Small:
				pWidth = 210 * mm2Points;
				pHeight = 297 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA5:
				pWidth = 148 * mm2Points;
				pHeight = 210 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperB4:
				pWidth = 250 * mm2Points;
				pHeight = 354 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperB5:
				pWidth = 176 * mm2Points;
				pHeight = 250 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperCsheet:
				pWidth = 17 * inches2Points;
				pHeight = 22 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperDsheet:
				pWidth = 22 * inches2Points;
				pHeight = 34 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelope10:
				pWidth = 4.125 * inches2Points;
				pHeight = 9.5 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelope11:
				pWidth = 4.5 * inches2Points;
				pHeight = 10.375 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelope12:
				pWidth = 4.5 * inches2Points;
				pHeight = 11 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelope14:
				pWidth = 5 * inches2Points;
				pHeight = 11.5 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelope9:
				pWidth = 3.875 * inches2Points;
				pHeight = 8.875 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeB4:
				pWidth = 250 * mm2Points;
				pHeight = 353 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeB5:
				pWidth = 176 * mm2Points;
				pHeight = 250 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeB6:
				pWidth = 176 * mm2Points;
				pHeight = 125 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeC3:
				pWidth = 324 * mm2Points;
				pHeight = 458 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeC4:
				pWidth = 229 * mm2Points;
				pHeight = 324 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeC5:
				pWidth = 162 * mm2Points;
				pHeight = 229 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeC6:
				pWidth = 114 * mm2Points;
				pHeight = 162 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeC65:
				pWidth = 114 * mm2Points;
				pHeight = 229 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeDL:
				pWidth = 110 * mm2Points;
				pHeight = 220 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeItaly:
				pWidth = 110 * mm2Points;
				pHeight = 230 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopeMonarch:
				pWidth = 3.875 * inches2Points;
				pHeight = 7.5 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEnvelopePersonal:
				pWidth = 3.625 * inches2Points;
				pHeight = 6.5 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperEsheet:
				pWidth = 34 * inches2Points;
				pHeight = 44 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperExecutive:
				pWidth = 7.5 * inches2Points;
				pHeight = 10.5 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperFanfoldLegalGerman:
				pWidth = 8.5 * inches2Points;
				pHeight = 13 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperFanfoldStdGerman:
				pWidth = 8.5 * inches2Points;
				pHeight = 12 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperFanfoldUS:
				pWidth = 14.875 * inches2Points;
				pHeight = 11 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperFolio:
				pWidth = 8.5 * inches2Points;
				pHeight = 13 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperLedger:
				pWidth = 17 * inches2Points;
				pHeight = 11 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperLegal:
				pWidth = 8.5 * inches2Points;
				pHeight = 14 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperLetter:
				pWidth = 8.5 * inches2Points;
				pHeight = 11 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperLetterSmall:
				pWidth = 8.5 * inches2Points;
				pHeight = 11 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperNote:
				pWidth = 8.5 * inches2Points;
				pHeight = 11 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperQuarto:
				pWidth = 215 * mm2Points;
				pHeight = 275 * mm2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperStatement:
				pWidth = 5.5 * inches2Points;
				pHeight = 8.5 * inches2Points;
				break;
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperTabloid:
				pWidth = 11 * inches2Points;
				pHeight = 17 * inches2Points;
				break;
			// User-defined size gives 0 by 0. Both callers skip this case and keep their own
			// defaults instead.
			case Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperUser:
				pWidth = 0;
				pHeight = 0;
				break;
			// Any size not listed falls back to US Letter, 612 by 792 points.
			default:
				pHeight = 11 * inches2Points;
				pWidth = 8.5 * inches2Points;
				break;
		}
	}

	//
	// Read which page setup type the document uses
	//
	private void LoadPageSetupType(ExcelDocument pDoc)
	{
		// A null document means global. A document without "WhichPageSetup" goes to
		// InitWithDefault instead.
		if (pDoc != null)
		{
			// Element 0 is the UsePageSetup code. Element 1, if present, is the selected global
			// name, as written by SavePageSetupType.
			string[] pPageSetups = pDoc.GetNativeData("WhichPageSetup");
			if (pPageSetups != null)
			{
				string whichPageSetup = pPageSetups[0];
				this.Set("UsePageSetup", whichPageSetup);

				if (whichPageSetup == "0") // no adjust
				{
					m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
				}
				else if (whichPageSetup == "2") // global
				{
					m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
					string currentGlobal = "Global";
					// Older or shorter entries without a name default to "Global".
					if (pPageSetups.Length > 1)
					{
						currentGlobal = pPageSetups[1];
					}
					this.Set("GlobalPageSetupSelected", currentGlobal);
				}
				else // local
				{
					m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
				}
			}
			else
			{
				InitWithDefault();
			}
		}
		else
		{
			m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
		}
	}

	/// <summary>
	/// Stores one key as a one-element array under "PbPageSetup" plus its name, the layout
	/// GetDataToPbPageSetup reads back.
	/// </summary>
	private void SaveDataToPbPageSetup(ExcelDocument pDoc, string pDataName)
	{
		string[] data = new string[] { this.GetString(pDataName) };
		pDoc.SetNativeData("PbPageSetup" + pDataName, data);
	}

	/// <summary>
	/// Reads one registry value into the store. If reading or the string cast fails, the default is
	/// used instead. A null result leaves the store unchanged.
	/// </summary>
	private void LoadData(string pName, object pDefaultValue)
	{
		string valueString = null;

		try
		{
			valueString = (string)m_RegistryKey.GetValue(pName, pDefaultValue);
		}
		catch (System.Exception)
		{
			valueString = (string)pDefaultValue;
		}
		if (valueString != null)
		{
			this.Set(pName, valueString);
		}
	}

	//
	// Save which page setup type the document uses
	//
	private void SavePageSetupType(ExcelDocument pDoc)
	{
		// Re-derives m_epbPageSetupType from UsePageSetup with the same code mapping as
		// LoadPageSetupType. It then writes both the code and the selected global name into the
		// document.
		if (pDoc != null)
		{
			string[] pPageSetups = new string[2];

			string whichPageSetup = this.GetString("UsePageSetup");
			string currentGlobal = this.GetString("GlobalPageSetupSelected");

			if (whichPageSetup == "0") // no adjust
			{
				m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
			}
			else if (whichPageSetup == "2") // global
			{
				m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			}
			else // local
			{
				m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
			}

			// Both elements are always written, even when the type is not global, so
			// LoadPageSetupType finds the name on the next load.
			pPageSetups[0] = whichPageSetup;
			pPageSetups[1] = currentGlobal;

			pDoc.SetNativeData("WhichPageSetup", pPageSetups);
		}
	}

	//
	// Save the current page setting into the document
	//
	private bool SaveNativePageSetup(ExcelDocument pDoc)
	{
		// Marks the type as custom and writes all 22 persistent keys into the document. Any
		// failure is logged and returns false.
		try
		{
			m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
			SaveDataToPbPageSetup(pDoc, "PaperMarginBottom");
			SaveDataToPbPageSetup(pDoc, "PaperMarginTop");
			SaveDataToPbPageSetup(pDoc, "PaperMarginRight");
			SaveDataToPbPageSetup(pDoc, "PaperMarginLeft");
			SaveDataToPbPageSetup(pDoc, "PaperMarginHeader");
			SaveDataToPbPageSetup(pDoc, "PaperMarginFooter");
			SaveDataToPbPageSetup(pDoc, "UseStandardMargins");
			SaveDataToPbPageSetup(pDoc, "UseZoom");
			SaveDataToPbPageSetup(pDoc, "Zoom");
			SaveDataToPbPageSetup(pDoc, "FitToPagesTall");
			SaveDataToPbPageSetup(pDoc, "FitToPagesWide");
			SaveDataToPbPageSetup(pDoc, "DrawingColor");
			SaveDataToPbPageSetup(pDoc, "DraftQuality");
			SaveDataToPbPageSetup(pDoc, "PrintCellErrors");
			SaveDataToPbPageSetup(pDoc, "PrintComments");
			SaveDataToPbPageSetup(pDoc, "PrintGridlines");
			SaveDataToPbPageSetup(pDoc, "ChartSize");
			SaveDataToPbPageSetup(pDoc, "PlotSizeType");
			SaveDataToPbPageSetup(pDoc, "MediaName");
			SaveDataToPbPageSetup(pDoc, "PageOrientation");
			SaveDataToPbPageSetup(pDoc, "PaperWidth");
			SaveDataToPbPageSetup(pDoc, "PaperHeight");

			return true;
		}
		catch (System.Exception exc)
		{
			Mirilix.SDK.PushbuttonPub.log.Err("PbExcel.ExcelPageSetup.SaveCustomPageSetup()", null, exc);
			return false;
		}
	}

	/// <summary>
	/// Writes one store value to the registry key in m_RegistryKey. A null value is skipped, and a
	/// failed write is silently ignored.
	/// </summary>
	private void SaveDefaultGlobalPageSetupValue(string pName)
	{
		string Value = this.GetString(pName);
		if (Value != null)
		{
			try
			{
				m_RegistryKey.SetValue(pName, Value);
			}
			catch (System.Exception)
			{
			}
		}
	}

}
