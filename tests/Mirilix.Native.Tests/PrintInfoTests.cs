using System;
using System.IO;
using PrintUtil;
using Xunit;

public class PrintInfoTests : ScratchFolder
{
    public PrintInfoTests()
    {
        Directory.CreateDirectory(PrinterDir);
        File.WriteAllText(Path.Combine(PrinterDir, "forms.txt"), "Letter\t612\t792\nCard\t288\t432\n");
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("MIRILIX_PRINTER_DIR", null);
        base.Dispose();
    }

    static Printer OnlyPrinter()
    {
        Printer printer = (Printer)new PrintInfo().printers().head();
        Assert.Null(printer.next());
        return printer;
    }

    [Fact]
    public void Printers_ListTheStandInPrinterWithThePapersOfItsForms()
    {
        Printer printer = OnlyPrinter();
        Paper letter = (Paper)printer.papers().head();
        Paper card = (Paper)letter.next();

        Assert.Equal("Mirilix PDF", printer.name());
        Assert.Equal("Letter", letter.ToString());
        Assert.Equal("Card", card.ToString());
        Assert.Equal(2, card.paperNum());
        Assert.Equal(1016u, card.size().width()); // tenths of a millimetre: 4 x 6 in
        Assert.Equal(1524u, card.size().height());
        Assert.Null(card.next());
    }

    [Fact]
    public void CreateDC_PrintsALandscapePageOfThePaperAsPostScript()
    {
        Printer printer = OnlyPrinter();
        Paper card = (Paper)printer.papers().head().next();
        card.setOrientation(Paper.Landscape);

        DeviceContext dc = printer.createDC(card, 2, true);
        Assert.True(dc.StartPage());
        dc.testDraw();
        Assert.True(dc.EndPage());
        dc.EndDoc();

        Assert.Equal(3600u, dc.pixelSize().width()); // 6 in at 600 dpi
        Assert.Equal(2400u, dc.pixelSize().height());
        string ps = File.ReadAllText(Path.Combine(PrinterDir, "PrintUtil.ps"));
        Assert.Contains("%%BoundingBox: 0 0 432 288", ps);
        Assert.Contains("/NumCopies 2 /Collate true", ps);
        Assert.Contains("(PrintUtil test page) show", ps);
        Assert.Contains("%%Pages: 1", ps);
    }
}
