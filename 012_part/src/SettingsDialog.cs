using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// "Stapler - Settings": what happens to the PostScript files and the output, and the console echo.
/// </summary>
public class SettingsDialog : System.Windows.Forms.Form
{
	private CheckBox deleteTempCheckBox;
	private CheckBox deleteSourceCheckBox;
	private CheckBox promptCheckBox;
	private CheckBox viewerCheckBox;
	private CheckBox echoCheckBox;
	private Button acceptButton;
	private Button cancelButton;

	public SettingsDialog()
	{
		InitializeComponent();
	}

	public bool DeleteTempPostscript
	{
		get { return deleteTempCheckBox.Checked; }
		set { deleteTempCheckBox.Checked = value; }
	}

	public bool DeleteSourcePostscript
	{
		get { return deleteSourceCheckBox.Checked; }
		set { deleteSourceCheckBox.Checked = value; }
	}

	public bool PromptForFileName
	{
		get { return promptCheckBox.Checked; }
		set { promptCheckBox.Checked = value; }
	}

	public bool OpenInViewer
	{
		get { return viewerCheckBox.Checked; }
		set { viewerCheckBox.Checked = value; }
	}

	public bool EchoEnabled
	{
		get { return echoCheckBox.Checked; }
		set { echoCheckBox.Checked = value; }
	}

	private void InitializeComponent()
	{
		this.deleteTempCheckBox = new System.Windows.Forms.CheckBox();
		this.deleteSourceCheckBox = new System.Windows.Forms.CheckBox();
		this.promptCheckBox = new System.Windows.Forms.CheckBox();
		this.viewerCheckBox = new System.Windows.Forms.CheckBox();
		this.echoCheckBox = new System.Windows.Forms.CheckBox();
		this.acceptButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// deleteTempCheckBox
		// 
		this.deleteTempCheckBox.Location = new System.Drawing.Point(12, 10);
		this.deleteTempCheckBox.Name = "deleteTempCheckBox";
		this.deleteTempCheckBox.Size = new System.Drawing.Size(260, 22);
		this.deleteTempCheckBox.TabIndex = 0;
		this.deleteTempCheckBox.Text = "Delete &temporary PostScript files";
		// 
		// deleteSourceCheckBox
		// 
		this.deleteSourceCheckBox.Location = new System.Drawing.Point(12, 34);
		this.deleteSourceCheckBox.Name = "deleteSourceCheckBox";
		this.deleteSourceCheckBox.Size = new System.Drawing.Size(260, 22);
		this.deleteSourceCheckBox.TabIndex = 1;
		this.deleteSourceCheckBox.Text = "Delete &source PostScript files";
		// 
		// promptCheckBox
		// 
		this.promptCheckBox.Location = new System.Drawing.Point(12, 58);
		this.promptCheckBox.Name = "promptCheckBox";
		this.promptCheckBox.Size = new System.Drawing.Size(260, 22);
		this.promptCheckBox.TabIndex = 2;
		this.promptCheckBox.Text = "&Prompt for the output file name";
		// 
		// viewerCheckBox
		// 
		this.viewerCheckBox.Location = new System.Drawing.Point(12, 82);
		this.viewerCheckBox.Name = "viewerCheckBox";
		this.viewerCheckBox.Size = new System.Drawing.Size(260, 22);
		this.viewerCheckBox.TabIndex = 3;
		this.viewerCheckBox.Text = "&Open the output in the viewer";
		// 
		// echoCheckBox
		// 
		this.echoCheckBox.Location = new System.Drawing.Point(12, 106);
		this.echoCheckBox.Name = "echoCheckBox";
		this.echoCheckBox.Size = new System.Drawing.Size(260, 22);
		this.echoCheckBox.TabIndex = 4;
		this.echoCheckBox.Text = "&Echo to the console";
		// 
		// acceptButton
		// 
		this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.acceptButton.Location = new System.Drawing.Point(110, 140);
		this.acceptButton.Name = "acceptButton";
		this.acceptButton.TabIndex = 5;
		this.acceptButton.Text = "&OK";
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(192, 140);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.TabIndex = 6;
		this.cancelButton.Text = "&Cancel";
		// 
		// SettingsDialog
		// 
		this.AcceptButton = this.acceptButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(280, 176);
		this.Controls.Add(this.deleteTempCheckBox);
		this.Controls.Add(this.deleteSourceCheckBox);
		this.Controls.Add(this.promptCheckBox);
		this.Controls.Add(this.viewerCheckBox);
		this.Controls.Add(this.echoCheckBox);
		this.Controls.Add(this.acceptButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SettingsDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Stapler - Settings";
		this.ResumeLayout(false);
	}
}
