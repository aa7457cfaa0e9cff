using System.Runtime.CompilerServices;

// the Word tests reach the plug-in's internal page handling (PageHandler)
[assembly: InternalsVisibleTo("Office.Tests")]
