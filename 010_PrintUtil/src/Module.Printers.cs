using System.Runtime.InteropServices;

static partial class Module
{
    public static unsafe PrintUtil.List createPrinterList()
    {
        PrintUtil.List printers = new PrintUtil.List();
        uint needed = 0;
        uint returned = 0;
        EnumPrintersW(6, null, 2, null, 0, &needed, &returned);
        byte* buffer = (byte*)@new(needed);
        if (EnumPrintersW(6, null, 2, buffer, needed, &needed, &returned) != 0) {
            _PRINTER_INFO_2W* info = (_PRINTER_INFO_2W*)buffer;
            for (uint i = 0; i < returned; i++)
                printers.add(new PrintUtil.Printer(info[i].pPrinterName, info[i].pPortName, info[i].pDriverName));
        }
        delete((void*)buffer);
        return printers;
    }

    public static unsafe PrintUtil.DeviceContext createDC(ushort* driver, ushort* printer, ushort paperNum, int orientation, int numCopies, [MarshalAs(UnmanagedType.U1)] bool collate)
    {
        void* hPrinter = null;
        if (OpenPrinterW(printer, &hPrinter, null) == 0)
            return null;
        _devicemodeW* mode = (_devicemodeW*)malloc((uint)DocumentPropertiesW(null, hPrinter, printer, null, null, 0));
        DocumentPropertiesW(null, hPrinter, printer, mode, null, 2);
        mode->dmFields |= 0x8103;
        mode->dmPaperSize = (short)paperNum;
        mode->dmOrientation = (short)(orientation == PrintUtil.Paper.Landscape ? 2 : 1);
        mode->dmCopies = (short)numCopies;
        mode->dmCollate = (short)(collate ? 1 : 0);
        DocumentPropertiesW(null, hPrinter, printer, mode, mode, 10);
        ClosePrinter(hPrinter);
        HDC__* hdc = CreateDCW(driver, printer, null, mode);
        free((void*)mode);
        if (hdc == null)
            return null;
        _DOCINFOW docInfo;
        fixed (char* docName = "PrintUtil") {
            docInfo.cbSize = sizeof(_DOCINFOW);
            docInfo.lpszDocName = (ushort*)docName;
            docInfo.lpszOutput = null;
            docInfo.lpszDatatype = null;
            docInfo.fwType = 0;
            if (StartDocW(hdc, &docInfo) <= 0) {
                DeleteDC(hdc);
                return null;
            }
        }
        return new PrintUtil.DeviceContext(hdc);
    }

    public static unsafe void drawStuff(HDC__* hdc)
    {
        int saved = SaveDC(hdc);
        HPEN__* pen = CreatePen(0, GetDeviceCaps(hdc, 88) / 50, 0);
        void* oldPen = SelectObject(hdc, (void*)pen);
        tagRECT page;
        page.left = 0;
        page.top = 0;
        page.right = GetDeviceCaps(hdc, 8);
        page.bottom = GetDeviceCaps(hdc, 10);
        MoveToEx(hdc, page.left, page.top, null);
        LineTo(hdc, page.right, page.bottom);
        MoveToEx(hdc, page.right, page.top, null);
        LineTo(hdc, page.left, page.bottom);
        fixed (char* text = "PrintUtil test page")
            DrawTextW(hdc, (ushort*)text, -1, &page, 0x25);
        SelectObject(hdc, oldPen);
        DeleteObject((void*)pen);
        RestoreDC(hdc, saved);
    }
}
