using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Settings the engine hands to its front end.
/// </summary>
public class ServiceSettings
{
	// Pushbutton PDF product code the Stapler reports (PRODUCT_CODE_SERVER, 023 MirilixPlugins.cs).
	public static int Compiled = 400;

	public string DefaultOutputExtension;
	public string EmailAddress;
}

/// <summary>
/// One file the front end has queued, with the application that converts it.
/// </summary>
public class EnqueuedFile
{
	public string FileName;
	public string AppLinkName;

	public EnqueuedFile(string fileName, string applinkname)
	{
		FileName = fileName;
		AppLinkName = applinkname;
	}
}

/// <summary>
/// The front end's queue, as the engine takes it for a brew.
/// </summary>
public class EnqueuedFileList
{
	private ArrayList items = new ArrayList();

	public void Add(EnqueuedFile file)
	{
		items.Add(file);
	}

	public int Count
	{
		get { return items.Count; }
	}

	public EnqueuedFile this[int index]
	{
		get { return (EnqueuedFile)items[index]; }
	}
}

/// <summary>
/// The Brewery engine: runs MicroBrew scripts (the language Scanner.cs tokenizes) and brews the
/// queued files into one output file. PostScript, EPS, PDF and print jobs go through Ghostscript;
/// documents of a plug-in's application are first exported by the batch exporter (PluginProcess.exe).
/// A keyword given without a value asks the user through the front end's callbacks.
/// </summary>
public abstract class BrewService
{
	internal static readonly string[] OutputTypes = new string[] { "pdf", "ps" };

	private static readonly string[] PluginApps = new string[] { "Word", "Excel", "PowerPoint", "SolidWorks", "AutoCAD" };
	private static readonly string[] PluginNames = new string[] { "Microsoft Word", "Microsoft Excel", "Microsoft PowerPoint", "SolidWorks", "AutoCAD" };

	private ServiceSettings settings = new ServiceSettings();
	private ArrayList files = new ArrayList();
	private string type;
	private string defaultName;
	private string jobOptions;
	private string appLinkName;
	private string command;
	private bool nameSet = true;
	private bool deleteTempPostscript;
	private bool promptForFileName;
	private bool deleteSourcePostscript;
	private bool openInViewer;

	#region Front end
	public abstract void WriteLn(string pString);
	public abstract void Write(string pString);
	public abstract void Error(string pString);
	public abstract void Error(Exception exc);
	public abstract void ErrorLn(string pString);
	public abstract void WarningLn(string pString);
	public abstract void clearScreen();
	public abstract string showType(ICollection types);
	public abstract string[] showFile();
	public abstract string showAppLinkName();
	public abstract string showDefaultName(ICollection types);
	public abstract string showJobOptions();
	public abstract string showScript();
	public abstract string showCommand();
	public abstract void showAbout();
	public abstract void doExit();
	public abstract void showRegister();
	public abstract void typeChange(string newType);
	public abstract void outputFileChange(string newFileName);
	public abstract bool EchoEnabled { get; set; }
	public abstract void addToList(string filename, string applinkname);
	public abstract EnqueuedFileList getEnqueuedFiles();

	// The converter of a file given with no applinkname (the front end's, as for add).
	public virtual string ConverterOf(string filename) { return ""; }
	#endregion

	#region Settings
	public ServiceSettings GetSettings()
	{
		return settings;
	}

	public string GetCommand()
	{
		return command;
	}

	public bool defaultNameSet
	{
		set { nameSet = value; }
	}

	public bool GetDeleteTempPostscript() { return deleteTempPostscript; }
	public bool GetPromptForFileName() { return promptForFileName; }
	public bool GetDeleteSourcePostscript() { return deleteSourcePostscript; }
	public bool GetOpenInViewer() { return openInViewer; }

	public void DeleteTempPostscript(bool value)
	{
		deleteTempPostscript = value;
		AppConfig.AppSettings.SetParm("DeleteTempPostscript", value);
	}

	public void PromptForFileName(bool value)
	{
		promptForFileName = value;
		AppConfig.AppSettings.SetParm("PromptForFileName", value);
	}

	public void DeleteSourcePostscript(bool value)
	{
		deleteSourcePostscript = value;
		AppConfig.AppSettings.SetParm("DeleteSourcePostscript", value);
	}

	public void OpenInViewer(bool value)
	{
		openInViewer = value;
		AppConfig.AppSettings.SetParm("OpenInViewer", value);
	}

	/// <summary>
	/// Sets every value back to its saved default.
	/// </summary>
	public void ClearSettings()
	{
		AppConfig.AppSettings.GetStringParm("DefaultOutputExtension", out settings.DefaultOutputExtension, "pdf");
		AppConfig.AppSettings.GetStringParm("EmailAddress", out settings.EmailAddress, "!blank!");
		AppConfig.AppSettings.GetStringParm("JobOptions", out jobOptions, "");
		AppConfig.AppSettings.GetIntParm("DeleteTempPostscript", out deleteTempPostscript, true);
		AppConfig.AppSettings.GetIntParm("PromptForFileName", out promptForFileName, false);
		AppConfig.AppSettings.GetIntParm("DeleteSourcePostscript", out deleteSourcePostscript, false);
		AppConfig.AppSettings.GetIntParm("OpenInViewer", out openInViewer, false);
		type = settings.DefaultOutputExtension;
		defaultName = "";
		appLinkName = "";
		command = "brew";
		files.Clear();
		typeChange(type);
		outputFileChange("");
	}
	#endregion

	#region Script
	public void RunScript(string script)
	{
		try
		{
			if (EchoEnabled)
			{
				WriteLn("> " + script);
			}
			Tokenizer tokenizer = new Tokenizer(new StringReader(script));
			Token token = NextToken(tokenizer);
			while (token.TokenType != Token.SCANEndOfFile)
			{
				token = Statement(tokenizer, token);
			}
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("BrewService.RunScript", script, exc);
			Error(exc);
		}
	}

	private static Token NextToken(Tokenizer tokenizer)
	{
		Token token = tokenizer.NextToken();
		while (token.TokenType == Token.SCANSpace)
		{
			token = tokenizer.NextToken();
		}
		return token;
	}

	// Runs the statement starting at token; returns the token after it.
	private Token Statement(Tokenizer tokenizer, Token token)
	{
		switch (token.TokenType)
		{
			case Token.SCANFile:
			case Token.SCANMimeType:
			case Token.SCANDefaultName:
			case Token.SCANSetJobOptions:
			case Token.SCANApplicationLinkName:
			case Token.SCANScript:
			case Token.SCANCommand:
				return Assignment(tokenizer, token);
			case Token.SCANRun:
				RunCommand(command);
				break;
			case Token.SCANBrew:
				Brew();
				break;
			case Token.SCANDisplay:
				DisplayQueue();
				break;
			case Token.SCANRegister:
				Register();
				break;
			case Token.SCANAbout:
				showAbout();
				break;
			case Token.SCANClear:
				clearScreen();
				break;
			case Token.SCANValues:
				Values();
				break;
			case Token.SCANReset:
				ClearSettings();
				break;
			case Token.SCANAdd:
				Add();
				break;
			case Token.SCANSave:
				Save();
				break;
			case Token.SCANHelp:
				Help();
				break;
			case Token.SCANExit:
				doExit();
				break;
			case Token.SCANLongFlag:
			case Token.SCANShortSwitch:
			case Token.SCANShortFlag:
			case Token.SCANLongSwitch:
			case Token.SCANLongNotFlag:
			case Token.SCANShortNotFlag:
			case Token.SCANShortNotSwitch:
				Flag(token);
				break;
			case Token.SCANEquals:
				ErrorLn("Unexpected \"=\": a value needs a keyword before it.");
				break;
			case Token.SCANLiteral:
				ErrorLn("Unknown command \"" + token.Text + "\". Type help for the commands.");
				break;
			default:
				ErrorLn("Syntax error at \"" + token.Text + "\".");
				break;
		}
		return NextToken(tokenizer);
	}

	// keyword [= value]: no "=" shows the value, "=" with no value asks the user.
	private Token Assignment(Tokenizer tokenizer, Token keyword)
	{
		Token next = NextToken(tokenizer);
		if (next.TokenType != Token.SCANEquals)
		{
			WriteLn(keyword.Text.ToLower() + "=" + ValueOf(keyword.TokenType));
			return next;
		}
		// The value is the word right after "=" (keywords included, as in COMMAND=BREW);
		// after a space only a quoted or plain string counts, else the user is asked.
		string value = null;
		next = tokenizer.NextToken();
		if (next.TokenType == Token.SCANSpace)
		{
			next = NextToken(tokenizer);
			if (next.TokenType == Token.SCANLiteral)
			{
				value = next.Text;
				next = NextToken(tokenizer);
			}
		}
		else
		{
			while (next.TokenType != Token.SCANSpace && next.TokenType != Token.SCANEndOfFile
				&& next.TokenType != Token.SCANEquals && next.TokenType != Token.SCANError)
			{
				value += next.Text;
				next = tokenizer.NextToken();
			}
			if (next.TokenType == Token.SCANSpace)
			{
				next = NextToken(tokenizer);
			}
		}
		switch (keyword.TokenType)
		{
			case Token.SCANFile:
				SetFile(value);
				break;
			case Token.SCANMimeType:
				SetType(value == null ? showType(OutputTypes) : value);
				break;
			case Token.SCANDefaultName:
				SetDefaultName(value);
				break;
			case Token.SCANSetJobOptions:
				SetJobOptions(value == null ? showJobOptions() : value);
				break;
			case Token.SCANApplicationLinkName:
				if (value == null)
				{
					value = showAppLinkName();
				}
				if (value != null && value != "")
				{
					appLinkName = value;
				}
				break;
			case Token.SCANScript:
				RunScriptFile(value == null ? showScript() : value);
				break;
			case Token.SCANCommand:
				SetCommand(value == null ? showCommand() : value);
				break;
		}
		return next;
	}

	private string ValueOf(int keyword)
	{
		switch (keyword)
		{
			case Token.SCANFile: return string.Join(";", (string[])files.ToArray(typeof(string)));
			case Token.SCANMimeType: return type;
			case Token.SCANDefaultName: return defaultName;
			case Token.SCANSetJobOptions: return jobOptions;
			case Token.SCANApplicationLinkName: return appLinkName;
			case Token.SCANCommand: return command;
		}
		return "";
	}

	private void SetFile(string value)
	{
		if (value != null)
		{
			files.Add(value);
			return;
		}
		// Files the user picks are queued right away.
		string[] picked = showFile();
		if (picked != null)
		{
			foreach (string file in picked)
			{
				addToList(file, appLinkName);
			}
		}
	}

	private void SetType(string value)
	{
		if (value == null || value == "")
		{
			return;
		}
		string newType = value.TrimStart('.').ToLower();
		if (Array.IndexOf(OutputTypes, newType) < 0)
		{
			ErrorLn("Unknown type \"" + value + "\". The types are: " + string.Join(", ", OutputTypes) + ".");
			return;
		}
		type = newType;
		typeChange(type);
	}

	private void SetDefaultName(string value)
	{
		if (value == null)
		{
			value = showDefaultName(OutputTypes);
			if (value == null)
			{
				return;
			}
			defaultName = value;
			outputFileChange(defaultName);
			return;
		}
		defaultName = value;
		if (nameSet)
		{
			outputFileChange(defaultName);
		}
	}

	private void SetJobOptions(string value)
	{
		if (value == null || value == "")
		{
			return;
		}
		if (!File.Exists(value))
		{
			ErrorLn("Job options file \"" + value + "\" not found.");
			return;
		}
		jobOptions = value;
	}

	private void RunScriptFile(string value)
	{
		if (value == null || value == "")
		{
			return;
		}
		if (!File.Exists(value))
		{
			ErrorLn("Script \"" + value + "\" not found.");
			return;
		}
		RunScript(File.ReadAllText(value));
	}

	private void SetCommand(string value)
	{
		if (value == null || value == "")
		{
			return;
		}
		string newCommand = value.ToLower();
		if (newCommand != "brew" && newCommand != "display" && newCommand != "about" && newCommand != "register")
		{
			ErrorLn("Unknown command \"" + value + "\". The commands are: brew, display, about, register.");
			return;
		}
		command = newCommand;
	}

	private void RunCommand(string name)
	{
		switch (name)
		{
			case "brew":
				Brew();
				break;
			case "display":
				DisplayQueue();
				break;
			case "about":
				showAbout();
				break;
			case "register":
				Register();
				break;
		}
	}

	// "+" turns a setting on, "-" off; the "not" flags (e, v, x) the other way round.
	private void Flag(Token token)
	{
		bool on = token.Text[0] == '+';
		switch (token.TokenType)
		{
			case Token.SCANLongFlag:
				PromptForFileName(on);
				break;
			case Token.SCANLongNotFlag:
				PromptForFileName(!on);
				break;
			case Token.SCANShortSwitch:
				DeleteTempPostscript(on);
				break;
			case Token.SCANShortNotFlag:
				DeleteTempPostscript(!on);
				break;
			case Token.SCANLongSwitch:
				DeleteSourcePostscript(!on);
				break;
			case Token.SCANShortNotSwitch:
				DeleteSourcePostscript(on);
				break;
			case Token.SCANShortFlag:
				OpenInViewer(on);
				break;
		}
	}

	private void Add()
	{
		if (files.Count == 0)
		{
			ErrorLn("No file to add: give one with file=\"...\" first.");
			return;
		}
		foreach (string file in files)
		{
			addToList(file, appLinkName);
		}
		files.Clear();
		appLinkName = "";
	}

	private void DisplayQueue()
	{
		EnqueuedFileList queue = getEnqueuedFiles();
		WriteLn(queue.Count + " file(s) queued:");
		for (int i = 0; i < queue.Count; i++)
		{
			WriteLn("  " + queue[i].FileName + " (" + queue[i].AppLinkName + ")");
		}
	}

	private void Values()
	{
		WriteLn("type=" + type);
		WriteLn("defaultname=" + defaultName);
		WriteLn("joboptions=" + jobOptions);
		WriteLn("applinkname=" + appLinkName);
		WriteLn("command=" + command);
		WriteLn("DeleteTempPostscript=" + deleteTempPostscript);
		WriteLn("DeleteSourcePostscript=" + deleteSourcePostscript);
		WriteLn("PromptForFileName=" + promptForFileName);
		WriteLn("OpenInViewer=" + openInViewer);
	}

	private void Save()
	{
		settings.DefaultOutputExtension = type;
		AppConfig.AppSettings.SetParm("DefaultOutputExtension", type);
		AppConfig.AppSettings.SetParm("JobOptions", jobOptions);
		WriteLn("Settings saved.");
	}

	private void Help()
	{
		WriteLn("file=\"<file>\"         the file to add or brew (file= asks)");
		WriteLn("type=<" + string.Join("|", OutputTypes) + ">          the output type (type= asks)");
		WriteLn("defaultname=\"<file>\"  the output file or folder (defaultname= asks)");
		WriteLn("joboptions=\"<file>\"   the job options (joboptions= asks)");
		WriteLn("applinkname=<app>     the application that converts the file");
		WriteLn("script=\"<file>\"       runs a script (script= asks)");
		WriteLn("command=<brew|display|about|register>, run   sets and runs the command");
		WriteLn("add, brew, display, values, save, reset, clear, register, about, help, exit");
		WriteLn("+p/-p prompt for file name, +d/-d delete temp PostScript, +k/-k keep source PostScript, +f/-f open in viewer");
	}

	private void Register()
	{
		showRegister();
		if (!Mirilix.SDK.PushbuttonPub.ShowRegister(0, ServiceSettings.Compiled))
		{
			WarningLn("The Stapler is not registered.");
		}
	}
	#endregion

	#region Brew
	private void Brew()
	{
		ArrayList inputs = new ArrayList();
		if (files.Count > 0)
		{
			foreach (string file in files)
			{
				inputs.Add(new EnqueuedFile(file, appLinkName == "" ? ConverterOf(file) : appLinkName));
			}
			files.Clear();
			appLinkName = "";
		}
		else
		{
			EnqueuedFileList queue = getEnqueuedFiles();
			for (int i = 0; i < queue.Count; i++)
			{
				inputs.Add(queue[i]);
			}
		}
		if (inputs.Count == 0)
		{
			ErrorLn("Nothing to brew: add files first.");
			return;
		}
		foreach (EnqueuedFile input in inputs)
		{
			if (!File.Exists(input.FileName))
			{
				ErrorLn("File \"" + input.FileName + "\" not found.");
				return;
			}
		}

		string output = OutputName(((EnqueuedFile)inputs[0]).FileName);
		if (output == null)
		{
			return;
		}

		// Documents of a plug-in's application are exported first, one batch per application.
		string[] parts = new string[inputs.Count];
		ArrayList temps = new ArrayList();
		Hashtable pairs = new Hashtable();
		for (int i = 0; i < inputs.Count; i++)
		{
			EnqueuedFile input = (EnqueuedFile)inputs[i];
			// a print job is PostScript whatever its title
			int app = string.Compare(Path.GetExtension(input.FileName), ".mxB", true) == 0 ? -1 : PluginIndex(input.AppLinkName);
			if (app < 0)
			{
				parts[i] = input.FileName;
				continue;
			}
			parts[i] = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
			temps.Add(parts[i]);
			if (pairs[app] == null)
			{
				pairs[app] = new ArrayList();
			}
			((ArrayList)pairs[app]).Add(input.FileName);
			((ArrayList)pairs[app]).Add(parts[i]);
		}
		try
		{
			foreach (int app in pairs.Keys)
			{
				if (!RunPlugin(app, (ArrayList)pairs[app]))
				{
					return;
				}
			}
			if (!RunGhostScript(parts, output))
			{
				return;
			}
			WriteLn("Created " + output);
			AppHost.Logger.Log("BrewService.Brew", inputs.Count + " file(s) -> " + output);
		}
		finally
		{
			if (deleteTempPostscript)
			{
				foreach (string temp in temps)
				{
					if (File.Exists(temp))
					{
						File.Delete(temp);
					}
				}
			}
		}

		if (deleteSourcePostscript)
		{
			foreach (EnqueuedFile input in inputs)
			{
				string ext = Path.GetExtension(input.FileName).ToLower();
				if (ext == ".ps" || ext == ".eps" || ext == ".mxb")
				{
					File.Delete(input.FileName);
				}
			}
		}
		if (openInViewer)
		{
			Process.Start(output);
		}
	}

	private static int PluginIndex(string applinkname)
	{
		for (int i = 0; i < PluginApps.Length; i++)
		{
			if (string.Compare(PluginApps[i], applinkname, true) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	// defaultname: a file, a folder (ending in a separator) or empty (next to the first input);
	// a name without a folder goes to My Documents; the type gives the extension.
	private string OutputName(string firstInput)
	{
		string ext = "." + type;
		string name = defaultName;
		if (promptForFileName)
		{
			name = showDefaultName(OutputTypes);
			if (name == null)
			{
				return null;
			}
		}
		string baseName = Path.GetFileNameWithoutExtension(firstInput) + ext;
		if (name == null || name == "")
		{
			return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(firstInput)), baseName);
		}
		if (name.EndsWith("\\") || name.EndsWith("/"))
		{
			return Path.Combine(name.Substring(0, name.Length - 1), baseName);
		}
		if (Directory.Exists(name))
		{
			return Path.Combine(name, baseName);
		}
		if (!Path.IsPathRooted(name))
		{
			name = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name);
		}
		if (string.Compare(Path.GetExtension(name), ext, true) != 0)
		{
			name = Path.ChangeExtension(name, ext);
		}
		return name;
	}

	// Paths handed to outside programs: the code writes backslashes, which only Mono's IO maps.
	private static string ExternalPath(string path)
	{
		if (Path.DirectorySeparatorChar == '/')
		{
			path = path.Replace('\\', '/');
			while (path.IndexOf("//") >= 0)
			{
				path = path.Replace("//", "/");
			}
		}
		return path;
	}

	// The batch exporter (021, PluginProcess.exe <app> <friendly name> <int> <pairs file>) writes a PDF per input.
	private bool RunPlugin(int app, ArrayList pairList)
	{
		string exe;
		AppConfig.RegistrySettings.GetStringParm("PluginProcess", out exe,
			Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginProcess.exe"));
		string pairsFile = Path.GetTempFileName();
		try
		{
			using (StreamWriter writer = new StreamWriter(pairsFile))
			{
				foreach (string line in pairList)
				{
					writer.WriteLine(line);
				}
			}
			WriteLn(PluginNames[app] + " is converting " + pairList.Count / 2 + " file(s)");
			int exitCode = Run(exe, "\"" + PluginApps[app] + "\" \"" + PluginNames[app] + "\" 0 \"" + pairsFile + "\"");
			if (exitCode != 0)
			{
				ErrorLn(PluginNames[app] + " could not convert the files (PluginProcess exit code " + exitCode + ").");
				return false;
			}
			return true;
		}
		finally
		{
			File.Delete(pairsFile);
		}
	}

	private bool RunGhostScript(string[] parts, string output)
	{
		string exe;
		AppConfig.RegistrySettings.GetStringParm("GhostScript", out exe, "gs");
		StringBuilder args = new StringBuilder("-dBATCH -dNOPAUSE -dSAFER -q");
		args.Append(type == "pdf" ? " -sDEVICE=pdfwrite" : " -sDEVICE=ps2write");
		args.Append(" \"-sOutputFile=" + ExternalPath(output) + "\"");
		if (jobOptions != null && jobOptions != "")
		{
			// the job options Ghostscript has, as PubDoc applies them
			XmlDocument doc = new XmlDocument();
			doc.Load(jobOptions);
			Mirilix.SDK.JobOpts opts = new Mirilix.SDK.JobOpts();
			opts.ReadFromXml(doc.DocumentElement);
			ArrayList switches = new ArrayList();
			opts.AddConverterSwitches(switches);
			foreach (string option in switches)
			{
				args.Append(" " + option);
			}
		}
		foreach (string part in parts)
		{
			args.Append(" \"" + ExternalPath(part) + "\"");
		}
		int exitCode = Run(exe, args.ToString());
		if (exitCode != 0 || !File.Exists(output))
		{
			File.Delete(output);
			ErrorLn("GhostScript could not create \"" + output + "\" (exit code " + exitCode + ").");
			return false;
		}
		return true;
	}

	private int Run(string exe, string arguments)
	{
		AppHost.Logger.Log("BrewService.Run", exe + " " + arguments);
		ProcessStartInfo info = new ProcessStartInfo(exe, arguments);
		info.UseShellExecute = false;
		info.CreateNoWindow = true;
		try
		{
			using (Process process = Process.Start(info))
			{
				process.WaitForExit();
				return process.ExitCode;
			}
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("BrewService.Run", exe, exc);
			return -1;
		}
	}
	#endregion
}
