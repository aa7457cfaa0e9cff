using System.Runtime.InteropServices;

// The Win32 types of the declarations in Module.cs (windows.h layout).
public struct HDC__ { public int unused; }
public struct HPEN__ { public int unused; }
public struct HWND__ { public int unused; }
public struct tagPOINT { public int x; public int y; }
public struct tagRECT { public int left; public int top; public int right; public int bottom; }

public unsafe struct _DOCINFOW
{
    public int cbSize;
    public ushort* lpszDocName;
    public ushort* lpszOutput;
    public ushort* lpszDatatype;
    public uint fwType;
}

public unsafe struct _PRINTER_DEFAULTSW
{
    public ushort* pDatatype;
    public _devicemodeW* pDevMode;
    public uint DesiredAccess;
}

public unsafe struct _PRINTER_INFO_2W
{
    public ushort* pServerName, pPrinterName, pShareName, pPortName, pDriverName, pComment, pLocation;
    public _devicemodeW* pDevMode;
    public ushort* pSepFile, pPrintProcessor, pDatatype, pParameters;
    public void* pSecurityDescriptor;
    public uint Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
}

// DEVMODEW is 220 bytes; the fields up to dmCollate are the ones the printer code sets.
[StructLayout(LayoutKind.Sequential, Size = 220)]
public unsafe struct _devicemodeW
{
    public fixed ushort dmDeviceName[32];
    public ushort dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    public uint dmFields;
    public short dmOrientation, dmPaperSize, dmPaperLength, dmPaperWidth, dmScale, dmCopies, dmDefaultSource, dmPrintQuality;
    public short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
}
