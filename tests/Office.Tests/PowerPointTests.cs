using System;
using System.Collections;
using System.IO;
using Microsoft.Office.Core;
using Mirilix.SDK;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

// The PowerPoint add-in (011) and plug-in (016) in the stand-in PowerPoint.
[Collection("Office")]
public class PowerPointTests : ScratchFolder
{
	// PowerPoint started, the plug-in bound to it as the add-in binds it, then the presentation opened
	private static PowerPointNativeDoc Open(string pFile)
	{
		PowerPoint.Application app = new PowerPoint.ApplicationClass();
		PowerPointPlugin plugin = new PowerPointPlugin(204);
		plugin.Initialize(app);
		app.Presentations.Open(pFile, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
		return (PowerPointNativeDoc)plugin.GetActiveDoc();
	}

	[Fact]
	public void Runner_ConvertsThePresentation_OnePagePerSlide_TitlesAsOutline()
	{
		Assert.Equal(0, RunHost("OfficeHost", "--register", "PowerPoint", "PowerPointPlugin, Mirilix.BelnoTia"));
		string deck = Write("Deck.ppt", "%Title=Review", "%Project=Apollo", "# Opening", "Hello", "# Flow", "See [the site](http://example.com/s).");

		Assert.Equal(0, RunHost("OfficeHost", "PowerPoint", deck, "Mirilix.BelnoTia.ValbeTia, Mirilix.BelnoTia", "--convert"));

		string pdf = Path.ChangeExtension(deck, ".pdf");
		string info = Tool("pdfinfo", "-custom \"" + pdf + "\"");
		Assert.Contains("Title:           Review", info);
		Assert.Contains("Project:         Apollo", info);
		Assert.Contains("Pages:           2", Tool("pdfinfo", "\"" + pdf + "\""));
		Assert.Contains("See the site.", Tool("pdftotext", "-f 2 -l 2 \"" + pdf + "\" -"));
		string raw = File.ReadAllText(pdf, System.Text.Encoding.GetEncoding("ISO-8859-1"));
		Assert.Contains("/URI(http://example.com/s)", raw.Replace(" (", "("));
		Assert.Contains(@"\000O\000p\000e\000n\000i\000n\000g", raw);
		Assert.Contains(@"\000F\000l\000o\000w", raw);
	}

	[Fact]
	public void SlideFilters_AllSlides_AndTheCurrentSlide()
	{
		PowerPointNativeDoc doc = Open(Write("Three.ppt", "# One", "# Two", "# Three"));

		Assert.Equal(new[] { "Slide 1", "Slide 2", "Slide 3" }, doc.FilterSheets("All Slides").ToArray());
		doc.CurrentSheetName = "Slide 2";
		Assert.Equal(new[] { "Slide 2" }, doc.FilterSheets("*Current*").ToArray());
	}

	[Theory]
	[InlineData("0", pbPageSetupTypeEnu.pbNativePageSetup)]
	[InlineData("1", pbPageSetupTypeEnu.pbCustomPageSetup)]
	[InlineData("2", pbPageSetupTypeEnu.pbGlobalPageSetup)]
	public void PageSetupChoice_IsKeptInThePresentation_OverASaveAndReopen(string pUse, pbPageSetupTypeEnu pType)
	{
		string file = Write("Setup.ppt", "# One");
		PowerPointNativeDoc doc = Open(file);
		doc.PageSetup.Set("UsePageSetup", pUse);
		doc.PageSetup.Set("PaperWidth", "1224");
		Assert.True(doc.PageSetup.Update(doc, "Global"));
		doc.GetPresentation().Save();

		PowerPointNativeDoc reopened = Open(file);

		Assert.Equal(pType, reopened.PageSetup.PageSetupType);
		Assert.Equal(pUse, reopened.PageSetup.GetString("UsePageSetup"));
		if (pType != pbPageSetupTypeEnu.pbNativePageSetup)
			Assert.Equal(1224, reopened.PageSetup.GetDouble("PaperWidth"));
	}
}
