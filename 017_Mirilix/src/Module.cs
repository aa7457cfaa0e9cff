/*
 * Declares P/Invoke bindings to Kernel32 for error text, opening, terminating and closing process
 * handles, and walking a Toolhelp process snapshot, which BBProcess builds on. PreserveSig keeps
 * each native return value as is, and SuppressUnmanagedCodeSecurity skips the runtime's security
 * stack walk on each call.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

internal partial class Module
{
  /// <summary>
  /// The sbyte** parameter lets the call hand back a buffer that it allocates itself, depending on
  /// the flags passed.
  /// </summary>
  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe uint FormatMessageA(uint p0, void* p1, uint p2, uint p3, sbyte* p4, uint p5, sbyte** p6);

  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern uint GetLastError();

  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int TerminateProcess(void* p0, uint p1);

  /// <summary>
  /// This returns a null pointer on failure, and BBProcess.Kill checks for that before terminating.
  /// </summary>
  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void* OpenProcess(uint p0, int p1, uint p2);

  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int CloseHandle(void* p0);

  /// <summary>
  /// Process32FirstW starts and Process32NextW continues a walk over a snapshot handle, filling the
  /// caller's tagPROCESSENTRY32W. A zero return means there are no more entries or the call failed.
  /// </summary>
  [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int Process32NextW(void* p0, tagPROCESSENTRY32W* p1);

  [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int Process32FirstW(void* p0, tagPROCESSENTRY32W* p1);

  /// <summary>
  /// The snapshot handle returned here is what the Process32 functions read, and it should be
  /// released with CloseHandle.
  /// </summary>
  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void* CreateToolhelp32Snapshot(uint p0, uint p1);

  [DllImport("Kernel32.dll")]
  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern uint GetCurrentProcessId();
}
