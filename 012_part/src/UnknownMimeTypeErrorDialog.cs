/*
 * Shows a fixed-size error dialog about printing. Continue closes it with DialogResult.OK and
 * Abort closes it with DialogResult.Abort, which the ShowDialog caller can read. The checkbox
 * mirrors the boolean setting "UnknownExtentionError": OnActivated loads the setting into the
 * checkbox, and CheckedChanged writes it back. Callers set the message with SetErrorText before
 * showing the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public class UnknownMimeTypeErrorDialog : Form
{
	private CheckBox moreErrorsCheckBox;

	private Button continueButton;

	private Button abortButton;

	private Label errorLabel;

	private Button getHelpButton;

	private Container components = null;

	public UnknownMimeTypeErrorDialog()
	{
		this.InitializeComponent();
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
		ResourceManager resourceManager = new ResourceManager(typeof(UnknownMimeTypeErrorDialog));
		this.moreErrorsCheckBox = new CheckBox();
		this.continueButton = new Button();
		this.abortButton = new Button();
		this.errorLabel = new Label();
		this.getHelpButton = new Button();
		base.SuspendLayout();
		this.moreErrorsCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
		this.moreErrorsCheckBox.Location = new Point(16, 103);
		this.moreErrorsCheckBox.Name = "MoreErrorsCheckBox";
		this.moreErrorsCheckBox.Size = new Size(256, 24);
		this.moreErrorsCheckBox.TabIndex = 1;
		this.moreErrorsCheckBox.Text = "&Always show this error.";
		this.moreErrorsCheckBox.CheckedChanged += new EventHandler(this.MoreErrorsCheckBox_CheckedChanged);
		this.continueButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
		this.continueButton.Location = new Point(16, 143);
		this.continueButton.Name = "ContinueButton";
		this.continueButton.TabIndex = 2;
		this.continueButton.Text = "&Continue";
		this.continueButton.Click += new EventHandler(this.ContinueButton_Click);
		this.abortButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
		this.abortButton.Location = new Point(104, 144);
		this.abortButton.Name = "AbortButton";
		this.abortButton.TabIndex = 3;
		this.abortButton.Text = "&Abort";
		this.abortButton.Click += new EventHandler(this.AbortButton_Click);
		this.errorLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
		this.errorLabel.Location = new Point(16, 16);
		this.errorLabel.Name = "ErrorLabel";
		this.errorLabel.Size = new Size(256, 64);
		this.errorLabel.TabIndex = 0;
		this.getHelpButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
		this.getHelpButton.Location = new Point(192, 144);
		this.getHelpButton.Name = "GetHelpButton";
		this.getHelpButton.TabIndex = 4;
		this.getHelpButton.Text = "Help";
		this.getHelpButton.Click += new EventHandler(this.GetHelpButton_Click);
		this.getHelpButton.HelpRequested += new HelpEventHandler(this.GetHelpButton_HelpRequested);
		this.AutoScaleBaseSize = new Size(5, 13);
		base.ClientSize = new Size(282, 182);
		base.Controls.Add(this.getHelpButton);
		base.Controls.Add(this.errorLabel);
		base.Controls.Add(this.abortButton);
		base.Controls.Add(this.continueButton);
		base.Controls.Add(this.moreErrorsCheckBox);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.Icon = (Icon)resourceManager.GetObject("$this.Icon");
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "UnknownMimeTypeErrorDialog";
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = "Error while printing.";
		base.ResumeLayout(false);
	}

	/// <summary>
	/// Stores the new checkbox state in settings. This also fires when OnActivated sets Checked,
	/// which rewrites the same value. Failures are logged rather than thrown.
	/// </summary>
	private void MoreErrorsCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		bool discriminator = true;
		try
		{
			bool isChecked = this.moreErrorsCheckBox.Checked;
			if (!isChecked)
			{
				AppConfig.AppSettings.SetValue("UnknownExtentionError", false);
			}
			else if (isChecked == discriminator)
			{
				AppConfig.AppSettings.SetValue("UnknownExtentionError", true);
			}
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("UnknownMimeTypeErrorDialog.MoreErrorsCheckBox_CheckedChanged", null, exc);
		}
	}

	/// <summary>
	/// Setting DialogResult before Close lets the caller of ShowDialog tell Continue apart from
	/// Abort.
	/// </summary>
	private void ContinueButton_Click(object sender, EventArgs e)
	{
		try
		{
			base.DialogResult = DialogResult.OK;
			base.Close();
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("UnknownMimeTypeErrorDialog.ContinueButton_Click", null, exc);
		}
	}

	private void AbortButton_Click(object sender, EventArgs e)
	{
		try
		{
			base.DialogResult = DialogResult.Abort;
			base.Close();
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("UnknownMimeTypeErrorDialog.AbortButton_Click", null, exc);
		}
	}

	/// <summary>
	/// Runs on every activation, so the checkbox is refreshed from settings each time. A missing
	/// setting defaults to true, which leaves the box checked.
	/// </summary>
	protected override void OnActivated(EventArgs e)
	{
		bool discriminator = true;
		try
		{
			bool obj;
			AppConfig.AppSettings.GetValue("UnknownExtentionError", out obj, true);
			if (!obj)
			{
				this.moreErrorsCheckBox.Checked = false;
			}
			else if (obj == discriminator)
			{
				this.moreErrorsCheckBox.Checked = true;
			}
			base.OnActivated(e);
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("UnknownMimeTypeErrorDialog.OnActivated", null, exc);
		}
	}

	/// <summary>
	/// The button click and F1 on the button both pass 26 to AppHost.ShowHelp.
	/// </summary>
	private void GetHelpButton_Click(object sender, EventArgs e)
	{
		AppHost.ShowHelp(this, 26);
	}

	private void GetHelpButton_HelpRequested(object sender, HelpEventArgs e)
	{
		AppHost.ShowHelp(this, 26);
	}

	/// <summary>
	/// Replaces the label text shown at the top of the dialog.
	/// </summary>
	public void SetErrorText(string value)
	{
		errorLabel.Text = value;
	}

	public string GetErrorText()
	{
		return errorLabel.Text;
	}
}
