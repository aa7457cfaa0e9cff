/*
 * A settings tab that maps conversion options onto check boxes, radio buttons, a text box and a
 * resolution list, all backed by the plug-in's shared GlobalConversionSettings object.
 * LoadSettings copies stored values into the controls, and SaveSettings writes them back under the
 * same keys. OnOk saves and then calls Update on that object, while OnCancel calls Restore on it.
 * The Advanced button pushes the quality controls into the shared settings before opening
 * AdvancedSettingsForm, then reads them back. Two private helpers read and write strings under a
 * fixed current-user registry key.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Microsoft.Win32;

namespace Mirilix.Tab
{
	public class WordConversionSettingsTab : ATabin
	{
		/// <summary>
		/// Registry subkey under HKEY_CURRENT_USER used only by GetRegValue and SetRegValue.
		/// </summary>
		private const string KEY_PATH = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\Word";
		/// <summary>
		/// Public key names shared with the settings store, so other code can read the values this
		/// tab writes.
		/// </summary>
		public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
		public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";

		public const string TRANSFER_BOOKMARKS = "TransferBookmarks";		
		public const string WHAT_TO_PLOT = "WhatToPlot";
		public const string OPEN_IN_VIEWER = "OpenInViewer";
		public const string PROMPT_FILENAME = "PromptForFileName";
		public const string DELETE_PS = "DeleteTargetPs";
		public const string USE_LAST_FOLDER = "UseLastFolder";
		public const string LAST_FOLDER = "LastFolder";
		public const string PLOT_PAGES = "PlotPages";

		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
		private System.Windows.Forms.GroupBox groupBoxTransfer;
		private System.Windows.Forms.GroupBox groupBoxPlotQuality;
		private System.Windows.Forms.CheckBox checkBoxHyperlinks;
		private System.Windows.Forms.CheckBox checkBoxFileProperties;
		private System.Windows.Forms.RadioButton radioButtonPlotAll;
		private System.Windows.Forms.RadioButton radioButtonPlotCurrent;
		private System.Windows.Forms.RadioButton radioButtonPlotPages;
		private System.Windows.Forms.TextBox textBoxPlotPages;
		private System.Windows.Forms.Label labelLine;
		private System.Windows.Forms.Label labelImage;
		private System.Windows.Forms.Label labelDpi;
		private System.Windows.Forms.Button buttonAdvanced;
		private System.Windows.Forms.CheckBox checkBoxLineMerge;
		private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxUseLastPDFFolder;
		private System.Windows.Forms.RadioButton radioButtonDraft;
		private System.Windows.Forms.RadioButton radioButtonPrint;
		private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
		private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.Label labelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private System.Windows.Forms.CheckBox checkBoxBookmarks;
		private System.Windows.Forms.RadioButton radioButtonPlotSelection;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The designer call must come first because it creates every control this class uses.
		/// </summary>
		public WordConversionSettingsTab()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Caption and HelpContextID are set only after the controls exist.
			Caption = "General Settings";
			HelpContextID = 20;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose, not during finalization.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WordConversionSettingsTab));
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxUseLastPDFFolder = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
			this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
			this.textBoxPlotPages = new System.Windows.Forms.TextBox();
			this.radioButtonPlotSelection = new System.Windows.Forms.RadioButton();
			this.radioButtonPlotPages = new System.Windows.Forms.RadioButton();
			this.radioButtonPlotCurrent = new System.Windows.Forms.RadioButton();
			this.radioButtonPlotAll = new System.Windows.Forms.RadioButton();
			this.groupBoxTransfer = new System.Windows.Forms.GroupBox();
			this.checkBoxBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxFileProperties = new System.Windows.Forms.CheckBox();
			this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
			this.groupBoxPlotQuality = new System.Windows.Forms.GroupBox();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.labelDpi = new System.Windows.Forms.Label();
			this.labelImage = new System.Windows.Forms.Label();
			this.labelLine = new System.Windows.Forms.Label();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.labelGraphic = new System.Windows.Forms.Label();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxWhatToPlot.SuspendLayout();
			this.groupBoxTransfer.SuspendLayout();
			this.groupBoxPlotQuality.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			this.SuspendLayout();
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
			this.groupBoxGeneral.TabIndex = 0;
			this.groupBoxGeneral.TabStop = false;
			this.groupBoxGeneral.Text = "General";
			// 
			// checkBoxUseLastPDFFolder
			// 
			this.checkBoxUseLastPDFFolder.Location = new System.Drawing.Point(24, 136);
			this.checkBoxUseLastPDFFolder.Name = "checkBoxUseLastPDFFolder";
			this.checkBoxUseLastPDFFolder.Size = new System.Drawing.Size(312, 24);
			this.checkBoxUseLastPDFFolder.TabIndex = 3;
			this.checkBoxUseLastPDFFolder.Text = "Use Last Saved Folder";
			// 
			// checkBoxDeleteTemporaryPostscriptFiles
			// 
			this.checkBoxDeleteTemporaryPostscriptFiles.Location = new System.Drawing.Point(24, 104);
			this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
			this.checkBoxDeleteTemporaryPostscriptFiles.Size = new System.Drawing.Size(312, 24);
			this.checkBoxDeleteTemporaryPostscriptFiles.TabIndex = 2;
			this.checkBoxDeleteTemporaryPostscriptFiles.Text = "Delete Temporary Postscript Files";
			// 
			// checkBoxViewResultsInPDFReader
			// 
			this.checkBoxViewResultsInPDFReader.Location = new System.Drawing.Point(24, 72);
			this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
			this.checkBoxViewResultsInPDFReader.Size = new System.Drawing.Size(312, 24);
			this.checkBoxViewResultsInPDFReader.TabIndex = 1;
			this.checkBoxViewResultsInPDFReader.Text = "Show Results in Viewer";
			// 
			// checkBoxPromptForFileName
			// 
			this.checkBoxPromptForFileName.Location = new System.Drawing.Point(24, 40);
			this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
			this.checkBoxPromptForFileName.Size = new System.Drawing.Size(312, 24);
			this.checkBoxPromptForFileName.TabIndex = 0;
			this.checkBoxPromptForFileName.Text = "Prompt for File Name";
			// 
			// groupBoxWhatToPlot
			// 
			this.groupBoxWhatToPlot.Controls.Add(this.textBoxPlotPages);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotSelection);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotPages);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotCurrent);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonPlotAll);
			this.groupBoxWhatToPlot.Location = new System.Drawing.Point(376, 224);
			this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
			this.groupBoxWhatToPlot.Size = new System.Drawing.Size(328, 144);
			this.groupBoxWhatToPlot.TabIndex = 1;
			this.groupBoxWhatToPlot.TabStop = false;
			this.groupBoxWhatToPlot.Text = "What to Print";
			// 
			// textBoxPlotPages
			// 
			this.textBoxPlotPages.Location = new System.Drawing.Point(96, 104);
			this.textBoxPlotPages.Name = "textBoxPlotPages";
			this.textBoxPlotPages.Size = new System.Drawing.Size(176, 25);
			this.textBoxPlotPages.TabIndex = 4;
			this.textBoxPlotPages.Text = "";
			// 
			// radioButtonPlotSelection
			// 
			this.radioButtonPlotSelection.Font = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioButtonPlotSelection.Location = new System.Drawing.Point(168, 72);
			this.radioButtonPlotSelection.Name = "radioButtonPlotSelection";
			this.radioButtonPlotSelection.Size = new System.Drawing.Size(144, 24);
			this.radioButtonPlotSelection.TabIndex = 3;
			this.radioButtonPlotSelection.Text = "Selection";
			this.radioButtonPlotSelection.Visible = false;
			this.radioButtonPlotSelection.CheckedChanged += new System.EventHandler(this.radioButtonPlot_CheckedChanged);
			// 
			// radioButtonPlotPages
			// 
			this.radioButtonPlotPages.Location = new System.Drawing.Point(24, 104);
			this.radioButtonPlotPages.Name = "radioButtonPlotPages";
			this.radioButtonPlotPages.Size = new System.Drawing.Size(72, 24);
			this.radioButtonPlotPages.TabIndex = 2;
			this.radioButtonPlotPages.Text = "Pages:";
			this.radioButtonPlotPages.CheckedChanged += new System.EventHandler(this.radioButtonWhatToPlotPages_CheckedChanged);
			// 
			// radioButtonPlotCurrent
			// 
			this.radioButtonPlotCurrent.Location = new System.Drawing.Point(24, 72);
			this.radioButtonPlotCurrent.Name = "radioButtonPlotCurrent";
			this.radioButtonPlotCurrent.Size = new System.Drawing.Size(136, 24);
			this.radioButtonPlotCurrent.TabIndex = 1;
			this.radioButtonPlotCurrent.Text = "Current Page";
			this.radioButtonPlotCurrent.CheckedChanged += new System.EventHandler(this.radioButtonPlot_CheckedChanged);
			// 
			// radioButtonPlotAll
			// 
			this.radioButtonPlotAll.Location = new System.Drawing.Point(24, 40);
			this.radioButtonPlotAll.Name = "radioButtonPlotAll";
			this.radioButtonPlotAll.Size = new System.Drawing.Size(288, 24);
			this.radioButtonPlotAll.TabIndex = 0;
			this.radioButtonPlotAll.Text = "All";
			this.radioButtonPlotAll.CheckedChanged += new System.EventHandler(this.radioButtonPlot_CheckedChanged);
			// 
			// groupBoxTransfer
			// 
			this.groupBoxTransfer.Controls.Add(this.checkBoxBookmarks);
			this.groupBoxTransfer.Controls.Add(this.checkBoxFileProperties);
			this.groupBoxTransfer.Controls.Add(this.checkBoxHyperlinks);
			this.groupBoxTransfer.Location = new System.Drawing.Point(16, 224);
			this.groupBoxTransfer.Name = "groupBoxTransfer";
			this.groupBoxTransfer.Size = new System.Drawing.Size(344, 144);
			this.groupBoxTransfer.TabIndex = 2;
			this.groupBoxTransfer.TabStop = false;
			this.groupBoxTransfer.Text = "Transfer Hyperlinks and Attributes";
			// 
			// checkBoxBookmarks
			// 
			this.checkBoxBookmarks.Location = new System.Drawing.Point(24, 104);
			this.checkBoxBookmarks.Name = "checkBoxBookmarks";
			this.checkBoxBookmarks.Size = new System.Drawing.Size(304, 24);
			this.checkBoxBookmarks.TabIndex = 2;
			this.checkBoxBookmarks.Text = "Table of Contents as Bookmarks";
			// 
			// checkBoxFileProperties
			// 
			this.checkBoxFileProperties.Location = new System.Drawing.Point(24, 72);
			this.checkBoxFileProperties.Name = "checkBoxFileProperties";
			this.checkBoxFileProperties.Size = new System.Drawing.Size(304, 24);
			this.checkBoxFileProperties.TabIndex = 1;
			this.checkBoxFileProperties.Text = "File Properties";
			// 
			// checkBoxHyperlinks
			// 
			this.checkBoxHyperlinks.Location = new System.Drawing.Point(24, 40);
			this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
			this.checkBoxHyperlinks.Size = new System.Drawing.Size(304, 24);
			this.checkBoxHyperlinks.TabIndex = 0;
			this.checkBoxHyperlinks.Text = "Hyperlinks";
			// 
			// groupBoxPlotQuality
			// 
			this.groupBoxPlotQuality.Controls.Add(this.checkBoxLineMerge);
			this.groupBoxPlotQuality.Controls.Add(this.buttonAdvanced);
			this.groupBoxPlotQuality.Controls.Add(this.comboBoxRasterImageQuality);
			this.groupBoxPlotQuality.Controls.Add(this.radioButtonDraft);
			this.groupBoxPlotQuality.Controls.Add(this.radioButtonPrint);
			this.groupBoxPlotQuality.Controls.Add(this.labelDpi);
			this.groupBoxPlotQuality.Controls.Add(this.labelImage);
			this.groupBoxPlotQuality.Controls.Add(this.labelLine);
			this.groupBoxPlotQuality.Location = new System.Drawing.Point(376, 16);
			this.groupBoxPlotQuality.Name = "groupBoxPlotQuality";
			this.groupBoxPlotQuality.Size = new System.Drawing.Size(328, 192);
			this.groupBoxPlotQuality.TabIndex = 3;
			this.groupBoxPlotQuality.TabStop = false;
			this.groupBoxPlotQuality.Text = "Print Quality";
			// 
			// checkBoxLineMerge
			// 
			this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 144);
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.Size = new System.Drawing.Size(136, 28);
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
			// comboBoxRasterImageQuality
			// 
			this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRasterImageQuality.Items.AddRange(new object[] {
																			"72",
																			"100",
																			"150",
																			"300",
																			"450",
																			"600",
																			"750"});
			this.comboBoxRasterImageQuality.Location = new System.Drawing.Point(80, 84);
			this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
			this.comboBoxRasterImageQuality.Size = new System.Drawing.Size(96, 25);
			this.comboBoxRasterImageQuality.TabIndex = 5;
			// 
			// radioButtonDraft
			// 
			this.radioButtonDraft.Location = new System.Drawing.Point(160, 40);
			this.radioButtonDraft.Name = "radioButtonDraft";
			this.radioButtonDraft.TabIndex = 4;
			this.radioButtonDraft.Text = "Draft";
			// 
			// radioButtonPrint
			// 
			this.radioButtonPrint.Location = new System.Drawing.Point(80, 40);
			this.radioButtonPrint.Name = "radioButtonPrint";
			this.radioButtonPrint.TabIndex = 3;
			this.radioButtonPrint.Text = "Print";
			// 
			// labelDpi
			// 
			this.labelDpi.Location = new System.Drawing.Point(184, 88);
			this.labelDpi.Name = "labeldpi";
			this.labelDpi.Size = new System.Drawing.Size(72, 23);
			this.labelDpi.TabIndex = 2;
			this.labelDpi.Text = "dpi";
			// 
			// labelImage
			// 
			this.labelImage.Location = new System.Drawing.Point(24, 88);
			this.labelImage.Name = "labelImage";
			this.labelImage.Size = new System.Drawing.Size(56, 23);
			this.labelImage.TabIndex = 1;
			this.labelImage.Text = "Image:";
			// 
			// labelLine
			// 
			this.labelLine.Location = new System.Drawing.Point(24, 40);
			this.labelLine.Name = "labelLine";
			this.labelLine.Size = new System.Drawing.Size(52, 23);
			this.labelLine.TabIndex = 0;
			this.labelLine.Text = "Line:";
			this.labelLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.panelGraphic.Click += new System.EventHandler(this.panel_Click);
			// 
			// labelGraphic
			// 
			this.labelGraphic.Font = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelGraphic.Location = new System.Drawing.Point(352, 40);
			this.labelGraphic.Name = "labelGraphic";
			this.labelGraphic.Size = new System.Drawing.Size(360, 24);
			this.labelGraphic.TabIndex = 1;
			this.labelGraphic.Text = "Copyright 2002-2005 Mirilix Software, Inc.";
			// 
			// pictureBoxGraphic
			// 
			this.pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxGraphic.TabIndex = 0;
			this.pictureBoxGraphic.TabStop = false;
			// 
			// WordConversionSettingsTab
			// 
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxTransfer);
			this.Controls.Add(this.groupBoxGeneral);
			this.Controls.Add(this.groupBoxWhatToPlot);
			this.Controls.Add(this.groupBoxPlotQuality);
			this.Font = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "WordConversionSettingsTab";
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxWhatToPlot.ResumeLayout(false);
			this.groupBoxTransfer.ResumeLayout(false);
			this.groupBoxPlotQuality.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// SaveSettings must run before Update, because it is what puts the tab's values into the
		/// shared settings.
		/// </summary>
		public override void OnOk(object sender, EventArgs e)
		{
			SaveSettings();
			m_oPlugin.GlobalConversionSettings.Update();
		}

		/// <summary>
		/// Edits already written to the shared settings, for example by the Advanced button, are
		/// discarded through Restore, not here.
		/// </summary>
		public override void OnCancel(object sender, EventArgs e)
		{
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		/// <summary>
		/// Each control is loaded from its key; the plot-range text is loaded in every case of the
		/// switch below.
		/// </summary>
		public override void LoadSettings()
		{
			PushbuttonPub.log.Log("Tab.WordConversionSettingsTab.LoadSettings()", "Loading...");
			checkBoxHyperlinks.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_HYPERLINKS);

			checkBoxFileProperties.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_FILE_PROPERTIES);

			checkBoxBookmarks.Checked  = m_oPlugin.GlobalConversionSettings.GetBool(TRANSFER_BOOKMARKS);
			checkBoxViewResultsInPDFReader.Checked =  m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);
			// The stored number picks the radio button: 0 is Current, 1 All, 2 Pages and 3
			// Selection, matching SaveSettings. Any other value leaves every radio button and the
			// page text unchanged.
			switch((int)m_oPlugin.GlobalConversionSettings.GetInt(WHAT_TO_PLOT))
			{
				case 0:
					radioButtonPlotCurrent.Checked = true;
					textBoxPlotPages.Text = m_oPlugin.GlobalConversionSettings.GetString(PLOT_PAGES);
					break;
				case 1:
					radioButtonPlotAll.Checked = true;
					textBoxPlotPages.Text = m_oPlugin.GlobalConversionSettings.GetString(PLOT_PAGES);
					break;
				case 2:
					radioButtonPlotPages.Checked = true;
					textBoxPlotPages.Text = m_oPlugin.GlobalConversionSettings.GetString(PLOT_PAGES);
					break;
				// Selection is hidden by the designer, but value 3 can still check it.
				case 3:
					radioButtonPlotSelection.Checked = true;
					textBoxPlotPages.Text = m_oPlugin.GlobalConversionSettings.GetString(PLOT_PAGES);
					break;
			}
			checkBoxUseLastPDFFolder.Checked = m_oPlugin.GlobalConversionSettings.GetBool(USE_LAST_FOLDER);
			// One stored flag drives both buttons: true checks Draft, false checks Print.
			radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
			checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);

			checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");

			// The list is cleared first so loading again does not duplicate entries.
			comboBoxRasterImageQuality.Items.Clear();
			string currently_selected = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
			ArrayList list = (ArrayList)m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
			foreach (String res in list) 
			{
				comboBoxRasterImageQuality.Items.Add(res);
				// Only the list entry is trimmed, so " 300" matches a stored "300", but a stored "
				// 300" matches nothing.
				if (res.Trim() == currently_selected) 
				{
					comboBoxRasterImageQuality.Text = res;
				}
			}
			// With no match and a non-empty list, the last entry is chosen; with an empty list
			// nothing is selected.
			if( comboBoxRasterImageQuality.Text.Length == 0 && comboBoxRasterImageQuality.Items.Count > 0 )
			{
				comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
			}

		}
		public void SaveSettings()
		{
			PushbuttonPub.log.Log("Tab.WordConversionSettingsTab.SaveSettings()", "Saving...");
			m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_HYPERLINKS, checkBoxHyperlinks.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_FILE_PROPERTIES, checkBoxFileProperties.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANSFER_BOOKMARKS, checkBoxBookmarks.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);
			// If no plot radio button is checked, WHAT_TO_PLOT is not written and keeps its
			// earlier value.
			if (radioButtonPlotCurrent.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 0);
			}
			else if (radioButtonPlotAll.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 1);
			}
			else if (radioButtonPlotPages.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 2);
			}
			else if (radioButtonPlotSelection.Checked)
			{
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, 3);
			}
			// The page text is saved whatever range is chosen.
			m_oPlugin.GlobalConversionSettings.SetString(PLOT_PAGES, textBoxPlotPages.Text);
			m_oPlugin.GlobalConversionSettings.SetString(USE_LAST_FOLDER, checkBoxUseLastPDFFolder.Checked);
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked);
			// The entry "[Default]" is stored as "-1"; any other text is stored as shown.
			if( comboBoxRasterImageQuality.Text == "[Default]" )
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
			}
			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
		}

		/// <summary>
		/// The default is returned when the subkey is missing, and also when the value is absent,
		/// through GetValue's default argument.
		/// </summary>
		private string GetRegValue(string key, string oDefault) 
		{
			string val = oDefault;

			RegistryKey reg_key = Registry.CurrentUser.OpenSubKey(KEY_PATH);

			if (reg_key != null)
			{		
				val = (string)reg_key.GetValue(key, oDefault);
				reg_key.Close();
			}
			return val;
		}

		private void SetRegValue(string key, string val) 
		{
			// CreateSubKey opens the subkey, or creates it if it is missing, for writing.
			RegistryKey reg_key = Registry.CurrentUser.CreateSubKey(KEY_PATH);

			if (reg_key != null)
			{		
				reg_key.SetValue(key, val);
				reg_key.Close();
			}
		}

		/// <summary>
		/// Clicking the banner panel starts a process for a fixed web address.
		/// </summary>
		private void panel_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.mirilix.example");
		}

		private void buttonAdvanced_Click(object sender, System.EventArgs e)
		{
			// The current quality controls are written first so the dialog starts from unsaved
			// edits. These writes stay in the shared settings even if the dialog is cancelled.
			m_oPlugin.GlobalConversionSettings.SetString("LineQuality", radioButtonDraft.Checked);
			if( comboBoxRasterImageQuality.Text == "[Default]" )
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
			}
			else
			{
				m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", comboBoxRasterImageQuality.Text);
			}
			m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
			AdvancedSettingsForm form = new AdvancedSettingsForm(m_oPlugin.GlobalConversionSettings);
			if(form.ShowDialog() == DialogResult.OK) 
			{
				// On OK only, the line quality, merge flag and resolution are read back into the
				// controls.
				radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool("LineQuality");
				checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
				try
				{
					string res    = m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
					// "-1" selects the last list entry, the same fallback LoadSettings uses when
					// nothing matches.
					if (res == "-1") 
					{
						comboBoxRasterImageQuality.SelectedIndex = comboBoxRasterImageQuality.Items.Count - 1;
					}
					else
					{
						comboBoxRasterImageQuality.Text = res;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// All, Current and Selection share this handler. CheckedChanged fires on both checking and
		/// unchecking, so this runs for either change.
		/// </summary>
		private void radioButtonPlot_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxPlotPages.Enabled = false;
		}

		/// <summary>
		/// Runs whenever Pages is checked or unchecked, and enables the page range box.
		/// </summary>
		private void radioButtonWhatToPlotPages_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxPlotPages.Enabled = true;
		}
	}
}
