/*
 * Provides a settings tab page for Excel conversion options. LoadSettings copies values from the
 * plugin's shared GlobalConversionSettings store into the tab's check boxes, radio buttons and DPI
 * combo box. SaveSettings writes them back under the same keys. OnOk saves the controls and then
 * calls Update on the store, while OnCancel only calls Restore on it. The Advanced button writes
 * the line-quality, DPI and line-merge values into that same store, opens AdvancedSettingsForm on
 * it, and reads those three values back after OK, so both views share one store.
 */
namespace Mirilix.Tab
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Mirilix.SDK.GUI;
	using PushbuttonPub = Mirilix.SDK.PushbuttonPub;
	using DataHash = Mirilix.SDK.DataHash;

	public class ExcelConversionSettingsTab : Mirilix.SDK.ATabin
	{
		// settings
		public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
		public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
		public const string TRANSFER_BOOKMARKS = "TransferBookmarks";
		public const string WHAT_TO_PLOT = "WhatToPlot";
		public const string OPEN_IN_VIEWER = "OpenInViewer";
		public const string PROMPT_FILENAME = "PromptForFileName";
		public const string DELETE_PS = "DeleteTargetPs";
		public const string USE_LAST_FOLDER = "UseLastFolder";
		public const string LAST_FOLDER = "LastFolder";

		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.GroupBox groupBoxPlotQuality;
		private System.Windows.Forms.GroupBox groupBoxTransfer;
		private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
		private System.Windows.Forms.CheckBox checkBoxPromptForFilename;
		private System.Windows.Forms.CheckBox checkBoxShowResultsInViewer;
		private System.Windows.Forms.CheckBox checkBoxDeleteTempFiles;
		private System.Windows.Forms.CheckBox checkBoxUseLastSaved;
		private System.Windows.Forms.RadioButton radioButtonLineQualPrint;
		private System.Windows.Forms.RadioButton radioButtonLineQualDraft;
		private System.Windows.Forms.Label labelLineQuality;
		private System.Windows.Forms.Label labelImageDPI;
		private System.Windows.Forms.ComboBox comboBoxDPI;
		private System.Windows.Forms.CheckBox checkBoxTransferHyperlinks;
		private System.Windows.Forms.CheckBox checkBoxTransferProperties;
		private System.Windows.Forms.Label labelDPI;
		private System.Windows.Forms.RadioButton radioButtonSelection;
		private System.Windows.Forms.RadioButton radioButtonActiveSheets;
		private System.Windows.Forms.RadioButton radioButtonEntireWorkbook;
		private System.Windows.Forms.Button buttonAdvanced;
		private System.Windows.Forms.CheckBox checkBoxLineMerge;
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.Label labelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private System.Windows.Forms.CheckBox checkBoxTransferBookmarks;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the controls first, then sets the tab's caption and help context ID on the base
		/// class.
		/// </summary>
		public ExcelConversionSettingsTab()
		{
			this.InitializeComponent();
			this.Caption = "General Settings";
			this.HelpContextID = 40;
		}

	

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExcelConversionSettingsTab));
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxUseLastSaved = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTempFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxShowResultsInViewer = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptForFilename = new System.Windows.Forms.CheckBox();
			this.groupBoxPlotQuality = new System.Windows.Forms.GroupBox();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.labelDPI = new System.Windows.Forms.Label();
			this.comboBoxDPI = new System.Windows.Forms.ComboBox();
			this.labelImageDPI = new System.Windows.Forms.Label();
			this.labelLineQuality = new System.Windows.Forms.Label();
			this.radioButtonLineQualDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonLineQualPrint = new System.Windows.Forms.RadioButton();
			this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
			this.checkBoxTransferBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxTransferProperties = new System.Windows.Forms.CheckBox();
			this.checkBoxTransferHyperlinks = new System.Windows.Forms.CheckBox();
			this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
			this.radioButtonEntireWorkbook = new System.Windows.Forms.RadioButton();
			this.radioButtonActiveSheets = new System.Windows.Forms.RadioButton();
			this.radioButtonSelection = new System.Windows.Forms.RadioButton();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.labelGraphic = new System.Windows.Forms.Label();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxPlotQuality.SuspendLayout();
			this.groupBoxTransfer.SuspendLayout();
			this.groupBoxWhatToPlot.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxUseLastSaved);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTempFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxShowResultsInViewer);
			this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFilename);
			this.groupBoxGeneral.Location = new System.Drawing.Point(16, 16);
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.Size = new System.Drawing.Size(344, 192);
			this.groupBoxGeneral.TabIndex = 0;
			this.groupBoxGeneral.TabStop = false;
			this.groupBoxGeneral.Text = "General";
			// 
			// checkBoxUseLastSaved
			// 
			this.checkBoxUseLastSaved.Location = new System.Drawing.Point(24, 136);
			this.checkBoxUseLastSaved.Name = "checkBoxUseLastSaved";
			this.checkBoxUseLastSaved.Size = new System.Drawing.Size(280, 24);
			this.checkBoxUseLastSaved.TabIndex = 3;
			this.checkBoxUseLastSaved.Text = "Use Last Saved Folder";
			// 
			// checkBoxDeleteTempFiles
			// 
			this.checkBoxDeleteTempFiles.Location = new System.Drawing.Point(24, 104);
			this.checkBoxDeleteTempFiles.Name = "checkBoxDeleteTempFiles";
			this.checkBoxDeleteTempFiles.Size = new System.Drawing.Size(280, 24);
			this.checkBoxDeleteTempFiles.TabIndex = 2;
			this.checkBoxDeleteTempFiles.Text = "Delete Temporary Postscript Files";
			// 
			// checkBoxShowResultsInViewer
			// 
			this.checkBoxShowResultsInViewer.Location = new System.Drawing.Point(24, 72);
			this.checkBoxShowResultsInViewer.Name = "checkBoxShowResultsInViewer";
			this.checkBoxShowResultsInViewer.Size = new System.Drawing.Size(280, 24);
			this.checkBoxShowResultsInViewer.TabIndex = 1;
			this.checkBoxShowResultsInViewer.Text = "Show Results in Viewer";
			// 
			// checkBoxPromptForFilename
			// 
			this.checkBoxPromptForFilename.Location = new System.Drawing.Point(24, 40);
			this.checkBoxPromptForFilename.Name = "checkBoxPromptForFilename";
			this.checkBoxPromptForFilename.Size = new System.Drawing.Size(280, 24);
			this.checkBoxPromptForFilename.TabIndex = 0;
			this.checkBoxPromptForFilename.Text = "Prompt for File Name";
			// 
			// groupBoxPlotQuality
			// 
			this.groupBoxPlotQuality.Controls.Add(this.checkBoxLineMerge);
			this.groupBoxPlotQuality.Controls.Add(this.buttonAdvanced);
			this.groupBoxPlotQuality.Controls.Add(this.labelDPI);
			this.groupBoxPlotQuality.Controls.Add(this.comboBoxDPI);
			this.groupBoxPlotQuality.Controls.Add(this.labelImageDPI);
			this.groupBoxPlotQuality.Controls.Add(this.labelLineQuality);
			this.groupBoxPlotQuality.Controls.Add(this.radioButtonLineQualDraft);
			this.groupBoxPlotQuality.Controls.Add(this.radioButtonLineQualPrint);
			this.groupBoxPlotQuality.Location = new System.Drawing.Point(376, 16);
			this.groupBoxPlotQuality.Name = "groupBoxPlotQuality";
			this.groupBoxPlotQuality.Size = new System.Drawing.Size(328, 192);
			this.groupBoxPlotQuality.TabIndex = 1;
			this.groupBoxPlotQuality.TabStop = false;
			this.groupBoxPlotQuality.Text = "Print Quality";
			// 
			// checkBoxLineMerge
			// 
			this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 144);
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.Size = new System.Drawing.Size(168, 28);
			this.checkBoxLineMerge.TabIndex = 7;
			this.checkBoxLineMerge.Text = "Line Merge";
			// 
			// buttonAdvanced
			// 
			this.buttonAdvanced.Location = new System.Drawing.Point(216, 144);
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.Size = new System.Drawing.Size(96, 28);
			this.buttonAdvanced.TabIndex = 6;
			this.buttonAdvanced.Text = "Advanced...";
			this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
			// 
			// labelDPI
			// 
			this.labelDPI.Location = new System.Drawing.Point(184, 88);
			this.labelDPI.Name = "labelDPI";
			this.labelDPI.Size = new System.Drawing.Size(32, 23);
			this.labelDPI.TabIndex = 5;
			this.labelDPI.Text = "dpi";
			// 
			// comboBoxDPI
			// 
			this.comboBoxDPI.DisplayMember = "0";
			this.comboBoxDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDPI.Location = new System.Drawing.Point(80, 84);
			this.comboBoxDPI.Name = "comboBoxDPI";
			this.comboBoxDPI.Size = new System.Drawing.Size(96, 25);
			this.comboBoxDPI.TabIndex = 4;
			// 
			// labelImageDPI
			// 
			this.labelImageDPI.Location = new System.Drawing.Point(24, 88);
			this.labelImageDPI.Name = "labelImageDPI";
			this.labelImageDPI.Size = new System.Drawing.Size(56, 23);
			this.labelImageDPI.TabIndex = 3;
			this.labelImageDPI.Text = "Image:";
			// 
			// labelLineQuality
			// 
			this.labelLineQuality.Location = new System.Drawing.Point(24, 40);
			this.labelLineQuality.Name = "labelLineQuality";
			this.labelLineQuality.Size = new System.Drawing.Size(52, 23);
			this.labelLineQuality.TabIndex = 2;
			this.labelLineQuality.Text = "Line:";
			this.labelLineQuality.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioButtonLineQualDraft
			// 
			this.radioButtonLineQualDraft.Location = new System.Drawing.Point(160, 40);
			this.radioButtonLineQualDraft.Name = "radioButtonLineQualDraft";
			this.radioButtonLineQualDraft.Size = new System.Drawing.Size(88, 24);
			this.radioButtonLineQualDraft.TabIndex = 1;
			this.radioButtonLineQualDraft.Text = "Draft";
			// 
			// radioButtonLineQualPrint
			// 
			this.radioButtonLineQualPrint.Location = new System.Drawing.Point(80, 40);
			this.radioButtonLineQualPrint.Name = "radioButtonLineQualPrint";
			this.radioButtonLineQualPrint.Size = new System.Drawing.Size(80, 24);
			this.radioButtonLineQualPrint.TabIndex = 0;
			this.radioButtonLineQualPrint.Text = "Print";
			// 
			// groupBoxTransfer
			// 
			this.groupBoxTransfer.Controls.Add(this.checkBoxTransferBookmarks);
			this.groupBoxTransfer.Controls.Add(this.checkBoxTransferProperties);
			this.groupBoxTransfer.Controls.Add(this.checkBoxTransferHyperlinks);
			this.groupBoxTransfer.Location = new System.Drawing.Point(16, 224);
			this.groupBoxTransfer.Name = "groupBoxTransfer";
			this.groupBoxTransfer.Size = new System.Drawing.Size(344, 144);
			this.groupBoxTransfer.TabIndex = 2;
			this.groupBoxTransfer.TabStop = false;
			this.groupBoxTransfer.Text = "Transfer Hyperlinks and Attributes";
			// 
			// checkBoxTransferBookmarks
			// 
			this.checkBoxTransferBookmarks.Location = new System.Drawing.Point(24, 72);
			this.checkBoxTransferBookmarks.Name = "checkBoxTransferBookmarks";
			this.checkBoxTransferBookmarks.Size = new System.Drawing.Size(200, 24);
			this.checkBoxTransferBookmarks.TabIndex = 6;
			this.checkBoxTransferBookmarks.Text = "Contents as Bookmarks";
			// 
			// checkBoxTransferProperties
			// 
			this.checkBoxTransferProperties.Location = new System.Drawing.Point(24, 104);
			this.checkBoxTransferProperties.Name = "checkBoxTransferProperties";
			this.checkBoxTransferProperties.Size = new System.Drawing.Size(200, 24);
			this.checkBoxTransferProperties.TabIndex = 5;
			this.checkBoxTransferProperties.Text = "File Properties Data";
			// 
			// checkBoxTransferHyperlinks
			// 
			this.checkBoxTransferHyperlinks.Location = new System.Drawing.Point(24, 40);
			this.checkBoxTransferHyperlinks.Name = "checkBoxTransferHyperlinks";
			this.checkBoxTransferHyperlinks.Size = new System.Drawing.Size(200, 24);
			this.checkBoxTransferHyperlinks.TabIndex = 4;
			this.checkBoxTransferHyperlinks.Text = "Hyperlinks as Bookmarks";
			// 
			// groupBoxWhatToPlot
			// 
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonEntireWorkbook);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonActiveSheets);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonSelection);
			this.groupBoxWhatToPlot.Location = new System.Drawing.Point(376, 224);
			this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
			this.groupBoxWhatToPlot.Size = new System.Drawing.Size(328, 144);
			this.groupBoxWhatToPlot.TabIndex = 3;
			this.groupBoxWhatToPlot.TabStop = false;
			this.groupBoxWhatToPlot.Text = "What to Print";
			// 
			// radioButtonEntireWorkbook
			// 
			this.radioButtonEntireWorkbook.Location = new System.Drawing.Point(24, 104);
			this.radioButtonEntireWorkbook.Name = "radioButtonEntireWorkbook";
			this.radioButtonEntireWorkbook.Size = new System.Drawing.Size(144, 24);
			this.radioButtonEntireWorkbook.TabIndex = 2;
			this.radioButtonEntireWorkbook.Text = "Entire Workbook";
			// 
			// radioButtonActiveSheets
			// 
			this.radioButtonActiveSheets.Location = new System.Drawing.Point(24, 72);
			this.radioButtonActiveSheets.Name = "radioButtonActiveSheets";
			this.radioButtonActiveSheets.Size = new System.Drawing.Size(152, 24);
			this.radioButtonActiveSheets.TabIndex = 1;
			this.radioButtonActiveSheets.Text = "Active Sheet(s)";
			// 
			// radioButtonSelection
			// 
			this.radioButtonSelection.Location = new System.Drawing.Point(24, 40);
			this.radioButtonSelection.Name = "radioButtonSelection";
			this.radioButtonSelection.Size = new System.Drawing.Size(96, 24);
			this.radioButtonSelection.TabIndex = 0;
			this.radioButtonSelection.Text = "Selection";
			// 
			// panelGraphic
			// 
			this.panelGraphic.BackColor = System.Drawing.Color.White;
			this.panelGraphic.Controls.Add(this.labelGraphic);
			this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
			this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panelGraphic.Location = new System.Drawing.Point(0, 384);
			this.panelGraphic.Name = "panelGraphic";
			this.panelGraphic.Size = new System.Drawing.Size(720, 96);
			this.panelGraphic.TabIndex = 9;
			this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
			// 
			// labelGraphic
			// 
			this.labelGraphic.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelGraphic.Location = new System.Drawing.Point(352, 40);
			this.labelGraphic.Name = "labelGraphic";
			this.labelGraphic.Size = new System.Drawing.Size(360, 24);
			this.labelGraphic.TabIndex = 1;
			this.labelGraphic.Text = "Copyright 2002-2005 Sample Vendor Corp.";
			// 
			// pictureBoxGraphic
			// 
			this.pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxGraphic.TabIndex = 0;
			this.pictureBoxGraphic.TabStop = false;
			// 
			// ExcelConversionSettingsTab
			// 
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxWhatToPlot);
			this.Controls.Add(this.groupBoxTransfer);
			this.Controls.Add(this.groupBoxPlotQuality);
			this.Controls.Add(this.groupBoxGeneral);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ExcelConversionSettingsTab";
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxPlotQuality.ResumeLayout(false);
			this.groupBoxTransfer.ResumeLayout(false);
			this.groupBoxWhatToPlot.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Copies each stored setting into its control, inside one try block.
		/// </summary>
		public override void LoadSettings()
		{
			PushbuttonPub.log.Log("Mirilix.Tab.ExcelConversionSettingsTab.LoadSettings()", "Loading...");
			try 
			{
				checkBoxTransferHyperlinks.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(TRANSFER_HYPERLINKS);
				checkBoxTransferProperties.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(TRANSFER_FILE_PROPERTIES);
				checkBoxTransferBookmarks.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(TRANSFER_BOOKMARKS);
				checkBoxShowResultsInViewer.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(OPEN_IN_VIEWER);

				// All three are cleared first, so a stored WHAT_TO_PLOT value other than 0, 1 or 2
				// leaves no option selected instead of keeping an earlier choice.
				radioButtonActiveSheets.Checked = false;
				radioButtonEntireWorkbook.Checked = false;
				radioButtonSelection.Checked = false;
				
				// Codes: 0 is active sheets, 1 is entire workbook and 2 is selection, the same
				// mapping SaveSettings writes.
				int nChoice = ((DataHash)m_oPlugin.GlobalConversionSettings).GetInt(WHAT_TO_PLOT);
				switch(nChoice) 
				{
					case 0:
						radioButtonActiveSheets.Checked = true;
						break;
					case 1:
						radioButtonEntireWorkbook.Checked = true;
						break;
					case 2:
						radioButtonSelection.Checked = true;
						break;
				}
				
				checkBoxUseLastSaved.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(USE_LAST_FOLDER);

				// One boolean key drives both radio buttons: true checks Draft and false checks
				// Print, and SaveSettings stores Draft's state back under that key.
				radioButtonLineQualDraft.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool("LineQuality");
				radioButtonLineQualPrint.Checked = !((DataHash)m_oPlugin.GlobalConversionSettings).GetBool("LineQuality");
				checkBoxPromptForFilename.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(PROMPT_FILENAME);
				checkBoxDeleteTempFiles.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool(DELETE_PS);
				checkBoxLineMerge.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool("LineMergeOn");
				// Emptying the list first keeps repeated loads from adding the resolution entries
				// twice.
				comboBoxDPI.Items.Clear();

				string strImageResSetting = ((DataHash)m_oPlugin.GlobalConversionSettings).GetString("ImageResDPI");
				ArrayList arrayList = (ArrayList)((DataHash)m_oPlugin.GlobalConversionSettings).Get("ImageResolutionList");
				
				foreach(string strImageRes in arrayList)
				{
					comboBoxDPI.Items.Add(strImageRes);

					// Only the list entry is trimmed, but the untrimmed entry is what gets shown.
					// For example, an entry " 300" matches a stored "300". If several entries
					// match, the last one wins.
					if(strImageRes.Trim() == strImageResSetting)
					{
						comboBoxDPI.Text = strImageRes;
					}
				}
				// When no entry matched, the last item is selected. For example, with three
				// entries and no match, SelectedIndex becomes 2.
				if(comboBoxDPI.Text.Length == 0 && comboBoxDPI.Items.Count > 0)
				{
					comboBoxDPI.SelectedIndex = comboBoxDPI.Items.Count - 1;
				}
			} 
			catch(Exception err) 
			{
				// A failed cast or lookup is only logged, so controls set before the failure keep
				// their new values and the rest keep their old ones.
				PushbuttonPub.log.Err(null, null, err);
			}
		}

	
		public override void OnCancel(object sender, System.EventArgs e)
		{
			// Cancel current changes
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		/// <summary>
		/// Controls are written into the store before Update is called, so Update sees the values
		/// currently on screen.
		/// </summary>
		public override void OnOk(object sender, System.EventArgs e)
		{
			SaveSettings();
			m_oPlugin.GlobalConversionSettings.Update();
		}

		public void SaveSettings()
		{
			PushbuttonPub.log.Log("Mirilix.Tab.ExcelConversionSettingsTab.SaveSettings()", "Saving...");

			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(TRANSFER_HYPERLINKS, checkBoxTransferHyperlinks.Checked);
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(TRANSFER_FILE_PROPERTIES, checkBoxTransferProperties.Checked);
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(TRANSFER_BOOKMARKS, checkBoxTransferBookmarks.Checked);
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(OPEN_IN_VIEWER, checkBoxShowResultsInViewer.Checked);
			// If no option is checked, WHAT_TO_PLOT is left as it was.
			if(radioButtonActiveSheets.Checked == true)
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString(WHAT_TO_PLOT, 0);
			}
			else if(radioButtonEntireWorkbook.Checked == true)
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString(WHAT_TO_PLOT, 1);
			}
			else if(radioButtonSelection.Checked == true)
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString(WHAT_TO_PLOT, 2);
			}
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(USE_LAST_FOLDER, checkBoxUseLastSaved.Checked);
		
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString("LineQuality", radioButtonLineQualDraft.Checked);
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(PROMPT_FILENAME, checkBoxPromptForFilename.Checked);
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString(DELETE_PS, checkBoxDeleteTempFiles.Checked);
			// The "[Default]" entry is stored as "-1"; any other text is stored exactly as shown
			// in the combo box.
			if(comboBoxDPI.Text == "[Default]")
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString("ImageResDPI", "-1");
			}
			else
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString("ImageResDPI", comboBoxDPI.Text);
			}
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString("LineMergeOn", checkBoxLineMerge.Checked);
		}
		/// <summary>
		/// Clicking the banner panel starts a fixed web address through the shell's default
		/// handler.
		/// </summary>
		private void panelGraphic_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.vendor.example");
		}

		/// <summary>
		/// The current unsaved line quality, DPI and line-merge choices are written into the store
		/// first, so the advanced form opens showing what is on this tab.
		/// </summary>
		private void buttonAdvanced_Click(object sender, System.EventArgs e)
		{
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString("LineQuality", radioButtonLineQualDraft.Checked);
			if(comboBoxDPI.Text == "[Default]")
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString("ImageResDPI", "-1");
			}
			else
			{
				((DataHash)m_oPlugin.GlobalConversionSettings).SetString("ImageResDPI", comboBoxDPI.Text);
			}
			((DataHash)m_oPlugin.GlobalConversionSettings).SetString("LineMergeOn", checkBoxLineMerge.Checked);

			AdvancedSettingsForm frm = new AdvancedSettingsForm((DataHash)m_oPlugin.GlobalConversionSettings);
			// The store is read back only on OK; any other dialog result leaves this tab's
			// controls unchanged.
			if(frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				radioButtonLineQualDraft.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool("LineQuality");
				radioButtonLineQualPrint.Checked = !((DataHash)m_oPlugin.GlobalConversionSettings).GetBool("LineQuality");
				checkBoxLineMerge.Checked = ((DataHash)m_oPlugin.GlobalConversionSettings).GetBool("LineMergeOn");
				try
				{
					string strImageResSetting = ((DataHash)m_oPlugin.GlobalConversionSettings).GetString("ImageResDPI");
					// A stored "-1" selects the last list entry, the same fallback LoadSettings
					// uses when nothing matches. Any other value is put straight into the combo
					// box text, and any exception from doing so is swallowed.
					if(strImageResSetting == "-1")
					{
						comboBoxDPI.SelectedIndex = (comboBoxDPI.Items.Count - 1);
					}
					else
					{
						comboBoxDPI.Text = strImageResSetting;
					}
				}
				catch(Exception){}
			}
		}
	}
}
