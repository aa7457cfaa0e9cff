/*
 * Translates between a PowerPoint presentation's print options and a named string settings store,
 * in one of three modes whose codes are "0" (native), "1" (custom) and "2" (global). Initialize
 * reads the mode and the selected global name from the document's "PltSel" data, then fills the
 * settings from the custom "Plots" array, from a global setup or from the presentation itself.
 * Update writes the mode back and persists the values that belong to that mode. Before printing,
 * SaveNativePageSetup pushes the settings into PrintOptions, using GetPageSize for the page
 * dimensions and switching the active printer. RestorePrinter later puts back the printer that
 * _LoadDocumentPageSetup captured.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing.Printing;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

using Mirilix.SDK;
using log = Mirilix.Utilities.Lager;

public class PowerPointPageSetup : APageSetup
{
    /// <summary>
    /// Set to true only by the two-argument Initialize; while it is false, Initialize takes the
    /// mode from the document's stored "PltSel" data instead of keeping the caller's mode.
    /// </summary>
    private bool m_bDocIsOpen;
    /// <summary>
    /// Filled only by Initialize; GetPageSize walks it when PlotSizeType is 1, so Initialize must
    /// run first.
    /// </summary>
    private ArrayList pageList = null;
    private RegistryKey appKeyDB;
    /// <summary>
    /// The printer that PowerPoint had active when _LoadDocumentPageSetup ran, restored by
    /// RestorePrinter; stays "" if that method never ran.
    /// </summary>
    private string printerName = "";
    private Microsoft.Office.Core.MsoOrientation psSlideOrient;
    private Microsoft.Office.Core.MsoOrientation psNoteOrient;
    private float psSlideWidth;
    private float psSlideHeight;
    private PpSlideSizeType psSlideSize;

    public PowerPointPageSetup()
    {
        m_bDocIsOpen = false;

        appKeyDB = null;

        printerName = "";

        psSlideOrient = Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal;
        psNoteOrient = Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal;
        // 792 by 612 points is 11 by 8.5 inches at the 72 points per inch that GetPageSize uses;
        // the same pair is GetPageSize's fallback size.
        psSlideWidth = 792;
        psSlideHeight = 612;
        psSlideSize = PpSlideSizeType.ppSlideSizeOnScreen;
    }

    public override bool Initialize(ANativeDoc pNativeDoc)
    {
        try
        {

            // Cleared first so that an exception before any branch assigns it leaves the instance
            // reported as not initialized.
            m_bIsInitialed = false;

            // Global setups are loaded before the switch because the global branch calls
            // ContainsGlobalPageSetup and GetGlobalPageSetup on them.
            LoadGlobalPageSetups(pNativeDoc);

            // When the two-argument overload opened the document, the mode it passed is kept and
            // the stored selection is not read.
            if (!m_bDocIsOpen)
            {
                _LoadUsePageSetup((PowerPointNativeDoc)pNativeDoc);
            }

            pageList = PushbuttonPub.GetPrinterForms();
            Set("Medias", pageList);

            // Each branch also records its mode code: "1" for custom, "2" for global, and "0"
            // whenever values came from the presentation itself.
            switch (m_epbPageSetupType)
            {
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    m_bIsInitialed = _initializeNative((PowerPointNativeDoc)pNativeDoc);
                    Set("UsePageSetup", "1");
                    break;

                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    {
                        string global = GetString("GlobalPageSetupSelected");

                        // An empty or unknown selected name falls back to "Global"; for example, a
                        // stored name that was since deleted loads "Global" instead.
                        if ((global == null || global == "") || (!ContainsGlobalPageSetup(global)))
                        {
                            global = "Global";
                        }

                        m_bIsInitialed = GetGlobalPageSetup(global);
                        if (m_bIsInitialed)
                        {
                            Set("GlobalPageSetupSelected", global);
                            Set("UsePageSetup", "2");
                        }
                        else
                        {
                            // If the global setup cannot be loaded, the presentation's own options
                            // are used and the code becomes "0", while m_epbPageSetupType stays
                            // global.
                            m_bIsInitialed = _LoadDocumentPageSetup((PowerPointNativeDoc)pNativeDoc);
                            Set("UsePageSetup", "0");
                        }
                    }
                    break;

                case pbPageSetupTypeEnu.pbNativePageSetup:
                    m_bIsInitialed = _LoadDocumentPageSetup((PowerPointNativeDoc)pNativeDoc);
                    Set("UsePageSetup", "0");
                    break;
            }

            UpdateSettings();

            return m_bIsInitialed;
        }
        catch (Exception ex)
        {
            // Any exception, including a cast failure when pNativeDoc is not a
            // PowerPointNativeDoc, is logged and reported as false.
            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupInitialize()", null, ex);
            return false;
        }
    }

    /// <summary>
    /// Switches to the named global setup; if it cannot be loaded, nothing besides the reloaded
    /// global list changes and false is returned.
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

    public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType)
    {
        m_epbPageSetupType = pPageSetupType;

        m_bDocIsOpen = true;

        // Success needs both a successful Initialize and the mode still equal to the one
        // requested.
        m_bIsInitialed = Initialize(pNativeDoc) && (m_epbPageSetupType == pPageSetupType);

        return m_bIsInitialed;
    }

    public override String NativePageSetupName
    {
        get { return "Native (PowerPoint)"; }
    }

    public override String GlobalXMLFileName
    {
        get { return "PowerPoint.plugin.xml"; }
    }

    public override void Restore()
    {
        RestoreSettings();
    }

    public override void SetMedia(Media pMedia)
    {

    }

    protected override bool Update(ANativeDoc pNativeDoc)
    {
        bool ret = false;

        // Runs first because it re-derives m_epbPageSetupType from the current "UsePageSetup"
        // value, so the switch below follows the latest selection.
        _SaveUsePageSetup((PowerPointNativeDoc)pNativeDoc);

        switch (m_epbPageSetupType)
        {
            case pbPageSetupTypeEnu.pbCustomPageSetup:
                ret = _SavePPTPageSetup((PowerPointNativeDoc)pNativeDoc);
                break;

            // The current values are stored under m_sCurrentPageSetup before the whole global
            // collection is saved.
            case pbPageSetupTypeEnu.pbGlobalPageSetup:
                SetGlobalPageSetup(m_sCurrentPageSetup);
                ret = SaveGlobalPageSetups(pNativeDoc);
                break;

            // Native mode persists nothing beyond the "PltSel" selection written above.
            case pbPageSetupTypeEnu.pbNativePageSetup:
                ret = true;
                break;
        }

        UpdateSettings();

        return ret;
    }

    /// <summary>
    /// Reads "PltSel" as [mode code, global name]. For {"2","Office"} the mode becomes global with
    /// "Office" selected; {"2"} selects "Global"; any code other than "0" or "2", including "1",
    /// means custom.
    /// </summary>
    private void _LoadUsePageSetup(PowerPointNativeDoc bb)
    {
        if (bb != null)
        {
            string[] pageSetNames = bb.GetNativeData("PltSel");

            if (pageSetNames != null)
            {
                // An empty array throws here; Initialize catches it and returns false.
                string s = pageSetNames[0];

                Set("UsePageSetup", s);

                if (s == "0")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                }
                else if (s == "2")
                {
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                    string scaleType = "Global";

                    if (pageSetNames.Length > 1)
                        scaleType = pageSetNames[1];

                    Set("GlobalPageSetupSelected", scaleType);
                }
                else
                    m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
            }
            else
            {
                // A document with no stored selection takes the defaults from InitWithDefault.
                InitWithDefault();
            }
        }
        else
        {
            // Without a document the mode defaults to global.
            m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
        }
    }

    /// <summary>
    /// Writes the same two-slot layout that _LoadUsePageSetup reads, so the selection round-trips
    /// through the document.
    /// </summary>
    private void _SaveUsePageSetup(PowerPointNativeDoc bb)
    {
        if (bb != null)
        {
            string[] pageSetNames = new string[2];
            string usePageSetUp = GetString("UsePageSetup");
            string globalPageSetSelect = GetString("GlobalPageSetupSelected");

            // The mode code maps back to the enum with the same rule as loading: "0" is native,
            // "2" is global, anything else is custom.
            if (usePageSetUp == "0")
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
            }
            else if (usePageSetUp == "2")
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
            else
            {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
            }

            pageSetNames[0] = usePageSetUp;
            pageSetNames[1] = globalPageSetSelect;
            bb.SetNativeData("PltSel", pageSetNames);
        }
    }

    /// <summary>
    /// Loads custom values from the document's "Plots" array, whose slot order must match
    /// _SavePPTPageSetup; slot 0 is not read.
    /// </summary>
    private bool _initializeNative(PowerPointNativeDoc doc)
    {
        try
        {
            string[] psArray = doc.GetNativeData("Plots");
            // A missing array, or one with fewer than 12 slots, falls back to the presentation's
            // current print options.
            if (psArray != null && psArray.Length >= 12)
            {
                Set("DrawingColor", psArray[1]);
                Set("FitToPage", psArray[2]);
                Set("FrameSlides", psArray[3]);
                Set("IncludeComments", psArray[4]);
                Set("OutputType", psArray[5]);
                Set("HandoutOrder", psArray[6]);

                Set("PageOrientation", psArray[7]);
                Set("PlotSizeType", psArray[8]);
                Set("MediaName", psArray[9]);

                Set("PaperWidth", psArray[10]);
                Set("PaperHeight", psArray[11]);
            }
            else
            {
                return _LoadDocumentPageSetup(doc);
            }

            return true;
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupGetCustomPageSetup()", null, ex);
            return false;
        }
    }

    private bool _SavePPTPageSetup(PowerPointNativeDoc doc)
    {
        try
        {
            m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;

            // Slot n holds the same key that _initializeNative reads from slot n; slot 0 is
            // written empty.
            string[] psArray = new string[12];
            psArray[0] = "";
            psArray[1] = GetString("DrawingColor");
            psArray[2] = GetString("FitToPage");
            psArray[3] = GetString("FrameSlides");
            psArray[4] = GetString("IncludeComments");
            psArray[5] = GetString("OutputType");
            psArray[6] = GetString("HandoutOrder");
            psArray[7] = GetString("PageOrientation");
            psArray[8] = GetString("PlotSizeType");
            psArray[9] = GetString("MediaName");
            psArray[10] = GetString("PaperWidth");
            psArray[11] = GetString("PaperHeight");

            doc.SetNativeData("Plots", psArray);

            return true;
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupSaveCustomPageSetup()", null, ex);
            return false;
        }
    }

    /// <summary>
    /// The eleven keys handled here are the ones stored in "Plots" slots 1 to 11 and seeded from
    /// the registry by LoadDefaultGlobalPageSetup.
    /// </summary>
    protected override ArrayList PersistantList
    {
        get
        {
            ArrayList lst = new ArrayList();

            lst.Add("DrawingColor");
            lst.Add("FitToPage");
            lst.Add("FrameSlides");
            lst.Add("IncludeComments");
            lst.Add("OutputType");
            lst.Add("HandoutOrder");
            lst.Add("PageOrientation");
            lst.Add("PlotSizeType");
            lst.Add("MediaName");
            lst.Add("PaperWidth");
            lst.Add("PaperHeight");

            return lst;
        }
    }

    public override bool LoadDefaultGlobalPageSetup()
    {
        try
        {
            // CreateSubKey opens the key under the current user or creates it if absent, so a
            // first run seeds every value from the defaults below.
            appKeyDB = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Office\PowerPoint");

            if (appKeyDB != null)
            {
                // Each call keeps an existing registry value and falls back to the given default
                // only when the value is missing or unreadable.
                _setRegistryWithDefault("DrawingColor", "0");
                _setRegistryWithDefault("FitToPage", "1");
                _setRegistryWithDefault("FrameSlides", "0");
                _setRegistryWithDefault("IncludeComments", "0");
                _setRegistryWithDefault("OutputType", "0");
                _setRegistryWithDefault("HandoutOrder", "0");

                _setRegistryWithDefault("PageOrientation", "2");
                _setRegistryWithDefault("PlotSizeType", "0");
                _setRegistryWithDefault("MediaName", "MediaName");
                _setRegistryWithDefault("PaperWidth", "PaperWidth");
                _setRegistryWithDefault("PaperHeight", "PaperHeight");

                // The key is closed here, so _setRegistryWithDefault and _setRegistry depend on
                // appKeyDB only between the CreateSubKey call and this Close.
                appKeyDB.Close();
            }

            // Returns true even when the key could not be opened and no values were set.
            return true;
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupGetGlobalPageSetup()", null, ex);
        }

        return false;
    }

    public override bool GetGlobalPageSetup(string pName)
    {
        return base.GetGlobalPageSetup(pName);
    }

    /// <summary>
    /// Fills the settings from the presentation's own print options and captures its printer and
    /// slide geometry; keys it does not touch keep their earlier values.
    /// </summary>
    private bool _LoadDocumentPageSetup(PowerPointNativeDoc doc)
    {
        try
        {
            Presentation activePresentation = doc.GetPresentation();

            // Captured for RestorePrinter, because SaveNativePageSetup later replaces the active
            // printer.
            this.printerName = activePresentation.PrintOptions.ActivePrinter;

            psSlideOrient = activePresentation.PageSetup.SlideOrientation;
            psNoteOrient = activePresentation.PageSetup.NotesOrientation;
            psSlideWidth = activePresentation.PageSetup.SlideWidth;
            psSlideHeight = activePresentation.PageSetup.SlideHeight;
            psSlideSize = activePresentation.PageSetup.SlideSize;

            PpPrintColorType docColorType = activePresentation.PrintOptions.PrintColorType;
            // Color codes: 0 is color, 1 is black and white, 2 is pure black and white; any other
            // print color type leaves DrawingColor unchanged.
            switch (docColorType)
            {
                case PpPrintColorType.ppPrintColor:
                    Set("DrawingColor", "0");
                    break;
                case PpPrintColorType.ppPrintBlackAndWhite:
                    Set("DrawingColor", "1");
                    break;
                case PpPrintColorType.ppPrintPureBlackAndWhite:
                    Set("DrawingColor", "2");
                    break;
            }

            Microsoft.Office.Core.MsoTriState isFit = activePresentation.PrintOptions.FitToPage;
            // A mixed or unknown state counts as fit to page, while the same state for FrameSlides
            // below counts as not framed.
            switch (isFit)
            {
                case Office.MsoTriState.msoTrue:
                    Set("FitToPage", "1");
                    break;
                case Office.MsoTriState.msoFalse:
                    Set("FitToPage", "0");
                    break;
                default:
                    Set("FitToPage", "1");
                    break;
            }

            Microsoft.Office.Core.MsoTriState isFrame = activePresentation.PrintOptions.FrameSlides;
            switch (isFrame)
            {
                case Office.MsoTriState.msoTrue:
                    Set("FrameSlides", "1");
                    break;
                case Office.MsoTriState.msoFalse:
                    Set("FrameSlides", "0");
                    break;
                default:
                    Set("FrameSlides", "0");
                    break;
            }

            // PrintComments is not read for PowerPoint 9, and IncludeComments then keeps its prior
            // value.
            if (!doc.IsPowerPoint9())
            {
                Microsoft.Office.Core.MsoTriState isComments = activePresentation.PrintOptions.PrintComments;
                switch (isComments)
                {
                    case Office.MsoTriState.msoTrue:
                        Set("IncludeComments", "1");
                        break;
                    case Office.MsoTriState.msoFalse:
                        Set("IncludeComments", "0");
                        break;
                    default:
                        Set("IncludeComments", "0");
                        break;
                }
            }

            PpPrintOutputType docAlignment = activePresentation.PrintOptions.OutputType;
            // The codes do not follow the enum's order: 0 slides, 1 to 4 one- to four-slide
            // handouts, 5 six, 6 nine, 7 outline, 8 notes pages, 9 build slides.
            // SaveNativePageSetup uses the inverse table, so the two must change together.
            switch (docAlignment)
            {
                case PpPrintOutputType.ppPrintOutputSlides:
                    Set("OutputType", "0");
                    break;
                case PpPrintOutputType.ppPrintOutputTwoSlideHandouts:
                    Set("OutputType", "2");
                    break;
                case PpPrintOutputType.ppPrintOutputThreeSlideHandouts:
                    Set("OutputType", "3");
                    break;
                case PpPrintOutputType.ppPrintOutputSixSlideHandouts:
                    Set("OutputType", "5");
                    break;
                case PpPrintOutputType.ppPrintOutputNotesPages:
                    Set("OutputType", "8");
                    break;
                case PpPrintOutputType.ppPrintOutputOutline:
                    Set("OutputType", "7");
                    break;
                case PpPrintOutputType.ppPrintOutputBuildSlides:
                    Set("OutputType", "9");
                    break;
                case PpPrintOutputType.ppPrintOutputFourSlideHandouts:
                    Set("OutputType", "4");
                    break;
                case PpPrintOutputType.ppPrintOutputNineSlideHandouts:
                    Set("OutputType", "6");
                    break;
                case PpPrintOutputType.ppPrintOutputOneSlideHandouts:
                    Set("OutputType", "1");
                    break;
            }

            PpPrintHandoutOrder docHandoutOrder = activePresentation.PrintOptions.HandoutOrder;
            switch (docHandoutOrder)
            {
                case PpPrintHandoutOrder.ppPrintHandoutVerticalFirst:
                    Set("HandoutOrder", "1");
                    break;
                case PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst:
                    Set("HandoutOrder", "0");
                    break;
            }

            // Code 0 makes GetPageSize keep the slide's own size.
            Set("PlotSizeType", "0");

            return true;
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupGetNativePageSetup()", null, ex);
        }

        return false;
    }

    /// <summary>
    /// Always returns 0; failures are only logged. With pReadOnly true, only the print options are
    /// applied and the printer and page size are left alone.
    /// </summary>
    public int SaveNativePageSetup(PowerPointNativeDoc doc, JobOpts opt, bool pReadOnly)
    {
        try
        {
            Presentation activePresentation = doc.GetPresentation();

            double width = 0.0;
            double height = 0.0;
            int orient = 0;

            if (!pReadOnly)
            {
                GetPageSize(doc, out width, out height, out orient);

                // The job orientation is 0 for portrait and 3 for anything else that GetPageSize
                // reports.
                opt.Orient = (orient == 0) ? 0 : 3;

                opt.Width = width;
                opt.Height = height;

                string jobPrinterName = PushbuttonPub.GetPrinterName();

                // The loop leaves ActivePrinter on the last installed printer other than the job
                // printer, so the assignment after SetPrinterPageSize switches back to the job
                // printer instead of repeating the same value; errors while cycling are ignored.
                if (activePresentation.PrintOptions.ActivePrinter == jobPrinterName)
                {
                    using (PrintDocument pDocument = new PrintDocument())
                    {
                        try
                        {
                            foreach (string printerName in PrinterSettings.InstalledPrinters)
                            {
                                if (printerName != jobPrinterName)
                                {
                                    activePresentation.PrintOptions.ActivePrinter = printerName;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                        }
                        catch (Exception )
                        {
                        }
                    }
                }

                // Dimensions are swapped for non-portrait pages: a landscape 792x612 slide has
                // orient 2 and is passed as 612 then 792.
                if (orient == 0)
                    PushbuttonPub.SetPrinterPageSize(width, height, 0, 1200);
                else
                    PushbuttonPub.SetPrinterPageSize(height, width, 0, 1200);

                // DoEvents pumps the message loop between the size change and each printer switch.
                System.Windows.Forms.Application.DoEvents();
                activePresentation.PrintOptions.ActivePrinter = PushbuttonPub.GetPrinterName();
                System.Windows.Forms.Application.DoEvents();
            }

            // Each block below is the inverse of the matching mapping in _LoadDocumentPageSetup; a
            // stored value outside the listed cases leaves that PowerPoint option as it was.
            int scaleType = GetInt("DrawingColor");
            switch (scaleType)
            {
                case 0:
                    activePresentation.PrintOptions.PrintColorType = PpPrintColorType.ppPrintColor;
                    break;
                case 1:
                    activePresentation.PrintOptions.PrintColorType = PpPrintColorType.ppPrintBlackAndWhite;
                    break;
                case 2:
                    activePresentation.PrintOptions.PrintColorType = PpPrintColorType.ppPrintPureBlackAndWhite;
                    break;
            }

            int fitPage = GetInt("FitToPage");
            switch (fitPage)
            {
                case 0:
                    activePresentation.PrintOptions.FitToPage = Microsoft.Office.Core.MsoTriState.msoFalse;
                    break;
                case 1:
                    activePresentation.PrintOptions.FitToPage = Microsoft.Office.Core.MsoTriState.msoTrue;
                    break;
            }

            int isFrame = GetInt("FrameSlides");
            switch (isFrame)
            {
                case 0:
                    activePresentation.PrintOptions.FrameSlides = Microsoft.Office.Core.MsoTriState.msoFalse;
                    break;
                case 1:
                    activePresentation.PrintOptions.FrameSlides = Microsoft.Office.Core.MsoTriState.msoTrue;
                    break;
            }

            int isComments = GetInt("IncludeComments");
            switch (isComments)
            {
                case 0:
                    activePresentation.PrintOptions.PrintComments = Microsoft.Office.Core.MsoTriState.msoFalse;
                    break;
                case 1:
                    activePresentation.PrintOptions.PrintComments = Microsoft.Office.Core.MsoTriState.msoTrue;
                    break;
            }

            int outputType = GetInt("OutputType");
            switch (outputType)
            {
                case 0:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputSlides;
                    break;
                case 1:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputOneSlideHandouts;
                    break;
                case 2:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputTwoSlideHandouts;
                    break;
                case 3:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputThreeSlideHandouts;
                    break;
                case 4:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputFourSlideHandouts;
                    break;
                case 5:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputSixSlideHandouts;
                    break;
                case 6:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputNineSlideHandouts;
                    break;
                case 7:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputOutline;
                    break;
                case 8:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputNotesPages;
                    break;
                case 9:
                    activePresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputBuildSlides;
                    break;
            }

            int handoutOrder = GetInt("HandoutOrder");
            switch (handoutOrder)
            {
                case 0:
                    activePresentation.PrintOptions.HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst;
                    break;
                case 1:
                    activePresentation.PrintOptions.HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst;
                    break;
            }
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupSaveNativePageSetup()", null, ex);
        }

        return 0;
    }

    /// <summary>
    /// Computes the page size in points. The slide size comes first, corrected for orientation, and
    /// then, outside native mode, PlotSizeType may replace it. Returns false with a 792x612
    /// landscape fallback on any error.
    /// </summary>
    public bool GetPageSize(PowerPointNativeDoc doc, out double width, out double height, out int orient)
    {
        try
        {
            Presentation activePresentation = doc.GetPresentation();

            width = activePresentation.PageSetup.SlideWidth;
            height = activePresentation.PageSetup.SlideHeight;
            orient = 0;

            Microsoft.Office.Core.MsoOrientation orientType;

            // Slides use the slide orientation; every other output type, handouts included, uses
            // the notes orientation.
            if (GetInt("OutputType") == 0)
                orientType = activePresentation.PageSetup.SlideOrientation;
            else
                orientType = activePresentation.PageSetup.NotesOrientation;

            // Horizontal and mixed orientations both map to 2 (landscape), and vertical maps to 0
            // (portrait).
            switch (orientType)
            {
                case MsoOrientation.msoOrientationMixed:
                    orient = 2;
                    break;
                case MsoOrientation.msoOrientationHorizontal:
                    orient = 2;
                    break;
                case MsoOrientation.msoOrientationVertical:
                    orient = 0;
                    break;
            }

            // A portrait page whose stored width exceeds its height is swapped, so 792x612 with
            // vertical orientation becomes 612x792.
            if (width > height && orient == 0)
            {
                double newHeight = height;
                height = width;
                width = newHeight;
            }

            if (m_epbPageSetupType != pbPageSetupTypeEnu.pbNativePageSetup)
            {
                int mWait = GetInt("PlotSizeType");

                switch (mWait)
                {
                    case 0:
                        break;

                    case 1:
                        
                        // Looks the media up by name; if no entry matches, the slide-derived size
                        // stays.
                        foreach (Media med in pageList)
                        {
                            if (med.MediaName == GetString("MediaName"))
                            {
                                width = med.Width * 72; // media widths are in inches, want points
                                height = med.Height * 72; // media widths are in inches, want points

                                // PageOrientation 2 swaps the dimensions: an 8.5 by 11 inch medium
                                // becomes 612x792 points and then 792x612.
                                if (GetInt("PageOrientation") == 2)
                                {
                                    double sp = height;
                                    height = width;
                                    width = sp;
                                }
                                break;
                            }
                        }
                        
                        break;
                    case 2:
                        // Custom paper sizes are taken as stored, with no inch-to-point
                        // conversion.
                        width = GetDouble("PaperWidth");
                        height = GetDouble("PaperHeight");
                        break;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            // The out parameters must be assigned on every path, so the fallback is set before the
            // error is logged.
            width = 792;
            height = 612;
            orient = 2;

            PushbuttonPub.log.Err("BelnoTia.PPTPageSetupGetPageSize()", null, ex);

            return false;
        }
    }

    /// <summary>
    /// Puts back the printer captured by _LoadDocumentPageSetup, which has to run first or the
    /// printer is set to "".
    /// </summary>
    public bool RestorePrinter(PowerPointNativeDoc doc)
    {
        Presentation activePresentation = doc.GetPresentation();
        activePresentation.PrintOptions.ActivePrinter = printerName;

        return true;
    }

    /// <summary>
    /// GetValue returns defVal when the value is absent; a value that is not a string fails the
    /// cast, and the default is used instead. Only a null result is skipped.
    /// </summary>
    private void _setRegistryWithDefault(string reg, object defVal)
    {
        string regVal = null;

        try
        {
            regVal = (string)appKeyDB.GetValue(reg, defVal);
        }
        catch (Exception)
        {
            regVal = (string)defVal;
        }
        if (regVal != null)
            Set(reg, regVal);
    }

    /// <summary>
    /// Writes the current setting to the open registry key; a null value is not written, and write
    /// errors are ignored.
    /// </summary>
    private void _setRegistry(string reg)
    {
        string regVal = GetString(reg);

        if (regVal != null)
        {
            try
            {
                appKeyDB.SetValue(reg, regVal);
            }
            catch (Exception )
            {
            }
        }
    }
}
