using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public partial class MicroBrewForm
{
	private static SessionState currentSession;

	public MicroBrewForm()
	{
		InitializeComponent();

		config = new MicroBrewService(this);
		commandBox = new CommandDialog();
		typeBox = new TypeDialog();
		settingsDialog = new SettingsDialog();
		extErrorForm = new UnknownMimeTypeErrorDialog();
		printForm = new MimeConfigurationDialog();

		CommandHist = new ArrayList();
		commandIndex = -1;
		dNames = new ArrayList();
		theLock = new object();
		storeShareHeight = -1;
		firstTime = true;
		lastActivity = DateTime.Now;
		// Plots the drawing AutoCAD opened to the Mirilix PDF printer and quits (dragDropHelper, .dwg without the plug-in).
		AcadScript = "-PLOT\nN\nModel\n\nMirilix PDF\nN\nN\nY\nQUIT\nY\n";

		currentSession = SessionState.Running;
		fileNameStatus = statusBarPanel1;
		fileNameStatus.Text = "Idle";
		nativeHandle = Handle;

		TypeComboBox.Items.AddRange(BrewService.OutputTypes);
		fileQueue = new FileQueue();
		fileQueue.Dock = DockStyle.Fill;
		bbSharePanel1.PanelOne.Controls.Add(fileQueue);
		bbSharePanel1.PanelTwo.Controls.Add(panelConsole);

		printThread = new Thread(new ThreadStart(dragDropWorkerThread));
		printThread.IsBackground = true;
		printThread.Start();
	}

	// Once a second: after five idle minutes the working set is trimmed.
	private void timer2_Tick(object sender, EventArgs e)
	{
		try
		{
			if (brewInProgress || dNames.Count > 0)
			{
				lastActivity = DateTime.Now;
				idleTicks = 0;
				return;
			}
			idleTicks++;
			if (idleTicks >= 300 && DateTime.Now.Subtract(lastActivity).TotalMinutes >= 5)
			{
				idleTicks = 0;
				lastActivity = DateTime.Now;
				ReduceMemoryUsage();
			}
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.timer2_Tick", null, exc);
		}
	}

	/// <summary>
	/// A print job from the Mirilix printer (temp&lt;n&gt;.mxB): queued when Binding is on, else brewed;
	/// the job's title (its %%Title line) names it. Wakes a drag-and-drop worker waiting for its print job.
	/// </summary>
	private bool Initiate_new_dragInvoke(string path)
	{
		try
		{
			lastActivity = DateTime.Now;
			if (!File.Exists(path))
			{
				AppHost.Logger.Log("FormMicroBrew.Initiate_new_dragInvoke", "Print job not found: " + path);
				return false;
			}
			string title = Path.GetFileNameWithoutExtension(path);
			using (StreamReader reader = new StreamReader(path))
			{
				string line;
				for (int i = 0; i < 50 && (line = reader.ReadLine()) != null; i++)
				{
					if (line.StartsWith("%%Title:"))
					{
						title = line.Substring(8).Trim().Trim('(', ')');
						break;
					}
				}
			}
			config.RunScript("file=\"" + path + "\" applinkname=\"" + title.Replace("\"", "") + "\" " + (this.FormVisible ? "add" : "brew"));
			SignalChange(path);
			return true;
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.Initiate_new_dragInvoke", path, exc);
		}
		return false;
	}

	// Session end: remember it, stop the process monitor and leave.
	private void exitHelper(int exitCode)
	{
		try
		{
			SetCurrentSession(SessionState.Ending);
			ProcessRunner.Stopping = true;
			Environment.ExitCode = exitCode;
			Application.Exit();
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.exitHelper", null, exc);
		}
	}
}
