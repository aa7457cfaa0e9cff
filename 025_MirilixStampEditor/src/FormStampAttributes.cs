/*
 * Dialog that lets the user enter a stamp's width, height and optional transparent colour. The
 * size is always held in points (72 per inch) in two fields; the text boxes only show it in the
 * unit picked by the radio buttons, which rewrite the text on each switch. Leaving a text box
 * parses its text back into points using the current unit. OK parses both boxes again, rejects
 * sizes outside the allowed range and keeps the dialog open. Callers read the results through the
 * read-only properties after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.StampEditor
{
	/// <summary>
	/// Dialog to set the size and transparency attributes of a stamp.
	/// </summary>
	public class FormStampAttributes : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxUnits;
		private System.Windows.Forms.GroupBox groupBoxSize;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.RadioButton radioButtonPixels;
		private System.Windows.Forms.RadioButton radioButtonInches;
		private System.Windows.Forms.RadioButton radioButtonCm;
		private System.Windows.Forms.TextBox textBoxWidth;
		private System.Windows.Forms.TextBox textBoxHeight;
		private System.Windows.Forms.Label labelDPI;
		/// <summary>
		/// Width in points; this unit-independent value is what the unit handlers display and what
		/// StampWidth returns.
		/// </summary>
		private double _widthPts;
		private System.Windows.Forms.GroupBox groupBoxStampProperties;
		private System.Windows.Forms.CheckBox checkBoxTransparentColor;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.ColorDialog colorDialog;
		private double _heightPts;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

	    /// <summary>
	    /// Default constructor
	    /// </summary>
	    /// <param name="pTitle">The dialog title</param>
	    /// <remarks>In this case the transparent color defaults
	    /// to magenta (255, 0, 255) and is set.  The starting
	    /// stamp size is 300x100</remarks>
	    public FormStampAttributes(String pTitle)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Default stamp is 300 x 100 points with a magenta transparent colour, enabled.
			SetDialogValues(pTitle, 300, 100, true, Color.FromArgb(255, 0, 255));
		}

	    /// <summary>
	    /// Constructor to set all the dialog attributes
	    /// </summary>
	    public FormStampAttributes(String pTitle, double pWidth, double pHeight, bool pTransparentColorSet, Color pTransparentColor)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			SetDialogValues(pTitle, pWidth, pHeight, pTransparentColorSet, pTransparentColor);
		}

	    private void SetDialogValues(String pTitle, double pWidth, double pHeight, bool pTransparentColorSet, Color pTransparentColor)
	    {
		    this.Text = pTitle;
		    _widthPts = pWidth;
		    _heightPts = pHeight;
		    // The "R" round-trip format lets the exact double survive being parsed back when the
		    // box is left.
		    textBoxWidth.Text = _widthPts.ToString("R", FormStampEditor.NFI);
		    textBoxHeight.Text = _heightPts.ToString("R", FormStampEditor.NFI);
		    // Pixels are shown 1:1 with points, so the text just written is already correct for
		    // this unit.
		    radioButtonPixels.Checked = true;
		    radioButtonInches.Checked = false;
		    radioButtonCm.Checked = false;
		    checkBoxTransparentColor.Checked = pTransparentColorSet;
		    // The colour lives only in the button's BackColor; there is no separate field for it.
		    buttonColor.BackColor = pTransparentColor;
	    }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base class is always disposed, whether or not managed components were released.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.groupBoxUnits = new System.Windows.Forms.GroupBox();
            this.radioButtonCm = new System.Windows.Forms.RadioButton();
            this.radioButtonInches = new System.Windows.Forms.RadioButton();
            this.radioButtonPixels = new System.Windows.Forms.RadioButton();
            this.groupBoxSize = new System.Windows.Forms.GroupBox();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.labelDPI = new System.Windows.Forms.Label();
            this.groupBoxStampProperties = new System.Windows.Forms.GroupBox();
            this.buttonColor = new System.Windows.Forms.Button();
            this.checkBoxTransparentColor = new System.Windows.Forms.CheckBox();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.groupBoxUnits.SuspendLayout();
            this.groupBoxSize.SuspendLayout();
            this.groupBoxStampProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxUnits
            // 
            this.groupBoxUnits.Controls.Add(this.radioButtonCm);
            this.groupBoxUnits.Controls.Add(this.radioButtonInches);
            this.groupBoxUnits.Controls.Add(this.radioButtonPixels);
            this.groupBoxUnits.Location = new System.Drawing.Point(16, 16);
            this.groupBoxUnits.Name = "groupBoxUnits";
            this.groupBoxUnits.Size = new System.Drawing.Size(176, 136);
            this.groupBoxUnits.TabIndex = 0;
            this.groupBoxUnits.TabStop = false;
            this.groupBoxUnits.Text = "Units";
            // 
            // radioButtonCm
            // 
            this.radioButtonCm.Location = new System.Drawing.Point(16, 96);
            this.radioButtonCm.Name = "radioButtonCm";
            this.radioButtonCm.Size = new System.Drawing.Size(136, 32);
            this.radioButtonCm.TabIndex = 2;
            this.radioButtonCm.Text = "Centimeters";
            this.radioButtonCm.CheckedChanged += new System.EventHandler(this.radioButtonCm_CheckedChanged);
            // 
            // radioButtonInches
            // 
            this.radioButtonInches.Location = new System.Drawing.Point(16, 64);
            this.radioButtonInches.Name = "radioButtonInches";
            this.radioButtonInches.Size = new System.Drawing.Size(144, 32);
            this.radioButtonInches.TabIndex = 1;
            this.radioButtonInches.Text = "Inches";
            this.radioButtonInches.CheckedChanged += new System.EventHandler(this.radioButtonInches_CheckedChanged);
            // 
            // radioButtonPixels
            // 
            this.radioButtonPixels.Location = new System.Drawing.Point(16, 32);
            this.radioButtonPixels.Name = "radioButtonPixels";
            this.radioButtonPixels.Size = new System.Drawing.Size(136, 32);
            this.radioButtonPixels.TabIndex = 0;
            this.radioButtonPixels.Text = "Pixels";
            this.radioButtonPixels.CheckedChanged += new System.EventHandler(this.radioButtonPixels_CheckedChanged);
            // 
            // groupBoxSize
            // 
            this.groupBoxSize.Controls.Add(this.textBoxHeight);
            this.groupBoxSize.Controls.Add(this.textBoxWidth);
            this.groupBoxSize.Controls.Add(this.labelHeight);
            this.groupBoxSize.Controls.Add(this.labelWidth);
            this.groupBoxSize.Location = new System.Drawing.Point(208, 16);
            this.groupBoxSize.Name = "groupBoxSize";
            this.groupBoxSize.Size = new System.Drawing.Size(272, 136);
            this.groupBoxSize.TabIndex = 1;
            this.groupBoxSize.TabStop = false;
            this.groupBoxSize.Text = "Size";
            // 
            // textBoxHeight
            // 
            this.textBoxHeight.Location = new System.Drawing.Point(112, 64);
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.Size = new System.Drawing.Size(144, 25);
            this.textBoxHeight.TabIndex = 3;
            this.textBoxHeight.Text = "";
            this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
            // 
            // textBoxWidth
            // 
            this.textBoxWidth.Location = new System.Drawing.Point(112, 32);
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.Size = new System.Drawing.Size(144, 25);
            this.textBoxWidth.TabIndex = 2;
            this.textBoxWidth.Text = "";
            this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
            // 
            // labelHeight
            // 
            this.labelHeight.Location = new System.Drawing.Point(16, 64);
            this.labelHeight.Name = "labelHeight";
            this.labelHeight.Size = new System.Drawing.Size(88, 24);
            this.labelHeight.TabIndex = 1;
            this.labelHeight.Text = "Height:";
            this.labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelWidth
            // 
            this.labelWidth.Location = new System.Drawing.Point(16, 32);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Size = new System.Drawing.Size(88, 24);
            this.labelWidth.TabIndex = 0;
            this.labelWidth.Text = "Width:";
            this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(208, 248);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(80, 28);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(304, 248);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 28);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(400, 248);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 28);
            this.buttonHelp.TabIndex = 4;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // labelDPI
            // 
            this.labelDPI.Location = new System.Drawing.Point(16, 256);
            this.labelDPI.Name = "labelDPI";
            this.labelDPI.Size = new System.Drawing.Size(160, 24);
            this.labelDPI.TabIndex = 5;
            this.labelDPI.Text = "*Stamps are 72 DPI";
            this.labelDPI.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxStampProperties
            // 
            this.groupBoxStampProperties.Controls.Add(this.buttonColor);
            this.groupBoxStampProperties.Controls.Add(this.checkBoxTransparentColor);
            this.groupBoxStampProperties.Location = new System.Drawing.Point(16, 160);
            this.groupBoxStampProperties.Name = "groupBoxStampProperties";
            this.groupBoxStampProperties.Size = new System.Drawing.Size(464, 72);
            this.groupBoxStampProperties.TabIndex = 6;
            this.groupBoxStampProperties.TabStop = false;
            this.groupBoxStampProperties.Text = "Stamp Properties";
            // 
            // buttonColor
            // 
            this.buttonColor.Location = new System.Drawing.Point(304, 32);
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.Size = new System.Drawing.Size(32, 24);
            this.buttonColor.TabIndex = 1;
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // checkBoxTransparentColor
            // 
            this.checkBoxTransparentColor.Location = new System.Drawing.Point(16, 32);
            this.checkBoxTransparentColor.Name = "checkBoxTransparentColor";
            this.checkBoxTransparentColor.Size = new System.Drawing.Size(232, 24);
            this.checkBoxTransparentColor.TabIndex = 0;
            this.checkBoxTransparentColor.Text = "Transparent Color for Images";
            this.checkBoxTransparentColor.CheckedChanged += new System.EventHandler(this.checkBoxTransparentColor_CheckedChanged);
            // 
            // FormStampAttributes
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(490, 290);
            this.Controls.Add(this.groupBoxStampProperties);
            this.Controls.Add(this.labelDPI);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.groupBoxSize);
            this.Controls.Add(this.groupBoxUnits);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormStampAttributes";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Stamp";
            this.groupBoxUnits.ResumeLayout(false);
            this.groupBoxSize.ResumeLayout(false);
            this.groupBoxStampProperties.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

	    /// <summary>
	    /// Properties to get the width of the stamp
	    /// </summary>
	    public double StampWidth
	    {
		    get { return _widthPts; }
	    }

	    /// <summary>
	    /// Properties to get the height of the stamp
	    /// </summary>
	    public double StampHeight
	    {
		    get { return _heightPts; }
	    }

	    /// <summary>
	    /// Property to get whether the color used for transparency in images is set
	    /// </summary>
	    public bool TransparentColorSet
	    {
		    get { return checkBoxTransparentColor.Checked; }
	    }

	    /// <summary>
	    /// Property to get the transparent color
	    /// </summary>
	    public Color TransparentColor
	    {
		    // Returns the button colour even when the check box is cleared, so callers should test
		    // TransparentColorSet first.
		    get { return buttonColor.BackColor; }
	    }

	    /// <summary>
	    /// Changes the text in the size textboxes to reflect the change in unit measurements
	    /// </summary>
	    private  void radioButtonPixels_CheckedChanged(object sender, System.EventArgs e)
	    {
		    if (radioButtonPixels.Checked)
		    {
			    textBoxWidth.Text = _widthPts.ToString("R", FormStampEditor.NFI);
			    textBoxHeight.Text = _heightPts.ToString("R", FormStampEditor.NFI);
		    }
	    }

	    /// <summary>
	    /// Changes the text in the size text boxes to reflect the change in unit measurements
	    /// </summary>
	    private  void radioButtonInches_CheckedChanged(object sender, System.EventArgs e)
	    {
		    if (radioButtonInches.Checked)
		    {
			    // Points to inches, rounded for display; e.g. 300 pts becomes "4.17".
			    textBoxWidth.Text = ((double) (_widthPts / 72)).ToString("0.00", FormStampEditor.NFI);
			    textBoxHeight.Text = ((double) (_heightPts / 72)).ToString("0.00", FormStampEditor.NFI);
		    }
	    }

	    /// <summary>
	    /// Changes the text in the size text boxes to reflect the change in unit measurements
	    /// </summary>
	    private  void radioButtonCm_CheckedChanged(object sender, System.EventArgs e)
	    {
		    if (radioButtonCm.Checked)
		    {
			    // Evaluated left to right as (pts / 72) * 2.54; e.g. 300 pts gives 10.5833, shown
			    // as "10.58".
			    textBoxWidth.Text = ((double) (_widthPts / 72*2.54)).ToString("0.00", FormStampEditor.NFI);
			    textBoxHeight.Text = ((double) (_heightPts / 72*2.54)).ToString("0.00", FormStampEditor.NFI);
		    }
	    }

	    /// <summary>
	    /// Event handler fired when the leave event occurs
	    /// </summary>
	    private void textBoxWidth_Leave(object sender, System.EventArgs e)
	    {
		    double value;

		    try
		    {
			    // Leaving a box after a unit switch stores the rounded text back, e.g. "4.17" in
			    // gives 300.24 pts.
			    value = double.Parse(textBoxWidth.Text, FormStampEditor.NFI);
		    }
		    catch (Exception)
		    {
			    // Unparsable or empty text becomes 0, which the OK check then rejects as an
			    // invalid size.
			    value = 0;
		    }

		    if (radioButtonPixels.Checked)
		    {
			    _widthPts = value;
		    }
		    else if (radioButtonInches.Checked)
		    {
			    _widthPts = (value * 72);
		    }
		    else if (radioButtonCm.Checked)
		    {
			    // Centimetres to points; e.g. 10.58 cm gives 10.58 / 2.54 * 72 = 299.9 pts.
			    _widthPts = (value / 2.54 * 72);
		    }
	    }

	    /// <summary>
	    /// Event handler fired when the leave event occurs
	    /// </summary>
	    private void textBoxHeight_Leave(object sender, System.EventArgs e)
	    {
		    double value;

		    try
		    {
			    value = double.Parse(textBoxHeight.Text, FormStampEditor.NFI);
		    }
		    catch (Exception)
		    {
			    // Same fallback as for width: bad text becomes 0 and fails the OK check.
			    value = 0;
		    }

		    if (radioButtonPixels.Checked)
		    {
			    _heightPts = value;
		    }
		    else if (radioButtonInches.Checked)
		    {
			    _heightPts = (value * 72);
		    }
		    else if (radioButtonCm.Checked)
		    {
			    _heightPts = (value / 2.54 * 72);
		    }
	    }

	    /// <summary>
	    /// Event handler fired when the OK button is clicked
	    /// </summary>
	    private void buttonOk_Click(object sender, System.EventArgs e)
	    {
		    // Text typed in a box that still has focus, e.g. when Enter triggers the accept
		    // button, is committed here before validation.
		    textBoxWidth_Leave(null, null);
		    textBoxHeight_Leave(null, null);

		    // Valid sizes are above 0 and at most 24 * 72 = 1728 points (24 inches) in each
		    // direction.
		    if (_widthPts <= 0 || _heightPts <= 0 || _widthPts > 24*72 || _heightPts > 24*72)
		    {
				FormStampEditor.MsgBox(this.Handle, "SE_INVALID_DIMENSIONS");
			    // Resetting the result stops the OK button's DialogResult from closing the form,
			    // so the user can correct the values.
			    DialogResult = DialogResult.None;
		    }
	    }

	    /// <summary>
	    /// Sets the state of the color button based on whether the transparent color is set
	    /// </summary>
	    private void checkBoxTransparentColor_CheckedChanged(object sender, System.EventArgs e)
	    {
		    // The colour button is usable only while transparency is turned on.
		    buttonColor.Enabled = checkBoxTransparentColor.Checked;
	    }

	    /// <summary>
	    /// Launches the color selector dialog
	    /// </summary>
	    private void buttonColor_Click(object sender, System.EventArgs e)
	    {
		    // Seeds the picker with the current colour so cancelling or confirming without change
		    // keeps it.
		    colorDialog.Color = buttonColor.BackColor;
		    DialogResult result = colorDialog.ShowDialog(this);
		    if (result == DialogResult.OK)
		    {
			    buttonColor.BackColor = colorDialog.Color;
		    }
	    }

	    /// <summary>
	    /// Shows the online help
	    /// </summary>
	    private void buttonHelp_Click(object sender, System.EventArgs e)
	    {
		    try
		    {
				// Any failure while showing help is swallowed so the dialog stays open and usable.
				FormStampEditor.bbMsgBox.ShowHelp(this, 12);
		    }
		    catch (Exception)
		    {
		    }
	    }
	}
}
