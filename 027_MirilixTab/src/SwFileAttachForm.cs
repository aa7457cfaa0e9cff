/*
 * Edits one file attachment, either a file picked from disk or a model drawn from the active
 * document's dependencies with a configuration and an output type, plus an X/Y position and a
 * layout sheet. The constructor fills the controls from the passed FileAttachment, and the combo
 * handlers load dependencies and configurations on demand. OnOK copies the control values back
 * into that same FileAttachment object, which the caller reads through File. Some choices are
 * saved as per-user registry values and read back as defaults next time.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.DorvoMex;

namespace Mirilix.Tab
{
	public class SwFileAttachForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBoxFileLocation;
		private System.Windows.Forms.ComboBox comboBoxLayoutTab;
		private System.Windows.Forms.Label labelLayoutTab;
		private System.Windows.Forms.Button buttonGetPoint;
		private Mirilix.SDK.PushbuttonTextBox textBoxY;
		private System.Windows.Forms.Label labelY;
		private Mirilix.SDK.PushbuttonTextBox textBoxX;
		private System.Windows.Forms.Label labelX;
		private System.Windows.Forms.GroupBox groupBoxStep1;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.TextBox textBoxFileName;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.ComboBox comboBoxMode;
		private System.Windows.Forms.ComboBox comboBoxModel;
		private System.Windows.Forms.ComboBox comboBoxConfiguration;
		private System.Windows.Forms.ComboBox comboBoxType;
		private System.Windows.Forms.Label labelModel;
		private System.Windows.Forms.Label labelConfiguration;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelMode;
		private Mirilix.SwFileAttachTab.FileAttachment mFile;
		private System.Windows.Forms.Panel panelModel;
		private System.Windows.Forms.Panel panelFile;
		private Mirilix.DorvoMex.SwPlugin mPlugin;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.CheckBox checkBoxTraverse;
		/// <summary>
		/// Only the keys, FileTypeItem objects listed in the Type combo, are read in this class.
		/// </summary>
		private Hashtable mFileTypes;
		/// <summary>
		/// True only while the constructor runs, so that setting checkBoxTraverse from the saved
		/// preference does not trigger a dependency reload through OnTraverseCheckChanged.
		/// </summary>
		private bool mInit;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Pairs a dependency's model name with its path; ToString returns the name so the Model
		/// combo shows it. Configurations starts empty and is filled on first selection by
		/// OnModelChanged().
		/// </summary>
		internal class DependancyItem
		{
			private string mModel;
			private string mPath;
			private ArrayList mConfigurations;

			public DependancyItem(string pModel, string pPath)
			{
				mModel = pModel;
				mPath = pPath;
				mConfigurations = new ArrayList();
			}

			public string Model { get { return mModel; } }
			public string Path { get { return mPath; } }
			public ArrayList Configurations { get { return mConfigurations; } set { mConfigurations = value; } }

			public override string ToString()
			{
				return mModel;
			}
		}


		public SwFileAttachForm(SwFileAttachTab.FileAttachment pFileAttach, Hashtable pFileTypes, SDK.APlugin pPlugin) 
		{
			InitializeComponent();
			
			try
			{
				// Set inside the try so the finally clears the flag even if setup throws.
				mInit = true;

				mPlugin = (SwPlugin)pPlugin;
				mFile = pFileAttach;
				mFileTypes = pFileTypes;

				for (int i = 0; i < mPlugin.GetActiveDoc().SheetCount; i++)
				{
					comboBoxLayoutTab.Items.Add(mPlugin.GetActiveDoc().GetSheetName(i));
				}

				foreach (SwFileAttachTab.FileTypeItem t in mFileTypes.Keys)
				{
					comboBoxType.Items.Add(t);
				}

				// The mode combo's index is the enum value cast to int, and OnOK casts it back the
				// same way. Setting it fires OnModeChanged, which in Model mode already loads
				// dependencies before the traverse box is set; the call below reloads them with
				// the saved traverse choice.
				comboBoxMode.SelectedIndex = (int)mFile.Mode;
				buttonGetPoint.Enabled = mPlugin.EnableGetPoint;

				checkBoxTraverse.Visible = (mFile.Mode == SwFileAttachTab.FileAttachmentMode.Model);
				// The preference is stored as "1" or "0", and only "1" checks the box.
				checkBoxTraverse.Checked = int.Parse(GetPreference("TraverseDependencies", "0")) == 1;

				LoadDependancies();

				textBoxFileName.Text = mFile.Path;
				textBoxX.Text = mFile.X.ToString() + mPlugin.DefaultUnit();
				textBoxY.Text = mFile.Y.ToString() + mPlugin.DefaultUnit();
				comboBoxLayoutTab.Text = mFile.Layout;
				// Defaults to the first type; in Model mode the loop below replaces it with the
				// item whose extension matches the attachment, and the last match wins.
				comboBoxType.SelectedIndex = 0;

				if (pFileAttach.Mode == SwFileAttachTab.FileAttachmentMode.Model)
				{
					comboBoxModel.Text = mFile.Model;
					comboBoxConfiguration.Text = mFile.Configuration;

					foreach (SwFileAttachTab.FileTypeItem t in comboBoxType.Items)
					{
						if (t.Extension == pFileAttach.Extension)
						{
							comboBoxType.SelectedItem = t;
						}
					}
				}

				// Passes the X and Y boxes to the plugin's formatter so the unit-suffixed text is
				// reformatted before the form shows.
				OnTextFormat(textBoxX, null);
				OnTextFormat(textBoxY, null);
			}
			finally 
			{ 
				mInit = false; 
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
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBoxFileLocation = new System.Windows.Forms.GroupBox();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.buttonGetPoint = new System.Windows.Forms.Button();
			this.textBoxY = new Mirilix.SDK.PushbuttonTextBox();
			this.labelY = new System.Windows.Forms.Label();
			this.textBoxX = new Mirilix.SDK.PushbuttonTextBox();
			this.labelX = new System.Windows.Forms.Label();
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.checkBoxTraverse = new System.Windows.Forms.CheckBox();
			this.labelMode = new System.Windows.Forms.Label();
			this.panelModel = new System.Windows.Forms.Panel();
			this.labelType = new System.Windows.Forms.Label();
			this.labelConfiguration = new System.Windows.Forms.Label();
			this.labelModel = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.comboBoxConfiguration = new System.Windows.Forms.ComboBox();
			this.comboBoxModel = new System.Windows.Forms.ComboBox();
			this.panelFile = new System.Windows.Forms.Panel();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.labelFileName = new System.Windows.Forms.Label();
			this.comboBoxMode = new System.Windows.Forms.ComboBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxFileLocation.SuspendLayout();
			this.groupBoxStep1.SuspendLayout();
			this.panelModel.SuspendLayout();
			this.panelFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(528, 360);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(82, 28);
			this.buttonHelp.TabIndex = 8;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.OnHelp);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(432, 360);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(336, 360);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(82, 28);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			// 
			// groupBoxFileLocation
			// 
			this.groupBoxFileLocation.Controls.Add(this.comboBoxLayoutTab);
			this.groupBoxFileLocation.Controls.Add(this.labelLayoutTab);
			this.groupBoxFileLocation.Controls.Add(this.buttonGetPoint);
			this.groupBoxFileLocation.Controls.Add(this.labelY);
			this.groupBoxFileLocation.Controls.Add(this.labelX);
			this.groupBoxFileLocation.Controls.Add(this.textBoxX);
			this.groupBoxFileLocation.Controls.Add(this.textBoxY);
			this.groupBoxFileLocation.Location = new System.Drawing.Point(8, 224);
			this.groupBoxFileLocation.Name = "groupBoxFileLocation";
			this.groupBoxFileLocation.Size = new System.Drawing.Size(600, 120);
			this.groupBoxFileLocation.TabIndex = 5;
			this.groupBoxFileLocation.TabStop = false;
			this.groupBoxFileLocation.Text = "Step 2: Select File Icon Location";
			// 
			// comboBoxLayoutTab
			// 
			this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLayoutTab.Location = new System.Drawing.Point(144, 72);
			this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
			this.comboBoxLayoutTab.Size = new System.Drawing.Size(280, 25);
			this.comboBoxLayoutTab.TabIndex = 6;
			// 
			// labelLayoutTab
			// 
			this.labelLayoutTab.Location = new System.Drawing.Point(48, 73);
			this.labelLayoutTab.Name = "labelLayoutTab";
			this.labelLayoutTab.Size = new System.Drawing.Size(88, 25);
			this.labelLayoutTab.TabIndex = 5;
			this.labelLayoutTab.Text = "Layout Tab:";
			this.labelLayoutTab.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonGetPoint
			// 
			this.buttonGetPoint.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonGetPoint.Location = new System.Drawing.Point(424, 30);
			this.buttonGetPoint.Name = "buttonGetPoint";
			this.buttonGetPoint.Size = new System.Drawing.Size(104, 28);
			this.buttonGetPoint.TabIndex = 4;
			this.buttonGetPoint.Text = "Get Point >";
			this.buttonGetPoint.Click += new System.EventHandler(this.OnGetPoint);
			// 
			// textBoxY
			// 
			this.textBoxY.Attachment = null;
			this.textBoxY.Buffer = null;
			this.textBoxY.Data = null;
			this.textBoxY.Location = new System.Drawing.Point(296, 32);
			this.textBoxY.Name = "textBoxY";
			this.textBoxY.Precision = ((short)(0));
			this.textBoxY.Size = new System.Drawing.Size(104, 22);
			this.textBoxY.TabIndex = 3;
			this.textBoxY.Text = "";
			this.textBoxY.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
			// 
			// labelY
			// 
			this.labelY.Location = new System.Drawing.Point(264, 33);
			this.labelY.Name = "labelY";
			this.labelY.Size = new System.Drawing.Size(24, 25);
			this.labelY.TabIndex = 2;
			this.labelY.Text = "Y:";
			this.labelY.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxX
			// 
			this.textBoxX.Attachment = null;
			this.textBoxX.Buffer = null;
			this.textBoxX.Data = null;
			this.textBoxX.Location = new System.Drawing.Point(144, 32);
			this.textBoxX.Name = "textBoxX";
			this.textBoxX.Precision = ((short)(0));
			this.textBoxX.Size = new System.Drawing.Size(104, 22);
			this.textBoxX.TabIndex = 1;
			this.textBoxX.Text = "";
			this.textBoxX.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
			// 
			// labelX
			// 
			this.labelX.Location = new System.Drawing.Point(112, 32);
			this.labelX.Name = "labelX";
			this.labelX.Size = new System.Drawing.Size(24, 25);
			this.labelX.TabIndex = 0;
			this.labelX.Text = "X:";
			this.labelX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.Add(this.checkBoxTraverse);
			this.groupBoxStep1.Controls.Add(this.labelMode);
			this.groupBoxStep1.Controls.Add(this.panelModel);
			this.groupBoxStep1.Controls.Add(this.panelFile);
			this.groupBoxStep1.Controls.Add(this.comboBoxMode);
			this.groupBoxStep1.Location = new System.Drawing.Point(8, 8);
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.Size = new System.Drawing.Size(600, 208);
			this.groupBoxStep1.TabIndex = 9;
			this.groupBoxStep1.TabStop = false;
			this.groupBoxStep1.Text = "Step 1: Select File";
			// 
			// checkBoxTraverse
			// 
			this.checkBoxTraverse.Location = new System.Drawing.Point(416, 32);
			this.checkBoxTraverse.Name = "checkBoxTraverse";
			this.checkBoxTraverse.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.checkBoxTraverse.Size = new System.Drawing.Size(168, 24);
			this.checkBoxTraverse.TabIndex = 4;
			this.checkBoxTraverse.Text = "Traverse";
			this.checkBoxTraverse.CheckedChanged += new System.EventHandler(this.OnTraverseCheckChanged);
			// 
			// labelMode
			// 
			this.labelMode.Location = new System.Drawing.Point(16, 32);
			this.labelMode.Name = "labelMode";
			this.labelMode.Size = new System.Drawing.Size(120, 25);
			this.labelMode.TabIndex = 3;
			this.labelMode.Text = "Mode:";
			this.labelMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panelModel
			// 
			this.panelModel.Controls.Add(this.labelType);
			this.panelModel.Controls.Add(this.labelConfiguration);
			this.panelModel.Controls.Add(this.labelModel);
			this.panelModel.Controls.Add(this.comboBoxType);
			this.panelModel.Controls.Add(this.comboBoxConfiguration);
			this.panelModel.Controls.Add(this.comboBoxModel);
			this.panelModel.Location = new System.Drawing.Point(8, 64);
			this.panelModel.Name = "panelModel";
			this.panelModel.Size = new System.Drawing.Size(584, 136);
			this.panelModel.TabIndex = 2;
			// 
			// labelType
			// 
			this.labelType.Location = new System.Drawing.Point(8, 104);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(120, 25);
			this.labelType.TabIndex = 5;
			this.labelType.Text = "Type:";
			this.labelType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelConfiguration
			// 
			this.labelConfiguration.Location = new System.Drawing.Point(8, 48);
			this.labelConfiguration.Name = "labelConfiguration";
			this.labelConfiguration.Size = new System.Drawing.Size(120, 25);
			this.labelConfiguration.TabIndex = 4;
			this.labelConfiguration.Text = "Configuration:";
			this.labelConfiguration.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelModel
			// 
			this.labelModel.Location = new System.Drawing.Point(8, 8);
			this.labelModel.Name = "labelModel";
			this.labelModel.Size = new System.Drawing.Size(120, 25);
			this.labelModel.TabIndex = 3;
			this.labelModel.Text = "Model:";
			this.labelModel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxType
			// 
			this.comboBoxType.Location = new System.Drawing.Point(136, 104);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(256, 25);
			this.comboBoxType.TabIndex = 2;
			// 
			// comboBoxConfiguration
			// 
			this.comboBoxConfiguration.Location = new System.Drawing.Point(136, 48);
			this.comboBoxConfiguration.Name = "comboBoxConfiguration";
			this.comboBoxConfiguration.Size = new System.Drawing.Size(440, 25);
			this.comboBoxConfiguration.TabIndex = 1;
			// 
			// comboBoxModel
			// 
			this.comboBoxModel.Location = new System.Drawing.Point(136, 8);
			this.comboBoxModel.Name = "comboBoxModel";
			this.comboBoxModel.Size = new System.Drawing.Size(440, 25);
			this.comboBoxModel.TabIndex = 0;
			this.comboBoxModel.SelectedIndexChanged += new System.EventHandler(this.OnModelChanged);
			// 
			// panelFile
			// 
			this.panelFile.Controls.Add(this.buttonBrowse);
			this.panelFile.Controls.Add(this.textBoxFileName);
			this.panelFile.Controls.Add(this.labelFileName);
			this.panelFile.Location = new System.Drawing.Point(8, 64);
			this.panelFile.Name = "panelFile";
			this.panelFile.Size = new System.Drawing.Size(584, 136);
			this.panelFile.TabIndex = 1;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(496, 80);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(82, 28);
			this.buttonBrowse.TabIndex = 5;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.OnBrowse);
			// 
			// textBoxFileName
			// 
			this.textBoxFileName.Location = new System.Drawing.Point(136, 38);
			this.textBoxFileName.Name = "textBoxFileName";
			this.textBoxFileName.Size = new System.Drawing.Size(440, 25);
			this.textBoxFileName.TabIndex = 4;
			this.textBoxFileName.Text = "";
			// 
			// labelFileName
			// 
			this.labelFileName.Location = new System.Drawing.Point(24, 39);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(104, 25);
			this.labelFileName.TabIndex = 3;
			this.labelFileName.Text = "File Name:";
			this.labelFileName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxMode
			// 
			this.comboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMode.Items.AddRange(new object[] {
															  "Embed File",
															  "Embed SolidWorks Model"});
			this.comboBoxMode.Location = new System.Drawing.Point(144, 32);
			this.comboBoxMode.Name = "comboBoxMode";
			this.comboBoxMode.Size = new System.Drawing.Size(256, 25);
			this.comboBoxMode.TabIndex = 0;
			this.comboBoxMode.SelectedIndexChanged += new System.EventHandler(this.OnModeChanged);
			// 
			// SwFileAttachForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(618, 404);
			this.Controls.Add(this.groupBoxStep1);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxFileLocation);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SwFileAttachForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "File Attachment";
			this.groupBoxFileLocation.ResumeLayout(false);
			this.groupBoxStep1.ResumeLayout(false);
			this.panelModel.ResumeLayout(false);
			this.panelFile.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public SwFileAttachTab.FileAttachment File 
		{ 
			get { return mFile; } 
		}

		/// <summary>
		/// Returns 0 on success, -1 outside Model mode, -3 when the document returns no list, and
		/// -2 after logging any exception; OnModeChanged switches on these codes. Keys of the
		/// returned table are model names and values are their paths.
		/// </summary>
		private int LoadDependancies()
		{
			try
			{
				Hashtable deplist;

				if (mFile.Mode != SwFileAttachTab.FileAttachmentMode.Model)
				{
					return -1;
				}

				deplist = ((SwNativeDoc)mPlugin.GetActiveDoc()).GetDependancies(checkBoxTraverse.Checked);

				if (deplist == null)
				{
					return -3;
				}

				comboBoxModel.Items.Clear();

				foreach (string key in deplist.Keys)
				{
					DependancyItem item = new DependancyItem(key, (string)deplist[key]);
					comboBoxModel.Items.Add(item);
				}

				// Selecting index 0 fires the combo's SelectedIndexChanged handler; an empty list
				// makes this throw, which the catch turns into -2.
				comboBoxModel.SelectedIndex = 0;
				OnModelChanged();

				return 0;
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("Tab.SwFileAttachForm.LoadDependancies()", null, e);
				return -2;
			}
		}

		/// <summary>
		/// Returns 0 on success, -1 outside Model mode, -2 with nothing selected, and -3 when no
		/// configurations come back. The loaded list is kept on the item, so the event handler
		/// skips the reload next time.
		/// </summary>
		private int OnModelChanged()
		{
			if (mFile.Mode != SwFileAttachTab.FileAttachmentMode.Model)
			{
				return -1;
			}

			if (comboBoxModel.SelectedIndex < 0)
			{
				return -2;
			}

			DependancyItem item = (DependancyItem)comboBoxModel.SelectedItem;

			ArrayList configs = ((SwNativeDoc)mPlugin.GetActiveDoc()).LoadConfigurations(item.Path);
			if (configs == null)
			{
				return -3;
			}

			item.Configurations.Clear();
			item.Configurations = configs;

			comboBoxConfiguration.Items.Clear();
			comboBoxConfiguration.Items.AddRange((string[])item.Configurations.ToArray(typeof(string)));

			// Preselects the model's active configuration; if it is not in the list, the first
			// configuration is chosen.
			int index = comboBoxConfiguration.Items.IndexOf(((SwNativeDoc)mPlugin.GetActiveDoc()).GetActiveConfiguration(item.Path));

			if (index >= 0)
			{
				comboBoxConfiguration.SelectedIndex = index;
			}
			else
			{
				comboBoxConfiguration.SelectedIndex = 0;
			}

			return 0;
		}

		/// <summary>
		/// Model mode loads dependencies only when the list is still empty. On any failure the mode
		/// reverts to File, and setting index 0 re-enters this handler, which then shows the file
		/// panel; that is why each failure case returns at once.
		/// </summary>
		private void OnModeChanged(object sender, System.EventArgs e)
		{
			mFile.Mode = (SwFileAttachTab.FileAttachmentMode)comboBoxMode.SelectedIndex;

			switch(mFile.Mode)
			{ 
				case SwFileAttachTab.FileAttachmentMode.File:
					
					panelModel.Visible = false;
					panelFile.Visible = true;
					checkBoxTraverse.Visible = false;
					
					break;
				
				case SwFileAttachTab.FileAttachmentMode.Model:
					if (comboBoxModel.Items.Count <= 0)
					{
						int result = LoadDependancies();
						
						switch (result)
						{
							case 0: // No Error.
								break;
							case -1: // Not Model Mode.
								mFile.Mode = SwFileAttachTab.FileAttachmentMode.File; 
								comboBoxMode.SelectedIndex = 0; 
								return;
							case -2: // SolidWorks Failed.
								mFile.Mode = SwFileAttachTab.FileAttachmentMode.File; 
								comboBoxMode.SelectedIndex = 0; 
								return;
							case -3: // No Deps Loaded.
								PushbuttonPub.MsgBox(Handle, "SW_FILE_ATTACH_NO_DEPENDANCIES"); 
								mFile.Mode = SwFileAttachTab.FileAttachmentMode.File; 
								comboBoxMode.SelectedIndex = 0; 
								return;
						}
					}

					panelModel.Visible = true;
					panelFile.Visible = false;
					checkBoxTraverse.Visible = true;
					break;
			}
		}

		private void OnBrowse(object sender, System.EventArgs e)
		{
			openFileDialog.ShowDialog(this);
			textBoxFileName.Text = openFileDialog.FileName;
		}

		/// <summary>
		/// Configurations are fetched only the first time an item is selected; later selections
		/// reuse the cached list.
		/// </summary>
		private void OnModelChanged(object sender, System.EventArgs e)
		{
			DependancyItem item = (DependancyItem)comboBoxModel.SelectedItem;

			if (item.Configurations.Count == 0)
			{
				OnModelChanged();
			}
		}

		/// <summary>
		/// Commits values without the checks in the OK click handler. The button's DialogResult of
		/// Retry closes the form with a result the caller can tell apart from OK.
		/// </summary>
		private void OnGetPoint(object sender, System.EventArgs e)
		{
			OnOK();
		}

		/// <summary>
		/// Saves the chosen mode as a preference. In File mode an empty name leaves the old path in
		/// place. In Model mode the title joins model and configuration, e.g. "Bracket \ Default".
		/// </summary>
		private void OnOK()
		{
			mFile.Mode = (SwFileAttachTab.FileAttachmentMode)comboBoxMode.SelectedIndex;
			SetPreference("FileAttachMode", ((int)mFile.Mode).ToString());

			switch (mFile.Mode)
			{
				case SwFileAttachTab.FileAttachmentMode.File:
					if ((textBoxFileName.Text) != "")
					{
						mFile.Path = textBoxFileName.Text;
						mFile.Title = System.IO.Path.GetFileName(mFile.Path);
					}
					break;
				
				case SwFileAttachTab.FileAttachmentMode.Model:
					if (comboBoxModel.SelectedItem == null || comboBoxType.SelectedItem == null)
					{
						// Resetting DialogResult to None keeps the modal form open despite the OK
						// button's own DialogResult.
						DialogResult = DialogResult.None;
						PushbuttonPub.MsgBox(Handle, "SW_FILE_ATTACH_INVALID_SELECTION");
						return;
					}
					mFile.Model = comboBoxModel.Text;
					mFile.Configuration = comboBoxConfiguration.Text;
					mFile.Path = ((DependancyItem)comboBoxModel.SelectedItem).Path;
					mFile.Title = mFile.Model + " \\ " + mFile.Configuration;
					mFile.Extension = ((SwFileAttachTab.FileTypeItem)comboBoxType.SelectedItem).Extension;

					SetPreference("FileAttachType", mFile.Extension);
					SetPreference("TraverseDependencies", (checkBoxTraverse.Checked) ? "1" : "0");
					break;
			}

			// Reads the numeric Data of each PushbuttonTextBox rather than its text.
			mFile.X = (double)textBoxX.Data;
			mFile.Y = (double)textBoxY.Data;
			mFile.Layout = comboBoxLayoutTab.Text;
		}

		private void OnOK(object sender, System.EventArgs e)
		{
			// Mode 0 is File mode; in either mode both coordinate boxes must be non-empty.
			if ((mFile.Mode == 0 && textBoxFileName.Text.Trim() == "") || (textBoxX.Text == "" || textBoxY.Text == "")) 

			{
				DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(Handle, "SW_FILE_ATTACH_INVALID_SELECTION");
				return;
			}
				
			OnOK();
		}

		/// <summary>
		/// Shared by the constructor and the Leave events; it does nothing while mPlugin is unset.
		/// </summary>
		public void OnTextFormat(object sender, System.EventArgs e)
		{
			if (mPlugin != null)
			{
				mPlugin.OnTextFormat(sender);
			}			
		}
		
		/// <summary>
		/// Pressing Enter reformats the box the same way leaving it does.
		/// </summary>
		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				mPlugin.OnTextFormat(sender);
			}
		}

		private void OnHelp(object sender, EventArgs e)
		{
			SDK.PushbuttonPub.ShowHelp(this, 48);
		}

		#region Registry
		/// <summary>
		/// Returns defaultValue when the key or the value is absent.
		/// </summary>
		internal static string GetPreference(string key, string defaultValue)
		{
			string value = defaultValue;

			RegistryKey Software = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks");

			if (Software != null)
			{
				value = (string)Software.GetValue(key, defaultValue);
				Software.Close();
			}
			return value;
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it if missing; every value is written as a string.
		/// </summary>
		internal static void SetPreference(string key, string value)
		{
			RegistryKey Software = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks");

			if (Software != null)
			{
				Software.SetValue(key, value);
				Software.Close();
			}
		}
		#endregion

		/// <summary>
		/// Rebuilds the model list with the new traverse setting, except during construction.
		/// </summary>
		private void OnTraverseCheckChanged(object sender, EventArgs e)
		{
			if (!mInit)
			{
				LoadDependancies();
			}
		}
	}
}
