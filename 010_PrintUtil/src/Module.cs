/*
 * Declares the native Windows printing, drawing and C runtime entry points that the PrintUtil
 * classes call, and builds printer capability data from them. Capabilities are read with
 * DeviceCapabilitiesW, which returns an entry count when its output buffer is null and fills the
 * buffer when one is given. createPaperList uses that two-call pattern to size its unmanaged
 * buffers. Memory from @new comes from C runtime malloc and is released with delete, not by the
 * garbage collector.
 */
using System.Runtime.InteropServices;
using System.Security;

static partial class Module
{
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DeleteDC(HDC__* hdc);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int EndDoc(HDC__* hdc);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int StartPage(HDC__* hdc);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int EndPage(HDC__* hdc);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetDeviceCaps(HDC__* hdc, int @param);
    [DllImport("msvcrt.dll", EntryPoint = "free")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* ptr);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int StartDocW(HDC__* hdc, _DOCINFOW* docInfo);
    [DllImport("msvcrt.dll", EntryPoint = "malloc")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* @new(uint number);
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void free(void* ptr);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HDC__* CreateDCW(ushort* driver, ushort* printer, ushort* port, _devicemodeW* deviceMode);
    [DllImport("winspool.drv")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ClosePrinter(void* hnd);
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* malloc(uint number);
    [DllImport("winspool.drv")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DocumentPropertiesW(HWND__* hWnd, void* hPrinter, ushort* pDeviceName, _devicemodeW* pDevModeOut, _devicemodeW* pDevModeIn, uint fMode);
    /// <summary>
    /// OpenPrinterW writes the opened printer handle through its second argument, which is a
    /// pointer to a handle variable.
    /// </summary>
    [DllImport("winspool.drv")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int OpenPrinterW(ushort* nam, void* *handle, _PRINTER_DEFAULTSW* defaults);
    [DllImport("winspool.drv")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DeviceCapabilitiesW(ushort* printer, ushort* port, ushort caps, ushort* output, _devicemodeW* deviceMode);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DeleteObject(void* something);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int RestoreDC(HDC__* hdc, int src);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DrawTextW(HDC__* context, ushort* text, int numbytes, tagRECT* destination, uint flags);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int LineTo(HDC__* context, int x, int y);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int MoveToEx(HDC__* context, int x, int y, tagPOINT *src);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* SelectObject(HDC__* context, void* obj);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HPEN__* CreatePen(int style, int width, uint color);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SaveDC(HDC__* hdc);
    /// <summary>
    /// EnumPrintersW fills the caller's buffer and reports the required byte size through needed
    /// and the entry count through returned.
    /// </summary>
    [DllImport("winspool.drv")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int EnumPrintersW(uint flags, ushort *something, uint level, byte* buffer, uint bufsize, uint* needed, uint* returned);
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe ushort* wcscpy(ushort* dst, ushort* source);
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint wcslen(ushort* stri);
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memcpy(void* dst, void* src, uint n);

    /// <summary>
    /// No output buffer is passed, so the return is the capability value itself rather than a count
    /// of written entries; a failure result is returned unchanged.
    /// </summary>
    public static unsafe int getMaxCopies(ushort* printer, ushort* port)
    {
        return DeviceCapabilitiesW(printer, port, 18, null, null);
    }

    /// <summary>
    /// Any nonzero query result becomes true, negative results included.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool getSupportCollate(ushort* printer, ushort* port)
    {
        return DeviceCapabilitiesW(printer, port, 22, null, null) != 0;
    }

    /// <summary>
    /// Builds one Paper per form the printer reports, pairing the name, size and number found at
    /// the same index in three parallel capability arrays.
    /// </summary>
    public static unsafe PrintUtil.List createPaperList(ushort* printer, ushort* port)
    {
        PrintUtil.List papers = new PrintUtil.List();
        // Each query runs twice: first with a null buffer for the count, then with a buffer sized
        // from it. Names take 128 bytes each, 64 UTF-16 units; for example, 3 forms give a
        // 384-byte name buffer, a 24-byte size buffer and a 6-byte number buffer.
        ushort* names = (ushort*)@new((uint)(DeviceCapabilitiesW(printer, port, 16, null, null) * 128));
        DeviceCapabilitiesW(printer, port, 16, names, null);
        // Each size entry is a tagPOINT of two 4-byte ints, hence 8 bytes per entry; the buffer is
        // passed through a ushort* cast only to fit the signature.
        tagPOINT* sizes = (tagPOINT*)@new((uint)(DeviceCapabilitiesW(printer, port, 3, null, null) * 8));
        DeviceCapabilitiesW(printer, port, 3, (ushort*)sizes, null);
        ushort* numbers = (ushort*)@new((uint)(DeviceCapabilitiesW(printer, port, 2, null, null) * 2));
        // The loop count comes from the form-number query alone, so the three arrays are read as
        // if they hold the same number of entries.
        int count = DeviceCapabilitiesW(printer, port, 2, numbers, null);
        ushort* name = names;
        for (int i = 0; i < count; i++) {
            // Reads the i-th point as two ints; for i = 2 the offset is 4 ints, 16 bytes into the
            // buffer.
            int* size = (int*)sizes + i * 2;
            // new string copies the name up to its zero terminator, so the native buffer can be
            // freed afterwards.
            papers.add(new PrintUtil.Paper(new string((char*)name), new PrintUtil.Size((uint)size[0], (uint)size[1]), numbers[i]));
            // Names sit in fixed 64-unit slots, so the pointer advances a whole slot rather than
            // to the end of the string.
            name += 64;
        }
        // The Paper objects hold their own copies of every value, so all three native buffers are
        // freed before returning.
        delete((void*)sizes);
        delete((void*)names);
        delete((void*)numbers);
        return papers;
    }
}
