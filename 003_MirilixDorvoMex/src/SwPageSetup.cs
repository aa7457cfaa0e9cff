/*
 * Loads page settings from one of three sources and writes them back: values stored in the
 * SolidWorks document, a named global setup, or the document's own SolidWorks page setup and user
 * preferences. The "UsePageSetup" value ("0" native, "2" global, anything else custom) and
 * m_epbPageSetupType are kept in step, and that choice is stored in the document under "PltSel".
 * GetNativePageSetup records the document's original page setup, SaveNativePageSetup pushes the
 * settings into SolidWorks before output, and ResetSolidWorksSettings puts the recorded values
 * back. GetPageSize turns a sheet or the chosen media into a width, height and orientation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Interop.sldworks;
using Mirilix.SDK;

namespace Mirilix.DorvoMex
{
	public class SwPageSetup : APageSetup
	{
		/// <summary>
		/// Setting keys. The same text appears as string literals throughout the class, in
		/// Set/GetString calls, registry value names, PersistantList and the "Plots" slots, so
		/// renaming one constant does not rename the literals.
		/// </summary>
		public const string PAPER_MARGIN_TOP = "PaperMarginTop";

		public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";

		public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";

		public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";

		public const string USE_STANDARD_MARGINS = "UseStandardMargins";

		public const string USE_SCALE_TO_FIT = "UseScaleToFit";

		public const string DRAWING_SCALE = "DrawingScale";

		public const string USE_PRINT_WINDOW = "UsePrintWindow";

		public const string PRINT_WINDOW_SCALE = "PrintWindowScale";

		public const string PAGE_ORIENTATION = "PageOrientation";

		public const string DRAWING_COLOR = "DrawingColor";

		public const string PLOT_SIZE_TYPE = "PlotSizeType";

		public const string MEDIA_NAME = "MediaName";

		public const string PAPER_WIDTH = "PaperWidth";

		public const string PAPER_HEIGHT = "PaperHeight";

		public const string THIN_WEIGHT = "ThinWeight";

		public const string NORMAL_WEIGHT = "NormalWeight";

		public const string THICK_WEIGHT = "ThickWeight";

		public const string THICK2_WEIGHT = "Thick2Weight";

		public const string THICK3_WEIGHT = "Thick3Weight";

		public const string THICK4_WEIGHT = "Thick4Weight";

		public const string THICK5_WEIGHT = "Thick5Weight";

		public const string THICK6_WEIGHT = "Thick6Weight";

		/// <summary>
		/// Key under which Initialize publishes the printer form list so other code reading the
		/// settings can offer media choices.
		/// </summary>
		public const string MEDIAS = "Medias";

		/// <summary>
		/// Printer forms from PushbuttonPub.GetPrinterForms, filled by Initialize; GetPageSize
		/// scans it as Media items when PlotSizeType is 1, so it must be loaded before that path
		/// runs.
		/// </summary>
		private ArrayList m_Medias;

		/// <summary>
		/// Opened by LoadDefaultGlobalPageSetup and used by the registry helpers; it is closed at
		/// the end of that method, so the helpers only work while it is open.
		/// </summary>
		private Microsoft.Win32.RegistryKey m_RegistryKey;

		/// <summary>
		/// Set by the two-argument Initialize so that the stored "PltSel" choice does not override
		/// the requested type; nothing in this class sets it back to false.
		/// </summary>
		private bool m_bTypePreset;

		/// <summary>
		/// The m_*Orig* fields hold the document's page setup as GetNativePageSetup found it, so
		/// ResetSolidWorksSettings can restore it. Until then they keep the constructor defaults.
		/// </summary>
		private bool m_bOrigUsePageSetupOnSheets;

		private string m_sOrigPrinter;

		private int m_iOrigOrientation;

		private int m_iOrigPaperSize;

		private int m_iOrigPaperLength;

		private int m_iOrigPaperWidth;

		/// <summary>
		/// Last value read from swDoc.Extension.UsePageSetup; 1 selects the application page setup
		/// object, any other value the document's own.
		/// </summary>
		private int m_iUsePageSetup;

		public SwPageSetup()
		{
			this.m_bTypePreset = false;
			this.m_RegistryKey = null;
			this.m_iUsePageSetup = 0;
			this.m_bOrigUsePageSetupOnSheets = false;
			this.m_iOrigOrientation = 2;
			this.m_iOrigPaperSize = 256;
			this.m_iOrigPaperWidth = 0;
			this.m_iOrigPaperLength = 0;
			this.m_sOrigPrinter = "";
			this.m_Medias = null;
		}

		public SizeF GetNativePageSize(SwNativeDoc pSwNativeDoc)
		{
			SizeF empty;
			double[] propValue;
			try
			{
				ISldWorks swApp = (ISldWorks)((SwPlugin)pSwNativeDoc.Plugin).NativeApp;
				ModelDoc2 swDoc = pSwNativeDoc.SwDoc;
				float width = 0f;
				float height = 0f;
				int docType = pSwNativeDoc.DocType;
				if (docType == 3)
				{
					// Elements 5 and 6 of the sheet properties array are the width and height; the
					// constant scales them, e.g. 0.2794 × 2834.6457 ≈ 792, the same as the
					// fallback width used for other document types.
					propValue = (double[])((ISheet)((IDrawingDoc)((DrawingDoc)swDoc)).GetCurrentSheet()).GetProperties();
					width = (float)(propValue[5] * 2834.6456879999996);
					height = (float)(propValue[6] * 2834.6456879999996);
				}
				else
				{
					// Non-drawing documents get a fixed 792 × 612 size. Unlike GetPageSize, no
					// swap to width ≤ height is done here.
					width = 792f;
					height = 612f;
				}
				empty = new SizeF(width, height);
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupGetNativePageSize()", null, exception);
				// On any failure the caller gets SizeF.Empty (0 × 0) rather than an exception, so
				// a zero size means the lookup failed.
				empty = SizeF.Empty;
			}
			return empty;
		}

		public override bool GetGlobalPageSetup(string pName)
		{
			return base.GetGlobalPageSetup(pName);
		}

		/// <summary>
		/// Loads global setups, resolves which source to use, then fills the settings from it and
		/// sets "UsePageSetup" to match ("1" custom, "2" global, "0" native). Returns false on
		/// failure or exception.
		/// </summary>
		public override bool Initialize(ANativeDoc pNativeDoc)
		{
			bool result;
			try
			{
				this.m_bIsInitialed = false;
				this.LoadGlobalPageSetups(pNativeDoc);
				if (!this.m_bTypePreset)
				{
					this.LoadPageSetupSelection((SwNativeDoc)pNativeDoc);
				}
				// The media list is refreshed on every call, before the source switch, so the
				// "Medias" setting is present even if loading the source fails.
				this.m_Medias = PushbuttonPub.GetPrinterForms();
				this.Set("Medias", this.m_Medias);
				switch (this.m_epbPageSetupType)
				{
					case pbPageSetupTypeEnu.pbCustomPageSetup:
					{
						this.m_bIsInitialed = this.GetCustomPageSetup((SwNativeDoc)pNativeDoc);
						this.Set("UsePageSetup", "1");
						break;
					}
					case pbPageSetupTypeEnu.pbGlobalPageSetup:
					{
						string globalName = this.GetString("GlobalPageSetupSelected");
						// An empty or unknown stored name falls back to the setup named "Global";
						// if that also fails to load, the native SolidWorks setup is used and
						// "UsePageSetup" becomes "0".
						if (globalName == null || globalName == "" || !this.ContainsGlobalPageSetup(globalName))
						{
							globalName = "Global";
						}
						this.m_bIsInitialed = this.GetGlobalPageSetup(globalName);
						if (!this.m_bIsInitialed)
						{
							this.m_bIsInitialed = this.GetNativePageSetup((SwNativeDoc)pNativeDoc);
							this.Set("UsePageSetup", "0");
							break;
						}
						else
						{
							this.Set("GlobalPageSetupSelected", globalName);
							this.Set("UsePageSetup", "2");
							break;
						}
					}
					case pbPageSetupTypeEnu.pbNativePageSetup:
					{
						this.m_bIsInitialed = this.GetNativePageSetup((SwNativeDoc)pNativeDoc);
						this.Set("UsePageSetup", "0");
						break;
					}
				}
				// Runs after the switch so it sees the values just loaded, whichever branch ran.
				this.UpdateSettings();
				result = this.m_bIsInitialed;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupInitialize()", null, exception);
				result = false;
			}
			return result;
		}

		public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
		{
			this.m_epbPageSetupType = pPageSetupTypeEnu;
			this.m_bTypePreset = true;
			// Initialize skips LoadPageSetupSelection because m_bTypePreset is now true, so the
			// requested type drives the switch.
			this.m_bIsInitialed = this.Initialize(pNativeDoc);
			// Succeeds only if initialization succeeded and m_epbPageSetupType still equals the
			// requested type afterwards.
			this.m_bIsInitialed = (!this.m_bIsInitialed ? false : this.m_epbPageSetupType == pPageSetupTypeEnu);
			return this.m_bIsInitialed;
		}

		/// <summary>
		/// Loads one named global setup without reading the document's stored choice. On failure it
		/// returns false and leaves the type and "UsePageSetup" unchanged.
		/// </summary>
		public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
		{
			this.LoadGlobalPageSetups(pNativeDoc);
			if (!this.GetGlobalPageSetup(pName))
			{
				return false;
			}
			this.m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			this.Set("UsePageSetup", "2");
			this.Set("GlobalPageSetupSelected", pName);
			this.UpdateSettings();
			return true;
		}

		/// <summary>
		/// Reads the per-user defaults from the registry, creating the key if it is missing.
		/// Returns true even when CreateSubKey gives null, and false only when an exception is
		/// thrown.
		/// </summary>
		public override bool LoadDefaultGlobalPageSetup()
		{
			bool result;
			try
			{
				this.m_RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks");
				if (this.m_RegistryKey != null)
				{
					this.LoadRegistryValue("PaperMarginTop", "0.0");
					this.LoadRegistryValue("PaperMarginBottom", "0.0");
					this.LoadRegistryValue("PaperMarginLeft", "0.0");
					this.LoadRegistryValue("PaperMarginRight", "0.0");
					this.LoadRegistryValue("UseStandardMargins", "0");
					this.LoadRegistryValue("UseScaleToFit", "1");
					this.LoadRegistryValue("DrawingScale", "100");
					this.LoadRegistryValue("UsePrintWindow", "1");
					this.LoadRegistryValue("PrintWindowScale", "1");
					this.LoadRegistryValue("PageOrientation", "2");
					this.LoadRegistryValue("DrawingColor", "0");
					this.LoadRegistryValue("PlotSizeType", "0");
					this.LoadRegistryValue("MediaName", "MediaName");
					this.LoadRegistryValue("PaperWidth", "PaperWidth");
					this.LoadRegistryValue("PaperHeight", "PaperHeight");
					this.LoadRegistryValue("ThinWeight", "0.00018");
					this.LoadRegistryValue("NormalWeight", "0.00025");
					this.LoadRegistryValue("ThickWeight", "0.00035");
					this.LoadRegistryValue("Thick2Weight", "0.0005");
					this.LoadRegistryValue("Thick3Weight", "0.0007");
					this.LoadRegistryValue("Thick4Weight", "0.001");
					this.LoadRegistryValue("Thick5Weight", "0.0014");
					this.LoadRegistryValue("Thick6Weight", "0.002");
					// The key is closed here, so later registry reads or writes through
					// m_RegistryKey are caught and ignored by the helpers.
					this.m_RegistryKey.Close();
				}
				result = true;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupGetGlobalPageSetup()", null, exception);
				result = false;
			}
			return result;
		}

		public override string NativePageSetupName
		{
			get
			{
				return "Native (SolidWorks)";
			}
		}

		public override string GlobalXMLFileName
		{
			get
			{
				return "SolidWorks.plugin.xml";
			}
		}

		/// <summary>
		/// Builds a new list on each access with the 23 keys that correspond to the "Plots" slots 1
		/// to 23 and to the registry values loaded above.
		/// </summary>
		protected override ArrayList PersistantList
		{
			get
			{
				ArrayList arrayLists = new ArrayList()
				{
					"PaperMarginTop",
					"PaperMarginBottom",
					"PaperMarginLeft",
					"PaperMarginRight",
					"UseStandardMargins",
					"UseScaleToFit",
					"DrawingScale",
					"UsePrintWindow",
					"PrintWindowScale",
					"PageOrientation",
					"DrawingColor",
					"PlotSizeType",
					"MediaName",
					"PaperWidth",
					"PaperHeight",
					"ThinWeight",
					"NormalWeight",
					"ThickWeight",
					"Thick2Weight",
					"Thick3Weight",
					"Thick4Weight",
					"Thick5Weight",
					"Thick6Weight"
				};
				return arrayLists;
			}
		}

		public override void Restore()
		{
			this.RestoreSettings();
		}

		public override void SetMedia(Media pMedia)
		{
		}

		/// <summary>
		/// Maps the stored "PltSel" data to a source. For example, ["2","Plant"] gives global
		/// "Plant", ["2"] gives global "Global", ["0"] gives native, and ["1"] or any other first
		/// value gives custom. A null document selects global.
		/// </summary>
		private void LoadPageSetupSelection(SwNativeDoc pSwNativeDoc)
		{
			if (pSwNativeDoc == null)
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
				return;
			}
			string[] nativeData = pSwNativeDoc.GetNativeData("PltSel");
			if (nativeData == null)
			{
				// A document with no stored choice is handed to InitWithDefault instead of being
				// mapped here.
				this.InitWithDefault();
				return;
			}
			string selection = nativeData[0];
			this.Set("UsePageSetup", selection);
			if (selection == "0")
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
				return;
			}
			if (selection != "2")
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
				return;
			}
			this.m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			string globalName = "Global";
			if ((int)nativeData.Length > 1)
			{
				globalName = nativeData[1];
			}
			this.Set("GlobalPageSetupSelected", globalName);
		}

		/// <summary>
		/// Does the reverse of LoadPageSetupSelection. It derives m_epbPageSetupType from the
		/// current "UsePageSetup" value and stores that value plus the global name as the
		/// two-element "PltSel" array. The global name may be null.
		/// </summary>
		private void SavePageSetupSelection(SwNativeDoc pSwNativeDoc)
		{
			if (pSwNativeDoc == null)
			{
				return;
			}
			string[] selectionData = new string[2];
			string selection = this.GetString("UsePageSetup");
			string globalName = this.GetString("GlobalPageSetupSelected");
			if (selection == "0")
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
			}
			else if (selection == "2")
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			}
			else
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
			}
			selectionData[0] = selection;
			selectionData[1] = globalName;
			pSwNativeDoc.SetNativeData("PltSel", selectionData);
		}

		protected override bool Update(ANativeDoc pNativeDoc)
		{
			bool result = false;
			// Must come first: it resets m_epbPageSetupType from "UsePageSetup", so the switch
			// below saves to the source the settings now name.
			this.SavePageSetupSelection((SwNativeDoc)pNativeDoc);
			switch (this.m_epbPageSetupType)
			{
				case pbPageSetupTypeEnu.pbCustomPageSetup:
				{
					result = this.SaveCustomPageSetup((SwNativeDoc)pNativeDoc);
					break;
				}
				case pbPageSetupTypeEnu.pbGlobalPageSetup:
				{
					// The current values are copied into the named global setup before all global
					// setups are saved.
					this.SetGlobalPageSetup(this.m_sCurrentPageSetup);
					result = this.SaveGlobalPageSetups(pNativeDoc);
					break;
				}
				case pbPageSetupTypeEnu.pbNativePageSetup:
				{
					// The native choice writes nothing here; SolidWorks itself is only changed by
					// SaveNativePageSetup.
					result = true;
					break;
				}
			}
			this.UpdateSettings();
			return result;
		}

		private bool GetCustomPageSetup(SwNativeDoc pSwNativeDoc)
		{
			bool result;
			try
			{
				string[] nativeData = pSwNativeDoc.GetNativeData("Plots");
				// Fewer than 24 slots (or none) is treated as no custom data, and the native
				// SolidWorks setup is read instead.
				if (nativeData == null || (int)nativeData.Length < 24)
				{
					result = this.GetNativePageSetup(pSwNativeDoc);
				}
				else
				{
					// Slot 0 is skipped; SaveCustomPageSetup writes it as an empty string, and
					// slots 1 to 23 follow the PersistantList order.
					this.Set("PaperMarginTop", nativeData[1]);
					this.Set("PaperMarginBottom", nativeData[2]);
					this.Set("PaperMarginLeft", nativeData[3]);
					this.Set("PaperMarginRight", nativeData[4]);
					this.Set("UseStandardMargins", nativeData[5]);
					this.Set("UseScaleToFit", nativeData[6]);
					this.Set("DrawingScale", nativeData[7]);
					this.Set("UsePrintWindow", nativeData[8]);
					this.Set("PrintWindowScale", nativeData[9]);
					this.Set("PageOrientation", nativeData[10]);
					this.Set("DrawingColor", nativeData[11]);
					this.Set("PlotSizeType", nativeData[12]);
					this.Set("MediaName", nativeData[13]);
					this.Set("PaperWidth", nativeData[14]);
					this.Set("PaperHeight", nativeData[15]);
					this.Set("ThinWeight", nativeData[16]);
					this.Set("NormalWeight", nativeData[17]);
					this.Set("ThickWeight", nativeData[18]);
					this.Set("Thick2Weight", nativeData[19]);
					this.Set("Thick3Weight", nativeData[20]);
					this.Set("Thick4Weight", nativeData[21]);
					this.Set("Thick5Weight", nativeData[22]);
					this.Set("Thick6Weight", nativeData[23]);
					result = true;
				}
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupGetCustomPageSetup()", null, exception);
				result = false;
			}
			return result;
		}

		private bool SaveCustomPageSetup(SwNativeDoc pSwNativeDoc)
		{
			bool result;
			try
			{
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
				// The 24-slot layout must match GetCustomPageSetup, which rejects shorter arrays
				// and reads slots 1 to 23 by position.
				string[] plotData = new string[24];
				plotData[0] = "";
				plotData[1] = this.GetString("PaperMarginTop");
				plotData[2] = this.GetString("PaperMarginBottom");
				plotData[3] = this.GetString("PaperMarginLeft");
				plotData[4] = this.GetString("PaperMarginRight");
				plotData[5] = this.GetString("UseStandardMargins");
				plotData[6] = this.GetString("UseScaleToFit");
				plotData[7] = this.GetString("DrawingScale");
				plotData[8] = this.GetString("UsePrintWindow");
				plotData[9] = this.GetString("PrintWindowScale");
				plotData[10] = this.GetString("PageOrientation");
				plotData[11] = this.GetString("DrawingColor");
				plotData[12] = this.GetString("PlotSizeType");
				plotData[13] = this.GetString("MediaName");
				plotData[14] = this.GetString("PaperWidth");
				plotData[15] = this.GetString("PaperHeight");
				plotData[16] = this.GetString("ThinWeight");
				plotData[17] = this.GetString("NormalWeight");
				plotData[18] = this.GetString("ThickWeight");
				plotData[19] = this.GetString("Thick2Weight");
				plotData[20] = this.GetString("Thick3Weight");
				plotData[21] = this.GetString("Thick4Weight");
				plotData[22] = this.GetString("Thick5Weight");
				plotData[23] = this.GetString("Thick6Weight");
				pSwNativeDoc.SetNativeData("Plots", plotData);
				result = true;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupSaveCustomPageSetup()", null, exception);
				result = false;
			}
			return result;
		}

		private bool GetNativePageSetup(SwNativeDoc pSwNativeDoc)
		{
			bool result;
			try
			{
				ISldWorks swApp = (ISldWorks)pSwNativeDoc.Plugin.NativeApp;
				ModelDoc2 swDoc = pSwNativeDoc.SwDoc;
				this.m_iUsePageSetup = swDoc.Extension.UsePageSetup;
				// The same selection rule is used in ResetSolidWorksSettings and
				// SaveNativePageSetup: UsePageSetup 1 means the application page setup, anything
				// else the document's own.
				PageSetup pageSetup = (this.m_iUsePageSetup != 1 ? (PageSetup)swDoc.PageSetup : swDoc.Extension.AppPageSetup);
				// The original values are recorded here before any change, for
				// ResetSolidWorksSettings to restore.
				this.m_bOrigUsePageSetupOnSheets = pageSetup.UsePageSetupOnSheets;
				this.m_sOrigPrinter = swDoc.printer;
				this.m_iOrigOrientation = pageSetup.Orientation;
				this.m_iOrigPaperSize = pageSetup.PrinterPaperSize;
				this.m_iOrigPaperLength = pageSetup.PrinterPaperLength;
				this.m_iOrigPaperWidth = pageSetup.PrinterPaperWidth;
				// Orientation follows the paper shape: a length of at most the width gives 2, a
				// longer length gives 1. For example, length 2159 and width 2794 gives 2.
				if (this.m_iOrigPaperLength <= this.m_iOrigPaperWidth)
				{
					this.Set("PageOrientation", 2);
				}
				else
				{
					this.Set("PageOrientation", 1);
				}
				this.Set("UseScaleToFit", pageSetup.ScaleToFit);
				this.Set("DrawingScale", pageSetup.Scale2);
				// The preference IDs read here (128, 44 to 57, 139) are the ones
				// SaveNativePageSetup writes back for the same keys.
				bool userPreferenceToggle = swApp.GetUserPreferenceToggle(128);
				this.Set("UseStandardMargins", userPreferenceToggle);
				// When the toggle is on, the four margins are stored as "0.0" instead of the
				// preference values.
				if (userPreferenceToggle)
				{
					this.Set("PaperMarginTop", "0.0");
					this.Set("PaperMarginBottom", "0.0");
					this.Set("PaperMarginLeft", "0.0");
					this.Set("PaperMarginRight", "0.0");
				}
				else
				{
					this.Set("PaperMarginTop", swApp.GetUserPreferenceDoubleValue(44));
					this.Set("PaperMarginBottom", swApp.GetUserPreferenceDoubleValue(45));
					this.Set("PaperMarginLeft", swApp.GetUserPreferenceDoubleValue(46));
					this.Set("PaperMarginRight", swApp.GetUserPreferenceDoubleValue(47));
				}
				this.Set("UsePrintWindow", swApp.GetUserPreferenceToggle(130));
				this.Set("PrintWindowScale", swApp.GetUserPreferenceDoubleValue(57));
				this.Set("DrawingColor", swApp.GetUserPreferenceIntegerValue(139));
				this.Set("ThinWeight", swApp.GetUserPreferenceDoubleValue(48));
				this.Set("NormalWeight", swApp.GetUserPreferenceDoubleValue(49));
				this.Set("ThickWeight", swApp.GetUserPreferenceDoubleValue(50));
				this.Set("Thick2Weight", swApp.GetUserPreferenceDoubleValue(51));
				this.Set("Thick3Weight", swApp.GetUserPreferenceDoubleValue(52));
				this.Set("Thick4Weight", swApp.GetUserPreferenceDoubleValue(53));
				this.Set("Thick5Weight", swApp.GetUserPreferenceDoubleValue(54));
				this.Set("Thick6Weight", swApp.GetUserPreferenceDoubleValue(55));
				// Native settings always use plot size type 0, so GetPageSize keeps the sheet
				// size.
				this.Set("PlotSizeType", "0");
				result = true;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupGetNativePageSetup()", null, exception);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Writes back the printer and the five page setup fields captured by GetNativePageSetup.
		/// The printer is set first, then UsePageSetup is re-read to pick the page setup object.
		/// </summary>
		public bool ResetSolidWorksSettings(SwNativeDoc pSwNativeDoc)
		{
			bool result;
			try
			{
				ModelDoc2 swDoc = pSwNativeDoc.SwDoc;
				swDoc.printer = this.m_sOrigPrinter;
				this.m_iUsePageSetup = swDoc.Extension.UsePageSetup;
				PageSetup pageSetup = (this.m_iUsePageSetup != 1 ? (PageSetup)swDoc.PageSetup : swDoc.Extension.AppPageSetup);
				pageSetup.UsePageSetupOnSheets = this.m_bOrigUsePageSetupOnSheets;
				pageSetup.Orientation = this.m_iOrigOrientation;
				pageSetup.PrinterPaperSize = this.m_iOrigPaperSize;
				pageSetup.PrinterPaperLength = this.m_iOrigPaperLength;
				pageSetup.PrinterPaperWidth = this.m_iOrigPaperWidth;
				result = true;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupResetSolidWorksSettings()", null, exception);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns null for a document whose type is not 3, or on any exception.
		/// </summary>
		public Sheet GetSheet(SwNativeDoc pSwNativeDoc, string pSheetName)
		{
			Sheet sheet;
			try
			{
				ModelDoc2 swDoc = pSwNativeDoc.SwDoc;
				if (pSwNativeDoc.DocType == 3)
				{
					DrawingDoc drawingDoc = (DrawingDoc)swDoc;
					// The name is assigned before GetCurrentSheet is called, so the result is the
					// sheet that is current after that assignment.
					pSwNativeDoc.CurrentSheetName = pSheetName;
					sheet = (Sheet)((IDrawingDoc)drawingDoc).GetCurrentSheet();
				}
				else
				{
					sheet = null;
				}
			}
			catch (Exception)
			{
				sheet = null;
			}
			return sheet;
		}

		/// <summary>
		/// Produces a width and height with width ≤ height, plus orientation: 1 if the sheet was
		/// already that way, 2 if it was swapped. For example, 792 × 612 becomes 612 × 792 with
		/// orientation 2. Non-native setups may then replace the result by plot size type.
		/// </summary>
		public bool GetPageSize(SwNativeDoc pSwNativeDoc, string pSheetName, out double pWidth, out double pHeight, out int pOrientation)
		{
			bool result;
			double[] properties;
			try
			{
				ISldWorks nativeApp = (ISldWorks)((SwPlugin)pSwNativeDoc.Plugin).NativeApp;
				ModelDoc2 swDoc = pSwNativeDoc.SwDoc;
				int docType = pSwNativeDoc.DocType;
				if (docType == 3)
				{
					DrawingDoc drawingDoc = (DrawingDoc)swDoc;
					pSwNativeDoc.CurrentSheetName = pSheetName;
					properties = (double[])((ISheet)((IDrawingDoc)drawingDoc).GetCurrentSheet()).GetProperties();
					pWidth = properties[5] * 2834.6456879999996;
					pHeight = properties[6] * 2834.6456879999996;
				}
				else
				{
					pWidth = 792;
					pHeight = 612;
				}
				if (pWidth <= pHeight)
				{
					pOrientation = 1;
				}
				else
				{
					double num = pHeight;
					pHeight = pWidth;
					pWidth = num;
					pOrientation = 2;
				}
				// The native choice always uses the sheet size; custom and global setups look at
				// PlotSizeType.
				if (this.m_epbPageSetupType != pbPageSetupTypeEnu.pbNativePageSetup)
				{
					int plotSizeType = this.GetInt("PlotSizeType");
					switch (plotSizeType)
					{
						case 0:
						{
							break;
						}
						// Takes the first media whose name equals "MediaName", scaled by 72, with
						// orientation from "PageOrientation". If no name matches, the sheet size
						// stays; a null m_Medias throws and goes to the catch below.
						case 1:
						{
							ArrayList arrayLists = this.m_Medias;
							IEnumerator enumerator = arrayLists.GetEnumerator();
							while (enumerator.MoveNext())
							{
								Media current = (Media)enumerator.Current;
								if (current.MediaName != this.GetString("MediaName"))
								{
									continue;
								}
								pWidth = current.Width * 72;
								pHeight = current.Height * 72;
								pOrientation = this.GetInt("PageOrientation");
								break;
							}
							break;
						}
						case 2:
						{
							// A free size from "PaperWidth"/"PaperHeight" scaled by 72, e.g. 8.5
							// gives 612, always with orientation 1 and no swap.
							pWidth = this.GetDouble("PaperWidth") * 72;
							pHeight = this.GetDouble("PaperHeight") * 72;
							pOrientation = 1;
							break;
						}
						default:
						{
							break;
						}
					}
				}
				result = true;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				// Failure still fills the outputs with 792 × 612 and orientation 2, so callers get
				// usable numbers along with false.
				pWidth = 792;
				pHeight = 612;
				pOrientation = 2;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupGetPageSize()", null, exception);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Pushes the settings into SolidWorks: preferences first, then a page size computed by
		/// GetPageSize, then the printer and page setup. Returns 0 in every case.
		/// </summary>
		public int SaveNativePageSetup(SwNativeDoc pSwNativeDoc, string pSheetName, bool pSilent, double version, JobOpts pJobOptions)
		{
			int num;
			try
			{
				double width = 0;
				double height = 0;
				int orientation = 0;
				SwPlugin plugin = (SwPlugin)pSwNativeDoc.Plugin;
				ISldWorks nativeApp = (ISldWorks)plugin.NativeApp;
				ModelDoc2 swDoc = pSwNativeDoc.SwDoc;
				try
				{
					// These are the same preference IDs GetNativePageSetup reads. Errors here are
					// ignored so that the page size and page setup steps still run.
					nativeApp.SetUserPreferenceToggle(128, this.GetBool("UseStandardMargins"));
					nativeApp.SetUserPreferenceDoubleValue(44, this.GetDouble("PaperMarginTop"));
					nativeApp.SetUserPreferenceDoubleValue(45, this.GetDouble("PaperMarginBottom"));
					nativeApp.SetUserPreferenceDoubleValue(46, this.GetDouble("PaperMarginLeft"));
					nativeApp.SetUserPreferenceDoubleValue(47, this.GetDouble("PaperMarginRight"));
					nativeApp.SetUserPreferenceToggle(130, this.GetBool("UsePrintWindow"));
					nativeApp.SetUserPreferenceDoubleValue(57, this.GetDouble("PrintWindowScale"));
					nativeApp.SetUserPreferenceIntegerValue(139, this.GetInt("DrawingColor"));
					nativeApp.SetUserPreferenceDoubleValue(48, this.GetDouble("ThinWeight"));
					nativeApp.SetUserPreferenceDoubleValue(49, this.GetDouble("NormalWeight"));
					nativeApp.SetUserPreferenceDoubleValue(50, this.GetDouble("ThickWeight"));
					nativeApp.SetUserPreferenceDoubleValue(51, this.GetDouble("Thick2Weight"));
					nativeApp.SetUserPreferenceDoubleValue(52, this.GetDouble("Thick3Weight"));
					nativeApp.SetUserPreferenceDoubleValue(53, this.GetDouble("Thick4Weight"));
					nativeApp.SetUserPreferenceDoubleValue(54, this.GetDouble("Thick5Weight"));
					nativeApp.SetUserPreferenceDoubleValue(55, this.GetDouble("Thick6Weight"));
				}
				catch (Exception)
				{
				}
				this.GetPageSize(pSwNativeDoc, pSheetName, out width, out height, out orientation);
				// Orientation 1 is passed to the job options as 0 and anything else as 3.
				int pJobOption = (orientation == 1 ? 0 : 3);
				pJobOptions.Orient = pJobOption;
				PushbuttonPub.SetPrinterPageSize(width, height, 0, 1200);
				string previousPrinter = swDoc.printer;
				string printerName = PushbuttonPub.GetPrinterName();
				swDoc.printer = printerName;
				this.m_iUsePageSetup = swDoc.Extension.UsePageSetup;
				PageSetup pageSetup = (this.m_iUsePageSetup != 1 ? (PageSetup)swDoc.PageSetup : swDoc.Extension.AppPageSetup);
				pageSetup.UsePageSetupOnSheets = false;
				// Type 3 documents take the scale-to-fit and scale settings; other documents take
				// the print-window ones.
				if (((IModelDoc2)swDoc).GetType() == 3)
				{
					pageSetup.ScaleToFit = this.GetBool("UseScaleToFit");
					pageSetup.Scale2 = this.GetDouble("DrawingScale");
				}
				else
				{
					pageSetup.ScaleToFit = this.GetBool("UsePrintWindow");
					pageSetup.Scale2 = this.GetDouble("PrintWindowScale");
				}
				pageSetup.Orientation = orientation;
				// 256 is the same paper size value the constructor uses as the original default;
				// the custom length and width follow.
				pageSetup.PrinterPaperSize = 256;
				// The scale factor is applied and the result truncated to int, e.g. a height of
				// 792 gives about 2794.
				pageSetup.PrinterPaperLength = (int)(height * 3.5277777777777777);
				pageSetup.PrinterPaperWidth = (int)(width * 3.5277777777777777);
				num = 0;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				PushbuttonPub.log.Err("DorvoMex.SwPageSetupSaveNativePageSetup()", null, exception);
				num = 0;
			}
			return num;
		}

		/// <summary>
		/// Writes a setting to the open registry key under its own name; null values are skipped
		/// and write errors are ignored.
		/// </summary>
		private void SaveRegistryValue(string pName)
		{
			string value = this.GetString(pName);
			if (value == null)
			{
				return;
			}
			try
			{
				this.m_RegistryKey.SetValue(pName, value);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A missing registry value yields pDefault. A stored value that is not a string makes the
		/// cast throw, and the default is used instead. A null result leaves the setting unchanged.
		/// </summary>
		private void LoadRegistryValue(string pName, object pDefault)
		{
			string value;
			try
			{
				value = (string)this.m_RegistryKey.GetValue(pName, pDefault);
			}
			catch (Exception)
			{
				value = (string)pDefault;
			}
			if (value == null)
			{
				return;
			}
			this.Set(pName, value);
		}
	}
}
