/*
 * Dialog that collects a MIME type name in one text box, read and written through MimeTypeName. OK
 * or Enter closes it with DialogResult.OK, Cancel or Escape with Cancel, and Help calls
 * AppHost.ShowHelp.
 */
using System;
using system = System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

// New mime type dialog

public class MimeTypeDialog : System.Windows.Forms.Form
{
	private Label NameLabel;
	private TextBox NameTextBox;
	private ToolTip toolTip;
	private Button OKButton;
	private Button AbortButton;
	private Button GetHelpButton;
	private System.ComponentModel.IContainer components;

	public MimeTypeDialog()
	{
		InitializeComponent( );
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
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MimeTypeDialog));
		this.NameLabel = new System.Windows.Forms.Label();
		this.NameTextBox = new System.Windows.Forms.TextBox();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.OKButton = new System.Windows.Forms.Button();
		this.AbortButton = new System.Windows.Forms.Button();
		this.GetHelpButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		//
		// NameLabel
		//
		this.NameLabel.Location = new System.Drawing.Point(16, 16);
		this.NameLabel.Name = "NameLabel";
		this.NameLabel.Size = new System.Drawing.Size(56, 23);
		this.NameLabel.TabIndex = 0;
		this.NameLabel.Text = "Name:";
		//
		// NameTextBox
		//
		this.NameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.NameTextBox.Location = new System.Drawing.Point(56, 8);
		this.NameTextBox.Name = "NameTextBox";
		this.NameTextBox.Size = new System.Drawing.Size(208, 20);
		this.NameTextBox.TabIndex = 1;
		this.NameTextBox.Text = "";
		//
		// OKButton
		//
		this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.OKButton.DialogResult = DialogResult.OK;
		this.OKButton.Location = new System.Drawing.Point(16, 56);
		this.OKButton.Name = "OKButton";
		this.OKButton.TabIndex = 2;
		this.OKButton.Text = "OK";
		this.OKButton.Click += new System.EventHandler( this.AcceptButton_Clicked );
		//
		// AbortButton
		//
		this.AbortButton.DialogResult = DialogResult.Cancel;
		this.AbortButton.Location = new System.Drawing.Point(104, 56);
		this.AbortButton.Name = "AbortButton";
		this.AbortButton.TabIndex = 3;
		this.AbortButton.Text = "Cancel";
		this.GetHelpButton.Location = new System.Drawing.Point(192, 56);
		this.GetHelpButton.Name = "GetHelpButton";
		this.GetHelpButton.TabIndex = 4;
		this.GetHelpButton.Text = "Help";
		this.GetHelpButton.Click += new System.EventHandler( GetHelpButton_Clicked );
		//
		// MimeTypeDialog
		//
		this.AcceptButton = OKButton;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = AbortButton;
		this.ClientSize = new System.Drawing.Size(282, 95);
		this.Controls.Add( this.GetHelpButton );
		this.Controls.Add( this.AbortButton );
		this.Controls.Add( this.OKButton );
		this.Controls.Add( this.NameTextBox );
		this.Controls.Add( this.NameLabel );
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "NewMimeTypeDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = "New Mime Type";
		this.ResumeLayout(false);
	}
	#endregion

	private void AcceptButton_Clicked(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.OK;
		Close( );
	}

	private void GetHelpButton_Clicked( object sender, EventArgs e )
	{
		AppHost.ShowHelp( this, 28 );
	}

	/// <summary>
	/// Passes the text box contents through unchanged: no trimming or validation, so an empty name
	/// comes back as "".
	/// </summary>
	public string MimeTypeName
	{
		get { return NameTextBox.Text; }
		set { NameTextBox.Text = value; }
	}
}
