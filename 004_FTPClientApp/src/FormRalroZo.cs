/*
 * Hosts a two-pane file transfer window, with the local explorer panel on the left, the FTP panel
 * on the right, a site log below and a status bar with an owner-drawn progress bar. Main picks a
 * license code, builds the form and hands the command-line arguments to the FTP panel before the
 * message loop starts. Panel events are the main path of control: the form relays uploads and
 * downloads between the two panels, routes the current FTP client's traffic into the site log, and
 * turns transfer progress into status bar text and a percentage bar. View choices, window geometry
 * and splitter positions are read from the current user's registry settings on load and written
 * back on closing. A one-shot timer starts a connection shortly after load and again after each
 * logout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Imaging;
using Mirilix.Utilities;
using Mirilix.SDK;
using Mirilix.Utilities.GUI;
using Microsoft.Win32;
using Mirilix.Registration;
using Mirilix.Windows;

namespace FTPClientApp
{
	public class FormRalroZo : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared message box helper, built in the constructor from the executing assembly, the
		/// help path and the shared log.
		/// </summary>
		public static BBMsgBox bbMsgBox;
		/// <summary>
		/// Static log, created with the type, so static code such as GetCode can write to it before
		/// any form exists; the constructor opens it.
		/// </summary>
		public static Lager log = new Lager();

		/// <summary>
		/// Key under the current user that holds the view and geometry settings read in Load and
		/// written in Closing.
		/// </summary>
		private const string keySettings = @"Software\Mirilix Software\Pushbutton PDF\FTP";
		/// <summary>
		/// Key under the local machine read only by GetCode for the primary license code.
		/// </summary>
		private const string keyLicense = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
		private const string valLocalAddress = "LocalAddressBar";
		private const string valLocalTreeView = "LocalTreeView";
		private const string valLocalView = "LocalView";
		private const string valFtpAddress = "RemoteAddressBar";
		private const string valFtpAttrib = "RemoteShowAttrib";
		private const string valFtpView = "RemoteView";
		private const string valSiteLog = "WinSiteLog";
		private const string valStatusBar = "WinStatusBar";
		private const string valWinSizePos = "WinSizePos";

		/// <summary>
		/// Client most recently reported by the FTP panel; its message events feed the site log
		/// until it is replaced or the form closes.
		/// </summary>
		private FTPClient ftpClient;
		/// <summary>
		/// Width of the local pane as a fraction of the form width, used to keep the split
		/// proportional when the form is resized.
		/// </summary>
		private float splitRatio;
		/// <summary>
		/// Fraction done of the current transfer, from 0 to 1, set by OnFTPProgressValue and drawn
		/// by statusBar_DrawItem.
		/// </summary>
		private float longFilesSize;
		/// <summary>
		/// Pixel width of the progress bar from the last paint of the progress panel.
		/// </summary>
		private int progressRect;

		private System.Windows.Forms.MainMenu menu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemFTPConnect;
		private System.Windows.Forms.MenuItem menuItemFTPDisconnect;
		private System.Windows.Forms.MenuItem menuItemFileLine01;
		private System.Windows.Forms.MenuItem menuItemFileExit;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItemViewLocalExplorer;
		private System.Windows.Forms.MenuItem menuItemViewLocalAddressBar;
		private System.Windows.Forms.MenuItem menuItemViewLocalTreeView;
		private System.Windows.Forms.MenuItem menuItemViewFTPExplorer;
		private System.Windows.Forms.MenuItem menuItemViewFTPAddressBar;
		private System.Windows.Forms.MenuItem menuItemViewFTPLine01;
		private System.Windows.Forms.MenuItem menuItemViewFtpAttrib;
		private System.Windows.Forms.MenuItem menuItemViewLine01;
		private System.Windows.Forms.MenuItem menuItemViewSiteLog;
		private System.Windows.Forms.MenuItem menuItemViewStatusBar;
		private System.Windows.Forms.MenuItem menuItemViewLine02;
		private System.Windows.Forms.MenuItem menuItemViewLogFile;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemHelpFTPHelpFile;
		private System.Windows.Forms.MenuItem menuItemHelpLine01;
		private System.Windows.Forms.MenuItem menuItemHelpAbout;
		private System.Windows.Forms.ImageList imageListLocalTools;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel statusBarPanel01;
		private System.Windows.Forms.StatusBarPanel statusBarPanel02;
		private System.Windows.Forms.StatusBarPanel statusBarPanel03;
		private System.Windows.Forms.Panel panelLocal;
		private PanelExplorer panelExplorer;
		private System.Windows.Forms.Panel panelLocalTitle;
		private System.Windows.Forms.Label labelLocalMachine;
		private System.Windows.Forms.Splitter splitterLocalRemote;
		private System.Windows.Forms.Panel panelRemote;
		private PanelFTPClient panelFTPClient;
		private System.Windows.Forms.Panel panelRemoteTitle;
		private System.Windows.Forms.Label labelRemoteFTP;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Panel panelSiteInfo;
		private System.Windows.Forms.TextBox textBoxSiteLog;
		private System.Windows.Forms.Splitter splitterBottom;
		private System.ComponentModel.IContainer components;

		[DllImport("KERNEL32.DLL", SetLastError=true)]
		static extern int SetProcessWorkingSetSize(
			IntPtr hProcess,
			int dwMinimumWorkingSetSize,
			int dwMaximumWorkingSetSize);



		/// <summary>
		/// The serial number is passed to the log header, and the product code is not used here.
		/// </summary>
		public FormRalroZo(string pSerialNumber, int pProductCode)
		{
			longFilesSize = 0;
			progressRect = 0;

			System.Reflection.Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			string version = thisExe.GetName().Version.ToString();
			// The log must be open before bbMsgBox is built, because the message box is given the
			// same log.
			log.Open("RalroZo.log", "Mirilix FTPClient :" + version, pSerialNumber);

			bbMsgBox = new BBMsgBox("FTPClientApp.RalroZo", thisExe, GetHelpPath(), "RalroZo", log);

			InitializeComponent();

			// Computed only after InitializeComponent, since the splitter and the form size exist
			// from then on.
			splitRatio = (float)splitterLocalRemote.SplitPosition / (float)this.Width;
		}

		/// <summary>
		/// Reads the help file path from the local machine registry; returns an empty string if the
		/// key is missing, and null if the key exists without a HelpFile value.
		/// </summary>
		string GetHelpPath()
		{
			string s = "";

			// AutoCAD Manual Path
			string keyName = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
			RegistryKey subkey = Registry.LocalMachine.OpenSubKey(keyName);
			if (subkey != null)
			{
				s = (string)subkey.GetValue("HelpFile");
				subkey.Close();
			}

			return s;
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Components are disposed only on an explicit Dispose, not during finalization.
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

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  Do not modify it
		// using the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (FormRalroZo));
			this.menu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFTPConnect = new System.Windows.Forms.MenuItem();
			this.menuItemFTPDisconnect = new System.Windows.Forms.MenuItem();
			this.menuItemFileLine01 = new System.Windows.Forms.MenuItem();
			this.menuItemFileExit = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocalExplorer = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocalAddressBar = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocalTreeView = new System.Windows.Forms.MenuItem();
			this.menuItemViewFTPExplorer = new System.Windows.Forms.MenuItem();
			this.menuItemViewFTPAddressBar = new System.Windows.Forms.MenuItem();
			this.menuItemViewFTPLine01 = new System.Windows.Forms.MenuItem();
			this.menuItemViewFtpAttrib = new System.Windows.Forms.MenuItem();
			this.menuItemViewLine01 = new System.Windows.Forms.MenuItem();
			this.menuItemViewSiteLog = new System.Windows.Forms.MenuItem();
			this.menuItemViewStatusBar = new System.Windows.Forms.MenuItem();
			this.menuItemViewLine02 = new System.Windows.Forms.MenuItem();
			this.menuItemViewLogFile = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpFTPHelpFile = new System.Windows.Forms.MenuItem();
			this.menuItemHelpLine01 = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.imageListLocalTools = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel01 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel02 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel03 = new System.Windows.Forms.StatusBarPanel();
			this.panelLocal = new System.Windows.Forms.Panel();
			this.panelExplorer = new PanelExplorer();
			this.panelLocalTitle = new System.Windows.Forms.Panel();
			this.labelLocalMachine = new System.Windows.Forms.Label();
			this.splitterLocalRemote = new System.Windows.Forms.Splitter();
			this.panelRemote = new System.Windows.Forms.Panel();
			this.panelFTPClient = new PanelFTPClient();
			this.panelRemoteTitle = new System.Windows.Forms.Panel();
			this.labelRemoteFTP = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.panelSiteInfo = new System.Windows.Forms.Panel();
			this.textBoxSiteLog = new System.Windows.Forms.TextBox();
			this.splitterBottom = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel01)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel02)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel03)).BeginInit();
			this.panelLocal.SuspendLayout();
			this.panelLocalTitle.SuspendLayout();
			this.panelRemote.SuspendLayout();
			this.panelRemoteTitle.SuspendLayout();
			this.panelSiteInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// menu
			// 
			this.menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemView,
            this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFTPConnect,
            this.menuItemFTPDisconnect,
            this.menuItemFileLine01,
            this.menuItemFileExit});
			this.menuItemFile.Text = "File";
			// 
			// menuItemFTPConnect
			// 
			this.menuItemFTPConnect.Index = 0;
			this.menuItemFTPConnect.Text = "FTP Connect...";
			this.menuItemFTPConnect.Click += new System.EventHandler(this.menuItemConnect_Click);
			// 
			// menuItemFTPDisconnect
			// 
			this.menuItemFTPDisconnect.Enabled = false;
			this.menuItemFTPDisconnect.Index = 1;
			this.menuItemFTPDisconnect.Text = "FTP Disconnect";
			this.menuItemFTPDisconnect.Click += new System.EventHandler(this.menuItemDisconnect_Click);
			// 
			// menuItemFileLine01
			// 
			this.menuItemFileLine01.Index = 2;
			this.menuItemFileLine01.Text = "-";
			// 
			// menuItemFileExit
			// 
			this.menuItemFileExit.Index = 3;
			this.menuItemFileExit.Text = "Exit";
			this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExit_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 1;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewLocalExplorer,
            this.menuItemViewFTPExplorer,
            this.menuItemViewLine01,
            this.menuItemViewSiteLog,
            this.menuItemViewStatusBar,
            this.menuItemViewLine02,
            this.menuItemViewLogFile});
			this.menuItemView.Text = "View";
			// 
			// menuItemViewLocalExplorer
			// 
			this.menuItemViewLocalExplorer.Index = 0;
			this.menuItemViewLocalExplorer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewLocalAddressBar,
            this.menuItemViewLocalTreeView});
			this.menuItemViewLocalExplorer.Text = "Local Explorer";
			// 
			// menuItemViewLocalAddressBar
			// 
			this.menuItemViewLocalAddressBar.Checked = true;
			this.menuItemViewLocalAddressBar.Index = 0;
			this.menuItemViewLocalAddressBar.Text = "Address Bar";
			this.menuItemViewLocalAddressBar.Click += new System.EventHandler(this.menuItemViewLocalAddres_Click);
			// 
			// menuItemViewLocalTreeView
			// 
			this.menuItemViewLocalTreeView.Checked = true;
			this.menuItemViewLocalTreeView.Index = 1;
			this.menuItemViewLocalTreeView.Text = "Folder Tree";
			this.menuItemViewLocalTreeView.Click += new System.EventHandler(this.menuItemViewLocalTreeView_Click);
			// 
			// menuItemViewFTPExplorer
			// 
			this.menuItemViewFTPExplorer.Index = 1;
			this.menuItemViewFTPExplorer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewFTPAddressBar,
            this.menuItemViewFTPLine01,
            this.menuItemViewFtpAttrib});
			this.menuItemViewFTPExplorer.Text = "FTP Explorer";
			// 
			// menuItemViewFTPAddressBar
			// 
			this.menuItemViewFTPAddressBar.Checked = true;
			this.menuItemViewFTPAddressBar.Index = 0;
			this.menuItemViewFTPAddressBar.Text = "Address Bar";
			this.menuItemViewFTPAddressBar.Click += new System.EventHandler(this.menuItemViewFTPAddresBar_Click);
			// 
			// menuItemViewFTPLine01
			// 
			this.menuItemViewFTPLine01.Index = 1;
			this.menuItemViewFTPLine01.Text = "-";
			// 
			// menuItemViewFtpAttrib
			// 
			this.menuItemViewFtpAttrib.Checked = true;
			this.menuItemViewFtpAttrib.Index = 2;
			this.menuItemViewFtpAttrib.Text = "Attributes, User, Group";
			this.menuItemViewFtpAttrib.Click += new System.EventHandler(this.menuItemViewFtpAttrib_Click);
			// 
			// menuItemViewLine01
			// 
			this.menuItemViewLine01.Index = 2;
			this.menuItemViewLine01.Text = "-";
			// 
			// menuItemViewSiteLog
			// 
			this.menuItemViewSiteLog.Checked = true;
			this.menuItemViewSiteLog.Index = 3;
			this.menuItemViewSiteLog.Text = "Site Log";
			this.menuItemViewSiteLog.Click += new System.EventHandler(this.menuItemViewSiteLog_Click);
			// 
			// menuItemViewStatusBar
			// 
			this.menuItemViewStatusBar.Checked = true;
			this.menuItemViewStatusBar.Index = 4;
			this.menuItemViewStatusBar.Text = "Status Bar";
			this.menuItemViewStatusBar.Visible = false;
			this.menuItemViewStatusBar.Click += new System.EventHandler(this.menuItemViewStatusBar_Click);
			// 
			// menuItemViewLine02
			// 
			this.menuItemViewLine02.Index = 5;
			this.menuItemViewLine02.Text = "-";
			// 
			// menuItemViewLogFile
			// 
			this.menuItemViewLogFile.Index = 6;
			this.menuItemViewLogFile.Text = "Log File...";
			this.menuItemViewLogFile.Click += new System.EventHandler(this.menuItemViewLogFile_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 2;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelpFTPHelpFile,
            this.menuItemHelpLine01,
            this.menuItemHelpAbout});
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemHelpFTPHelpFile
			// 
			this.menuItemHelpFTPHelpFile.Index = 0;
			this.menuItemHelpFTPHelpFile.Text = "FTP Help";
			this.menuItemHelpFTPHelpFile.Click += new System.EventHandler(this.menuItemHelpFTPHelpFile_Click);
			// 
			// menuItemHelpLine01
			// 
			this.menuItemHelpLine01.Index = 1;
			this.menuItemHelpLine01.Text = "-";
			// 
			// menuItemHelpAbout
			// 
			this.menuItemHelpAbout.Index = 2;
			this.menuItemHelpAbout.Text = "About RalroZo";
			this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
			// 
			// imageListLocalTools
			// 
			this.imageListLocalTools.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListLocalTools.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListLocalTools.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLocalToolBar.ImageStream")));
			this.imageListLocalTools.TransparentColor = System.Drawing.Color.Lime;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 793);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel01,
            this.statusBarPanel02,
            this.statusBarPanel03});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(1256, 22);
			this.statusBar.TabIndex = 1;
			this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
			// 
			// statusBarPanel01
			// 
			this.statusBarPanel01.Width = 200;
			// 
			// statusBarPanel02
			// 
			this.statusBarPanel02.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel02.Width = 840;
			// 
			// statusBarPanel03
			// 
			this.statusBarPanel03.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.statusBarPanel03.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.statusBarPanel03.Width = 200;
			// 
			// panelLocal
			// 
			this.panelLocal.Controls.Add(this.panelExplorer);
			this.panelLocal.Controls.Add(this.panelLocalTitle);
			this.panelLocal.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLocal.Location = new System.Drawing.Point(0, 0);
			this.panelLocal.Name = "panelLocal";
			this.panelLocal.Size = new System.Drawing.Size(635, 652);
			this.panelLocal.TabIndex = 2;
			// 
			// panelExplorer
			// 
			this.panelExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelExplorer.FolderPath = "";
			this.panelExplorer.Location = new System.Drawing.Point(0, 32);
			this.panelExplorer.Name = "panelExplorer";
			this.panelExplorer.Size = new System.Drawing.Size(635, 620);
			this.panelExplorer.TabIndex = 5;
			this.panelExplorer.View = System.Windows.Forms.View.Details;
			this.panelExplorer.OnDownload += new FTPClientApp.OnCommandDelegate(this.panelExplorer_OnDownload);
			this.panelExplorer.OnFolderTreeShowChange += new Mirilix.Windows.BoolDelegate(this.panelExplorer_OnFolderTreeShowChange);
			this.panelExplorer.OnUpload += new FTPClientApp.OnCommandDelegate(this.panelExplorer_OnUpload);
			// 
			// panelLocalTitle
			// 
			this.panelLocalTitle.BackColor = System.Drawing.SystemColors.Control;
			this.panelLocalTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelLocalTitle.Controls.Add(this.labelLocalMachine);
			this.panelLocalTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelLocalTitle.Location = new System.Drawing.Point(0, 0);
			this.panelLocalTitle.Name = "panelLocalTitle";
			this.panelLocalTitle.Size = new System.Drawing.Size(635, 32);
			this.panelLocalTitle.TabIndex = 4;
			this.panelLocalTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTitle_Paint);
			// 
			// labelLocalMachine
			// 
			this.labelLocalMachine.BackColor = System.Drawing.Color.Transparent;
			this.labelLocalMachine.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLocalMachine.Location = new System.Drawing.Point(8, 3);
			this.labelLocalMachine.Name = "labelLocalMachine";
			this.labelLocalMachine.Size = new System.Drawing.Size(336, 23);
			this.labelLocalMachine.TabIndex = 0;
			this.labelLocalMachine.Text = "Local Machine";
			// 
			// splitterLocalRemote
			// 
			this.splitterLocalRemote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitterLocalRemote.Location = new System.Drawing.Point(635, 0);
			this.splitterLocalRemote.Name = "splitterLocalRemote";
			this.splitterLocalRemote.Size = new System.Drawing.Size(6, 652);
			this.splitterLocalRemote.TabIndex = 3;
			this.splitterLocalRemote.TabStop = false;
			this.splitterLocalRemote.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterGrip_SplitterMoved);
			// 
			// panelRemote
			// 
			this.panelRemote.Controls.Add(this.panelFTPClient);
			this.panelRemote.Controls.Add(this.panelRemoteTitle);
			this.panelRemote.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRemote.Location = new System.Drawing.Point(641, 0);
			this.panelRemote.Name = "panelRemote";
			this.panelRemote.Size = new System.Drawing.Size(615, 652);
			this.panelRemote.TabIndex = 4;
			// 
			// panelFTPClient
			// 
			this.panelFTPClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFTPClient.DownloadDestPath = null;
			this.panelFTPClient.Location = new System.Drawing.Point(0, 32);
			this.panelFTPClient.Name = "panelFTPClient";
			this.panelFTPClient.Size = new System.Drawing.Size(615, 620);
			this.panelFTPClient.TabIndex = 0;
			this.panelFTPClient.View = System.Windows.Forms.View.Details;
			this.panelFTPClient.OnAfterLogin += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnAfterLogin);
			this.panelFTPClient.OnAfterDownload += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnAfterDownload);
			this.panelFTPClient.OnNewFtpClient += new FTPClientApp.OnFTPClientDelegate(this.panelFTPClient_OnNewFtpClient);
			this.panelFTPClient.OnAfterLogout += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnAfterLogout);
			this.panelFTPClient.OnFTPProgressChanged += new Mirilix.Utilities.FTPProgressDelegate(this.OnFTPProgressValue);
			this.panelFTPClient.OnSetLocalFolder += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnSetLocalFolder);
			this.panelFTPClient.OnFTPMessageChanged += new Mirilix.Utilities.FTPMessageDelegate(this.OnFTPProgressMessage);
			this.panelFTPClient.OnBeforeDownload += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnBeforeDownload);
			// 
			// panelRemoteTitle
			// 
			this.panelRemoteTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelRemoteTitle.Controls.Add(this.labelRemoteFTP);
			this.panelRemoteTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelRemoteTitle.Location = new System.Drawing.Point(0, 0);
			this.panelRemoteTitle.Name = "panelRemoteTitle";
			this.panelRemoteTitle.Size = new System.Drawing.Size(615, 32);
			this.panelRemoteTitle.TabIndex = 0;
			this.panelRemoteTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTitle_Paint);
			// 
			// labelRemoteFTP
			// 
			this.labelRemoteFTP.BackColor = System.Drawing.Color.Transparent;
			this.labelRemoteFTP.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelRemoteFTP.Location = new System.Drawing.Point(8, 3);
			this.labelRemoteFTP.Name = "labelRemoteFTP";
			this.labelRemoteFTP.Size = new System.Drawing.Size(336, 23);
			this.labelRemoteFTP.TabIndex = 1;
			this.labelRemoteFTP.Text = "FTP:";
			// 
			// timer
			// 
			this.timer.Interval = 250;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// panelSiteInfo
			// 
			this.panelSiteInfo.Controls.Add(this.textBoxSiteLog);
			this.panelSiteInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelSiteInfo.Location = new System.Drawing.Point(0, 657);
			this.panelSiteInfo.Name = "panelSiteInfo";
			this.panelSiteInfo.Size = new System.Drawing.Size(1256, 136);
			this.panelSiteInfo.TabIndex = 5;
			// 
			// textBoxSiteLog
			// 
			this.textBoxSiteLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSiteLog.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBoxSiteLog.Location = new System.Drawing.Point(0, 0);
			this.textBoxSiteLog.MaxLength = 32768;
			this.textBoxSiteLog.Multiline = true;
			this.textBoxSiteLog.Name = "textBoxSiteLog";
			this.textBoxSiteLog.ReadOnly = true;
			this.textBoxSiteLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxSiteLog.Size = new System.Drawing.Size(1256, 136);
			this.textBoxSiteLog.TabIndex = 0;
			this.textBoxSiteLog.Text = "";
			this.textBoxSiteLog.WordWrap = false;
			this.textBoxSiteLog.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSiteLog_KeyPress);
			// 
			// splitterBottom
			// 
			this.splitterBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitterBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterBottom.Location = new System.Drawing.Point(0, 652);
			this.splitterBottom.MinExtra = 100;
			this.splitterBottom.Name = "splitterBottom";
			this.splitterBottom.Size = new System.Drawing.Size(1256, 5);
			this.splitterBottom.TabIndex = 6;
			this.splitterBottom.TabStop = false;
			// 
			// FormRalroZo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(1256, 815);
			this.Controls.Add(this.panelRemote);
			this.Controls.Add(this.splitterLocalRemote);
			this.Controls.Add(this.panelLocal);
			this.Controls.Add(this.splitterBottom);
			this.Controls.Add(this.panelSiteInfo);
			this.Controls.Add(this.statusBar);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.menu;
			this.MinimumSize = new System.Drawing.Size(320, 200);
			this.Name = "FormRalroZo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RalroZo";
			this.Resize += new System.EventHandler(this.FormFTPClient_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormRalroZo_Closing);
			this.Load += new System.EventHandler(this.FormRalroZo_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel01)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel02)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel03)).EndInit();
			this.panelLocal.ResumeLayout(false);
			this.panelLocalTitle.ResumeLayout(false);
			this.panelRemote.ResumeLayout(false);
			this.panelRemoteTitle.ResumeLayout(false);
			this.panelSiteInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		//-----------------------------------------------------------------------------------
		#region FormRalroZo_Startup

		[STAThread]
		private static void Main(string[] args)
		{
			Mirilix.Windows.Iconinator.InitializeIconinator();
			// Only these two codes are accepted; GetCode falls back to 102 when the registry gives
			// none.
			int[] validCodes = {102,303};

			RegStein stein=new RegStein();
			int code=stein.FindBestCode(GetCode(),validCodes);
			// The form is created and run only when ShowInProcess returns true; otherwise Main
			// returns and the process ends without a window.
			if(stein.ShowInProcess(0,false,code))
			{
				// The using block disposes the form once Application.Run returns after the window
				// closes.
				using(FormRalroZo ftp=new FormRalroZo(stein.GetSerialNumber(code), code))
				{
					// Arguments go to the FTP panel before the message loop starts, so they are
					// processed before Load fires.
					ftp.StartApplication(args);
					Application.Run(ftp);
				}
			}
		}

		private void StartApplication(string[] args)
		{
			// Parsing and acting on the arguments is left entirely to the FTP panel.
			panelFTPClient.ProcessParms(args); 
		}

		#endregion FormRalroZo_Startup

		//-----------------------------------------------------------------------------------
		#region FormRalroZo_Events

		private void panelTitle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				// Shared by both title panels, so the sender decides which panel's size is used.
				Panel panel;
				panel = (Panel)sender;
				// The corners are listed in order top-left, bottom-left, bottom-right, top-right,
				// and SurroundColors below is matched to them in that order.
				Point[] bounding = { new Point(0,0), new Point(0,panel.Height), new Point(panel.Width,panel.Height), new Point(panel.Width,0) };

				using(PathGradientBrush brush = new PathGradientBrush(bounding))
				{
					int x,y;
					x=0;
					y=0;
					brush.CenterColor = Color.White;
					brush.SurroundColors = new Color[] {
															Color.PowderBlue,
															Color.PowderBlue,
															Color.SkyBlue,
															Color.SlateBlue };
					e.Graphics.FillRectangle(brush,x,y,panel.Width,panel.Height);
				}
			}
			catch(Exception ex)
			{
				// Errors are logged and not rethrown, so a failed paint does not stop the form.
				log.Err("FormRalroZo.panelLocalTitle_Paint", null, ex);
			}
		}

		private void splitterGrip_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			try
			{
				// Stores the new split as a fraction; for example a split at 628 on a 1256 wide
				// form gives 0.5.
				splitRatio = (float)splitterLocalRemote.SplitPosition / (float)this.Width;
				// Both titles are repainted because their gradients depend on the new panel
				// widths.
				panelLocalTitle.Invalidate();
				panelRemoteTitle.Invalidate();
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.splitterLocalRemote_SplitterMoved", null, ex);
			}
		}

		private void FormFTPClient_Resize(object sender, System.EventArgs e)
		{
			try
			{
				// Skipped when minimized, where the width is not the normal width and would change
				// the stored split.
				if(this.WindowState != FormWindowState.Minimized)
				{
					// Applies the stored fraction; with a ratio of 0.5 a form 1000 wide gets a
					// split at 500.
					splitterLocalRemote.SplitPosition = (int)(this.Width * splitRatio);
					panelRemoteTitle.Invalidate();
				}
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.FormFTPClient_Resize", null, ex);
			}
		}

		private void panelExplorer_OnUpload(string command, string[] items)
		{
			// Upload goes from the local selection to the FTP panel; the second argument is passed
			// through as given.
			try{panelFTPClient.UploadFiles(items,true);}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.panelExplorer_OnUpload", null, ex);
			}
		}

		private void panelExplorer_OnDownload(string command, string [] items)
		{
			try{panelFTPClient.DownloadFiles(items);}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.panelExplorer_OnDownload", null, ex);
			}
		}

		private void panelFTPClient_OnBeforeDownload(string command, string [] items)
		{
			// Points downloads at the folder the local explorer currently shows, just before each
			// download starts.
			try{panelFTPClient.DownloadDestPath=panelExplorer.FolderPath;}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnDownload", null, ex);
			}
		}

		private void panelFTPClient_OnAfterDownload(string command, string [] items)
		{
			// Refreshes the local view so the downloaded files appear.
			try{panelExplorer.RefreshTreeList();}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnAfterDownload", null, ex);
			}
		}

		private void panelFTPClient_OnAfterLogin(string command, string [] items)
		{
			// The login event passes the host text in command, which becomes the title.
			labelRemoteFTP.Text = "FTP://" + command;
			// Connect and Disconnect are kept mutually exclusive to match the login state.
			menuItemFTPConnect.Enabled = false;
			menuItemFTPDisconnect.Enabled = true;
		}

		private void panelFTPClient_OnAfterLogout(string command, string [] items)
		{
			labelRemoteFTP.Text = "FTP:";
			menuItemFTPConnect.Enabled = true;
			menuItemFTPDisconnect.Enabled = false;
			try
			{
				// After logout the old client is cleaned up, the window repainted and the timer
				// restarted, so a new connection attempt begins about 250 ms later.
				GC.Collect();
				Refresh();
				timer.Enabled = true;
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnAfterLogout", null, ex);
			}
		}

		private void menuItemFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void panelFTPClient_OnSetLocalFolder(string command, string [] items)
		{
			panelExplorer.FolderPath = command;
		}

		private void menuItemConnect_Click(object sender, System.EventArgs e)
		{
			panelFTPClient.ConnectToServer();
		}

		private void menuItemDisconnect_Click(object sender, System.EventArgs e)
		{
			panelFTPClient.Logout();
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			// The timer is turned off first so each enable gives only one connect attempt.
			timer.Enabled=false;
			panelFTPClient.ConnectToServer();
		}

		private void FormRalroZo_Load(object sender, System.EventArgs e)
		{
			try
			{
				// CreateSubKey opens the key, creating it on first run, so the defaults below
				// apply when no values exist yet.
				RegistryKey subkey = Registry.CurrentUser.CreateSubKey(keySettings);

				if (subkey!=null)
				{
					// Flags are stored as the strings "1" or "0"; the address bars, folder tree,
					// site log and status bar default to shown, the attribute columns to hidden.
					menuItemViewLocalAddressBar.Checked = (string)subkey.GetValue(valLocalAddress,"1")=="1";
					menuItemViewLocalTreeView.Checked = (string)subkey.GetValue(valLocalTreeView,"1")=="1";
					// The list view mode is stored as the integer value of the View enum, written
					// as a string; the default "1" is cast to View.
					panelExplorer.View = (View)int.Parse((string)subkey.GetValue(valLocalView,"1"));
					menuItemViewFTPAddressBar.Checked = (string)subkey.GetValue(valFtpAddress,"1")=="1";
					menuItemViewFtpAttrib.Checked = (string)subkey.GetValue(valFtpAttrib,"0")=="1";
					panelFTPClient.View = (View)int.Parse((string)subkey.GetValue(valFtpView,"1"));

					menuItemViewSiteLog.Checked = (string)subkey.GetValue(valSiteLog,"1")=="1";
					menuItemViewStatusBar.Checked = (string)subkey.GetValue(valStatusBar,"1")=="1";

					try
					{
						// Geometry is stored as six colon-separated integers: left, top, width,
						// height, the left-right split and the bottom split.
						string pos = (string)subkey.GetValue(valWinSizePos,"");
						string[] parts = pos.Split(new char[] {':'});
						// Any other count of parts, including the empty default, leaves the
						// designer's size and position.
						if(parts.Length==6)
						{
							Left = int.Parse(parts[0]);
							Top = int.Parse(parts[1]);
							Width = int.Parse(parts[2]);
							Height = int.Parse(parts[3]);
							splitterLocalRemote.SplitPosition = int.Parse(parts[4]);
							splitterBottom.SplitPosition = int.Parse(parts[5]);
						}
					}
					catch(Exception)
					{
					}
				}

				// The settings read above are applied to the panels here, which also runs if the
				// registry read failed, then with the designer defaults.
				panelExplorer.AddressBarShow(menuItemViewLocalAddressBar.Checked);
				panelExplorer.TreeShow(menuItemViewLocalTreeView.Checked);
				panelFTPClient.AddressBarShow(menuItemViewFTPAddressBar.Checked);
				// The three columns toggled by the attribute menu item are shown or hidden
				// together.
				panelFTPClient.ListViewColumnShow(4,menuItemViewFtpAttrib.Checked);
				panelFTPClient.ListViewColumnShow(5,menuItemViewFtpAttrib.Checked);
				panelFTPClient.ListViewColumnShow(6,menuItemViewFtpAttrib.Checked);
				splitterBottom.Visible = menuItemViewSiteLog.Checked;
				panelSiteInfo.Visible = menuItemViewSiteLog.Checked;
				statusBar.Visible = menuItemViewStatusBar.Checked;
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.FormRalroZo_Load", null, ex);
			}
			// Enabled even if loading failed, so the first connect attempt always follows Load.
			timer.Enabled = true;
		}

		private void FormRalroZo_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				RegistryKey subkey = Registry.CurrentUser.CreateSubKey(keySettings);

				if (subkey!=null)
				{
					// Writes the same values and formats that Load reads, so the layout is
					// restored on the next start.
					subkey.SetValue(valLocalAddress, menuItemViewLocalAddressBar.Checked?"1":"0");
					subkey.SetValue(valLocalTreeView, menuItemViewLocalTreeView.Checked?"1":"0");
					subkey.SetValue(valLocalView, ((int)panelExplorer.View).ToString());
					subkey.SetValue(valFtpAddress, menuItemViewFTPAddressBar.Checked?"1":"0");
					subkey.SetValue(valFtpAttrib, menuItemViewFtpAttrib.Checked?"1":"0");
					subkey.SetValue(valFtpView, ((int)panelFTPClient.View).ToString());

					subkey.SetValue(valSiteLog, menuItemViewSiteLog.Checked?"1":"0");
					subkey.SetValue(valStatusBar, menuItemViewStatusBar.Checked?"1":"0");

					string pos = Left+":"+Top+":"+Width+":"+Height+":"+splitterLocalRemote.SplitPosition+":"+splitterBottom.SplitPosition;
					subkey.SetValue(valWinSizePos, pos);
				}
				// Detaches the site log from the current client before the text box goes away.
				if(ftpClient!=null)
				{
					ftpClient.OnDataReceived -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageReply -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageSend -= new FTPMessageDelegate(OnFTPCom);
				}
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.FormRalroZo_Closing", null, ex);
			}
		}

		private void textBoxSiteLog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			try
			{
				// Either case of h calls the client's Help; other keys do nothing because the box
				// is read-only.
				if(e.KeyChar=='h' || e.KeyChar=='H')
				{
					if(ftpClient!=null)
					{
						ftpClient.Help();
					}
				}
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.textBoxSiteLog_KeyPress", null, ex);
			}
		}

		private void OnFTPCom(string msg)
		{
			try
			{
				// Every sent command, reply and received data message of the current client lands
				// here.
				textBoxSiteLog.AppendText(msg);
				// Once the text passes 30000 characters, the oldest 2000 are dropped and the rest
				// re-added, so a 30500 character log shrinks to 28500.
				if(textBoxSiteLog.Text.Length>30000)
				{
					string text=textBoxSiteLog.Text.Substring(2000);
					textBoxSiteLog.Clear();
					textBoxSiteLog.AppendText(text);
				}
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.OnFTPCom", null, ex);
			}
		}

		private void panelFTPClient_OnNewFtpClient(FTPClient sender, string version)
		{
			try
			{
				// Handlers are removed from the previous client first so its messages stop
				// reaching the log; removing a newly built delegate works because delegates
				// compare by target and method.
				if(ftpClient!=null)
				{
					ftpClient.OnDataReceived -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageReply -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageSend -= new FTPMessageDelegate(OnFTPCom);
				}
				textBoxSiteLog.Clear();

				// The new client also gets the shared log.
				ftpClient = sender;
				ftpClient.Log=log;
				ftpClient.OnDataReceived += new FTPMessageDelegate(OnFTPCom);
				ftpClient.OnMessageReply += new FTPMessageDelegate(OnFTPCom);
				ftpClient.OnMessageSend += new FTPMessageDelegate(OnFTPCom);
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnNewFtpClient", null, ex);
			}
		}

		/// <summary>
		/// Each view toggle flips the check mark and then applies the new state, so the mark and
		/// the panel stay in step.
		/// </summary>
		private void menuItemViewLocalAddres_Click(object sender, System.EventArgs e)
		{
			menuItemViewLocalAddressBar.Checked = !menuItemViewLocalAddressBar.Checked;
			panelExplorer.AddressBarShow(menuItemViewLocalAddressBar.Checked);
		}

		private void menuItemViewLocalTreeView_Click(object sender, System.EventArgs e)
		{
			menuItemViewLocalTreeView.Checked = !menuItemViewLocalTreeView.Checked;
			panelExplorer.TreeShow(menuItemViewLocalTreeView.Checked);
		}

		/// <summary>
		/// Keeps the menu check in step when the explorer panel shows or hides its tree by itself.
		/// </summary>
		void panelExplorer_OnFolderTreeShowChange(bool show)
		{
			menuItemViewLocalTreeView.Checked = show;
		}

		private void menuItemViewFTPAddresBar_Click(object sender, System.EventArgs e)
		{
			menuItemViewFTPAddressBar.Checked = !menuItemViewFTPAddressBar.Checked;
			panelFTPClient.AddressBarShow(menuItemViewFTPAddressBar.Checked);
		}

		private void menuItemViewFtpAttrib_Click(object sender, System.EventArgs e)
		{
			menuItemViewFtpAttrib.Checked = !menuItemViewFtpAttrib.Checked;
			panelFTPClient.ListViewColumnShow(4,menuItemViewFtpAttrib.Checked);
			panelFTPClient.ListViewColumnShow(5,menuItemViewFtpAttrib.Checked);
			panelFTPClient.ListViewColumnShow(6,menuItemViewFtpAttrib.Checked);
		}

		private void menuItemViewSiteLog_Click(object sender, System.EventArgs e)
		{
			try
			{
				menuItemViewSiteLog.Checked = !menuItemViewSiteLog.Checked;
				splitterBottom.Visible = menuItemViewSiteLog.Checked;
				panelSiteInfo.Visible = menuItemViewSiteLog.Checked;
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.menuItemSiteLog_Click", null, ex);
			}
		}

		private void menuItemViewStatusBar_Click(object sender, System.EventArgs e)
		{
			try
			{
				menuItemViewStatusBar.Checked = !menuItemViewStatusBar.Checked;
				statusBar.Visible = menuItemViewStatusBar.Checked;
			}
			catch(Exception ex)
			{
				log.Err("FormRalroZo.menuItemViewStatusBar_Click", null, ex);
			}
		}

		private void menuItemViewLogFile_Click(object sender, System.EventArgs e)
		{
			// Opens the shared log for viewing with no owner window.
			log.Show(null);
		}

		private void OnFTPProgressMessage(string msg)
		{
			// The same text goes to the tooltip so long messages cut off in the panel can still be
			// read.
			statusBarPanel02.Text=msg;
			statusBarPanel02.ToolTipText=msg;
		}

		private bool OnFTPProgressValue(long size, long pos)
		{
			float y;
			// Fraction done; for example 512 of 1024 bytes gives 0.5.
			y=((float)pos)/((float)size);
			// Repaints only when the whole percent changes, so 0.501 after 0.5 causes no repaint
			// but 0.51 does.
			if((int)(longFilesSize*100)!=(int)(y*100))
			{
				longFilesSize=y;
				statusBar.Refresh();
			}
			// Always returns true to the caller.
			return true;
		}

		private void statusBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs e)
		{
			// Only the third panel is owner-drawn, so this is the progress panel.
			if (e.Index == 2)
			{
				// A fraction of 0.25 on the 200 pixel panel gives a 50 pixel bar.
				progressRect = (int)(longFilesSize*e.Panel.Width);
				Rectangle r = e.Bounds;
				SolidBrush barBrush = new SolidBrush(e.ForeColor);
				r.Width = progressRect;
				e.Graphics.FillRegion(barBrush, new Region(r));
				// The percentage is drawn in white at the bar's left edge, and skipped while the
				// fraction is zero.
				if((longFilesSize*100.0)!=0.0)
				{
					string str = ((int)(longFilesSize*100)).ToString() + "%";
					SolidBrush textBrush = new SolidBrush(Color.White);

					e.Graphics.DrawString(str,
						e.Font,
						textBrush,
						(float)r.Left,
						(float)r.Top);
					textBrush.Dispose();
				}
				barBrush.Dispose();
			}
		}

		private static int GetCode()
		{
			// Default used when the key or value is missing, or when reading fails.
			int code=102;
			//get code from registry
			try{
				RegistryKey subkey=Registry.LocalMachine.OpenSubKey(keyLicense,false);
				if(subkey!=null)
				{
					// A value of a type other than int makes the cast throw, which is logged below
					// and leaves 102.
					code=(int)subkey.GetValue("PrimaryCode",code);
					subkey.Close();
				}
			}
			catch(Exception ex){
				log.Err(null,null,ex);
			}
			return code;
		}


		private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Chooses the code the same way as Main, so the About box shows the same license
				// as at startup.
				int[] validCodes={102,303};

				RegStein stein=new RegStein();
				int code=stein.FindBestCode(GetCode(),validCodes);

				// The window handle is passed as an int together with the chosen code.
				PushbuttonPub.ShowAbout((int) this.Handle, code);
			}
			catch(Exception ex)
			{
				FTPClientApp.FormRalroZo.log.Err("FormRalroZo.menuItemHelpAbout_Click", null, ex);
			}
		}

		private void menuItemHelpFTPHelpFile_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens help through the shared message box helper, with this form as owner.
				bbMsgBox.ShowHelp(this, 530);
			}
			catch(Exception ex)
			{
				FTPClientApp.FormRalroZo.log.Err("FormRalroZo.menuItemHelpFTPHelpFile_Click", null, ex);
			}
		}

		#endregion FormRalroZo_Events

		//-----------------------------------------------------------------------------------



	}
}
