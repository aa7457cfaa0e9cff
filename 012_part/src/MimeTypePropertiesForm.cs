using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// "Print Customization - Properties": shows a file type's extensions and the program that prints it;
/// editable for the Stapler's own associations, where OK saves them.
/// </summary>
internal class MimeTypePropertiesForm : System.Windows.Forms.Form
{
	private Label typeLabel;
	private Label typeNameLabel;
	private Label extensionsLabel;
	private TextBox extensionsTextBox;
	private Label programLabel;
	private TextBox programTextBox;
	private Button browseButton;
	private Button acceptButton;
	private Button cancelButton;
	private OpenFileDialog openFileDialog1;

	private FileTypeItem fileType;

	public MimeTypePropertiesForm()
	{
		InitializeComponent();
	}

	public bool Editable
	{
		set
		{
			extensionsTextBox.ReadOnly = !value;
			programTextBox.ReadOnly = !value;
			browseButton.Enabled = value;
			cancelButton.Visible = value;
		}
	}

	public FileTypeItem FileType
	{
		set
		{
			fileType = value;
			typeNameLabel.Text = value.TypeName;
			extensionsTextBox.Text = string.Join(" ", (string[])value.Extensions.ToArray(typeof(string)));
			programTextBox.Text = value.Command == null ? "" : value.Command.ProgramName;
		}
	}

	private void InitializeComponent()
	{
		this.typeLabel = new System.Windows.Forms.Label();
		this.typeNameLabel = new System.Windows.Forms.Label();
		this.extensionsLabel = new System.Windows.Forms.Label();
		this.extensionsTextBox = new System.Windows.Forms.TextBox();
		this.programLabel = new System.Windows.Forms.Label();
		this.programTextBox = new System.Windows.Forms.TextBox();
		this.browseButton = new System.Windows.Forms.Button();
		this.acceptButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
		this.SuspendLayout();
		// 
		// typeLabel
		// 
		this.typeLabel.Location = new System.Drawing.Point(12, 12);
		this.typeLabel.Name = "typeLabel";
		this.typeLabel.Size = new System.Drawing.Size(80, 20);
		this.typeLabel.Text = "Type:";
		// 
		// typeNameLabel
		// 
		this.typeNameLabel.Location = new System.Drawing.Point(96, 12);
		this.typeNameLabel.Name = "typeNameLabel";
		this.typeNameLabel.Size = new System.Drawing.Size(260, 20);
		// 
		// extensionsLabel
		// 
		this.extensionsLabel.Location = new System.Drawing.Point(12, 40);
		this.extensionsLabel.Name = "extensionsLabel";
		this.extensionsLabel.Size = new System.Drawing.Size(80, 20);
		this.extensionsLabel.Text = "Extentions:";
		// 
		// extensionsTextBox
		// 
		this.extensionsTextBox.Location = new System.Drawing.Point(96, 38);
		this.extensionsTextBox.Name = "extensionsTextBox";
		this.extensionsTextBox.Size = new System.Drawing.Size(260, 20);
		this.extensionsTextBox.TabIndex = 0;
		// 
		// programLabel
		// 
		this.programLabel.Location = new System.Drawing.Point(12, 68);
		this.programLabel.Name = "programLabel";
		this.programLabel.Size = new System.Drawing.Size(80, 20);
		this.programLabel.Text = "Print with:";
		// 
		// programTextBox
		// 
		this.programTextBox.Location = new System.Drawing.Point(96, 66);
		this.programTextBox.Name = "programTextBox";
		this.programTextBox.Size = new System.Drawing.Size(180, 20);
		this.programTextBox.TabIndex = 1;
		// 
		// browseButton
		// 
		this.browseButton.Location = new System.Drawing.Point(282, 64);
		this.browseButton.Name = "browseButton";
		this.browseButton.TabIndex = 2;
		this.browseButton.Text = "&Browse...";
		this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
		// 
		// acceptButton
		// 
		this.acceptButton.Location = new System.Drawing.Point(200, 100);
		this.acceptButton.Name = "acceptButton";
		this.acceptButton.TabIndex = 3;
		this.acceptButton.Text = "&OK";
		this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(282, 100);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.TabIndex = 4;
		this.cancelButton.Text = "&Cancel";
		// 
		// openFileDialog1
		// 
		this.openFileDialog1.Filter = "Programs (*.exe)|*.exe|All Files (*.*)|*.*";
		this.openFileDialog1.Title = "Print with...";
		// 
		// MimeTypePropertiesForm
		// 
		this.AcceptButton = this.acceptButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(370, 136);
		this.Controls.Add(this.typeLabel);
		this.Controls.Add(this.typeNameLabel);
		this.Controls.Add(this.extensionsLabel);
		this.Controls.Add(this.extensionsTextBox);
		this.Controls.Add(this.programLabel);
		this.Controls.Add(this.programTextBox);
		this.Controls.Add(this.browseButton);
		this.Controls.Add(this.acceptButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "MimeTypePropertiesForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Print Customization - Properties";
		this.ResumeLayout(false);
	}

	private void browseButton_Click(object sender, EventArgs e)
	{
		if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
		{
			programTextBox.Text = openFileDialog1.FileName;
		}
	}

	// Editable: the extensions (".a .b") and the program are saved to the type's list and the registry.
	private void acceptButton_Click(object sender, EventArgs e)
	{
		try
		{
			if (!programTextBox.ReadOnly && fileType.MimeType != null)
			{
				MimeTypeListView owner = fileType.MimeType;
				foreach (string extension in new ArrayList(fileType.Extensions))
				{
					fileType.RemoveExtension(extension);
					owner.ProgIdByExtension.Remove(extension);
				}
				foreach (string word in extensionsTextBox.Text.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string extension = (word.StartsWith(".") ? word : "." + word).ToLower();
					fileType.AddExtension(extension);
					owner.ProgIdByExtension[extension] = fileType.TypeName;
				}
				if (fileType.Command == null)
				{
					fileType.AddCommand("print");
				}
				if (programTextBox.Text != fileType.Command.ProgramName || fileType.Command.Type != "command")
				{
					fileType.Command.setFullPrimaryProgramName(programTextBox.Text);
				}
				fileType.Save();
			}
			DialogResult = DialogResult.OK;
			Close();
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("MimeTypePropertiesForm.acceptButton_Click", null, exc);
		}
	}
}
