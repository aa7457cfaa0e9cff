/*
 * Represents a Windows process by its id and name, and ends it through native Kernel32 calls
 * declared in Module. It finds the current process by matching the native current process id
 * against the entries from GetProcesses.
 */
namespace Mirilix
{
  public sealed partial class BBProcess
  {
    private int processId;
    private string processName;

    /// <summary>
    /// The constructor is private, so instances are created only inside this class.
    /// </summary>
    private BBProcess(int id, string processName)
    {
      this.processId = id;
      this.processName = processName;
    }

    public string ProcessName
    {
      get { return this.processName; }
    }

    public int Id
    {
      get { return this.processId; }
    }

    public void Kill()
    {
      unsafe
      {
        void* handle;

        // A null handle means the process could not be opened, so the failure goes to
        // Module.ThrowLastError before any termination is attempted.
        if ((handle = Module.OpenProcess(1u, 0, (uint)this.processId)) == null)
          Module.ThrowLastError();
        // The terminated process is given exit code 0.
        uint exitCode = 0;
        Module.TerminateProcess(handle, exitCode);
        if (handle != null)
          Module.CloseHandle(handle);
      }
    }

    public static BBProcess GetCurrentProcess()
    {
      uint currentId = Module.GetCurrentProcessId();
      BBProcess[] processes = BBProcess.GetProcesses();
      // This is a linear search of a fresh process list, compared by id only.
      for (int i = 0; i < processes.Length; i++)
      {
        if (processes[i].Id == (int)currentId)
          return processes[i];
      }
      // This is reached when no listed process has the current id.
      return null;
    }

    public static BBProcess[] GetProcesses()
    {
      return BBProcess.GetProcessesByName(null);
    }
  }
}
