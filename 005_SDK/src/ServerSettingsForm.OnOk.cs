/// <summary>
/// The accepting half of the e-mail settings dialog: OK takes over the entered values.
/// </summary>
internal partial class ServerSettingsForm
{
	private void OnOkClick(object sender, System.EventArgs e)
	{
		this.mode = (ListSelection)this.modeComboBox.SelectedIndex;
		this.host = this.hostTextBox.Text;
		this.title = this.titleTextBox.Text;
		int newPort;
		if (int.TryParse((this.portTextBox.Text.Length > 0) ? this.portTextBox.Text : "0", out newPort))
			this.port = newPort;	// a port that is not a valid number stays as it was
		this.useCredentials = this.useCredentialsCheckBox.Checked;
		this.userName = this.userNameTextBox.Text;
		this.password = this.passwordTextBox.Text;
	}
}
