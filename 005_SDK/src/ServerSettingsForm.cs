/*
 * A modal settings dialog that holds a server host, title, port, a flag for using credentials, a
 * user name, a password and a mode choice. Each Set method writes both a backing field and its
 * control. Each Get method returns the backing field, not the control's current text. The Cancel
 * handler copies every backing field back into its control, which discards edits. Choosing the
 * mode at index 2 enables the server group, and any other index disables it.
 */
using System;
internal partial class ServerSettingsForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.GroupBox serverGroupBox;
	private System.Windows.Forms.Button cancelButton;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.ComboBox modeComboBox;
	private System.Windows.Forms.Label modeLabel;
	private System.Windows.Forms.TextBox hostTextBox;
	private System.Windows.Forms.Label hostLabel;
	private System.Windows.Forms.GroupBox credentialsGroupBox;
	private System.Windows.Forms.TextBox passwordTextBox;
	private System.Windows.Forms.TextBox userNameTextBox;
	private System.Windows.Forms.Label passwordLabel;
	private System.Windows.Forms.Label userNameLabel;
	private System.Windows.Forms.CheckBox useCredentialsCheckBox;
	private System.Windows.Forms.TextBox portTextBox;
	private System.Windows.Forms.TextBox titleTextBox;
	private System.Windows.Forms.Label portLabel;
	private System.Windows.Forms.Label titleLabel;
	private System.ComponentModel.Container components = null;
	private string host = "";
	private string title = "";
	private int port = 25;
	private bool useCredentials = false;
	private string userName = "";
	/// <summary>
	/// The value is cast to int and used as the combo box index, so it must fall in 0..2 to match
	/// the three items.
	/// </summary>
	private ListSelection mode = 0;
	private string password = "";
	public ServerSettingsForm()
	{
		this.InitializeComponent();
		// The checkbox already starts unchecked, so CheckedChanged does not fire here, and the
		// group is disabled explicitly on the next line.
		this.SetUseCredentials(false);
		this.credentialsGroupBox.Enabled = false;
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		this.serverGroupBox = new System.Windows.Forms.GroupBox();
		this.hostTextBox = new System.Windows.Forms.TextBox();
		this.hostLabel = new System.Windows.Forms.Label();
		this.credentialsGroupBox = new System.Windows.Forms.GroupBox();
		this.passwordTextBox = new System.Windows.Forms.TextBox();
		this.userNameTextBox = new System.Windows.Forms.TextBox();
		this.passwordLabel = new System.Windows.Forms.Label();
		this.userNameLabel = new System.Windows.Forms.Label();
		this.useCredentialsCheckBox = new System.Windows.Forms.CheckBox();
		this.portTextBox = new System.Windows.Forms.TextBox();
		this.titleTextBox = new System.Windows.Forms.TextBox();
		this.portLabel = new System.Windows.Forms.Label();
		this.titleLabel = new System.Windows.Forms.Label();
		this.cancelButton = new System.Windows.Forms.Button();
		this.okButton = new System.Windows.Forms.Button();
		this.modeComboBox = new System.Windows.Forms.ComboBox();
		this.modeLabel = new System.Windows.Forms.Label();
		this.serverGroupBox.SuspendLayout();
		this.credentialsGroupBox.SuspendLayout();
		base.SuspendLayout();
		this.serverGroupBox.Controls.Add(this.hostTextBox);
		this.serverGroupBox.Controls.Add(this.hostLabel);
		this.serverGroupBox.Controls.Add(this.credentialsGroupBox);
		this.serverGroupBox.Controls.Add(this.useCredentialsCheckBox);
		this.serverGroupBox.Controls.Add(this.portTextBox);
		this.serverGroupBox.Controls.Add(this.titleTextBox);
		this.serverGroupBox.Controls.Add(this.portLabel);
		this.serverGroupBox.Controls.Add(this.titleLabel);
		this.serverGroupBox.Location = new System.Drawing.Point(16, 56);
		this.serverGroupBox.Name = StringDecoder.Decode("=(5/*\u00185\"\t\u0017\u000E\n\t?..34=)");
		this.serverGroupBox.Size = new System.Drawing.Size(328, 320);
		this.serverGroupBox.TabIndex = 10;
		this.serverGroupBox.TabStop = false;
		this.serverGroupBox.Text = StringDecoder.Decode("\t\u0017\u000E\nz\t?..34=)");
		this.hostTextBox.Location = new System.Drawing.Point(136, 28);
		this.hostTextBox.Name = StringDecoder.Decode(".?\".\u00185\"\u001F7;36");
		this.hostTextBox.Size = new System.Drawing.Size(168, 25);
		this.hostTextBox.TabIndex = 19;
		this.hostTextBox.Text = StringDecoder.Decode("");
		this.hostLabel.Location = new System.Drawing.Point(20, 28);
		this.hostLabel.Name = StringDecoder.Decode("6;8?6\u001F7;36");
		this.hostLabel.Size = new System.Drawing.Size(116, 25);
		this.hostLabel.TabIndex = 18;
		this.hostLabel.Text = StringDecoder.Decode("\u001Fw7;36z\u001B>>(?))`");
		this.hostLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.credentialsGroupBox.Controls.Add(this.passwordTextBox);
		this.credentialsGroupBox.Controls.Add(this.userNameTextBox);
		this.credentialsGroupBox.Controls.Add(this.passwordLabel);
		this.credentialsGroupBox.Controls.Add(this.userNameLabel);
		this.credentialsGroupBox.Location = new System.Drawing.Point(20, 188);
		this.credentialsGroupBox.Name = StringDecoder.Decode("=(5/*\u00185\"\u001B/.2?4.39;.354");
		this.credentialsGroupBox.Size = new System.Drawing.Size(288, 112);
		this.credentialsGroupBox.TabIndex = 15;
		this.credentialsGroupBox.TabStop = false;
		this.credentialsGroupBox.Text = StringDecoder.Decode("\u001B/.2?4.39;.354");
		this.passwordTextBox.Location = new System.Drawing.Point(112, 72);
		this.passwordTextBox.Name = StringDecoder.Decode(".?\".\u00185\"\n;))-5(>");
		this.passwordTextBox.PasswordChar = '*';
		this.passwordTextBox.Size = new System.Drawing.Size(160, 25);
		this.passwordTextBox.TabIndex = 3;
		this.passwordTextBox.Text = StringDecoder.Decode("");
		this.userNameTextBox.Location = new System.Drawing.Point(112, 32);
		this.userNameTextBox.Name = StringDecoder.Decode(".?\".\u00185\"\u000F)?(");
		this.userNameTextBox.Size = new System.Drawing.Size(160, 25);
		this.userNameTextBox.TabIndex = 2;
		this.userNameTextBox.Text = StringDecoder.Decode("");
		this.passwordLabel.Location = new System.Drawing.Point(16, 72);
		this.passwordLabel.Name = StringDecoder.Decode("6;8?6\n;))-5(>");
		this.passwordLabel.Size = new System.Drawing.Size(88, 25);
		this.passwordLabel.TabIndex = 1;
		this.passwordLabel.Text = StringDecoder.Decode("\n;))-5(>`");
		this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.userNameLabel.Location = new System.Drawing.Point(16, 32);
		this.userNameLabel.Name = StringDecoder.Decode("6;8?6\u000F)?(4;7?");
		this.userNameLabel.Size = new System.Drawing.Size(72, 25);
		this.userNameLabel.TabIndex = 0;
		this.userNameLabel.Text = StringDecoder.Decode("\u000F)?(`");
		this.userNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.useCredentialsCheckBox.Location = new System.Drawing.Point(28, 156);
		this.useCredentialsCheckBox.Name = StringDecoder.Decode("92?91\u00185\"\u0008?+/3(?)\u001B/.2?4.39;.354");
		this.useCredentialsCheckBox.Size = new System.Drawing.Size(272, 24);
		this.useCredentialsCheckBox.TabIndex = 14;
		this.useCredentialsCheckBox.Text = StringDecoder.Decode("");
		this.useCredentialsCheckBox.CheckedChanged += new System.EventHandler(this.OnUseCredentialsChanged);
		this.portTextBox.Location = new System.Drawing.Point(136, 108);
		this.portTextBox.Name = StringDecoder.Decode(".?\".\u00185\"\n5(.");
		this.portTextBox.Size = new System.Drawing.Size(64, 25);
		this.portTextBox.TabIndex = 13;
		this.portTextBox.Text = StringDecoder.Decode("");
		this.portTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPortKeyPress);
		this.titleTextBox.Location = new System.Drawing.Point(136, 68);
		this.titleTextBox.Name = StringDecoder.Decode(".?\".\u00185\"\t?(,?(");
		this.titleTextBox.Size = new System.Drawing.Size(168, 25);
		this.titleTextBox.TabIndex = 12;
		this.titleTextBox.Text = StringDecoder.Decode("");
		this.portLabel.Location = new System.Drawing.Point(20, 108);
		this.portLabel.Name = StringDecoder.Decode("6;8?6\n5(.");
		this.portLabel.Size = new System.Drawing.Size(104, 25);
		this.portLabel.TabIndex = 11;
		this.portLabel.Text = StringDecoder.Decode("\n5(.`");
		this.portLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.titleLabel.Location = new System.Drawing.Point(20, 68);
		this.titleLabel.Name = StringDecoder.Decode("6;8?6\t?(,?(");
		this.titleLabel.Size = new System.Drawing.Size(104, 25);
		this.titleLabel.TabIndex = 10;
		this.titleLabel.Text = StringDecoder.Decode("");
		this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(264, 392);
		this.cancelButton.Name = StringDecoder.Decode("8/..54\u0019;49?6");
		this.cancelButton.Size = new System.Drawing.Size(80, 24);
		this.cancelButton.TabIndex = 19;
		this.cancelButton.Text = StringDecoder.Decode("\u0019;49?6");
		this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
		this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.okButton.Location = new System.Drawing.Point(168, 392);
		this.okButton.Name = StringDecoder.Decode("8/..54\u00151");
		this.okButton.Size = new System.Drawing.Size(80, 24);
		this.okButton.TabIndex = 18;
		this.okButton.Text = StringDecoder.Decode("\u0015\u0011");
		this.okButton.Click += new System.EventHandler(this.OnOkClick);
		this.modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		System.Windows.Forms.ComboBox.ObjectCollection objectCollection = this.modeComboBox.Items;
		object[] array = new object[3];
		array[0] = StringDecoder.Decode("");
		array[1] = StringDecoder.Decode("");
		array[2] = StringDecoder.Decode("\t\u0017\u000E\n");
		objectCollection.AddRange(array);
		this.modeComboBox.Location = new System.Drawing.Point(88, 16);
		this.modeComboBox.Name = StringDecoder.Decode("95785\u00185\"\u00175>?");
		this.modeComboBox.Size = new System.Drawing.Size(256, 25);
		this.modeComboBox.TabIndex = 25;
		this.modeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnModeChanged);
		this.modeLabel.Location = new System.Drawing.Point(16, 16);
		this.modeLabel.Name = StringDecoder.Decode("6;8?6\u00175>?");
		this.modeLabel.Size = new System.Drawing.Size(72, 24);
		this.modeLabel.TabIndex = 24;
		this.modeLabel.Text = StringDecoder.Decode("\u0017?.25>`");
		this.modeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		base.AcceptButton = this.okButton;
		this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
		base.CancelButton = this.cancelButton;
		base.ClientSize = new System.Drawing.Size(362, 430);
		base.Controls.Add(this.modeComboBox);
		base.Controls.Add(this.modeLabel);
		base.Controls.Add(this.cancelButton);
		base.Controls.Add(this.okButton);
		base.Controls.Add(this.serverGroupBox);
		this.Font = new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		base.Name = StringDecoder.Decode("\u001954<3=/(?\u001F7;36");
		base.ShowInTaskbar = false;
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = StringDecoder.Decode("");
		this.serverGroupBox.ResumeLayout(false);
		this.credentialsGroupBox.ResumeLayout(false);
		base.ResumeLayout(false);
		
	}
	private void OnUseCredentialsChanged(object sender, System.EventArgs e)
	{
		this.credentialsGroupBox.Enabled = this.useCredentialsCheckBox.Checked;
	}
	private void OnCancelClick(object sender, System.EventArgs e)
	{
		// Assigning SelectedIndex can fire OnModeChanged, so the server group's enabled state
		// follows the restored mode.
		this.modeComboBox.SelectedIndex = (int)this.mode;
		this.hostTextBox.Text = this.host;
		this.titleTextBox.Text = this.title;
		this.portTextBox.Text = this.port.ToString();
		this.useCredentialsCheckBox.Checked = this.useCredentials;
		this.userNameTextBox.Text = this.userName;
		this.passwordTextBox.Text = this.password;
	}
	private void OnModeChanged(object sender, System.EventArgs e)
	{
		// The loop body returns on its first pass, so it acts as a single test of index 2, the
		// third item.
		while (this.modeComboBox.SelectedIndex == 2)
		{
			this.serverGroupBox.Enabled = true;
			return;
		}
		this.serverGroupBox.Enabled = false;
		
	}
	private void OnPortKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		// Backspace passes through so digits can be deleted; other non-digit keys are swallowed by
		// setting Handled to true.
		while (e.KeyChar != '\b')
		{
			while (char.IsDigit(e.KeyChar))
			{
				e.Handled = false;
				return;
			}
			e.Handled = true;
			return;
		}
		e.Handled = false;
		
	}
	public void SetHost(string value)
	{
		this.hostTextBox.Text = (this.host = value);
	}
	public string GetHost()
	{
		return this.host;
	}
	public void SetTitle(string value)
	{
		this.titleTextBox.Text = (this.title = value);
	}
	public string GetTitle()
	{
		return this.title;
	}
	public void SetPort(int value)
	{
		this.port = value;
		this.portTextBox.Text = value.ToString();
	}
	public int GetPort()
	{
		return this.port;
	}
	public void SetUseCredentials(bool value)
	{
		// CheckedChanged fires only when the value actually changes, and it then updates the
		// credentials group.
		this.useCredentialsCheckBox.Checked = (this.useCredentials = value);
	}
	public bool GetUseCredentials()
	{
		return this.useCredentials;
	}
	public void SetUserName(string value)
	{
		this.userNameTextBox.Text = (this.userName = value);
	}
	public string GetUserName()
	{
		return this.userName;
	}
	public void SetPassword(string value)
	{
		this.passwordTextBox.Text = (this.password = value);
	}
	public string GetPassword()
	{
		return this.password;
	}
	public void SetMode(ListSelection value)
	{
		// The combo box is set before the field, so OnModeChanged runs while mode still holds the
		// old value, and an out-of-range index throws before mode changes.
		this.modeComboBox.SelectedIndex = (int)value;
		this.mode = value;
	}
	public ListSelection GetMode()
	{
		return this.mode;
	}
}
