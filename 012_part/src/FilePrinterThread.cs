using System;
using System.Threading;

public partial class FilePrinter
{
	// Makes the Mirilix printer the default for the print that follows and has the background thread
	// put the old default back once the printing program has had its time (StartWaitTime).
	private static void StartBackgroundThread()
	{
		if (backgroundThread == null)
		{
			backgroundThread = new Thread(new ThreadStart(BackgroundThread));
			backgroundThread.IsBackground = true;
		}
		lock (backgroundThread)
		{
			if (!waitForDefaultRestore)
			{
				lastPrinter = GetMiriLixDefault();
			}
			int waitTime;
			AppConfig.RegistrySettings2.GetValue("StartWaitTime", out waitTime, 10);
			nextPrintTime = DateTime.Now.AddSeconds(waitTime);
			waitForDefaultRestore = lastPrinter != null;
			Monitor.Pulse(backgroundThread);
		}
		if (!backgroundThread.IsAlive)
		{
			backgroundThread.Start();
		}
	}
}
