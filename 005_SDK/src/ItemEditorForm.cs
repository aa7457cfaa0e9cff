using System;
using System.Windows.Forms;
using Mirilix.SDK;

/// <summary>
/// Edits one item of the list editor: its text and X/Y position (the list editor's columns).
/// ᐂ() returns the edited item after OK, null otherwise.
/// </summary>
internal class ItemEditorForm : Form
{
	private PluginItem item;
	private PluginItem editedItem;
	private TextBox textBox;
	private TextBox xTextBox;
	private TextBox yTextBox;
	private Button okButton;
	private Button cancelButton;
	private APlugin plugin;

	public ItemEditorForm(APlugin pluginValue, PluginItem itemValue)
	{
		plugin = pluginValue;
		item = itemValue;
		InitializeComponent();

		textBox.Text = item.Text;
		xTextBox.Text = item.SubItems.Count > 1 ? item.SubItems[1].Text : "0";
		yTextBox.Text = item.SubItems.Count > 2 ? item.SubItems[2].Text : "0";
	}

	private void InitializeComponent()
	{
		Label textLabel = new Label();
		Label xLabel = new Label();
		Label yLabel = new Label();
		this.textBox = new TextBox();
		this.xTextBox = new TextBox();
		this.yTextBox = new TextBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();

		textLabel.Location = new System.Drawing.Point(12, 16);
		textLabel.Size = new System.Drawing.Size(60, 20);
		textLabel.Text = "Stamp:";
		this.textBox.Location = new System.Drawing.Point(76, 12);
		this.textBox.Name = "textBox";
		this.textBox.Size = new System.Drawing.Size(300, 25);
		xLabel.Location = new System.Drawing.Point(12, 48);
		xLabel.Size = new System.Drawing.Size(60, 20);
		xLabel.Text = "X:";
		this.xTextBox.Location = new System.Drawing.Point(76, 44);
		this.xTextBox.Name = "xTextBox";
		this.xTextBox.Size = new System.Drawing.Size(80, 25);
		yLabel.Location = new System.Drawing.Point(12, 80);
		yLabel.Size = new System.Drawing.Size(60, 20);
		yLabel.Text = "Y:";
		this.yTextBox.Location = new System.Drawing.Point(76, 76);
		this.yTextBox.Name = "yTextBox";
		this.yTextBox.Size = new System.Drawing.Size(80, 25);
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new System.Drawing.Point(210, 112);
		this.okButton.Name = "okButton";
		this.okButton.Size = new System.Drawing.Size(80, 24);
		this.okButton.Text = "OK";
		this.okButton.Click += new EventHandler(this.OkButtonClick);
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(296, 112);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(80, 24);
		this.cancelButton.Text = "Cancel";

		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(390, 148);
		this.Controls.Add(textLabel);
		this.Controls.Add(this.textBox);
		this.Controls.Add(xLabel);
		this.Controls.Add(this.xTextBox);
		this.Controls.Add(yLabel);
		this.Controls.Add(this.yTextBox);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ItemEditorForm";
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = "Text Stamp";
		this.ResumeLayout(false);
	}

	private void OkButtonClick(object sender, EventArgs e)
	{
		plugin.OnTextFormat(xTextBox);
		plugin.OnTextFormat(yTextBox);

		editedItem = new PluginItem();
		editedItem.Text = textBox.Text;
		editedItem.SubItems.Add(xTextBox.Text);
		editedItem.SubItems.Add(yTextBox.Text);
	}

	public PluginItem ᐂ()
	{
		return editedItem;
	}
}
