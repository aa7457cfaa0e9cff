using System.Runtime.CompilerServices;

// the Excel tests reach the plug-in's internal plotting (PlotWhatToPlot, ExcelDocument.PlotSheets, ResetNativeSettings)
[assembly: InternalsVisibleTo("Excel.Tests")]
