using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static FormTestHelpers;

// The Stapler's other ways in (012): dropped files by type, print-job messages, the Print Customizer.
public class DropTests
{
	public DropTests()
	{
		new StaplerTests();
	}

	static MicroBrewForm ShownForm()
	{
		var form = new MicroBrewForm();
		form.Initialize();
		form.Show();
		Field<CheckBox>(form, "checkBox1").Checked = true;
		return form;
	}

	[Theory]
	[InlineData(".ps", "GhostScript")]
	[InlineData(".PDF", "GhostScript")]
	[InlineData(".jpg", "ImageConverter")]
	[InlineData(".doc", "Word")]
	[InlineData(".xls", "Excel")]
	[InlineData(".ppt", "PowerPoint")]
	[InlineData(".dwf", "DwfConverter")]
	[InlineData(".mxB", null)]
	public void ExtCheck_PicksTheConverterOfTheExtension(string extension, string converter)
	{
		using (var form = new MicroBrewForm())
			Assert.Equal(converter, Call(form, "ExtCheck", extension));
	}

	[Fact]
	public void DroppedDwfAndPostScript_AreQueuedByTheWorker()
	{
		string printDwf = Path.Combine(Path.GetDirectoryName(new Uri(typeof(DropTests).Assembly.CodeBase).LocalPath), "PrintDWF.exe");
		Registry.LocalMachine.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\DWF").SetValue("BBDWFPrint", printDwf);
		string dwf = Path.Combine(Path.GetTempPath(), "stapler-tests", "plan.dwf");
		File.WriteAllText(dwf, "(DWF V00.55)");
		string ps = StaplerTests.Ps("drop-b.ps", "B1");
		Control.CheckForIllegalCrossThreadCalls = true;	// the worker hands the form's work to the form's thread
		try
		{
			using (var form = ShownForm())
			{
				Call(form, "addDragDropNames", (object)new[] { dwf, ps });
				for (int i = 0; i < 300 && MicroBrewForm.fileQueue.Count() < 2; i++) { Application.DoEvents(); Thread.Sleep(100); }

				Assert.Equal(2, MicroBrewForm.fileQueue.Count());
				Assert.EndsWith("plan_1_0.ps", MicroBrewForm.fileQueue.FileNameOf(0));
				Assert.Equal("GhostScript", MicroBrewForm.fileQueue.ApplinknameOf(1));
				Assert.EndsWith("plan_1_0.ps", Field<TextBox>(form, "destinationFileBox").Text);
			}
		}
		finally
		{
			Control.CheckForIllegalCrossThreadCalls = false;
		}
	}

	// Drops the file on the shown Stapler and runs its message loop until a job is queued (or 30 s pass).
	static void DropAndWaitForAJob(string file)
	{
		RunUntilQueued(1, form => Call(form, "addDragDropNames", (object)new[] { file }));
	}

	// Runs start on the shown Stapler, then its message loop until count jobs are queued (or 30 s pass).
	static void RunUntilQueued(int count, Action<MicroBrewForm> start)
	{
		using (var form = ShownForm())
		{
			int ticks = 0;
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				if (ticks++ == 0)
					start(form);
				else if (MicroBrewForm.fileQueue.Count() >= count || ticks > 300)
				{
					timer.Stop();
					form.Close();
				}
			};
			timer.Start();
			Application.Run(form);
		}
	}

	// The image is printed on the Mirilix PDF printer (Mono's printing, the printer's stand-in); its port posts the job
	// to the Stapler's window, whose message loop queues it; stapled, the page has the image's size.
	[Fact]
	public void DroppedImage_ComesBackAsAPrintJob_AndStaplesToAPageOfItsSize()
	{
		string png = Path.Combine(Path.GetTempPath(), "stapler-tests", "photo.png"), output = Path.ChangeExtension(png, ".pdf");
		File.Delete(output);
		using (var bitmap = new Bitmap(288, 144)) // 3 x 1.5 inches at 96 dpi
			bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);

		DropAndWaitForAJob(png);

		Assert.Equal(1, MicroBrewForm.fileQueue.Count());
		string job = MicroBrewForm.fileQueue.FileNameOf(0);
		Assert.Matches(@"temp\d+\.mxB$", job);
		using (var form = new MicroBrewForm())
		{
			form.Initialize();
			form.GetService().RunScript("file=\"" + job + "\" add defaultname=\"" + output + "\"");
			Call(form, "BrewButton_Click", form, EventArgs.Empty);
		}
		Assert.Matches(@"Page size: +216 x 108 pts", ScratchFolder.Tool("pdfinfo", "\"" + output + "\""));
		File.Delete(job);
	}

	// A .dwg with no AutoCAD plug-in: AutoCAD (its stand-in, the program of HKCR's .dwg open command) runs the
	// Stapler's plot script; the plot comes back from the printer as a print job titled with the drawing's name.
	[Fact]
	public void DroppedDwg_IsPlottedByAutoCad_AndComesBackAsAPrintJob()
	{
		string acad = Path.Combine(Path.GetDirectoryName(new Uri(typeof(DropTests).Assembly.CodeBase).LocalPath), "acad.exe");
		Registry.ClassesRoot.CreateSubKey(".dwg").SetValue("", "StaplerTestDwg");
		Registry.ClassesRoot.CreateSubKey(@"StaplerTestDwg\shell\open\command").SetValue("", "\"" + acad + "\" \"%1\"");
		string dwg = Path.Combine(Path.GetTempPath(), "stapler-tests", "house.dwg");
		File.WriteAllText(dwg, "AC1018");

		DropAndWaitForAJob(dwg);

		Registry.ClassesRoot.DeleteSubKeyTree(".dwg");
		Registry.ClassesRoot.DeleteSubKeyTree("StaplerTestDwg");
		Assert.Equal(1, MicroBrewForm.fileQueue.Count());
		Assert.Equal("house", MicroBrewForm.fileQueue.ApplinknameOf(0));
		File.Delete(MicroBrewForm.fileQueue.FileNameOf(0));
	}

	[Fact]
	public void UnknownType_ShowsThePrintErrorAndAbortStopsTheRest()
	{
		AppConfig.AppSettings.SetParm("UnknownExtentionError", true);
		string unknown = Path.Combine(Path.GetTempPath(), "stapler-tests", "notes.zzunknown");
		File.WriteAllText(unknown, "x");
		string ps = StaplerTests.Ps("after-abort.ps", "C1");
		using (var form = ShownForm())
		{
			var dialog = Field<UnknownMimeTypeErrorDialog>(form, "extErrorForm");
			var timer = new System.Windows.Forms.Timer { Interval = 300 };
			timer.Tick += (s, e) => { if (dialog.Visible) { timer.Stop(); dialog.DialogResult = DialogResult.Abort; } };
			timer.Start();

			Call(form, "dragDropHelper", (object)new[] { unknown, ps });

			Assert.Contains(".zzunknown", dialog.GetErrorText());
			Assert.Equal(0, MicroBrewForm.fileQueue.Count());
		}
	}

	[Fact]
	public void PrintJobMessage_QueuesTheJobUnderItsTitle()
	{
		Directory.CreateDirectory(MicroBrewForm.tempFolder);
		File.WriteAllText(Path.Combine(MicroBrewForm.tempFolder, "temp7.mxB"), "%!PS-Adobe-3.0\n%%Title: (Quarterly Report)\nshowpage\n");
		using (var form = ShownForm())
		{
			Message message = Message.Create(MicroBrewForm.nativeHandle, 1025 + 7, IntPtr.Zero, IntPtr.Zero);

			Assert.True(form.PreFilterMessage(ref message));

			Assert.Equal(1, MicroBrewForm.fileQueue.Count());
			Assert.EndsWith("temp7.mxB", MicroBrewForm.fileQueue.FileNameOf(0));
			Assert.Equal("Quarterly Report", MicroBrewForm.fileQueue.ApplinknameOf(0));
		}
	}

	// The printer's port hands out no job temp0 or temp2: their messages (1025, 1027) are Mono's own, posted on every
	// mouse enter, which would queue such a job again each time.
	[Fact]
	public void PrintJobs_TakeNoSlotOfMonosOwnMessages()
	{
		Directory.CreateDirectory(MicroBrewForm.tempFolder);
		foreach (string old in Directory.GetFiles(MicroBrewForm.tempFolder, "temp*.mxB"))
			File.Delete(old);
		string ps = StaplerTests.Ps("job.ps", "J1");

		RunUntilQueued(2, form => { Mirilix.Stubs.PdfPrinter.PrintFile(ps, "One"); Mirilix.Stubs.PdfPrinter.PrintFile(ps, "Two"); });

		string jobs = MicroBrewForm.fileQueue.FileNameOf(0) + " " + MicroBrewForm.fileQueue.FileNameOf(1);
		Assert.Contains("temp1.mxB", jobs);
		Assert.Contains("temp3.mxB", jobs);
	}

	// A print job is PostScript whatever its title: one titled "Word" is stapled by Ghostscript (Binding off: brewed at once).
	[Fact]
	public void PrintJobTitledWord_IsStapledAsPostScript()
	{
		Directory.CreateDirectory(MicroBrewForm.tempFolder);
		File.WriteAllText(Path.Combine(MicroBrewForm.tempFolder, "temp9.mxB"), "%!PS-Adobe-3.0\n%%Title: (Word)\n/Helvetica findfont 20 scalefont setfont 72 700 moveto (Memo) show showpage\n");
		string output = Path.Combine(Path.GetTempPath(), "stapler-tests", "word-job.pdf");
		File.Delete(output);
		using (var form = new MicroBrewForm())
		{
			form.Initialize();
			form.GetService().RunScript("defaultname=\"" + output + "\"");
			Message message = Message.Create(MicroBrewForm.nativeHandle, 1025 + 9, IntPtr.Zero, IntPtr.Zero);

			form.PreFilterMessage(ref message);
		}
		Assert.Equal("Memo", StaplerTests.PdfText(output));
	}

	// Tools > Advanced > Print Customizer... opens and paints (its Add button shows image 0 of imageList1).
	[Fact]
	public void PrintCustomizer_OpensFromTheToolsMenu()
	{
		bool painted = false;
		using (var form = ShownForm())
		{
			WhenShown<MimeConfigurationDialog>(dialog => { dialog.Refresh(); painted = true; dialog.Close(); });

			Field<MenuItem>(form, "printCustomizerMenuItem").PerformClick();
		}
		Assert.True(painted);
	}

	[Fact]
	public void PrintCustomizerAssociation_IsAppliedAndThenRestored()
	{
		const string custom = @"SOFTWARE\Mirilix Software\Brewery\V45\CLASSES_ROOT";
		Registry.CurrentUser.CreateSubKey(@"software\classes\.zzq").SetValue("", "OriginalZzq");
		using (var first = new MimeConfigurationDialog())
		{
			var item = new FileTypeItem { TypeName = "StaplerZzq" };
			item.AddCommand("print");
			item.Command.setFullPrimaryProgramName("/usr/bin/zzqprint");
			item.AddExtension(".zzq");
			Field<MimeTypeListView>(first, "CustomMimeTypes").AddEntry(item);
		}
		Assert.Equal("StaplerZzq", Registry.CurrentUser.OpenSubKey(custom + @"\.zzq").GetValue(""));

		using (var printForm = new MimeConfigurationDialog())
		{
			Assert.True(printForm.ApplyAssociation(".zzq"));
			Assert.Equal("StaplerZzq", Registry.CurrentUser.OpenSubKey(@"software\classes\.zzq").GetValue(""));
			Assert.Equal("\"/usr/bin/zzqprint\" \"%1\"", Registry.CurrentUser.OpenSubKey(@"software\classes\StaplerZzq\shell\print\command").GetValue(""));

			printForm.DeleteAssociation(".zzq");
		}
		Assert.Equal("OriginalZzq", Registry.CurrentUser.OpenSubKey(@"software\classes\.zzq").GetValue(""));
		Assert.Null(Registry.CurrentUser.OpenSubKey(@"software\classes\StaplerZzq"));
		Registry.CurrentUser.DeleteSubKeyTree(custom + @"\StaplerZzq");
		Registry.CurrentUser.DeleteSubKeyTree(custom + @"\.zzq");
	}

	// Print programs are tracked: the next one waits behind the countdown while an earlier one still runs, and one that
	// does not exit brings up "Program Not Responding", whose End Program kills it.
	[Fact]
	public void PrintPrograms_WaitBehindTheCountdown_AndAHungOneCanBeEnded()
	{
		AppConfig.RegistrySettings2.SetParm("StartPreWait", "1");
		AppConfig.RegistrySettings2.SetParm("StartWaitTime", "3");
		var runner = new ProcessRunner();
		runner.StartProgram("/bin/sleep", "5", false);
		bool countdownShown = false;
		var timer = new System.Windows.Forms.Timer { Interval = 200 };
		timer.Tick += (s, e) =>
		{
			foreach (Form open in Application.OpenForms)
			{
				if (open is DelayMessageBox && open.Visible && !countdownShown)
				{
					countdownShown = true;
					// a desktop's window manager activates the shown dialog, which starts its countdown; Xvfb has none
					typeof(Form).GetMethod("OnActivated", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(open, new object[] { EventArgs.Empty });
				}
				if (open is HungProgramDialog && open.Visible)
					Field<Button>(open, "endButton").PerformClick();
			}
		};
		timer.Start();
		var watch = Stopwatch.StartNew();

		Assert.Equal(1, runner.StartProgram("/bin/sleep", "60", true));

		timer.Stop();
		Assert.True(countdownShown);
		Assert.InRange(watch.Elapsed.TotalSeconds, 3, 30);
	}

	[Fact]
	public void ShellPrint_MakesTheMirilixPrinterDefault_ThenRestoresTheOldOne()
	{
		const string nt = @"Software\Microsoft\Windows NT\CurrentVersion\";
		Registry.CurrentUser.CreateSubKey(nt + "Devices").SetValue("Mirilix PDF", "winspool,MIRILIX:");
		Registry.CurrentUser.CreateSubKey(nt + "Windows").SetValue("Device", "Office Laser,winspool,Ne01:");
		AppConfig.RegistrySettings2.SetParm("StartWaitTime", "1");
		// a print of another test may still have the old default to put back: let it finish first
		System.Reflection.FieldInfo pending = typeof(FilePrinter).GetField("waitForDefaultRestore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		for (int i = 0; i < 150 && (bool)pending.GetValue(null); i++)
			Thread.Sleep(100);
		Registry.ClassesRoot.CreateSubKey(".zzp").SetValue("", "ZzpFile");
		Registry.ClassesRoot.CreateSubKey(@"ZzpFile\shell\print\command").SetValue("", "\"/bin/true\" \"%1\"");
		string file = Path.Combine(Path.GetTempPath(), "stapler-tests", "sheet.zzp");
		File.WriteAllText(file, "x");

		Assert.Null(FilePrinter.Print(file));

		Assert.Equal("Mirilix PDF,winspool,MIRILIX:", Registry.CurrentUser.OpenSubKey(nt + "Windows").GetValue("Device"));
		for (int i = 0; i < 100 && (string)Registry.CurrentUser.OpenSubKey(nt + "Windows").GetValue("Device") != "Office Laser,winspool,Ne01:"; i++)
			Thread.Sleep(100);
		Assert.Equal("Office Laser,winspool,Ne01:", Registry.CurrentUser.OpenSubKey(nt + "Windows").GetValue("Device"));
		Registry.ClassesRoot.DeleteSubKeyTree(".zzp");
		Registry.ClassesRoot.DeleteSubKeyTree("ZzpFile");
	}
}
