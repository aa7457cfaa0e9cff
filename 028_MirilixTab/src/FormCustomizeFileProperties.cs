using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Tab
{
	/// <summary>
	/// Editor of a file-properties template: the properties the File Properties tab asks for.
	/// Template file (XML):
	///   &lt;FileProperties&gt;
	///     &lt;Property Prompt="Drawn by" Name="DrawnBy" Type="Text" Default="-Current User-" CurrentUser="True"
	///               Required="True" Configurable="False" Hidden="False" /&gt;
	///     &lt;Separator /&gt;
	///   &lt;/FileProperties&gt;
	/// Type is a SwFilePropertiesTab.PropertyTypeEnum name.
	/// </summary>
	public class FormCustomizeFileProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewProperties;
		private System.Windows.Forms.ColumnHeader columnPrompt;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.ColumnHeader columnDefault;
		private System.Windows.Forms.ColumnHeader columnRequired;
		private System.Windows.Forms.Label labelPrompt;
		private System.Windows.Forms.TextBox textBoxPrompt;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.ComboBox comboBoxType;
		private System.Windows.Forms.Label labelDefault;
		private System.Windows.Forms.ComboBox comboBoxDefault;
		private System.Windows.Forms.CheckBox checkBoxRequired;
		private System.Windows.Forms.CheckBox checkBoxConfigurable;
		private System.Windows.Forms.CheckBox checkBoxHidden;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private const string CURRENT_USER = "-Current User-";

		private string m_sTemplate;
		private bool m_bLoading;

		public FormCustomizeFileProperties(Mirilix.SDK.APlugin pPlugin, string pTemplate)
		{
			InitializeComponent();

			m_sTemplate = pTemplate;

			foreach (SwFilePropertiesTab.PropertyTypeEnum t in Enum.GetValues(typeof(SwFilePropertiesTab.PropertyTypeEnum)))
			{
				comboBoxType.Items.Add(t);
			}
			comboBoxDefault.Items.Add(CURRENT_USER);

			ShowTemplate(pTemplate);
		}

		/// <summary>
		/// The template file the properties were saved to.
		/// </summary>
		public string Template
		{
			get { return m_sTemplate; }
		}

		#region Template file

		/// <summary>
		/// The properties of a template file (FilePropertiesTabItem each), null if it cannot be read.
		/// </summary>
		internal static ArrayList LoadTemplate(string pPath)
		{
			try
			{
				if (pPath == null || !System.IO.File.Exists(pPath))
				{
					return null;
				}

				XmlDocument oXml = new XmlDocument();
				oXml.Load(pPath);

				ArrayList oItems = new ArrayList();
				foreach (XmlNode oNode in oXml.DocumentElement.ChildNodes)
				{
					XmlElement e = oNode as XmlElement;
					if (e == null)
					{
						continue;
					}

					SwFilePropertiesTab.FilePropertiesTabItem oItem = new SwFilePropertiesTab.FilePropertiesTabItem();
					if (e.Name == "Separator")
					{
						oItem.SetPropertyType(SwFilePropertiesTab.PropertyTypeEnum.Separator);
					}
					else
					{
						oItem.SetPropertyPromptText(e.GetAttribute("Prompt"));
						oItem.SetSWPropertyName(e.GetAttribute("Name"));
						oItem.SetPropertyType((SwFilePropertiesTab.PropertyTypeEnum)Enum.Parse(typeof(SwFilePropertiesTab.PropertyTypeEnum), e.GetAttribute("Type"), true));
						oItem.SetIsRequired(e.GetAttribute("Required") == "True");
						oItem.SetIsConfigurable(e.GetAttribute("Configurable") == "True");
						oItem.SetIsHidden(e.GetAttribute("Hidden") == "True");
						if (e.HasAttribute("Default"))
						{
							SwFilePropertiesTab.FilePropertyDefaultValue oDefault = new SwFilePropertiesTab.FilePropertyDefaultValue();
							oDefault.SetValue(e.GetAttribute("Default"));
							oDefault.SetShouldUseCurrentUserName(e.GetAttribute("CurrentUser") == "True");
							oItem.SetDefaultValue(oDefault);
						}
					}
					oItems.Add(oItem);
				}
				return oItems;
			}
			catch (Exception e)
			{
				Mirilix.SDK.PushbuttonPub.log.Err("Tab.FormCustomizeFileProperties.LoadTemplate()", pPath, e);
				return null;
			}
		}

		private static void SaveTemplate(string pPath, ICollection pItems)
		{
			XmlDocument oXml = new XmlDocument();
			XmlElement oRoot = oXml.CreateElement("FileProperties");
			oXml.AppendChild(oRoot);

			foreach (SwFilePropertiesTab.FilePropertiesTabItem oItem in pItems)
			{
				if (oItem.GetPropertyType() == SwFilePropertiesTab.PropertyTypeEnum.Separator)
				{
					oRoot.AppendChild(oXml.CreateElement("Separator"));
					continue;
				}
				XmlElement e = oXml.CreateElement("Property");
				e.SetAttribute("Prompt", oItem.GetPropertyPromptText());
				e.SetAttribute("Name", oItem.GetSWPropertyName());
				e.SetAttribute("Type", oItem.GetPropertyType().ToString());
				if (oItem.GetDefaultValue() != null)
				{
					e.SetAttribute("Default", oItem.GetDefaultValue().GetValue());
					e.SetAttribute("CurrentUser", oItem.GetDefaultValue().ShouldUseCurrentUserName().ToString());
				}
				e.SetAttribute("Required", oItem.IsRequired().ToString());
				e.SetAttribute("Configurable", oItem.IsConfigurable().ToString());
				e.SetAttribute("Hidden", oItem.IsHidden().ToString());
				oRoot.AppendChild(e);
			}
			oXml.Save(pPath);
		}

		private void ShowTemplate(string pPath)
		{
			listViewProperties.Items.Clear();
			ArrayList oItems = LoadTemplate(pPath);
			if (oItems != null)
			{
				foreach (SwFilePropertiesTab.FilePropertiesTabItem oItem in oItems)
				{
					listViewProperties.Items.Add(oItem);
				}
			}
		}

		#endregion

		#region Editing

		private SwFilePropertiesTab.FilePropertiesTabItem SelectedItem
		{
			get
			{
				return listViewProperties.SelectedItems.Count > 0 ? (SwFilePropertiesTab.FilePropertiesTabItem)listViewProperties.SelectedItems[0] : null;
			}
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			SwFilePropertiesTab.FilePropertiesTabItem oItem = SelectedItem;
			if (oItem == null)
			{
				return;
			}
			try
			{
				m_bLoading = true;
				textBoxPrompt.Text = oItem.GetPropertyPromptText();
				textBoxName.Text = oItem.GetSWPropertyName();
				comboBoxType.SelectedItem = oItem.GetPropertyType();
				comboBoxDefault.Text = oItem.GetDefaultValue() != null ? oItem.GetDefaultValue().GetValue() : "";
				checkBoxRequired.Checked = oItem.IsRequired();
				checkBoxConfigurable.Checked = oItem.IsConfigurable();
				checkBoxHidden.Checked = oItem.IsHidden();
			}
			finally
			{
				m_bLoading = false;
			}
		}

		private void OnFieldChanged(object sender, EventArgs e)
		{
			SwFilePropertiesTab.FilePropertiesTabItem oItem = SelectedItem;
			if (oItem == null || m_bLoading)
			{
				return;
			}
			oItem.SetPropertyPromptText(textBoxPrompt.Text);
			oItem.SetSWPropertyName(textBoxName.Text);
			if (comboBoxType.SelectedItem != null)
			{
				oItem.SetPropertyType((SwFilePropertiesTab.PropertyTypeEnum)comboBoxType.SelectedItem);
			}
			SwFilePropertiesTab.FilePropertyDefaultValue oDefault = null;
			if (comboBoxDefault.Text != "")
			{
				oDefault = new SwFilePropertiesTab.FilePropertyDefaultValue();
				oDefault.SetValue(comboBoxDefault.Text);
				oDefault.SetShouldUseCurrentUserName(comboBoxDefault.Text == CURRENT_USER);
			}
			oItem.SetDefaultValue(oDefault);
			oItem.SetIsRequired(checkBoxRequired.Checked);
			oItem.SetIsConfigurable(checkBoxConfigurable.Checked);
			oItem.SetIsHidden(checkBoxHidden.Checked);
		}

		private void OnAdd(object sender, EventArgs e)
		{
			SwFilePropertiesTab.FilePropertiesTabItem oItem = new SwFilePropertiesTab.FilePropertiesTabItem();
			oItem.SetPropertyPromptText("New Property");
			oItem.SetSWPropertyName("NewProperty");
			listViewProperties.Items.Add(oItem);
			oItem.Selected = true;
		}

		private void OnRemove(object sender, EventArgs e)
		{
			if (SelectedItem != null)
			{
				listViewProperties.Items.Remove(SelectedItem);
			}
		}

		private void OnOpen(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "File Properties Templates (*.xml)|*.xml|All Files (*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					m_sTemplate = dlg.FileName;
					ShowTemplate(m_sTemplate);
				}
			}
		}

		private void OnOK(object sender, EventArgs e)
		{
			try
			{
				if (m_sTemplate == null || m_sTemplate == "")
				{
					using (SaveFileDialog dlg = new SaveFileDialog())
					{
						dlg.Filter = "File Properties Templates (*.xml)|*.xml";
						dlg.DefaultExt = "xml";
						if (dlg.ShowDialog(this) != DialogResult.OK)
						{
							DialogResult = DialogResult.None;
							return;
						}
						m_sTemplate = dlg.FileName;
					}
				}
				SaveTemplate(m_sTemplate, listViewProperties.Items);
				DialogResult = DialogResult.OK;	// not the button's: Mono closes the form before its Click
			}
			catch (Exception ex)
			{
				Mirilix.SDK.PushbuttonPub.log.Err("Tab.FormCustomizeFileProperties.OnOK()", m_sTemplate, ex);
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				DialogResult = DialogResult.None;
			}
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.listViewProperties = new System.Windows.Forms.ListView();
			this.columnPrompt = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnType = new System.Windows.Forms.ColumnHeader();
			this.columnDefault = new System.Windows.Forms.ColumnHeader();
			this.columnRequired = new System.Windows.Forms.ColumnHeader();
			this.labelPrompt = new System.Windows.Forms.Label();
			this.textBoxPrompt = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelType = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.labelDefault = new System.Windows.Forms.Label();
			this.comboBoxDefault = new System.Windows.Forms.ComboBox();
			this.checkBoxRequired = new System.Windows.Forms.CheckBox();
			this.checkBoxConfigurable = new System.Windows.Forms.CheckBox();
			this.checkBoxHidden = new System.Windows.Forms.CheckBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewProperties
			// 
			this.listViewProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnPrompt, this.columnName, this.columnType, this.columnDefault, this.columnRequired});
			this.listViewProperties.FullRowSelect = true;
			this.listViewProperties.HideSelection = false;
			this.listViewProperties.Location = new System.Drawing.Point(8, 8);
			this.listViewProperties.MultiSelect = false;
			this.listViewProperties.Name = "listViewProperties";
			this.listViewProperties.Size = new System.Drawing.Size(528, 200);
			this.listViewProperties.TabIndex = 0;
			this.listViewProperties.View = System.Windows.Forms.View.Details;
			this.listViewProperties.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged);
			this.columnPrompt.Text = "Prompt";
			this.columnPrompt.Width = 140;
			this.columnName.Text = "SolidWorks Name";
			this.columnName.Width = 120;
			this.columnType.Text = "Type";
			this.columnType.Width = 90;
			this.columnDefault.Text = "Default";
			this.columnDefault.Width = 110;
			this.columnRequired.Text = "Required";
			this.columnRequired.Width = 60;
			// 
			// property fields
			// 
			this.labelPrompt.Location = new System.Drawing.Point(8, 220);
			this.labelPrompt.Size = new System.Drawing.Size(112, 20);
			this.labelPrompt.Text = "Prompt:";
			this.textBoxPrompt.Location = new System.Drawing.Point(128, 218);
			this.textBoxPrompt.Size = new System.Drawing.Size(200, 20);
			this.textBoxPrompt.TabIndex = 1;
			this.textBoxPrompt.TextChanged += new System.EventHandler(this.OnFieldChanged);
			this.labelName.Location = new System.Drawing.Point(8, 246);
			this.labelName.Size = new System.Drawing.Size(112, 20);
			this.labelName.Text = "SolidWorks Name:";
			this.textBoxName.Location = new System.Drawing.Point(128, 244);
			this.textBoxName.Size = new System.Drawing.Size(200, 20);
			this.textBoxName.TabIndex = 2;
			this.textBoxName.TextChanged += new System.EventHandler(this.OnFieldChanged);
			this.labelType.Location = new System.Drawing.Point(8, 272);
			this.labelType.Size = new System.Drawing.Size(112, 20);
			this.labelType.Text = "Type:";
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.Location = new System.Drawing.Point(128, 270);
			this.comboBoxType.Size = new System.Drawing.Size(200, 21);
			this.comboBoxType.TabIndex = 3;
			this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.OnFieldChanged);
			this.labelDefault.Location = new System.Drawing.Point(8, 298);
			this.labelDefault.Size = new System.Drawing.Size(112, 20);
			this.labelDefault.Text = "Default Value:";
			this.comboBoxDefault.Location = new System.Drawing.Point(128, 296);
			this.comboBoxDefault.Size = new System.Drawing.Size(200, 21);
			this.comboBoxDefault.TabIndex = 4;
			this.comboBoxDefault.TextChanged += new System.EventHandler(this.OnFieldChanged);
			this.checkBoxRequired.Location = new System.Drawing.Point(344, 218);
			this.checkBoxRequired.Size = new System.Drawing.Size(192, 20);
			this.checkBoxRequired.TabIndex = 5;
			this.checkBoxRequired.Text = "Required";
			this.checkBoxRequired.CheckedChanged += new System.EventHandler(this.OnFieldChanged);
			this.checkBoxConfigurable.Location = new System.Drawing.Point(344, 244);
			this.checkBoxConfigurable.Size = new System.Drawing.Size(192, 20);
			this.checkBoxConfigurable.TabIndex = 6;
			this.checkBoxConfigurable.Text = "Configuration Specific";
			this.checkBoxConfigurable.CheckedChanged += new System.EventHandler(this.OnFieldChanged);
			this.checkBoxHidden.Location = new System.Drawing.Point(344, 270);
			this.checkBoxHidden.Size = new System.Drawing.Size(192, 20);
			this.checkBoxHidden.TabIndex = 7;
			this.checkBoxHidden.Text = "Hidden";
			this.checkBoxHidden.CheckedChanged += new System.EventHandler(this.OnFieldChanged);
			// 
			// buttons
			// 
			this.buttonAdd.Location = new System.Drawing.Point(8, 332);
			this.buttonAdd.Size = new System.Drawing.Size(80, 24);
			this.buttonAdd.TabIndex = 8;
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new System.EventHandler(this.OnAdd);
			this.buttonRemove.Location = new System.Drawing.Point(96, 332);
			this.buttonRemove.Size = new System.Drawing.Size(80, 24);
			this.buttonRemove.TabIndex = 9;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.OnRemove);
			this.buttonOpen.Location = new System.Drawing.Point(184, 332);
			this.buttonOpen.Size = new System.Drawing.Size(80, 24);
			this.buttonOpen.TabIndex = 10;
			this.buttonOpen.Text = "Open...";
			this.buttonOpen.Click += new System.EventHandler(this.OnOpen);
			this.buttonOK.Location = new System.Drawing.Point(368, 332);
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 11;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(456, 332);
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 12;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormCustomizeFileProperties
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(544, 364);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.listViewProperties, this.labelPrompt, this.textBoxPrompt, this.labelName, this.textBoxName,
				this.labelType, this.comboBoxType, this.labelDefault, this.comboBoxDefault, this.checkBoxRequired,
				this.checkBoxConfigurable, this.checkBoxHidden, this.buttonAdd, this.buttonRemove, this.buttonOpen,
				this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCustomizeFileProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Customize File Properties";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
