using System;
using System.Threading;

public partial class ProcessRunner
{
	// Drops the processes that are no longer running, until the Stapler stops.
	private void MonitorProcesses()
	{
		Thread.CurrentThread.IsBackground = true;
		while (!ProcessRunner.Stopping)
		{
			try
			{
				lock (processes)
				{
					for (int i = processes.Count - 1; i >= 0; i--)
					{
						if (processes.Get(i).State != TrackedProcess.ProcessState.Running)
						{
							processes.RemoveAt(i);
						}
					}
				}
			}
			catch (Exception ex)
			{
				AppHost.Logger.Err("processHandler.MonitorProcesses", null, ex);
			}
			Thread.Sleep(500);
		}
	}

	internal partial class TrackedProcess
	{
		public enum ProcessState
		{
			NotStarted,
			Running,
			Exited,
			Closed,
			Killed
		}

		private ProcessState state;

		public bool Launch()
		{
			bool started = false;
			try
			{
				base.EnableRaisingEvents = true;
				startTime = DateTime.Now;
				started = base.Start();
				this.SetState(started ? ProcessState.Running : ProcessState.Exited);
			}
			catch (Exception ex)
			{
				this.SetState(ProcessState.Exited);
				AppHost.Logger.Err("processHandler.BBProcess.Launch", base.StartInfo.FileName, ex);
			}
			return started;
		}

		private void SetState(ProcessState value)
		{
			lock (this)
			{
				state = value;
			}
		}
	}
}
