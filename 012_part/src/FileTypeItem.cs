using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// One file type (ProgID) of a print-association list: its extensions and its "print" command,
/// shown as a row (Type / Application / Extentions). It is read from, saved to and deleted from
/// the root key of the list it belongs to (HKCR, or the Stapler's own CLASSES_ROOT).
/// </summary>
internal class FileTypeItem : ListViewItem
{
	/// <summary>
	/// A shell verb of the type; Type is "command" when it runs a command line.
	/// </summary>
	internal class VerbCommand
	{
		public string Verb;
		public string Type;
		public string CommandLine;

		public void setFullPrimaryProgramName(string programName)
		{
			Type = "command";
			CommandLine = programName == "" ? "" : "\"" + programName + "\" \"%1\"";
		}

		// The program of the command line (quoted, or up to the first space).
		public string ProgramName
		{
			get
			{
				if (CommandLine == null || CommandLine == "")
				{
					return "";
				}
				if (CommandLine[0] == '"')
				{
					int end = CommandLine.IndexOf('"', 1);
					return end > 0 ? CommandLine.Substring(1, end - 1) : CommandLine.Substring(1);
				}
				int space = CommandLine.IndexOf(' ');
				return space > 0 ? CommandLine.Substring(0, space) : CommandLine;
			}
		}
	}

	private string typeName = "";
	private ArrayList extensions = new ArrayList();
	private VerbCommand command;
	private MimeTypeListView mimeType;

	public FileTypeItem()
		: base(new string[] { "", "", "" })
	{
	}

	public string TypeName
	{
		get { return typeName; }
		set
		{
			typeName = value;
			UpdateColumns();
		}
	}

	public VerbCommand Command
	{
		get { return command; }
	}

	public ArrayList Extensions
	{
		get { return extensions; }
	}

	public MimeTypeListView MimeType
	{
		get { return mimeType; }
		set { mimeType = value; }
	}

	public void AddCommand(string verb)
	{
		command = new VerbCommand();
		command.Verb = verb;
	}

	public void AddExtension(string extension)
	{
		if (!extensions.Contains(extension))
		{
			extensions.Add(extension);
			extensions.Sort();
		}
		UpdateColumns();
	}

	public void RemoveExtension(string extension)
	{
		extensions.Remove(extension);
		UpdateColumns();
	}

	internal void UpdateColumns()
	{
		Text = typeName;
		SubItems[1].Text = command == null ? "" : Path.GetFileName(command.ProgramName);
		SubItems[2].Text = string.Join(" ", (string[])extensions.ToArray(typeof(string)));
	}

	/// <summary>
	/// Writes the type, its print command and its extensions into the list's root key;
	/// extensions of this type that were taken off are deleted.
	/// </summary>
	public void Save()
	{
		RegistryKey root = mimeType.RootKey;
		RegistryKey typeKey = root.CreateSubKey(typeName);
		if (command != null)
		{
			RegistryKey commandKey = typeKey.CreateSubKey("shell\\" + command.Verb + "\\command");
			commandKey.SetValue("", command.CommandLine == null ? "" : command.CommandLine);
			commandKey.Close();
		}
		typeKey.Close();
		foreach (string name in root.GetSubKeyNames())
		{
			if (name.StartsWith(".") && !extensions.Contains(name) && PointsHere(root, name))
			{
				root.DeleteSubKeyTree(name);
			}
		}
		foreach (string extension in extensions)
		{
			RegistryKey extensionKey = root.CreateSubKey(extension);
			extensionKey.SetValue("", typeName);
			extensionKey.Close();
		}
		UpdateColumns();
	}

	public void DeleteFromRegistry()
	{
		RegistryKey root = mimeType.RootKey;
		foreach (string name in root.GetSubKeyNames())
		{
			if (name.StartsWith(".") && PointsHere(root, name))
			{
				root.DeleteSubKeyTree(name);
			}
		}
		if (root.OpenSubKey(typeName) != null)
		{
			root.DeleteSubKeyTree(typeName);
		}
	}

	private bool PointsHere(RegistryKey root, string extension)
	{
		RegistryKey key = root.OpenSubKey(extension);
		if (key == null)
		{
			return false;
		}
		string progId = key.GetValue("") as string;
		key.Close();
		return progId == typeName;
	}

	/// <summary>
	/// The type under key (a ProgID key); Command is null when it has no print verb.
	/// </summary>
	public static FileTypeItem FromRegistryKey(RegistryKey key, string progId, MimeTypeListView owner)
	{
		FileTypeItem item = new FileTypeItem();
		item.typeName = progId;
		item.mimeType = owner;
		RegistryKey print = key.OpenSubKey("shell\\print");
		if (print != null)
		{
			item.AddCommand("print");
			RegistryKey commandKey = print.OpenSubKey("command");
			if (commandKey != null)
			{
				item.command.Type = "command";
				item.command.CommandLine = commandKey.GetValue("") as string;
				commandKey.Close();
			}
			else
			{
				item.command.Type = print.OpenSubKey("ddeexec") != null ? "ddeexec" : "";
			}
			print.Close();
		}
		key.Close();
		item.UpdateColumns();
		return item;
	}

	/// <summary>
	/// Copies a key with its values and subkeys under HKEY_CURRENT_USER; false if the source is missing or the copy fails.
	/// </summary>
	public static bool CopyKey(string srcSubKey, string dstSubKey)
	{
		try
		{
			RegistryKey source = Registry.CurrentUser.OpenSubKey(srcSubKey);
			if (source == null)
			{
				return false;
			}
			RegistryKey target = Registry.CurrentUser.CreateSubKey(dstSubKey);
			CopyTree(source, target);
			source.Close();
			target.Close();
			return true;
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("FileTypeItem.CopyKey", srcSubKey + " -> " + dstSubKey, exc);
		}
		return false;
	}

	private static void CopyTree(RegistryKey source, RegistryKey target)
	{
		foreach (string name in source.GetValueNames())
		{
			target.SetValue(name, source.GetValue(name));
		}
		foreach (string name in source.GetSubKeyNames())
		{
			RegistryKey sourceChild = source.OpenSubKey(name);
			RegistryKey targetChild = target.CreateSubKey(name);
			CopyTree(sourceChild, targetChild);
			sourceChild.Close();
			targetChild.Close();
		}
	}
}
