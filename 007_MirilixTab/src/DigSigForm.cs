/*
 * Shows a modal dialog for editing one DigSig: the constructor copies its name, description,
 * rectangle corners and layout into the controls. The four corner boxes share the units object,
 * and their text is formatted through the plugin when they are filled, left or confirmed with
 * Enter. OK checks that every field is filled and that the title is not already taken, then writes
 * the controls back into the same DigSig instance. Get Rect writes back without checking and
 * closes the dialog with Retry. The caller reads the edited object from DigitalSignature.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Mirilix.SDK;

#endregion

namespace Mirilix.Tab
{
	public class DigSigForm : Form
	{
		private System.Windows.Forms.GroupBox groupBoxStep1;
		private System.Windows.Forms.GroupBox groupBoxStep2;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelSignatureRectangle;
		private System.Windows.Forms.Label labelX1;
		private System.Windows.Forms.Label labelY1;
		private System.Windows.Forms.Label labelX2;
		private System.Windows.Forms.Label labelY2;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Button buttonGetRect;
		private System.Windows.Forms.ComboBox comboBoxLayout;
		private System.Windows.Forms.Label labelLayout;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.ComponentModel.Container components = null;

		DigSig digSig;
		Mirilix.SDK.APlugin PB;
		Mirilix.SDK.Units m_units;
		ResourceManager localResMgr;
		ArrayList existingNames;
		string GlobalName;
		private System.Windows.Forms.Label labelInchX1;
		private System.Windows.Forms.Label labelInchY1;
		private System.Windows.Forms.Label labelInchX2;
		private System.Windows.Forms.Label labelInchY2;
		Mirilix.SDK.PushbuttonTextBox textBoxX1;
		Mirilix.SDK.PushbuttonTextBox textBoxY1;
		Mirilix.SDK.PushbuttonTextBox textBoxX2;
		Mirilix.SDK.PushbuttonTextBox textBoxY2;
		bool Modify;

		public DigSigForm( DigSig pDigSig, ArrayList pLayouts, Mirilix.SDK.APlugin pPlugin, Mirilix.SDK.Units pUnits, ResourceManager pResourceManager, ArrayList pExistingNames, bool pModify )
		{
			InitializeComponent();

			PB = pPlugin;
			// Trimmed lowercase copy of the name on entry; buttonOK_Click compares against it so a
			// modified field may keep its own name.
			GlobalName = pDigSig.Name.Trim().ToLower();
			Modify = pModify;
			existingNames = pExistingNames;

			m_units = pUnits;
			foreach (String S in pLayouts)
				comboBoxLayout.Items.Add(S);

			buttonGetRect.Enabled = PB.EnableGetPoint;
			buttonGetRect.Visible = PB.VisibleGetPoint;
				
			// The inch suffix labels are shown only when the host AppName is one of these three
			// exact strings.
			if (PB.GlobalConversionSettings.AppName == "Word.plugin" || PB.GlobalConversionSettings.AppName == "Excel.plugin"
				|| PB.GlobalConversionSettings.AppName == "PowerPoint.plugin")
			{
				labelInchX1.Visible = true;
				labelInchX2.Visible = true;
				labelInchY1.Visible = true;
				labelInchY2.Visible = true;
			}
			else
			{
				labelInchX1.Visible = false;
				labelInchX2.Visible = false;
				labelInchY1.Visible = false;
				labelInchY2.Visible = false;
			}
			labelLayout.Text = PB.PageDescriptor + " Tab:";
			this.digSig = pDigSig;
			this.localResMgr = pResourceManager;
			
			textBoxTitle.Text = digSig.Name;
			textBoxDescription.Text = digSig.Description;

			textBoxX1.Attachment = m_units;
			textBoxY1.Attachment = m_units;
			textBoxX2.Attachment = m_units;
			textBoxY2.Attachment = m_units;

			// Each box gets the raw value followed by the plugin's default unit; the OnTextFormat
			// calls below then let the plugin reformat that text.
			this.textBoxX1.Text = digSig.X1.ToString() + PB.DefaultUnit();
			this.textBoxY1.Text = digSig.Y1.ToString() + PB.DefaultUnit();
			this.textBoxX2.Text = digSig.X2.ToString() + PB.DefaultUnit();
			this.textBoxY2.Text = digSig.Y2.ToString() + PB.DefaultUnit();
			this.comboBoxLayout.Text = digSig.Layout;
			PB.OnTextFormat(textBoxX1);
			PB.OnTextFormat(textBoxY1);
			PB.OnTextFormat(textBoxX2);			
			PB.OnTextFormat(textBoxY2);			
			
			// Runs after InitializeComponent so that localized strings replace the designer's
			// default captions.
			LoadResourceStrings();
		}
		public void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.DigSigForm.LoadResourceSettings()", "Loading...");

			// If any lookup throws, the error is logged and the captions not yet assigned keep
			// their designer text.
			try
			{
				groupBoxStep1.Text				= localResMgr.GetString("groupBoxStep1DigSig");
				groupBoxStep2.Text				= localResMgr.GetString("groupBoxStep2DigSig");

				labelTitle.Text					= localResMgr.GetString("labelTitleDigSig");
				labelDescription.Text			= localResMgr.GetString("labelDescriptionDigSig");
				labelSignatureRectangle.Text	= localResMgr.GetString("labelSignatureRectangle");
				labelX1.Text					= localResMgr.GetString("labelX1DigSig");
				labelY1.Text					= localResMgr.GetString("labelY1DigSig");
				labelX2.Text					= localResMgr.GetString("labelX2DigSig");
				labelY2.Text					= localResMgr.GetString("labelY2DigSig");
									
				buttonGetRect.Text				= localResMgr.GetString("buttonGetRectDigSig");
				buttonHelp.Text					= localResMgr.GetString("buttonHelpDigSig");
				buttonCancel.Text				= localResMgr.GetString("buttonCancelDigSig");
				buttonOK.Text					= localResMgr.GetString("buttonOKDigSig");

			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.DigSigForm.LoadResourceStrings()", "Loading Resource Strings Failed", e);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.groupBoxStep2 = new System.Windows.Forms.GroupBox();
			this.textBoxY2 = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxX2 = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxY1 = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxX1 = new Mirilix.SDK.PushbuttonTextBox();
			this.labelInchY2 = new System.Windows.Forms.Label();
			this.labelInchX2 = new System.Windows.Forms.Label();
			this.labelInchY1 = new System.Windows.Forms.Label();
			this.labelInchX1 = new System.Windows.Forms.Label();
			this.buttonGetRect = new System.Windows.Forms.Button();
			this.comboBoxLayout = new System.Windows.Forms.ComboBox();
			this.labelLayout = new System.Windows.Forms.Label();
			this.labelY2 = new System.Windows.Forms.Label();
			this.labelX2 = new System.Windows.Forms.Label();
			this.labelY1 = new System.Windows.Forms.Label();
			this.labelX1 = new System.Windows.Forms.Label();
			this.labelSignatureRectangle = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBoxStep1.SuspendLayout();
			this.groupBoxStep2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.Add(this.textBoxDescription);
			this.groupBoxStep1.Controls.Add(this.textBoxTitle);
			this.groupBoxStep1.Controls.Add(this.labelDescription);
			this.groupBoxStep1.Controls.Add(this.labelTitle);
			this.groupBoxStep1.Location = new System.Drawing.Point(16, 16);
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.Size = new System.Drawing.Size(600, 152);
			this.groupBoxStep1.TabIndex = 0;
			this.groupBoxStep1.TabStop = false;
			this.groupBoxStep1.Text = "Step 1: Select Signature Role";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Location = new System.Drawing.Point(152, 96);
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new System.Drawing.Size(408, 25);
			this.textBoxDescription.TabIndex = 3;
			this.textBoxDescription.Text = "";
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(152, 40);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(408, 25);
			this.textBoxTitle.TabIndex = 2;
			this.textBoxTitle.Text = "";
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(40, 97);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(104, 25);
			this.labelDescription.TabIndex = 1;
			this.labelDescription.Text = "Description:";
			this.labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(48, 41);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(96, 25);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Title: ";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.Add(this.textBoxY2);
			this.groupBoxStep2.Controls.Add(this.textBoxX2);
			this.groupBoxStep2.Controls.Add(this.textBoxY1);
			this.groupBoxStep2.Controls.Add(this.textBoxX1);
			this.groupBoxStep2.Controls.Add(this.labelInchY2);
			this.groupBoxStep2.Controls.Add(this.labelInchX2);
			this.groupBoxStep2.Controls.Add(this.labelInchY1);
			this.groupBoxStep2.Controls.Add(this.labelInchX1);
			this.groupBoxStep2.Controls.Add(this.buttonGetRect);
			this.groupBoxStep2.Controls.Add(this.comboBoxLayout);
			this.groupBoxStep2.Controls.Add(this.labelLayout);
			this.groupBoxStep2.Controls.Add(this.labelY2);
			this.groupBoxStep2.Controls.Add(this.labelX2);
			this.groupBoxStep2.Controls.Add(this.labelY1);
			this.groupBoxStep2.Controls.Add(this.labelX1);
			this.groupBoxStep2.Controls.Add(this.labelSignatureRectangle);
			this.groupBoxStep2.Location = new System.Drawing.Point(16, 184);
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.Size = new System.Drawing.Size(600, 256);
			this.groupBoxStep2.TabIndex = 1;
			this.groupBoxStep2.TabStop = false;
			this.groupBoxStep2.Text = "Step 2: Select Signature Location";
			// 
			// textBoxY2
			// 
			this.textBoxY2.Attachment = null;
			this.textBoxY2.Buffer = null;
			this.textBoxY2.Data = null;
			this.textBoxY2.Location = new System.Drawing.Point(288, 136);
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Precision = ((short)(0));
			this.textBoxY2.Size = new System.Drawing.Size(64, 25);
			this.textBoxY2.TabIndex = 19;
			this.textBoxY2.Text = "";
			this.textBoxY2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonOK_KeyPress);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Attachment = null;
			this.textBoxX2.Buffer = null;
			this.textBoxX2.Data = null;
			this.textBoxX2.Location = new System.Drawing.Point(288, 96);
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Precision = ((short)(0));
			this.textBoxX2.Size = new System.Drawing.Size(64, 25);
			this.textBoxX2.TabIndex = 18;
			this.textBoxX2.Text = "";
			this.textBoxX2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonOK_KeyPress);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Attachment = null;
			this.textBoxY1.Buffer = null;
			this.textBoxY1.Data = null;
			this.textBoxY1.Location = new System.Drawing.Point(152, 136);
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Precision = ((short)(0));
			this.textBoxY1.Size = new System.Drawing.Size(64, 25);
			this.textBoxY1.TabIndex = 17;
			this.textBoxY1.Text = "";
			this.textBoxY1.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonOK_KeyPress);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Attachment = null;
			this.textBoxX1.Buffer = null;
			this.textBoxX1.Data = null;
			this.textBoxX1.Location = new System.Drawing.Point(152, 96);
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Precision = ((short)(0));
			this.textBoxX1.Size = new System.Drawing.Size(64, 25);
			this.textBoxX1.TabIndex = 16;
			this.textBoxX1.Text = "";
			this.textBoxX1.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonOK_KeyPress);
			// 
			// labelInchY2
			// 
			this.labelInchY2.Location = new System.Drawing.Point(360, 136);
			this.labelInchY2.Name = "labelInchY2";
			this.labelInchY2.Size = new System.Drawing.Size(24, 25);
			this.labelInchY2.TabIndex = 15;
			this.labelInchY2.Text = "In";
			this.labelInchY2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelInchX2
			// 
			this.labelInchX2.Location = new System.Drawing.Point(360, 96);
			this.labelInchX2.Name = "labelInchX2";
			this.labelInchX2.Size = new System.Drawing.Size(24, 25);
			this.labelInchX2.TabIndex = 14;
			this.labelInchX2.Text = "In";
			this.labelInchX2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelInchY1
			// 
			this.labelInchY1.Location = new System.Drawing.Point(224, 136);
			this.labelInchY1.Name = "labelInchY1";
			this.labelInchY1.Size = new System.Drawing.Size(24, 25);
			this.labelInchY1.TabIndex = 13;
			this.labelInchY1.Text = "In";
			this.labelInchY1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelInchX1
			// 
			this.labelInchX1.Location = new System.Drawing.Point(224, 96);
			this.labelInchX1.Name = "labelInchX1";
			this.labelInchX1.Size = new System.Drawing.Size(24, 25);
			this.labelInchX1.TabIndex = 12;
			this.labelInchX1.Text = "In";
			this.labelInchX1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonGetRect.Location = new System.Drawing.Point(392, 112);
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Size = new System.Drawing.Size(88, 28);
			this.buttonGetRect.TabIndex = 11;
			this.buttonGetRect.Text = "Get Rect >";
			this.buttonGetRect.Click += new System.EventHandler(this.buttonGetRect_Click);
			// 
			// comboBoxLayout
			// 
			this.comboBoxLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLayout.Location = new System.Drawing.Point(152, 184);
			this.comboBoxLayout.Name = "comboBoxLayout";
			this.comboBoxLayout.Size = new System.Drawing.Size(328, 25);
			this.comboBoxLayout.TabIndex = 6;
			// 
			// labelLayout
			// 
			this.labelLayout.Location = new System.Drawing.Point(48, 184);
			this.labelLayout.Name = "labelLayout";
			this.labelLayout.Size = new System.Drawing.Size(96, 25);
			this.labelLayout.TabIndex = 5;
			this.labelLayout.Text = "Layout Tab:";
			this.labelLayout.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelY2
			// 
			this.labelY2.Location = new System.Drawing.Point(248, 136);
			this.labelY2.Name = "labelY2";
			this.labelY2.Size = new System.Drawing.Size(32, 25);
			this.labelY2.TabIndex = 4;
			this.labelY2.Text = "Y2:";
			this.labelY2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX2
			// 
			this.labelX2.Location = new System.Drawing.Point(248, 97);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(32, 25);
			this.labelX2.TabIndex = 3;
			this.labelX2.Text = "X2:";
			this.labelX2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelY1
			// 
			this.labelY1.Location = new System.Drawing.Point(112, 136);
			this.labelY1.Name = "labelY1";
			this.labelY1.Size = new System.Drawing.Size(32, 25);
			this.labelY1.TabIndex = 2;
			this.labelY1.Text = "Y1:";
			this.labelY1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelX1
			// 
			this.labelX1.Location = new System.Drawing.Point(112, 96);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(32, 25);
			this.labelX1.TabIndex = 1;
			this.labelX1.Text = "X1:";
			this.labelX1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelSignatureRectangle
			// 
			this.labelSignatureRectangle.Location = new System.Drawing.Point(112, 48);
			this.labelSignatureRectangle.Name = "labelSignatureRectangle";
			this.labelSignatureRectangle.Size = new System.Drawing.Size(344, 25);
			this.labelSignatureRectangle.TabIndex = 0;
			this.labelSignatureRectangle.Text = "Signature Rectangle:";
			this.labelSignatureRectangle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(536, 456);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(82, 28);
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(440, 456);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(344, 456);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(82, 28);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// DigSigForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(634, 498);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBoxStep2);
			this.Controls.Add(this.groupBoxStep1);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DigSigForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Digital Signature Field";
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// buttonOK has DialogResult.OK, so the dialog closes after this handler unless the handler
		/// resets DialogResult to None, which both error paths do.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			bool exists;

			// Title and description are trimmed before the empty check, but the coordinate boxes
			// are tested only for an exactly empty string.
			if (textBoxDescription.Text.Trim() == "" || textBoxTitle.Text.Trim() == "" 
				|| textBoxX1.Text == "" || textBoxY1.Text == "" 
				|| textBoxX2.Text == "" || textBoxY2.Text == "")
			{
				DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, "MSG_ERR_DIGSIG_INPUTS");
				return;
			}
			if (existingNames != null)
			{
				if (existingNames.Count > 0)
				{
					string name;

					// Names are compared in trimmed lowercase form, so the check matches only
					// entries that existingNames holds in that same form.
					name = textBoxTitle.Text.Trim().ToLower();
					exists = existingNames.Contains(name);
					// A taken name is rejected unless this is a modify and it equals the original;
					// e.g. renaming "Sig1" to " SIG1" gives "sig1", equal to GlobalName, so it
					// passes.
					if ((exists && !Modify) || (exists && Modify && GlobalName != name))
					{
						DialogResult = DialogResult.None;
						PushbuttonPub.MsgBox(this.Handle, "MSG_ERR_DIGSIG_EXISTS");
						return;
					}
				}
			}
			UpdateDigSigInfo();
		}
		/// <summary>
		/// Saves the current values unchecked; the button's Retry DialogResult then closes the
		/// dialog.
		/// </summary>
		private void buttonGetRect_Click(object sender, System.EventArgs e)
		{
			UpdateDigSigInfo();
		}
		/// <summary>
		/// The name and description are stored untrimmed. Each Data value is unboxed as a double,
		/// so the cast throws if a box's Data is null or holds another type.
		/// </summary>
		private void UpdateDigSigInfo()
		{
			digSig.Name = textBoxTitle.Text;
			digSig.Description = textBoxDescription.Text;
			digSig.X1 = (double)textBoxX1.Data;
			digSig.Y1 = (double)textBoxY1.Data;
			digSig.X2 = (double)textBoxX2.Data;
			digSig.Y2 = (double)textBoxY2.Data;
			digSig.Layout = comboBoxLayout.Text;
		}
		public DigSig DigitalSignature
		{
			get	{	return digSig;	}
		}
		private void buttonOK_KeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e )
		{
			// Enter (character 13) is swallowed and the box is reformatted in place, as on Leave,
			// instead of being passed on.
			if (e.KeyChar == 13)
			{
				e.Handled = true;
				PB.OnTextFormat(sender);
			}
		}
		public void OnTextFormat(object sender, System.EventArgs e)
		{
			// Leave can fire before PB is assigned in the constructor, hence the null guard.
			if (PB != null)
			{
				PB.OnTextFormat(sender);
			}
		}
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, 49);	// Digital Signature Fields
		}
	}
}
