using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.Utilities;

namespace Mirilix.Tab
{
	/// <summary>
	/// Summary description for CustomBookmark.
	/// </summary>
	public class CustomBookmark : Form
	{
		private GroupBox groupBoxStep1;
		private GroupBox groupBoxStep2;
		private Label labelTitle;
		private Label labelStyle;
		private Label labelColor;
		private Button buttonColor;
		private ComboBox comboBoxStyle;
		private Label labelLayoutTab;
		private Label labelY2;
		private Label labelY1;
		private Label labelX2;
		private Label labelX1;
		private Label labelSnapshotView;
		private PushbuttonTextBox textBoxY2;
		private PushbuttonTextBox textBoxX2;
		private PushbuttonTextBox textBoxY1;
		private PushbuttonTextBox textBoxX1;
		private Label labelPage;
		private ComboBox comboBoxLayoutTab;
		private Button buttonGetRect;
		private Label labelJumpToPage;
		private Label labelOpenFile;
		private Label labelFileName;
		private TextBox textBoxFileName;
		private Label labelURL;
		private TextBox textBoxURL;
		private Label labelHyperlink;
		private Button buttonOk;
		private Button buttonCancel;
		private Button buttonHelp;
		private ColorDialog colorDialog;
		private ComboBox comboBoxPage;
		private TextBox textBoxTitle;
		private Panel panelJumpToPage;
		private Panel panelOpenFile;
		private Panel panelHyperlink;
		private Panel panelSnapshot;
		private Button buttonBrowse;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private BookmarkNode Bookmark_;
		private OpenFileDialog openFileDialog;
		private Units Units_;
		private ComboBox comboBoxSelectType;
		private APlugin HandlePlugin;
		private bool FirstTime;

		public CustomBookmark(BookmarkNode bookMark, APlugin pPlugin, ArrayList Layouts, string CurrentLayout, Units pUnits)
		{
			InitializeComponent();

			HandlePlugin = pPlugin;

			foreach (string str in Layouts)
			{
				comboBoxLayoutTab.Items.Add(str);
			}
			buttonGetRect.Enabled		 = HandlePlugin.EnableGetPoint;
			comboBoxLayoutTab.Text		 = CurrentLayout;
			if (comboBoxLayoutTab.SelectedIndex == -1)
			{
				comboBoxLayoutTab.SelectedIndex = 0;
			}
		
			for (int nLayout = 1; nLayout < Layouts.Count+1; nLayout++)
			{
				comboBoxPage.Items.Add("Page " + nLayout.ToString());
			}
			
			Bookmark_					 = bookMark;
			Units_						 = pUnits;
			FirstTime					 = true;
			
			textBoxX1.Attachment		 = Units_;
			textBoxY1.Attachment		 = Units_;
			textBoxX2.Attachment		 = Units_;
			textBoxY2.Attachment		 = Units_;
			
			LoadBookmark();
			
			ProcessSettings();
		}

		public void LoadBookmark()
		{
			switch(Bookmark_.Type)
			{
				case BookmarkType.SnapshotView:
					comboBoxSelectType.Text		= "Snapshot View";
					break;
				case BookmarkType.Hyperlink:
					FirstTime					= false;
					comboBoxSelectType.Text		= "Hyperlink";
					break;
				case BookmarkType.LinkToFile:
					comboBoxSelectType.Text		= "Open a File";
					break;
				case BookmarkType.JumpToPage:
					comboBoxSelectType.Text		= "Jump to Page";
					break;
				default:
					comboBoxSelectType.Text		= "Jump to Page";
					break;
			}
			
			comboBoxStyle.SelectedIndex			= Bookmark_.Style;
			textBoxTitle.Text					= Bookmark_.Title;
			buttonColor.BackColor				= System.Drawing.Color.FromArgb(Bookmark_.TextColor);
			
			if (Bookmark_.Page >= 1 && Bookmark_.Page <= comboBoxPage.Items.Count)
			{
				comboBoxPage.SelectedIndex		= Bookmark_.Page - 1;
			}
			else
			{
				comboBoxPage.SelectedIndex		= 0;
			}
			
			textBoxX1.Text						= Bookmark_.X1.ToString() + HandlePlugin.DefaultUnit();
			textBoxX2.Text						= Bookmark_.X2.ToString() + HandlePlugin.DefaultUnit();
			textBoxY1.Text						= Bookmark_.Y1.ToString() + HandlePlugin.DefaultUnit();
			textBoxY2.Text						= Bookmark_.Y2.ToString() + HandlePlugin.DefaultUnit();
			comboBoxLayoutTab.Text				= Bookmark_.Layout;

			HandlePlugin.OnTextFormat(textBoxX1);
			HandlePlugin.OnTextFormat(textBoxX2);
			HandlePlugin.OnTextFormat(textBoxY1);
			HandlePlugin.OnTextFormat(textBoxY2);
			
			textBoxFileName.Text				= Bookmark_.FileName;
			textBoxURL.Text						= Bookmark_.URL;
		}
		
		public void SaveBookmark()
		{
			switch(comboBoxSelectType.Text)
			{
				case "Snapshot View":
					Bookmark_.Type				= BookmarkType.SnapshotView;
					break;
				case "Hyperlink":
					Bookmark_.Type				= BookmarkType.Hyperlink;
					break;
				case "Open a File":
					Bookmark_.Type				= BookmarkType.LinkToFile;
					break;
				case "Jump to Page":
					Bookmark_.Type				= BookmarkType.JumpToPage;
					break;
			}
			
			Bookmark_.Style						= comboBoxStyle.SelectedIndex;
			Bookmark_.Title						= textBoxTitle.Text;
			Bookmark_.TextColor					= buttonColor.BackColor.ToArgb();
			
			if (Bookmark_.Type == BookmarkType.JumpToPage)
			{
				Bookmark_.Page					= comboBoxPage.SelectedIndex + 1;
				Bookmark_.Layout				= (string)comboBoxLayoutTab.Items[comboBoxPage.SelectedIndex];
			}
			else if (Bookmark_.Type == BookmarkType.SnapshotView)
			{
				Bookmark_.Page					= comboBoxLayoutTab.SelectedIndex + 1;
				Bookmark_.Layout				= comboBoxLayoutTab.Text;
			}
				
			Bookmark_.X1						= (double)textBoxX1.Data;
			Bookmark_.X2						= (double)textBoxX2.Data;
			Bookmark_.Y1						= (double)textBoxY1.Data;
			Bookmark_.Y2						= (double)textBoxY2.Data;
			
			Bookmark_.FileName					= textBoxFileName.Text;
			Bookmark_.URL						= textBoxURL.Text;
		}
		public BookmarkNode Bookmark
		{
			get
			{
				return Bookmark_;
			}
		}
		public void ProcessSettings()
		{
			panelSnapshot.Visible				= false;
			panelHyperlink.Visible				= false;
			panelOpenFile.Visible				= false;
			panelJumpToPage.Visible				= false;
					
			switch(comboBoxSelectType.Text)
			{
				case "Snapshot View":
					panelSnapshot.Visible		= true;
					break;
				case "Hyperlink":
					panelHyperlink.Visible		= true;
					break;
				case "Open a File":
					panelOpenFile.Visible		= true;
					break;
				case "Jump to Page":
					panelJumpToPage.Visible		= true;
					break;
			}
		
			if (panelHyperlink.Visible == true && FirstTime)
			{
				buttonColor.BackColor			= System.Drawing.Color.Blue;
				comboBoxStyle.SelectedIndex		= 1;
				FirstTime						= false;
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.buttonColor = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.groupBoxStep2 = new System.Windows.Forms.GroupBox();
			this.panelSnapshot = new System.Windows.Forms.Panel();
			this.textBoxY2 = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxX2 = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxY1 = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxX1 = new Mirilix.SDK.PushbuttonTextBox();
			this.buttonGetRect = new System.Windows.Forms.Button();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.labelY2 = new System.Windows.Forms.Label();
			this.labelY1 = new System.Windows.Forms.Label();
			this.labelX2 = new System.Windows.Forms.Label();
			this.labelX1 = new System.Windows.Forms.Label();
			this.labelSnapshotView = new System.Windows.Forms.Label();
			this.panelJumpToPage = new System.Windows.Forms.Panel();
			this.comboBoxPage = new System.Windows.Forms.ComboBox();
			this.labelPage = new System.Windows.Forms.Label();
			this.labelJumpToPage = new System.Windows.Forms.Label();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.panelOpenFile = new System.Windows.Forms.Panel();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelOpenFile = new System.Windows.Forms.Label();
			this.panelHyperlink = new System.Windows.Forms.Panel();
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.labelHyperlink = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxStep1.SuspendLayout();
			this.groupBoxStep2.SuspendLayout();
			this.panelSnapshot.SuspendLayout();
			this.panelJumpToPage.SuspendLayout();
			this.panelOpenFile.SuspendLayout();
			this.panelHyperlink.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.Add(this.comboBoxStyle);
			this.groupBoxStep1.Controls.Add(this.labelStyle);
			this.groupBoxStep1.Controls.Add(this.buttonColor);
			this.groupBoxStep1.Controls.Add(this.labelTitle);
			this.groupBoxStep1.Controls.Add(this.labelColor);
			this.groupBoxStep1.Controls.Add(this.textBoxTitle);
			this.groupBoxStep1.Location = new System.Drawing.Point(16, 24);
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.Size = new System.Drawing.Size(504, 136);
			this.groupBoxStep1.TabIndex = 0;
			this.groupBoxStep1.TabStop = false;
			this.groupBoxStep1.Text = "Step 1: Bookmark Appearance";
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStyle.Items.AddRange(new object[] {
															   "None",
															   "Italics",
															   "Bold",
															   "Bold-Italics"});
			this.comboBoxStyle.Location = new System.Drawing.Point(368, 32);
			this.comboBoxStyle.Name = "comboBoxStyle";
			this.comboBoxStyle.Size = new System.Drawing.Size(120, 25);
			this.comboBoxStyle.TabIndex = 1;
			// 
			// labelStyle
			// 
			this.labelStyle.Location = new System.Drawing.Point(288, 32);
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.Size = new System.Drawing.Size(64, 25);
			this.labelStyle.TabIndex = 4;
			this.labelStyle.Text = "Style:";
			this.labelStyle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonColor
			// 
			this.buttonColor.BackColor = System.Drawing.Color.Black;
			this.buttonColor.Location = new System.Drawing.Point(368, 72);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new System.Drawing.Size(32, 32);
			this.buttonColor.TabIndex = 2;
			this.buttonColor.Click += new System.EventHandler(this.OnColor);
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(16, 40);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(136, 25);
			this.labelTitle.TabIndex = 5;
			this.labelTitle.Text = "Title:";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelColor
			// 
			this.labelColor.Location = new System.Drawing.Point(288, 80);
			this.labelColor.Name = "labelColor";
			this.labelColor.Size = new System.Drawing.Size(64, 25);
			this.labelColor.TabIndex = 3;
			this.labelColor.Text = "Color:";
			this.labelColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(16, 72);
			this.textBoxTitle.MaxLength = 128;
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(256, 25);
			this.textBoxTitle.TabIndex = 0;
			this.textBoxTitle.Text = "";
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.Add(this.panelSnapshot);
			this.groupBoxStep2.Controls.Add(this.panelJumpToPage);
			this.groupBoxStep2.Controls.Add(this.comboBoxSelectType);
			this.groupBoxStep2.Controls.Add(this.panelOpenFile);
			this.groupBoxStep2.Controls.Add(this.panelHyperlink);
			this.groupBoxStep2.Location = new System.Drawing.Point(16, 176);
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.Size = new System.Drawing.Size(504, 272);
			this.groupBoxStep2.TabIndex = 1;
			this.groupBoxStep2.TabStop = false;
			this.groupBoxStep2.Text = "Step 2: Bookmark Functionality";
			// 
			// panelSnapshot
			// 
			this.panelSnapshot.Controls.Add(this.textBoxY2);
			this.panelSnapshot.Controls.Add(this.textBoxX2);
			this.panelSnapshot.Controls.Add(this.textBoxY1);
			this.panelSnapshot.Controls.Add(this.textBoxX1);
			this.panelSnapshot.Controls.Add(this.buttonGetRect);
			this.panelSnapshot.Controls.Add(this.comboBoxLayoutTab);
			this.panelSnapshot.Controls.Add(this.labelLayoutTab);
			this.panelSnapshot.Controls.Add(this.labelY2);
			this.panelSnapshot.Controls.Add(this.labelY1);
			this.panelSnapshot.Controls.Add(this.labelX2);
			this.panelSnapshot.Controls.Add(this.labelX1);
			this.panelSnapshot.Controls.Add(this.labelSnapshotView);
			this.panelSnapshot.Location = new System.Drawing.Point(16, 64);
			this.panelSnapshot.Name = "panelSnapshot";
			this.panelSnapshot.Size = new System.Drawing.Size(472, 192);
			this.panelSnapshot.TabIndex = 3;
			// 
			// textBoxY2
			// 
			this.textBoxY2.Attachment = null;
			this.textBoxY2.Buffer = null;
			this.textBoxY2.Data = null;
			this.textBoxY2.Location = new System.Drawing.Point(224, 96);
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Precision = ((System.Int16)(0));
			this.textBoxY2.Size = new System.Drawing.Size(88, 25);
			this.textBoxY2.TabIndex = 4;
			this.textBoxY2.Text = "";
			this.textBoxY2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextKeyPress);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Attachment = null;
			this.textBoxX2.Buffer = null;
			this.textBoxX2.Data = null;
			this.textBoxX2.Location = new System.Drawing.Point(224, 56);
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Precision = ((System.Int16)(0));
			this.textBoxX2.Size = new System.Drawing.Size(88, 25);
			this.textBoxX2.TabIndex = 2;
			this.textBoxX2.Text = "";
			this.textBoxX2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextKeyPress);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Attachment = null;
			this.textBoxY1.Buffer = null;
			this.textBoxY1.Data = null;
			this.textBoxY1.Location = new System.Drawing.Point(80, 96);
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Precision = ((System.Int16)(0));
			this.textBoxY1.Size = new System.Drawing.Size(88, 25);
			this.textBoxY1.TabIndex = 3;
			this.textBoxY1.Text = "";
			this.textBoxY1.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextKeyPress);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Attachment = null;
			this.textBoxX1.Buffer = null;
			this.textBoxX1.Data = null;
			this.textBoxX1.Location = new System.Drawing.Point(80, 56);
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Precision = ((System.Int16)(0));
			this.textBoxX1.Size = new System.Drawing.Size(88, 25);
			this.textBoxX1.TabIndex = 1;
			this.textBoxX1.Text = "";
			this.textBoxX1.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextKeyPress);
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonGetRect.Location = new System.Drawing.Point(336, 56);
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Size = new System.Drawing.Size(104, 24);
			this.buttonGetRect.TabIndex = 0;
			this.buttonGetRect.Text = "Get Rect >";
			this.buttonGetRect.Click += new System.EventHandler(this.OnGetRect);
			// 
			// comboBoxLayoutTab
			// 
			this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLayoutTab.Location = new System.Drawing.Point(144, 144);
			this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
			this.comboBoxLayoutTab.Size = new System.Drawing.Size(296, 25);
			this.comboBoxLayoutTab.TabIndex = 5;
			// 
			// labelLayoutTab
			// 
			this.labelLayoutTab.Location = new System.Drawing.Point(48, 144);
			this.labelLayoutTab.Name = "labelLayoutTab";
			this.labelLayoutTab.Size = new System.Drawing.Size(96, 25);
			this.labelLayoutTab.TabIndex = 10;
			this.labelLayoutTab.Text = "Layout Tab:";
			this.labelLayoutTab.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelY2
			// 
			this.labelY2.Location = new System.Drawing.Point(184, 96);
			this.labelY2.Name = "labelY2";
			this.labelY2.Size = new System.Drawing.Size(40, 25);
			this.labelY2.TabIndex = 9;
			this.labelY2.Text = "Y2:";
			this.labelY2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelY1
			// 
			this.labelY1.Location = new System.Drawing.Point(40, 96);
			this.labelY1.Name = "labelY1";
			this.labelY1.Size = new System.Drawing.Size(40, 25);
			this.labelY1.TabIndex = 8;
			this.labelY1.Text = "Y1:";
			this.labelY1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX2
			// 
			this.labelX2.Location = new System.Drawing.Point(184, 56);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(40, 25);
			this.labelX2.TabIndex = 7;
			this.labelX2.Text = "X2:";
			this.labelX2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX1
			// 
			this.labelX1.Location = new System.Drawing.Point(40, 56);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(40, 25);
			this.labelX1.TabIndex = 6;
			this.labelX1.Text = "X1:";
			this.labelX1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelSnapshotView
			// 
			this.labelSnapshotView.Location = new System.Drawing.Point(16, 16);
			this.labelSnapshotView.Name = "labelSnapshotView";
			this.labelSnapshotView.Size = new System.Drawing.Size(248, 24);
			this.labelSnapshotView.TabIndex = 11;
			this.labelSnapshotView.Text = "Snapshot View Rectangle:";
			// 
			// panelJumpToPage
			// 
			this.panelJumpToPage.Controls.Add(this.comboBoxPage);
			this.panelJumpToPage.Controls.Add(this.labelPage);
			this.panelJumpToPage.Controls.Add(this.labelJumpToPage);
			this.panelJumpToPage.Location = new System.Drawing.Point(16, 64);
			this.panelJumpToPage.Name = "panelJumpToPage";
			this.panelJumpToPage.Size = new System.Drawing.Size(472, 192);
			this.panelJumpToPage.TabIndex = 4;
			// 
			// comboBoxPage
			// 
			this.comboBoxPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPage.Location = new System.Drawing.Point(224, 64);
			this.comboBoxPage.Name = "comboBoxPage";
			this.comboBoxPage.Size = new System.Drawing.Size(120, 25);
			this.comboBoxPage.TabIndex = 0;
			// 
			// labelPage
			// 
			this.labelPage.Location = new System.Drawing.Point(136, 72);
			this.labelPage.Name = "labelPage";
			this.labelPage.Size = new System.Drawing.Size(72, 24);
			this.labelPage.TabIndex = 1;
			this.labelPage.Text = "Page:";
			// 
			// labelJumpToPage
			// 
			this.labelJumpToPage.Location = new System.Drawing.Point(16, 16);
			this.labelJumpToPage.Name = "labelJumpToPage";
			this.labelJumpToPage.Size = new System.Drawing.Size(136, 24);
			this.labelJumpToPage.TabIndex = 2;
			this.labelJumpToPage.Text = "Jump to Page:";
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
																	"Snapshot View",
																	"Open a File",
																	"Hyperlink",
																	"Jump to Page"});
			this.comboBoxSelectType.Location = new System.Drawing.Point(16, 24);
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			this.comboBoxSelectType.Size = new System.Drawing.Size(296, 25);
			this.comboBoxSelectType.TabIndex = 1;
			this.comboBoxSelectType.SelectedIndexChanged += new System.EventHandler(this.OnTypeChange);
			// 
			// panelOpenFile
			// 
			this.panelOpenFile.Controls.Add(this.buttonBrowse);
			this.panelOpenFile.Controls.Add(this.textBoxFileName);
			this.panelOpenFile.Controls.Add(this.labelFileName);
			this.panelOpenFile.Controls.Add(this.labelOpenFile);
			this.panelOpenFile.Location = new System.Drawing.Point(16, 64);
			this.panelOpenFile.Name = "panelOpenFile";
			this.panelOpenFile.Size = new System.Drawing.Size(472, 192);
			this.panelOpenFile.TabIndex = 2;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(336, 112);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(104, 24);
			this.buttonBrowse.TabIndex = 1;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.OnBrowse);
			// 
			// textBoxFileName
			// 
			this.textBoxFileName.Location = new System.Drawing.Point(120, 72);
			this.textBoxFileName.Name = "textBoxFileName";
			this.textBoxFileName.Size = new System.Drawing.Size(320, 25);
			this.textBoxFileName.TabIndex = 2;
			this.textBoxFileName.Text = "";
			// 
			// labelFileName
			// 
			this.labelFileName.Location = new System.Drawing.Point(32, 72);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(80, 23);
			this.labelFileName.TabIndex = 3;
			this.labelFileName.Text = "File Name:";
			// 
			// labelOpenFile
			// 
			this.labelOpenFile.Location = new System.Drawing.Point(16, 16);
			this.labelOpenFile.Name = "labelOpenFile";
			this.labelOpenFile.Size = new System.Drawing.Size(120, 24);
			this.labelOpenFile.TabIndex = 0;
			this.labelOpenFile.Text = "Open a File:";
			// 
			// panelHyperlink
			// 
			this.panelHyperlink.Controls.Add(this.textBoxURL);
			this.panelHyperlink.Controls.Add(this.labelURL);
			this.panelHyperlink.Controls.Add(this.labelHyperlink);
			this.panelHyperlink.Location = new System.Drawing.Point(16, 64);
			this.panelHyperlink.Name = "panelHyperlink";
			this.panelHyperlink.Size = new System.Drawing.Size(464, 192);
			this.panelHyperlink.TabIndex = 0;
			// 
			// textBoxURL
			// 
			this.textBoxURL.Location = new System.Drawing.Point(32, 104);
			this.textBoxURL.Name = "textBoxURL";
			this.textBoxURL.Size = new System.Drawing.Size(408, 25);
			this.textBoxURL.TabIndex = 0;
			this.textBoxURL.Text = "";
			// 
			// labelURL
			// 
			this.labelURL.Location = new System.Drawing.Point(32, 72);
			this.labelURL.Name = "labelURL";
			this.labelURL.Size = new System.Drawing.Size(272, 24);
			this.labelURL.TabIndex = 1;
			this.labelURL.Text = "Enter a URL for the Link:";
			// 
			// labelHyperlink
			// 
			this.labelHyperlink.Location = new System.Drawing.Point(16, 16);
			this.labelHyperlink.Name = "labelHyperlink";
			this.labelHyperlink.Size = new System.Drawing.Size(168, 24);
			this.labelHyperlink.TabIndex = 2;
			this.labelHyperlink.Text = "Hyperlink:";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(248, 464);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(80, 24);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.OnOK);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(344, 464);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(440, 464);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(80, 24);
			this.buttonHelp.TabIndex = 4;
			this.buttonHelp.Text = "Help";
			// 
			// CustomBookmark
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(538, 502);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBoxStep2);
			this.Controls.Add(this.groupBoxStep1);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomBookmark";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Custom Bookmark";
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep2.ResumeLayout(false);
			this.panelSnapshot.ResumeLayout(false);
			this.panelJumpToPage.ResumeLayout(false);
			this.panelOpenFile.ResumeLayout(false);
			this.panelHyperlink.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		private void OnColor(object sender, System.EventArgs e)
		{
			colorDialog.Color				= buttonColor.BackColor;
			DialogResult result				= colorDialog.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				buttonColor.BackColor		= colorDialog.Color;
			}
		}

		private void OnTypeChange(object sender, System.EventArgs e)
		{
			ProcessSettings();
		}

		private void OnBrowse(object sender, System.EventArgs e)
		{
			DialogResult dResult		= openFileDialog.ShowDialog(this);
			if (dResult == DialogResult.OK)
			{
				textBoxFileName.Text		= openFileDialog.FileName;
			}
		}
		
		private void OnGetRect(object sender, System.EventArgs e)
		{
			SaveBookmark();
		}

		private void OnOK(object sender, System.EventArgs e)
		{
			SaveBookmark();
			if (textBoxTitle.Text.Trim() == "")
			{
				DialogResult				= DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle ,"MSG_ERR_BOOKMARK_NOTITLE");
				return;
			}
			switch(Bookmark_.Type)
			{
				case BookmarkType.Hyperlink:
					if (textBoxURL.Text.Trim() == "")
					{
						DialogResult			= DialogResult.None;
						PushbuttonPub.MsgBox(this.Handle ,"MSG_ERR_BOOKMARK_NOURL");
						return;
					}
					break;
				case BookmarkType.LinkToFile:
					if (textBoxFileName.Text.Trim() == "")
					{
						DialogResult			= DialogResult.None;
						PushbuttonPub.MsgBox(this.Handle ,"MSG_ERR_BOOKMARK_NOFILENAME");
						return;
					}
					break;
			}
		}

		private void OnTextKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if ( e.KeyChar == 13)
			{
				e.Handled						= true;
				HandlePlugin.OnTextFormat(sender);
			}
		}

		public void OnTextFormat(object sender, System.EventArgs e)
		{
			if (HandlePlugin != null)
			{
				HandlePlugin.OnTextFormat(sender);
			}
		}
	}
}
