using System;
using System.Diagnostics;
using Mirilix;
using Xunit;

public class BBProcessTests
{
    [Fact]
    public void GetCurrentProcess_FindsThisProcessInTheProcessList()
    {
        BBProcess current = BBProcess.GetCurrentProcess();

        Assert.Equal(Process.GetCurrentProcess().Id, current.Id);
        Assert.Contains(BBProcess.GetProcesses(), p => p.Id == current.Id && p.ProcessName == current.ProcessName);
    }

    [Fact]
    public void Kill_EndsAProcessFoundByName_AndThrowsOnceItIsGone()
    {
        using (Process sleep = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
        {
            BBProcess found = null;
            for (int i = 0; i < 100 && found == null; i++, System.Threading.Thread.Sleep(50))   // until the child has exec'd
                found = Array.Find(BBProcess.GetProcessesByName("SLEEP"), p => p.Id == sleep.Id);

            found.Kill();

            Assert.True(sleep.WaitForExit(10000));
            Assert.Throws<InvalidOperationException>(() => found.Kill());
        }
    }
}
