using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// "Stapler - Output Type": picks the type of the output file.
/// </summary>
public class TypeDialog : System.Windows.Forms.Form
{
	private Label label1;
	private ComboBox typeComboBox;
	private Button acceptButton;
	private Button cancelButton;

	private string typeText;

	public TypeDialog()
	{
		InitializeComponent();
		typeComboBox.Items.AddRange(BrewService.OutputTypes);
	}

	/// <summary>
	/// The type chosen with OK (without the dot), or null.
	/// </summary>
	public string TypeText
	{
		get { return typeText; }
	}

	public void Init(string defaultExt)
	{
		typeText = null;
		int index = typeComboBox.Items.IndexOf(defaultExt.TrimStart('.').ToLower());
		typeComboBox.SelectedIndex = index >= 0 ? index : 0;
	}

	private void InitializeComponent()
	{
		this.label1 = new System.Windows.Forms.Label();
		this.typeComboBox = new System.Windows.Forms.ComboBox();
		this.acceptButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// label1
		// 
		this.label1.Location = new System.Drawing.Point(12, 14);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(80, 20);
		this.label1.TabIndex = 0;
		this.label1.Text = "Output type:";
		// 
		// typeComboBox
		// 
		this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.typeComboBox.Location = new System.Drawing.Point(96, 12);
		this.typeComboBox.Name = "typeComboBox";
		this.typeComboBox.Size = new System.Drawing.Size(100, 21);
		this.typeComboBox.TabIndex = 1;
		// 
		// acceptButton
		// 
		this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.acceptButton.Location = new System.Drawing.Point(40, 48);
		this.acceptButton.Name = "acceptButton";
		this.acceptButton.TabIndex = 2;
		this.acceptButton.Text = "&OK";
		this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(122, 48);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.TabIndex = 3;
		this.cancelButton.Text = "&Cancel";
		// 
		// TypeDialog
		// 
		this.AcceptButton = this.acceptButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(212, 84);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.typeComboBox);
		this.Controls.Add(this.acceptButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "TypeDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Stapler - Output Type";
		this.ResumeLayout(false);
	}

	private void acceptButton_Click(object sender, EventArgs e)
	{
		typeText = (string)typeComboBox.SelectedItem;
	}
}
