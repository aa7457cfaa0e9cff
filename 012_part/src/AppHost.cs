using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Stapler.Tests")]

public partial class AppHost
{
	/// <summary>
	/// Sets up the log and message boxes, creates the main window, runs the command-line script
	/// and then the window (unless the script closed it).
	/// </summary>
	private void Run()
	{
		Logger = new Lager();
		Logger.Open("MicroBrew.log", "Mirilix Stapler", "");
		msgBox = new BBMsgBox("MicroBrew.MicroBrewResource", Assembly.GetExecutingAssembly(), GetHelpFile(), "Mirilix Stapler", Logger);

		SystemEvents.SessionEnding += new SessionEndingEventHandler(this.OnSessionEnding);
		SystemEvents.SessionEnded += new SessionEndedEventHandler(this.OnSessionEnded);

		mainForm = new MicroBrewForm();
		mainForm.Initialize();
		mainForm.GetService().RunScript(arguments);
		if (!mainForm.IsDisposed)
		{
			Application.Run(mainForm);
		}
	}
}

/// <summary>
/// Where the Windows session is (MicroBrewForm.GetCurrentSession).
/// </summary>
public enum SessionState
{
	Running,
	Ending
}
