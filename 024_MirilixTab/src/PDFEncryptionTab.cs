/*
 * Provides a settings tab for PDF open and permissions passwords and their permission flags. Every
 * value is kept as a string under an "Encryption" subkey of the current user's registry path.
 * LoadSettings copies the stored values into the controls, EnableDisable keeps dependent controls
 * consistent, and OnOk validates the entries and writes them back, showing an EnterPassword dialog
 * to correct a missing or unconfirmed password. When "Prompt" is "1", no passwords are saved from
 * the tab; OnSaveAsBegin asks for them at the start of a PDF save, and m_Start with
 * m_bBatchRunning limits a batch to one prompt. Help strings loaded by LoadResourceStrings are
 * shown in a side text box as the mouse moves over controls.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.IO;

using Mirilix.SDK;
using Mirilix.Utilities;

namespace Mirilix.Tab
{
	/// <summary>
	/// Settings are written only by OnOk and OnSaveAsBegin; the control event handlers change only
	/// the screen state.
	/// </summary>
	public class PDFEncryptionTab : ATabin
	{
        /// <summary>
        /// True means the next OnSaveAsBegin may prompt. It is cleared once a save has been
        /// handled, and set again by OnSaveAsEnd outside a batch or by OnBatchEnd.
        /// </summary>
        private bool m_Start;
        /// <summary>
        /// Set between OnBatchBegin and OnBatchEnd so that OnSaveAsEnd leaves m_Start false and
        /// every file after the first reuses the passwords already stored.
        /// </summary>
        private bool m_bBatchRunning;

        /// <summary>
        /// True while LoadSettings fills the controls, so the owner, permissions and prompt
        /// CheckedChanged handlers skip EnableDisable until loading is done.
        /// </summary>
        private bool m_bLoading;

        /// <summary>
        /// Maps resource keys to help text; filled by LoadResourceStrings. A missing key reads back
        /// as null, which leaves the help box empty rather than throwing.
        /// </summary>
        private Hashtable m_htHelp;

		#region Component Designer Declarations
		private System.Windows.Forms.GroupBox m_gbOptions;
		private System.Windows.Forms.GroupBox m_gbPermissions;
		private System.Windows.Forms.CheckBox m_cbEnablePrinting;
		private System.Windows.Forms.CheckBox m_cbModify;
		private System.Windows.Forms.TextBox m_tbHelp;
		private System.Windows.Forms.CheckBox m_cbPrompt;
		private System.Windows.Forms.ComboBox m_cbPrintQuality;
		private System.Windows.Forms.CheckBox m_cbCopy;
		private System.Windows.Forms.CheckBox m_cbInsert;
		private System.Windows.Forms.CheckBox m_cbSign;
		private System.Windows.Forms.CheckBox m_cbAnnotations;
		private System.Windows.Forms.CheckBox m_cbOwner;
		private System.Windows.Forms.CheckBox m_cbPermissions;
		private System.Windows.Forms.Label m_lbOwnerConfirm;
		private System.Windows.Forms.Label m_lbOwner;
		private System.Windows.Forms.Label m_lbPermissionsConfirm;
		private System.Windows.Forms.Label m_lbPermissions;
		private PasswordTextBox m_tbOwner;
		private PasswordTextBox m_tbOwnerConfirm;
		private PasswordTextBox m_tbPermissionsConfirm;
		private PasswordTextBox m_tbPermissions;
        private System.ComponentModel.Container components = null;
		#endregion

		public PDFEncryptionTab()
		{
			InitializeComponent();
			// Must exist before LoadResourceStrings runs, because that method adds to it.
			m_htHelp = new Hashtable();

			Caption = "PDF Security";
			HelpContextID = 480;
			// Starts true so the first save after creation can prompt for passwords.
			m_Start = true;
			m_bBatchRunning = false;
		}
		#region SDK Events
		/// <summary>
		/// Each flag is stored as "1" or "0"; any other stored text reads as unchecked. The
		/// password boxes are filled after the permission checkboxes, so an EnableDisable triggered
		/// earlier by an unguarded CheckedChanged handler cannot wipe them.
		/// </summary>
		public override void LoadSettings()
		{
			m_bLoading = true;
            if (ReadRegKey("Owner", "0").Equals("1"))
                m_cbOwner.Checked = true;
            else
                m_cbOwner.Checked = false;

            // The group is enabled here directly because checkBoxPermissions_CheckedChanged does
            // nothing while m_bLoading is set.
            if (ReadRegKey("Permissions","0").Equals("1"))
            {
                m_cbPermissions.Checked=true;
                m_gbPermissions.Enabled = true;
            }
            else
            {
                m_cbPermissions.Checked=false;
                m_gbPermissions.Enabled = false;
            }
            m_cbEnablePrinting.Checked=ReadRegKey("EnablePrinting", "0").Equals("1");
            // The stored value is an index into the combo items, 0 for "High" and 1 for "Low", so
            // the default "1" selects "Low". It must parse as an integer within the item range;
            // int.Parse throws on other text.
            m_cbPrintQuality.SelectedIndex=int.Parse(ReadRegKey("PrintQuality", "1"));			
            m_cbModify.Checked=ReadRegKey("Modify", "0").Equals("1");
            m_cbAnnotations.Checked=ReadRegKey("Annotations", "0").Equals("1");
            m_cbSign.Checked=ReadRegKey("Sign", "0").Equals("1");
            m_cbInsert.Checked=ReadRegKey("Insert", "0").Equals("1");
            m_cbCopy.Checked=ReadRegKey("Copy", "0").Equals("1");

            // Prompt defaults to "1", so a profile with nothing stored asks at save time. In
            // prompt mode the tab holds no passwords, which is why all four boxes are emptied and
            // locked.
            if (ReadRegKey("Prompt", "1").Equals("1"))
            {
                m_cbPrompt.Checked=true;

                m_tbOwnerConfirm.Text="";
                m_tbOwner.Text="";
                m_tbPermissionsConfirm.Text="";
                m_tbPermissions.Text="";

                m_tbOwnerConfirm.Enabled=false;
                m_tbOwner.Enabled=false;
                m_tbPermissionsConfirm.Enabled=false;
                m_tbPermissions.Enabled=false;

            }
            else
            {
                m_cbPrompt.Checked=false;

                // The decrypted password goes into both the entry and confirm boxes, so the match
                // check in OnOk passes without retyping.
                if (m_cbOwner.Checked)
                    m_tbOwnerConfirm.Text=m_tbOwner.Text=Encryption.Decrypt(ReadRegKey("OwnerPW", ""));
                else
                    m_tbOwnerConfirm.Text=m_tbOwner.Text="";
                if (m_cbPermissions.Checked)
                    m_tbPermissionsConfirm.Text=m_tbPermissions.Text=Encryption.Decrypt(ReadRegKey("PermissionsPW", ""));
                else
                    m_tbPermissionsConfirm.Text=m_tbPermissions.Text="";
            }

			if (m_htHelp.ContainsKey("ENCRYPTION_MAIN_TIP")) 
				m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_MAIN_TIP"];

			// Runs once after every value is set, so the enabled states reflect the complete
			// loaded state.
			EnableDisable();
			m_bLoading = false;

		}
		
		/// <summary>
		/// Each string has its literal backslash-n sequences turned into CRLF for the multiline
		/// help box. If a resource is missing, GetString returns null and Replace throws; the catch
		/// logs it and the entries after it are not added. A second call throws on the first
		/// duplicate Add and is logged the same way.
		/// </summary>
		public override void LoadResourceStrings()
		{
			Mirilix.SDK.PushbuttonPub.log.Log("Tab.PDFEncryptionTab.LoadResourceSettings()", "Loading...");
			try
			{
				m_htHelp.Add("ENCRYPTION_MAIN_TIP", m_ResourceManager.GetString("ENCRYPTION_MAIN_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_PROMPT_FOR_PASSWORD_TIP", m_ResourceManager.GetString("ENCRYPTION_PROMPT_FOR_PASSWORD_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_OWNER_PASSWORD_TIP", m_ResourceManager.GetString("ENCRYPTION_OWNER_PASSWORD_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_PERMISSIONS_PASSWORD_TIP", m_ResourceManager.GetString("ENCRYPTION_PERMISSIONS_PASSWORD_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_EDIT_PERMISSIONS_TIP", m_ResourceManager.GetString("ENCRYPTION_EDIT_PERMISSIONS_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_PRINTING_TIP", m_ResourceManager.GetString("ENCRYPTION_PRINTING_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_ANNOTATIONS_TIP", m_ResourceManager.GetString("ENCRYPTION_ANNOTATIONS_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_SIGN_TIP", m_ResourceManager.GetString("ENCRYPTION_SIGN_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_ADJUST_TIP", m_ResourceManager.GetString("ENCRYPTION_ADJUST_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_COPY_TIP", m_ResourceManager.GetString("ENCRYPTION_COPY_TIP").Replace("\\n", "\r\n"));
				m_htHelp.Add("ENCRYPTION_ALL_OTHER_MODIFICATIONS_TIP", m_ResourceManager.GetString("ENCRYPTION_ALL_OTHER_MODIFICATIONS_TIP").Replace("\\n", "\r\n"));
				m_tbHelp.Text = (string)m_htHelp["ENCRYPTION_MAIN_TIP"];
			}
			catch (Exception e) {PushbuttonPub.log.Err("Tab.PDFEncryptionTab.LoadResourceStrings()", "Loading Resource Strings Failed", e); };
		}

		#endregion
		
		#region Registry and Settings Functions

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// CreateSubKey opens the subkey or creates it, so a read can also create it. Returns
		/// sDefault when the subkey cannot be opened or the value is absent. For example,
		/// ReadRegKey("Prompt", "1") on a profile with nothing stored returns "1". A stored value
		/// that is not a string fails the cast and throws.
		/// </summary>
		string ReadRegKey(string sKey, string sDefault) 
		{

			string sReturn = "";
			Microsoft.Win32.RegistryKey regKey;
			// m_oPlugin must already be set before any registry read or write, since the path
			// comes from its global conversion settings.
			string sRegPath = (string)m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sRegPath + "\\Encryption");

			if (regKey != null) 
			{
				object objTemp;
				objTemp = regKey.GetValue(sKey, sDefault);
				sReturn = (objTemp == null) ? sDefault : (string)objTemp;
				regKey.Close();
				return sReturn;
			}

			return sDefault;
		}

		/// <summary>
		/// Writes sValue as a string value; if the subkey cannot be opened, nothing is written and
		/// no error is raised.
		/// </summary>
		void SetRegKey(string sKey, string sValue) 
		{

			Microsoft.Win32.RegistryKey regKey;

			string sRegPath = (string)m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sRegPath + "\\Encryption");

			if (regKey != null) 
			{
				regKey.SetValue(sKey, sValue);
				regKey.Close();
			}
		}

		/// <summary>
		/// Recomputes which controls are usable from the current checkbox states. It also clears
		/// any password box that becomes unusable, so stale text can never reach OnOk.
		/// </summary>
		void EnableDisable()
		{
            // Prompting is only meaningful when at least one password is required, so the checkbox
            // is locked when neither is.
            if (!m_cbOwner.Checked && !m_cbPermissions.Checked)
                m_cbPrompt.Enabled= false;
            else
                m_cbPrompt.Enabled= true;
            // A password box pair is editable only when its protection is on and passwords are not
            // asked at save time.
            if (m_cbOwner.Checked && !m_cbPrompt.Checked)
                m_tbOwnerConfirm.Enabled = m_tbOwner.Enabled = true;
            else
            {
                m_tbOwnerConfirm.Text=m_tbOwner.Text="";
                m_tbOwnerConfirm.Enabled = m_tbOwner.Enabled=false;
            }

            if (m_cbPermissions.Checked && !m_cbPrompt.Checked)
                m_tbPermissionsConfirm.Enabled = m_tbPermissions.Enabled = true;
            else
            {
                m_tbPermissionsConfirm.Text=m_tbPermissions.Text="";
                m_tbPermissionsConfirm.Enabled = m_tbPermissions.Enabled=false;
            }

            m_cbPrintQuality.Enabled= m_cbEnablePrinting.Checked;

            // Annotations implies form filling. Checking Annotations checks and locks Sign;
            // unchecking it unlocks Sign but leaves it checked.
            if (m_cbAnnotations.Checked)
            {
                m_cbSign.Checked=true;
                m_cbSign.Enabled=false;
            }
            else
                m_cbSign.Enabled=true;

		}

        /// <summary>
        /// Writes the tab's state to the registry when the dialog is confirmed. The individual
        /// permission flags are written only while permissions are enabled; otherwise only
        /// "Permissions" = "0" is written and the earlier flags stay stored.
        /// </summary>
        public override void OnOk(Object sender, System.EventArgs e)
        {
            if (m_cbPermissions.Checked)
            {
                SetRegKey("Permissions", "1");
                SetRegKey("EnablePrinting", m_cbEnablePrinting.Checked ? "1" : "0");
                SetRegKey("PrintQuality", m_cbPrintQuality.SelectedIndex.ToString());
                SetRegKey("Modify", m_cbModify.Checked ? "1" : "0");
                SetRegKey("Annotations", m_cbAnnotations.Checked ? "1" : "0");
                SetRegKey("Sign", m_cbSign.Checked ? "1" : "0");
                SetRegKey("Insert", m_cbInsert.Checked ? "1" : "0");
                SetRegKey("Copy", m_cbCopy.Checked ? "1" : "0");

            }
            else
            {
                SetRegKey("Permissions", "0");
            }

            if (m_cbOwner.Checked)
                SetRegKey("Owner", "1");

            else
                SetRegKey("Owner", "0");

            // Passwords are checked only in non-prompt mode with the prompt box enabled, that is,
            // when at least one protection is on. With both protections off, the else branch
            // stores Prompt = "1" even if the box was unchecked.
            if (!m_cbPrompt.Checked && m_cbPrompt.Enabled)
            {
                bool bOwner = false, bPermissions = false;
                string sOwner = "", sPermissions = "";
                // Holds the last failure found. The permissions checks run after the owner checks,
                // so their message becomes the dialog title when both fail; for example, an empty
                // owner box and mismatched permissions boxes give "Please confirm passwords" with
                // both flags set.
                string sMsg = null;

                if (m_cbOwner.Checked)
                {
                    //Must be one character for open password
                    if (m_tbOwner.Text.Length < 1)
                    {
                        bOwner = true;
                        sOwner = m_tbOwner.Text;
                        sMsg = "Passwords must be one character or more";
                    }
                    else if (m_tbOwner.Text != m_tbOwnerConfirm.Text)
                    {
                        bOwner = true;
                        sOwner = m_tbOwner.Text;
                        sMsg = "Please confirm passwords";
                    }

                }
                if (m_cbPermissions.Checked)
                {
                    if (m_tbPermissions.Text.Length < 1)
                    {
                        bPermissions = true;
                        sPermissions = m_tbPermissions.Text;
                        sMsg = "Passwords must be one character or more";
                    }
                    else if (!(m_tbPermissions.Text == m_tbPermissionsConfirm.Text))
                    {
                        bPermissions = true;
                        sPermissions = m_tbPermissions.Text;
                        sMsg = "Please confirm passwords";
                    }
                    else if (m_tbPermissions.Text == m_tbOwner.Text)
                    {
                        bOwner = bPermissions = true;
                        sOwner = m_tbOwner.Text;
                        sPermissions = m_tbPermissions.Text;
                        sMsg = "Permissions Password Must Differ from Open Password";
                    }

                }
                if (bOwner || bPermissions)
                {
                    // The flags tell the dialog which passwords to ask for, and the current texts
                    // are passed with them.
                    EnterPassword dlg = new EnterPassword(bPermissions, bOwner, sPermissions, sOwner);
                    dlg.Text = sMsg;

                    DialogResult result = dlg.ShowDialog(new WinWrapper(m_oPlugin.Hwnd));
                    // Cancel turns both protections off in the registry and clears both stored
                    // passwords. It returns before Prompt is written, and the on-screen checkboxes
                    // keep their state.
                    if (result == DialogResult.Cancel)
                    {
                        SetRegKey("Owner", "0");
                        SetRegKey("Permissions", "0");
                        SetRegKey("OwnerPW", "");
                        SetRegKey("PermissionsPW", "");
                        return;
                    }
                    else
                    {
                        // The values returned by the dialog are copied into both boxes and are not
                        // checked again.
                        if (bOwner)
                            m_tbOwner.Text = m_tbOwnerConfirm.Text = dlg.OwnerPassword;
                        if (bPermissions)
                            m_tbPermissions.Text = m_tbPermissionsConfirm.Text = dlg.PermissionsPassword;
                    }
                }
                // Prompt = "0" is written only once the passwords have been accepted.
                SetRegKey("Prompt", "0");

                // A protection that is off has its stored password cleared, so turning a
                // protection off also removes its saved password.
                if (m_cbPermissions.Checked)
                    SetRegKey("PermissionsPW", Encryption.Encrypt(m_tbPermissions.Text));
                else
                    SetRegKey("PermissionsPW", "");

                if (m_cbOwner.Checked)
                    SetRegKey("OwnerPW", Encryption.Encrypt(m_tbOwner.Text));
                else
                    SetRegKey("OwnerPW", "");

            }
            else
                SetRegKey("Prompt", "1");
        }


		#endregion SDK Events

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_gbOptions = new System.Windows.Forms.GroupBox();
			this.m_lbOwner = new System.Windows.Forms.Label();
			this.m_tbOwner = new Mirilix.Tab.PasswordTextBox();
			this.m_lbOwnerConfirm = new System.Windows.Forms.Label();
			this.m_tbOwnerConfirm = new Mirilix.Tab.PasswordTextBox();
			this.m_cbPermissions = new System.Windows.Forms.CheckBox();
			this.m_cbPrompt = new System.Windows.Forms.CheckBox();
			this.m_tbHelp = new System.Windows.Forms.TextBox();
			this.m_gbPermissions = new System.Windows.Forms.GroupBox();
			this.m_tbPermissions = new Mirilix.Tab.PasswordTextBox();
			this.m_tbPermissionsConfirm = new Mirilix.Tab.PasswordTextBox();
			this.m_lbPermissionsConfirm = new System.Windows.Forms.Label();
			this.m_lbPermissions = new System.Windows.Forms.Label();
			this.m_cbCopy = new System.Windows.Forms.CheckBox();
			this.m_cbInsert = new System.Windows.Forms.CheckBox();
			this.m_cbSign = new System.Windows.Forms.CheckBox();
			this.m_cbAnnotations = new System.Windows.Forms.CheckBox();
			this.m_cbModify = new System.Windows.Forms.CheckBox();
			this.m_cbPrintQuality = new System.Windows.Forms.ComboBox();
			this.m_cbEnablePrinting = new System.Windows.Forms.CheckBox();
			this.m_cbOwner = new System.Windows.Forms.CheckBox();
			this.m_gbOptions.SuspendLayout();
			this.m_gbPermissions.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_gbOptions
			// 
			this.m_gbOptions.Controls.Add(this.m_tbOwner);
			this.m_gbOptions.Controls.Add(this.m_lbOwnerConfirm);
			this.m_gbOptions.Controls.Add(this.m_lbOwner);
			this.m_gbOptions.Controls.Add(this.m_tbOwnerConfirm);
			this.m_gbOptions.Controls.Add(this.m_cbPermissions);
			this.m_gbOptions.Controls.Add(this.m_cbPrompt);
			this.m_gbOptions.Controls.Add(this.m_tbHelp);
			this.m_gbOptions.Controls.Add(this.m_gbPermissions);
			this.m_gbOptions.Controls.Add(this.m_cbOwner);
			this.m_gbOptions.Location = new System.Drawing.Point(16, 16);
			this.m_gbOptions.Name = "groupBoxPDFEncryption";
			this.m_gbOptions.Size = new System.Drawing.Size(688, 448);
			this.m_gbOptions.TabIndex = 15;
			this.m_gbOptions.TabStop = false;
			this.m_gbOptions.Text = "PDF Security";
			this.m_gbOptions.MouseHover += new System.EventHandler(this.groupBoxPDFEncryption_MouseHover);
			// 
			// m_tbOwner
			// 
			this.m_tbOwner.Location = new System.Drawing.Point(176, 64);
			this.m_tbOwner.MaxLength = 15;
			this.m_tbOwner.Name = "textBoxOwnerPassword";
			this.m_tbOwner.PasswordChar = '*';
			this.m_tbOwner.Size = new System.Drawing.Size(72, 25);
			this.m_tbOwner.TabIndex = 1;
			this.m_tbOwner.Text = "";
			this.m_tbOwner.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PasswordTextBox1_KeyPress);
			// 
			// m_lbOwnerConfirm
			// 
			this.m_lbOwnerConfirm.Location = new System.Drawing.Point(264, 64);
			this.m_lbOwnerConfirm.Name = "labelConfirmOwner";
			this.m_lbOwnerConfirm.Size = new System.Drawing.Size(64, 24);
			this.m_lbOwnerConfirm.TabIndex = 6;
			this.m_lbOwnerConfirm.Text = "Confirm:";
			this.m_lbOwnerConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_lbOwner
			// 
			this.m_lbOwner.Location = new System.Drawing.Point(40, 64);
			this.m_lbOwner.Name = "labelOwnerPassword";
			this.m_lbOwner.Size = new System.Drawing.Size(128, 24);
			this.m_lbOwner.TabIndex = 5;
			this.m_lbOwner.Text = "Open Password:";
			this.m_lbOwner.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_tbOwnerConfirm
			// 
			this.m_tbOwnerConfirm.Location = new System.Drawing.Point(336, 64);
			this.m_tbOwnerConfirm.MaxLength = 15;
			this.m_tbOwnerConfirm.Name = "textBoxOwnerConfirm";
			this.m_tbOwnerConfirm.PasswordChar = '*';
			this.m_tbOwnerConfirm.Size = new System.Drawing.Size(72, 25);
			this.m_tbOwnerConfirm.TabIndex = 2;
			this.m_tbOwnerConfirm.Text = "";
			this.m_tbOwnerConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PasswordTextBox2_KeyPress);
			// 
			// m_cbPermissions
			// 
			this.m_cbPermissions.Location = new System.Drawing.Point(24, 104);
			this.m_cbPermissions.Name = "checkBoxEnablePermissions";
			this.m_cbPermissions.Size = new System.Drawing.Size(376, 24);
			this.m_cbPermissions.TabIndex = 3;
			this.m_cbPermissions.Text = "Enable Permissions to Limit Printing and Editing";
			this.m_cbPermissions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxPermissionsPassword_MouseMove);
			this.m_cbPermissions.CheckedChanged += new System.EventHandler(this.checkBoxPermissions_CheckedChanged);
			// 
			// m_cbPrompt
			// 
			this.m_cbPrompt.Location = new System.Drawing.Point(24, 416);
			this.m_cbPrompt.Name = "checkBoxPrompt";
			this.m_cbPrompt.Size = new System.Drawing.Size(264, 24);
			this.m_cbPrompt.TabIndex = 4;
			this.m_cbPrompt.Text = "Prompt for Passwords at Creation";
			this.m_cbPrompt.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxPrompt_MouseMove);
			this.m_cbPrompt.CheckedChanged += new System.EventHandler(this.checkBoxPrompt_CheckedChanged);
			// 
			// m_tbHelp
			// 
			this.m_tbHelp.AcceptsReturn = true;
			this.m_tbHelp.BackColor = System.Drawing.SystemColors.Control;
			this.m_tbHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_tbHelp.Cursor = System.Windows.Forms.Cursors.Default;
			this.m_tbHelp.Location = new System.Drawing.Point(448, 32);
			this.m_tbHelp.Multiline = true;
			this.m_tbHelp.Name = "textBoxHelp";
			this.m_tbHelp.ReadOnly = true;
			this.m_tbHelp.Size = new System.Drawing.Size(224, 400);
			this.m_tbHelp.TabIndex = 8;
			this.m_tbHelp.TabStop = false;
			this.m_tbHelp.Text = "";
			this.m_tbHelp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBoxHelp_MouseMove);
			// 
			// m_gbPermissions
			// 
			this.m_gbPermissions.Controls.Add(this.m_tbPermissions);
			this.m_gbPermissions.Controls.Add(this.m_tbPermissionsConfirm);
			this.m_gbPermissions.Controls.Add(this.m_lbPermissionsConfirm);
			this.m_gbPermissions.Controls.Add(this.m_lbPermissions);
			this.m_gbPermissions.Controls.Add(this.m_cbCopy);
			this.m_gbPermissions.Controls.Add(this.m_cbInsert);
			this.m_gbPermissions.Controls.Add(this.m_cbSign);
			this.m_gbPermissions.Controls.Add(this.m_cbAnnotations);
			this.m_gbPermissions.Controls.Add(this.m_cbModify);
			this.m_gbPermissions.Controls.Add(this.m_cbPrintQuality);
			this.m_gbPermissions.Controls.Add(this.m_cbEnablePrinting);
			this.m_gbPermissions.Location = new System.Drawing.Point(16, 136);
			this.m_gbPermissions.Name = "groupBoxEditPermissions";
			this.m_gbPermissions.Size = new System.Drawing.Size(416, 264);
			this.m_gbPermissions.TabIndex = 6;
			this.m_gbPermissions.TabStop = false;
			this.m_gbPermissions.Text = "Set Permissions";
			this.m_gbPermissions.MouseHover += new System.EventHandler(this.m_gbPermissions_MouseHover);
			// 
			// m_tbPermissions
			// 
			this.m_tbPermissions.Location = new System.Drawing.Point(160, 224);
			this.m_tbPermissions.MaxLength = 15;
			this.m_tbPermissions.Name = "textBoxPermissionsPassword";
			this.m_tbPermissions.PasswordChar = '*';
			this.m_tbPermissions.Size = new System.Drawing.Size(72, 25);
			this.m_tbPermissions.TabIndex = 0;
			this.m_tbPermissions.Text = "";
			this.m_tbPermissions.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PasswordTextBox3_KeyPress);
			// 
			// m_tbPermissionsConfirm
			// 
			this.m_tbPermissionsConfirm.Location = new System.Drawing.Point(320, 224);
			this.m_tbPermissionsConfirm.MaxLength = 15;
			this.m_tbPermissionsConfirm.Name = "textBoxPermissionsConfirm";
			this.m_tbPermissionsConfirm.PasswordChar = '*';
			this.m_tbPermissionsConfirm.Size = new System.Drawing.Size(72, 25);
			this.m_tbPermissionsConfirm.TabIndex = 1;
			this.m_tbPermissionsConfirm.Text = "";
			this.m_tbPermissionsConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PasswordTextBox4_KeyPress);
			// 
			// m_lbPermissionsConfirm
			// 
			this.m_lbPermissionsConfirm.Location = new System.Drawing.Point(248, 224);
			this.m_lbPermissionsConfirm.Name = "labelPermissionsConfirm";
			this.m_lbPermissionsConfirm.Size = new System.Drawing.Size(64, 24);
			this.m_lbPermissionsConfirm.TabIndex = 10;
			this.m_lbPermissionsConfirm.Text = "Confirm:";
			this.m_lbPermissionsConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_lbPermissions
			// 
			this.m_lbPermissions.Location = new System.Drawing.Point(16, 224);
			this.m_lbPermissions.Name = "labelPermissionsPassword";
			this.m_lbPermissions.Size = new System.Drawing.Size(136, 24);
			this.m_lbPermissions.TabIndex = 9;
			this.m_lbPermissions.Text = "Master Password:";
			this.m_lbPermissions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_lbPermissions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBoxPermissionsPassword_MouseMove_1);
			// 
			// m_cbCopy
			// 
			this.m_cbCopy.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbCopy.Location = new System.Drawing.Point(16, 64);
			this.m_cbCopy.Name = "checkBoxCopy";
			this.m_cbCopy.Size = new System.Drawing.Size(384, 24);
			this.m_cbCopy.TabIndex = 4;
			this.m_cbCopy.Text = "Allow Copying Text or Graphics";
			this.m_cbCopy.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxCopy_MouseMove);
			// 
			// m_cbInsert
			// 
			this.m_cbInsert.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbInsert.Location = new System.Drawing.Point(16, 160);
			this.m_cbInsert.Name = "checkBoxInsert";
			this.m_cbInsert.Size = new System.Drawing.Size(384, 24);
			this.m_cbInsert.TabIndex = 7;
			this.m_cbInsert.Text = "Allow Manipulating Pages, Creating Bookmarks";
			this.m_cbInsert.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxInsert_MouseMove);
			// 
			// m_cbSign
			// 
			this.m_cbSign.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbSign.Location = new System.Drawing.Point(16, 128);
			this.m_cbSign.Name = "checkBoxSign";
			this.m_cbSign.Size = new System.Drawing.Size(384, 24);
			this.m_cbSign.TabIndex = 6;
			this.m_cbSign.Text = "Allow Filling in Form Fields (Including Signatures)";
			this.m_cbSign.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxSign_MouseMove);
			// 
			// m_cbAnnotations
			// 
			this.m_cbAnnotations.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbAnnotations.Location = new System.Drawing.Point(16, 96);
			this.m_cbAnnotations.Name = "checkBoxAnnotations";
			this.m_cbAnnotations.Size = new System.Drawing.Size(384, 24);
			this.m_cbAnnotations.TabIndex = 5;
			this.m_cbAnnotations.Text = "Allow Creating Form Fields and Annotations";
			this.m_cbAnnotations.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxAnnotations_MouseMove);
			this.m_cbAnnotations.CheckedChanged += new System.EventHandler(this.checkBoxAnnotations_CheckedChanged);
			// 
			// m_cbModify
			// 
			this.m_cbModify.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbModify.Location = new System.Drawing.Point(16, 192);
			this.m_cbModify.Name = "checkBoxModify";
			this.m_cbModify.Size = new System.Drawing.Size(384, 24);
			this.m_cbModify.TabIndex = 8;
			this.m_cbModify.Text = "Allow All Other Modifications";
			this.m_cbModify.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxAllOtherModifications_MouseMove);
			this.m_cbModify.CheckedChanged += new System.EventHandler(this.checkBoxModify_CheckedChanged);
			// 
			// m_cbPrintQuality
			// 
			this.m_cbPrintQuality.Items.AddRange(new object[] {
															  "High",
															  "Low"});
			this.m_cbPrintQuality.Location = new System.Drawing.Point(256, 32);
			this.m_cbPrintQuality.Name = "comboBoxPrintQuality";
			this.m_cbPrintQuality.Size = new System.Drawing.Size(136, 25);
			this.m_cbPrintQuality.TabIndex = 3;
			// 
			// m_cbEnablePrinting
			// 
			this.m_cbEnablePrinting.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbEnablePrinting.Location = new System.Drawing.Point(16, 32);
			this.m_cbEnablePrinting.Name = "checkBoxEnablePrinting";
			this.m_cbEnablePrinting.Size = new System.Drawing.Size(232, 24);
			this.m_cbEnablePrinting.TabIndex = 2;
			this.m_cbEnablePrinting.Text = "Allow Printing:     Print Quality";
			this.m_cbEnablePrinting.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxEnablePrinting_MouseMove);
			this.m_cbEnablePrinting.CheckedChanged += new System.EventHandler(this.checkBoxEnablePrinting_CheckedChanged);
			// 
			// m_cbOwner
			// 
			this.m_cbOwner.Location = new System.Drawing.Point(24, 32);
			this.m_cbOwner.Name = "checkBoxEnableOwner";
			this.m_cbOwner.Size = new System.Drawing.Size(352, 24);
			this.m_cbOwner.TabIndex = 0;
			this.m_cbOwner.Text = "Require Password to Open the Document";
			this.m_cbOwner.MouseHover += new System.EventHandler(this.checkBoxOwnerPassword_MouseHover);
			this.m_cbOwner.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxOwnerPassword_MouseMove);
			this.m_cbOwner.CheckedChanged += new System.EventHandler(this.checkBoxOwnerPassword_CheckedChanged);
			// 
			// Tab1
			// 
			this.Controls.Add(this.m_gbOptions);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PDFEncryptionTab";
			this.Move += new System.EventHandler(this.Tab1_Move);
			this.m_gbOptions.ResumeLayout(false);
			this.m_gbPermissions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Guarded by m_bLoading, like the permissions and prompt handlers; the printing, modify
		/// and annotations handlers run EnableDisable even during a load.
		/// </summary>
		private void checkBoxOwnerPassword_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!m_bLoading) EnableDisable();
		}

		private void checkBoxPermissions_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!m_bLoading)
			{
				// Mirrors the group enabling in LoadSettings, so the flag checkboxes and the
				// password boxes inside the group lock together.
				if (m_cbPermissions.Checked)
					m_gbPermissions.Enabled = true;
				else
					m_gbPermissions.Enabled = false;
				EnableDisable();
			}
		}

		private void checkBoxEnablePrinting_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisable();
		}

		private void checkBoxModify_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisable();
		}

		private void checkBoxAnnotations_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableDisable();
		}

        private void checkBoxPrompt_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!m_bLoading) EnableDisable();
        }

		/// <summary>
		/// Each help handler swaps in one tip from m_htHelp. An exception is logged and not
		/// rethrown, so a help failure never interrupts the mouse event.
		/// </summary>
		private void groupBoxPDFEncryption_MouseHover(object sender, System.EventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_MAIN_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.groupBoxPDFEncryption_MouseHover()", null, ex);}
		}

		private void m_gbPermissions_MouseHover(object sender, System.EventArgs e)
		{

		}

		//Help
		private void checkBoxOwnerPassword_MouseHover(object sender, System.EventArgs e)
		{
			// Hovering and moving over the owner checkbox both show the owner tip.
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_OWNER_PASSWORD_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxOwnerPassword_MouseHover()", null, ex);}
		}

		private void checkBoxOwnerPassword_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_OWNER_PASSWORD_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxOwnerPassword_MouseMove()", null, ex);}
		}

		private void checkBoxEnablePrinting_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_PRINTING_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxEnablePrinting_MouseMove()", null, ex);}
		}

		private void checkBoxAnnotations_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_ANNOTATIONS_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxAnnotations_MouseMove()", null, ex);}
		}

		private void checkBoxSign_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_SIGN_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxSign_MouseMove()", null, ex);}
		}

		private void checkBoxInsert_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_ADJUST_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxInsert_MouseMove()", null, ex);}
		}

		private void checkBoxCopy_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_COPY_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxCopy_MouseMove()", null, ex);}
		}

		private void checkBoxAllOtherModifications_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_ALL_OTHER_MODIFICATIONS_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxAllOtherModifications_MouseMove()", null, ex);}
		}

		private void checkBoxPrompt_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_PROMPT_FOR_PASSWORD_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxPrompt_MouseMove()", null, ex);}
		}

        #region changePasswordSecurity
        /// <summary>
        /// Backspace (8) is let through. Other characters below 32 or above 128 are swallowed by
        /// setting Handled. The confirm box is emptied on every key press, including backspace and
        /// rejected keys, so any edit has to be confirmed again before OnOk accepts it.
        /// </summary>
        private void PasswordTextBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 8)     // backspace
            {
                e.Handled = false;
            }

            else if (e.KeyChar < (char)32 || e.KeyChar > (char)128)     // filter out non-ANSI characters
            {
                e.Handled = true;
            }

            // Clear the confirm box whenever the password changes
            m_tbOwnerConfirm.Text = "";
        }

        /// <summary>
        /// The early return on backspace keeps the filter below from running for it. Unlike the
        /// entry box handler, this one clears nothing.
        /// </summary>
        private void PasswordTextBox2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 8)     // backspace
            {
                e.Handled = false;
                return;
            }

            if (e.KeyChar < (char)32 || e.KeyChar > (char)128)     // filter out non-ANSI characters
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same filter as the open password entry box. It empties the permissions confirm box on
        /// every key press, including rejected keys.
        /// </summary>
        private void PasswordTextBox3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 8)     // backspace
            {
                e.Handled = false;
            }

            else if (e.KeyChar < (char)32 || e.KeyChar > (char)128)     // filter out non-ANSI characters
            {
                e.Handled = true;
            }

            // Clear the confirm box whenever the password changes
            m_tbPermissionsConfirm.Text = "";
        }

        private void PasswordTextBox4_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 8)     // backspace
            {
                e.Handled = false;
                return;
            }

            if (e.KeyChar < (char)32 || e.KeyChar > (char)128)     // filter out non-ANSI characters
            {
                e.Handled = true;
            }
        }
        #endregion changePasswordSecurity

        /// <summary>
        /// Moving the tab restores the main tip in the help box.
        /// </summary>
        private void Tab1_Move(object sender, System.EventArgs e)
        {
            try { m_tbHelp.Text = (string)m_htHelp["ENCRYPTION_MAIN_TIP"]; }
            catch (Exception ex) { Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxPermissionsPassword_MouseMove()", null, ex); }
        }

        private void checkBoxPermissionsPassword_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try { m_tbHelp.Text = (string)m_htHelp["ENCRYPTION_PERMISSIONS_PASSWORD_TIP"]; }
            catch (Exception ex) { Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxPermissionsPassword_MouseMove()", null, ex); }
        }

        /// <summary>
        /// Moving over the help box itself restores the main tip, so a control tip does not stay
        /// shown after the pointer leaves that control.
        /// </summary>
        private void textBoxHelp_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try{m_tbHelp.Text=(string)m_htHelp["ENCRYPTION_MAIN_TIP"];}catch(Exception ex){Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.textBoxHelp_MouseMove()", null, ex);}
        }

        /// <summary>
        /// Attached to the "Master Password:" label, and shows the edit permissions tip.
        /// </summary>
        private void textBoxPermissionsPassword_MouseMove_1(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try { m_tbHelp.Text = (string)m_htHelp["ENCRYPTION_EDIT_PERMISSIONS_TIP"]; }
            catch (Exception ex) { Mirilix.SDK.PushbuttonPub.log.Err("Tab.PDFEncryptTab.groupBoxEditPermissions_MouseHover()", null, ex); }
        }

        #endregion Event Handlers
        
        
        /// <summary>
        /// Only the first save of a run is handled, and only in prompt mode. Because the extension
        /// check returns before m_Start is cleared, a non-PDF save leaves the next save free to
        /// prompt. With Prompt = "0", m_Start is cleared without any dialog.
        /// </summary>
        public override void OnSaveAsBegin(string pFileName)
        {
            // Ask for the passwords at the beginning of pdf creation.
            if (m_Start)
            {
                if (ReadRegKey("Prompt", "1").Equals("1"))
                {
                    // The extension is lowercased first, so ".PDF" also matches.
                    if (Path.GetExtension(pFileName).ToLower() != ".pdf") return;

                    bool bPermissions = ReadRegKey("Permissions", "0").Equals("1");
                    bool bOwner = ReadRegKey("Owner", "0").Equals("1");

                    if (bPermissions || bOwner)
                    {
                        try
                        {
                            EnterPassword dlg = new EnterPassword(bPermissions, bOwner, "", "");
                            DialogResult result = dlg.ShowDialog(new WinWrapper(m_oPlugin.Hwnd));

                            // Cancel turns both flags off, so "Permissions" and "Owner" are stored
                            // as "0" and the stored passwords are left as they were. Later saves
                            // see both protections off until the tab is confirmed again.
                            if (result == DialogResult.Cancel) { bPermissions = false; bOwner = false; }

                            if (bPermissions)
                            {
                                // Entered passwords are stored the same way OnOk stores them,
                                // under the same registry names.
                                SetRegKey("PermissionsPW", Encryption.Encrypt(dlg.PermissionsPassword));
                                SetRegKey("Permissions", "1");
                            }
                            else
                                SetRegKey("Permissions", "0");

                            if (bOwner)
                            {
                                SetRegKey("OwnerPW", Encryption.Encrypt(dlg.OwnerPassword));
                                SetRegKey("Owner", "1");
                            }
                            else
                                SetRegKey("Owner", "0");
                        }
                        catch (Exception e) { PushbuttonPub.log.Err("Tab.PDFEncryptTab.OnAddPage()", null, e); };

                    }
                }
                m_Start = false;
            }

        }
         
        /// <summary>
        /// Example: saving three files in a batch gives OnBatchBegin, then a prompt at the first
        /// OnSaveAsBegin, and m_Start stays false through each OnSaveAsEnd, so files two and three
        /// are not asked. OnBatchEnd then re-arms the prompt.
        /// </summary>
        public override void OnSaveAsEnd(string pPdfFileName)
        {
            //reset flag unless a batch is running
            if (!m_bBatchRunning)
            {
                m_Start = true;
            }
        }

        /// <summary>
        /// Must be called before the first OnSaveAsEnd of the batch, or m_Start is reset after the
        /// first file.
        /// </summary>
        public override void OnBatchBegin()
        {
            // Ask only once for the whole batch
            m_bBatchRunning = true;
        }

        public override void OnBatchEnd()
        {
            //Clear batch flag and prompt at next Save As
            m_bBatchRunning = false;
            // Re-arms the prompt for the next save started after the batch.
            m_Start = true;
        }
       
	}
}
