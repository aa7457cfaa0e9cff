using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static FormTestHelpers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The Stapler (012): the command line, the main window's Staple, the settings it keeps, its script language and engine errors.
public class StaplerTests
{
	static readonly string Dir = Path.Combine(Path.GetTempPath(), "stapler-tests");

	public StaplerTests()
	{
		Directory.CreateDirectory(Dir);
		AppHost.Logger = new Mirilix.Utilities.Lager();
		AppConfig.AppSettings.SetParm("ErrorPopups", false);
		AppConfig.AppSettings.SetParm("PromptForFileName", false);
	}

	internal static string Ps(string name, params string[] pages)
	{
		string path = Path.Combine(Dir, name);
		string text = "%!PS\n/Helvetica findfont 20 scalefont setfont\n";
		foreach (string page in pages)
			text += "72 700 moveto (" + page + ") show showpage\n";
		File.WriteAllText(path, text);
		return path;
	}

	// The text of a PDF's pages, in order (Ghostscript's text device).
	internal static string PdfText(string pdf)
	{
		string text = ScratchFolder.Tool("gs", "-q -dBATCH -dNOPAUSE -sDEVICE=txtwrite -sOutputFile=- \"" + pdf + "\"");
		return string.Join(" ", text.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void CommandLineScript_StaplesTheFilesIntoOnePdf_AndExits()
	{
		string a = Ps("cl-a.ps", "A1", "A2"), b = Ps("cl-b.ps", "B1"), output = Path.Combine(Dir, "cl-out.pdf");
		File.Delete(output);
		string[] args = { "file=\"" + a + "\"", "file=\"" + b + "\"", "defaultname=\"" + output + "\"", "brew", "exit" };

		typeof(AppHost).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });

		Assert.Equal("A1 A2 B1", PdfText(output));
	}

	[Fact]
	public void Staple_WithBinding_JoinsTheQueuedFilesInOrderAtTheDestination()
	{
		string a = Ps("st-a.ps", "A1"), b = Ps("st-b.ps", "B1", "B2"), output = Path.Combine(Dir, "st-out.pdf");
		File.Delete(output);
		using (var form = new MicroBrewForm())
		{
			form.Initialize();
			form.GetService().RunScript("file=\"" + a + "\" add");
			form.GetService().RunScript("file=\"" + b + "\" add");
			form.GetService().RunScript("defaultname=\"" + output + "\"");

			Call(form, "BrewButton_Click", form, EventArgs.Empty);

			Assert.Equal(2, MicroBrewForm.fileQueue.Count());
			Assert.Equal("A1 B1 B2", PdfText(output));
		}
	}

	[Fact]
	public void StayOnTop_IsKeptForTheNextStart()
	{
		AppConfig.AppSettings.SetParm("StayOnTop", false);
		using (var form = new MicroBrewForm())
			Field<MenuItem>(form, "stayOnTopMenuItem").PerformClick();

		using (var next = new MicroBrewForm())
		{
			Call(next, "FormMicroBrew_Load", next, EventArgs.Empty);
			Assert.True(next.TopMost);
		}
	}

	[Theory]
	[InlineData("file", Token.SCANFile, "file")]
	[InlineData("TYPE", Token.SCANMimeType, "TYPE")]
	[InlineData("defaultname", Token.SCANDefaultName, "defaultname")]
	[InlineData("joboptions", Token.SCANSetJobOptions, "joboptions")]
	[InlineData("applinkname", Token.SCANApplicationLinkName, "applinkname")]
	[InlineData("script", Token.SCANScript, "script")]
	[InlineData("command", Token.SCANCommand, "command")]
	[InlineData("run", Token.SCANRun, "run")]
	[InlineData("display", Token.SCANDisplay, "display")]
	[InlineData("brew", Token.SCANBrew, "brew")]
	[InlineData("register", Token.SCANRegister, "register")]
	[InlineData("about", Token.SCANAbout, "about")]
	[InlineData("clear", Token.SCANClear, "clear")]
	[InlineData("values", Token.SCANValues, "values")]
	[InlineData("reset", Token.SCANReset, "reset")]
	[InlineData("add", Token.SCANAdd, "add")]
	[InlineData("save", Token.SCANSave, "save")]
	[InlineData("help", Token.SCANHelp, "help")]
	[InlineData("?", Token.SCANHelp, "?")]
	[InlineData("quit", Token.SCANExit, "quit")]
	[InlineData("exit", Token.SCANExit, "exit")]
	[InlineData("=", Token.SCANEquals, "=")]
	[InlineData("+p", Token.SCANLongFlag, "+p")]
	[InlineData("-d", Token.SCANShortSwitch, "-d")]
	[InlineData("+f", Token.SCANShortFlag, "+f")]
	[InlineData("-k", Token.SCANLongSwitch, "-k")]
	[InlineData("+e", Token.SCANLongNotFlag, "+e")]
	[InlineData("-v", Token.SCANShortNotFlag, "-v")]
	[InlineData("+x", Token.SCANShortNotSwitch, "+x")]
	[InlineData("\"C:\\a b=c.ps\"", Token.SCANLiteral, "C:\\a b=c.ps")]
	[InlineData("\"\"", Token.SCANLiteral, "")]
	[InlineData("a#b(1).ps", Token.SCANLiteral, "a#b(1).ps")]
	[InlineData("hello.ps", Token.SCANLiteral, "hello.ps")]
	[InlineData("\"open", Token.SCANError, "\"o")]
	public void Tokenizer_ReadsEachKeywordFlagAndString(string input, int type, string text)
	{
		Token token = new Tokenizer(new StringReader(input)).NextToken();

		Assert.Equal(type, token.TokenType);
		Assert.Equal(text, token.Text);
	}

	class RecordingService : BrewService
	{
		public string Errors = "";
		public override void ErrorLn(string s) { Errors += s + "\n"; }
		public override void Error(string s) { Errors += s + "\n"; }
		public override void Error(Exception e) { Errors += e.Message + "\n"; }
		public override void WriteLn(string s) { }
		public override void Write(string s) { }
		public override void WarningLn(string s) { }
		public override void clearScreen() { }
		public override string showType(ICollection types) { return null; }
		public override string[] showFile() { return null; }
		public override string showAppLinkName() { return ""; }
		public override string showDefaultName(ICollection types) { return null; }
		public override string showJobOptions() { return null; }
		public override string showScript() { return null; }
		public override string showCommand() { return null; }
		public override void showAbout() { }
		public override void doExit() { }
		public override void showRegister() { }
		public override void typeChange(string t) { }
		public override void outputFileChange(string f) { }
		public override bool EchoEnabled { get; set; }
		public override void addToList(string f, string a) { }
		public override EnqueuedFileList getEnqueuedFiles() { return new EnqueuedFileList(); }
	}

	[Theory]
	[InlineData("frobnicate", "Unknown command \"frobnicate\"")]
	[InlineData("= pdf", "Unexpected \"=\"")]
	[InlineData("file=\"x.ps", "Syntax error")]
	[InlineData("add", "No file to add")]
	[InlineData("brew", "Nothing to brew")]
	[InlineData("type=tiff", "Unknown type \"tiff\"")]
	[InlineData("command=print", "Unknown command \"print\"")]
	[InlineData("script=\"/nonexistent/x.bbs\"", "Script \"/nonexistent/x.bbs\" not found")]
	[InlineData("file=\"/nonexistent/x.ps\" brew", "File \"/nonexistent/x.ps\" not found")]
	public void Engine_ReportsBadInput(string script, string error)
	{
		var service = new RecordingService();
		service.ClearSettings();

		service.RunScript(script);

		Assert.Contains(error, service.Errors);
	}

	// a failed run leaves no partial output at the destination
	[Fact]
	public void Engine_ReportsGhostScriptFailure()
	{
		string bad = Path.Combine(Dir, "bad.ps"), output = Path.Combine(Dir, "bad-out.pdf");
		File.WriteAllText(bad, "%!PS\n1 0 div\n");
		var service = new RecordingService();
		service.ClearSettings();

		service.RunScript("file=\"" + bad + "\" defaultname=\"" + output + "\" brew");

		Assert.Contains("GhostScript could not create", service.Errors);
		Assert.False(File.Exists(output));
	}

	// joboptions: the file's ImageResolution downsamples the images, as PubDoc applies JobOpts
	[Fact]
	public void JobOptions_ImageResolutionDownsamplesTheImages()
	{
		string ps = Path.Combine(Dir, "image.ps"), options = Path.Combine(Dir, "72dpi.JobOptions"), output = Path.Combine(Dir, "image.pdf");
		File.WriteAllText(ps, "%!PS\n/row 600 string def 72 72 translate 72 72 scale 600 600 8 [600 0 0 -600 0 600] {row} image showpage\n");
		File.WriteAllText(options, "<JobOptions><ImageResolution>72</ImageResolution></JobOptions>");
		var service = new RecordingService();
		service.ClearSettings();

		service.RunScript("joboptions=\"" + options + "\" file=\"" + ps + "\" defaultname=\"" + output + "\" brew");

		Assert.Matches(@"image +72 +72 ", ScratchFolder.Tool("pdfimages", "-list \"" + output + "\""));
	}

	// a file given with no applinkname goes to the converter of its type, as add sends it: a .doc to Word's exporter
	[Fact]
	public void Brew_SendsAWordDocumentToWordsExporter()
	{
		string doc = Path.Combine(Dir, "Memo.doc");
		File.WriteAllText(doc, "Memo");
		using (var form = new MicroBrewForm())
		{
			form.Initialize();
			form.GetService().EchoEnabled = true;

			form.GetService().RunScript("file=\"" + doc + "\" defaultname=\"" + Path.Combine(Dir, "memo.pdf") + "\" brew");

			Assert.Contains("Microsoft Word is converting 1 file(s)", Field<TextBox>(form, "textBoxDisplay").Text);
		}
	}
}
