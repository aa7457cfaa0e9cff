/*
 * Loads an image file and prints each of its page frames through a named printer driver, onto a
 * custom paper form sized to the image's physical dimensions. ConvertFile loads the image into the
 * shared `image` field and calls PrintImage. Printing then runs through the OnPrintPage and
 * OnEndPrint callbacks, and the image is disposed afterwards. AppHost holds the program entry
 * point, static message and help helpers that log their own failures, and session-end handlers
 * that exit the message loop. ProcessRunner launches external programs into a locked list and
 * holds back new launches while others are tracked. It can also wait for a launched program,
 * showing a hung-program dialog periodically.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using Mirilix.Brewery;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities;
using Mirilix.SDK;

/// <summary>
/// Holds one image at a time in `image`. OnEndPrint and the finally block in ConvertFile both
/// dispose it, and both leave the field null.
/// </summary>
internal class ImageConverter
{
	/// <summary>
	/// Raised by RaiseCompleted with a null sender and null arguments, after Print returns
	/// successfully.
	/// </summary>
	public System.EventHandler Completed;

	private System.Drawing.Image image;

	/// <summary>
	/// frameCount and currentFrame are set by PrintImage and advanced by OnPrintPage, which keeps
	/// track of the frame across successive PrintPage calls.
	/// </summary>
	private int frameCount;

	private int currentFrame;

	public ImageConverter()
	{
	}

	public void Reset()
	{
	}

	/// <summary>
	/// Passing true to FromFile applies the file's embedded colour management. FromFile throws
	/// OutOfMemoryException for files GDI+ cannot decode, and that case is swallowed; other
	/// exceptions still propagate after the finally block. Nothing is ever added to `result`, so
	/// the collection returned is always empty.
	/// </summary>
	public System.Collections.Specialized.StringCollection ConvertFile(string fileName)
	{
		System.Collections.Specialized.StringCollection result = new System.Collections.Specialized.StringCollection();
		try
		{
			try
			{
				image = System.Drawing.Image.FromFile(fileName, true);
				PrintImage(fileName);
			}
			catch (System.OutOfMemoryException)
			{
			}
		}
		finally
		{
			// OnEndPrint may already have disposed the image and set the field to null, so the
			// check avoids dereferencing null.
			if (image != null)
			{
				image.Dispose();
			}
			image = null;
		}
		return result;
	}

	/// <summary>
	/// Picks the encoder from the lowercased extension, so "A.JPEG" becomes ".jpeg" and is saved as
	/// JPEG. An extension not listed saves nothing, but the name is still returned.
	/// </summary>
	private string SaveInFormat(string fileName)
	{
		string extension = System.IO.Path.GetExtension(fileName).ToLower();
		switch (extension)
		{
		case ".bmp":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
			break;
		case ".png":
		case ".pne":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
			break;
		case ".tif":
		case ".tiff":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Tiff);
			break;
		case ".gif":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Gif);
			break;
		case ".jpg":
		case ".jfif":
		case ".jpe":
		case ".jpeg":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
			break;
		case ".emf":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Emf);
			break;
		case ".exif":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Exif);
			break;
		case ".wmf":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Wmf);
			break;
		case ".ico":
			image.Save(fileName, System.Drawing.Imaging.ImageFormat.Icon);
			break;
		}
		return fileName;
	}

	/// <summary>
	/// For a TIFF target, the first Save with the MultiFrame flag writes frame 0 and keeps the file
	/// open for appending. SaveAdd with FrameDimensionPage then appends pages 1 to n-1, giving one
	/// output path. Other formats get one file per page: "scan.png" with 3 pages produces
	/// scan-1.png, scan-2.png and scan-3.png, while a single page keeps the original name.
	/// SelectActiveFrame changes the shared image, because `source` is the same object.
	/// </summary>
	private System.Collections.Specialized.StringCollection SaveFrames(string fileName)
	{
		System.Collections.Specialized.StringCollection savedFiles = new System.Collections.Specialized.StringCollection();
		System.Drawing.Image source = image;
		int pageCount = source.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
		string extension = System.IO.Path.GetExtension(fileName).ToLower();
		if (extension == ".tif" || extension == ".tiff")
		{
			System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters(1);
			parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)System.Drawing.Imaging.EncoderValue.MultiFrame);
			System.Drawing.Imaging.ImageCodecInfo tiffCodec = null;
			foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders())
			{
				if (codec.MimeType == "image/tiff")
				{
					tiffCodec = codec;
					break;
				}
			}
			source.Save(fileName, tiffCodec, parameters);
			parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)System.Drawing.Imaging.EncoderValue.FrameDimensionPage);
			for (int page = 1; page < pageCount; page++)
			{
				source.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, page);
				source.SaveAdd(parameters);
			}
			savedFiles.Add(fileName);
		}
		else
		{
			string directory = System.IO.Path.GetDirectoryName(fileName);
			string baseName = System.IO.Path.GetFileNameWithoutExtension(fileName);
			string basePath = System.IO.Path.Combine(directory, baseName);
			for (int page = 0; page < pageCount; page++)
			{
				string target;
				if (pageCount > 1)
				{
					target = basePath + "-" + (page + 1).ToString() + extension;
				}
				else
				{
					target = fileName;
				}
				source.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, page);
				savedFiles.Add(SaveInFormat(target));
			}
		}
		return savedFiles;
	}

	/// <summary>
	/// Requires `image` to be loaded. If GetFrameCount throws, the code treats the image as a
	/// single page. The printer page size is reset both before and after the job.
	/// </summary>
	public bool PrintImage(string fileName)
	{
		Mirilix.SDK.PushbuttonPub.ResetPrinterPageSize();
		try
		{
			frameCount = image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
		}
		catch
		{
			frameCount = 1;
		}
		currentFrame = 0;
		Mirilix.Brewery.SystemPrinter printer = new Mirilix.Brewery.SystemPrinter();
		printer.DriverName = "MirilixPSDriver";
		double horizontalResolution = 100d;
		double verticalResolution = 100d;
		try
		{
			// Removes any form with this name left over from an earlier run before adding a new
			// one.
			printer.RemoveForm("ImageConverterCustom");
			horizontalResolution = image.HorizontalResolution;
			verticalResolution = image.VerticalResolution;
			// Pixels divided by dots per inch gives inches. For example, 300x150 pixels at 300 dpi
			// gives 1.0 by 0.5, and the clamp below raises the height to 1.0, so the form is never
			// smaller than 1 by 1.
			double width = image.Width / horizontalResolution;
			double height = image.Height / verticalResolution;
			if (width < 1d)
			{
				width = 1d;
			}
			if (height < 1d)
			{
				height = 1d;
			}
			// If the form cannot be added, the method returns false, and the finally block still
			// runs its cleanup.
			if (!printer.AddForm("ImageConverterCustom", width, height))
			{
				return false;
			}
			System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();
			document.PrinterSettings.PrinterName = printer.GetPrinterName();
			// The new form has to appear by name in the printer's paper sizes. If none matches,
			// the loop ends and the method returns false without printing.
			foreach (System.Drawing.Printing.PaperSize paperSize in document.PrinterSettings.PaperSizes)
			{
				if (paperSize.PaperName == "ImageConverterCustom")
				{
					document.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
					document.DefaultPageSettings.PaperSize = paperSize;
					document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
					document.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.OnEndPrint);
					document.DocumentName = System.IO.Path.GetFileName(fileName);
					// Print is synchronous: it calls OnPrintPage for each page and then
					// OnEndPrint, so Completed is raised only after the pages have been produced.
					document.Print();
					this.RaiseCompleted();
					return true;
				}
			}
		}
		finally
		{
			// Also runs on the successful return path, so the custom form is removed after every
			// attempt.
			printer.RemoveForm("ImageConverterCustom");
			Mirilix.SDK.PushbuttonPub.ResetPrinterPageSize();
		}
		return false;
	}

	protected void RaiseCompleted()
	{
		if (Completed != null)
		{
			Completed.Invoke(null, null);
		}
	}

	/// <summary>
	/// Fits the current frame to the page, keeps its aspect ratio, and centres it. For example, a
	/// 600x1200 frame on an 850x1100 page has aspect 0.5, so it gets height 1100 and width 550 and
	/// is drawn at x=150, y=0. Wide frames are fitted to the page width instead, and square frames
	/// fill the whole page bounds.
	/// </summary>
	private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
	{
		long height, width;
		double aspect;
		image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, currentFrame++);
		aspect = (double)image.Width / image.Height;
		if (aspect < 1d)
		{
			height = e.PageBounds.Height;
			width = (int)(aspect * height);
		}
		else if (aspect > 1d)
		{
			width = e.PageBounds.Width;
			height = (int)(1d / aspect * width);
		}
		else
		{
			height = e.PageBounds.Height;
			width = e.PageBounds.Width;
		}
		e.Graphics.DrawImage(image, (e.PageBounds.Width - width) / 2L, (e.PageBounds.Height - height) / 2L, width, height);
		// With 3 frames, pages are printed for frames 0, 1 and 2. After the third page
		// currentFrame equals 3, so HasMorePages becomes false.
		if (currentFrame < frameCount)
		{
			e.HasMorePages = true;
			return;
		}
		e.HasMorePages = false;
	}

	/// <summary>
	/// Releases the image once the print job ends, which is why ConvertFile's cleanup checks for
	/// null.
	/// </summary>
	private void OnEndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
	{
		if (image != null)
		{
			image.Dispose();
			image = null;
		}
	}
}

public partial class AppHost
{
	/// <summary>
	/// msgBox and Logger are static and shared by the static helpers. ShowMessage and ShowHelp
	/// catch and log any failure that comes from them.
	/// </summary>
	private static Mirilix.Utilities.GUI.BBMsgBox msgBox;

	public static Mirilix.Utilities.Lager Logger;

	private MicroBrewForm mainForm;

	private string arguments;

	/// <summary>
	/// Wraps the raw window handle so it can act as the dialog owner, and passes a single empty
	/// substitution value. If anything throws, the failure is logged and the default OK is
	/// returned.
	/// </summary>
	public static System.Windows.Forms.DialogResult ShowMessage(System.IntPtr hwnd, string errorId)
	{
		System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.OK;
		try
		{
			Mirilix.Utilities.WinWrapper owner = new Mirilix.Utilities.WinWrapper(hwnd);
			string[] values = new string[1];
			values[0] = "";
			result = msgBox.MsgBox((System.Windows.Forms.IWin32Window)owner, errorId, values);
		}
		catch (System.Exception ex)
		{
			Logger.Err("MicroBrew.MsgBox", "Hwnd=" + hwnd + " pErrorId=\"" + errorId + "\" : ", ex);
		}
		return result;
	}

	public static void ShowHelp(System.Windows.Forms.Control parent, int helpId)
	{
		try
		{
			msgBox.ShowHelp(parent, helpId);
		}
		catch (System.Exception ex)
		{
			Logger.Err("MicroBrew.Help", "pParent.Name=\"" + parent.Name + "\" pHelpId=" + helpId + " : ", ex);
		}
	}

	public AppHost(string args)
	{
		arguments = args;
	}

	/// <summary>
	/// Sets the shared session state to Ending before calling Exit, so the state is already in
	/// place while the forms close. OnSessionEnded below does the same.
	/// </summary>
	private void OnSessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
	{
		MicroBrewForm.SetCurrentSession(SessionState.Ending);
		System.Windows.Forms.Application.Exit();
	}

	private void OnSessionEnded(object sender, Microsoft.Win32.SessionEndedEventArgs e)
	{
		MicroBrewForm.SetCurrentSession(SessionState.Ending);
		System.Windows.Forms.Application.Exit();
	}

	/// <summary>
	/// Reads the HelpFile value under HKLM. It returns an empty string when the key is missing, and
	/// null when the key exists but has no such value.
	/// </summary>
	private static string GetHelpFile()
	{
		string helpFile = "";
		string keyPath = "Software\\Mirilix Software\\Pushbutton PDF\\Stapler";
		Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
		if (key != null)
		{
			helpFile = (string)key.GetValue("HelpFile");
			key.Close();
		}
		return helpFile;
	}

	/// <summary>
	/// WinForms needs a single-threaded apartment. The arguments are rejoined with a trailing space
	/// after each one, so ["a","b"] becomes "a b "; an argument that contains spaces is not quoted
	/// again. Any exception thrown by Run is logged under "main".
	/// </summary>
	[System.STAThreadAttribute]
	private static void Main(string[] args)
	{
		try
		{
			string joined = "";
			foreach (string arg in args)
			{
				joined += arg + " ";
			}
			{
				AppHost host = new AppHost(joined);
				host.Run();
			}
		}
		catch (System.Exception ex)
		{
			Logger.Err("main", "", ex);
		}
	}
}

public class AppStartup
{
	public AppStartup()
	{
	}
}

public partial class ProcessRunner
{
	private System.Threading.Thread monitorThread;

	private ProcessRunner.ProcessList processes;

	private DelayMessageBox delayDialog = new DelayMessageBox();

	/// <summary>
	/// Static flag, reset to false each time a ProcessRunner is constructed.
	/// </summary>
	public static bool Stopping;

	public int ProcessCount
	{
		get
		{
			return processes.Count;
		}
	}

	/// <summary>
	/// The list is created before the thread starts, because MonitorProcesses runs on that thread.
	/// IsBackground is not set, so the thread is a foreground thread.
	/// </summary>
	public ProcessRunner()
	{
		ProcessRunner.Stopping = false;
		processes = new ProcessRunner.ProcessList();
		monitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(MonitorProcesses));
		monitorThread.Start();
	}

	/// <summary>
	/// Returns the new process's position in the list, or -1 if the launch failed or threw.
	/// </summary>
	public int StartProgram(string fileName, string arguments, bool waitForExit)
	{
		int index = -1;
		try
		{
			ProcessRunner.TrackedProcess process = new ProcessRunner.TrackedProcess();
			process.StartInfo.FileName = fileName;
			process.StartInfo.Arguments = arguments;
			index = this.StartHelper(process, waitForExit);
		}
		catch (System.Exception ex)
		{
			AppHost.Logger.Err("processHandler.startProgram", null, ex);
		}
		return index;
	}

	public int StartVerb(string fileName, string verb, bool waitForExit)
	{
		int index = -1;
		try
		{
			ProcessRunner.TrackedProcess process = new ProcessRunner.TrackedProcess();
			process.StartInfo.FileName = fileName;
			process.StartInfo.Verb = verb;
			index = this.StartHelper(process, waitForExit);
		}
		catch (System.Exception ex)
		{
			AppHost.Logger.Err("processHandler.startVerb", null, ex);
		}
		return index;
	}

	/// <summary>
	/// Throttles launches while other processes are tracked. With the defaults, it polls every 100
	/// ms for up to 3 s, and stops early if idleReady turns false. If still busy, it shows the
	/// delay dialog modally until the 10 s mark, measured from the same start time. The process is
	/// added under the lock only when Launch succeeds. ArrayList.Add returns the position, and a
	/// later RemoveAt shifts the positions of any items after it.
	/// </summary>
	private int StartHelper(ProcessRunner.TrackedProcess process, bool waitForExit)
	{
		int index = -1;
		try
		{
			MicroBrewForm.idleReady = true;
			System.DateTime startTime = System.DateTime.Now;
			int preWait;
			AppConfig.RegistrySettings2.GetValue("StartPreWait", out preWait, 3);
			int waitTime;
			AppConfig.RegistrySettings2.GetValue("StartWaitTime", out waitTime, 10);
			int stepSize;
			AppConfig.RegistrySettings2.GetValue("WaitStepSize", out stepSize, 100);
			System.DateTime preWaitEnd = startTime.AddSeconds(preWait);
			while (processes.Count > 0 && (System.DateTime.Now <= preWaitEnd && MicroBrewForm.idleReady))
			{
				System.Threading.Thread.Sleep(stepSize);
			}
			if (processes.Count > 0 && MicroBrewForm.idleReady)
			{
				delayDialog.Deadline = startTime.AddSeconds(waitTime);
				delayDialog.ShowDialog();
			}
			if (process.Launch())
			{
				lock (processes)
				{
					index = processes.Add(process);
				}
				if (waitForExit && !process.HasExited)
				{
					process.WaitForExitWithDialog();
				}
			}
		}
		catch (System.Exception ex)
		{
			AppHost.Logger.Err("processHandler.startHelper", null, ex);
		}
		return index;
	}

	/// <summary>
	/// A thin wrapper over ArrayList. Its enumerator reads the live Count and does no version
	/// check, so changing the list during enumeration does not throw.
	/// </summary>
	private class ProcessList : System.Collections.IEnumerable
	{
		private System.Collections.ArrayList items;

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public ProcessList()
		{
			items = new System.Collections.ArrayList();
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public int Add(ProcessRunner.TrackedProcess process)
		{
			return items.Add(process);
		}

		public ProcessRunner.TrackedProcess Get(int index)
		{
			return (ProcessRunner.TrackedProcess)items[index];
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new ProcessRunner.ProcessList.ProcessListEnumerator(this);
		}

		private class ProcessListEnumerator : System.Collections.IEnumerator
		{
			private int position;

			private ProcessRunner.ProcessList list;

			public ProcessListEnumerator(ProcessRunner.ProcessList list)
			{
				this.position = -1;
				this.list = list;
			}

			public void Reset()
			{
				this.position = -1;
			}

			public object Current
			{
				get
				{
					return list.Get(this.position);
				}
			}

			/// <summary>
			/// Position starts at -1. With 2 items, MoveNext goes from -1 to 0 (true), then 0 to 1
			/// (true), then returns false because 2 is not less than 2.
			/// </summary>
			public bool MoveNext()
			{
				if (this.position + 1 < list.Count)
				{
					this.position++;
					return true;
				}
				return false;
			}
		}
	}

	internal partial class TrackedProcess : System.Diagnostics.Process
	{
		private HungProgramDialog hungDialog;

		private System.DateTime startTime;

		private string exeName;

		/// <summary>
		/// Subscribes OnExited so the state becomes Exited when the process ends.
		/// </summary>
		public TrackedProcess()
		{
			hungDialog = new HungProgramDialog();
			state = ProcessState.NotStarted;
			exeName = null;
			base.Exited += new System.EventHandler(this.OnExited);
		}

		public ProcessRunner.TrackedProcess.ProcessState State
		{
			get
			{
				return state;
			}
		}

		public System.TimeSpan Elapsed
		{
			get
			{
				return System.DateTime.Now.Subtract(startTime);
			}
		}

		/// <summary>
		/// The state is set to Killed before Kill, so it is recorded even if Kill throws. If the
		/// Exited event fires afterwards, OnExited overwrites it with Exited.
		/// </summary>
		public void Terminate()
		{
			try
			{
				this.SetState(ProcessState.Killed);
				if (!base.HasExited)
				{
					base.Kill();
				}
			}
			catch (System.Exception ex)
			{
				AppHost.Logger.Err("processHandler.BBProcess.Kill", null, ex);
			}
		}

		/// <summary>
		/// Process.Close releases this object's resources for the process; it does not itself ask
		/// the program to exit.
		/// </summary>
		public void CloseGracefully()
		{
			try
			{
				this.SetState(ProcessState.Closed);
				if (!base.HasExited)
				{
					base.Close();
				}
			}
			catch (System.Exception ex)
			{
				AppHost.Logger.Err("processHandler.BBProcess.Close", null, ex);
			}
		}

		/// <summary>
		/// Polls in 50 ms steps, and ticks wraps every 40 timeouts, so the hung-program dialog
		/// opens about every 2 s. It is shown modally, owned by the main form's native handle.
		/// DoEvents between polls keeps this thread's message loop running.
		/// </summary>
		public void WaitForExitWithDialog()
		{
			try
			{
				int ticks = 0;
				while (!base.WaitForExit(50))
				{
					ticks = (ticks + 1) % 40;
					if (ticks == 0)
					{
						Mirilix.Utilities.WinWrapper owner = new Mirilix.Utilities.WinWrapper(MicroBrewForm.nativeHandle);
						hungDialog.Process(this);
						hungDialog.ShowDialog((System.Windows.Forms.IWin32Window)owner);
					}
					System.Windows.Forms.Application.DoEvents();
				}
				this.SetState(ProcessState.Exited);
			}
			catch (System.Exception ex)
			{
				AppHost.Logger.Err("processHandler.BBProcess.WaitForExit(void)", null, ex);
			}
		}

		/// <summary>
		/// Returns true only if the process exits within the given time; in that case the state is
		/// also recorded as Exited.
		/// </summary>
		public bool WaitUpTo(int milliseconds)
		{
			bool exited = false;
			try
			{
				exited = base.WaitForExit(milliseconds);
				if (exited)
				{
					this.SetState(ProcessState.Exited);
				}
			}
			catch (System.Exception ex)
			{
				AppHost.Logger.Err("processHandler.BBProcess.Start", null, ex);
			}
			return exited;
		}

		/// <summary>
		/// The result is cached in exeName. Names ending in .exe or .com are used directly.
		/// Otherwise the extension's default value gives a ProgID, and that ProgID's
		/// shell\print\command default value gives a command line, whose program path is then
		/// extracted. A value shorter than 2 characters is returned as it is.
		/// </summary>
		private string GetExeName()
		{
			try
			{
				if (exeName != null)
				{
					return exeName;
				}
				if (base.StartInfo.FileName == null)
				{
					return null;
				}
				string extension = System.IO.Path.GetExtension(base.StartInfo.FileName);
				if (extension == "")
				{
					return null;
				}
				if (string.Equals(extension, ".exe", System.StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".com", System.StringComparison.OrdinalIgnoreCase))
				{
					exeName = base.StartInfo.FileName;
					return exeName;
				}
				string progId;
				if (!AppConfig.ReadValue(Microsoft.Win32.Registry.ClassesRoot, extension, "", out progId))
				{
					return null;
				}
				if (!AppConfig.ReadValue(Microsoft.Win32.Registry.ClassesRoot, progId + "\\shell\\print\\command", "", out exeName))
				{
					return null;
				}
				if (exeName == null)
				{
					return null;
				}
				if (exeName.Length < 2)
				{
					return exeName;
				}
				int closingQuote;
				// For a quoted command such as "\"C:\\App\\x.exe\" /p \"%1\"", the result is
				// C:\App\x.exe. A missing closing quote makes IndexOf return -1, and the result is
				// an empty string.
				if (exeName[0] == '"')
				{
					closingQuote = exeName.IndexOf('"', 1);
					if (closingQuote < 1 || closingQuote > exeName.Length)
					{
						exeName = "";
						return "";
					}
					exeName = exeName.Substring(1, closingQuote - 1);
					return exeName;
				}
				// For an unquoted command, the text before the first space is used, so
				// "notepad.exe /p %1" gives notepad.exe. With no space, the whole value is
				// returned.
				int space = exeName.IndexOf(' ', 0);
				if (space < 0)
				{
					return exeName;
				}
				if (space > exeName.Length)
				{
					exeName = "";
					return "";
				}
				exeName = exeName.Substring(0, space);
				return exeName;
			}
			catch (System.Exception ex)
			{
				AppHost.Logger.Err("BBProcess.exename.get", null, ex);
			}
			return null;
		}

		/// <summary>
		/// Resolves the executable name into the cached field on exit if it is not known yet; the
		/// return value is not used. Then it marks the process as Exited.
		/// </summary>
		private void OnExited(object sender, System.EventArgs e)
		{
			if (exeName == null)
			{
				this.GetExeName();
			}
			state = ProcessState.Exited;
		}
	}
}
