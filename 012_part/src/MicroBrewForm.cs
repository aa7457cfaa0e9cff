using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Threading;

public partial class MicroBrewForm : System.Windows.Forms.Form, IMessageFilter
{
	private bool DEBUG = false;
	private int commandIndex;
	private ArrayList CommandHist;
	private MicroBrewService config;
	private int idleTicks;
	private DateTime lastActivity;

	private System.Windows.Forms.MenuItem helpMenuItem;
	private System.Windows.Forms.MenuItem viewMenu;
	private System.Windows.Forms.MenuItem consoleMenuItem;
	private System.Windows.Forms.MenuItem typeMenuItem;
	private System.Windows.Forms.MenuItem toolBarMenuItem;
	private System.Windows.Forms.MenuItem statusBarMenuItem;
	private System.Windows.Forms.MenuItem fileListMenuItem;
	private System.Windows.Forms.TextBox textBoxDisplay;
	private System.Windows.Forms.Panel panelConsole;
	private System.Windows.Forms.MenuItem stayOnTopMenuItem;
	private Mirilix.Brewery.GUI.BBSharePanel bbSharePanel1;
	private static System.Windows.Forms.StatusBarPanel fileNameStatus;
	private UnknownMimeTypeErrorDialog extErrorForm;
	private System.Windows.Forms.Panel panelDisplay;
	private System.Windows.Forms.PictureBox pictureBoxLogo;
	private System.Windows.Forms.ToolBar toolBar1;
	private System.Windows.Forms.ComboBox TypeComboBox;
	private System.Windows.Forms.Button BrewButton;
	private System.Windows.Forms.MainMenu mainMenu1;
	private System.Windows.Forms.MenuItem fileMenu;
	private System.Windows.Forms.MenuItem openMenuItem;
	private System.Windows.Forms.MenuItem saveMenuItem;
	private System.Windows.Forms.MenuItem exitMenuItem;
	private System.Windows.Forms.MenuItem menuItem6;
	private System.Windows.Forms.MenuItem aboutMenuItem;
	private System.Windows.Forms.MenuItem resetTBButton;
	private System.Windows.Forms.MenuItem helpMenu;
	private System.Windows.Forms.TextBox destinationFileBox;
	private System.Windows.Forms.MenuItem menuItem1;
	private System.Windows.Forms.ToolBarButton toolBarButton2;
	private System.Windows.Forms.ToolBarButton toolBarButton3;
	private System.Windows.Forms.ToolBarButton toolBarButton1;
	private System.Windows.Forms.Panel panelBottum;
	private OpenFileDialog openFileDialog1;
	private SaveFileDialog saveFileDialog1;
	private OpenFileDialog openFileDialog2;
	private OpenFileDialog openFileDialog3;
	private System.Windows.Forms.Timer timer2;
	private System.ComponentModel.IContainer components;

	private CommandDialog commandBox;
	private TypeDialog typeBox;
	private SettingsDialog settingsDialog;
	private CheckBox checkBox1;
	private Panel panel2;
	private MenuItem logMenuItem;
	private ImageList imageList1;
	private StatusBar statusBar1;
	private StatusBarPanel statusBarPanel1;
	private StatusBarPanel statusBarPanel3;
	private ToolTip toolTip1;
	private ToolTip toolTip2;
	private StatusBarPanel statusBarPanel2;
	private TextBox textBoxCommand;
	internal static FileQueue fileQueue;
	private ToolBarButton KillBrewTBButton;
	private MenuItem menuItem4;
	private MenuItem printCustomizerMenuItem;
	private MimeConfigurationDialog printForm;

	public static bool idleReady;
	public static bool typeChangeInProgress;
	public static IntPtr nativeHandle;
	public static ArrayList autoCadExtensions;
	public static ArrayList solidWorksExtensions;
	public static ArrayList postScriptExtensions;
	public static ArrayList imageExtensions;
	public static ArrayList dwfExtensions;
	public static ArrayList supportedExtensions;
	public static ArrayList wordExtensions;
	public static ArrayList excelExtensions;
	public static ArrayList powerPointExtensions;

	private LinkLabel destinationFileLabel1;
	private Button browseDestinationButton;
	private FolderBrowserDialog folderBrowserDialog1;
	public static string tempFolder;

	private ArrayList dNames;
	private Thread printThread;
	
	private string AcadScript;
	private static int xlsDelay;
	private object theLock;
	private bool firstTime;
	private int storeShareHeight;
	private bool brewInProgress;
	private static bool bTextChanged;

	[DllImport("kernel32.dll", SetLastError=true)]
	private static extern Int32 SetProcessWorkingSetSize(IntPtr handle, int minSize, int maxSize);

	private bool FormVisible 
	{
		get 
		{
			if (InvokeRequired) return (bool)Invoke(new Func<bool>(delegate { return FormVisible; }));
			if (!Visible || checkBox1.CheckState != CheckState.Checked) 
			{  return false; }
			return true;
		}
		set 
		{
			checkBox1.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
		}
	}

	public static string GetStatusText()
	{
		return fileNameStatus.Text;
	}

	public static void SetStatusText(string value)
	{
		fileNameStatus.Text = value;
	}

	public static SessionState GetCurrentSession()
	{
		return currentSession;
	}

	public static void SetCurrentSession(SessionState value)
	{
		currentSession = value;
	}

	public BrewService GetService()
	{
		return(this.config);
	}
	
	#region Constructor and Destructor
	private class MicroBrewService : BrewService
	{
		private MicroBrewForm app;
		public MicroBrewService(MicroBrewForm fmb)
		{
			this.app = fmb;
		}
		public override void WriteLn(string pString)
		{
			this.app.displayHelper(pString);
		}
		public override void Write(string pString)
		{
			this.app.Display(pString);
		}
		public override void Error(string pString)
		{
			this.app.DisplayError(pString);
		}
		public override void Error(Exception exc)
		{
			this.app.Err(exc);
		}
		public override void ErrorLn(string pString)
		{
			this.app.submitErr(pString);
		}
		public override void clearScreen()
		{
			this.app.textBoxDisplay.Clear();
		}

		public override string showType(ICollection types)
		{
			this.app.typeBox.Init("."+this.app.config.GetSettings().DefaultOutputExtension);
			this.app.typeBox.ShowDialog(this.app);
			return this.app.typeBox.TypeText;
			
		}

		public override string[] showFile()
		{
			string[] filenames = null;
			try
			{
				string typesText = "All Supported Files|*.ps;*.eps;*.pdf";
				string options = "Postscript (*.ps;*.eps)|*.ps;*.eps|PDF (*.pdf)|*.pdf";

				Mirilix.SDK.PushbuttonPub AcadPushBut = new Mirilix.SDK.PushbuttonPub();
				if(AcadPushBut.IsPluginInstalled("SolidWorks"))
				{typesText+=";*.sld;*.sldasm;*.slddrw;*.sldprt;*.asm;*.drw;*.prt";		
				options+="|SolidWorks (*.sld;*.sldasm;*.slddrw;*.sldprt;*.asm;*.drw;*.prt)|*.sld;*.sldasm;*.slddrw;*.sldprt;*.asm;*.drw;*.prt";}
			
				if(AcadPushBut.IsPluginInstalled("AutoCad16")||AcadPushBut.IsPluginInstalled("AutoCad15"))
				{typesText+=";*.dwg";		
				options+="|AutoCAD (*.dwg)|*.dwg";}

				options+="|All Files (*.*)|*.*";
			
				typesText+="|"+ options;
	
				this.app.openFileDialog1.Filter = typesText;
			
				this.app.openFileDialog1.Multiselect = true;
			
				DialogResult result = this.app.openFileDialog1.ShowDialog(this.app);
			
				if(result == DialogResult.OK)
				{
					filenames = this.app.openFileDialog1.FileNames;
				}
				else
				{
					filenames = null;
				}
			}
			catch(Exception exc)
			{
				AppHost.Logger.Err("FormMicroBrew.MBService.showFile",null,exc);
			}
		 
			return filenames;
		}

		public override string showAppLinkName()
		{
			return "";
		}

		public override string showDefaultName(ICollection types)
		{
			string defaultname = null;
			try
			{
				MicroBrewForm.bTextChanged = true;
				
				DialogResult result = this.app.folderBrowserDialog1.ShowDialog();
				if(result == DialogResult.OK)
				{
					defaultname = this.app.folderBrowserDialog1.SelectedPath+"\\";
				}
			}
			catch(Exception exc)
			{
				AppHost.Logger.Err("FormMicroBrew.MBService.showDefaultName",null,exc);
			}
			finally
			{
				MicroBrewForm.bTextChanged = false;
			}

			return defaultname;
		}

		public override string showJobOptions()
		{
			string jobOptions = null;
			try
			{
				this.app.openFileDialog2.Multiselect = false;
				string lDefaultFolder;
				AppConfig.RegistrySettings.GetStringParm("SettingsFolder",out lDefaultFolder, @"C:\Documents and Settings\All Users\Application Data\Mirilix Software\Brewery\V45\Settings");
				this.app.openFileDialog2.InitialDirectory = lDefaultFolder;
				DialogResult result = this.app.openFileDialog2.ShowDialog(this.app);
				if(result == DialogResult.OK)
				{
					jobOptions = this.app.openFileDialog2.FileName;
				}
			}
			catch(Exception exc)
			{AppHost.Logger.Err("FormMicroBrew.MBService.showJobOptions",null,exc);}
			return jobOptions;
		}

		public override string showScript()
		{
			string script = null;
			try
			{
				DialogResult result = this.app.openFileDialog3.ShowDialog(this.app);
				if(result == DialogResult.OK)
				{
					script = this.app.openFileDialog3.FileName;
				}
			}
			catch(Exception exc)
			{
				AppHost.Logger.Err("FormMicroBrew.MBService.showScript",null,exc);
			}
			return script;
		}

		public override string showCommand()
		{
			string command = null;
			try
			{
				this.app.commandBox.Init(this.app.config.GetCommand());
				DialogResult result = this.app.commandBox.ShowDialog(this.app);
				if(result == DialogResult.OK)
				{
					command = this.app.commandBox.SelectedCommand;
				}
			}
			catch(Exception exc)
			{
				AppHost.Logger.Err("FormMicroBrew.MBService.showCommand",null,exc);
			}

			return command;
		}

		public override void showAbout()
		{
			this.app.showAboutDialog();
		}

		public override void doExit()
		{
			this.app.Close();
		}

		public override void WarningLn(string pString)
		{
			this.app.DisplayErrorln(pString);
		}

		public override void showRegister()
		{
		}

		public override void typeChange(string newType)
		{
			try
			{
				int index = this.app.TypeComboBox.Items.IndexOf(newType);
				if (index >= 0 && index < this.app.TypeComboBox.Items.Count && index != this.app.TypeComboBox.SelectedIndex) 
				{
					MicroBrewForm.typeChangeInProgress = true;
					this.app.TypeComboBox.SelectedIndex = index;
				}

			}
			catch(Exception exc)
			{AppHost.Logger.Err("FormMicroBrew.MBService.typeChange",null,exc);}
		}

		public override void outputFileChange(string newFileName)
		{
			try
			{
				if (newFileName == "")
				{
					this.app.destinationFileBox.Text = "";
				}
				else
				{
					try 
					{
						MicroBrewForm.bTextChanged = true;
						if(!Path.IsPathRooted(newFileName))
						{app.destinationFileBox.Text = newFileName;}
						else
						{
							app.destinationFileBox.Text = Path.GetFullPath(newFileName);
						}
					}
					finally
					{
						MicroBrewForm.bTextChanged = false;
					}
				}
			}
			catch(Exception exc)
			{AppHost.Logger.Err("FormMicroBrew.MBService.outputFileChange",null,exc);}
		}
		
		public override bool EchoEnabled
		{
			set
			{
				this.app.DEBUG = value;
			}
			get
			{
				return this.app.DEBUG;
			}
		}

		public override void addToList(string filename, string applinkname)
		{
			try
			{
				string fileType = this.app.ExtCheck(Path.GetExtension(filename));

				if(fileType == null)
				{
					string nextPrinter = FilePrinter.NextPrinter;
					if (nextPrinter != "Printer")
					{
						MicroBrewForm.fileQueue.Add(new QueueItem(filename,applinkname,nextPrinter));
					
					}
					else
						if (string.Compare(this.app.GetService().GetSettings().EmailAddress, "!blank!", true) != 0)
					{
						MicroBrewForm.fileQueue.Add(new QueueItem(filename,applinkname,this.app.GetService().GetSettings().EmailAddress));
					}
					else
					{
						// we are printing without an email address
						outputFileChange(Path.GetFileNameWithoutExtension(applinkname));
						MicroBrewForm.fileQueue.Add(new QueueItem(filename,applinkname,"Printer"));
					}
				} 
				else 
				{
					MicroBrewForm.fileQueue.Add(new QueueItem(filename,fileType,filename));
				}
			}
			catch(Exception exc)
			{AppHost.Logger.Err("FormMicroBrew.MBService.addToList",null,exc);}
		}

		public override string ConverterOf(string filename)
		{
			return this.app.ExtCheck(Path.GetExtension(filename));
		}

		public override EnqueuedFileList getEnqueuedFiles()
		{
			EnqueuedFileList q = new EnqueuedFileList();
			try
			{
				if(q != null)
				{
					for(int i=0;i<MicroBrewForm.fileQueue.Count();i++)
					{
						q.Add(new EnqueuedFile(MicroBrewForm.fileQueue.FileNameOf(i),MicroBrewForm.fileQueue.ApplinknameOf(i)));
					}
				}
			}
			catch(Exception exc)
			{AppHost.Logger.Err("FormMicroBrew.MBService.getEnqueuedFiles",null,exc);}
			return q;
		}

	}

	static MicroBrewForm() 
	{
		bTextChanged = false;
		string temp = Path.GetTempPath();
		string folder;
		if(AppConfig.RegistrySettings.GetStringParm("TempFolder",out folder, @"Mirilix Software"))
		{ tempFolder = temp + folder + @"\"; }
		else
		{
			tempFolder = temp+ @"Mirilix Software\";
		}

		autoCadExtensions = new ArrayList(new string[]{".dwg"});
			 
		solidWorksExtensions = new ArrayList( new string[]{".sld",".sldasm",".slddrw",".sldprt",
													  ".asm",".drw",".prt"});
		postScriptExtensions = new ArrayList(new string[]{".eps",".ps",".pdf"});
		imageExtensions = new ArrayList(new string[]{".bmp",".png",".pne",
														 ".tif",".tiff",".gif",
														 ".jpg",".jfif",".jpe",".jpeg",
														 ".emf",".exif",".wmf",".ico"});
		wordExtensions = new ArrayList(new string[]{".doc"});
		excelExtensions = new ArrayList(new string[]{".xls"});
		powerPointExtensions = new ArrayList(new string[]{".ppt"});
		dwfExtensions = new ArrayList(new string[]{".dwf"});

		supportedExtensions = new ArrayList();
		supportedExtensions.AddRange(autoCadExtensions);
		supportedExtensions.AddRange(solidWorksExtensions);
		supportedExtensions.AddRange(postScriptExtensions);
		supportedExtensions.AddRange(imageExtensions);
		supportedExtensions.AddRange(dwfExtensions);

		AppConfig.AppSettings.GetIntParm("XlsDelay", out xlsDelay, 3000);
	}
	
	public void Initialize()
	{
		try
		{
			config.ClearSettings();
			timer2.Enabled = true;
			
			// Add the listener
			Application.AddMessageFilter(this);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.Initialize",null,exc);
		}
	}
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		try
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.Dispose",null,exc);
		}
	}
	#endregion

	#region Windows Form Designer generated code
	/// <summary>
	/// This method is required for Windows Form Designer support.
	/// Do not change the method contents inside the source code editor. The Forms designer might
	/// not be able to load this method if it was changed manually.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MicroBrewForm));
		this.panelBottum = new System.Windows.Forms.Panel();
		this.BrewButton = new System.Windows.Forms.Button();
		this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
		this.checkBox1 = new System.Windows.Forms.CheckBox();
		this.panelDisplay = new System.Windows.Forms.Panel();
		this.panel2 = new System.Windows.Forms.Panel();
		this.destinationFileBox = new System.Windows.Forms.TextBox();
		this.TypeComboBox = new System.Windows.Forms.ComboBox();
		this.browseDestinationButton = new System.Windows.Forms.Button();
		this.statusBar1 = new System.Windows.Forms.StatusBar();
		this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
		this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
		this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
		this.toolBar1 = new System.Windows.Forms.ToolBar();
		this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
		this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
		this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
		this.KillBrewTBButton = new System.Windows.Forms.ToolBarButton();
		this.imageList1 = new System.Windows.Forms.ImageList(this.components);
		this.destinationFileLabel1 = new System.Windows.Forms.LinkLabel();
		this.bbSharePanel1 = new Mirilix.Brewery.GUI.BBSharePanel();
		this.panelConsole = new System.Windows.Forms.Panel();
		this.textBoxDisplay = new System.Windows.Forms.TextBox();
		this.textBoxCommand = new System.Windows.Forms.TextBox();
		this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
		this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
		this.openFileDialog2 = new System.Windows.Forms.OpenFileDialog();
		this.openFileDialog3 = new System.Windows.Forms.OpenFileDialog();
		this.mainMenu1 = new System.Windows.Forms.MainMenu();
		this.fileMenu = new System.Windows.Forms.MenuItem();
		this.resetTBButton = new System.Windows.Forms.MenuItem();
		this.openMenuItem = new System.Windows.Forms.MenuItem();
		this.saveMenuItem = new System.Windows.Forms.MenuItem();
		this.exitMenuItem = new System.Windows.Forms.MenuItem();
		this.viewMenu = new System.Windows.Forms.MenuItem();
		this.toolBarMenuItem = new System.Windows.Forms.MenuItem();
		this.statusBarMenuItem = new System.Windows.Forms.MenuItem();
		this.fileListMenuItem = new System.Windows.Forms.MenuItem();
		this.consoleMenuItem = new System.Windows.Forms.MenuItem();
		this.typeMenuItem = new System.Windows.Forms.MenuItem();
		this.stayOnTopMenuItem = new System.Windows.Forms.MenuItem();
		this.helpMenu = new System.Windows.Forms.MenuItem();
		this.menuItem1 = new System.Windows.Forms.MenuItem();
		this.menuItem4 = new System.Windows.Forms.MenuItem();
		this.printCustomizerMenuItem = new System.Windows.Forms.MenuItem();
		this.menuItem6 = new System.Windows.Forms.MenuItem();
		this.helpMenuItem = new System.Windows.Forms.MenuItem();
		this.logMenuItem = new System.Windows.Forms.MenuItem();
		this.aboutMenuItem = new System.Windows.Forms.MenuItem();
		this.timer2 = new System.Windows.Forms.Timer(this.components);
		this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
		this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
		this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
		this.panelBottum.SuspendLayout();
		this.panelDisplay.SuspendLayout();
		this.panel2.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
		this.panelConsole.SuspendLayout();
		this.SuspendLayout();
		// 
		// panelBottum
		// 
		this.panelBottum.BackColor = System.Drawing.Color.White;
		this.panelBottum.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.panelBottum.Controls.Add(this.BrewButton);
		this.panelBottum.Controls.Add(this.pictureBoxLogo);
		this.panelBottum.Controls.Add(this.checkBox1);
		this.panelBottum.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.panelBottum.Location = new System.Drawing.Point(0, 201);
		this.panelBottum.Name = "panelBottum";
		this.panelBottum.Size = new System.Drawing.Size(304, 64);
		this.panelBottum.TabIndex = 2;
		// 
		// BrewButton
		// 
		this.BrewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.BrewButton.BackColor = System.Drawing.SystemColors.Control;
		this.BrewButton.Location = new System.Drawing.Point(208, 25);
		this.BrewButton.Name = "BrewButton";
		this.BrewButton.Size = new System.Drawing.Size(82, 24);
		this.BrewButton.TabIndex = 1;
		this.BrewButton.Text = "&Staple";
		this.toolTip1.SetToolTip(this.BrewButton, "Click this button to begin the conversion.");
		this.BrewButton.Click += new System.EventHandler(this.BrewButton_Click);
		// 
		// pictureBoxLogo
		// 
		this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
		this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
		this.pictureBoxLogo.Location = new System.Drawing.Point(8, 8);
		this.pictureBoxLogo.Name = "pictureBoxLogo";
		this.pictureBoxLogo.Size = new System.Drawing.Size(185, 45);
		this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
		this.pictureBoxLogo.TabIndex = 5;
		this.pictureBoxLogo.TabStop = false;
		this.toolTip1.SetToolTip(this.pictureBoxLogo, "http://www.software-vendor.example/");
		this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
		// 
		// checkBox1
		// 
		this.checkBox1.AccessibleDescription = "Saves multiple jobs for stapleing into one pdf";
		this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.checkBox1.Checked = true;
		this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
		this.checkBox1.Location = new System.Drawing.Point(208, 4);
		this.checkBox1.Name = "checkBox1";
		this.checkBox1.Size = new System.Drawing.Size(80, 24);
		this.checkBox1.TabIndex = 0;
		this.checkBox1.Tag = "";
		this.checkBox1.Text = "&Binding";
		this.toolTip1.SetToolTip(this.checkBox1, "Check this box to combine multiple documents.");
		this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
		// 
		// panelDisplay
		// 
		this.panelDisplay.Controls.Add(this.panelBottum);
		this.panelDisplay.Controls.Add(this.panel2);
		this.panelDisplay.Controls.Add(this.statusBar1);
		this.panelDisplay.Controls.Add(this.toolBar1);
		this.panelDisplay.Controls.Add(this.destinationFileLabel1);
		this.panelDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
		this.panelDisplay.Location = new System.Drawing.Point(0, 0);
		this.panelDisplay.Name = "panelDisplay";
		this.panelDisplay.Size = new System.Drawing.Size(304, 286);
		this.panelDisplay.TabIndex = 3;
		// 
		// panel2
		// 
		this.panel2.Controls.Add(this.destinationFileBox);
		this.panel2.Controls.Add(this.TypeComboBox);
		this.panel2.Controls.Add(this.browseDestinationButton);
		this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
		this.panel2.Location = new System.Drawing.Point(0, 28);
		this.panel2.Name = "panel1";
		this.panel2.Size = new System.Drawing.Size(304, 36);
		this.panel2.TabIndex = 1;
		// 
		// destinationFileBox
		// 
		this.destinationFileBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.destinationFileBox.Location = new System.Drawing.Point(76, 8);
		this.destinationFileBox.Name = "destinationFileBox";
		this.destinationFileBox.Size = new System.Drawing.Size(144, 21);
		this.destinationFileBox.TabIndex = 2;
		this.destinationFileBox.Text = "";
		this.toolTip1.SetToolTip(this.destinationFileBox, "This box shows the output filename");
		this.destinationFileBox.TextChanged += new System.EventHandler(this.destinationFileBox_TextChanged);
		this.destinationFileBox.Leave += new System.EventHandler(this.destinationFileBox_Leave);
		// 
		// TypeComboBox
		// 
		this.TypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.TypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.TypeComboBox.Location = new System.Drawing.Point(228, 7);
		this.TypeComboBox.Name = "TypeComboBox";
		this.TypeComboBox.Size = new System.Drawing.Size(72, 23);
		this.TypeComboBox.TabIndex = 3;
		this.toolTip1.SetToolTip(this.TypeComboBox, "Use this box to set the default output file type");
		this.TypeComboBox.SelectedIndexChanged += new System.EventHandler(this.TypeComboBox_SelectedIndexChanged);
		//
		// browseDestinationButton
		// 
		this.browseDestinationButton.Location = new System.Drawing.Point(4, 6);
		this.browseDestinationButton.Name = "BrowseButton";
		this.browseDestinationButton.Size = new System.Drawing.Size(69, 24);
		this.browseDestinationButton.TabIndex = 4;
		this.browseDestinationButton.Text = "&Browse...";
		this.toolTip1.SetToolTip(this.browseDestinationButton, "Used to browse to a destination folder");
		this.browseDestinationButton.Click += new System.EventHandler(this.BrowseButton_Click);
		// 
		// statusBar1
		// 
		this.statusBar1.Location = new System.Drawing.Point(0, 265);
		this.statusBar1.Name = "statusBar1";
		this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																					  this.statusBarPanel1,
																					  this.statusBarPanel2,
																					  this.statusBarPanel3});
		this.statusBar1.ShowPanels = true;
		this.statusBar1.Size = new System.Drawing.Size(304, 21);
		this.statusBar1.TabIndex = 3;
		this.statusBar1.Text = "statusBar1";
		// 
		// statusBarPanel1
		// 
		this.statusBarPanel1.MinWidth = 25;
		this.statusBarPanel1.ToolTipText = "The current status of Stapler";
		this.statusBarPanel1.Width = 105;
		// 
		// statusBarPanel2
		// 
		this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
		this.statusBarPanel2.Width = 10;
		// 
		// statusBarPanel3
		// 
		this.statusBarPanel3.Width = 900;
		// 
		// toolBar1
		// 
		this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
		this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					this.toolBarButton1,
																					this.toolBarButton2,
																					this.toolBarButton3,
																					this.KillBrewTBButton});
		this.toolBar1.ButtonSize = new System.Drawing.Size(16, 16);
		this.toolBar1.DropDownArrows = true;
		this.toolBar1.ImageList = this.imageList1;
		this.toolBar1.Location = new System.Drawing.Point(0, 0);
		this.toolBar1.Name = "toolBar1";
		this.toolBar1.ShowToolTips = true;
		this.toolBar1.Size = new System.Drawing.Size(304, 28);
		this.toolBar1.TabIndex = 0;
		this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
		// 
		// toolBarButton1
		// 
		this.toolBarButton1.ImageIndex = 0;
		this.toolBarButton1.ToolTipText = "Configure settings for conversion";
		// 
		// toolBarButton2
		// 
		this.toolBarButton2.ImageIndex = 1;
		this.toolBarButton2.ToolTipText = "Display the help screen";
		// 
		// toolBarButton3
		// 
		this.toolBarButton3.ImageIndex = 2;
		this.toolBarButton3.ToolTipText = "Exit this application";
		this.toolBarButton3.Visible = false;
		// 
		// KillBrewTBButton
		// 
		this.KillBrewTBButton.ImageIndex = 3;
		this.KillBrewTBButton.ToolTipText = "Set all values to default";
		this.KillBrewTBButton.Visible = false;
		// 
		// imageList1
		// 
		this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
		this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
		this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
		this.imageList1.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(0)), ((System.Byte)(128)));
		// 
		// destinationFileLabel1
		// 
		this.destinationFileLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.destinationFileLabel1.Location = new System.Drawing.Point(16, 72);
		this.destinationFileLabel1.Name = "destinationFileLabel1";
		this.destinationFileLabel1.Size = new System.Drawing.Size(80, 23);
		this.destinationFileLabel1.TabIndex = 1;
		this.destinationFileLabel1.TabStop = true;
		this.destinationFileLabel1.Text = "Destination...";
		this.toolTip1.SetToolTip(this.destinationFileLabel1, "Use this link to select a the file you want to save to.");
		this.destinationFileLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.destinationFileLabel1_LinkClicked);
		// 
		// bbSharePanel1
		// 
		this.bbSharePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.bbSharePanel1.Horizontal = false;
		this.bbSharePanel1.Location = new System.Drawing.Point(0, 64);
		this.bbSharePanel1.Name = "bbSharePanel1";
		this.bbSharePanel1.Percent = 44;
		this.bbSharePanel1.Size = new System.Drawing.Size(352, 233);
		this.bbSharePanel1.TabIndex = 6;
		this.bbSharePanel1.Vertical = true;
		this.bbSharePanel1.VisibleOne = true;
		this.bbSharePanel1.VisibleTwo = true;
		// 
		// panelConsole
		// 
		this.panelConsole.Controls.Add(this.textBoxDisplay);
		this.panelConsole.Controls.Add(this.textBoxCommand);
		this.panelConsole.Dock = System.Windows.Forms.DockStyle.Fill;
		this.panelConsole.Location = new System.Drawing.Point(0, 0);
		this.panelConsole.Name = "panelConsole";
		this.panelConsole.Size = new System.Drawing.Size(392, 155);
		this.panelConsole.TabIndex = 4;
		// 
		// textBoxDisplay
		// 
		this.textBoxDisplay.BackColor = System.Drawing.SystemColors.ControlLightLight;
		this.textBoxDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxDisplay.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.textBoxDisplay.Location = new System.Drawing.Point(0, 0);
		this.textBoxDisplay.Multiline = true;
		this.textBoxDisplay.Name = "textBoxDisplay";
		this.textBoxDisplay.ReadOnly = true;
		this.textBoxDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.textBoxDisplay.Size = new System.Drawing.Size(392, 134);
		this.textBoxDisplay.TabIndex = 1;
		this.textBoxDisplay.Text = "";
		this.toolTip1.SetToolTip(this.textBoxDisplay, "This window contains the output from scripts and command entered at the prompt.");
		this.textBoxDisplay.WordWrap = false;
		this.textBoxDisplay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxDisplay_KeyPress);
		//
		// textBoxCommand
		// 
		this.textBoxCommand.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.textBoxCommand.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.textBoxCommand.Location = new System.Drawing.Point(0, 134);
		this.textBoxCommand.Name = "textBoxCommand";
		this.textBoxCommand.Size = new System.Drawing.Size(392, 21);
		this.textBoxCommand.TabIndex = 2;
		this.textBoxCommand.Text = "";
		this.toolTip2.SetToolTip(this.textBoxCommand, "Hint: you can use the up and down arrows to scroll through previously entered comm" +
			"ands.");
		this.toolTip1.SetToolTip(this.textBoxCommand, "This is the command prompt where you can enter commands to Stapler.");
		this.textBoxCommand.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxCommand_KeyDown);
		this.textBoxCommand.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCommand_KeyPress);
		// 
		// openFileDialog1
		// 
		this.openFileDialog1.Filter = "Postscript (*.ps;*.eps)|*.ps;*.eps|PDF (*.pdf)|*.pdf";
		this.openFileDialog1.Multiselect = true;
		this.openFileDialog1.Title = "Add file to be converted";
		// 
		// saveFileDialog1
		// 
		this.saveFileDialog1.DefaultExt = "*.pdf";
		this.saveFileDialog1.Filter = "Mirilix PDF (*.pdf)|*.pdf|All Files (*.*)|*.*";
		this.saveFileDialog1.Title = "Save PDF As...";
		// 
		// openFileDialog2
		// 
		this.openFileDialog2.Filter = "JobOptions (*.JobOptions)|*.JobOptions|All (*.*)|*.*";
		this.openFileDialog2.Title = "Open Job Options...";
		// 
		// openFileDialog3
		// 
		this.openFileDialog3.DefaultExt = "bbs";
		this.openFileDialog3.Filter = "Mirilix Script (*.bbs)|*.bbs|All Files (*.*)|*.*";
		this.openFileDialog3.Title = "Open Script...";
		// 
		// mainMenu1
		// 
		this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.fileMenu,
																				  this.viewMenu,
																				  this.helpMenu,
																				  this.menuItem6});
		// 
		// fileMenu
		// 
		this.fileMenu.Index = 0;
		this.fileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.resetTBButton,
																				 this.openMenuItem,
																				 this.saveMenuItem,
																				 this.exitMenuItem});
		this.fileMenu.Text = "&File";
		// 
		// resetTBButton
		// 
		this.resetTBButton.Index = 0;
		this.resetTBButton.Text = "&Staple";
		this.resetTBButton.Click += new System.EventHandler(this.menuItem7_Click);
		// 
		// openMenuItem
		// 
		this.openMenuItem.Index = 1;
		this.openMenuItem.Text = "&Open...";
		this.openMenuItem.Visible = false;
		this.openMenuItem.Click += new System.EventHandler(this.menuItem2_Click);
		// 
		// saveMenuItem
		// 
		this.saveMenuItem.Index = 2;
		this.saveMenuItem.Text = "&Save...";
		this.saveMenuItem.Visible = false;
		this.saveMenuItem.Click += new System.EventHandler(this.menuItem3_Click);
		// 
		// exitMenuItem
		// 
		this.exitMenuItem.Index = 3;
		this.exitMenuItem.Text = "E&xit";
		this.exitMenuItem.Click += new System.EventHandler(this.menuItem4_Click);
		// 
		// viewMenu
		// 
		this.viewMenu.Index = 1;
		this.viewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.toolBarMenuItem,
																				  this.statusBarMenuItem,
																				  this.fileListMenuItem,
																				  this.consoleMenuItem,
																				  this.typeMenuItem,
																				  this.stayOnTopMenuItem});
		this.viewMenu.Text = "&View";
		// 
		// toolBarMenuItem
		// 
		this.toolBarMenuItem.Checked = true;
		this.toolBarMenuItem.Index = 0;
		this.toolBarMenuItem.Text = "&Toolbar";
		this.toolBarMenuItem.Click += new System.EventHandler(this.toolbar_Button_Menu_Item);
		// 
		// statusBarMenuItem
		// 
		this.statusBarMenuItem.Checked = true;
		this.statusBarMenuItem.Index = 1;
		this.statusBarMenuItem.Text = "&Info Bar";
		this.statusBarMenuItem.Click += new System.EventHandler(this.status_Bar_Menu_Item);
		// 
		// fileListMenuItem
		// 
		this.fileListMenuItem.Checked = true;
		this.fileListMenuItem.Index = 2;
		this.fileListMenuItem.Text = "&Files List";
		this.fileListMenuItem.Click += new System.EventHandler(this.fileListMenuItem_Click);
		// 
		// consoleMenuItem
		// 
		this.consoleMenuItem.Checked = true;
		this.consoleMenuItem.Index = 3;
		this.consoleMenuItem.Text = "&Console";
		this.consoleMenuItem.Click += new System.EventHandler(this.consoleMenuItem_Click);
		// 
		// typeMenuItem
		// 
		this.typeMenuItem.Checked = true;
		this.typeMenuItem.Index = 4;
		this.typeMenuItem.Text = "&Status Bar";
		this.typeMenuItem.Click += new System.EventHandler(this.typeMenuItem_Click);
		// 
		// stayOnTopMenuItem
		// 
		this.stayOnTopMenuItem.Index = 5;
		this.stayOnTopMenuItem.Text = "Stay &on Top";
		this.stayOnTopMenuItem.Click += new System.EventHandler(this.stayOnTopMenuItem_Click);
		// 
		// helpMenu
		// 
		this.helpMenu.Index = 2;
		this.helpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.menuItem1,
																				 this.menuItem4});
		this.helpMenu.Text = "&Tools";
		// 
		// menuItem1
		// 
		this.menuItem1.Index = 0;
		this.menuItem1.Text = "&Settings";
		this.menuItem1.Click += new System.EventHandler(this.menuItem8_Click);
		// 
		// menuItem4
		// 
		this.menuItem4.Index = 1;
		this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.printCustomizerMenuItem});
		this.menuItem4.Text = "&Advanced";
		// 
		// printCustomizerMenuItem
		// 
		this.printCustomizerMenuItem.Index = 0;
		this.printCustomizerMenuItem.Text = "&Print Customizer...";
		this.printCustomizerMenuItem.Click += new System.EventHandler(this.menuItem12_Click);
		// 
		// menuItem6
		// 
		this.menuItem6.Index = 3;
		this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.helpMenuItem,
																				  this.logMenuItem,
																				  this.aboutMenuItem});
		this.menuItem6.Text = "&Help";
		// 
		// helpMenuItem
		// 
		this.helpMenuItem.Index = 0;
		this.helpMenuItem.Text = "&Help";
		this.helpMenuItem.Click += new System.EventHandler(this.helpMenuItem_Click);
		// 
		// logMenuItem
		// 
		this.logMenuItem.Index = 1;
		this.logMenuItem.Text = "&View Log";
		this.logMenuItem.Click += new System.EventHandler(this.menuItem9_Click);
		// 
		// aboutMenuItem
		// 
		this.aboutMenuItem.Index = 2;
		this.aboutMenuItem.Text = "&About";
		this.aboutMenuItem.Click += new System.EventHandler(this.menuItem6_Click);
		// 
		// timer2
		// 
		this.timer2.Interval = 1000;
		this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
		// 
		// toolTip2
		// 
		this.toolTip2.AutomaticDelay = 1500;
		// 
		// FormMicroBrew
		// 
		this.AllowDrop = true;
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
		this.ClientSize = new System.Drawing.Size(304, 286);
		this.Controls.Add(this.panelDisplay);
		this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Menu = this.mainMenu1;
		this.Name = "FormMicroBrew";
		this.Text = "Mirilix Stapler";
		this.TopMost = true;
		this.Resize += new System.EventHandler(this.FormMicroBrew_Resize);
		this.Load += new System.EventHandler(this.FormMicroBrew_Load);
		this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormMicroBrew_HelpRequested);
		this.DragDrop += new System.Windows.Forms.DragEventHandler(this.textBoxDisplay_DragDrop);
		this.DragEnter += new System.Windows.Forms.DragEventHandler(this.textBoxDisplay_DragEnter);
		this.panelBottum.ResumeLayout(false);
		this.panelDisplay.ResumeLayout(false);
		this.panel2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
		this.panelConsole.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	#region Utility Functions
	
	void textBoxDisplay_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
	{
		try
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				e.Effect = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll;
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.textBoxDisplay_DragEnter",null,exc);
		}
	}

	private void addDragDropNames(string[] filenames)
	{
		lock(dNames)
		{
			dNames.Add(filenames);
			Monitor.Pulse(dNames);
		}
	}

	private void dragDropWorkerThread()
	{
		while(true)
		{
			string[] filenames;

			lock(dNames)
			{
				while(dNames.Count == 0)
					Monitor.Wait(dNames);
				filenames = (string[])dNames[0];
				dNames.RemoveAt(0);
			}

			dragDropHelper(filenames);
		}
	}

	static internal bool ContainsExtension(IList lst, string str)
	{
		for (int i = 0; i<lst.Count; i++)
		{
			string elem = (string)lst[i];
			if (String.Compare(str,elem,true) == 0)
				return true;
		}

		return false;
	}

	private string ExtCheck(string extention)
	{
		// return the converter that handles the file's extention, or null
		Mirilix.SDK.PushbuttonPub AcadPushBut = new Mirilix.SDK.PushbuttonPub();
		if (ContainsExtension(solidWorksExtensions,extention))
		{ 
			// solidworks file, check if it is installed
			if(AcadPushBut.IsPluginInstalled("SolidWorks"))
			{return "SolidWorks";}
		}
		else if (ContainsExtension(autoCadExtensions,extention)) 
		{
			// autocad file check for install as well
			if(AcadPushBut.IsPluginInstalled("AutoCAD16") || AcadPushBut.IsPluginInstalled("AutoCAD15"))
			{return "AutoCAD";}
		}
		else if (ContainsExtension(imageExtensions,extention))
		{
			return "ImageConverter";
		}
		else if (ContainsExtension(wordExtensions,extention))
		{
			return "Word";
		}
		else if (ContainsExtension(excelExtensions,extention))
		{
			return "Excel";
		}
		else if (ContainsExtension(powerPointExtensions,extention))
		{
			return "PowerPoint";
		}
		else if (ContainsExtension(dwfExtensions,extention))
		{
			return "DwfConverter";
		}
		else if (ContainsExtension(postScriptExtensions,extention))
		{
			return "GhostScript";
		}
		return null;
	}
	private bool ExtCheckShow (string filename)
	{
		if (InvokeRequired) return (bool)Invoke(new Func<string, bool>(ExtCheckShow), filename);
		bool opt;
		AppConfig.AppSettings.GetIntParm("UnknownExtentionError", out opt, true);
		if(opt)
		{
			this.extErrorForm.SetErrorText(filename);

			DialogResult derr = this.extErrorForm.ShowDialog(this);
			if(derr != DialogResult.OK)
			{
				return true;
			}

		}
		return false;
	}

	void dragDropHelper(string[] filenames)
	{

		bool FlagReachedMax = false;
		try
		{
			foreach(string path in filenames)
			{
				try
				{
					string extention = Path.GetExtension(path);
					extention = extention.ToLower();
					if(extention.Length > 0)
					{
						string fileType = ExtCheck(extention);
						
						if (fileType == "ImageConverter")
						{
							ImageConverter imgCon = new ImageConverter();
							imgCon.Completed += new EventHandler(this.WaitSignal);
							FilePrinter.Programs.Add("ImageConverter");
							FilePrinter.NextPrinter = path;

							imgCon.ConvertFile(path);
						}
						else if (fileType == "DwfConverter")
						{
							DwfConverter dwfCon = new DwfConverter();
							if(!Directory.Exists(tempFolder + @"\dwf"))
							{
								Directory.CreateDirectory(tempFolder + @"\dwf");
							}
							StringCollection resultsSc = dwfCon.Convert(path,tempFolder+ @"\dwf\" + Path.ChangeExtension(Path.GetFileName(path), ".ps"));

							int i;

							// Send the file(s) and settings to the MicroBrew
							for (i = 0; i < resultsSc.Count; i ++)
							{
								
								string fileResult = resultsSc[i];

								StringBuilder sbBrewit = new StringBuilder();
								// Set the filename using the "file=" macro command, the applink name using
								// the applinkname attribute and the "add" macro command
								sbBrewit.AppendFormat("file=\"{0}\" defaultname=\"{0}\" applinkname=DWFConverter add",
									fileResult);

								// Pass the command to the parser to carry out the commands.
								this.Invoke(new Action<string>(this.config.RunScript), sbBrewit.ToString());
							}

							// brew after all files go through/ if multiple conversions
							if(!(this.FormVisible))
							{ this.Invoke(new Action<string>(config.RunScript), "brew"); }
						}
						else if(fileType != null)
						{
							StringBuilder sbBrewit = new StringBuilder();
							
							// Set the filename using the "file=" macro command, the applink name using
							// the applinkname attribute and the "brew" macro command
							sbBrewit.AppendFormat("file=\"{0}\" applinkname=\"{1}\" {2}",
								path,
								fileType,
								this.FormVisible ? "add" : "brew");

							string text = sbBrewit.ToString();
							// Pass the command to the parser to carry out the commands.
							this.Invoke(new Action<string>(this.config.RunScript), text);
						}
						else
						{
							bool prev = false;
							string error =  null;
							if(ContainsExtension(autoCadExtensions, extention))
							{
								//write macro script for autocad
								FileStream acadScriptFile = File.Create(tempFolder + "\\acadScript.scr");
								StreamWriter writeScript = new StreamWriter(acadScriptFile);
								
								writeScript.Write(this.AcadScript);
								writeScript.Flush();
								writeScript.Close();
								acadScriptFile.Close();
								error = "Could not locate Autocad Executable";
								// need to find autocad executable to call it
								// get path of autocad from its program opener.
								Microsoft.Win32.RegistryKey CurrentUser = 
									Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(".dwg",false);
								string subKeyValue = (string)CurrentUser.GetValue("");
								CurrentUser.Close();
								CurrentUser = 
									Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKeyValue+@"\shell\open\command",false);
								subKeyValue = (string)CurrentUser.GetValue("");
								System.Text.RegularExpressions.Regex exp = new System.Text.RegularExpressions.Regex("((\"[^\"]*\"|[^ ]*)( ))*");
								System.Text.RegularExpressions.MatchCollection matches = exp.Matches(subKeyValue);
								System.Text.RegularExpressions.CaptureCollection caps = matches[0].Groups[1].Captures;
								string filePath = caps[0].ToString();
								if(filePath.EndsWith(" "))
								{
									filePath = filePath.Substring(0,filePath.Length-1);
								}
								if(filePath[0] == '"')
								{
									filePath = filePath.Substring(1,filePath.Length-2);
								}
								// attempt to locate that file
								if(File.Exists(filePath))
								{
									FilePrinter.Programs.Add(Path.GetFileName("acad.exe"));

									error = "Error while running AutoCAD";
									// open the acad and run the macro
									Process acadpro = new Process();
									acadpro.StartInfo.FileName = filePath;
									acadpro.StartInfo.Arguments = "\""+path+"\" /b \""+ tempFolder +"acadScript.scr\"";
									acadpro.Start();
									if(acadpro.WaitForExit(900000 /*<--- 15min conversions should be enough*/)) 
									{error = null;}
									else
									{
										error = "Autocad took too long";
										acadpro.Close();
									}
								}
							}
							else
							{
								try
								{
									prev = printForm.ApplyAssociation(Path.GetExtension(path));
									error = FilePrinter.Print(path);
								}
								finally
								{
									if(prev)
									{printForm.DeleteAssociation(Path.GetExtension(path));}
								}
							}
							if(error != null)
							{
								FlagReachedMax = ExtCheckShow(error);										
								this.DisplayError(error);			
							}
						}
					}
				}
				catch(Exception exc)
				{
					AppHost.Logger.Err("textBoxDisplay_DragDrop","",exc);
				}
				if (FlagReachedMax) break;

			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.dragDropHelper",null,exc);
		}

	}

	private void textBoxDisplay_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
	{
		try
		{
			string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
			addDragDropNames(filenames);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.textBoxDisplay_DragDrop",null,exc);
		}
	}

	public bool PreFilterMessage(ref Message m)
	{
		// Declaration of User Defined Events
		const int STARTDRAG_EVENT = 1025;

		// Event messages(Windows) are processed here
		try
		{
			if (m.Msg >= STARTDRAG_EVENT && m.Msg <= 2024 && timer2.Enabled)
			{
				MicroBrewForm.idleReady = false;
				if(timer2.Enabled)
				{
					timer2.Enabled = false;
					try
					{
						int PrintFile = m.Msg - STARTDRAG_EVENT;
						string tempPath = tempFolder + "\\temp" + PrintFile.ToString()+".mxB";
						SetStatusText("Processing Print Job");
						bool flag = (Initiate_new_dragInvoke(tempPath));
						SetStatusText("Idle");
						return flag;			
					}
					finally
					{
						timer2.Enabled = true;
					}
				}
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("PreFilterMessage",null,exc);
		}
		return false;
	}

	private void SignalChange(string value) 
	{
		lock(this.theLock) 
		{
			Monitor.Pulse(this.theLock);
		}
	}

	private void WaitSignal(object sender, System.EventArgs e) 
	{
		lock(this.theLock) 
		{
			Monitor.Wait(this.theLock);
		}
	}

	#endregion
	#region Memory
	public static void ReduceMemoryUsage()
	{
		try
		{
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Thread.Sleep(100);
			Process thisProc = Process.GetCurrentProcess();
			SetProcessWorkingSetSize(thisProc.Handle, -1, -1);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("ReduceMemUsage",null,exc);
		}
	}
	#endregion
	#region Menu Functions
	// /////////////////////////////
	// All our menu functions
	// /////////////////////////////
	private void menuItem7_Click(object sender, System.EventArgs e)
	{
		try
		{
			BrewButton_Click(sender,e);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem7_Click",null,exc);
		}
	}

	private void menuItem2_Click(object sender, System.EventArgs e)
	{
		try
		{
			browseSourceButton_Click(sender,e);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem2_Click",null,exc);
		}
	}

	private void menuItem3_Click(object sender, System.EventArgs e)
	{
		try
		{
			browseDestinationButton_Click(sender,e);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem3_Click",null,exc);
		}
	}

	private void menuItem4_Click(object sender, System.EventArgs e)
	{
		try
		{
			config.RunScript("exit");
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem4_Click",null,exc);
		}
	}

	private void menuItem6_Click(object sender, System.EventArgs e)
	{
		try
		{
			showAboutDialog();
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem6_Click",null,exc);
		}
	}

	private void menuItem8_Click(object sender, System.EventArgs e)
	{
		try
		{
			showSettings();
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem8_Click",null,exc);
		}
	}

	private void menuItem9_Click(object sender, System.EventArgs e)
	{
		try
		{
			AppHost.Logger.Show("");
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem9_Click",null,exc);
		}

	}

	private void menuItem12_Click(object sender, System.EventArgs e)
	{
		try
		{
			this.printForm.ShowDialog(this);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.menuItem12_Click",null,exc);
		}
	}

	private void helpMenuItem_Click(object sender, System.EventArgs e)
	{
		AppHost.ShowHelp(this, 24);
	}

	private void typeMenuItem_Click(object sender, System.EventArgs e)
	{
		AppConfig.AppSettings.SetParm("ShowStatusBar",!this.typeMenuItem.Checked);
		if(this.typeMenuItem.Checked)
		{statusBar1.Visible = false;}
		else
		{statusBar1.Visible = true;}
		this.typeMenuItem.Checked = !this.typeMenuItem.Checked;
		this.SetMinimumSize();
	}

	private void consoleMenuItem_Click(object sender, System.EventArgs e)
	{
		if (firstTime)
		{
			AppConfig.AppSettings.SetParm("ShowConsole",!this.consoleMenuItem.Checked);
			this.bbSharePanel1.VisibleTwo = this.consoleMenuItem.Checked = !this.consoleMenuItem.Checked;
			this.SetMinimumSize();
		}
		firstTime = true;
	}

	private void fileListMenuItem_Click(object sender, System.EventArgs e)
	{
		AppConfig.AppSettings.SetParm("ShowFilesList",!this.fileListMenuItem.Checked);
		this.bbSharePanel1.VisibleOne = this.fileListMenuItem.Checked = !this.fileListMenuItem.Checked;
		this.SetMinimumSize();
	}

	private void status_Bar_Menu_Item(object sender, System.EventArgs e)
	{
		AppConfig.AppSettings.SetParm("ShowInfoBar",!this.statusBarMenuItem.Checked);
		if(this.statusBarMenuItem.Checked)
		{panel2.Visible = false;}
		else
		{panel2.Visible = true;}
		this.statusBarMenuItem.Checked = !this.statusBarMenuItem.Checked;
		this.SetMinimumSize();
	}

	private void toolbar_Button_Menu_Item(object sender, System.EventArgs e)
	{
		AppConfig.AppSettings.SetParm("ShowToolBar",!this.toolBarMenuItem.Checked);
		if(this.toolBarMenuItem.Checked)
		{toolBar1.Visible = false;}
		else
		{toolBar1.Visible = true;}
		this.toolBarMenuItem.Checked = !this.toolBarMenuItem.Checked;
		this.SetMinimumSize();
	}

	private void stayOnTopMenuItem_Click(System.Object sender, System.EventArgs e)
	{
		AppConfig.AppSettings.SetParm("StayOnTop",!this.stayOnTopMenuItem.Checked);
		this.TopMost = this.stayOnTopMenuItem.Checked = !this.stayOnTopMenuItem.Checked;
	}
	#endregion

	#region Control Event Functions
	
	private void SetMinimumSize()
	{
		this.MinimumSize = new Size(0,0);
		this.MaximumSize = new Size(0,0);
		Application.DoEvents();
		// Cancel sharepanel stuff if windows are closed
		if(!this.bbSharePanel1.VisibleOne && !this.bbSharePanel1.VisibleTwo && !this.bbSharePanel1.Visible
			&& this.storeShareHeight==-1 )
		{
			this.storeShareHeight = this.bbSharePanel1.Height;
			this.bbSharePanel1.Visible=false;
			this.Height -= this.storeShareHeight;
		}
		else if(this.bbSharePanel1.Visible)
		{
			if(this.bbSharePanel1.VisibleOne || this.bbSharePanel1.VisibleTwo)
			{
				// These statements handle resizing when the file list window is opened
				if(this.storeShareHeight!=-1)
				{
					this.bbSharePanel1.Visible = true;
					if(this.bbSharePanel1.Height < this.storeShareHeight)
					{
						this.Height += this.storeShareHeight - this.bbSharePanel1.Height;
					}
					this.storeShareHeight = -1;
				}
			}
		}

		if(this.bbSharePanel1.Visible)
		{
			int reserved = 45;
			if(this.toolBar1.Visible)
			{
				reserved += this.toolBar1.Height;
			}
			if(this.panel2.Visible)
			{
				reserved += this.panel2.Height;
			}
			
			if(this.bbSharePanel1.Visible)
			{
				// reserve
				reserved += 80;
			}
			if(this.panelBottum.Visible)
			{
				reserved += this.panelBottum.Height;
			}

			if(this.statusBar1.Visible)
			{
				reserved += this.statusBar1.Height;
			}

			this.MinimumSize = new Size(312,reserved);
			this.MaximumSize = new Size(0,0);
		}
		else
		{

			int reserved = 45;
			if(this.toolBar1.Visible)
			{
				reserved += this.toolBar1.Height;
			}
			if(this.panel2.Visible)
			{
				reserved += this.panel2.Height;
			}
			if(this.panelBottum.Visible)
			{
				reserved += this.panelBottum.Height;
			}
			if(this.statusBar1.Visible)
			{
				reserved += this.statusBar1.Height;
			}

			this.MinimumSize = new Size(312,reserved);
			this.MaximumSize = new Size(Int32.MaxValue,reserved);
		}
	}
	private void textBoxCommand_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		try
		{
			if(e.KeyChar == '\r')
			{
				CommandHist.Insert(0,textBoxCommand.Text);
				commandIndex = -1;
				config.RunScript(textBoxCommand.Text);
				textBoxCommand.Text = "";
				e.Handled = true;
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.textBoxCommand_KeyPress",null,exc);
		}
	}

	private void textBoxCommand_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		try
		{
			switch(e.KeyCode)
			{
				case Keys.Up:
				{
					if(commandIndex < CommandHist.Count-1)
					{
						commandIndex++;
						textBoxCommand.Text = (string)CommandHist[commandIndex];
						textBoxCommand.SelectionStart = textBoxCommand.Text.Length;
					}
					e.Handled = true;
					break;
				}
				case Keys.Down:
				{
					if(commandIndex > 0)
					{
						commandIndex--;
						textBoxCommand.Text = (string)CommandHist[commandIndex];
						textBoxCommand.SelectionStart = textBoxCommand.Text.Length;
					}
					else
					{
						textBoxCommand.Text = "";
						commandIndex = -1;
					}
					e.Handled = true;
					break;
				}
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.textBoxCommand_KeyDown",null,exc);
		}
	}

	private void textBoxDisplay_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		try
		{
			string bt = e.KeyChar.ToString();
			if ((bt[0] > 32)&&(bt[0] < 127))
			{
				textBoxCommand.AppendText(bt);
				textBoxCommand.Focus();
				e.Handled = true;
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.textBoxDisplay_KeyPress",null,exc);
		}
	}
	#endregion
	
	#region Buttons
	private void BrewButton_Click(object sender, System.EventArgs e)
	{
		try
		{
			foreach( Control c in this.Controls )
			{
				c.Enabled = false;
			}
			foreach( MenuItem m in this.Menu.MenuItems )
			{
				m.Enabled = false;
			}
			this.AllowDrop = false;
			this.brewInProgress = true;
			config.RunScript("COMMAND=BREW\r\nrun");
			this.destinationFileBox.Text = "";
			this.brewInProgress = false;
			this.AllowDrop = true;
			foreach( MenuItem m in this.Menu.MenuItems )
			{
				m.Enabled = true;
			}
			foreach( Control c in this.Controls )
			{
				c.Enabled = true;
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.BrewButton_Click",null,exc);
		}
	}

	private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
	{
		try
		{
			int i = this.toolBar1.Buttons.IndexOf(e.Button);
			switch (i)
			{
				case 0:	
					showSettings();
					break;
				case 1:
					config.RunScript("help");
					break;
				case 2:
					config.RunScript("exit");
					break;
				case 3:
					config.RunScript("reset");
					break;
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.toolBar1_ButtonClick",null,exc);
		}
	}
	#endregion

	#region Misc Control
	private void TypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		try
		{
			if(!typeChangeInProgress)
			{
				config.RunScript("type="+this.TypeComboBox.Items[this.TypeComboBox.SelectedIndex]);
			}
			typeChangeInProgress=false;
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.TypeComboBox_SelectedIndexChanged",null,exc);
		}
	}

	private void browseDestinationButton_Click(object sender, System.EventArgs e)
	{
		try
		{
			config.RunScript("defaultname=");
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.browseDestinationButton_Click",null,exc);
		}
	}

	private void browseSourceButton_Click(object sender, System.EventArgs e)
	{
		try
		{
			config.RunScript("file=");
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.browseSourceButton_Click",null,exc);
		}
	}
	#endregion

	private void FormMicroBrew_Resize(object sender, System.EventArgs e)
	{
		// when control is minimized width and height are zero; then do not
		// do anyway

		if( Width == 0 || Height == 0 ) return;
		if( WindowState != FormWindowState.Minimized ) SetMinimumSize();
	}

	private void FormMicroBrew_Load(object sender, System.EventArgs e)
	{
		ArrayList controls = new ArrayList();
		controls.Add(this.bbSharePanel1);


		// Remove the controls from form
		// Move them into the arraylist
		int i;
		for(i = 0; i < this.panelDisplay.Controls.Count; i++)
		{
			controls.Add(this.panelDisplay.Controls[i]);
		}

		this.panelDisplay.Controls.Clear();

		// Put the controls back 
		for(i = 0; i < controls.Count; i++)
		{
			this.panelDisplay.Controls.Add((Control)controls[i]);
		}

		// initialize toggling based on user Settings
		bool showParm;
		AppConfig.AppSettings.GetIntParm("ShowInfoBar", out showParm, true);
		this.statusBarMenuItem.Checked = showParm;
		AppConfig.AppSettings.GetIntParm("ShowToolBar", out showParm, true);
		this.toolBarMenuItem.Checked = showParm;
		AppConfig.AppSettings.GetIntParm("ShowConsole", out showParm, false);
		this.consoleMenuItem.Checked = showParm;
		AppConfig.AppSettings.GetIntParm("ShowFilesList", out showParm, true);
		this.fileListMenuItem.Checked = showParm;
		AppConfig.AppSettings.GetIntParm("ShowStatusBar", out showParm, false);
		this.typeMenuItem.Checked = showParm;
		AppConfig.AppSettings.GetIntParm("StayOnTop", out showParm, false);
		this.stayOnTopMenuItem.Checked = showParm;

		if(!typeMenuItem.Checked)
		{statusBar1.Visible = false;}
		else
		{statusBar1.Visible = true;}
		this.bbSharePanel1.VisibleTwo = this.consoleMenuItem.Checked = this.consoleMenuItem.Checked;
		this.bbSharePanel1.VisibleOne = this.fileListMenuItem.Checked = this.fileListMenuItem.Checked;

		if(!statusBarMenuItem.Checked)	
		{panel2.Visible = false;}
		else
		{panel2.Visible = true;}

		if(!toolBarMenuItem.Checked)
		{toolBar1.Visible = false;}
		else
		{toolBar1.Visible = true;}

		this.TopMost = this.stayOnTopMenuItem.Checked;


		// click options will become CheckBoxes directly
		AppConfig.AppSettings.GetIntParm("BindingEnabled", out showParm, true);
		this.checkBox1.Checked = showParm;
		// adjust form's size depending on hidden and enable parms, if any
		int iHeight;
		AppConfig.AppSettings.GetIntParm("Height",out iHeight,this.Height);
		int iWidth;
		AppConfig.AppSettings.GetIntParm("Width",out iWidth,this.Width);
		this.Height = iHeight;
		this.Width = iWidth;

		this.SetMinimumSize();
	}
	
	private void FormMicroBrew_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
	{
		AppHost.ShowHelp(this, 24);
	}

	private void destinationFileBox_TextChanged(object sender, System.EventArgs e)
	{
		try
		{
			this.toolTip1.SetToolTip(this.destinationFileBox,this.destinationFileBox.Text);
			if(!destinationFileBox.Focused && !MicroBrewForm.bTextChanged)
			{
				try
				{
					MicroBrewForm.bTextChanged = true;
					this.GetService().RunScript("defaultname=\""+this.destinationFileBox.Text+"\"");
				}
				finally
				{
					MicroBrewForm.bTextChanged = false;		
				}
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.destinationFileBox_TextChanged",null,exc);
		}
	}

	private void destinationFileLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			config.RunScript("defaultname=");
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.destinationFileLabel1_LinkClicked",null,exc);
		}
	}

	private void FormMicroBrew_SessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
	{
		exitHelper(3);
	}

	private void FormMicroBrew_SessionEnded(object sender, Microsoft.Win32.SessionEndedEventArgs e)
	{
		exitHelper(3);
	}

	#region Display
	private void displayHelper(String pString)
	{
		try
		{
			if (DEBUG) Displayln(pString,false);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.WriteLn(string)",null,exc);
		}
	}

	private void DisplayErrorln(string pString)
	{this.displayHelper(pString);}

	private void Displayln(String pString, bool doClear)
	{
		try
		{
			if (doClear) this.textBoxDisplay.Clear();
			this.Display( pString + "\r\n");
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.WriteLn(string,bool)",null,exc);
		}
	}

	private void Display(String pString)
	{
		try
		{
			if(DEBUG)
			{
				if (pString.Length > 0) textBoxDisplay.AppendText(pString);
				textBoxDisplay.Update();
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.Write",null,exc);
		}
	}

	private void DisplayError(String pString)
	{
		if (InvokeRequired) { Invoke(new Action<string>(DisplayError), pString); return; }
		this.Display("Error: "+pString);
		bool dispDialog;
		AppConfig.AppSettings.GetIntParm("ErrorPopups", out dispDialog, true);
		if(dispDialog)
		{MessageBox.Show(pString, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);}
	}

	private void submitErr(string pString)
	{
		this.displayHelper("Error "+pString);
		bool dispDialog;
		AppConfig.AppSettings.GetIntParm("ErrorPopups", out dispDialog, true);
		if(dispDialog)
		{MessageBox.Show(pString, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);}
	}

	private void Err(Exception exc)
	{
		submitErr("Error:\n"+exc);
	}
	#endregion

	#region Dialog Boxes
	private void showSettings()
	{
		try
		{
			this.settingsDialog.DeleteTempPostscript = config.GetDeleteTempPostscript();
			this.settingsDialog.PromptForFileName = config.GetPromptForFileName();
			this.settingsDialog.DeleteSourcePostscript = config.GetDeleteSourcePostscript();
			this.settingsDialog.OpenInViewer = config.GetOpenInViewer();
			this.settingsDialog.EchoEnabled = this.DEBUG;
			DialogResult result = this.settingsDialog.ShowDialog(this);

			if (result == DialogResult.OK)
			{
				config.DeleteTempPostscript(this.settingsDialog.DeleteTempPostscript);
				config.PromptForFileName(this.settingsDialog.PromptForFileName);
				config.DeleteSourcePostscript(this.settingsDialog.DeleteSourcePostscript);
				config.OpenInViewer(this.settingsDialog.OpenInViewer);
				this.DEBUG = this.settingsDialog.EchoEnabled;
			}
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.showSettings",null,exc);
		}
	}

	private void showAboutDialog()
	{
		try
		{
			Mirilix.SDK.PushbuttonPub.ShowAbout((int)this.Handle, ServiceSettings.Compiled);
		}
		catch(Exception exc)
		{
			AppHost.Logger.Err("FormMicroBrew.showAboutDialog",null,exc);
		}
	}
	#endregion

	private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
	{
		AppConfig.AppSettings.SetParm("BindingEnabled", this.checkBox1.Checked);
	}

	private void destinationFileBox_Leave(object sender, System.EventArgs e)
	{
		try
		{
			MicroBrewForm.bTextChanged = true;
			this.toolTip1.SetToolTip(this.destinationFileBox,this.destinationFileBox.Text);
			this.GetService().defaultNameSet = false;
			this.GetService().RunScript("defaultname=\""+this.destinationFileBox.Text+"\"");
			this.GetService().defaultNameSet = true;
		}
		finally
		{
			MicroBrewForm.bTextChanged = false;
		}
	}

	private void BrowseButton_Click(object sender, EventArgs e)
	{
		this.destinationFileLabel1_LinkClicked(sender, null);
	}

	private void pictureBoxLogo_Click(object sender, EventArgs e)
	{
		System.Diagnostics.Process bbWebsite = new System.Diagnostics.Process();
		bbWebsite.StartInfo.FileName = "http://www.software-vendor.example/";
		bbWebsite.Start();
	}
}
