/*
 * Finds the newest matching executable under the per-printer support folders in common application
 * data and starts it with this process's command line passed on. Main calls
 * RunMicroBrewFromSupportPrinter, which scans each support subfolder except one named by a "#"
 * argument and keeps the highest file version through ChooseNewer. It then starts that file with
 * the arguments rebuilt by BuildCommandLineArgsString. Any exception is shown in a message box.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;

public class StarterForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Characters that make BuildCommandLineArgsString wrap an argument in double quotes: NUL, tab,
    /// line feed, form feed, carriage return and space.
    /// </summary>
    internal static char[] WhitespaceChars = 
        new char[] {(char)0x00, (char)0x09, (char)0x0a, (char)0x0c, (char)0x0d, ' '};

    public StarterForm()
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null) 
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

	#region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StarterForm));
        this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
        this.ClientSize = new System.Drawing.Size(292, 64);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "FormMicroBrewStarter";
        this.Text = "Starting MicroBrew";

    }
	#endregion
    
    static FileVersionInfo ChooseNewer (FileVersionInfo leftFvi, FileVersionInfo rightFvi)
    {
        if (leftFvi == null) 
            return rightFvi;

        if (leftFvi.FileMajorPart < rightFvi.FileMajorPart)
            return rightFvi;

        if (leftFvi.FileMajorPart == rightFvi.FileMajorPart &&
            leftFvi.FileMinorPart < rightFvi.FileMinorPart)
            return rightFvi;

        if (leftFvi.FileMajorPart == rightFvi.FileMajorPart &&
            leftFvi.FileMinorPart == rightFvi.FileMinorPart &&
            leftFvi.FileBuildPart < rightFvi.FileBuildPart)
            return rightFvi;

        if (leftFvi.FileMajorPart == rightFvi.FileMajorPart &&
            leftFvi.FileMinorPart == rightFvi.FileMinorPart &&
            leftFvi.FileBuildPart == rightFvi.FileBuildPart &&
            leftFvi.FilePrivatePart < rightFvi.FilePrivatePart)
            return rightFvi;

        return leftFvi;
    }

    /// <summary>
    /// Rejoins the arguments after the executable name with spaces between them, dropping any that
    /// start with "#", since those only pick a folder to skip.
    /// </summary>
    static string BuildCommandLineArgsString()
    {
        string[] args = System.Environment.GetCommandLineArgs();
        StringBuilder sbResult = new StringBuilder();
        int i;

        // Start at 1 because 0 is executable name;
        for (i = 1; i < args.Length; i++)
        {
            if (args[i].StartsWith("#"))
            {
                continue;
            }

            // LastIndexOfAny returns -1 when none of the characters occur, so any whitespace makes
            // this true; for example, my file.pdf is emitted as "my file.pdf".
            bool bQuoteArg = -1 < args[i].LastIndexOfAny(WhitespaceChars);

            if (bQuoteArg)
            {
                sbResult.Append('"');
            }
            
            sbResult.Append(args[i]);

            if (bQuoteArg)
            {
                sbResult.Append('"');
            }

            if (i != args.Length-1)
                sbResult.Append(' ');
        }

        return sbResult.ToString();
    }

    /// <summary>
    /// Returns the text after the '#' of the first argument that has one (for example "#X" gives
    /// "X"), or null when there is none.
    /// </summary>
    static string GetRevisionEditionArg()
    {
        string[] args = System.Environment.GetCommandLineArgs();
        int i;

        for (i = 1; i < args.Length; i++)
        {
            if (args[i].StartsWith("#"))
            {
                return args[i].Substring(1);
            }
        }

        return null;
    }

	static void RunMicroBrewFromSupportPrinter()
    {
        try
        {
            FileVersionInfo fviNewest = null;
            string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            strPath += @"\Bluebeam Software\Brewery\V45\Printer Support\";

            // Try to locate MicroBrew in a support printer directory

            string[] strSupportPrinterDirs = Directory.GetDirectories(strPath);
            // A null value matches no folder name, so then every support folder is searched.
            string strSkipDir = GetRevisionEditionArg();

            foreach (string strSupportDir in strSupportPrinterDirs) 
            {
                if (Path.GetFileName(strSupportDir) == strSkipDir)
                {
                    continue;
                }

                string[] strMicroBrews = Directory.GetFiles(strSupportDir, "MicroBrew*.exe");
                foreach (string strMicroBrew in strMicroBrews)
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(strMicroBrew);
                    fviNewest = ChooseNewer(fviNewest, fvi);
                }  
            }

            // Found it. Let's run it!
            if (fviNewest != null)
            {
                // The chosen file is started with the forwarded arguments; when no candidate was
                // found, nothing is started.
                ProcessStartInfo psi = new ProcessStartInfo(fviNewest.FileName, BuildCommandLineArgsString());
                Process.Start(psi);
            }
        }
        catch (Exception e)
        {
            // Failures such as a missing support folder are shown to the user instead of ending
            // the process with an unhandled exception.
            System.Windows.Forms.MessageBox.Show(e.ToString());
        }
    }

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main() 
    {
		// Main runs only the search and launch; no StarterForm is created or shown here.
		RunMicroBrewFromSupportPrinter();
    }
}
