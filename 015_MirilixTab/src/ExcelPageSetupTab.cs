/*
 * Presents a Windows Forms tab for choosing and editing the print page setup of the plugin's
 * active document: the native setup, a custom one, or one of the global named setups. LoadSettings
 * captures the document's page-setup object and media list, rebuilds the setup dropdown and
 * selects the stored kind; OnViewGroupChange then copies every stored value into the controls.
 * Changing the dropdown re-initializes the document's page setup and refreshes the controls. OK
 * copies the controls back into the same object through SaveSettings and then calls Update, while
 * Cancel calls Restore. Lengths are kept in points and shown in inches, so values are divided or
 * multiplied by 72 on the way through.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Mirilix.Utilities;
using Excel = Microsoft.Office.Interop.Excel;

namespace Mirilix.Tab
{
	/// <summary>
	/// Reaches the active document through m_oPlugin from the base class. LoadSettings must run
	/// before any handler here, because the handlers use the oPageSetup and oMedias it sets.
	/// </summary>
	public class ExcelPageSetupTab : ATabin
	{
		#region Setting Keys
		/// <summary>
		/// Keys under which values are stored in the page-setup DataHash. Margins, paper width and
		/// paper height are in points, and SaveSettings writes the boolean keys as the strings "1"
		/// or "0".
		/// </summary>
		public const string USE_PAGE_SETUP = "UsePageSetup";
		public const string PAPER_MARGIN_TOP = "PaperMarginTop";
		public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
		public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
		public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
		public const string PAPER_MARGIN_HEADER = "PaperMarginHeader";
		public const string PAPER_MARGIN_FOOTER = "PaperMarginFooter";
		public const string USE_STANDARD_MARGINS = "UseStandardMargins";
		public const string USE_ZOOM = "UseZoom";
		public const string ZOOM = "Zoom";
		public const string FIT_TO_PAGES_TALL = "FitToPagesTall";
		public const string FIT_TO_PAGES_WIDE = "FitToPagesWide";
		public const string DRAWING_COLOR = "DrawingColor";
		public const string DRAFT_QUALITY = "DraftQuality";
		public const string PRINT_COMMENTS = "PrintComments";
		public const string PRINT_CELL_ERRORS = "PrintCellErrors";
		public const string PRINT_GRIDLINES = "PrintGridlines";
		public const string CHART_SIZE = "ChartSize";
		public const string PLOT_SIZE_TYPE = "PlotSizeType";
		public const string MEDIA_NAME = "MediaName";
		public const string MEDIAS = "Medias";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
		public const string PAGE_ORIENTATION = "PageOrientation";
		#endregion

		private System.Windows.Forms.ComboBox comboBoxPageSetup;
		private System.Windows.Forms.Label labelPageSetup;
		private System.Windows.Forms.GroupBox groupBoxPaperMargins;
		private System.Windows.Forms.GroupBox groupBoxPaperSize;
		private System.Windows.Forms.Label labelTop;
		private System.Windows.Forms.Label labelBottom;
		private System.Windows.Forms.Label labelLeft;
		private System.Windows.Forms.Label labelRight;
		private System.Windows.Forms.ComboBox comboBoxPaperSize;
		private System.Windows.Forms.RadioButton radioButtonPortrait;
		private System.Windows.Forms.RadioButton radioButtonLandscape;
		/// <summary>
		/// Page-setup object of the active document, captured in LoadSettings. It is read through
		/// DataHash casts and written by SaveSettings.
		/// </summary>
		APageSetup oPageSetup;
		/// <summary>
		/// Media list taken from the MEDIAS entry. Every element is cast to Media when the paper
		/// size list is built, so a non-Media element fails that block.
		/// </summary>
		ArrayList oMedias;
		private System.Windows.Forms.Label labelFooter;
		private System.Windows.Forms.RadioButton radioButtonAdjustTo;
		private System.Windows.Forms.NumericUpDown numericUpDownAdjustTo;
		private System.Windows.Forms.Label labelAdjustTo;
		private System.Windows.Forms.RadioButton radioButtonFitTo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelHeader;
		private System.Windows.Forms.NumericUpDown numericUpDownTop;
		private System.Windows.Forms.NumericUpDown numericUpDownBottom;
		private System.Windows.Forms.NumericUpDown numericUpDownLeft;
		private System.Windows.Forms.NumericUpDown numericUpDownRight;
		private System.Windows.Forms.NumericUpDown numericUpDownHeader;
		private System.Windows.Forms.NumericUpDown numericUpDownFooter;
		private System.Windows.Forms.CheckBox checkBoxUseStandardMargins;
		private System.Windows.Forms.NumericUpDown numericUpDownFitToPagesWide;
		private System.Windows.Forms.NumericUpDown numericUpDownFitToPagesTall;
		private System.Windows.Forms.CheckBox checkBoxDraftQuality;
		private System.Windows.Forms.RadioButton radioButtonBlackAndWhite;
		private System.Windows.Forms.RadioButton radioButtonColorGrayScale;
		private System.Windows.Forms.ComboBox comboBoxCellErrorsAs;
		private System.Windows.Forms.ComboBox comboBoxComments;
		private System.Windows.Forms.Label labelCellErrorsAs;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.GroupBox groupBoxPrintWorksheet;
		private System.Windows.Forms.CheckBox checkBoxGridlines;
		private System.Windows.Forms.GroupBox groupBoxMiscSettings;
		private System.Windows.Forms.GroupBox groupBoxWorkseetScale;
		private System.Windows.Forms.TextBox textBoxWidth;
		private System.Windows.Forms.TextBox textBoxHeight;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.Label labelWidthInches;
		private System.Windows.Forms.Label labelHeightInches;
		private System.Windows.Forms.GroupBox groupBoxColorSettings;
		private System.Windows.Forms.Button buttonManage;
		bool ignoreChange = false; // This is true when we manually change the page setup combo box, so that the page settings updating does not get triggered
		bool globalsWritable = true; // This is true when we have write access to global page setups
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Caption and help id are set after the controls exist, for the hosting dialog to use.
		/// </summary>
		public ExcelPageSetupTab()
		{
			InitializeComponent();

			Caption = "Page Setup";
			HelpContextID = 50;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Window Designer

		/// <summary>
		/// The margin spinners step by 0.25 with two decimals and keep the default 0 to 100 range.
		/// The zoom spinner runs from 10 to 400 in steps of 10, and the fit-to spinners start at 1.
		/// The three strings put in the setup dropdown here are replaced by PageSetupListItem
		/// entries once LoadSettings rebuilds the list.
		/// </summary>
		private void InitializeComponent()
		{
			comboBoxPageSetup = new System.Windows.Forms.ComboBox();
			labelPageSetup = new System.Windows.Forms.Label();
			groupBoxPaperMargins = new System.Windows.Forms.GroupBox();
			numericUpDownHeader = new System.Windows.Forms.NumericUpDown();
			numericUpDownRight = new System.Windows.Forms.NumericUpDown();
			numericUpDownFooter = new System.Windows.Forms.NumericUpDown();
			numericUpDownLeft = new System.Windows.Forms.NumericUpDown();
			numericUpDownBottom = new System.Windows.Forms.NumericUpDown();
			numericUpDownTop = new System.Windows.Forms.NumericUpDown();
			labelHeader = new System.Windows.Forms.Label();
			labelFooter = new System.Windows.Forms.Label();
			labelRight = new System.Windows.Forms.Label();
			labelLeft = new System.Windows.Forms.Label();
			labelBottom = new System.Windows.Forms.Label();
			labelTop = new System.Windows.Forms.Label();
			checkBoxUseStandardMargins = new System.Windows.Forms.CheckBox();
			groupBoxColorSettings = new System.Windows.Forms.GroupBox();
			radioButtonBlackAndWhite = new System.Windows.Forms.RadioButton();
			radioButtonColorGrayScale = new System.Windows.Forms.RadioButton();
			checkBoxDraftQuality = new System.Windows.Forms.CheckBox();
			groupBoxPaperSize = new System.Windows.Forms.GroupBox();
			labelHeightInches = new System.Windows.Forms.Label();
			labelWidthInches = new System.Windows.Forms.Label();
			labelHeight = new System.Windows.Forms.Label();
			labelWidth = new System.Windows.Forms.Label();
			textBoxHeight = new System.Windows.Forms.TextBox();
			textBoxWidth = new System.Windows.Forms.TextBox();
			radioButtonLandscape = new System.Windows.Forms.RadioButton();
			radioButtonPortrait = new System.Windows.Forms.RadioButton();
			comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			groupBoxWorkseetScale = new System.Windows.Forms.GroupBox();
			label2 = new System.Windows.Forms.Label();
			numericUpDownFitToPagesTall = new System.Windows.Forms.NumericUpDown();
			label1 = new System.Windows.Forms.Label();
			numericUpDownFitToPagesWide = new System.Windows.Forms.NumericUpDown();
			radioButtonFitTo = new System.Windows.Forms.RadioButton();
			labelAdjustTo = new System.Windows.Forms.Label();
			numericUpDownAdjustTo = new System.Windows.Forms.NumericUpDown();
			radioButtonAdjustTo = new System.Windows.Forms.RadioButton();
			groupBoxPrintWorksheet = new System.Windows.Forms.GroupBox();
			labelCellErrorsAs = new System.Windows.Forms.Label();
			comboBoxCellErrorsAs = new System.Windows.Forms.ComboBox();
			labelComments = new System.Windows.Forms.Label();
			comboBoxComments = new System.Windows.Forms.ComboBox();
			checkBoxGridlines = new System.Windows.Forms.CheckBox();
			groupBoxMiscSettings = new System.Windows.Forms.GroupBox();
			buttonManage = new System.Windows.Forms.Button();
			this.groupBoxPaperMargins.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFooter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTop)).BeginInit();
			this.groupBoxColorSettings.SuspendLayout();
			this.groupBoxPaperSize.SuspendLayout();
			this.groupBoxWorkseetScale.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesTall)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesWide)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdjustTo)).BeginInit();
			this.groupBoxPrintWorksheet.SuspendLayout();
			this.groupBoxMiscSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxPageSetup
			// 
			this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSetup.Items.AddRange(new object[] {
                "Default (Excel)",
                "Custom",
                "Global"});
			this.comboBoxPageSetup.Location = new System.Drawing.Point(136, 16);
			this.comboBoxPageSetup.Name = "comboBoxPageSetup";
			this.comboBoxPageSetup.Size = new System.Drawing.Size(240, 25);
			this.comboBoxPageSetup.TabIndex = 0;
			this.comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.pageSetupDropDown_change);
			// 
			// labelPageSetup
			// 
			this.labelPageSetup.Location = new System.Drawing.Point(24, 16);
			this.labelPageSetup.Name = "labelPageSetup";
			this.labelPageSetup.Size = new System.Drawing.Size(96, 25);
			this.labelPageSetup.TabIndex = 1;
			this.labelPageSetup.Text = "Page Setup:";
			this.labelPageSetup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxPaperMargins
			// 
			this.groupBoxPaperMargins.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.numericUpDownHeader,
                this.numericUpDownRight,
                this.numericUpDownFooter,
                this.numericUpDownLeft,
                this.numericUpDownBottom,
                this.numericUpDownTop,
                this.labelHeader,
                this.labelFooter,
                this.labelRight,
                this.labelLeft,
                this.labelBottom,
                this.labelTop,
                this.checkBoxUseStandardMargins});
			this.groupBoxPaperMargins.Location = new System.Drawing.Point(16, 48);
			this.groupBoxPaperMargins.Name = "groupBoxPaperMargins";
			this.groupBoxPaperMargins.Size = new System.Drawing.Size(208, 296);
			this.groupBoxPaperMargins.TabIndex = 2;
			this.groupBoxPaperMargins.TabStop = false;
			this.groupBoxPaperMargins.Text = "Paper Margins";
			// 
			// numericUpDownHeader
			// 
			this.numericUpDownHeader.DecimalPlaces = 2;
			this.numericUpDownHeader.Increment = new System.Decimal(new int[] {
            25,
            0,
            0,
            131072});
			this.numericUpDownHeader.Location = new System.Drawing.Point(104, 176);
			this.numericUpDownHeader.Name = "numericUpDownHeader";
			this.numericUpDownHeader.Size = new System.Drawing.Size(88, 25);
			this.numericUpDownHeader.TabIndex = 18;
			// 
			// numericUpDownRight
			// 
			this.numericUpDownRight.DecimalPlaces = 2;
			this.numericUpDownRight.Increment = new System.Decimal(new int[] {
            25,
            0,
            0,
            131072});
			this.numericUpDownRight.Location = new System.Drawing.Point(104, 128);
			this.numericUpDownRight.Name = "numericUpDownRight";
			this.numericUpDownRight.Size = new System.Drawing.Size(88, 25);
			this.numericUpDownRight.TabIndex = 17;
			// 
			// numericUpDownFooter
			// 
			this.numericUpDownFooter.DecimalPlaces = 2;
			this.numericUpDownFooter.Increment = new System.Decimal(new int[] {
            25,
            0,
            0,
            131072});
			this.numericUpDownFooter.Location = new System.Drawing.Point(104, 208);
			this.numericUpDownFooter.Name = "numericUpDownFooter";
			this.numericUpDownFooter.Size = new System.Drawing.Size(88, 25);
			this.numericUpDownFooter.TabIndex = 16;
			// 
			// numericUpDownLeft
			// 
			this.numericUpDownLeft.DecimalPlaces = 2;
			this.numericUpDownLeft.Increment = new System.Decimal(new int[] {
            25,
            0,
            0,
            131072});
			this.numericUpDownLeft.Location = new System.Drawing.Point(104, 96);
			this.numericUpDownLeft.Name = "numericUpDownLeft";
			this.numericUpDownLeft.Size = new System.Drawing.Size(88, 25);
			this.numericUpDownLeft.TabIndex = 15;
			// 
			// numericUpDownBottom
			// 
			this.numericUpDownBottom.DecimalPlaces = 2;
			this.numericUpDownBottom.Increment = new System.Decimal(new int[] {
            25,
            0,
            0,
            131072});
			this.numericUpDownBottom.Location = new System.Drawing.Point(104, 64);
			this.numericUpDownBottom.Name = "numericUpDownBottom";
			this.numericUpDownBottom.Size = new System.Drawing.Size(88, 25);
			this.numericUpDownBottom.TabIndex = 14;
			// 
			// numericUpDownTop
			// 
			this.numericUpDownTop.DecimalPlaces = 2;
			this.numericUpDownTop.Increment = new System.Decimal(new int[] {
            25,
            0,
            0,
            131072});
			this.numericUpDownTop.Location = new System.Drawing.Point(104, 32);
			this.numericUpDownTop.Name = "numericUpDownTop";
			this.numericUpDownTop.Size = new System.Drawing.Size(88, 25);
			this.numericUpDownTop.TabIndex = 13;
			// 
			// labelHeader
			// 
			this.labelHeader.Location = new System.Drawing.Point(16, 176);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(64, 25);
			this.labelHeader.TabIndex = 11;
			this.labelHeader.Text = "Header:";
			this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelFooter
			// 
			this.labelFooter.Location = new System.Drawing.Point(16, 208);
			this.labelFooter.Name = "labelFooter";
			this.labelFooter.Size = new System.Drawing.Size(64, 25);
			this.labelFooter.TabIndex = 9;
			this.labelFooter.Text = "Footer:";
			this.labelFooter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelRight
			// 
			this.labelRight.Location = new System.Drawing.Point(16, 128);
			this.labelRight.Name = "labelRight";
			this.labelRight.Size = new System.Drawing.Size(80, 25);
			this.labelRight.TabIndex = 3;
			this.labelRight.Text = "Right:";
			this.labelRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelLeft
			// 
			this.labelLeft.Location = new System.Drawing.Point(16, 96);
			this.labelLeft.Name = "labelLeft";
			this.labelLeft.Size = new System.Drawing.Size(80, 25);
			this.labelLeft.TabIndex = 2;
			this.labelLeft.Text = "Left:";
			this.labelLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelBottom
			// 
			this.labelBottom.Location = new System.Drawing.Point(16, 64);
			this.labelBottom.Name = "labelBottom";
			this.labelBottom.Size = new System.Drawing.Size(80, 25);
			this.labelBottom.TabIndex = 1;
			this.labelBottom.Text = "Bottom:";
			this.labelBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelTop
			// 
			this.labelTop.Location = new System.Drawing.Point(16, 32);
			this.labelTop.Name = "labelTop";
			this.labelTop.Size = new System.Drawing.Size(80, 25);
			this.labelTop.TabIndex = 0;
			this.labelTop.Text = "Top:";
			this.labelTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxUseStandardMargins
			// 
			this.checkBoxUseStandardMargins.Location = new System.Drawing.Point(16, 256);
			this.checkBoxUseStandardMargins.Name = "checkBoxUseStandardMargins";
			this.checkBoxUseStandardMargins.Size = new System.Drawing.Size(184, 24);
			this.checkBoxUseStandardMargins.TabIndex = 9;
			this.checkBoxUseStandardMargins.Text = "Use Standard Margins";
			this.checkBoxUseStandardMargins.CheckedChanged += new System.EventHandler(this.checkBoxUseStandardMargins_CheckedChanged);
			// 
			// groupBoxColorSettings
			// 
			this.groupBoxColorSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.radioButtonBlackAndWhite,
                this.radioButtonColorGrayScale});
			this.groupBoxColorSettings.Location = new System.Drawing.Point(16, 352);
			this.groupBoxColorSettings.Name = "groupBoxColorSettings";
			this.groupBoxColorSettings.Size = new System.Drawing.Size(208, 112);
			this.groupBoxColorSettings.TabIndex = 5;
			this.groupBoxColorSettings.TabStop = false;
			this.groupBoxColorSettings.Text = "Color Settings";
			// 
			// radioButtonBlackAndWhite
			// 
			this.radioButtonBlackAndWhite.Location = new System.Drawing.Point(16, 64);
			this.radioButtonBlackAndWhite.Name = "radioButtonBlackAndWhite";
			this.radioButtonBlackAndWhite.Size = new System.Drawing.Size(152, 25);
			this.radioButtonBlackAndWhite.TabIndex = 2;
			this.radioButtonBlackAndWhite.Text = "Black and White";
			// 
			// radioButtonColorGrayScale
			// 
			this.radioButtonColorGrayScale.Location = new System.Drawing.Point(16, 32);
			this.radioButtonColorGrayScale.Name = "radioButtonColorGrayScale";
			this.radioButtonColorGrayScale.Size = new System.Drawing.Size(152, 25);
			this.radioButtonColorGrayScale.TabIndex = 1;
			this.radioButtonColorGrayScale.Text = "Color / Gray Scale";
			// 
			// checkBoxDraftQuality
			// 
			this.checkBoxDraftQuality.Location = new System.Drawing.Point(16, 72);
			this.checkBoxDraftQuality.Name = "checkBoxDraftQuality";
			this.checkBoxDraftQuality.Size = new System.Drawing.Size(128, 25);
			this.checkBoxDraftQuality.TabIndex = 1;
			this.checkBoxDraftQuality.Text = "Draft quality";
			// 
			// groupBoxPaperSize
			// 
			this.groupBoxPaperSize.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.labelHeightInches,
                this.labelWidthInches,
                this.labelHeight,
                this.labelWidth,
                this.textBoxHeight,
                this.textBoxWidth,
                this.radioButtonLandscape,
                this.radioButtonPortrait,
                this.comboBoxPaperSize});
			this.groupBoxPaperSize.Location = new System.Drawing.Point(240, 48);
			this.groupBoxPaperSize.Name = "groupBoxPaperSize";
			this.groupBoxPaperSize.Size = new System.Drawing.Size(464, 144);
			this.groupBoxPaperSize.TabIndex = 5;
			this.groupBoxPaperSize.TabStop = false;
			this.groupBoxPaperSize.Text = "Paper Size";
			// 
			// labelHeightInches
			// 
			this.labelHeightInches.Location = new System.Drawing.Point(368, 96);
			this.labelHeightInches.Name = "labelHeightInches";
			this.labelHeightInches.Size = new System.Drawing.Size(72, 25);
			this.labelHeightInches.TabIndex = 12;
			this.labelHeightInches.Text = "Inches";
			this.labelHeightInches.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelWidthInches
			// 
			this.labelWidthInches.Location = new System.Drawing.Point(368, 64);
			this.labelWidthInches.Name = "labelWidthInches";
			this.labelWidthInches.Size = new System.Drawing.Size(72, 25);
			this.labelWidthInches.TabIndex = 11;
			this.labelWidthInches.Text = "Inches";
			this.labelWidthInches.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelHeight
			// 
			this.labelHeight.Location = new System.Drawing.Point(208, 96);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(64, 25);
			this.labelHeight.TabIndex = 10;
			this.labelHeight.Text = "Height:";
			this.labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelWidth
			// 
			this.labelWidth.Location = new System.Drawing.Point(200, 64);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(72, 25);
			this.labelWidth.TabIndex = 9;
			this.labelWidth.Text = "Width:";
			this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.Location = new System.Drawing.Point(280, 96);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(80, 25);
			this.textBoxHeight.TabIndex = 8;
			this.textBoxHeight.Text = "";
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.Location = new System.Drawing.Point(280, 64);
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(80, 25);
			this.textBoxWidth.TabIndex = 7;
			this.textBoxWidth.Text = "";
			// 
			// radioButtonLandscape
			// 
			this.radioButtonLandscape.Location = new System.Drawing.Point(64, 96);
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.Size = new System.Drawing.Size(112, 25);
			this.radioButtonLandscape.TabIndex = 6;
			this.radioButtonLandscape.Text = "Landscape";
			// 
			// radioButtonPortrait
			// 
			this.radioButtonPortrait.Location = new System.Drawing.Point(64, 64);
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.Size = new System.Drawing.Size(112, 25);
			this.radioButtonPortrait.TabIndex = 5;
			this.radioButtonPortrait.Text = "Portrait";
			// 
			// comboBoxPaperSize
			// 
			this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPaperSize.Location = new System.Drawing.Point(16, 32);
			this.comboBoxPaperSize.Name = "comboBoxPaperSize";
			this.comboBoxPaperSize.Size = new System.Drawing.Size(432, 25);
			this.comboBoxPaperSize.TabIndex = 0;
			this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
			// 
			// groupBoxWorkseetScale
			// 
			this.groupBoxWorkseetScale.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.label2,
                this.numericUpDownFitToPagesTall,
                this.label1,
                this.numericUpDownFitToPagesWide,
                this.radioButtonFitTo,
                this.labelAdjustTo,
                this.numericUpDownAdjustTo,
                this.radioButtonAdjustTo});
			this.groupBoxWorkseetScale.Location = new System.Drawing.Point(240, 352);
			this.groupBoxWorkseetScale.Name = "groupBoxWorkseetScale";
			this.groupBoxWorkseetScale.Size = new System.Drawing.Size(464, 112);
			this.groupBoxWorkseetScale.TabIndex = 7;
			this.groupBoxWorkseetScale.TabStop = false;
			this.groupBoxWorkseetScale.Text = "Worksheet Scale";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(400, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 25);
			this.label2.TabIndex = 7;
			this.label2.Text = "tall";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDownFitToPagesTall
			// 
			this.numericUpDownFitToPagesTall.Location = new System.Drawing.Point(328, 64);
			this.numericUpDownFitToPagesTall.Name = "numericUpDownFitToPagesTall";
			this.numericUpDownFitToPagesTall.Size = new System.Drawing.Size(64, 25);
			this.numericUpDownFitToPagesTall.TabIndex = 6;
			this.numericUpDownFitToPagesTall.Value = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(200, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 25);
			this.label1.TabIndex = 5;
			this.label1.Text = "page(s) wide by";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDownFitToPagesWide
			// 
			this.numericUpDownFitToPagesWide.Location = new System.Drawing.Point(128, 64);
			this.numericUpDownFitToPagesWide.Name = "numericUpDownFitToPagesWide";
			this.numericUpDownFitToPagesWide.Size = new System.Drawing.Size(64, 25);
			this.numericUpDownFitToPagesWide.TabIndex = 4;
			this.numericUpDownFitToPagesWide.Value = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// radioButtonFitTo
			// 
			this.radioButtonFitTo.Location = new System.Drawing.Point(16, 64);
			this.radioButtonFitTo.Name = "radioButtonFitTo";
			this.radioButtonFitTo.Size = new System.Drawing.Size(104, 25);
			this.radioButtonFitTo.TabIndex = 3;
			this.radioButtonFitTo.Text = "Fit to:";
			// 
			// labelAdjustTo
			// 
			this.labelAdjustTo.Location = new System.Drawing.Point(200, 32);
			this.labelAdjustTo.Name = "labelAdjustTo";
			this.labelAdjustTo.Size = new System.Drawing.Size(120, 25);
			this.labelAdjustTo.TabIndex = 2;
			this.labelAdjustTo.Text = "% normal size";
			this.labelAdjustTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDownAdjustTo
			// 
			this.numericUpDownAdjustTo.Increment = new System.Decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownAdjustTo.Location = new System.Drawing.Point(128, 32);
			this.numericUpDownAdjustTo.Maximum = new System.Decimal(new int[] {
            400,
            0,
            0,
            0});
			this.numericUpDownAdjustTo.Minimum = new System.Decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownAdjustTo.Name = "numericUpDownAdjustTo";
			this.numericUpDownAdjustTo.Size = new System.Drawing.Size(64, 25);
			this.numericUpDownAdjustTo.TabIndex = 1;
			this.numericUpDownAdjustTo.Value = new System.Decimal(new int[] {
            100,
            0,
            0,
            0});
			// 
			// radioButtonAdjustTo
			// 
			this.radioButtonAdjustTo.Location = new System.Drawing.Point(16, 32);
			this.radioButtonAdjustTo.Name = "radioButtonAdjustTo";
			this.radioButtonAdjustTo.Size = new System.Drawing.Size(104, 25);
			this.radioButtonAdjustTo.TabIndex = 0;
			this.radioButtonAdjustTo.Text = "Adjust to:";
			// 
			// groupBoxPrintWorksheet
			// 
			this.groupBoxPrintWorksheet.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.labelCellErrorsAs,
                this.comboBoxCellErrorsAs,
                this.labelComments,
                this.comboBoxComments});
			this.groupBoxPrintWorksheet.Location = new System.Drawing.Point(240, 200);
			this.groupBoxPrintWorksheet.Name = "groupBoxPrintWorksheet";
			this.groupBoxPrintWorksheet.Size = new System.Drawing.Size(288, 144);
			this.groupBoxPrintWorksheet.TabIndex = 13;
			this.groupBoxPrintWorksheet.TabStop = false;
			this.groupBoxPrintWorksheet.Text = "Print Worksheet";
			// 
			// labelCellErrorsAs
			// 
			this.labelCellErrorsAs.Location = new System.Drawing.Point(16, 72);
			this.labelCellErrorsAs.Name = "labelCellErrorsAs";
			this.labelCellErrorsAs.Size = new System.Drawing.Size(104, 25);
			this.labelCellErrorsAs.TabIndex = 10;
			this.labelCellErrorsAs.Text = "Cell errors as:";
			this.labelCellErrorsAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxCellErrorsAs
			// 
			this.comboBoxCellErrorsAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCellErrorsAs.Items.AddRange(new object[] {
                "displayed",
                "<blank>",
                "--",
                "#N/A"});
			this.comboBoxCellErrorsAs.Location = new System.Drawing.Point(120, 72);
			this.comboBoxCellErrorsAs.MaxDropDownItems = 4;
			this.comboBoxCellErrorsAs.Name = "comboBoxCellErrorsAs";
			this.comboBoxCellErrorsAs.Size = new System.Drawing.Size(152, 25);
			this.comboBoxCellErrorsAs.TabIndex = 9;
			// 
			// labelComments
			// 
			this.labelComments.Location = new System.Drawing.Point(16, 32);
			this.labelComments.Name = "labelComments";
			this.labelComments.Size = new System.Drawing.Size(96, 25);
			this.labelComments.TabIndex = 8;
			this.labelComments.Text = "Comments:";
			this.labelComments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxComments
			// 
			this.comboBoxComments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxComments.Items.AddRange(new object[] {
                "(None)",
                "At end of sheet",
                "As displayed on sheet"});
			this.comboBoxComments.Location = new System.Drawing.Point(120, 32);
			this.comboBoxComments.MaxDropDownItems = 3;
			this.comboBoxComments.Name = "comboBoxComments";
			this.comboBoxComments.Size = new System.Drawing.Size(152, 25);
			this.comboBoxComments.TabIndex = 7;
			// 
			// checkBoxGridlines
			// 
			this.checkBoxGridlines.Location = new System.Drawing.Point(16, 32);
			this.checkBoxGridlines.Name = "checkBoxGridlines";
			this.checkBoxGridlines.Size = new System.Drawing.Size(128, 25);
			this.checkBoxGridlines.TabIndex = 6;
			this.checkBoxGridlines.Text = "Gridlines";
			// 
			// groupBoxMiscSettings
			// 
			this.groupBoxMiscSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.checkBoxGridlines,
                this.checkBoxDraftQuality});
			this.groupBoxMiscSettings.Location = new System.Drawing.Point(544, 200);
			this.groupBoxMiscSettings.Name = "groupBoxMiscSettings";
			this.groupBoxMiscSettings.Size = new System.Drawing.Size(160, 144);
			this.groupBoxMiscSettings.TabIndex = 14;
			this.groupBoxMiscSettings.TabStop = false;
			this.groupBoxMiscSettings.Text = "Misc Settings";
			// 
			// buttonManage
			// 
			this.buttonManage.Location = new System.Drawing.Point(392, 14);
			this.buttonManage.Name = "buttonManage";
			this.buttonManage.Size = new System.Drawing.Size(88, 28);
			this.buttonManage.TabIndex = 15;
			this.buttonManage.Text = "Manage...";
			this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
			// 
			// ExcelPageSetupTab
			// 
			this.Controls.Add(this.buttonManage);
			this.Controls.Add(this.groupBoxMiscSettings);
			this.Controls.Add(this.groupBoxPrintWorksheet);
			this.Controls.Add(this.groupBoxWorkseetScale);
			this.Controls.Add(this.groupBoxPaperSize);
			this.Controls.Add(this.groupBoxPaperMargins);
			this.Controls.Add(this.labelPageSetup);
			this.Controls.Add(this.comboBoxPageSetup);
			this.Controls.Add(this.groupBoxColorSettings);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ExcelPageSetupTab";
			this.groupBoxPaperMargins.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFooter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTop)).EndInit();
			this.groupBoxColorSettings.ResumeLayout(false);
			this.groupBoxPaperSize.ResumeLayout(false);
			this.groupBoxWorkseetScale.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesTall)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFitToPagesWide)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdjustTo)).EndInit();
			this.groupBoxPrintWorksheet.ResumeLayout(false);
			this.groupBoxMiscSettings.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Plugin Overriden Methods
		public override void LoadSettings()
		{
			// Do the following when we switch tools
			oPageSetup = m_oPlugin.GetActiveDoc().PageSetup;
			// The cast assumes the MEDIAS entry holds an ArrayList; anything else throws here,
			// before the dropdown is built.
			oMedias = (ArrayList)oPageSetup.Get(MEDIAS);

			// Raised so that rebuilding the list and setting SelectedIndex below do not reach the
			// selection handler, which would re-initialize the page setup and overwrite the stored
			// values.
			ignoreChange = true;
			pageSetupDropDown_change();

			// Maps the stored setup kind to a dropdown index. Index 0 is native and 1 is custom;
			// globals start at 2, in the order pageSetupDropDown_change added them. An unknown
			// kind leaves the selection untouched.
			switch (oPageSetup.GetInt(USE_PAGE_SETUP)) {
				case ((int)pbPageSetupTypeEnu.pbNativePageSetup):
					comboBoxPageSetup.SelectedIndex = 0;
					break;
				case ((int)pbPageSetupTypeEnu.pbCustomPageSetup):
					comboBoxPageSetup.SelectedIndex = 1;
					break;
				case ((int)pbPageSetupTypeEnu.pbGlobalPageSetup):
					bool found = false;
					string name = oPageSetup.GetString("GlobalPageSetupSelected");
					// The global is found by name. For example, a stored name matching the third
					// global selects index 4.
					for ( int i=2; i < comboBoxPageSetup.Items.Count; i++ ) {
						if (((PageSetupListItem)comboBoxPageSetup.Items[i]).Name == name) {
							comboBoxPageSetup.SelectedIndex = i; found = true; break;
						}
					}
					// A global whose name is no longer listed falls back to the native entry.
					if (!found) comboBoxPageSetup.SelectedIndex = 0;
					break;
			}
			
			ignoreChange = false;
			// Runs only after the flag is lowered, so the controls show whatever the stored setup
			// holds, without re-initializing it.
			OnViewGroupChange();
		}

		/// <summary> The global page setup list is reloaded which allows the management dialogs to add/remove from it. </summary>
		private void pageSetupDropDown_change()
		{
			try
			{
				// Writability is checked on every rebuild, so the Manage button and the read-only
				// flag of each global item follow the current access.
				globalsWritable = APageSetup.IsGlobalWritable(m_oPlugin.GlobalConversionSettings.AppName);
				buttonManage.Enabled = globalsWritable;
				comboBoxPageSetup.Items.Clear();
				String nativeName = oPageSetup.NativePageSetupName;
				// The native and custom entries always come first, which the index 0 and 1 checks
				// throughout the class rely on.
				comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup, nativeName, -1, false));
				comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));

				// refresh global page setup list
				String[] names = oPageSetup.GlobalPageSetupNames;
				oPageSetup.LoadGlobalPageSetups(m_oPlugin.GetActiveDoc());
				// Each global item keeps its position in the names array. Any exception in the
				// rebuild is swallowed, which can leave the list with only the fixed entries or
				// empty.
				for (int i = 0; i < names.Length; i++)
					comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup, names[i], i, !globalsWritable));
			}
			catch (Exception) { }
		}

		public override void OnCancel(object sender, EventArgs e)
		{
			// Discards the edits made while the tab was open.
			oPageSetup.Restore();
		}

		public override void OnOk(object sender, EventArgs e)
		{
			// SaveSettings must run before Update so that Update sees the values from the controls
			// together with the selected item's name.
			SaveSettings();
			ANativeDoc activeDoc = m_oPlugin.GetActiveDoc();
			activeDoc.PageSetup.Update(activeDoc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
		}
		#endregion
		#region Event Handling

		/// <summary> Event handler for this.checkBoxUseStandardMargins.CheckedChanged. </summary>
		private void checkBoxUseStandardMargins_CheckedChanged(object sender, EventArgs e) {
			bool enable;
			// Checking the box loads the native margins into the spinners and locks them;
			// unchecking only unlocks them. Setting Checked from OnViewGroupChange also lands here
			// when the value changes.
			if (checkBoxUseStandardMargins.Checked) {
				enable = false;

				ANativeDoc activeDoc = m_oPlugin.GetActiveDoc();
				// The document is switched to the native setup only long enough to read its
				// margins. The margins are read from oPageSetup, which LoadSettings took from the
				// active document's PageSetup.
				activeDoc.PageSetup.Initialize(activeDoc, pbPageSetupTypeEnu.pbNativePageSetup);

				// Points divided by 72 give inches; 54 points shows as 0.75. A value above 7200
				// points exceeds the spinner's maximum of 100, and the setter throws, with no
				// catch in this handler.
				numericUpDownTop.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_TOP) / 72);
				numericUpDownBottom.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_BOTTOM) / 72);
				numericUpDownLeft.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_LEFT) / 72);
				numericUpDownRight.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_RIGHT) / 72);
				numericUpDownHeader.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_HEADER) / 72);
				numericUpDownFooter.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_FOOTER) / 72);

				// Puts the document back on the setup chosen in the dropdown, so that only the
				// spinner values keep the native margins.
				switch (comboBoxPageSetup.SelectedIndex) {
					case 0: activeDoc.PageSetup.Initialize(activeDoc, pbPageSetupTypeEnu.pbNativePageSetup); break;
					case 1: activeDoc.PageSetup.Initialize(activeDoc, pbPageSetupTypeEnu.pbCustomPageSetup); break;
					default: activeDoc.PageSetup.InitalizeGlobal(activeDoc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name); break;
				}
			} else {
				enable = true;
			}
			numericUpDownTop.Enabled = enable;
			numericUpDownBottom.Enabled = enable;
			numericUpDownLeft.Enabled = enable;
			numericUpDownRight.Enabled = enable;
			numericUpDownHeader.Enabled = enable;
			numericUpDownFooter.Enabled = enable;
		}

		/// <summary> Event handler for this.comboBoxPageSetup.SelectedIndexChanged.
		/// temporarily sets the active doc's page setup to the one chosen in dropdown </summary>
		private void pageSetupDropDown_change(object sender, EventArgs e) {
			// Set while the list is being rebuilt or reselected in code, so only user choices
			// re-initialize the setup.
			if (ignoreChange) return; // ignore first change event

			ANativeDoc activeDoc = m_oPlugin.GetActiveDoc();
			// Native and custom setups are initialized by kind, and a global by its item name.
			// OnViewGroupChange then reloads every control from the result.
			switch (comboBoxPageSetup.SelectedIndex) {
				case 0: activeDoc.PageSetup.Initialize(activeDoc, pbPageSetupTypeEnu.pbNativePageSetup); break;
				case 1: activeDoc.PageSetup.Initialize(activeDoc, pbPageSetupTypeEnu.pbCustomPageSetup); break;
				default: activeDoc.PageSetup.InitalizeGlobal(activeDoc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name); break;
			}
			OnViewGroupChange();
		}

		private void comboBoxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A new paper size only changes which size and orientation controls are usable and
			// what they show.
			OnMediasChanged();
		}
		#endregion
		#region Event Handlers End Up Sending These
		/// <summary> Loads all setting values from page setup and updated all GUI elements. </summary>
		private void OnViewGroupChange()
		{
			// Each setting group has its own try block, so a bad value in one group is logged and
			// the other groups still load. The outer block makes sure the log section begun here
			// is always ended.
			try {
				Mirilix.SDK.PushbuttonPub.log.Begin("ExcelPageSetupTab.HandleSettings()");
				// Margins are stored in points and shown in inches. A margin outside the spinner
				// range throws, which skips the rest of this block, including the standard-margins
				// check box.
				try {
					// margins
					numericUpDownTop.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_TOP) / 72);
					numericUpDownBottom.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_BOTTOM) / 72);
					numericUpDownLeft.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_LEFT) / 72);
					numericUpDownRight.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_RIGHT) / 72);
					numericUpDownHeader.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_HEADER) / 72);
					numericUpDownFooter.Value = (decimal)(((DataHash)oPageSetup).GetDouble(PAPER_MARGIN_FOOTER) / 72);
					// Changing this value fires checkBoxUseStandardMargins_CheckedChanged, which
					// re-initializes the setup twice and may replace the spinner values just set.
					checkBoxUseStandardMargins.Checked = ((DataHash)oPageSetup).GetBool(USE_STANDARD_MARGINS);
				} catch (Exception exc) { Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Margins", exc); }

				// color
				try {
					// Any value other than monochrome, including unknown ones, shows as color or
					// gray scale.
					int drawingColor = ((DataHash)oPageSetup).GetInt(DRAWING_COLOR);
					switch (drawingColor) {
						case ((int)pbPaperDrawingColorEnu.COLOR):
							radioButtonColorGrayScale.Checked = true;
							break;
						case ((int)pbPaperDrawingColorEnu.MONOCHROME):
							radioButtonBlackAndWhite.Checked = true;
							break;
						default:
							radioButtonColorGrayScale.Checked = true;
							break;
					}
				} catch (Exception exc) { Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Color", exc); }

				// quality
				try { checkBoxDraftQuality.Checked = ((DataHash)oPageSetup).GetBool(DRAFT_QUALITY);
				} catch (Exception exc) { Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Quality", exc); }

				try {
					// The switch maps Excel's print location to the dropdown order: none is 0,
					// sheet end is 1 and in place is 2. Unknown values and read failures fall back
					// to none.
					Excel.XlPrintLocation printComments = (Excel.XlPrintLocation)((DataHash)oPageSetup).GetInt(PRINT_COMMENTS);
					switch (printComments) {
						case Excel.XlPrintLocation.xlPrintInPlace:
							comboBoxComments.SelectedIndex = 2; break;
						case Excel.XlPrintLocation.xlPrintNoComments:
							comboBoxComments.SelectedIndex = 0; break;
						case Excel.XlPrintLocation.xlPrintSheetEnd:
							comboBoxComments.SelectedIndex = 1; break;
						default:
							comboBoxComments.SelectedIndex = 0; break;
					}
				}
				catch (Exception exc) { comboBoxComments.SelectedIndex = 0; Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Print Comments", exc); }

				try {
					// The dropdown order matches the error styles: displayed, blank, dash, then
					// #N/A. Anything else shows as displayed.
					Excel.XlPrintErrors printErrors = (Excel.XlPrintErrors)((DataHash)oPageSetup).GetInt(PRINT_CELL_ERRORS);
					switch (printErrors) {
						case Excel.XlPrintErrors.xlPrintErrorsDisplayed:
							comboBoxCellErrorsAs.SelectedIndex = 0; break;
						case Excel.XlPrintErrors.xlPrintErrorsBlank:
							comboBoxCellErrorsAs.SelectedIndex = 1; break;
						case Excel.XlPrintErrors.xlPrintErrorsDash:
							comboBoxCellErrorsAs.SelectedIndex = 2; break;
						case Excel.XlPrintErrors.xlPrintErrorsNA:
							comboBoxCellErrorsAs.SelectedIndex = 3; break;
						default:
							comboBoxCellErrorsAs.SelectedIndex = 0; break;
					}
				} catch (Exception exc) { comboBoxCellErrorsAs.SelectedIndex = 0; Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Print Cell Errors", exc); }

				// gridlines
				try { checkBoxGridlines.Checked = ((DataHash)oPageSetup).GetBool(PRINT_GRIDLINES);
				} catch (Exception exc) { Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Gridlines", exc); }

				// scale
				try {
					// The zoom must lie within 10 to 400, and the fit counts within 0 to 100, or
					// the setter throws. That skips the remaining assignments and the choice
					// between the two radio buttons.
					numericUpDownAdjustTo.Value = ((DataHash)oPageSetup).GetInt(ZOOM);
					numericUpDownFitToPagesTall.Value = ((DataHash)oPageSetup).GetInt(FIT_TO_PAGES_TALL);
					numericUpDownFitToPagesWide.Value = ((DataHash)oPageSetup).GetInt(FIT_TO_PAGES_WIDE);
					// The choice between the two modes is stored as a separate flag, so both sets
					// of numbers are kept whichever mode is active.
					if (((DataHash)oPageSetup).GetBool(USE_ZOOM)) radioButtonAdjustTo.Checked = true;
					else radioButtonFitTo.Checked = true;
				} catch (Exception exc) { Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling Scale", exc); }
				
				// paper size
				try {
					// The list is rebuilt from oMedias each time, with "Default" fixed at index 0
					// and only media marked Display after it. A stored named media that is hidden
					// therefore cannot be selected.
					comboBoxPaperSize.Items.Clear();
					comboBoxPaperSize.Items.Add("Default");
					foreach (Media media in oMedias)
						if (media.Display) comboBoxPaperSize.Items.Add(media);
					comboBoxPaperSize.SelectedIndex = 0;

					// For a named size, a media name not found in the list leaves the selection on
					// "Default" set just above.
					int type = ((DataHash)oPageSetup).GetInt(PLOT_SIZE_TYPE);
					switch (type) {
						case ((int)pbPageSettingsPlotSizeEnu.DEFAULT):// default
							comboBoxPaperSize.SelectedIndex = 0;
							break;
						case ((int)pbPageSettingsPlotSizeEnu.NAMED): //medias by medianame
							string name = ((DataHash)oPageSetup).GetString(MEDIA_NAME);
							for (int i = 1; i < comboBoxPaperSize.Items.Count; i++) {
								if (name == ((Media)comboBoxPaperSize.Items[i]).MediaName) {
									comboBoxPaperSize.SelectedIndex = i; break;
								}
							}
							break;
						case ((int)pbPageSettingsPlotSizeEnu.CUSTOM): // custom size in inches
							comboBoxPaperSize.SelectedIndex = 0;
							// Custom sizes have no list entry, so they select "Default" and show
							// the stored points as inches, for example 792 points as 11.
							textBoxWidth.Text = (((DataHash)oPageSetup).GetDouble(PAPER_WIDTH) / 72).ToString();
							m_oPlugin.OnTextFormat(textBoxWidth);
							textBoxHeight.Text = (((DataHash)oPageSetup).GetDouble(PAPER_HEIGHT) / 72).ToString();
							m_oPlugin.OnTextFormat(textBoxHeight);
							break;
					}
					// Guards against an empty selection before the orientation is read.
					if (comboBoxPaperSize.SelectedItem == null)
						comboBoxPaperSize.SelectedItem = comboBoxPaperSize.Items[0];

					int pageOrient = ((DataHash)oPageSetup).GetInt(PAGE_ORIENTATION);
					// An orientation of 2 means landscape, and every other value means portrait,
					// matching the 1 and 2 written by SaveSettings.
					if (pageOrient == 2) radioButtonLandscape.Checked = true;
					else radioButtonPortrait.Checked = true;
				} catch (Exception exc) { Mirilix.SDK.PushbuttonPub.log.Err((String)null, "Error Handling PaperSize", exc); }
				
				// Runs after all values are loaded. OnEnableSettings sets the enabled state of the
				// group boxes, and OnMediasChanged then sets the size and orientation controls
				// inside them.
				OnEnableSettings();
				OnMediasChanged();
			} catch (Exception exc) {
				Mirilix.SDK.PushbuttonPub.log.Err((String)null, (String)null, exc);
			} finally {
				Mirilix.SDK.PushbuttonPub.log.End();
			}
		}
		#endregion
		#region Helper Functions
		/// <summary> If the selected page setup is custom it enables all the controls. </summary>
		private void OnEnableSettings()
		{
			bool enable = false;
			switch (comboBoxPageSetup.SelectedIndex)
			{
				case 0: // native
					enable = false;
					break;
				case 1: // custom
					enable = true;
					break;
				// A global setup is editable only when the globals are writable, while the native
				// setup is never editable here.
				default: // global selected
					enable = globalsWritable;
					break;
			}

			// Only top-level controls are touched, so the group boxes carry the enabled state down
			// to the controls inside them.
			foreach (System.Windows.Forms.Control control in this.Controls) {
				control.Visible = true;
				control.Enabled = enable;
			}

			// The dropdown must stay usable in every case so the user can leave a locked setup,
			// and Manage follows global write access.
			comboBoxPageSetup.Enabled = true;
			buttonManage.Enabled = globalsWritable;

			if (enable) {
				groupBoxWorkseetScale.Text = "Worksheet scale";
			}
		}
		
		/// <summary> Enables/disables some media settings based on media type. </summary>
		private void OnMediasChanged()
		{
			// Setting the index here raises SelectedIndexChanged, which calls this method once
			// more with index 0.
			if (comboBoxPaperSize.SelectedIndex == -1)
				comboBoxPaperSize.SelectedIndex = 0;

			// "Default" has no fixed size, so orientation and the size boxes are disabled and
			// cleared.
			if (comboBoxPaperSize.SelectedIndex == 0) { // default
				radioButtonLandscape.Enabled = false;
				radioButtonPortrait.Enabled = false;
				textBoxWidth.Text = "";
				textBoxHeight.Text = "";
				textBoxWidth.Enabled = false;
				textBoxHeight.Enabled = false;
			} else { // custom
				radioButtonLandscape.Enabled = true;
				radioButtonPortrait.Enabled = true;
				// set landscape or portrait
				int type = ((DataHash)oPageSetup).GetInt(PAGE_ORIENTATION);
				// For a listed media, the orientation comes from the stored setup rather than from
				// the radio buttons.
				if (type == 2) radioButtonLandscape.Checked = true;
				else radioButtonPortrait.Checked = true;
				// Media width and height are shown as held by the Media item, with no conversion
				// by 72; SaveSettings multiplies them by 72 to store points.
				textBoxWidth.Text = ((Media)comboBoxPaperSize.SelectedItem).Width.ToString();
				m_oPlugin.OnTextFormat(textBoxWidth);
				textBoxHeight.Text = ((Media)comboBoxPaperSize.SelectedItem).Height.ToString();
				m_oPlugin.OnTextFormat(textBoxHeight);
				textBoxWidth.Enabled = false;// can't change
				textBoxHeight.Enabled = false;
			}
		}

		/// <summary> Save the GUI setting to oPageSetup in memory. </summary>
		private void SaveSettings()
		{
			// no native setup... they save their own settings
			switch (comboBoxPageSetup.SelectedIndex) {
				// Only the kind is recorded for the native setup, and the method returns before
				// any control value is written.
				case 0: ((DataHash)oPageSetup).Set(USE_PAGE_SETUP, ((int)pbPageSetupTypeEnu.pbNativePageSetup)); return;
				// Custom setups, like globals, fall through to write every value. Spinner inches
				// are multiplied by 72, so a 0.75 inch top margin is stored as 54 points.
				case 1: ((DataHash)oPageSetup).Set(USE_PAGE_SETUP, ((int)pbPageSetupTypeEnu.pbCustomPageSetup)); break;
				default:
					((DataHash)oPageSetup).Set(USE_PAGE_SETUP, ((int)pbPageSetupTypeEnu.pbGlobalPageSetup));
					((DataHash)oPageSetup).Set("GlobalPageSetupSelected", ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
					break;
			}

			// margins
			((DataHash)oPageSetup).Set(PAPER_MARGIN_BOTTOM, (Decimal.ToDouble(numericUpDownBottom.Value) * 72));
			((DataHash)oPageSetup).Set(PAPER_MARGIN_TOP, (Decimal.ToDouble(numericUpDownTop.Value) * 72));
			((DataHash)oPageSetup).Set(PAPER_MARGIN_RIGHT, (Decimal.ToDouble(numericUpDownRight.Value) * 72));
			((DataHash)oPageSetup).Set(PAPER_MARGIN_LEFT, (Decimal.ToDouble(numericUpDownLeft.Value) * 72));
			((DataHash)oPageSetup).Set(PAPER_MARGIN_HEADER, (Decimal.ToDouble(numericUpDownHeader.Value) * 72));
			((DataHash)oPageSetup).Set(PAPER_MARGIN_FOOTER, (Decimal.ToDouble(numericUpDownFooter.Value) * 72));
			((DataHash)oPageSetup).Set(USE_STANDARD_MARGINS, checkBoxUseStandardMargins.Checked ? "1" : "0");

			// scale
			((DataHash)oPageSetup).Set(USE_ZOOM, radioButtonAdjustTo.Checked ? "1" : "0");
			((DataHash)oPageSetup).Set(ZOOM, Decimal.ToInt32(numericUpDownAdjustTo.Value));
			((DataHash)oPageSetup).Set(FIT_TO_PAGES_TALL, Decimal.ToInt32(numericUpDownFitToPagesTall.Value));
			((DataHash)oPageSetup).Set(FIT_TO_PAGES_WIDE, Decimal.ToInt32(numericUpDownFitToPagesWide.Value));

			// color
			((DataHash)oPageSetup).Set(DRAWING_COLOR, radioButtonBlackAndWhite.Checked ? "1" : "0");
			((DataHash)oPageSetup).Set(DRAFT_QUALITY, checkBoxDraftQuality.Checked ? "1" : "0");

			// The dropdown index is written as the number itself. The trailing notes give the
			// error style each number stands for, and any other index is stored as 0.
			switch (comboBoxCellErrorsAs.SelectedIndex) {
				case 0: ((DataHash)oPageSetup).Set(PRINT_CELL_ERRORS, 0); break; // xlPrintErrorsDisplayed
				case 1: ((DataHash)oPageSetup).Set(PRINT_CELL_ERRORS, 1); break; // xlPrintErrorsBlank
				case 2: ((DataHash)oPageSetup).Set(PRINT_CELL_ERRORS, 2); break; // xlPrintErrorsDash
				case 3: ((DataHash)oPageSetup).Set(PRINT_CELL_ERRORS, 3); break; // xlPrintErrorsNA
				default: ((DataHash)oPageSetup).Set(PRINT_CELL_ERRORS, 0); break;
			}

			// This is the inverse of the mapping in OnViewGroupChange, storing the Excel print
			// location values.
			switch (comboBoxComments.SelectedIndex) {
				case 0: ((DataHash)oPageSetup).Set(PRINT_COMMENTS, (int)Excel.XlPrintLocation.xlPrintNoComments); break;
				case 1: ((DataHash)oPageSetup).Set(PRINT_COMMENTS, (int)Excel.XlPrintLocation.xlPrintSheetEnd); break;
				case 2: ((DataHash)oPageSetup).Set(PRINT_COMMENTS, (int)Excel.XlPrintLocation.xlPrintInPlace); break;
				default: ((DataHash)oPageSetup).Set(PRINT_COMMENTS, 
					(int)Excel.XlPrintLocation.xlPrintNoComments); break;
			}
			((DataHash)oPageSetup).Set(PRINT_GRIDLINES, checkBoxGridlines.Checked ? "1" : "0");

			// paper size
			int plotSizeType = 0;
			// Only default and named sizes are written from this tab; a custom size loaded earlier
			// is saved as default.
			if (comboBoxPaperSize.SelectedIndex == 0) {
				plotSizeType = ((int)pbPageSettingsPlotSizeEnu.DEFAULT);
			} else {
				plotSizeType = ((int)pbPageSettingsPlotSizeEnu.NAMED);
			}
			((DataHash)oPageSetup).Set(PLOT_SIZE_TYPE, plotSizeType);

			switch (plotSizeType) {
				case ((int)pbPageSettingsPlotSizeEnu.DEFAULT):
					break;
				case ((int)pbPageSettingsPlotSizeEnu.NAMED):
					// The media's own width and height are stored in points alongside its name, so
					// a size does not have to be looked up by name later.
					Media media = (Media)comboBoxPaperSize.SelectedItem;
					((DataHash)oPageSetup).Set(MEDIA_NAME, media.MediaName);
					((DataHash)oPageSetup).Set(PAPER_HEIGHT, (media.Height * 72));
					((DataHash)oPageSetup).Set(PAPER_WIDTH, (media.Width * 72));

					int pageOrient;
					// Portrait is stored as 1 and landscape as 2, which matches the test against 2
					// when loading.
					if (radioButtonPortrait.Checked) pageOrient = 1;
					else pageOrient = 2; // landscape
					((DataHash)oPageSetup).Set(PAGE_ORIENTATION, pageOrient);
					break;
			}
		}
		#endregion

		/// <summary>Format alphanumeric text boxes on the keypress event by calling OnTextFormat()</summary>
		private void OnTextFormatKeyPress(object sender, KeyPressEventArgs e) {
			// Only the Enter key ('\r') triggers formatting of the sending text box.
			if (e.KeyChar == '\r')
				m_oPlugin.OnTextFormat(sender);
		}
	
		/// <summary>
		/// Opens the management dialog for the active document. After OK, it rebuilds the dropdown
		/// and tries to keep the current choice.
		/// </summary>
		private void buttonManage_Click(object sender, EventArgs e) {
			try {
				PageSetupManagementForm psForm = new PageSetupManagementForm(m_oPlugin.GetActiveDoc());
				if (psForm.ShowDialog(this) == DialogResult.OK) {
					// Raised so the rebuild and the reselection below do not re-initialize the
					// page setup.
					ignoreChange = true;
					// The old choice is remembered by its display text, because rebuilding
					// replaces every item object. With no selection this throws, and the exception
					// is caught and logged below.
					string selItem = comboBoxPageSetup.SelectedItem.ToString();
					pageSetupDropDown_change();

					// try and find the previously selected index
					bool found = false;
					// The first item with matching text is reselected. Since the flag is still
					// raised, the setup and the controls are left as they were.
					foreach (PageSetupListItem item in comboBoxPageSetup.Items) {
						if (item.ToString() == selItem) {
							comboBoxPageSetup.SelectedItem = item;
							found = true;
							break;
						}
					}
					// The flag is lowered before the fallback on purpose. If the old choice was
					// removed, selecting the native entry then runs the full handler and reloads
					// the controls.
					ignoreChange = false;
					if (!found) comboBoxPageSetup.SelectedIndex = 0;
				}
			} catch (Exception exc) {
				// Any failure while opening the dialog or rebuilding the list is only logged,
				// leaving the tab as it stands.
				PushbuttonPub.log.Err("Tab.AcadPageSetupTab.buttonManage_Click()", (String)null, exc);
			}
		}
	}
} // end of namespace
