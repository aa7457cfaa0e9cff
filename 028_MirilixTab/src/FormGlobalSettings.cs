using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.DorvoMex;

namespace Mirilix.Tab
{
	/// <summary>
	/// Global settings of the File Properties tab (HKCU ...\Pushbutton PDF\SwFileProperties): the templates used
	/// when a document has none of its own, per document type or one for all, and whether the File Properties
	/// tab is shown for a new document.
	/// </summary>
	public class FormGlobalSettings : System.Windows.Forms.Form
	{
		private const string REG_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\SwFileProperties";

		private System.Windows.Forms.CheckBox checkBoxEnable;
		private System.Windows.Forms.CheckBox checkBoxShowOnNew;
		private System.Windows.Forms.RadioButton radioButtonSameForAll;
		private System.Windows.Forms.RadioButton radioButtonPerType;
		private System.Windows.Forms.TextBox textBoxDefault;
		private System.Windows.Forms.CheckBox checkBoxDrawing;
		private System.Windows.Forms.TextBox textBoxDrawing;
		private System.Windows.Forms.CheckBox checkBoxPart;
		private System.Windows.Forms.TextBox textBoxPart;
		private System.Windows.Forms.CheckBox checkBoxAssembly;
		private System.Windows.Forms.TextBox textBoxAssembly;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public FormGlobalSettings()
		{
			InitializeComponent();

			try
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_KEY);
				checkBoxEnable.Checked = bool.Parse((string)key.GetValue(SwPlugin.KEY_ENABLE_GLOBAL_SETTINGS, "False"));
				checkBoxShowOnNew.Checked = bool.Parse((string)key.GetValue(SwPlugin.KEY_SHOW_ON_NEW, "False"));
				radioButtonSameForAll.Checked = bool.Parse((string)key.GetValue(SwPlugin.KEY_USE_SAME_TEMPLATE_FOR_ALL, "True"));
				radioButtonPerType.Checked = !radioButtonSameForAll.Checked;
				textBoxDefault.Text = (string)key.GetValue(SwPlugin.KEY_DEFAULT_TEMPLATE, "");
				checkBoxDrawing.Checked = bool.Parse((string)key.GetValue(SwPlugin.KEY_DRAWING_ENABLED, "False"));
				textBoxDrawing.Text = (string)key.GetValue(SwPlugin.KEY_DRAWING_TEMPLATE, "");
				checkBoxPart.Checked = bool.Parse((string)key.GetValue(SwPlugin.KEY_PART_ENABLED, "False"));
				textBoxPart.Text = (string)key.GetValue(SwPlugin.KEY_PART_TEMPLATE, "");
				checkBoxAssembly.Checked = bool.Parse((string)key.GetValue(SwPlugin.KEY_ASSEMBLY_ENABLED, "False"));
				textBoxAssembly.Text = (string)key.GetValue(SwPlugin.KEY_ASSEMBLY_TEMPLATE, "");
				key.Close();
			}
			catch (Exception e)
			{
				Mirilix.SDK.PushbuttonPub.log.Err("Tab.FormGlobalSettings()", null, e);
			}
		}

		private void OnOK(object sender, EventArgs e)
		{
			try
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_KEY);
				key.SetValue(SwPlugin.KEY_ENABLE_GLOBAL_SETTINGS, checkBoxEnable.Checked.ToString());
				key.SetValue(SwPlugin.KEY_SHOW_ON_NEW, checkBoxShowOnNew.Checked.ToString());
				key.SetValue(SwPlugin.KEY_USE_SAME_TEMPLATE_FOR_ALL, radioButtonSameForAll.Checked.ToString());
				key.SetValue(SwPlugin.KEY_DEFAULT_TEMPLATE, textBoxDefault.Text);
				key.SetValue(SwPlugin.KEY_DRAWING_ENABLED, checkBoxDrawing.Checked.ToString());
				key.SetValue(SwPlugin.KEY_DRAWING_TEMPLATE, textBoxDrawing.Text);
				key.SetValue(SwPlugin.KEY_PART_ENABLED, checkBoxPart.Checked.ToString());
				key.SetValue(SwPlugin.KEY_PART_TEMPLATE, textBoxPart.Text);
				key.SetValue(SwPlugin.KEY_ASSEMBLY_ENABLED, checkBoxAssembly.Checked.ToString());
				key.SetValue(SwPlugin.KEY_ASSEMBLY_TEMPLATE, textBoxAssembly.Text);
				key.Close();
			}
			catch (Exception ex)
			{
				Mirilix.SDK.PushbuttonPub.log.Err("Tab.FormGlobalSettings.OnOK()", null, ex);
			}
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			TextBox target = (TextBox)((Button)sender).Tag;
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "File Properties Templates (*.xml)|*.xml|All Files (*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					target.Text = dlg.FileName;
				}
			}
		}

		#region Windows Form Designer generated code

		// a row: check box or label, template text box, "..." button
		private TextBox AddTemplateRow(Control pLabel, int pY)
		{
			pLabel.Location = new System.Drawing.Point(24, pY);
			pLabel.Size = new System.Drawing.Size(120, 20);
			TextBox text = new TextBox();
			text.Location = new System.Drawing.Point(152, pY);
			text.Size = new System.Drawing.Size(232, 20);
			Button browse = new Button();
			browse.Location = new System.Drawing.Point(392, pY);
			browse.Size = new System.Drawing.Size(28, 20);
			browse.Text = "...";
			browse.Tag = text;
			browse.Click += new System.EventHandler(this.OnBrowse);
			this.Controls.AddRange(new Control[] { pLabel, text, browse });
			return text;
		}

		private void InitializeComponent()
		{
			this.checkBoxEnable = new System.Windows.Forms.CheckBox();
			this.checkBoxShowOnNew = new System.Windows.Forms.CheckBox();
			this.radioButtonSameForAll = new System.Windows.Forms.RadioButton();
			this.radioButtonPerType = new System.Windows.Forms.RadioButton();
			this.checkBoxDrawing = new System.Windows.Forms.CheckBox();
			this.checkBoxPart = new System.Windows.Forms.CheckBox();
			this.checkBoxAssembly = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();

			this.checkBoxEnable.Location = new System.Drawing.Point(8, 8);
			this.checkBoxEnable.Size = new System.Drawing.Size(412, 20);
			this.checkBoxEnable.Text = "Use global templates for documents without their own";
			this.checkBoxShowOnNew.Location = new System.Drawing.Point(8, 32);
			this.checkBoxShowOnNew.Size = new System.Drawing.Size(412, 20);
			this.checkBoxShowOnNew.Text = "Show the File Properties for a new document";
			this.radioButtonSameForAll.Location = new System.Drawing.Point(8, 64);
			this.radioButtonSameForAll.Size = new System.Drawing.Size(412, 20);
			this.radioButtonSameForAll.Text = "Same template for all document types";
			this.Controls.AddRange(new Control[] { this.checkBoxEnable, this.checkBoxShowOnNew, this.radioButtonSameForAll });
			Label labelDefault = new Label();
			labelDefault.Text = "Template:";
			this.textBoxDefault = AddTemplateRow(labelDefault, 88);
			this.radioButtonPerType.Location = new System.Drawing.Point(8, 120);
			this.radioButtonPerType.Size = new System.Drawing.Size(412, 20);
			this.radioButtonPerType.Text = "A template per document type";
			this.Controls.Add(this.radioButtonPerType);
			this.checkBoxDrawing.Text = "Drawing:";
			this.textBoxDrawing = AddTemplateRow(this.checkBoxDrawing, 144);
			this.checkBoxPart.Text = "Part:";
			this.textBoxPart = AddTemplateRow(this.checkBoxPart, 168);
			this.checkBoxAssembly.Text = "Assembly:";
			this.textBoxAssembly = AddTemplateRow(this.checkBoxAssembly, 192);

			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(252, 228);
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(340, 228);
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.Text = "Cancel";
			this.Controls.AddRange(new Control[] { this.buttonOK, this.buttonCancel });

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(428, 260);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormGlobalSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "File Properties Global Settings";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
