using System;
using System.Windows.Forms;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// Advanced conversion options of a plug-in's settings: line quality, line merge (blend mode
	/// and alpha) and raster images (resolution, compression, JPEG quality, anti-aliasing).
	/// OK writes them into the settings hash; the caller reads them back from it.
	/// </summary>
	public class AdvancedSettingsForm : Form
	{
		// the resolution entry stored as "-1" (the printer's own)
		private const string	DEFAULT_RESOLUTION = "[Default]";

		private DataHash		m_oSettings;
		private CheckBox		checkBoxDraft;
		private CheckBox		checkBoxLineMerge;
		private ComboBox		comboBoxBlendMode;
		private NumericUpDown	numericAlpha;
		private ComboBox		comboBoxResolution;
		private ComboBox		comboBoxCompression;
		private NumericUpDown	numericJpegQuality;
		private CheckBox		checkBoxAliasText;
		private CheckBox		checkBoxAliasGraphics;
		private Button			buttonOK;
		private Button			buttonCancel;

		public AdvancedSettingsForm(DataHash pSettings)
		{
			m_oSettings = pSettings;
			InitializeComponent();

			checkBoxDraft.Checked			= m_oSettings.GetBool("LineQuality");
			checkBoxLineMerge.Checked		= m_oSettings.GetBool("LineMergeOn");
			comboBoxBlendMode.SelectedIndex	= Math.Max(0, Math.Min(comboBoxBlendMode.Items.Count - 1, m_oSettings.GetInt("LineMergeBlendMode")));
			numericAlpha.Value				= (decimal)Math.Max(0.0, Math.Min(1.0, m_oSettings.GetDouble("LineMergeAlpha")));
			if (m_oSettings.Get("ImageResolutionList") is System.Collections.ArrayList)
			{
				comboBoxResolution.Items.Clear();
				foreach (string res in (System.Collections.ArrayList)m_oSettings.Get("ImageResolutionList"))
					comboBoxResolution.Items.Add(res);
			}
			string dpi						= m_oSettings.GetString("ImageResDPI");
			comboBoxResolution.Text			= (dpi == null || dpi == "-1") ? DEFAULT_RESOLUTION : dpi;
			comboBoxCompression.SelectedIndex = Math.Max(0, Math.Min(comboBoxCompression.Items.Count - 1, m_oSettings.GetInt("ImageCompType")));
			numericJpegQuality.Value		= Math.Max(0, Math.Min(100, m_oSettings.GetInt("ImageJpegQuality")));
			checkBoxAliasText.Checked		= m_oSettings.GetBool("ImageAliasText");
			checkBoxAliasGraphics.Checked	= m_oSettings.GetBool("ImageAliadGraphics");
		}

		private void InitializeComponent()
		{
			this.checkBoxDraft			= new CheckBox();
			this.checkBoxLineMerge		= new CheckBox();
			this.comboBoxBlendMode		= new ComboBox();
			this.numericAlpha			= new NumericUpDown();
			this.comboBoxResolution		= new ComboBox();
			this.comboBoxCompression	= new ComboBox();
			this.numericJpegQuality		= new NumericUpDown();
			this.checkBoxAliasText		= new CheckBox();
			this.checkBoxAliasGraphics	= new CheckBox();
			this.buttonOK				= new Button();
			this.buttonCancel			= new Button();
			Label labelBlend			= new Label();
			Label labelAlpha			= new Label();
			Label labelResolution		= new Label();
			Label labelCompression		= new Label();
			Label labelJpeg				= new Label();
			this.SuspendLayout();

			this.checkBoxDraft.Location = new System.Drawing.Point(16, 12);
			this.checkBoxDraft.Size = new System.Drawing.Size(300, 24);
			this.checkBoxDraft.Text = "Draft line quality";
			this.checkBoxLineMerge.Location = new System.Drawing.Point(16, 40);
			this.checkBoxLineMerge.Size = new System.Drawing.Size(300, 24);
			this.checkBoxLineMerge.Text = "Line Merge";
			labelBlend.Location = new System.Drawing.Point(32, 72);
			labelBlend.Size = new System.Drawing.Size(120, 20);
			labelBlend.Text = "Blend mode:";
			this.comboBoxBlendMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxBlendMode.Items.AddRange(new object[] { "Normal", "Multiply", "Darken", "Lighten" });
			this.comboBoxBlendMode.Location = new System.Drawing.Point(160, 68);
			this.comboBoxBlendMode.Size = new System.Drawing.Size(150, 25);
			labelAlpha.Location = new System.Drawing.Point(32, 104);
			labelAlpha.Size = new System.Drawing.Size(120, 20);
			labelAlpha.Text = "Alpha:";
			this.numericAlpha.DecimalPlaces = 2;
			this.numericAlpha.Increment = 0.05M;
			this.numericAlpha.Maximum = 1M;
			this.numericAlpha.Location = new System.Drawing.Point(160, 100);
			this.numericAlpha.Size = new System.Drawing.Size(80, 25);
			labelResolution.Location = new System.Drawing.Point(16, 144);
			labelResolution.Size = new System.Drawing.Size(136, 20);
			labelResolution.Text = "Image resolution:";
			this.comboBoxResolution.Items.AddRange(new object[] { "72", "150", "300", "600", "1200", DEFAULT_RESOLUTION });
			this.comboBoxResolution.Location = new System.Drawing.Point(160, 140);
			this.comboBoxResolution.Size = new System.Drawing.Size(150, 25);
			labelCompression.Location = new System.Drawing.Point(16, 176);
			labelCompression.Size = new System.Drawing.Size(136, 20);
			labelCompression.Text = "Compression:";
			this.comboBoxCompression.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCompression.Items.AddRange(new object[] { "None", "Flate", "JPEG" });
			this.comboBoxCompression.Location = new System.Drawing.Point(160, 172);
			this.comboBoxCompression.Size = new System.Drawing.Size(150, 25);
			labelJpeg.Location = new System.Drawing.Point(16, 208);
			labelJpeg.Size = new System.Drawing.Size(136, 20);
			labelJpeg.Text = "JPEG quality:";
			this.numericJpegQuality.Location = new System.Drawing.Point(160, 204);
			this.numericJpegQuality.Size = new System.Drawing.Size(80, 25);
			this.checkBoxAliasText.Location = new System.Drawing.Point(16, 236);
			this.checkBoxAliasText.Size = new System.Drawing.Size(300, 24);
			this.checkBoxAliasText.Text = "Anti-alias text";
			this.checkBoxAliasGraphics.Location = new System.Drawing.Point(16, 262);
			this.checkBoxAliasGraphics.Size = new System.Drawing.Size(300, 24);
			this.checkBoxAliasGraphics.Text = "Anti-alias graphics";
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(144, 300);
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(232, 300);
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.Text = "Cancel";

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(328, 336);
			this.Controls.AddRange(new Control[] { this.checkBoxDraft, this.checkBoxLineMerge, labelBlend, this.comboBoxBlendMode,
				labelAlpha, this.numericAlpha, labelResolution, this.comboBoxResolution, labelCompression, this.comboBoxCompression,
				labelJpeg, this.numericJpegQuality, this.checkBoxAliasText, this.checkBoxAliasGraphics, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Advanced Settings";
			this.ResumeLayout(false);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			m_oSettings.SetString("LineQuality", checkBoxDraft.Checked);
			m_oSettings.SetString("LineMergeOn", checkBoxLineMerge.Checked);
			m_oSettings.Set("LineMergeBlendMode", comboBoxBlendMode.SelectedIndex);
			m_oSettings.Set("LineMergeAlpha", (double)numericAlpha.Value);
			m_oSettings.SetString("ImageResDPI", comboBoxResolution.Text == DEFAULT_RESOLUTION ? "-1" : comboBoxResolution.Text);
			m_oSettings.Set("ImageCompType", comboBoxCompression.SelectedIndex);
			m_oSettings.Set("ImageJpegQuality", (int)numericJpegQuality.Value);
			m_oSettings.SetString("ImageAliasText", checkBoxAliasText.Checked);
			m_oSettings.SetString("ImageAliadGraphics", checkBoxAliasGraphics.Checked);
		}
	}
}
