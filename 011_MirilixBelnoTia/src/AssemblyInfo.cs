using System.Runtime.CompilerServices;

// the PowerPoint tests reach the plug-in's internal plotting (PlotLayoutCore)
[assembly: InternalsVisibleTo("Office.Tests")]
