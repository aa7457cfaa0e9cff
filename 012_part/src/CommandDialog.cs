/*
 * Dialog for picking one of four commands (brew, display, about, register) with radio buttons,
 * returning the choice as a lowercase string through SelectedCommand. Callers can preselect a
 * choice with Init. OK (or Enter) maps the checked button to its string and closes with
 * DialogResult.OK, while Cancel (or Escape) closes with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public class CommandDialog : System.Windows.Forms.Form
{
	private RadioButton brewButton;
	private RadioButton displayButton;
	private RadioButton aboutButton;
	private RadioButton registerButton;
	private Label label1;
	private Button acceptButton;
	private Button cancelButton;

	/// <summary>
	/// Backs SelectedCommand; starts as "" and is overwritten only by Init, the setter, or OK with
	/// a known button checked.
	/// </summary>
	private string value;
	private Button GetHelpButton;
	public string SelectedCommand
	{
		get { return value; }
		set { this.value = value; }
	}

	private System.ComponentModel.Container components = null;

	public CommandDialog()
	{
		value = "";
		InitializeComponent();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CommandDialog));
		this.brewButton = new System.Windows.Forms.RadioButton();
		this.displayButton = new System.Windows.Forms.RadioButton();
		this.aboutButton = new System.Windows.Forms.RadioButton();
		this.registerButton = new System.Windows.Forms.RadioButton();
		this.label1 = new System.Windows.Forms.Label();
		this.acceptButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.GetHelpButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// radioButton1
		// 
		this.brewButton.Location = new System.Drawing.Point(48, 40);
		this.brewButton.Name = "radioButton1";
		this.brewButton.Size = new System.Drawing.Size(96, 24);
		this.brewButton.TabIndex = 1;
		this.brewButton.Text = "&Brew";
		// 
		// radioButton2
		// 
		this.displayButton.Location = new System.Drawing.Point(48, 72);
		this.displayButton.Name = "radioButton2";
		this.displayButton.Size = new System.Drawing.Size(96, 24);
		this.displayButton.TabIndex = 3;
		this.displayButton.Text = "&Display";
		// 
		// radioButton3
		// 
		this.aboutButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.aboutButton.Location = new System.Drawing.Point(154, 40);
		this.aboutButton.Name = "radioButton3";
		this.aboutButton.Size = new System.Drawing.Size(102, 24);
		this.aboutButton.TabIndex = 2;
		this.aboutButton.Text = "&About";
		// 
		// radioButton4
		// 
		this.registerButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.registerButton.Location = new System.Drawing.Point(154, 72);
		this.registerButton.Name = "radioButton4";
		this.registerButton.Size = new System.Drawing.Size(96, 24);
		this.registerButton.TabIndex = 4;
		this.registerButton.Text = "&Register";
		// 
		// label1
		// 
		this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.label1.Location = new System.Drawing.Point(72, 8);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(152, 23);
		this.label1.TabIndex = 0;
		this.label1.Text = "Choose Command :";
		this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		// 
		// acceptButton
		// 
		this.acceptButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.acceptButton.Location = new System.Drawing.Point(16, 128);
		this.acceptButton.Name = "acceptButton";
		this.acceptButton.TabIndex = 5;
		this.acceptButton.Text = "&OK";
		this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
		// 
		// cancelButton
		// 
		this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(104, 128);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.TabIndex = 6;
		this.cancelButton.Text = "&Cancel";
		// 
		// GetHelpButton
		// 
		this.GetHelpButton.Location = new System.Drawing.Point(192, 128);
		this.GetHelpButton.Name = "GetHelpButton";
		this.GetHelpButton.TabIndex = 7;
		this.GetHelpButton.Text = "Help";
		this.GetHelpButton.Click += new System.EventHandler(this.GetHelpButton_Clicked);
		this.GetHelpButton.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.GetHelpButton_HelpRequested);
		// 
		// CommandDialog
		// 
		this.AcceptButton = this.acceptButton;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(282, 173);
		this.Controls.Add(this.GetHelpButton);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.acceptButton);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.registerButton);
		this.Controls.Add(this.aboutButton);
		this.Controls.Add(this.displayButton);
		this.Controls.Add(this.brewButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "CommandDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Stapler";
		this.ResumeLayout(false);
	}
	#endregion

	private void acceptButton_Click(object sender, EventArgs e)
	{
		try
		{
			// If no button is checked, value keeps what was stored before, so Init("run") followed
			// by OK returns "run".
			if (brewButton.Checked)
				value = "brew";
			else if (displayButton.Checked)
				value = "display";
			else if (aboutButton.Checked)
				value = "about";
			else if (registerButton.Checked)
				value = "register";
			DialogResult = DialogResult.OK;
			Close( );
		}
		catch (Exception x)
		{
			AppHost.Logger.Err("CommandDialog.acceptButton_Click", null, x);
		}
	}

	public void Init(string command)
	{
		value = command;
		// The comparison is case-sensitive and sets every button explicitly, so Init("Brew")
		// leaves all four unchecked.
		brewButton.Checked = command == "brew";
		displayButton.Checked = command == "display";
		aboutButton.Checked = command == "about";
		registerButton.Checked = command == "register";
	}

	private void GetHelpButton_Clicked( object sender, EventArgs e )
	{
		AppHost.ShowHelp( this, 24 );
	}

	/// <summary>
	/// Pressing F1 on the button opens the same help as clicking it.
	/// </summary>
	private void GetHelpButton_HelpRequested( object sender,
	HelpEventArgs hlpevent )
	{
		AppHost.ShowHelp( this, 24 );
	}
}
