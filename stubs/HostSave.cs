// Part of the host runners that stand in for Office and SolidWorks (stubs/OfficeHost, stubs/SwHost): the end of a
// plug-in's ConvertToPDF behind the licence check, once its plot step has filled the PubDoc.
using System;
using Mirilix.SDK;

internal static class HostSave
{
	// the plug-in's notify, PubDoc.SaveAs and end; ViewerNotInstalled: the PDF was saved, only no viewer could show it.
	// Prints the PDF's path; the runner's exit code.
	internal static int SaveAs(APlugin pPlugin, PubDoc pPubDoc, string pPdf)
	{
		pPlugin.OnSaveAsNotifyStub(pPubDoc);
		pbSaveAsResultEnu saved = pPubDoc.SaveAs(0, pPlugin.ProductCode, pPdf, pPlugin.GlobalConversionSettings.AppName);
		if (saved == pbSaveAsResultEnu.ViewerNotInstalled)
		{
			Console.Error.WriteLine("The PDF was saved; no viewer could show it: " + pPubDoc.ConverterErrorDescription);
		}
		else if (saved != pbSaveAsResultEnu.SaveAsSuccessful)
		{
			Console.Error.WriteLine("SaveAs: " + saved + " " + pPubDoc.ConverterErrorDescription);
			return 1;
		}
		pPlugin.OnSaveAsEndStub(pPdf);
		Console.WriteLine(pPdf);
		return 0;
	}
}
