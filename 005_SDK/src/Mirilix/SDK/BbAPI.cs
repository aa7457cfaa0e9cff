namespace Mirilix.SDK
{
    /// <summary>
    /// Enumeration of pbAddToPubDocResult values which indicate the results of PushbuttonPub.subAddToPubDoc.
    /// </summary>
    /// <remarks>
    /// Positive numbers indicate warnings, zero indicates success, and negative numbers indicate failures.
    /// </remarks>
    /// 
    public enum AddToPubDocResultEnu
    {
        /// Warning: The native application plot driver does not support annotations.
        pbWarnAcadPlotTypeNotSupportAnnotations = 1,
        /// %Add to Mirilix PDF document succeeded without warning.
        pbAddToPubDocSuccessful = (AddToPubDocResultEnu.pbWarnAcadPlotTypeNotSupportAnnotations - 1),
        /// Internal temporary error: The add to Mirilix PDF document operation was cancelled by the user.
        pbUserCancelled = (AddToPubDocResultEnu.pbAddToPubDocSuccessful - 1),
        /// Internal temporary error: A failure occurred in the native application or in Mirilix Software PushbuttonPub.
        pbRuntimeError = (AddToPubDocResultEnu.pbUserCancelled - 1),
        /// The add to Mirilix PDF document operation failed while attempting to create Mirilix Pushbutton Plugin Components.
        pbCreateMirilixComponentsFailed = (AddToPubDocResultEnu.pbRuntimeError - 1),
        /// Internal native application ActiveX communications failed.
        pbNativeAppActiveXFailure = (AddToPubDocResultEnu.pbCreateMirilixComponentsFailed - 1),
        /// The specified native application plot settings have not been selected.
        pbNativePlotSettingsNotExist = (AddToPubDocResultEnu.pbNativeAppActiveXFailure - 1),
        /// Mirilix Pushbutton Plugin could not retrieve the native [paper space] printable area coordinates.
        pbLocateAnnotationCoordSysFailed = (AddToPubDocResultEnu.pbNativePlotSettingsNotExist - 1),
        /// Mirilix Pushbutton Plugin could not add the Mirilix Software printer driver search folder to the native plot drivers.
        pbAcadSetPlotterSearchFolderFailed = (AddToPubDocResultEnu.pbLocateAnnotationCoordSysFailed - 1),
        /// The native application could not access the Mirilix PDF printer driver.
        pbAcadSetPlotterFailed = (AddToPubDocResultEnu.pbAcadSetPlotterSearchFolderFailed - 1),
        /// Mirilix Pushbutton Plugin could not select the page size and plot style.
        pbAcadSetMediaFailed = (AddToPubDocResultEnu.pbAcadSetPlotterFailed - 1),
        /// Mirilix Pushbutton Plugin could not select the overall 'What to plot' view.
        pbAcadSetViewFailed = (AddToPubDocResultEnu.pbAcadSetMediaFailed - 1),
        /// The native application PS driver does not appear to be installed or operational.
        pbAcadPsPrinterDriverNotAvail = (AddToPubDocResultEnu.pbAcadSetViewFailed - 1),
        /// Mirilix Pushbutton Plugin could not add to or copy the drawing to the newly created PDF document.
        pbAddPstoPubDocFailed = (AddToPubDocResultEnu.pbAcadPsPrinterDriverNotAvail - 1),
        /// PushbuttonPub failed to find the OLE layout specified for plot.
        pbLayoutNotExist = (AddToPubDocResultEnu.pbAddPstoPubDocFailed - 1),
    };

    /// <summary>
    /// Enumeration of pbsaveasresult values which indicate the results of PushbuttonPub.subSaveAs.
    /// </summary>
    /// <remarks>
    /// Positive results are warnings, zero is success, and negative numbers indicate failures.
    /// </remarks>
    public enum pbSaveAsResultEnu
    {
        /// Value StartValue is used if other constants do not apply.
        StartValue = 1,
        /// SaveAs was successful.
        SaveAsSuccessful = (StartValue - 1),
        /// No PS files were available to save as the new format.
        NoPsFiles = (StartValue - 2),
        /// The JobOption Accelerator could not find the target file converter.
        ConverterNotAvail = (StartValue - 4),
        /// The JobOption Accelerator was asked to convert PS to an unrecognized format.
        FileTypeNotAvail = (StartValue - 5),
        /// PushbuttonPub was unable to create a temporary file.
        CreateTempTargetPsFailed = (StartValue - 6),
        /// PushbuttonPub was unable to add JobOptions to the PS file.
        AddingJobOptionsFailed = (StartValue - 7),
        /// The JobOption Accelerator could not create the PS file.
        AddingPsFileFailed = (StartValue - 8),
        /// PushbuttonPub was unable to add its proprietory PdfMark4 objects.
        AddingPdfMarksFailed = (StartValue - 9),
        /// The converter could not create the target file for an unknown reason.
        ConverterFailed = (StartValue - 10),
        /// The temporary machinery could not delete the existing target file.
        DeleteExistingTargetFailed = (StartValue - 11),
        /// The temporary machinery could not move the target file to the destination.
        MoveToTargetFailed = (StartValue - 12),
        /// The required file viewer was not present.
        ViewerNotInstalled = (StartValue - 13),
        /// The required DCOM object could not be instantiated.
        NotRegisteredFailed = (StartValue - 14),
        /// The target file name was all blank. (Unlikely, since the caller can check this.)
        BlankTargetFileName = (StartValue - 15),
        /// PushbuttonPub was unable to find registry setup information from the CreateJobOptions function in the CommManager plugin.
        RegSettingsNotFound = (StartValue - 16),
        /// The user message was cancelled.
        UserCancel = (StartValue - 17),
    };

    #region BbAPI Delegates

    /// <summary>
    /// Delegates for batch processing
    /// </summary>
    public delegate void OnBatchBeginDelegate();
    public delegate void OnBatchEndDelegate();
    public delegate bool ConvertFileEvent ( 
        System.Windows.Forms.IWin32Window pOwner,
        int               pFileType,
        System.Collections.ArrayList pSource,
        string            pTarget,
        int               pColorDepth,
        bool              pSilent );

    /// <summary>
    /// This delegate is used to warn the plugin that a file is about to be saved
    /// </summary>
    /// <param name="pPubDoc"></param>
    public delegate void OnSaveAsNotifyDelegate ( PubDoc pPubDoc );

    /// <summary>
    /// This delegate is used to notify the plugin that SaveAs is starting.
    /// </summary>
    /// <param name="pFileName"></param>
    public delegate void OnSaveAsBeginDelegate ( string pFileName );

    /// <summary>
    /// This delegate is used to notify the plugin that SaveAs has completed.
    /// </summary>
    /// <param name="pFileName"></param>
    public delegate void OnSaveAsEndDelegate ( string pFileName );

    /// <summary>
    /// This delegate is used to notify the plugin of a document event.
    /// </summary>
    /// <param name="pFileName">File name of the document.</param>
    public delegate void OnDocEventDelegate ( string pFileName );

    /// <summary>
    /// This delegate is used to notify the plugin that an AddPage is happening.
    /// </summary>
    /// <param name="pPubDoc"></param>
    /// <param name="pSheetName"></param>
    /// <param name="pSilent"></param>
    public delegate void OnAddPageDelegate ( PubDoc pPubDoc, string pSheetName, bool pSilent );

    /// <summary>
    /// A handler for units changed.
    /// </summary>
    /// <param name="pNewUnit"></param>
    public delegate void OnUnitsChangedDelegate ( Units.BbUnits pNewUnit );

    #endregion

    #region BbAPI Enumerators

    /// <summary>
    /// Using pbSelectionTypeEnu selects which list should be displayed
    /// </summary>
    /// 
    public enum SelectionTypeEnu
    {
        /// <summary>Page size list</summary>
        pbPageSize,
        /// <summary>Plot style list</summary>
        pbPlotStyle,
        /// <summary>Job options list</summary>
        pbJobOpts
    }

    /// <summary>
    /// Whether plotting should occur only for the current tab, or for all tabs.
    /// </summary>
    public enum pbWhatToPlot
    {
        pbCurrentTab,
        pbPdfAllTabs
    };

    /// <summary>
    /// Values for plugin mode.
    /// </summary>
    public enum epbPluginMode
    {
        NORMAL,
        BATCH
    }

    /// <summary>
    /// Constants representing native file conversion color depth options.
    /// </summary>
    public enum pbColorDepthEnu
    {
        cMonochrome,
        cGrayScale,
        c16Color,
        c256Color,
        c24BitColor,
    }

    /// <summary>
    /// Enumerator indicating what type of file the add in wants to optimize for
    /// </summary>
    public enum pbOptimize
    {
        /// <summary>
        /// Optimize for smaller file size when compression options are shown
        /// </summary>
        pbPdfSize,
        /// <summary>
        /// Optimize for better file quality when compression options are shown
        /// </summary>
        pbPdfQuality
    }

    /// <summary>
    /// Enumerator to indicate which page setup method was used to create this file. 
    /// </summary>
    public enum pbPageSetupTypeEnu
    {
        /// <summary>Indicates the native page setup.</summary> 
        pbNativePageSetup,
        /// <summary>Indicates a custom page setup.</summary>
        pbCustomPageSetup,
        /// <summary>Indicates the global page setup.</summary>
        pbGlobalPageSetup
    }

    /// <summary>
    /// Enumerator indicating which unit of measurement to give to supported MediaUnits devices.
    /// </summary>
    public enum MediaUnits
    {
        Unknown = -1,
        Inches,
        Millimeters
    }

    /// <summary>
    /// This enumerator indicates selection by point or by rectangle.
    /// </summary>
    public enum TabinPointSelectEnum
    {
        pbNone = -1,
        pbPoint,
        pbRectangle
    }

    #endregion

    public enum pbResult
    {
        /// Indicates the operation succeeded
        pbSuccess = 0,

        /// Indicates the type of the native application could not be determined.
        pbNativeAppTypeUnknown = -1,

        /// Indicates the plugin communications and/or user interface could not be created.
        pbCreateNativeAppPluginFailed = -2,

        /// Indicates the native application could not be created.
        pbCreateNativeAppFailed = -3,
    };

    public enum pbUnitsEnu
    {
        pbInches,
        pbMillimeters
    }

    public enum PbWindowStateEnu
    {
        pbNorm = 1,        // NORMAL
        pbMin = 2, // MINIMIZED
        pbMax = 3,         // MAXIMIZED
    }
}
