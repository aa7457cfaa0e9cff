/*
 * Prints files through their Windows shell print association or through a named program, using
 * static state shared by all callers. Print starts the background thread, pushes the file name
 * onto printerQ and calls PrintByMime. PrintByMime resolves the extension through
 * HKEY_CLASSES_ROOT to a print command, records that command's executable in Programs and launches
 * the "print" verb via the shared ProcessRunner. If an error message comes back, the queued name
 * is removed again. GetMiriLixDefault swaps the user's default printer, and BackgroundThread later
 * writes lastPrinter back once waitForDefaultRestore is set and nextPrintTime has passed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Threading;
using Mirilix.Brewery;
using Mirilix.Utilities;
using Microsoft.Win32;


public partial class FilePrinter
{
	/// <summary>
	/// Shared runner for every launch; JobCount reports its ProcessCount.
	/// </summary>
	private static ProcessRunner statusCode = new ProcessRunner();
	public static ArrayList Programs = new ArrayList();
	/// <summary>
	/// First-in, first-out queue: the NextPrinter getter removes and returns the head, and the
	/// setter appends.
	/// </summary>
	private static ArrayList printerQ = new ArrayList();
	private static Thread backgroundThread;
	private static bool waitForDefaultRestore;
	private static string lastPrinter;
	private static DateTime nextPrintTime;

	public static int JobCount
	{
		get
		{
			return statusCode.ProcessCount;
		}
	}

	public static string NextPrinter
	{
		get
		{
			// An empty queue yields "Printer" instead of throwing.
			if (printerQ.Count == 0)
			{
				return "Printer";
			}

			string printer = (string)printerQ[0];
			printerQ.RemoveAt(0);
			return printer;
		}
		set
		{
			printerQ.Add(value);
		}
	}

	public static string Print (string fileName)
	{
		string retVal = null;
		 
		try 
		{
			StartBackgroundThread();
			NextPrinter = fileName;
			retVal = PrintByMime(fileName);
		} 
		catch (Exception ex) 
		{
			AppHost.Logger.Err("FilePrinter.print(string)", null, ex);
		}
		// A non-null retVal is an error message, so the name added above is withdrawn. LastIndexOf
		// removes only the newest copy and leaves earlier duplicates queued.
		if (retVal != null )
		{
			int addedIndex = printerQ.LastIndexOf(fileName);
			if (addedIndex >= 0)
			{
				printerQ.RemoveAt(addedIndex);
			}
		}

		return retVal;
	}

	private static bool GetKeyValueAsString(string strKey, string strValue, out string outValue)
	{
		outValue = null;
		
		try 
		{
			// Returns true whenever the key opens, even if the value is absent and outValue stays
			// null. It returns false when the key is missing or an exception is caught.
			RegistryKey clKey = Registry.ClassesRoot.OpenSubKey(strKey);
			if (clKey == null) 
			{
				return false;
			}
          
			outValue = (string)clKey.GetValue(strValue);
			clKey.Close();
			return true;
		} 
		catch (Exception ex) 
		{
			AppHost.Logger.Err("FilePrinter.getKeyValueAsString", null, ex);
		}

		return false;
	}

	private static string PrintByMime (string fileName)
	{
		string strDocType = null;
		string fileType = null;
		string commandLine = null;
		string strTemp = null;
	
		
		if (fileName == null) 
		{
			AppHost.Logger.Log("PrintByMime", "No file name send to PrintByMime Function");
			return "No file name send to PrintByMime Function";
		}
		
		fileType = System.IO.Path.GetExtension(fileName);
		try 
		{
			// The extension key's default value names the document type, and that type's
			// shell\print\command default value holds the print command line.
			if (!GetKeyValueAsString(fileType, "", out strTemp)) 
			{
				// No mime-type available for this file type!
				AppHost.Logger.Log("PrintByMime","Unknown File Extention: " + fileType);
				return "Unknown File Extention: " + fileType;
				
			}
			
			AppHost.Logger.Log("PrintByMime", "Found File Mime: " + strTemp);

			if (!GetKeyValueAsString(strTemp +
					         "\\shell\\print\\command",
					         "",
					         out commandLine)) 
			
			{
				
				AppHost.Logger.Log("PrintByMime", "Cant find print command.  File:" + fileName + " MIME_TYPE:" + strDocType);
				return "Cant find print command.  File:" + fileName + " MIME_TYPE:" + strDocType; 
			}

			AppHost.Logger.Log("PrintByMime", "Found print command " + commandLine);


			int nPos;
			// Keeps only the executable: "C:\app\x.exe" /p "%1" becomes C:\app\x.exe, notepad.exe
			// /p %1 becomes notepad.exe, and a line without spaces is kept whole. An empty command
			// makes the index throw; the catch logs it and null is returned.
			if (commandLine[0] == '\"') 
			{
				nPos = commandLine.IndexOf('"', 1);
				commandLine = commandLine.Substring(1, nPos-1);

			}
			else
			{
				nPos = commandLine.IndexOf(' ', 0);
				if (nPos >= 0)
				{
					commandLine = commandLine.Substring(0, nPos);
				}

			}
			
			// Only recorded here; the launch below goes through the shell verb, not through
			// commandLine.
			Programs.Add(commandLine);

			statusCode.StartVerb(fileName, "print", true);

		
		}
		catch (Exception ex)
		{
			AppHost.Logger.Err("PrintByMime", null, ex);

		}

		// null is also returned after a caught exception, so Print treats that case as success.
		return null;

	}

	private static string PrintByProgramName(string fileName, string programName, string arguments)
	{
		try 
		{

			Programs.Add(programName);
			// arguments is joined directly to the quoted name, so "/p " with a.pdf gives /p
			// "a.pdf".
			statusCode.StartProgram(programName, arguments + "\"" + fileName + "\"", true);
			
			return null;
		} 
		catch (Exception ex) 
		{
			AppHost.Logger.Err("FilePrinter.PrintByProgramName", null, ex);	
		}
		
		return "Error in print by program name";
		
	}

	public static string GetCleanName(string original) 
	{
		try 
		{
			Random random = new Random((int)(DateTime.Now.Ticks));
			// A free name is returned unchanged. A taken one gets a random number before the
			// extension, such as C:\d\r.pdf becoming C:\d\r_12345.pdf, and draws again until the
			// name is unused.
			if (!(File.Exists(original)))
			{
				return original;
			}

			string path = Path.GetDirectoryName(original);
			string filename = Path.GetFileNameWithoutExtension(original);
			string extension = Path.GetExtension(original);
			string randomFilePath;
			do
			{
				randomFilePath = path + "\\" + filename + "_" + random.Next() + extension;
			}
			while (File.Exists(randomFilePath));
			return randomFilePath; 
		
		} 
		catch (Exception ex)
		{
			AppHost.Logger.Err("FilePrinter.getCleanName", null, ex);
		}

		return null;
	}

	
	private static void BackgroundThread()
	{
		// Holds the lock for its whole life; Monitor.Wait releases it while waiting, which lets
		// other code take the lock, set the fields and pulse.
		lock (backgroundThread) 
		{
			while (true)
			{
				// Sleeps until a pulse arrives with waitForDefaultRestore set; looping guards
				// against wakeups that find the flag still false.
				while (waitForDefaultRestore == false)
				{
					Monitor.Wait(backgroundThread);
					
				}
				
				// Rechecks about once a second until nextPrintTime has passed, and then restores.
				while (nextPrintTime > System.DateTime.Now)
				{
					Monitor.Wait(backgroundThread,1000);
				
				}
				// Cleared before restoring, so a request set while the restore runs starts another
				// cycle.
				waitForDefaultRestore = false;
				RestoreDefaultPrinter(lastPrinter);
			}
		
		}


	}
	private static string GetMiriLixDefault()
	{
		

		try 
		{
			// This local hides the static field and holds the previous default that the method
			// returns.
			string lastPrinter = null;
			string strPrinterKey = null;
			Mirilix.Brewery.Utilities utilites = new Mirilix.Brewery.Utilities();
			RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Devices");
			if (key == null) 
			{
				AppHost.Logger.Log("SetMiriLixDefault", "Count not find printer registry keys");
				return null;
			}
			// Pass 0 searches Devices for the printer's name and installs it if absent; pass 1
			// searches again and gives up on a second miss.
			for (int i = 0; i < 2; i++)
			{
				String[] valNames = key.GetValueNames();

				foreach (string valName in valNames) 
				{
					if (valName.Equals(utilites.Printer.Name))
					{
						strPrinterKey = (string)key.GetValue( valName );
						break;
					}
                
				}

				if (strPrinterKey != null) break;

				switch (i)
				{
					case 0:
						//Install the printer:
						utilites.Printer.Install();
						break;
					case 1:
						AppHost.Logger.Log("SetMiriLixDefault", "Could not locate Mirilix PDF Printer, attempt install failed");
						return null;

				}
			
			}

			key.Close();
			key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows",true);

			if (key != null) 
			{
			  lastPrinter = (string)key.GetValue ("Device");
			  // Device is written as the printer name, a comma, then that printer's value from
			  // Devices.
			  key.SetValue("Device", utilites.Printer.Name + "," + strPrinterKey);
		
			}
			else 
			{		
				AppHost.Logger.Log("SetMiriLixDefault", "Could not locate windows default printer key");
				
				return null;
			}


			return lastPrinter;

		}
		catch (Exception ex) 
		{
			AppHost.Logger.Err("SetMiriLixDefault", null, ex);

		}

		return null;
	}

	
	private static void RestoreDefaultPrinter(string defaultPrinter)
	{
	
		try 
		{
			//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/Shell/programmersguide/wspr.asp
			RegistryKey windowsKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows", true);

			if (windowsKey != null) 
			{
				// Writes the given string back unchanged as the Device value.
				windowsKey.SetValue("Device", defaultPrinter);
				
			}
			else 
			{
				AppHost.Logger.Log("RestoreDefaultPrinter","Couldn't Find key for printer:"); 
			}



		} 
		catch(Exception ex) 
		{
			AppHost.Logger.Err("RestoreDefaultPrinter", null, ex);
		}
		
			


	}


}//end class
