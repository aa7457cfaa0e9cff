using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;
using static FormTestHelpers;
using Excel = Microsoft.Office.Interop.Excel;

// The Excel add-in (001), its plug-in (ExcelPlugin/ExcelDocument) and ExcelPageSetup (002) in the stand-in Excel.
[Collection("Excel")]
public class ExcelTests : ScratchFolder
{
	private const string PAGESETUP_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\PageSetup";

	private readonly Dictionary<string, object> m_oSaved;

	public ExcelTests()
	{
		// the global page setups (Excel.plugin.xml) go to a folder of the test's own
		m_oSaved = Snapshot(PAGESETUP_KEY);
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PAGESETUP_KEY))
			key.SetValue("ConfigFolder", m_sDir);
	}

	public override void Dispose()
	{
		Restore(PAGESETUP_KEY, m_oSaved);
		base.Dispose();
	}

	// Excel started, the plug-in bound to it as the add-in binds it, then the workbook opened
	private static ExcelDocument Open(string pFile)
	{
		Excel.Application app = new Excel.ApplicationClass();
		ExcelPlugin plugin = new ExcelPlugin(204);
		plugin.Initialize(app);
		object m = Type.Missing;
		app.Workbooks.Open(pFile, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
		return (ExcelDocument)plugin.GetActiveDoc();
	}

	// what ConvertToPDF does behind the licence check, with the conversion settings' WhatToPlot
	private string Convert(ExcelDocument pDoc, int pWhatToPlot)
	{
		string pdf = Path.ChangeExtension(pDoc.FullName, ".pdf");
		ExcelPlugin plugin = (ExcelPlugin)pDoc.Plugin;
		plugin.GlobalConversionSettings.Set("WhatToPlot", pWhatToPlot);
		PubDoc pubDoc = new PubDoc();
		Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, plugin.PlotWhatToPlot(pDoc, pubDoc, plugin.GlobalConversionSettings.GetJobOptsCopy(), null, pdf, null));
		// Show Results in Viewer is on by default and no viewer is here: the PDF is saved all the same
		Assert.Contains(pubDoc.SaveAs(0, 204, pdf, plugin.GlobalConversionSettings.AppName), new[] { pbSaveAsResultEnu.SaveAsSuccessful, pbSaveAsResultEnu.ViewerNotInstalled });
		return pdf;
	}

	private string Rows(int pCount)
	{
		string[] lines = new string[pCount + 1];
		lines[0] = "[Data]";
		for (int i = 1; i <= pCount; i++)
			lines[i] = "Row " + i + "\t" + i * 10;
		return Write("Rows.xls", lines);
	}

	[Fact]
	public void Runner_ConvertsTheWorkbook_SheetNamesAsOutline_TitleFromTheProperties()
	{
		Assert.Equal(0, RunHost("OfficeHost", "--register", "Excel", "ExcelPlugin, Mirilix.SyneZa"));
		string book = Write("Sales.xls", "%Title=Sales 2005", "%SelectedSheets=North,South", "[North]", "Region\tUnits", "North\t12", "[South]", "South\t7");

		Assert.Equal(0, RunHost("OfficeHost", "Excel", book, "Mirilix.SyneZa.WelsaVel, Mirilix.SyneZa", "--convert"));

		string pdf = Path.ChangeExtension(book, ".pdf");
		Assert.Contains("Title:           Sales 2005", Tool("pdfinfo", "\"" + pdf + "\""));
		Assert.Contains("Units", Tool("pdftotext", "-f 1 -l 1 \"" + pdf + "\" -"));    // one sheet a page
		Assert.Contains("South", Tool("pdftotext", "-f 2 -l 2 \"" + pdf + "\" -"));
		string raw = File.ReadAllText(pdf, System.Text.Encoding.GetEncoding("ISO-8859-1"));
		Assert.Contains(@"\000S\000o\000u\000t\000h", raw);
	}

	[Theory]
	[InlineData(0, "North 1|South 2", "East")]     // Active Sheet(s): the selected sheets
	[InlineData(1, "North 1|South 2|East 3", "")]  // Entire Workbook
	[InlineData(2, "South 2", "North|Head")]       // Selection: the cells selected on the active sheet
	public void WhatToPlot_PlotsTheChosenSheets(int pWhatToPlot, string pIn, string pOut)
	{
		ExcelDocument doc = Open(Write("Regions.xls", "%ActiveSheet=South", "%SelectedSheets=North,South",
			"[North]", "North 1", "[South]", "%Selection=A2:A2", "Head", "South 2", "[East]", "East 3"));

		string text = Tool("pdftotext", "\"" + Convert(doc, pWhatToPlot) + "\" -");

		foreach (string s in pIn.Split('|'))
			Assert.Contains(s, text);
		foreach (string s in pOut.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			Assert.DoesNotContain(s, text);
	}

	[Fact]
	public void BatchExporter_ConvertsTwoWorkbooksInOneRun()
	{
		Assert.Equal(0, RunHost("OfficeHost", "--register", "Excel", "ExcelPlugin, Mirilix.SyneZa"));
		string a = Write("A.xls", "[One]", "Alpha"), b = Write("B.xls", "[Two]", "Beta", "[Three]", "Gamma");
		string list = Write("list.txt", a, Path.Combine(m_sDir, "A.pdf"), b, Path.Combine(m_sDir, "B.pdf"));

		Assert.Equal(0, RunPluginProcess("Excel", "Excel", "204", list));

		Assert.Contains("Alpha", Tool("pdftotext", "\"" + Path.Combine(m_sDir, "A.pdf") + "\" -"));
		string text = Tool("pdftotext", "\"" + Path.Combine(m_sDir, "B.pdf") + "\" -");
		Assert.Contains("Beta", text);
		Assert.Contains("Gamma", text);
	}

	// the sheet's own paper size and orientation (Excel's paper number) give the page: A4 turned
	[Fact]
	public void NativePageSetup_MapsTheSheetsPaperSize()
	{
		ExcelDocument doc = Open(Write("A4.xls", "[Data]", "%PaperSize=9", "%Orientation=2", "Cell"));

		Assert.Contains("841.89 x 595.28 pts", Tool("pdfinfo", "\"" + Convert(doc, 1) + "\""));
	}

	// a custom setup is kept in the workbook; it sets paper, orientation and margins for the print, then the sheet's own paper comes back
	[Fact]
	public void CustomPageSetup_IsReadBackFromTheWorkbook_AndApplied()
	{
		string file = Rows(30);
		ExcelDocument doc = Open(file);
		Assert.True(doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup));
		doc.PageSetup.Set("PlotSizeType", "1");
		doc.PageSetup.Set("MediaName", "Legal");
		doc.PageSetup.Set("PageOrientation", "2");
		doc.PageSetup.Set("PaperMarginTop", "300");
		doc.PageSetup.Set("PaperMarginBottom", "72");
		Assert.True(doc.PageSetup.Update(doc, "Custom"));
		doc.GetWorkbook().Save();

		ExcelDocument reopened = Open(file);
		Assert.Equal(pbPageSetupTypeEnu.pbCustomPageSetup, reopened.PageSetup.PageSetupType);
		Assert.Equal("Legal", reopened.PageSetup.GetString("MediaName"));
		string info = Tool("pdfinfo", "\"" + Convert(reopened, 1) + "\"");

		Assert.Contains("1008 x 612 pts", info);
		Assert.Contains("Pages:           2", info);     // 20 rows a page between the margins
		Excel.PageSetup sheet = ((Excel.Worksheet)reopened.GetWorkbook().Sheets["Data"]).PageSetup;
		Assert.Equal(Excel.XlPageOrientation.xlPortrait, sheet.Orientation);
		Assert.Equal(300, sheet.TopMargin);
	}

	// a global setup is kept in Excel.plugin.xml; the workbook only names it
	[Fact]
	public void GlobalPageSetup_IsReadBackFromTheGlobalFile()
	{
		string file = Rows(1);
		ExcelDocument doc = Open(file);
		Assert.True(doc.PageSetup.InitalizeGlobal(doc, "Global"));
		doc.PageSetup.Set("PlotSizeType", "1");
		doc.PageSetup.Set("MediaName", "A5");
		Assert.True(doc.PageSetup.Update(doc, "Global"));
		doc.GetWorkbook().Save();

		ExcelDocument reopened = Open(file);

		Assert.Equal(pbPageSetupTypeEnu.pbGlobalPageSetup, reopened.PageSetup.PageSetupType);
		Assert.Equal("A5", reopened.PageSetup.GetString("MediaName"));
		Assert.True(File.Exists(Path.Combine(m_sDir, "Excel.plugin.xml")));
		Assert.Contains("419.53 x 595.28 pts", Tool("pdfinfo", "\"" + Convert(reopened, 1) + "\""));
	}

	// a config folder that cannot be made: the global file is written to the default folder instead
	[Fact]
	public void GlobalPageSetups_ConfigFolderCannotBeMade_AreSavedInTheDefaultFolder()
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PAGESETUP_KEY))
			key.SetValue("ConfigFolder", Path.Combine(Write("NotAFolder", ""), "PageSetup"));
		string fallback = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software", "Pushbutton PDF", "PageSetup", "Excel.plugin.xml");
		Directory.CreateDirectory(Path.GetDirectoryName(fallback));
		File.Delete(fallback);

		ExcelDocument doc = Open(Rows(1));
		Assert.True(doc.PageSetup.InitalizeGlobal(doc, "Global"));

		Assert.True(File.Exists(fallback));
		File.Delete(fallback);
	}
}
