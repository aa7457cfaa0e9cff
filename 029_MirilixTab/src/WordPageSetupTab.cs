/*
 * A settings tab that edits a document's page setup: margins, gutter, drawing color, paper size
 * and orientation, and scaling. LoadSettings takes the active document's page-setup object into
 * m_ps, fills the page-setup list, and copies the stored values into the controls. Choosing
 * another page setup re-initializes the document's setup and reloads the controls. OnOk writes the
 * controls back through oButtonGraphics_Click and then applies the chosen setup to the document.
 * OnCancel calls Restore on m_ps. Paper sizes are stored in points at 72 per inch, and the text
 * boxes show inches.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Mirilix;

namespace Mirilix.Tab
{
	/// <summary>
	/// Tab page whose values live in an APageSetup key/value store; it must be loaded through
	/// LoadSettings before any handler that reads m_ps runs.
	/// </summary>
	public class WordPageSetupTab : ATabin
	{
		private Label      labelPageSetup;
		private ComboBox   comboBoxPageSetup;
		
		private GroupBox   groupBoxPaperMargins;
		private Label      labelTop;
		private Label      labelBottom;
		private Label      labelLeft;
		private Label      labelRight;
		private Label      labelGutter;
		private CheckBox   checkBoxUseStandardMargins;
		private Label      labelGutterPosition;
		private ComboBox   comboBoxGutter;
		private GroupBox   groupBoxDrawingColor;
		private RadioButton radioButtonAutomatic;
		private RadioButton radioButtonColorGrayScale;
		private RadioButton radioButtonBlackAndWhite;
		
		private GroupBox   groupBoxPaperSize;
		private Label      labelHeight;
		private Label      labelWidth;
		private ComboBox   comboBoxPaperSize;
		private RadioButton radioButtonPortrait;
		private RadioButton radioButtonLandscape;
		private Label      labelHeightInches;
		private Label      labelWidthInches;
		private TextBox    textBoxWidth;
		private TextBox    textBoxHeight;

		/// <summary>
		/// Page-setup store read and written through Get/Set calls with string keys; assigned in
		/// LoadSettings and null until then.
		/// </summary>
		private APageSetup	m_ps;
		/// <summary>
		/// Media entries from the store's "Medias" key; only entries whose Display flag is set
		/// appear in the paper-size list.
		/// </summary>
		private ArrayList	m_mediaList;
		private GroupBox    groupBoxMiscSettings;
		private RadioButton radioButtonScaleToFit;
		private RadioButton radioButtonAdjustContent;
		private UnitHandlingUpDown unitHandlingUpDownTop;

		
		private UnitHandlingUpDown unitHandlingUpDownBottom;
		private UnitHandlingUpDown unitHandlingUpDownLeft;
		private UnitHandlingUpDown unitHandlingUpDownRight;
		private UnitHandlingUpDown unitHandlingUpDownGutter;
		private Panel      panelGraphic;
		private Label      labelGraphic;
		private PictureBox pictureBoxGraphic;
		private Button     buttonManage;
		/// <summary>
		/// While true, a page-setup selection change made by code neither re-initializes the
		/// document nor reloads the controls.
		/// </summary>
		private bool m_bIgnorePageSetupSelChange = false;
		/// <summary>
		/// Whether global page setups can be written; it enables the Manage button and decides
		/// whether a global selection leaves the controls editable.
		/// </summary>
		private bool m_bIsWritable = true;

		private System.ComponentModel.Container components = null;
		
		public WordPageSetupTab()
		{
			InitializeComponent();
			Caption		 = "Page Setup";
			HelpContextID = 23;
			
			m_bIgnorePageSetupSelChange = false;
			m_bIsWritable = true;
		}
		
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
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WordPageSetupTab));
			comboBoxPageSetup = new System.Windows.Forms.ComboBox();
			labelPageSetup = new System.Windows.Forms.Label();
			groupBoxPaperMargins = new System.Windows.Forms.GroupBox();
			unitHandlingUpDownGutter = new UnitHandlingUpDown();
			unitHandlingUpDownRight = new UnitHandlingUpDown();
			unitHandlingUpDownLeft = new UnitHandlingUpDown();
			unitHandlingUpDownBottom = new UnitHandlingUpDown();
			unitHandlingUpDownTop = new UnitHandlingUpDown();
			comboBoxGutter = new System.Windows.Forms.ComboBox();
			labelGutterPosition = new System.Windows.Forms.Label();
			labelGutter = new System.Windows.Forms.Label();
			checkBoxUseStandardMargins = new System.Windows.Forms.CheckBox();
			labelRight = new System.Windows.Forms.Label();
			labelLeft = new System.Windows.Forms.Label();
			labelBottom = new System.Windows.Forms.Label();
			labelTop = new System.Windows.Forms.Label();
			groupBoxDrawingColor = new System.Windows.Forms.GroupBox();
			radioButtonBlackAndWhite = new System.Windows.Forms.RadioButton();
			radioButtonColorGrayScale = new System.Windows.Forms.RadioButton();
			radioButtonAutomatic = new System.Windows.Forms.RadioButton();
			groupBoxPaperSize = new System.Windows.Forms.GroupBox();
			textBoxHeight = new System.Windows.Forms.TextBox();
			textBoxWidth = new System.Windows.Forms.TextBox();
			labelHeightInches = new System.Windows.Forms.Label();
			labelWidthInches = new System.Windows.Forms.Label();
			radioButtonLandscape = new System.Windows.Forms.RadioButton();
			radioButtonPortrait = new System.Windows.Forms.RadioButton();
			labelHeight = new System.Windows.Forms.Label();
			labelWidth = new System.Windows.Forms.Label();
			comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			groupBoxMiscSettings = new System.Windows.Forms.GroupBox();
			radioButtonAdjustContent = new System.Windows.Forms.RadioButton();
			radioButtonScaleToFit = new System.Windows.Forms.RadioButton();
			panelGraphic = new System.Windows.Forms.Panel();
			labelGraphic = new System.Windows.Forms.Label();
			pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			buttonManage = new System.Windows.Forms.Button();
			groupBoxPaperMargins.SuspendLayout();
			groupBoxDrawingColor.SuspendLayout();
			groupBoxPaperSize.SuspendLayout();
			groupBoxMiscSettings.SuspendLayout();
			panelGraphic.SuspendLayout();
			SuspendLayout();
			// 
			// comboBoxPageSetup
			// 
			comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxPageSetup.Items.AddRange(new object[] {
															  "Default (Word)",
															  "Custom",
															  "Global"});
			comboBoxPageSetup.Location = new System.Drawing.Point(136, 16);
			comboBoxPageSetup.Name = "comboBoxPageSetup";
			comboBoxPageSetup.Size = new System.Drawing.Size(240, 25);
			comboBoxPageSetup.TabIndex = 0;
			comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.oComboUse_SelectedIndexChanged);
			// 
			// labelPageSetup
			// 
			labelPageSetup.Location = new System.Drawing.Point(24, 16);
			labelPageSetup.Name = "labelPageSetup";
			labelPageSetup.Size = new System.Drawing.Size(96, 25);
			labelPageSetup.TabIndex = 1;
			labelPageSetup.Text = "Page Setup:";
			labelPageSetup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxPaperMargins
			// 
			groupBoxPaperMargins.Controls.Add(this.unitHandlingUpDownGutter);
			groupBoxPaperMargins.Controls.Add(this.unitHandlingUpDownRight);
			groupBoxPaperMargins.Controls.Add(this.unitHandlingUpDownLeft);
			groupBoxPaperMargins.Controls.Add(this.unitHandlingUpDownBottom);
			groupBoxPaperMargins.Controls.Add(this.unitHandlingUpDownTop);
			groupBoxPaperMargins.Controls.Add(this.comboBoxGutter);
			groupBoxPaperMargins.Controls.Add(labelGutterPosition);
			groupBoxPaperMargins.Controls.Add(labelGutter);
			groupBoxPaperMargins.Controls.Add(this.checkBoxUseStandardMargins);
			groupBoxPaperMargins.Controls.Add(labelRight);
			groupBoxPaperMargins.Controls.Add(labelLeft);
			groupBoxPaperMargins.Controls.Add(labelBottom);
			groupBoxPaperMargins.Controls.Add(labelTop);
			groupBoxPaperMargins.Location = new System.Drawing.Point(16, 48);
			groupBoxPaperMargins.Name = "groupBoxPaperMargins";
			groupBoxPaperMargins.Size = new System.Drawing.Size(232, 320);
			groupBoxPaperMargins.TabIndex = 2;
			groupBoxPaperMargins.TabStop = false;
			groupBoxPaperMargins.Text = "Paper Margins";
			// 
			// unitHandlingUpDownGutter
			// 
			unitHandlingUpDownGutter.InternalValue = 0;
			unitHandlingUpDownGutter.Location = new System.Drawing.Point(128, 184);
			unitHandlingUpDownGutter.Name = "unitHandlingUpDownGutter";
			unitHandlingUpDownGutter.Size = new System.Drawing.Size(88, 25);
			unitHandlingUpDownGutter.TabIndex = 17;
			unitHandlingUpDownGutter.Text = "0.00\"";
			unitHandlingUpDownGutter.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
			// 
			// unitHandlingUpDownRight
			// 
			unitHandlingUpDownRight.InternalValue = 0;
			unitHandlingUpDownRight.Location = new System.Drawing.Point(128, 128);
			unitHandlingUpDownRight.Name = "unitHandlingUpDownRight";
			unitHandlingUpDownRight.Size = new System.Drawing.Size(88, 25);
			unitHandlingUpDownRight.TabIndex = 16;
			unitHandlingUpDownRight.Text = "0.00\"";
			unitHandlingUpDownRight.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
			// 
			// unitHandlingUpDownLeft
			// 
			unitHandlingUpDownLeft.InternalValue = 0;
			unitHandlingUpDownLeft.Location = new System.Drawing.Point(128, 96);
			unitHandlingUpDownLeft.Name = "unitHandlingUpDownLeft";
			unitHandlingUpDownLeft.Size = new System.Drawing.Size(88, 25);
			unitHandlingUpDownLeft.TabIndex = 15;
			unitHandlingUpDownLeft.Text = "0.00\"";
			unitHandlingUpDownLeft.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
			// 
			// unitHandlingUpDownBottom
			// 
			unitHandlingUpDownBottom.InternalValue = 0;
			unitHandlingUpDownBottom.Location = new System.Drawing.Point(128, 64);
			unitHandlingUpDownBottom.Name = "unitHandlingUpDownBottom";
			unitHandlingUpDownBottom.Size = new System.Drawing.Size(88, 25);
			unitHandlingUpDownBottom.TabIndex = 14;
			unitHandlingUpDownBottom.Text = "0.00\"";
			unitHandlingUpDownBottom.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
			// 
			// unitHandlingUpDownTop
			// 
			unitHandlingUpDownTop.InternalValue = 0;
			unitHandlingUpDownTop.Location = new System.Drawing.Point(128, 32);
			unitHandlingUpDownTop.Name = "unitHandlingUpDownTop";
			unitHandlingUpDownTop.Size = new System.Drawing.Size(88, 25);
			unitHandlingUpDownTop.TabIndex = 13;
			unitHandlingUpDownTop.Text = "0.00\"";
			unitHandlingUpDownTop.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
			// 
			// comboBoxGutter
			// 
			comboBoxGutter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxGutter.Items.AddRange(new object[] {
														   "Left",
														   "Right",
														   "Top"});
			comboBoxGutter.Location = new System.Drawing.Point(128, 216);
			comboBoxGutter.Name = "comboBoxGutter";
			comboBoxGutter.Size = new System.Drawing.Size(88, 25);
			comboBoxGutter.TabIndex = 12;
			// 
			// labelGutterPosition
			// 
			labelGutterPosition.Location = new System.Drawing.Point(16, 216);
			labelGutterPosition.Name = "labelGutterPosition";
			labelGutterPosition.Size = new System.Drawing.Size(112, 25);
			labelGutterPosition.TabIndex = 11;
			labelGutterPosition.Text = "Gutter Position:";
			labelGutterPosition.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelGutter
			// 
			labelGutter.Location = new System.Drawing.Point(16, 184);
			labelGutter.Name = "labelGutter";
			labelGutter.Size = new System.Drawing.Size(112, 25);
			labelGutter.TabIndex = 9;
			labelGutter.Text = "Gutter:";
			labelGutter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxUseStandardMargins
			// 
			checkBoxUseStandardMargins.Location = new System.Drawing.Point(16, 272);
			checkBoxUseStandardMargins.Name = "checkBoxUseStandardMargins";
			checkBoxUseStandardMargins.Size = new System.Drawing.Size(184, 25);
			checkBoxUseStandardMargins.TabIndex = 8;
			checkBoxUseStandardMargins.Text = "Use Standard Margins";
			checkBoxUseStandardMargins.CheckedChanged += new System.EventHandler(this.checkBoxUseStandardMargins_CheckedChanged);
			// 
			// labelRight
			// 
			labelRight.Location = new System.Drawing.Point(16, 128);
			labelRight.Name = "labelRight";
			labelRight.Size = new System.Drawing.Size(112, 25);
			labelRight.TabIndex = 3;
			labelRight.Text = "Right:";
			labelRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelLeft
			// 
			labelLeft.Location = new System.Drawing.Point(16, 96);
			labelLeft.Name = "labelLeft";
			labelLeft.Size = new System.Drawing.Size(112, 25);
			labelLeft.TabIndex = 2;
			labelLeft.Text = "Left:";
			labelLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelBottom
			// 
			labelBottom.Location = new System.Drawing.Point(16, 64);
			labelBottom.Name = "labelBottom";
			labelBottom.Size = new System.Drawing.Size(112, 25);
			labelBottom.TabIndex = 1;
			labelBottom.Text = "Bottom:";
			labelBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelTop
			// 
			labelTop.Location = new System.Drawing.Point(16, 32);
			labelTop.Name = "labelTop";
			labelTop.Size = new System.Drawing.Size(112, 25);
			labelTop.TabIndex = 0;
			labelTop.Text = "Top:";
			labelTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxDrawingColor
			// 
			groupBoxDrawingColor.Controls.Add(radioButtonBlackAndWhite);
			groupBoxDrawingColor.Controls.Add(radioButtonColorGrayScale);
			groupBoxDrawingColor.Controls.Add(radioButtonAutomatic);
			groupBoxDrawingColor.Location = new System.Drawing.Point(264, 200);
			groupBoxDrawingColor.Name = "groupBoxDrawingColor";
			groupBoxDrawingColor.Size = new System.Drawing.Size(192, 168);
			groupBoxDrawingColor.TabIndex = 4;
			groupBoxDrawingColor.TabStop = false;
			groupBoxDrawingColor.Text = "Color Settings";
			// 
			// radioButtonBlackAndWhite
			// 
			radioButtonBlackAndWhite.Location = new System.Drawing.Point(16, 112);
			radioButtonBlackAndWhite.Name = "radioButtonBlackAndWhite";
			radioButtonBlackAndWhite.Size = new System.Drawing.Size(160, 25);
			radioButtonBlackAndWhite.TabIndex = 2;
			radioButtonBlackAndWhite.Text = "Black and White";
			// 
			// radioButtonColorGrayScale
			// 
			radioButtonColorGrayScale.Location = new System.Drawing.Point(16, 72);
			radioButtonColorGrayScale.Name = "radioButtonColorGrayScale";
			radioButtonColorGrayScale.Size = new System.Drawing.Size(160, 25);
			radioButtonColorGrayScale.TabIndex = 1;
			radioButtonColorGrayScale.Text = "Color / Gray Scale";
			// 
			// radioButtonAutomatic
			// 
			radioButtonAutomatic.Location = new System.Drawing.Point(16, 32);
			radioButtonAutomatic.Name = "radioButtonAutomatic";
			radioButtonAutomatic.Size = new System.Drawing.Size(160, 25);
			radioButtonAutomatic.TabIndex = 0;
			radioButtonAutomatic.Text = "Automatic";
			// 
			// groupBoxPaperSize
			// 
			groupBoxPaperSize.Controls.Add(textBoxHeight);
			groupBoxPaperSize.Controls.Add(textBoxWidth);
			groupBoxPaperSize.Controls.Add(labelHeightInches);
			groupBoxPaperSize.Controls.Add(labelWidthInches);
			groupBoxPaperSize.Controls.Add(radioButtonLandscape);
			groupBoxPaperSize.Controls.Add(radioButtonPortrait);
			groupBoxPaperSize.Controls.Add(labelHeight);
			groupBoxPaperSize.Controls.Add(labelWidth);
			groupBoxPaperSize.Controls.Add(comboBoxPaperSize);
			groupBoxPaperSize.Location = new System.Drawing.Point(264, 48);
			groupBoxPaperSize.Name = "groupBoxPaperSize";
			groupBoxPaperSize.Size = new System.Drawing.Size(440, 144);
			groupBoxPaperSize.TabIndex = 5;
			groupBoxPaperSize.TabStop = false;
			groupBoxPaperSize.Text = "Paper Size";
			// 
			// textBoxHeight
			// 
			textBoxHeight.Location = new System.Drawing.Point(240, 96);
			textBoxHeight.Name = "textBoxHeight";
			textBoxHeight.Size = new System.Drawing.Size(96, 25);
			textBoxHeight.TabIndex = 10;
			textBoxHeight.Text = "";
			// 
			// textBoxWidth
			// 
			textBoxWidth.Location = new System.Drawing.Point(240, 64);
			textBoxWidth.Name = "textBoxWidth";
			textBoxWidth.Size = new System.Drawing.Size(96, 25);
			textBoxWidth.TabIndex = 9;
			textBoxWidth.Text = "";
			// 
			// labelHeightInches
			// 
			labelHeightInches.Location = new System.Drawing.Point(344, 96);
			labelHeightInches.Name = "labelHeightInches";
			labelHeightInches.Size = new System.Drawing.Size(88, 24);
			labelHeightInches.TabIndex = 8;
			labelHeightInches.Text = "Inches";
			labelHeightInches.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelWidthInches
			// 
			labelWidthInches.Location = new System.Drawing.Point(344, 64);
			labelWidthInches.Name = "labelWidthInches";
			labelWidthInches.Size = new System.Drawing.Size(88, 24);
			labelWidthInches.TabIndex = 7;
			labelWidthInches.Text = "Inches";
			labelWidthInches.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioButtonLandscape
			// 
			radioButtonLandscape.Location = new System.Drawing.Point(56, 96);
			radioButtonLandscape.Name = "radioButtonLandscape";
			radioButtonLandscape.Size = new System.Drawing.Size(104, 25);
			radioButtonLandscape.TabIndex = 6;
			radioButtonLandscape.Text = "Landscape";
			// 
			// radioButtonPortrait
			// 
			radioButtonPortrait.Location = new System.Drawing.Point(56, 64);
			radioButtonPortrait.Name = "radioButtonPortrait";
			radioButtonPortrait.Size = new System.Drawing.Size(104, 25);
			radioButtonPortrait.TabIndex = 5;
			radioButtonPortrait.Text = "Portrait";
			// 
			// labelHeight
			// 
			labelHeight.Location = new System.Drawing.Point(176, 96);
			labelHeight.Name = "labelHeight";
			labelHeight.Size = new System.Drawing.Size(56, 25);
			labelHeight.TabIndex = 2;
			labelHeight.Text = "Height:";
			labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelWidth
			// 
			labelWidth.Location = new System.Drawing.Point(176, 64);
			labelWidth.Name = "labelWidth";
			labelWidth.Size = new System.Drawing.Size(56, 25);
			labelWidth.TabIndex = 1;
			labelWidth.Text = "Width:";
			labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxPaperSize
			// 
			comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxPaperSize.Location = new System.Drawing.Point(16, 32);
			comboBoxPaperSize.Name = "comboBoxPaperSize";
			comboBoxPaperSize.Size = new System.Drawing.Size(408, 25);
			comboBoxPaperSize.TabIndex = 0;
			comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.oCombo2_SelectedIndexChanged);
			// 
			// groupBoxMiscSettings
			// 
			groupBoxMiscSettings.Controls.Add(radioButtonAdjustContent);
			groupBoxMiscSettings.Controls.Add(radioButtonScaleToFit);
			groupBoxMiscSettings.Location = new System.Drawing.Point(472, 200);
			groupBoxMiscSettings.Name = "groupBoxMiscSettings";
			groupBoxMiscSettings.Size = new System.Drawing.Size(232, 168);
			groupBoxMiscSettings.TabIndex = 8;
			groupBoxMiscSettings.TabStop = false;
			groupBoxMiscSettings.Text = "Misc Settings";
			// 
			// radioButtonAdjustContent
			// 
			radioButtonAdjustContent.Location = new System.Drawing.Point(16, 72);
			radioButtonAdjustContent.Name = "radioButtonAdjustContent";
			radioButtonAdjustContent.Size = new System.Drawing.Size(176, 25);
			radioButtonAdjustContent.TabIndex = 1;
			radioButtonAdjustContent.Text = "Wrap Content to Page";
			// 
			// radioButtonScaleToFit
			// 
			radioButtonScaleToFit.Location = new System.Drawing.Point(16, 32);
			radioButtonScaleToFit.Name = "radioButtonScaleToFit";
			radioButtonScaleToFit.Size = new System.Drawing.Size(176, 25);
			radioButtonScaleToFit.TabIndex = 0;
			radioButtonScaleToFit.Text = "Scale to Fit";
			// 
			// panelGraphic
			// 
			panelGraphic.BackColor = System.Drawing.Color.White;
			panelGraphic.Controls.Add(labelGraphic);
			panelGraphic.Controls.Add(pictureBoxGraphic);
			panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			panelGraphic.Location = new System.Drawing.Point(0, 384);
			panelGraphic.Name = "panelGraphic";
			panelGraphic.Size = new System.Drawing.Size(720, 96);
			panelGraphic.TabIndex = 10;
			panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
			// 
			// labelGraphic
			// 
			labelGraphic.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			labelGraphic.Location = new System.Drawing.Point(352, 40);
			labelGraphic.Name = "labelGraphic";
			labelGraphic.Size = new System.Drawing.Size(360, 24);
			labelGraphic.TabIndex = 1;
			labelGraphic.Text = "Copyright 2002-2005 Mirilix Software, Inc.";
			// 
			// pictureBoxGraphic
			// 
			pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
			pictureBoxGraphic.Name = "pictureBoxGraphic";
			pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			pictureBoxGraphic.TabIndex = 0;
			pictureBoxGraphic.TabStop = false;
			// 
			// buttonManage
			// 
			buttonManage.Location = new System.Drawing.Point(392, 14);
			buttonManage.Name = "buttonManage";
			buttonManage.Size = new System.Drawing.Size(88, 28);
			buttonManage.TabIndex = 11;
			buttonManage.Text = "Manage...";
			buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
			// 
			// WordPageSetupTab
			// 
			Controls.Add(buttonManage);
			Controls.Add(panelGraphic);
			Controls.Add(groupBoxMiscSettings);
			Controls.Add(groupBoxPaperSize);
			Controls.Add(groupBoxDrawingColor);
			Controls.Add(groupBoxPaperMargins);
			Controls.Add(labelPageSetup);
			Controls.Add(comboBoxPageSetup);
			Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			Name = "WordPageSetupTab";
			groupBoxPaperMargins.ResumeLayout(false);
			groupBoxDrawingColor.ResumeLayout(false);
			groupBoxPaperSize.ResumeLayout(false);
			groupBoxMiscSettings.ResumeLayout(false);
			panelGraphic.ResumeLayout(false);
			ResumeLayout(false);

		}

		 /// <summary>
		 /// Order matters: the list is built and the margin units are set before any value is
		 /// loaded, so margins display in the document's native unit.
		 /// </summary>
		 public override void LoadSettings()
		{
			int UseSetup;
		 	
			m_ps = m_oPlugin.GetActiveDoc().PageSetup;
			m_mediaList = (System.Collections.ArrayList)m_ps.Get("Medias");
			BuildQuickNameList();
			UnitHandlingUpDown.UnitHandlingEnum unit = (UnitHandlingUpDown.UnitHandlingEnum) m_ps.GetInt("NativeUnit");
			unitHandlingUpDownTop.Unit = unit;
			unitHandlingUpDownBottom.Unit = unit;
			unitHandlingUpDownLeft.Unit = unit;
			unitHandlingUpDownRight.Unit = unit;
			unitHandlingUpDownGutter.Unit = unit;

			// Selecting an entry by code would otherwise run the event handler, which
			// re-initializes the document's setup and discards the stored choice.
			m_bIgnorePageSetupSelChange = true;
			UseSetup = m_ps.GetInt("UsePageSetup");
			switch (UseSetup) 
			{
				case 0:
					comboBoxPageSetup.SelectedIndex = 0;
					break;
				case 1:
					comboBoxPageSetup.SelectedIndex = 1;
					break;
				// Global entries start at index 2, after the native and custom entries, so the
				// search starts there; an unknown global name falls back to the native entry.
				case 2:	
				{
					bool h = false;
					string name = m_ps.GetString("GlobalPageSetupSelected");
					for(int i = 2; i < comboBoxPageSetup.Items.Count; i++)
					{
						if(((PageSetupListItem)comboBoxPageSetup.Items[i]).Name == name)
						{
							comboBoxPageSetup.SelectedIndex = i;
							h = true;
							break;
						}
					}
					if(!h)
					{
						comboBoxPageSetup.SelectedIndex = 0;
					}
				}
					break;
				default:
					break;
			}
			m_bIgnorePageSetupSelChange = false;

			// Loads the controls once, because the selection above was made with the event handler
			// suppressed.
			oComboUse_SelectedIndexChanged();
		}
		
		/// <summary>
		/// Rebuilds the page-setup list in place of the designer's fixed items: the native setup's
		/// name, then "Custom", then one entry per global name with its position, marked read-only
		/// when globals are not writable. Any exception leaves the list as far as it got.
		/// </summary>
		private void BuildQuickNameList()
		{
			//create list
			try
			{
				m_bIsWritable = APageSetup.IsGlobalWritable(m_oPlugin.GlobalConversionSettings.AppName);
				buttonManage.Enabled = m_bIsWritable;
				comboBoxPageSetup.Items.Clear();

				string sDefaultName = m_ps.NativePageSetupName;
				(comboBoxPageSetup.Items).Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup, sDefaultName, -1, false));
				(comboBoxPageSetup.Items).Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));

				string[] names = m_ps.GlobalPageSetupNames;
				m_ps.LoadGlobalPageSetups(m_oPlugin.GetActiveDoc());
				for (int i = 0; i < names.Length; i++) 
					(comboBoxPageSetup.Items).Add(new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup, names[i],i,!m_bIsWritable));

			}
			catch (Exception e1) {	}
		}
		
		/// <summary>
		/// Copies every stored value into the controls, then sets which controls are enabled;
		/// callers run it after m_ps has been initialized for the current selection.
		/// </summary>
		private void oComboUse_SelectedIndexChanged()
		{
			checkBoxUseStandardMargins.Checked = m_ps.GetBool("UseStandardMargins");
			unitHandlingUpDownTop.InternalValue = m_ps.GetDouble("PaperMarginTop");
			unitHandlingUpDownBottom.InternalValue = m_ps.GetDouble("PaperMarginBottom");
			unitHandlingUpDownLeft.InternalValue = m_ps.GetDouble("PaperMarginLeft");
			unitHandlingUpDownRight.InternalValue = m_ps.GetDouble("PaperMarginRight");
			unitHandlingUpDownGutter.InternalValue = m_ps.GetDouble("PaperGutter");

			// An unknown or empty position string leaves the gutter selection unchanged.
			string sPPGP = m_ps.GetString("PaterGutterPosition");
			switch (sPPGP)
			{
				case "Left":
					comboBoxGutter.SelectedIndex = 0; 
					break;
				case "Right":
					comboBoxGutter.SelectedIndex = 1;
					break;
				case "Top":
					comboBoxGutter.SelectedIndex = 2;
					break;
				default:
					break;
			}

			// Stored codes 1, 2 and 3 map to automatic, color/gray scale and black and white; any
			// other code shows automatic.
			int DrawConvert = m_ps.GetInt("DrawingColor");
			switch (DrawConvert)
			{
				case 1:
					radioButtonAutomatic.Checked = true;
					break;								
				case 2:
					radioButtonColorGrayScale.Checked = true;
					break;
				case 3: 
					radioButtonBlackAndWhite.Checked = true;
					break;
				default:
					radioButtonAutomatic.Checked = true;
					break;
			}
			
			// The paper list is rebuilt on each load, so indexes 0 and 1 are always the "Default"
			// and "Custom" entries and media entries start at index 2.
			comboBoxPaperSize.Items.Clear();
			comboBoxPaperSize.Items.Add("Default");
			comboBoxPaperSize.Items.Add("Custom");

			foreach (Media m in m_mediaList)
			{
				if (m.Display)
					comboBoxPaperSize.Items.Add(m);
			}
			
			string nameToFind;
			// Plot size type 0 is the default paper, 1 a named media, and 2 a custom width and
			// height; the save code writes the same codes.
			int PlotSizeType = m_ps.GetInt("PlotSizeType");
			int selectedOrientation;
			switch (PlotSizeType)
			{
				case 0:
					comboBoxPaperSize.SelectedIndex = 0;
					break;
				case 1:
					//find the name
					nameToFind = m_ps.GetString("MediaName");
					// If the stored media name is no longer displayed, nothing is selected here
					// and the check below falls back to "Default".
					for (int i = 2; i < comboBoxPaperSize.Items.Count; i++)
					{
						if (nameToFind == ((Media)(comboBoxPaperSize.Items[i])).MediaName)
						{
							comboBoxPaperSize.SelectedIndex = i;							
							break;
						}						
					}
					
					selectedOrientation = m_ps.GetInt("PageOrientation");
					if (selectedOrientation == (int)pbPaperOrientationEnu.pbPoLandscape)
					{
						radioButtonLandscape.Checked = true;
					}
					else
					{
						radioButtonPortrait.Checked = true;
					}
					break;
				case 2:
					comboBoxPaperSize.SelectedIndex = 1;					
					// The store keeps points, so 792 points divided by 72 shows 11 inches.
					textBoxWidth.Text = (m_ps.GetDouble("PaperWidth")/72).ToString();
					m_oPlugin.OnTextFormat(textBoxWidth);
					textBoxHeight.Text = (m_ps.GetDouble("PaperHeight")/72).ToString();
					m_oPlugin.OnTextFormat(textBoxHeight);

					break;
				default: //default to default
					break;
			}
			if (comboBoxPaperSize.SelectedItem == null)
			{
				comboBoxPaperSize.SelectedItem = comboBoxPaperSize.Items[0];
			}

			// Only 0 (scale to fit) and 1 (wrap content) are handled; any other value leaves both
			// radio buttons as they were.
			int PageScale = m_ps.GetInt("PaperScaleType");
			switch (PageScale)
			{
				case 0: 
					radioButtonScaleToFit.Checked = true;
					break;
				case 1: 
					radioButtonAdjustContent.Checked = true;
					break;

			}
			EnablePageSetup();
			return;
		}

		/// <summary>
		/// Writes the controls back into m_ps, validating first. On a validation failure it shows a
		/// message and sets the form's DialogResult to None so the dialog stays open, and returns
		/// before storing any further values. Any exception ends it silently.
		/// </summary>
		private void oButtonGraphics_Click()
		{
			try
			{
				int UsePS = comboBoxPageSetup.SelectedIndex;
				switch (UsePS)
				{
					// The native setup stores only its selection; none of the other controls are
					// saved.
					case 0:
						m_ps.Set("UsePageSetup", (int) 0);
						return;
					case 1:
						m_ps.Set("UsePageSetup", (int) 1);
						break;
					default:
						m_ps.Set("UsePageSetup", (int) 2);
						m_ps.Set("GlobalPageSetupSelected", ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
						break;
				}

				m_oPlugin.OnTextFormat(textBoxHeight);
				m_oPlugin.OnTextFormat(textBoxWidth);

				// Paper list index 0 maps to type 0, index 1 (Custom) maps to type 2, and any
				// media entry maps to type 1.
				int PsType = 0;
				if (comboBoxPaperSize.SelectedIndex == 0)
					PsType = (int) 0;
				else if (comboBoxPaperSize.SelectedIndex == 1)
					PsType = (int) 2;
				else
					PsType = (int) 1;

				if (PsType == 1)
				{
					//free paper size is 22" x 22" : 1584 x 1584
					Media curMedia = (Media) comboBoxPaperSize.SelectedItem;
					// Media sizes are in inches: 8.5 by 11 becomes 612 by 792 points, which is
					// within the 1584-point limit checked when scaling to fit.
					double width = curMedia.Width * 72.0;
					double height = curMedia.Height * 72.0;

 					if (radioButtonScaleToFit.Checked == true) 
 						if (width > 1584 || height > 1584) 
 						{
 							PushbuttonPub.MsgBox(Handle, "WORD_PAGE_SETUP_C_LIMITATION");
 							FindForm().DialogResult = DialogResult.None;
 							return;
 						} 
				}
			
				if (PsType == 2)
				{
					// Double.Parse throws on text that is not a number, and the catch below then
					// ends the save without a message.
					double w = Double.Parse(textBoxWidth.Text);
					double h = Double.Parse(textBoxHeight.Text);
					// Custom sizes must be 1 to 129 inches on each side; scaling to fit also caps
					// each side at 22 inches.
					if (w < 1.0 || w > 129 || h < 1.0 || h > 129)
					{
						PushbuttonPub.MsgBox(Handle, "PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE");
						FindForm().DialogResult = DialogResult.None;
						return;
					}

					if (radioButtonScaleToFit.Checked == true ) 
					    if (w > 22 || h > 22) 
					    {
						    PushbuttonPub.MsgBox(Handle, "WORD_PAGE_SETUP_C_LIMITATION");
						    FindForm().DialogResult = DialogResult.None;
						    return;
					    }
				}				

				bool retPM;
				retPM = true;
				// Each margin control is asked to commit its text even after an earlier one fails,
				// because &= does not short-circuit.
				retPM &= unitHandlingUpDownTop.UpdateText();
				retPM &= unitHandlingUpDownBottom.UpdateText();
				retPM &= unitHandlingUpDownLeft.UpdateText();
				retPM &= unitHandlingUpDownRight.UpdateText();
				retPM &= unitHandlingUpDownGutter.UpdateText();
				

				if (!retPM) 
				{
					PushbuttonPub.MsgBox(Handle, "WORD_PAGE_SETUP_INVALID_MARGINS");
					FindForm().DialogResult = DialogResult.None;
					return;
				}


				// The standard-margins flag is stored as the string "1" or "0".
				m_ps.Set("UseStandardMargins", checkBoxUseStandardMargins.Checked ? "1" : "0");
				m_ps.Set("PaperMarginTop", unitHandlingUpDownTop.InternalValue);
				m_ps.Set("PaperMarginBottom", unitHandlingUpDownBottom.InternalValue);
				m_ps.Set("PaperMarginLeft", unitHandlingUpDownLeft.InternalValue);
				m_ps.Set("PaperMarginRight", unitHandlingUpDownRight.InternalValue);
				m_ps.Set("PaperGutter", unitHandlingUpDownGutter.InternalValue);
				m_ps.Set("PaterGutterPosition", comboBoxGutter.Text);
			
				int DrawConvert = 1;
				if (radioButtonAutomatic.Checked) DrawConvert = 1;
				if (radioButtonColorGrayScale.Checked) DrawConvert = 2;
				if (radioButtonBlackAndWhite.Checked) DrawConvert = 3;
				m_ps.Set("DrawingColor", DrawConvert);

				m_ps.Set("PlotSizeType", PsType);

				switch (PsType)
				{
					case 1:
						Media curMedia = (Media) comboBoxPaperSize.SelectedItem;
						double width = curMedia.Width * 72.0;
						double height = curMedia.Height * 72.0;
						m_ps.Set("MediaName", curMedia.MediaName);
						
						//height = top to bottom
						//width = left to right

						m_ps.Set("PaperHeight", height);
						m_ps.Set("PaperWidth", width);

						// Orientation is saved only for named media; the default and custom cases
						// leave the stored orientation unchanged.
						int Orientation;
						if (radioButtonPortrait.Checked)
							Orientation = (int) pbPaperOrientationEnu.pbPoPortrait;
						else
							Orientation = (int) pbPaperOrientationEnu.pbPoLandscape;

						m_ps.Set("PageOrientation", Orientation);

						break;
					case 2: 
						// Save the custom size
						double CustW = Double.Parse(textBoxWidth.Text);
						double CustH = Double.Parse(textBoxHeight.Text);

						width = (double) CustW * 72.0;
						height = (double) CustH * 72.0;
										
						m_ps.Set("PaperWidth", width);
						m_ps.Set("PaperHeight", height);
						break;
					case 0:
						break;
				}
				int PageScale = 0;
				if (radioButtonScaleToFit.Checked) PageScale = 0;
				if (radioButtonAdjustContent.Checked) PageScale = 1;				
				m_ps.Set("PaperScaleType", PageScale);

			}
			catch (System.Exception e)
			{
			}
		}
		
		/// <summary>
		/// Index 0 locks every control, index 1 unlocks them, and a global setup unlocks them only
		/// when globals are writable. The page-setup list and the bottom panel stay enabled either
		/// way, and Manage follows m_bIsWritable.
		/// </summary>
		private void EnablePageSetup()
		{
			try
			{
				bool bEnabled = false;
				int sel = comboBoxPageSetup.SelectedIndex;
				switch (sel)
				{
					case 0:
						bEnabled = false;
						break;
					case 1:
						bEnabled = true;
						break;
					default:
						bEnabled = m_bIsWritable;
						break;
				}
			
				foreach(Control c in Controls)
					c.Enabled = bEnabled;
				
				comboBoxPageSetup.Enabled = true;
				panelGraphic.Enabled = true;
				buttonManage.Enabled = m_bIsWritable;
				
				// When the controls are locked, the margin and paper-size sub-rules are skipped,
				// so those controls keep the values that were loaded.
				if(!bEnabled)
					return;
				oCheckUseStandardMargins_CheckedChanged();
				oCombo2_SelectedIndexChanged();
			}
			catch (System.Exception e)
			{
			}
		}

		/// <summary>
		/// Unchecked: the four margin fields (not the gutter) become editable and show the stored
		/// margins. Checked: the document's setup is initialized as native, the margins are read,
		/// and the setup is then re-initialized for the current selection.
		/// </summary>
		private void oCheckUseStandardMargins_CheckedChanged()
		{
			bool enable = !checkBoxUseStandardMargins.Checked;
			unitHandlingUpDownTop.Enabled = enable;
			unitHandlingUpDownBottom.Enabled = enable;
			unitHandlingUpDownLeft.Enabled = enable;
			unitHandlingUpDownRight.Enabled = enable;
			if (enable)
			{
				unitHandlingUpDownTop.InternalValue = m_ps.GetDouble("PaperMarginTop");
				unitHandlingUpDownBottom.InternalValue = m_ps.GetDouble("PaperMarginBottom"); 
				unitHandlingUpDownLeft.InternalValue = m_ps.GetDouble("PaperMarginLeft"); 
				unitHandlingUpDownRight.InternalValue = m_ps.GetDouble("PaperMarginRight"); 
				return;
			}

			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);			

			unitHandlingUpDownTop.InternalValue = m_ps.GetDouble("PaperMarginTop");
			unitHandlingUpDownBottom.InternalValue = m_ps.GetDouble("PaperMarginBottom"); 
			unitHandlingUpDownLeft.InternalValue = m_ps.GetDouble("PaperMarginLeft"); 
			unitHandlingUpDownRight.InternalValue = m_ps.GetDouble("PaperMarginRight"); 

			switch(comboBoxPageSetup.SelectedIndex)
			{
				case 0: 
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);
					break;
				case 1:
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup);
					break;
				default:
					doc.PageSetup.InitalizeGlobal(doc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
					break;

			}

		}
		
		/// <summary>
		/// A selection of -1 is treated as "Default". Default blanks and locks the size boxes.
		/// Custom makes them editable with the stored points shown in inches. A media entry shows
		/// its inch size read-only and lets the user choose the orientation.
		/// </summary>
		private void oCombo2_SelectedIndexChanged()
		{
			if (comboBoxPaperSize.SelectedIndex == -1)
				comboBoxPaperSize.SelectedIndex = 0;

			if (comboBoxPaperSize.SelectedIndex == 0) // Default
			{
				// Default and Custom force landscape and lock the orientation buttons.
				radioButtonPortrait.Checked = false;
				radioButtonLandscape.Checked = true;
				radioButtonPortrait.Enabled = false;
				radioButtonLandscape.Enabled = false;
				textBoxWidth.Text = "";
				textBoxHeight.Text = "";
				textBoxWidth.Enabled = false;
				textBoxHeight.Enabled = false;
				return;
			}
			
			
			if (comboBoxPaperSize.SelectedIndex == 1) // Custom
			{
				radioButtonPortrait.Checked = false;
				radioButtonLandscape.Checked = true;
				radioButtonPortrait.Enabled = false;
				radioButtonLandscape.Enabled = false;
				textBoxWidth.Enabled = true;
				textBoxHeight.Enabled = true;
				textBoxWidth.Text = (m_ps.GetDouble("PaperWidth")/72).ToString();
				m_oPlugin.OnTextFormat(textBoxWidth);
				textBoxHeight.Text = (m_ps.GetDouble("PaperHeight")/72).ToString();
				m_oPlugin.OnTextFormat(textBoxHeight);
				return;
			}
			
			radioButtonPortrait.Enabled = true;
			radioButtonLandscape.Enabled = true;

			int selectedOrientation = m_ps.GetInt("PageOrientation");
			if (selectedOrientation == (int)pbPaperOrientationEnu.pbPoLandscape)
			{
				radioButtonLandscape.Checked = true;
			}
			else
			{
				radioButtonPortrait.Checked = true;
			}

			// Media sizes are already in inches, so unlike the custom case they are not divided by
			// 72.
			textBoxWidth.Text = ((Media)comboBoxPaperSize.SelectedItem).Width.ToString();
			m_oPlugin.OnTextFormat(textBoxWidth);
			textBoxHeight.Text = ((Media)comboBoxPaperSize.SelectedItem).Height.ToString();
			m_oPlugin.OnTextFormat(textBoxHeight);
			textBoxWidth.Enabled = false;
			textBoxHeight.Enabled = false;
		}

 		/// <summary>
 		/// Saves first so that Update applies the values just written; the page-setup list must
 		/// have a selected item, because its Name is read here.
 		/// </summary>
 		public override void OnOk(Object sender, EventArgs e)
 		{
			oButtonGraphics_Click();
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			doc.PageSetup.Update(doc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
 		}

 		public override void OnCancel(Object sender, EventArgs e)
 		{
 			// Discards the edits written to the store during this session.
 			m_ps.Restore();
 		}



		private void oCombo2_SelectedIndexChanged(object sender, EventArgs e)
		{
			oCombo2_SelectedIndexChanged();
		}

		private void checkBoxUseStandardMargins_CheckedChanged(object sender, EventArgs e)
		{
			oCheckUseStandardMargins_CheckedChanged();
		}

		/// <summary>
		/// User selections re-initialize the document's setup as native, custom or the named global
		/// one, then reload every control from it.
		/// </summary>
		private void oComboUse_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bIgnorePageSetupSelChange)
				return;

			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			switch(comboBoxPageSetup.SelectedIndex)
			{
				case 0: 
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);
					break;
				case 1:
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup);
					break;
				default:
					doc.PageSetup.InitalizeGlobal(doc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
					break;
			}
			oComboUse_SelectedIndexChanged();			
		}

		/// <summary>
		/// When Enter (character 13) is pressed, the plugin formats the sender's text.
		/// </summary>
		private void oCombos_Enter(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar==13) 
			{
				m_oPlugin.OnTextFormat(sender);
			}	
		}

		/// <summary>
		/// Opens a fixed web address with the shell when the bottom panel is clicked.
		/// </summary>
		private void panelGraphic_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(@"http://www.mirilix.com");
		}

		/// <summary>
		/// After the management dialog returns OK, the global list may have changed. The list is
		/// rebuilt with selection events suppressed and the previous entry is reselected by its
		/// display text. If that entry is gone, index 0 is selected after suppression ends, so the
		/// normal handler re-initializes the document's setup.
		/// </summary>
		private void buttonManage_Click(object sender, System.EventArgs e)
		{
			try 
			{
				PageSetupManagementForm dlg = new PageSetupManagementForm(m_oPlugin.GetActiveDoc());
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					m_bIgnorePageSetupSelChange = true;
					string name = comboBoxPageSetup.SelectedItem.ToString();
					BuildQuickNameList();

					bool found = false;
					foreach(PageSetupListItem item in comboBoxPageSetup.Items)
					{
						if(item.ToString() == name)
						{
							comboBoxPageSetup.SelectedItem = item;
							found = true;
							break;
						}
					}

					m_bIgnorePageSetupSelChange = false;

					if(!found)
						comboBoxPageSetup.SelectedIndex = 0;
				}
			}
			catch (Exception ex) {}
		}


	}
}
