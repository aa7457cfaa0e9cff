using System;
using System.Windows.Forms;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// Manages the named global page setups of the document's plug-in: add (from the current
	/// settings), delete and order them. OK writes the global page setup file, Cancel reloads it.
	/// </summary>
	public class PageSetupManagementForm : Form
	{
		private ANativeDoc	m_oDoc;
		private APageSetup	m_oPageSetup;
		private ListBox		listBoxPageSetups;
		private TextBox		textBoxName;
		private Button		buttonAdd;
		private Button		buttonDelete;
		private Button		buttonUp;
		private Button		buttonDown;
		private Button		buttonOK;
		private Button		buttonCancel;

		public PageSetupManagementForm(ANativeDoc pDoc)
		{
			m_oDoc			= pDoc;
			m_oPageSetup	= pDoc.PageSetup;
			InitializeComponent();

			m_oPageSetup.LoadGlobalPageSetups(m_oDoc);
			FillList();
		}

		private void InitializeComponent()
		{
			this.listBoxPageSetups	= new ListBox();
			this.textBoxName		= new TextBox();
			this.buttonAdd			= new Button();
			this.buttonDelete		= new Button();
			this.buttonUp			= new Button();
			this.buttonDown			= new Button();
			this.buttonOK			= new Button();
			this.buttonCancel		= new Button();
			this.SuspendLayout();

			this.listBoxPageSetups.Location = new System.Drawing.Point(12, 12);
			this.listBoxPageSetups.Name = "listBoxPageSetups";
			this.listBoxPageSetups.Size = new System.Drawing.Size(240, 200);
			this.textBoxName.Location = new System.Drawing.Point(12, 220);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(240, 25);
			this.buttonAdd.Location = new System.Drawing.Point(264, 220);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 24);
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			this.buttonDelete.Location = new System.Drawing.Point(264, 12);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(88, 24);
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			this.buttonUp.Location = new System.Drawing.Point(264, 44);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new System.Drawing.Size(88, 24);
			this.buttonUp.Text = "Move Up";
			this.buttonUp.Click += new EventHandler(this.buttonUp_Click);
			this.buttonDown.Location = new System.Drawing.Point(264, 76);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new System.Drawing.Size(88, 24);
			this.buttonDown.Text = "Move Down";
			this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
			this.buttonOK.Location = new System.Drawing.Point(172, 260);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(88, 24);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(264, 260);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(88, 24);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(364, 296);
			this.Controls.Add(this.listBoxPageSetups);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PageSetupManagementForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Manage Page Setups";
			this.ResumeLayout(false);
		}

		private void FillList()
		{
			listBoxPageSetups.Items.Clear();
			string[] names = m_oPageSetup.GlobalPageSetupNames;
			if (names != null)
				listBoxPageSetups.Items.AddRange(names);
		}

		private void Renumber()
		{
			for (int i = 0; i < listBoxPageSetups.Items.Count; i++)
				m_oPageSetup.UpdatePageSetupIndex((string)listBoxPageSetups.Items[i], i);
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			string name = textBoxName.Text.Trim();
			if (name.Length == 0 || m_oPageSetup.ContainsGlobalPageSetup(name))
				return;

			m_oPageSetup.AddNewGlobalPageSetup(name);
			listBoxPageSetups.Items.Add(name);
			Renumber();
			textBoxName.Text = "";
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			int i = listBoxPageSetups.SelectedIndex;
			if (i < 0)
				return;

			m_oPageSetup.RemoveGlobalPageSetup((string)listBoxPageSetups.Items[i]);
			listBoxPageSetups.Items.RemoveAt(i);
			Renumber();
		}

		private void Move(int pStep)
		{
			int i = listBoxPageSetups.SelectedIndex;
			int j = i + pStep;
			if (i < 0 || j < 0 || j >= listBoxPageSetups.Items.Count)
				return;

			object item = listBoxPageSetups.Items[i];
			listBoxPageSetups.Items.RemoveAt(i);
			listBoxPageSetups.Items.Insert(j, item);
			listBoxPageSetups.SelectedIndex = j;
			Renumber();
		}

		private void buttonUp_Click(object sender, EventArgs e)
		{
			Move(-1);
		}

		private void buttonDown_Click(object sender, EventArgs e)
		{
			Move(1);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (m_oPageSetup.SaveGlobalPageSetups(m_oDoc))
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(this, "The global page setups could not be saved.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			m_oPageSetup.LoadGlobalPageSetups(m_oDoc);
		}
	}
}
