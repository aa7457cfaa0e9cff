using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// "Stapler - Program Not Responding": a program the Stapler started to print has not exited;
/// the user waits longer, asks it to close, or ends it.
/// </summary>
internal class HungProgramDialog : System.Windows.Forms.Form
{
	private Label messageLabel;
	private Button waitButton;
	private Button closeButton;
	private Button endButton;

	private ProcessRunner.TrackedProcess process;

	public HungProgramDialog()
	{
		InitializeComponent();
	}

	public void Process(ProcessRunner.TrackedProcess value)
	{
		process = value;
		string name;
		try
		{
			name = value.StartInfo.FileName;
		}
		catch (Exception)
		{
			name = "The program";
		}
		messageLabel.Text = "\"" + System.IO.Path.GetFileName(name) + "\" is still printing (" +
			(int)value.Elapsed.TotalSeconds + " s). Wait for it, close it, or end it?";
	}

	private void InitializeComponent()
	{
		this.messageLabel = new System.Windows.Forms.Label();
		this.waitButton = new System.Windows.Forms.Button();
		this.closeButton = new System.Windows.Forms.Button();
		this.endButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// messageLabel
		// 
		this.messageLabel.Location = new System.Drawing.Point(12, 12);
		this.messageLabel.Name = "messageLabel";
		this.messageLabel.Size = new System.Drawing.Size(300, 44);
		// 
		// waitButton
		// 
		this.waitButton.DialogResult = System.Windows.Forms.DialogResult.Retry;
		this.waitButton.Location = new System.Drawing.Point(12, 64);
		this.waitButton.Name = "waitButton";
		this.waitButton.Size = new System.Drawing.Size(96, 24);
		this.waitButton.TabIndex = 0;
		this.waitButton.Text = "&Wait";
		// 
		// closeButton
		// 
		this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Ignore;
		this.closeButton.Location = new System.Drawing.Point(114, 64);
		this.closeButton.Name = "closeButton";
		this.closeButton.Size = new System.Drawing.Size(96, 24);
		this.closeButton.TabIndex = 1;
		this.closeButton.Text = "&Close Program";
		this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
		// 
		// endButton
		// 
		this.endButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
		this.endButton.Location = new System.Drawing.Point(216, 64);
		this.endButton.Name = "endButton";
		this.endButton.Size = new System.Drawing.Size(96, 24);
		this.endButton.TabIndex = 2;
		this.endButton.Text = "&End Program";
		this.endButton.Click += new System.EventHandler(this.endButton_Click);
		// 
		// HungProgramDialog
		// 
		this.AcceptButton = this.waitButton;
		this.CancelButton = this.waitButton;
		this.ClientSize = new System.Drawing.Size(324, 100);
		this.Controls.Add(this.messageLabel);
		this.Controls.Add(this.waitButton);
		this.Controls.Add(this.closeButton);
		this.Controls.Add(this.endButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "HungProgramDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Stapler - Program Not Responding";
		this.ResumeLayout(false);
	}

	private void closeButton_Click(object sender, EventArgs e)
	{
		process.CloseGracefully();
	}

	private void endButton_Click(object sender, EventArgs e)
	{
		process.Terminate();
	}
}
