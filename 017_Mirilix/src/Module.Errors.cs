using System;

internal partial class Module
{
  public static unsafe void ThrowLastError()
  {
    uint error = Module.GetLastError();
    sbyte* message = stackalloc sbyte[512];
    if (Module.FormatMessageA(0x1200u, null, error, 0u, message, 512u, null) == 0)
      throw new InvalidOperationException("Error " + error);
    throw new InvalidOperationException(new string(message).TrimEnd());
  }
}

internal unsafe struct tagPROCESSENTRY32W
{
  public uint dwSize;
  public uint cntUsage;
  public uint th32ProcessID;
  public UIntPtr th32DefaultHeapID;
  public uint th32ModuleID;
  public uint cntThreads;
  public uint th32ParentProcessID;
  public int pcPriClassBase;
  public uint dwFlags;
  public fixed ushort szExeFile[260];
}
