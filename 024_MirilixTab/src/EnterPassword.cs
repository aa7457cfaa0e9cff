/*
 * Shows a modal dialog that collects up to two passwords, an owner one and a permissions one, each
 * typed twice. The two constructor flags decide which group box is enabled, and only enabled
 * groups are checked and stored. OK either keeps the dialog open with an error message or sets
 * DialogResult to OK, after which the caller reads OwnerPassword and PermissionsPassword. Key
 * handlers filter characters, clear a confirmation when its password is edited, and send Enter to
 * a focus move or to the OK check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.SDK;


namespace Mirilix.Tab
{
	public class EnterPassword : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.GroupBox groupBoxOwner;
		private PasswordTextBox textBoxOwnerConfirm;
		private PasswordTextBox textBoxOwnerPassword;
		private System.Windows.Forms.Label labelEditConfirm;
		private System.Windows.Forms.Label labelOwnerPassword;

		private System.Windows.Forms.GroupBox groupBoxPermissionsPassword;
		private PasswordTextBox textBoxPermissionsConfirm;
		private PasswordTextBox textBoxPermissionsPassword;
		private System.Windows.Forms.Label labelOpenConfirm;
		private System.Windows.Forms.Label labelPermissionsPassword;

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelNotice;

		/// <summary>
		/// Set only by a successful OK click for a group whose flag is true; otherwise the property
		/// returns null, even when the constructor prefilled that text box.
		/// </summary>
		private string ownerpassword;
		private string permissionspassword;

		/// <summary>
		/// Flags from the constructor that choose which groups buttonOk_Click validates and stores.
		/// </summary>
		private bool changedOwner;
		private bool changedPermissions;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the password boxes are prefilled and the confirm boxes start empty, so an enabled,
		/// prefilled group fails the OK check until its confirm box is filled in to match.
		/// </summary>
		public EnterPassword(bool permissions, bool owner, string permissionspw, string ownerpw)
		{
			InitializeComponent();

			changedOwner = owner;
			changedPermissions = permissions;
			
			groupBoxOwner.Enabled = owner;
			groupBoxPermissionsPassword.Enabled = permissions;

			textBoxPermissionsPassword.Text = permissionspw;
			textBoxOwnerPassword.Text = ownerpw;
		}

		public string OwnerPassword
		{
			get
			{
				return ownerpassword;
			}
		}

		public string PermissionsPassword
		{
			get
			{
				return permissionspassword;
			}
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

			#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxOwner = new System.Windows.Forms.GroupBox();
			this.textBoxOwnerConfirm = new Mirilix.Tab.PasswordTextBox();
			this.textBoxOwnerPassword = new Mirilix.Tab.PasswordTextBox();
			this.labelEditConfirm = new System.Windows.Forms.Label();
			this.labelOwnerPassword = new System.Windows.Forms.Label();
			this.groupBoxPermissionsPassword = new System.Windows.Forms.GroupBox();
			this.textBoxPermissionsConfirm = new Mirilix.Tab.PasswordTextBox();
			this.textBoxPermissionsPassword = new Mirilix.Tab.PasswordTextBox();
			this.labelOpenConfirm = new System.Windows.Forms.Label();
			this.labelPermissionsPassword = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelNotice = new System.Windows.Forms.Label();
			this.groupBoxOwner.SuspendLayout();
			this.groupBoxPermissionsPassword.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(272, 272);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 24);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// groupBoxOwner
			// 
			this.groupBoxOwner.Controls.Add(this.textBoxOwnerConfirm);
			this.groupBoxOwner.Controls.Add(this.textBoxOwnerPassword);
			this.groupBoxOwner.Controls.Add(this.labelEditConfirm);
			this.groupBoxOwner.Controls.Add(this.labelOwnerPassword);
			this.groupBoxOwner.Location = new System.Drawing.Point(16, 16);
			this.groupBoxOwner.Name = "groupBoxOwner";
			this.groupBoxOwner.Size = new System.Drawing.Size(424, 96);
			this.groupBoxOwner.TabIndex = 12;
			this.groupBoxOwner.TabStop = false;
			this.groupBoxOwner.Text = "Open Password:";
			// 
			// textBoxOwnerConfirm
			// 
			this.textBoxOwnerConfirm.Location = new System.Drawing.Point(296, 40);
			this.textBoxOwnerConfirm.Name = "textBoxOwnerConfirm";
			this.textBoxOwnerConfirm.PasswordChar = '*';
			this.textBoxOwnerConfirm.Size = new System.Drawing.Size(104, 25);
			this.textBoxOwnerConfirm.TabIndex = 1;
			this.textBoxOwnerConfirm.Text = "";
			this.textBoxOwnerConfirm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.preventEnterOnTextChar);
			this.textBoxOwnerConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOwnerConfirm_KeyPress);
			// 
			// textBoxOwnerPassword
			// 
			this.textBoxOwnerPassword.Location = new System.Drawing.Point(104, 40);
			this.textBoxOwnerPassword.Name = "textBoxOwnerPassword";
			this.textBoxOwnerPassword.PasswordChar = '*';
			this.textBoxOwnerPassword.Size = new System.Drawing.Size(104, 25);
			this.textBoxOwnerPassword.TabIndex = 0;
			this.textBoxOwnerPassword.Text = "";
			this.textBoxOwnerPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxOwnerPassword_KeyPress);
			this.textBoxOwnerPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOwnerPassword_KeyPress);
			// 
			// labelEditConfirm
			// 
			this.labelEditConfirm.Location = new System.Drawing.Point(224, 40);
			this.labelEditConfirm.Name = "labelEditConfirm";
			this.labelEditConfirm.Size = new System.Drawing.Size(64, 24);
			this.labelEditConfirm.TabIndex = 13;
			this.labelEditConfirm.Text = "Confirm:";
			this.labelEditConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelOwnerPassword
			// 
			this.labelOwnerPassword.Location = new System.Drawing.Point(16, 40);
			this.labelOwnerPassword.Name = "labelOwnerPassword";
			this.labelOwnerPassword.Size = new System.Drawing.Size(80, 24);
			this.labelOwnerPassword.TabIndex = 12;
			this.labelOwnerPassword.Text = "Password:";
			this.labelOwnerPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxPermissionsPassword
			// 
			this.groupBoxPermissionsPassword.Controls.Add(this.textBoxPermissionsConfirm);
			this.groupBoxPermissionsPassword.Controls.Add(this.textBoxPermissionsPassword);
			this.groupBoxPermissionsPassword.Controls.Add(this.labelOpenConfirm);
			this.groupBoxPermissionsPassword.Controls.Add(this.labelPermissionsPassword);
			this.groupBoxPermissionsPassword.Location = new System.Drawing.Point(16, 128);
			this.groupBoxPermissionsPassword.Name = "groupBoxPermissionsPassword";
			this.groupBoxPermissionsPassword.Size = new System.Drawing.Size(424, 96);
			this.groupBoxPermissionsPassword.TabIndex = 13;
			this.groupBoxPermissionsPassword.TabStop = false;
			this.groupBoxPermissionsPassword.Text = "Permissions Password:";
			// 
			// textBoxPermissionsConfirm
			// 
			this.textBoxPermissionsConfirm.Location = new System.Drawing.Point(296, 40);
			this.textBoxPermissionsConfirm.Name = "textBoxPermissionsConfirm";
			this.textBoxPermissionsConfirm.PasswordChar = '*';
			this.textBoxPermissionsConfirm.Size = new System.Drawing.Size(104, 25);
			this.textBoxPermissionsConfirm.TabIndex = 1;
			this.textBoxPermissionsConfirm.Text = "";
			this.textBoxPermissionsConfirm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.preventEnterOnTextChar2);
			this.textBoxPermissionsConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPermissionsConfirm_KeyPress);
			// 
			// textBoxPermissionsPassword
			// 
			this.textBoxPermissionsPassword.Location = new System.Drawing.Point(104, 40);
			this.textBoxPermissionsPassword.Name = "textBoxPermissionsPassword";
			this.textBoxPermissionsPassword.PasswordChar = '*';
			this.textBoxPermissionsPassword.Size = new System.Drawing.Size(104, 25);
			this.textBoxPermissionsPassword.TabIndex = 0;
			this.textBoxPermissionsPassword.Text = "";
			this.textBoxPermissionsPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPermissionsPassword_KeyPress);
			this.textBoxPermissionsPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPermissionsPassword_KeyPress);
			// 
			// labelOpenConfirm
			// 
			this.labelOpenConfirm.Location = new System.Drawing.Point(224, 40);
			this.labelOpenConfirm.Name = "labelOpenConfirm";
			this.labelOpenConfirm.Size = new System.Drawing.Size(64, 24);
			this.labelOpenConfirm.TabIndex = 15;
			this.labelOpenConfirm.Text = "Confirm:";
			this.labelOpenConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelPermissionsPassword
			// 
			this.labelPermissionsPassword.Location = new System.Drawing.Point(16, 40);
			this.labelPermissionsPassword.Name = "labelPermissionsPassword";
			this.labelPermissionsPassword.Size = new System.Drawing.Size(80, 24);
			this.labelPermissionsPassword.TabIndex = 14;
			this.labelPermissionsPassword.Text = "Password:";
			this.labelPermissionsPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(368, 272);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			// 
			// labelNotice
			// 
			this.labelNotice.Location = new System.Drawing.Point(16, 240);
			this.labelNotice.Name = "labelNotice";
			this.labelNotice.Size = new System.Drawing.Size(424, 24);
			this.labelNotice.TabIndex = 14;
			this.labelNotice.Text = "Note: Clicking Cancel Will Disable Encryption";
			// 
			// EnterPassword
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(458, 310);
			this.ControlBox = false;
			this.Controls.Add(this.labelNotice);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxPermissionsPassword);
			this.Controls.Add(this.groupBoxOwner);
			this.Controls.Add(this.buttonOk);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterPassword";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Enter Passwords";
			this.Load += new System.EventHandler(this.EnterPassword_Load);
			this.groupBoxOwner.ResumeLayout(false);
			this.groupBoxPermissionsPassword.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult to None keeps the modal dialog open after a failed check. For
			// example, a password of abc with a confirmation of abd, or two empty boxes, shows the
			// error and returns.
			if (changedOwner)
				if (!textBoxOwnerPassword.Text.Equals(textBoxOwnerConfirm.Text) || textBoxOwnerPassword.Text.Equals(""))
				{
					DialogResult = DialogResult.None;
					PushbuttonPub.MsgBox(Handle, "MSG_ERR_PASSWORD");
					return;
				}

			if (changedPermissions)
				if (!textBoxPermissionsPassword.Text.Equals(textBoxPermissionsConfirm.Text) || textBoxPermissionsPassword.Text.Equals(""))
				{
					DialogResult = DialogResult.None;
					PushbuttonPub.MsgBox(Handle, "MSG_ERR_PASSWORD");
					return;
				}
			// A text box reports Enabled as false while its group box is disabled, so this
			// comparison runs only when both groups are in use, and it rejects two identical
			// passwords.
			if (textBoxPermissionsPassword.Enabled && textBoxOwnerPassword.Enabled)
				if (textBoxPermissionsPassword.Text.Equals(textBoxOwnerPassword.Text))
				{
					DialogResult = DialogResult.None;
					PushbuttonPub.MsgBox(Handle, "MSG_ERR_PASSWORD");
					return;
				}

			if (changedPermissions)
				permissionspassword = textBoxPermissionsPassword.Text;
			if (changedOwner)
				ownerpassword = textBoxOwnerPassword.Text;

			// On a modal form this closes the dialog. Cancel closes it through its button's
			// DialogResult without setting either password.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Enter in a confirm box runs the full OK check; buttonOk_Click ignores its sender and
		/// arguments.
		/// </summary>
		private void preventEnterOnTextChar(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				buttonOk_Click(null, null);
		}

		private void preventEnterOnTextChar2(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				buttonOk_Click(null, null);
		}

		/// <summary>
		/// This KeyDown handler shares its name with the KeyPress overload below. Enter moves to
		/// the confirm box only once the password has non-blank text.
		/// </summary>
		private void textBoxOwnerPassword_KeyPress(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
			if (textBoxOwnerPassword.Text.Trim() != "")
				if (e.KeyCode == Keys.Enter)
					textBoxOwnerConfirm.Focus();
		}

		private void textBoxPermissionsPassword_KeyPress(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
			if (textBoxPermissionsPassword.Text.Trim() != "")
				if (e.KeyCode == Keys.Enter)	
					textBoxPermissionsConfirm.Focus();
		}
	
		/// <summary>
		/// Backspace (8) goes through, while other characters below 32 and any above 128 are
		/// rejected, Enter included. The confirm box is cleared on every key press, even a rejected
		/// one, so any edit forces the confirmation to be retyped.
		/// </summary>
		private void textBoxOwnerPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{
			if (e.KeyChar == 8)
				e.Handled = false;
			else if ((e.KeyChar < 32) || (e.KeyChar > 128))
				e.Handled = true;
			textBoxOwnerConfirm.Text = "";
		}

		private void textBoxPermissionsPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{
			if (e.KeyChar == 8)
				e.Handled = false;
			else if ((e.KeyChar < 32) || (e.KeyChar > 128))
				e.Handled = true;
			textBoxPermissionsConfirm.Text = "";
		}

		/// <summary>
		/// Uses the same character filter as the password box, but clears nothing.
		/// </summary>
		private void textBoxOwnerConfirm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{
			if (e.KeyChar == 8)
			{		
				e.Handled = false;
				return;
			}
			if ((e.KeyChar < 32) || (e.KeyChar > 128))
				e.Handled = true;
		}

		private void textBoxPermissionsConfirm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{
			if (e.KeyChar == 8) 
			{		
				e.Handled = false;
				return;
			}
			if ((e.KeyChar < 32) || (e.KeyChar > 128))
				e.Handled = true;
		}

		/// <summary>
		/// Puts the caret in the password box of the first enabled group, and any exception while
		/// setting focus is ignored.
		/// </summary>
		private void EnterPassword_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (groupBoxOwner.Enabled)
					ActiveControl = textBoxOwnerPassword;
				else if (groupBoxPermissionsPassword.Enabled)
					ActiveControl = textBoxPermissionsPassword;
			}
			catch {}
		}
	}

	//this class exists to disable messages sent to the password text box.
	//This prevents things like the context menu and pasting.
	public class PasswordTextBox : TextBox
	{
		public PasswordTextBox() : base() {}

		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				case 0x007B:  // WM_CONTEXTMENU
					break;
				case 0x302:  // WM_PASTE
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}
	}
}
