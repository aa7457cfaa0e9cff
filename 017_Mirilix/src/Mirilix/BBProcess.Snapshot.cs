namespace Mirilix
{
  public sealed partial class BBProcess
  {
    public static unsafe BBProcess[] GetProcessesByName(string name)
    {
      System.Collections.ArrayList processes = new System.Collections.ArrayList();
      void* snapshot = Module.CreateToolhelp32Snapshot(2u, 0u);
      if (snapshot == (void*)-1)
        Module.ThrowLastError();
      tagPROCESSENTRY32W entry;
      entry.dwSize = (uint)sizeof(tagPROCESSENTRY32W);
      for (int more = Module.Process32FirstW(snapshot, &entry); more != 0; more = Module.Process32NextW(snapshot, &entry))
      {
        string exeFile = new string((char*)entry.szExeFile);
        if (name == null || string.Compare(exeFile, name, true) == 0)
          processes.Add(new BBProcess((int)entry.th32ProcessID, exeFile));
      }
      Module.CloseHandle(snapshot);
      return (BBProcess[])processes.ToArray(typeof(BBProcess));
    }
  }
}
