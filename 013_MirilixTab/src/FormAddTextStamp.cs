/*
 * Runs a modal dialog that lets the user pick a .brx stamp file from a template folder, preview it
 * with its metadata, and set blend mode, opacity, rotation, X/Y position and target sheet for a
 * TextStampItem passed in by the caller. On Load the folder is read from the registry or from the
 * item's own path, the file list is filled and the item's saved values are copied into the
 * controls. A FileSystemWatcher is then pointed at that folder so that file-name changes there
 * reload the list and keep the current selection. OK and Get Point copy the controls back into the
 * same item, which callers read through Stamp, PreviewBitmap and HotSpot.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.SDK;
using Microsoft.Win32;
using Mirilix.SDK.GUI;

namespace Mirilix.Tab
{
	public class FormAddTextStamp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxStampPosition;
		private System.Windows.Forms.ComboBox comboBoxLayoutTab;
		private System.Windows.Forms.Label labelLayoutTab;
		private System.Windows.Forms.Button buttonGetPoint;
		private Mirilix.SDK.PushbuttonTextBox textBoxY;
		private Mirilix.SDK.PushbuttonTextBox textBoxX;
		private System.Windows.Forms.Label labelY;
		private System.Windows.Forms.Label labelX;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.GroupBox groupBoxStampSelection;
		private System.Windows.Forms.Button buttonBrowseTemplate;
		private System.Windows.Forms.Label labelBrowseStamp;
		private System.Windows.Forms.ComboBox comboBoxStamps;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.Label labelCreationDate;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogBrowse;
		private System.Windows.Forms.Button buttonEditStamps;
		private System.ComponentModel.IContainer components = null;
		private Mirilix.SDK.APlugin m_plugin;
		private System.Windows.Forms.ToolTip toolTipBrowseStamp;
		/// <summary>
		/// Folder whose .brx files are listed. Every stamp path in this class is built as this
		/// folder + "\" + the combo text.
		/// </summary>
		private String m_TemplateFolder;
		private Label labelRotation;
		private Label labelDegrees;
		private NumericUpDown numericUpDownRotate;
		private Label labelName;
		private Label labelBlendMode;
		private Label labelOpacity;
		private ComboBox comboBoxBlendMode;
		private Label labelOpacityPercent;
		private Label labelScalePercent;
		private NumericUpDown numericUpDownScale;
		private Label labelScale;
		private NumericUpDown numericUpDownOpacity;
		/// <summary>
		/// The caller's item, read when the dialog loads and overwritten in place by
		/// OnStampChanged. Stamp returns this same reference.
		/// </summary>
		private TextStampItem m_stamp;
		/// <summary>
		/// Created in the constructor but given a path and enabled only in Load, because the
		/// template folder is not known before then.
		/// </summary>
		private System.IO.FileSystemWatcher watcher;
		private Label labelInXName;
		private Label labelInYName;
		private StampPreview m_preview;

		public FormAddTextStamp(TextStampItem pItem, Mirilix.SDK.APlugin pPlugin, Mirilix.SDK.Units pUnits)
		{
			m_plugin = pPlugin;
			m_stamp = pItem;
			InitializeComponent();

			// Combo index 0 is the "All …s" entry, so sheet i sits at index i+1. OnStampChanged
			// relies on index 0 meaning all sheets.
			labelLayoutTab.Text = m_plugin.PageDescriptor + " Tab:";
			comboBoxLayoutTab.Items.Add("All " + m_plugin.PageDescriptor + "s");
			for (int i = 0; i < m_plugin.GetActiveDoc().SheetCount; i++)
				comboBoxLayoutTab.Items.Add(m_plugin.GetActiveDoc().GetSheetName(i));

			buttonGetPoint.Enabled = m_plugin.EnableGetPoint;
			buttonGetPoint.Visible = m_plugin.VisibleGetPoint;

			// The Word, Excel and PowerPoint hosts show the "In" labels, so the text boxes shrink
			// from 96 to 72 to leave room for them.
			switch (m_plugin.GlobalConversionSettings.AppName)
			{
				case "Word.plugin":
				case "Excel.plugin":
				case "PowerPoint.plugin":
					labelInXName.Visible = true;
					labelInYName.Visible = true;
					textBoxX.Width = 72;
					textBoxY.Width = 72;
					break;
				default:
					labelInXName.Visible = false;
					labelInYName.Visible = false;
					textBoxX.Width = 96;
					textBoxY.Width = 96;
					break;
			}

			textBoxX.Attachment = pUnits;
			textBoxY.Attachment = pUnits;

			lastFileName = null;

			watcher = new System.IO.FileSystemWatcher();
			// Only file-name changes are watched, so creating, deleting or renaming .brx files is
			// what drives a list reload.
			watcher.NotifyFilter = System.IO.NotifyFilters.FileName;
			// Events are marshalled onto this form's UI thread, so the handlers can update
			// controls directly.
			watcher.SynchronizingObject = this;
			watcher.Changed += new System.IO.FileSystemEventHandler(watcher_Changed);
			watcher.Created += new System.IO.FileSystemEventHandler(watcher_Changed);
			watcher.Deleted += new System.IO.FileSystemEventHandler(watcher_Changed);
			watcher.Renamed += new System.IO.RenamedEventHandler(watcher_Renamed);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The scale controls are hidden, so numericUpDownScale keeps the value set at Load and the
		/// item's Scale passes back unchanged. Rotation is limited to -180..180 and opacity to
		/// 1..100.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxStampPosition = new System.Windows.Forms.GroupBox();
			this.labelInXName = new System.Windows.Forms.Label();
			this.labelInYName = new System.Windows.Forms.Label();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.buttonGetPoint = new System.Windows.Forms.Button();
			this.textBoxY = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxX = new Mirilix.SDK.PushbuttonTextBox();
			this.labelY = new System.Windows.Forms.Label();
			this.labelX = new System.Windows.Forms.Label();
			this.groupBoxStampSelection = new System.Windows.Forms.GroupBox();
			this.m_preview = new Mirilix.SDK.GUI.StampPreview();
			this.labelOpacityPercent = new System.Windows.Forms.Label();
			this.labelScalePercent = new System.Windows.Forms.Label();
			this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
			this.labelScale = new System.Windows.Forms.Label();
			this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
			this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.labelOpacity = new System.Windows.Forms.Label();
			this.labelBlendMode = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.labelDegrees = new System.Windows.Forms.Label();
			this.labelRotation = new System.Windows.Forms.Label();
			this.numericUpDownRotate = new System.Windows.Forms.NumericUpDown();
			this.labelSize = new System.Windows.Forms.Label();
			this.labelCreationDate = new System.Windows.Forms.Label();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.comboBoxStamps = new System.Windows.Forms.ComboBox();
			this.buttonBrowseTemplate = new System.Windows.Forms.Button();
			this.labelBrowseStamp = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.folderBrowserDialogBrowse = new System.Windows.Forms.FolderBrowserDialog();
			this.buttonEditStamps = new System.Windows.Forms.Button();
			this.toolTipBrowseStamp = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxStampPosition.SuspendLayout();
			this.groupBoxStampSelection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxStampPosition
			// 
			this.groupBoxStampPosition.Controls.Add(this.labelInXName);
			this.groupBoxStampPosition.Controls.Add(this.labelInYName);
			this.groupBoxStampPosition.Controls.Add(this.comboBoxLayoutTab);
			this.groupBoxStampPosition.Controls.Add(this.labelLayoutTab);
			this.groupBoxStampPosition.Controls.Add(this.buttonGetPoint);
			this.groupBoxStampPosition.Controls.Add(this.textBoxY);
			this.groupBoxStampPosition.Controls.Add(this.textBoxX);
			this.groupBoxStampPosition.Controls.Add(this.labelY);
			this.groupBoxStampPosition.Controls.Add(this.labelX);
			this.groupBoxStampPosition.Location = new System.Drawing.Point(16, 368);
			this.groupBoxStampPosition.Name = "groupBoxStampPosition";
			this.groupBoxStampPosition.Size = new System.Drawing.Size(552, 136);
			this.groupBoxStampPosition.TabIndex = 1;
			this.groupBoxStampPosition.TabStop = false;
			this.groupBoxStampPosition.Text = "Stamp Position";
			// 
			// labelInXName
			// 
			this.labelInXName.Location = new System.Drawing.Point(200, 40);
			this.labelInXName.Name = "labelInchX";
			this.labelInXName.Size = new System.Drawing.Size(24, 25);
			this.labelInXName.TabIndex = 7;
			this.labelInXName.Text = "In";
			this.labelInXName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInXName.Visible = false;
			// 
			// labelInYName
			// 
			this.labelInYName.Location = new System.Drawing.Point(360, 40);
			this.labelInYName.Name = "labelInchY";
			this.labelInYName.Size = new System.Drawing.Size(24, 25);
			this.labelInYName.TabIndex = 6;
			this.labelInYName.Text = "In";
			this.labelInYName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInYName.Visible = false;
			// 
			// comboBoxLayoutTab
			// 
			this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLayoutTab.Location = new System.Drawing.Point(120, 88);
			this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
			this.comboBoxLayoutTab.Size = new System.Drawing.Size(256, 25);
			this.comboBoxLayoutTab.TabIndex = 3;
			// 
			// labelLayoutTab
			// 
			this.labelLayoutTab.Location = new System.Drawing.Point(16, 89);
			this.labelLayoutTab.Name = "labelLayoutTab";
			this.labelLayoutTab.Size = new System.Drawing.Size(96, 25);
			this.labelLayoutTab.TabIndex = 5;
			this.labelLayoutTab.Text = "Layout Tab:";
			this.labelLayoutTab.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonGetPoint
			// 
			this.buttonGetPoint.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonGetPoint.Location = new System.Drawing.Point(400, 40);
			this.buttonGetPoint.Name = "buttonGetPoint";
			this.buttonGetPoint.Size = new System.Drawing.Size(104, 28);
			this.buttonGetPoint.TabIndex = 2;
			this.buttonGetPoint.Text = "Get Point >";
			this.buttonGetPoint.Click += new System.EventHandler(this.buttonGetPoint_Click);
			// 
			// textBoxY
			// 
			this.textBoxY.Attachment = null;
			this.textBoxY.Buffer = null;
			this.textBoxY.Data = null;
			this.textBoxY.Location = new System.Drawing.Point(280, 40);
			this.textBoxY.Name = "textBoxY";
			this.textBoxY.Precision = ((short)(0));
			this.textBoxY.Size = new System.Drawing.Size(72, 25);
			this.textBoxY.TabIndex = 1;
			this.textBoxY.Text = "";
			this.textBoxY.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxY_KeyPress);
			// 
			// textBoxX
			// 
			this.textBoxX.Attachment = null;
			this.textBoxX.Buffer = null;
			this.textBoxX.Data = null;
			this.textBoxX.Location = new System.Drawing.Point(120, 40);
			this.textBoxX.Name = "textBoxX";
			this.textBoxX.Precision = ((short)(0));
			this.textBoxX.Size = new System.Drawing.Size(72, 25);
			this.textBoxX.TabIndex = 0;
			this.textBoxX.Text = "";
			this.textBoxX.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxY_KeyPress);
			// 
			// labelY
			// 
			this.labelY.Location = new System.Drawing.Point(248, 41);
			this.labelY.Name = "labelY";
			this.labelY.Size = new System.Drawing.Size(24, 25);
			this.labelY.TabIndex = 1;
			this.labelY.Text = "Y:";
			this.labelY.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX
			// 
			this.labelX.Location = new System.Drawing.Point(88, 41);
			this.labelX.Name = "labelX";
			this.labelX.Size = new System.Drawing.Size(24, 25);
			this.labelX.TabIndex = 0;
			this.labelX.Text = "X:";
			this.labelX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxStampSelection
			// 
			this.groupBoxStampSelection.Controls.Add(m_preview);
			this.groupBoxStampSelection.Controls.Add(this.labelOpacityPercent);
			this.groupBoxStampSelection.Controls.Add(this.labelScalePercent);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownScale);
			this.groupBoxStampSelection.Controls.Add(this.labelScale);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownOpacity);
			this.groupBoxStampSelection.Controls.Add(this.comboBoxBlendMode);
			this.groupBoxStampSelection.Controls.Add(this.labelOpacity);
			this.groupBoxStampSelection.Controls.Add(this.labelBlendMode);
			this.groupBoxStampSelection.Controls.Add(this.labelName);
			this.groupBoxStampSelection.Controls.Add(this.labelDegrees);
			this.groupBoxStampSelection.Controls.Add(this.labelRotation);
			this.groupBoxStampSelection.Controls.Add(this.numericUpDownRotate);
			this.groupBoxStampSelection.Controls.Add(this.labelSize);
			this.groupBoxStampSelection.Controls.Add(this.labelCreationDate);
			this.groupBoxStampSelection.Controls.Add(this.labelAuthor);
			this.groupBoxStampSelection.Controls.Add(this.comboBoxStamps);
			this.groupBoxStampSelection.Controls.Add(this.buttonBrowseTemplate);
			this.groupBoxStampSelection.Controls.Add(this.labelBrowseStamp);
			this.groupBoxStampSelection.Location = new System.Drawing.Point(16, 16);
			this.groupBoxStampSelection.Name = "groupBoxStampSelection";
			this.groupBoxStampSelection.Size = new System.Drawing.Size(552, 344);
			this.groupBoxStampSelection.TabIndex = 0;
			this.groupBoxStampSelection.TabStop = false;
			this.groupBoxStampSelection.Text = "Stamp Selection";
			// 
			// m_preview
			// 
			this.m_preview.Location = new System.Drawing.Point(272, 72);
			this.m_preview.Name = "stampPreview";
			this.m_preview.Rotation = ((float)(0));
			this.m_preview.ScaleFactor = ((int)(100));
			this.m_preview.Size = new System.Drawing.Size(264, 168);
			this.m_preview.TabIndex = 24;
			// 
			// labelOpacityPercent
			// 
			this.labelOpacityPercent.Location = new System.Drawing.Point(232, 296);
			this.labelOpacityPercent.Name = "labelOpacityPercent";
			this.labelOpacityPercent.Size = new System.Drawing.Size(32, 25);
			this.labelOpacityPercent.TabIndex = 23;
			this.labelOpacityPercent.Text = "%";
			this.labelOpacityPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelScalePercent
			// 
			this.labelScalePercent.Location = new System.Drawing.Point(464, 296);
			this.labelScalePercent.Name = "labelScalePercent";
			this.labelScalePercent.Size = new System.Drawing.Size(64, 25);
			this.labelScalePercent.TabIndex = 22;
			this.labelScalePercent.Text = "%";
			this.labelScalePercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelScalePercent.Visible = false;
			// 
			// numericUpDownScale
			// 
			this.numericUpDownScale.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownScale.Location = new System.Drawing.Point(344, 296);
			this.numericUpDownScale.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownScale.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownScale.Name = "numericUpDownScale";
			this.numericUpDownScale.Size = new System.Drawing.Size(112, 25);
			this.numericUpDownScale.TabIndex = 6;
			this.numericUpDownScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDownScale.Visible = false;
			// 
			// labelScale
			// 
			this.labelScale.Location = new System.Drawing.Point(280, 296);
			this.labelScale.Name = "labelScale";
			this.labelScale.Size = new System.Drawing.Size(56, 25);
			this.labelScale.TabIndex = 20;
			this.labelScale.Text = "Scale:";
			this.labelScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelScale.Visible = false;
			// 
			// numericUpDownOpacity
			// 
			this.numericUpDownOpacity.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownOpacity.Location = new System.Drawing.Point(112, 296);
			this.numericUpDownOpacity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownOpacity.Name = "numericUpDownOpacity";
			this.numericUpDownOpacity.Size = new System.Drawing.Size(112, 25);
			this.numericUpDownOpacity.TabIndex = 5;
			this.numericUpDownOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.OnTransparencyChanged);
			// 
			// comboBoxBlendMode
			// 
			this.comboBoxBlendMode.Items.AddRange(new object[] {
            "Normal (none)",
            "Multiply",
            "Screen",
            "Overlay",
            "Darken (default)",
            "Lighten",
            "ColorDodge",
            "ColorBurn",
            "HardLight",
            "SoftLight",
            "Difference",
            "Exclusion"});
			this.comboBoxBlendMode.Location = new System.Drawing.Point(112, 256);
			this.comboBoxBlendMode.Name = "comboBoxBlendMode";
			this.comboBoxBlendMode.Size = new System.Drawing.Size(144, 25);
			this.comboBoxBlendMode.TabIndex = 3;
			// 
			// labelOpacity
			// 
			this.labelOpacity.Location = new System.Drawing.Point(40, 296);
			this.labelOpacity.Name = "labelOpacity";
			this.labelOpacity.Size = new System.Drawing.Size(64, 25);
			this.labelOpacity.TabIndex = 17;
			this.labelOpacity.Text = "Opacity:";
			this.labelOpacity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelBlendMode
			// 
			this.labelBlendMode.Location = new System.Drawing.Point(8, 256);
			this.labelBlendMode.Name = "labelBlendMode";
			this.labelBlendMode.Size = new System.Drawing.Size(96, 25);
			this.labelBlendMode.TabIndex = 16;
			this.labelBlendMode.Text = "Blend Mode:";
			this.labelBlendMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(16, 120);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(240, 25);
			this.labelName.TabIndex = 15;
			this.labelName.Text = "Name:";
			// 
			// labelDegrees
			// 
			this.labelDegrees.Location = new System.Drawing.Point(464, 256);
			this.labelDegrees.Name = "labelDegrees";
			this.labelDegrees.Size = new System.Drawing.Size(72, 25);
			this.labelDegrees.TabIndex = 13;
			this.labelDegrees.Text = "Degrees";
			this.labelDegrees.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelRotation
			// 
			this.labelRotation.Location = new System.Drawing.Point(264, 256);
			this.labelRotation.Name = "labelRotation";
			this.labelRotation.Size = new System.Drawing.Size(72, 25);
			this.labelRotation.TabIndex = 12;
			this.labelRotation.Text = "Rotation:";
			this.labelRotation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDownRotate
			// 
			this.numericUpDownRotate.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.numericUpDownRotate.Location = new System.Drawing.Point(344, 256);
			this.numericUpDownRotate.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.numericUpDownRotate.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.numericUpDownRotate.Name = "numericUpDownRotate";
			this.numericUpDownRotate.Size = new System.Drawing.Size(112, 25);
			this.numericUpDownRotate.TabIndex = 4;
			this.numericUpDownRotate.ValueChanged += new System.EventHandler(this.OnRotateChanged);
			// 
			// labelSize
			// 
			this.labelSize.Location = new System.Drawing.Point(16, 184);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(240, 25);
			this.labelSize.TabIndex = 8;
			this.labelSize.Text = "Size:";
			this.labelSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCreationDate
			// 
			this.labelCreationDate.Location = new System.Drawing.Point(16, 216);
			this.labelCreationDate.Name = "labelCreationDate";
			this.labelCreationDate.Size = new System.Drawing.Size(240, 25);
			this.labelCreationDate.TabIndex = 7;
			this.labelCreationDate.Text = "Date:";
			this.labelCreationDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelAuthor
			// 
			this.labelAuthor.Location = new System.Drawing.Point(16, 152);
			this.labelAuthor.Name = "labelAuthor";
			this.labelAuthor.Size = new System.Drawing.Size(240, 25);
			this.labelAuthor.TabIndex = 6;
			this.labelAuthor.Text = "Author:";
			this.labelAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxStamps
			// 
			this.comboBoxStamps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStamps.Location = new System.Drawing.Point(16, 72);
			this.comboBoxStamps.Name = "comboBoxStamps";
			this.comboBoxStamps.Size = new System.Drawing.Size(240, 25);
			this.comboBoxStamps.TabIndex = 2;
			this.comboBoxStamps.SelectedIndexChanged += new System.EventHandler(this.OnSelectedStampChanged);
			// 
			// buttonBrowseTemplate
			// 
			this.buttonBrowseTemplate.Location = new System.Drawing.Point(456, 32);
			this.buttonBrowseTemplate.Name = "buttonBrowseTemplate";
			this.buttonBrowseTemplate.Size = new System.Drawing.Size(82, 28);
			this.buttonBrowseTemplate.TabIndex = 1;
			this.buttonBrowseTemplate.Text = "Browse...";
			this.buttonBrowseTemplate.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// labelBrowseStamp
			// 
			this.labelBrowseStamp.Location = new System.Drawing.Point(16, 32);
			this.labelBrowseStamp.Name = "labelBrowseStamp";
			this.labelBrowseStamp.Size = new System.Drawing.Size(432, 25);
			this.labelBrowseStamp.TabIndex = 0;
			this.labelBrowseStamp.Text = "C:\\My Documents\\...";
			this.labelBrowseStamp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(296, 520);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(82, 28);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(392, 520);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(488, 520);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(82, 28);
			this.buttonHelp.TabIndex = 5;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonEditStamps
			// 
			this.buttonEditStamps.Location = new System.Drawing.Point(16, 520);
			this.buttonEditStamps.Name = "buttonEditStamps";
			this.buttonEditStamps.Size = new System.Drawing.Size(112, 28);
			this.buttonEditStamps.TabIndex = 2;
			this.buttonEditStamps.Text = "Edit Stamp";
			this.buttonEditStamps.Click += new System.EventHandler(this.buttonEditStamps_Click);
			// 
			// FormAddTextStamp
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(586, 562);
			this.Controls.Add(this.buttonEditStamps);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBoxStampSelection);
			this.Controls.Add(this.groupBoxStampPosition);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddTextStamp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Text Stamp";
			this.SizeChanged += new System.EventHandler(this.FormAddTextStamp_SizeChanged);
			this.Load += new System.EventHandler(this.FormAddTextStamp_Load);
			this.groupBoxStampPosition.ResumeLayout(false);
			this.groupBoxStampSelection.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Gets the current stamp settings.
		/// </summary>
		public TextStampItem Stamp
		{
			get { return m_stamp; }
		}

		/// <summary>
		/// Contains the current preview image.
		/// </summary>
		public System.Drawing.Bitmap PreviewBitmap
		{
			get 
			{ 
				// Returns a new bitmap resized by m_stamp.Scale percent. For example, a 200x100
				// preview at Scale 150 gives 300x150. Sizes are truncated, and a scale that
				// truncates a side to 0 makes the Bitmap constructor throw.
				System.Drawing.Bitmap orig = m_preview.PreviewBitmap;
				double dScale = m_stamp.Scale/100.0;
				int newWidth = (int)(orig.Width*dScale);
				int newHeight = (int)(orig.Height*dScale);
				Bitmap dst = new Bitmap(newWidth, newHeight);
				Graphics g = Graphics.FromImage(dst);
				g.DrawImage(orig, new Rectangle(0,0, newWidth, newHeight),
					new Rectangle(0,0,orig.Width,orig.Height), GraphicsUnit.Pixel);					
				g.Dispose();
				return dst;
			
			}
		}
		
		/// <summary>
		/// Gets the hotspot for the current preview image, with
		/// its Y coordinate scaled by the stamp scale.
		/// </summary>
		public Point HotSpot
		{
			get
			{ 				
				// X is always 0. Only Y is scaled: a preview hotspot Y of 40 at Scale 50 gives 20.
				double scale = m_stamp.Scale / 100.0;
				int adjY =  (int)(m_preview.HotSpot.Y*scale);
				Point origin = new Point(0, adjY); 
				return origin; 
			}
		}
		
		/// <summary>
		/// Loads the current set of stamps.
		/// </summary>
		void OnSelectedStampChanged()
		{
			// Loads the item's values into the controls when the form opens. Any exception skips
			// the remaining steps and leaves those controls at their designer defaults.
			try
			{
				RegistryKey rConfig = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\TextStampEx");
				
				if(rConfig != null)
				{
					m_TemplateFolder = (string)rConfig.GetValue("TemplateFolder", "");
					// An empty registry value falls back to the shared Samples\Stamps folder under
					// common application data, which is created if it is missing.
					if(m_TemplateFolder == "")
					{
						m_TemplateFolder =  Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData).ToString() + "\\Mirilix Software\\Pushbutton PDF\\Samples\\Stamps";
					}
					if (!System.IO.Directory.Exists(m_TemplateFolder)) 
					{
						System.IO.Directory.CreateDirectory(m_TemplateFolder);
					}
				}

				// A stamp that already has a path reopens in its own folder, taking precedence
				// over the registry folder.
				if(m_stamp.Path != "")
					m_TemplateFolder = System.IO.Path.GetDirectoryName(m_stamp.Path);

				LoadStampsFromRegistry();
				DoPreview();

				if(m_stamp.Name != "")
				{
					// Selecting the item fires SelectedIndexChanged, which loads the file and
					// copies its own blend, opacity and rotation into the controls. The lines
					// below then overwrite those with the item's saved values, so this order
					// matters.
					comboBoxStamps.SelectedItem = m_stamp.Name + ".brx";
				}

				textBoxX.Text = m_stamp.X.ToString() + m_plugin.DefaultUnit();
				textBoxY.Text = m_stamp.Y.ToString() + m_plugin.DefaultUnit();
				
				// The text is built with the plugin's default unit and then reformatted by the
				// plugin, the same way leaving the box reformats it.
				OnTextFormat(textBoxX, null);
				OnTextFormat(textBoxY, null);

				// OnStampChanged stores "All", which never equals the "All …s" item, so that case
				// falls through to index 0.
				if(comboBoxLayoutTab.Items.Contains(m_stamp.Layout))
					comboBoxLayoutTab.SelectedItem = m_stamp.Layout;
				else
					comboBoxLayoutTab.SelectedIndex = 0;

				comboBoxBlendMode.SelectedIndex = m_stamp.BlendMode;
				numericUpDownOpacity.Value = m_stamp.Opacity;
				numericUpDownScale.Value = m_stamp.Scale;

				// Stored rotation is 0..359 and the control spans -180..180. For example, 270
				// becomes -90.
				int iRot = m_stamp.Rotation;
				if(iRot>180)iRot-=360;
				numericUpDownRotate.Value = iRot;

			}
			catch(Exception) {}
		}
		
		void LoadStampsFromRegistry()
		{
			comboBoxStamps.Items.Clear();
			
			// Reads the folder itself, not the registry. Only bare file names go into the list, so
			// full paths must be rebuilt from m_TemplateFolder.
			string[] files = System.IO.Directory.GetFiles(m_TemplateFolder, "*.brx");

			foreach (string s in files)
				comboBoxStamps.Items.Add(System.IO.Path.GetFileName(s));
			comboBoxStamps.Text = "";

		}

		void DoPreview()
		{
			// Paths of 50 characters or more are shortened to the first 12 characters, then "...",
			// then the last 38. A 70-character path therefore shows as 53 characters, and the
			// tooltip carries the full path.
			int maxLength = 50;
			int shortenLength = 12;
			if (m_TemplateFolder.Length < maxLength)
			{
				labelBrowseStamp.Text = m_TemplateFolder;
				
			}
			else
			{
				StringBuilder transform = new StringBuilder();
				transform.Append(m_TemplateFolder.Substring(0, shortenLength));
				transform.Append("...");
				transform.Append(m_TemplateFolder.Substring((m_TemplateFolder.Length - (maxLength - shortenLength)), maxLength - shortenLength));
				
				labelBrowseStamp.Text = transform.ToString();
			}
			toolTipBrowseStamp.RemoveAll();
			toolTipBrowseStamp.SetToolTip(this.labelBrowseStamp, m_TemplateFolder); 
		}

		void OnStampChanged()
		{
			try
			{
				string sPath;
				// With nothing selected, the path ends in a backslash and Name becomes "".
				sPath = m_TemplateFolder + @"\" + comboBoxStamps.Text;

				m_stamp.Name = System.IO.Path.GetFileNameWithoutExtension(sPath);
				m_stamp.Path = sPath;
				// Name and Path are set before this point, so they survive if a null Data makes
				// the cast throw and the catch skips the remaining assignments.
				m_stamp.X = (double)textBoxX.Data;
				m_stamp.Y = (double)textBoxY.Data;
				m_stamp.Scale = Decimal.ToInt32(numericUpDownScale.Value);
				m_stamp.BlendMode = comboBoxBlendMode.SelectedIndex;
				m_stamp.Opacity = Decimal.ToInt32(numericUpDownOpacity.Value);

				if (comboBoxLayoutTab.SelectedIndex==0)
					m_stamp.Layout = "All";
				else
					m_stamp.Layout = comboBoxLayoutTab.Text;

				m_stamp.Rotation = Decimal.ToInt32(numericUpDownRotate.Value);
				// Converts back to 0..359. For example, -90 is stored as 270.
				if(m_stamp.Rotation<0)
					m_stamp.Rotation+=360;

			}
			catch(Exception) { }
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			try
			{
				folderBrowserDialogBrowse.SelectedPath = m_TemplateFolder;
				DialogResult dr = folderBrowserDialogBrowse.ShowDialog(this.ParentForm);
				if (dr == DialogResult.OK)
				{
					
					// The chosen folder is watched and saved to the registry for the next session
					// before the list is reloaded.
					m_TemplateFolder = folderBrowserDialogBrowse.SelectedPath;
					watcher.Path = m_TemplateFolder;

					try
					{
						RegistryKey rConfig = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\TextStampEx");
				
						if(rConfig != null)
						{
							rConfig.SetValue("TemplateFolder", m_TemplateFolder);
							rConfig.Close();
						}
					}
					catch(Exception) { }

					LoadStampsFromRegistry();
					DoPreview();
				}
			}
			catch(Exception) {}
		}

		private void OnSelectedStampChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (comboBoxStamps.Text == "") return;

				// The overload rebuilds the path from the folder and combo text itself.
				OnSelectedStampChanged(m_TemplateFolder + @"\" + comboBoxStamps.Text);
			}
			catch(Exception) {}
		}

		private void OnSelectedStampChanged(string path)
		{
			// If the file loads, its preview, name, author, size and date are shown and its blend,
			// opacity and rotation are copied into the controls. If it fails, the selection and
			// preview are cleared.
			PubDocStamp stamp = new PubDocStamp(m_TemplateFolder + @"\" + comboBoxStamps.Text);
			if(stamp.Loaded)
			{
				m_preview.PubDocStamp = stamp;
				labelName.Text = "Name: " + stamp.Name;
				labelAuthor.Text = "Author: " + stamp.Author;
				comboBoxBlendMode.SelectedIndex = stamp.BlendMode;
				// When this changes the value, OnTransparencyChanged fires and reloads the file
				// with the control values.
				numericUpDownOpacity.Value = stamp.Opacity;

				numericUpDownRotate.Value = (decimal)(double)stamp.Rotation;
				m_preview.Rotation = (float)stamp.Rotation;

				// Width and height are taken as points at 72 per inch. For example, 612x792 shows
				// as "8.50 in x 11.00 in".
				double width = stamp.Width / 72.0;
				double height = stamp.Height / 72.0;
				labelSize.Text = "Size: " + width.ToString("0.00") + " in  x " + height.ToString("0.00") + " in"; 

				DateTime dtm = System.IO.File.GetCreationTime(m_TemplateFolder + @"\" + comboBoxStamps.Text);
				labelCreationDate.Text = "Date: " + dtm.ToShortDateString() + "  " + dtm.ToShortTimeString(); 

				stamp.Close();
			}
			else
			{
				comboBoxStamps.Text = "";
				m_preview.ResetAnnotation();
				m_preview.RefreshPreview();
				
			}

		}

		private void OnSelectedStampChanged(string path, int opacity, int rotation, int blendMode)
		{

			// Same load as above, but the given opacity, blend mode and rotation are applied to
			// the stamp before it is previewed.
			PubDocStamp stamp = new PubDocStamp(m_TemplateFolder + @"\" + comboBoxStamps.Text);
			if(stamp.Loaded)
			{
				stamp.Opacity = opacity;
				stamp.BlendMode = blendMode;
				stamp.Rotation = rotation;
				m_preview.PubDocStamp = stamp;
				
				m_preview.Rotation = (float)rotation;
				m_preview.RefreshPreview();


				labelName.Text = "Name: " + stamp.Name;
				labelAuthor.Text = "Author: " + stamp.Author;
				numericUpDownRotate.Value = (decimal)(double)stamp.Rotation;

				double width = stamp.Width / 72.0;
				double height = stamp.Height / 72.0;
				labelSize.Text = "Size: " + width.ToString("0.00") + " in  x " + height.ToString("0.00") + " in"; 

				DateTime dtm = System.IO.File.GetCreationTime(m_TemplateFolder + @"\" + comboBoxStamps.Text);
				labelCreationDate.Text = "Date: " + dtm.ToShortDateString() + "  " + dtm.ToShortTimeString(); 

				stamp.Close();
			}
			else
			{
				comboBoxStamps.Text = "";
				m_preview.ResetAnnotation();
				m_preview.RefreshPreview();
				
			}

		}

		/// <summary>
		/// Handles the OK button click event.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Copies the controls into the item first, so that the Path checked below matches the
			// current selection.
			OnStampChanged();
			
			if (comboBoxStamps.Text == "")
			{
				PushbuttonPub.MsgBox(this.Handle, "TEXT_STAMP_EX_NO_STAMP_SELECTED"); 
				// Clearing DialogResult cancels the close that the button's OK result would
				// otherwise cause.
				DialogResult = DialogResult.None;
			}
			else
			{
				if(!System.IO.File.Exists(m_stamp.Path))
				{
					PushbuttonPub.MsgBox(this.Handle, "TEXT_STAMP_EX_STAMP_NOT_FOUND"); 
					DialogResult = DialogResult.None;

				}
			}

		}

		private void buttonGetPoint_Click(object sender, System.EventArgs e)
		{
			// This button carries DialogResult.Retry, so the dialog closes. Saving first lets the
			// caller keep the settings while a point is picked.
			OnStampChanged();
		}

		public void OnTextFormat(object sender, System.EventArgs e)
		{
			if (m_plugin != null)
				m_plugin.OnTextFormat(sender);		
		}

		private void textBoxY_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{

			// Enter reformats the value just as leaving the box does. Both X and Y use this
			// handler.
			if(e.KeyChar == '\r') 
				m_plugin.OnTextFormat(sender);
		}

		private void OnRotateChanged(object sender, System.EventArgs e)
		{
			m_preview.Rotation = Decimal.ToInt32(numericUpDownRotate.Value);
		}

		private void buttonEditStamps_Click(object sender, System.EventArgs e)
		{
			try
			{
				PushbuttonPub.log.Begin("Mirilix.Tab.FormAddTextStamp.buttonEditStamps_Click");

				// The registry key comes from the first installed plugin, checked in order:
				// AutoCAD16, AutoCAD15, SolidWorks, Word. With none installed, nothing is
				// launched.
				string sReg = "";
				PushbuttonPub p = new PushbuttonPub();
				if(p.IsPluginInstalled("AutoCAD16"))
				{
					sReg = "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
					PushbuttonPub.log.Log("Using AutoCAD16");
				}
				else if (p.IsPluginInstalled("AutoCAD15"))
				{
					sReg = "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
					PushbuttonPub.log.Log("Using AutoCAD15");
				}
				else if (p.IsPluginInstalled("SolidWorks"))
				{
					sReg = "Software\\Mirilix Software\\Pushbutton PDF\\SolidWorks";
					PushbuttonPub.log.Log("Using SolidWorks");
				}
				else if (p.IsPluginInstalled("Word"))
				{
					sReg = "Software\\Mirilix Software\\Pushbutton PDF\\Office";
					PushbuttonPub.log.Log("Using Office");
				}

				if(sReg != "")
				{
					// Reads the editor path from the machine-wide key. Any exception is logged by
					// the catch, and End in the finally block pairs with Begin.
					RegistryKey rConfig = Registry.LocalMachine.OpenSubKey(sReg); 
					
					string sEditorFile = (string)rConfig.GetValue("StampEditor"); 
					
					PushbuttonPub.log.Log("StampEditor Path: " + sEditorFile);

					System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo(); 
					si.FileName = sEditorFile;

					// The selected file is passed in quotes only when an item is selected.
					// Otherwise the editor starts with no file.
					if(comboBoxStamps.SelectedIndex >=0)
					{
						si.Arguments = "\"" + m_TemplateFolder + @"\" + comboBoxStamps.Text + "\"";
						PushbuttonPub.log.Log("Passing File: " + comboBoxStamps.Text);
					}
					PushbuttonPub.log.Log("Starting Stamp Editor...");
					System.Diagnostics.Process.Start(si); 
				}
				else
				{
					PushbuttonPub.log.Log("RegKeyNull");
				}
			}
			catch(System.Exception ex)
			{
				PushbuttonPub.log.Err(null, null, ex);
			}
			finally
			{
				PushbuttonPub.log.End();
			}

		}

		private void OnTransparencyChanged(object sender, System.EventArgs e)
		{
			OnSelectedStampChanged(m_TemplateFolder + @"\" + comboBoxStamps.Text, Decimal.ToInt32(numericUpDownOpacity.Value), Decimal.ToInt32(numericUpDownRotate.Value), comboBoxBlendMode.SelectedIndex);		
		}

		private void watcher_Changed(object source, System.IO.FileSystemEventArgs e)
		{
			try
			{
				// Ignores events from other folders. It then waits about 2 seconds (20 × 100 ms)
				// while still pumping messages before reloading the list.
				if (System.IO.Path.GetDirectoryName(e.FullPath) == m_TemplateFolder)
				{
					
					for(int i=0;i<20;i++)
					{
						System.Threading.Thread.Sleep(100);
						Application.DoEvents();
					}
					
					if(comboBoxStamps.Text != "") lastFileName = comboBoxStamps.Text;

					LoadStampsFromRegistry();
					DoPreview();

					// Restores the previous selection only if that file is still listed. Setting
					// Text on the drop-down list selects the matching item, which reloads its
					// preview.
					if(lastFileName != null && lastFileName != "" && comboBoxStamps.Items.Contains(lastFileName))
					{
						comboBoxStamps.Text = lastFileName;
						lastFileName = null;
					}
				}
			}
			catch(Exception) {}
		}

		private void watcher_Renamed(object source, System.IO.RenamedEventArgs e)
		{
			try
			{
				if (System.IO.Path.GetDirectoryName(e.FullPath) == m_TemplateFolder)
				{
					// If the renamed file was the one selected, the new name is selected after the
					// reload.
					bool bSelected = comboBoxStamps.Text == e.OldName;
					LoadStampsFromRegistry();
					DoPreview();
					if(bSelected)
						comboBoxStamps.Text = e.Name;
				}
			}
			catch(Exception) {}
		}

		private void FormAddTextStamp_SizeChanged(object sender, System.EventArgs e)
		{
		}

		private void FormAddTextStamp_Load(object sender, System.EventArgs e)
		{
			try
			{
				// The template folder must be resolved before the watcher can be given its path.
				// If anything here throws, the watcher stays disabled.
				OnSelectedStampChanged();
				watcher.Path = m_TemplateFolder;
				watcher.EnableRaisingEvents = true;
			}
			catch(Exception) {}
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, 45);
		}

		/// <summary>
		/// Selection remembered across watcher reloads. It is cleared once restored and otherwise
		/// kept until a later reload finds the file again.
		/// </summary>
		string lastFileName = null;
	}
}
