/*
 * Keeps the general conversion options in step with the plugin's shared GlobalConversionSettings
 * object, using one string key per control. LoadSettings copies the stored values into the
 * checkboxes, radio buttons and DPI combo box. OnOk writes them back through SaveSettings and then
 * calls Update, and OnCancel calls Restore. The Advanced button first pushes the current quality
 * choices into the same settings object. It then opens AdvancedSettingsForm on that object and,
 * when the dialog returns OK, reloads those controls from it. Two private helpers read and write
 * string values under a fixed per-user registry key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.GUI;

namespace Mirilix.Tab
{
	/// <summary>Settings tab for the general conversion options.</summary>
	public class SwConversionSettingsTab : ATabin
	{
        /// <summary>
        /// Setting keys shared by LoadSettings and SaveSettings, so each control reads and writes
        /// the same entry and its value round-trips.
        /// </summary>
        public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
        public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string DELETE_PS = "DeleteTargetPs";
        public const string USE_LAST_FOLDER = "UseLastFolder";
        public const string LAST_FOLDER = "LastFolder";
        
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.Label labelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.CheckBox checkBoxUseLastPDFFolder;
        private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
        private System.Windows.Forms.GroupBox groupBoxPDFQuality;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonLineMergeAdvanced;
        private System.Windows.Forms.CheckBox checkBoxLineMerge;
        private System.Windows.Forms.Label labelLineVector;
        private System.Windows.Forms.Label labelRasterImage;
        private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
        private System.Windows.Forms.RadioButton radioButtonDraft;
        private System.Windows.Forms.RadioButton radioButtonPrint;
        private System.Windows.Forms.GroupBox groupBoxTransfer;
        private System.Windows.Forms.CheckBox checkBoxFileProperties;
        private System.Windows.Forms.CheckBox checkBoxHyperlinks;
        private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
        private System.Windows.Forms.RadioButton radioButtonAllSheets;
        private System.Windows.Forms.RadioButton radioButtonCurrentSheet;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SwConversionSettingsTab()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
            Caption = "General Settings";
			HelpContextID = 40;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose call (disposing true), not
			// when called from a finalizer.
			if( disposing )
			{
				if(components != null)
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SwConversionSettingsTab));
            this.panelGraphic = new System.Windows.Forms.Panel();
            this.labelGraphic = new System.Windows.Forms.Label();
            this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxUseLastPDFFolder = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
            this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            this.labelLineVector = new System.Windows.Forms.Label();
            this.labelRasterImage = new System.Windows.Forms.Label();
            this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
            this.radioButtonDraft = new System.Windows.Forms.RadioButton();
            this.radioButtonPrint = new System.Windows.Forms.RadioButton();
            this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
            this.checkBoxFileProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
            this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
            this.radioButtonAllSheets = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentSheet = new System.Windows.Forms.RadioButton();
            this.panelGraphic.SuspendLayout();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxPDFQuality.SuspendLayout();
            this.groupBoxTransfer.SuspendLayout();
            this.groupBoxWhatToPlot.SuspendLayout();
            this.SuspendLayout();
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
            this.panelGraphic.TabIndex = 7;
            this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
            // 
            // labelGraphic
            // 
            this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelGraphic.Location = new System.Drawing.Point(352, 40);
            this.labelGraphic.Name = "labelGraphic";
            this.labelGraphic.Size = new System.Drawing.Size(360, 24);
            this.labelGraphic.TabIndex = 1;
            this.labelGraphic.Text = "Copyright 2002-2004 Mirilix Software, Inc.";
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
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxUseLastPDFFolder);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
            this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
            this.groupBoxGeneral.Location = new System.Drawing.Point(16, 16);
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.Size = new System.Drawing.Size(344, 192);
            this.groupBoxGeneral.TabIndex = 8;
            this.groupBoxGeneral.TabStop = false;
            this.groupBoxGeneral.Text = "General";
            // 
            // checkBoxUseLastPDFFolder
            // 
            this.checkBoxUseLastPDFFolder.Location = new System.Drawing.Point(24, 136);
            this.checkBoxUseLastPDFFolder.Name = "checkBoxUseLastPDFFolder";
            this.checkBoxUseLastPDFFolder.Size = new System.Drawing.Size(304, 24);
            this.checkBoxUseLastPDFFolder.TabIndex = 3;
            this.checkBoxUseLastPDFFolder.Text = "Use Last Saved PDF Folder";
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            this.checkBoxDeleteTemporaryPostscriptFiles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDeleteTemporaryPostscriptFiles.Location = new System.Drawing.Point(24, 104);
            this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            this.checkBoxDeleteTemporaryPostscriptFiles.Size = new System.Drawing.Size(304, 24);
            this.checkBoxDeleteTemporaryPostscriptFiles.TabIndex = 2;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text = "Delete Temporary Postscript Files";
            // 
            // checkBoxViewResultsInPDFReader
            // 
            this.checkBoxViewResultsInPDFReader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxViewResultsInPDFReader.Location = new System.Drawing.Point(24, 72);
            this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            this.checkBoxViewResultsInPDFReader.Size = new System.Drawing.Size(304, 24);
            this.checkBoxViewResultsInPDFReader.TabIndex = 1;
            this.checkBoxViewResultsInPDFReader.Text = "Show Results in Viewer";
            // 
            // checkBoxPromptForFileName
            // 
            this.checkBoxPromptForFileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxPromptForFileName.Location = new System.Drawing.Point(24, 40);
            this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
            this.checkBoxPromptForFileName.Size = new System.Drawing.Size(304, 24);
            this.checkBoxPromptForFileName.TabIndex = 0;
            this.checkBoxPromptForFileName.Text = "Prompt for File Name";
            // 
            // groupBoxPDFQuality
            // 
            this.groupBoxPDFQuality.Controls.Add(this.label1);
            this.groupBoxPDFQuality.Controls.Add(this.buttonLineMergeAdvanced);
            this.groupBoxPDFQuality.Controls.Add(this.checkBoxLineMerge);
            this.groupBoxPDFQuality.Controls.Add(this.labelLineVector);
            this.groupBoxPDFQuality.Controls.Add(this.labelRasterImage);
            this.groupBoxPDFQuality.Controls.Add(this.comboBoxRasterImageQuality);
            this.groupBoxPDFQuality.Controls.Add(this.radioButtonDraft);
            this.groupBoxPDFQuality.Controls.Add(this.radioButtonPrint);
            this.groupBoxPDFQuality.Location = new System.Drawing.Point(376, 16);
            this.groupBoxPDFQuality.Name = "groupBoxPDFQuality";
            this.groupBoxPDFQuality.Size = new System.Drawing.Size(328, 192);
            this.groupBoxPDFQuality.TabIndex = 9;
            this.groupBoxPDFQuality.TabStop = false;
            this.groupBoxPDFQuality.Text = "Plot Quality";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(184, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 23);
            this.label1.TabIndex = 13;
            this.label1.Text = "dpi";
            // 
            // buttonLineMergeAdvanced
            // 
            this.buttonLineMergeAdvanced.Location = new System.Drawing.Point(216, 144);
            this.buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
            this.buttonLineMergeAdvanced.Size = new System.Drawing.Size(96, 28);
            this.buttonLineMergeAdvanced.TabIndex = 12;
            this.buttonLineMergeAdvanced.Text = "Advanced...";
            this.buttonLineMergeAdvanced.Click += new System.EventHandler(this.buttonLineMergeAdvanced_Click);
            // 
            // checkBoxLineMerge
            // 
            this.checkBoxLineMerge.Font = new System.Drawing.Font("Arial", 9F);
            this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 144);
            this.checkBoxLineMerge.Name = "checkBoxLineMerge";
            this.checkBoxLineMerge.Size = new System.Drawing.Size(168, 28);
            this.checkBoxLineMerge.TabIndex = 10;
            this.checkBoxLineMerge.Text = "Line Merge";
            // 
            // labelLineVector
            // 
            this.labelLineVector.Location = new System.Drawing.Point(24, 40);
            this.labelLineVector.Name = "labelLineVector";
            this.labelLineVector.Size = new System.Drawing.Size(52, 23);
            this.labelLineVector.TabIndex = 4;
            this.labelLineVector.Text = "Line:";
            this.labelLineVector.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRasterImage
            // 
            this.labelRasterImage.Location = new System.Drawing.Point(24, 88);
            this.labelRasterImage.Name = "labelRasterImage";
            this.labelRasterImage.Size = new System.Drawing.Size(56, 23);
            this.labelRasterImage.TabIndex = 3;
            this.labelRasterImage.Text = "Image:";
            // 
            // comboBoxRasterImageQuality
            // 
            this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRasterImageQuality.ItemHeight = 17;
            this.comboBoxRasterImageQuality.Location = new System.Drawing.Point(80, 84);
            this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
            this.comboBoxRasterImageQuality.Size = new System.Drawing.Size(96, 25);
            this.comboBoxRasterImageQuality.TabIndex = 2;
            // 
            // radioButtonDraft
            // 
            this.radioButtonDraft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonDraft.Location = new System.Drawing.Point(160, 40);
            this.radioButtonDraft.Name = "radioButtonDraft";
            this.radioButtonDraft.Size = new System.Drawing.Size(88, 24);
            this.radioButtonDraft.TabIndex = 1;
            this.radioButtonDraft.Text = "Draft";
            // 
            // radioButtonPrint
            // 
            this.radioButtonPrint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonPrint.Location = new System.Drawing.Point(80, 40);
            this.radioButtonPrint.Name = "radioButtonPrint";
            this.radioButtonPrint.Size = new System.Drawing.Size(80, 24);
            this.radioButtonPrint.TabIndex = 0;
            this.radioButtonPrint.Text = "Print";
            // 
            // groupBoxTransfer
            // 
            this.groupBoxTransfer.Controls.Add(this.checkBoxFileProperties);
            this.groupBoxTransfer.Controls.Add(this.checkBoxHyperlinks);
            this.groupBoxTransfer.Location = new System.Drawing.Point(16, 224);
            this.groupBoxTransfer.Name = "groupBoxTransfer";
            this.groupBoxTransfer.Size = new System.Drawing.Size(344, 144);
            this.groupBoxTransfer.TabIndex = 10;
            this.groupBoxTransfer.TabStop = false;
            this.groupBoxTransfer.Text = "Transfer Hyperlinks and Attributes";
            // 
            // checkBoxFileProperties
            // 
            this.checkBoxFileProperties.Location = new System.Drawing.Point(24, 88);
            this.checkBoxFileProperties.Name = "checkBoxFileProperties";
            this.checkBoxFileProperties.Size = new System.Drawing.Size(176, 24);
            this.checkBoxFileProperties.TabIndex = 1;
            this.checkBoxFileProperties.Text = "File Properties Data";
            // 
            // checkBoxHyperlinks
            // 
            this.checkBoxHyperlinks.Location = new System.Drawing.Point(24, 40);
            this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
            this.checkBoxHyperlinks.Size = new System.Drawing.Size(168, 24);
            this.checkBoxHyperlinks.TabIndex = 0;
            this.checkBoxHyperlinks.Text = "Hyperlinks";
            // 
            // groupBoxWhatToPlot
            // 
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllSheets);
            this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentSheet);
            this.groupBoxWhatToPlot.Location = new System.Drawing.Point(376, 224);
            this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
            this.groupBoxWhatToPlot.Size = new System.Drawing.Size(328, 144);
            this.groupBoxWhatToPlot.TabIndex = 11;
            this.groupBoxWhatToPlot.TabStop = false;
            this.groupBoxWhatToPlot.Text = "What to Plot";
            // 
            // radioButtonAllSheets
            // 
            this.radioButtonAllSheets.Location = new System.Drawing.Point(24, 88);
            this.radioButtonAllSheets.Name = "radioButtonAllSheets";
            this.radioButtonAllSheets.Size = new System.Drawing.Size(152, 24);
            this.radioButtonAllSheets.TabIndex = 1;
            this.radioButtonAllSheets.Text = "All Sheet Tabs";
            // 
            // radioButtonCurrentSheet
            // 
            this.radioButtonCurrentSheet.Location = new System.Drawing.Point(24, 40);
            this.radioButtonCurrentSheet.Name = "radioButtonCurrentSheet";
            this.radioButtonCurrentSheet.Size = new System.Drawing.Size(136, 24);
            this.radioButtonCurrentSheet.TabIndex = 0;
            this.radioButtonCurrentSheet.Text = "Current Sheet";
            // 
            // SwConversionSettingsTab
            // 
            this.Controls.Add(this.groupBoxWhatToPlot);
            this.Controls.Add(this.groupBoxTransfer);
            this.Controls.Add(this.groupBoxPDFQuality);
            this.Controls.Add(this.groupBoxGeneral);
            this.Controls.Add(this.panelGraphic);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "SwConversionSettingsTab";
            this.panelGraphic.ResumeLayout(false);
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxPDFQuality.ResumeLayout(false);
            this.groupBoxTransfer.ResumeLayout(false);
            this.groupBoxWhatToPlot.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// SaveSettings must run before Update so that Update sees the values currently shown in
		/// the controls.
		/// </summary>
		public override void OnOk(object sender, EventArgs e)
		{
            SaveSettings();
            m_oPlugin.GlobalConversionSettings.Update();
		}

		/// <summary>
		/// Restore is also reached after the Advanced button has pushed quality values into the
		/// shared settings.
		/// </summary>
		public override void OnCancel(object sender, EventArgs e)
		{
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		/// <summary>
		/// Fills every control from the shared settings. The DPI combo box is rebuilt from scratch
		/// on each call.
		/// </summary>
		public override void LoadSettings() 
		{
            PushbuttonPub.log.Log("Tab.SwConversionSettingsTab.LoadSettings()", "Loading...");
            checkBoxHyperlinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_HYPERLINKS);
            checkBoxFileProperties.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_FILE_PROPERTIES);
            checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);

            // Plot what
            int plotWhatE = m_oPlugin.GlobalConversionSettings.GetInt(WHAT_TO_PLOT);
            // A stored value other than 0 or 1 checks neither radio button, so both keep their
            // previous state.
            switch (plotWhatE)
            {
                case 0: radioButtonCurrentSheet.Checked = true;
                    break;
                case 1: radioButtonAllSheets.Checked = true;
                    break;
            }

		    checkBoxUseLastPDFFolder.Checked = m_oPlugin.GlobalConversionSettings.GetBool(USE_LAST_FOLDER);

            // Plot Quality
            radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
            // Draft and Print both come from the single boolean "LineQuality": true checks Draft
            // and false checks Print, so exactly one of them is checked.
            radioButtonPrint.Checked = !(m_oPlugin.GlobalConversionSettings.GetBool("LineQuality"));
            checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
            checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);
            checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

            // Clearing first keeps repeated loads from adding the resolution entries more than
            // once.
            comboBoxRasterImageQuality.Items.Clear();
            string settingsDPI = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            ArrayList resolutionList = (ArrayList)m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            foreach (string str in resolutionList)
            {
                comboBoxRasterImageQuality.Items.Add((object)str);
                // Entries are trimmed before the comparison, so an entry " 300" matches a stored
                // "300", but the untrimmed entry text is what gets selected.
                if (str.Trim() == settingsDPI)
                    comboBoxRasterImageQuality.Text = str;
            }
            // When no entry matched the stored DPI, the last entry is selected instead. An empty
            // list leaves the combo box with no selection.
            if (comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0)
                comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
		}

        /// <summary>
        /// Writes each control back under its key, and SetString is given booleans and integers as
        /// well as strings. WHAT_TO_PLOT is written only when one of its radio buttons is checked.
        /// </summary>
        public void SaveSettings()
        {
            PushbuttonPub.log.Log("Tab.SwConversionSettingsTab.SaveSettings()", "Saving...");
            m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_HYPERLINKS, checkBoxHyperlinks.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_FILE_PROPERTIES, checkBoxFileProperties.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);

            // Plot what
            if (radioButtonCurrentSheet.Checked)
            {
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 0);
            }
            else if (radioButtonAllSheets.Checked)
            {
                // If neither sheet option is checked, WHAT_TO_PLOT keeps whatever value it already
                // had.
                m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 1);
            }

            m_oPlugin.GlobalConversionSettings.SetString(USE_LAST_FOLDER, checkBoxUseLastPDFFolder.Checked);

            // Plot Quality
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
            m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked);

            // The "[Default]" entry is stored as the value "-1". The Advanced handler maps "-1"
            // back to the last list entry.
            if (comboBoxRasterImageQuality.Text == "[Default]")
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
            
            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
        }

        #region Registry Settings

        /// <summary>
        /// Returns dflt when the key does not exist or the value is absent. The value must be
        /// stored as a string, or the cast throws.
        /// </summary>
        private string GetRegistrySetting(string option, string dflt)
        {
            string rtn = dflt;
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks");
            if (key != null)
            {
                rtn = (string)key.GetValue(option, dflt);
                key.Close();
            }
            return rtn;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it if missing, and the value is stored as a
        /// string.
        /// </summary>
        private void SaveRegistrySetting(string option, string value)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks");
            if (key != null)
            {
                key.SetValue(option, value);
                key.Close();
            }
        }

        #endregion

        #region Event Handlers
        private void panelGraphic_Click(object sender, System.EventArgs e)
        {
            // Opens a web address through the shell's default handler when the banner panel is
            // clicked.
            System.Diagnostics.Process.Start("http://www.mirilix.com");
        }

        /// <summary>
        /// Copies the line quality, DPI and line merge choices into the shared settings before the
        /// dialog opens. This lets the dialog start from what the user currently sees on this tab.
        /// </summary>
        private void buttonLineMergeAdvanced_Click(object sender, System.EventArgs e)
        {
            m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);

            if (comboBoxRasterImageQuality.Text == "[Default]")
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            else
                m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);

            m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
            AdvancedSettingsForm advSetDlg = new AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings);
            // The controls are refreshed only on OK, because the dialog edits the same settings
            // object this tab reads.
            if (advSetDlg.ShowDialog() == DialogResult.OK)
            {
                radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
                radioButtonPrint.Checked = !(m_oPlugin.GlobalConversionSettings.GetBool("LineQuality"));
                checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
                
                // Any exception while reading or applying the DPI value is swallowed, leaving the
                // combo box as it was.
                try
                {
                    string val = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
                    // The value "-1" selects the last entry, matching how "[Default]" is saved as
                    // "-1".
                    if (val == "-1")
                        comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
                    else
                        comboBoxRasterImageQuality.Text = val;
                }
                catch (Exception){}
            }
        }
        #endregion
    }
}
