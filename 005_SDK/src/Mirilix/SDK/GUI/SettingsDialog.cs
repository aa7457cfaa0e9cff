using System;
using System.Collections;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// The product's settings dialog of a plug-in: one page for each tab registered for the plug-in's
	/// application (or the one tab asked for), with OK, Cancel and Help. The tabs are loaded when the
	/// dialog opens; OK calls each tab's OnOk (a tab may keep the dialog open by setting DialogResult
	/// to None), Cancel or closing calls each tab's OnCancel.
	/// </summary>
	public class SettingsDialog : Form
	{
		private ArrayList	m_oTabs;
		private TabControl	tabControl;
		private Button		buttonOK;
		private Button		buttonCancel;
		private Button		buttonHelp;

		public SettingsDialog(ArrayList pTabs)
		{
			m_oTabs = pTabs;
			InitializeComponent();

			int width = 0, height = 0;
			foreach (ATabin tab in m_oTabs)
			{
				// the tabs are laid out from the top left corner and give no size of their own
				foreach (Control c in tab.Controls)
				{
					width	= Math.Max(width, c.Right + 8);
					height	= Math.Max(height, c.Bottom + 8);
				}
				TabPage page = new TabPage(tab.Caption);
				tab.Dock = DockStyle.Fill;
				page.Controls.Add(tab);
				tabControl.TabPages.Add(page);
			}
			ClientSize = new System.Drawing.Size(Math.Max(width + 20, 300), height + 80);
			Text = m_oTabs.Count == 1 ? PushbuttonPub.APP_NAME + " - " + ((ATabin)m_oTabs[0]).Caption : PushbuttonPub.APP_NAME + " Settings";
		}

		private void InitializeComponent()
		{
			this.tabControl		= new TabControl();
			this.buttonOK		= new Button();
			this.buttonCancel	= new Button();
			this.buttonHelp		= new Button();
			this.SuspendLayout();

			this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tabControl.Location = new System.Drawing.Point(6, 6);
			this.tabControl.Name = "tabControl";
			this.tabControl.Size = new System.Drawing.Size(388, 252);
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(136, 266);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.Text = "OK";
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(224, 266);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.Text = "Cancel";
			this.buttonHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonHelp.Location = new System.Drawing.Point(312, 266);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(80, 24);
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 298);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Load += new EventHandler(this.SettingsDialog_Load);
			this.FormClosing += new FormClosingEventHandler(this.SettingsDialog_FormClosing);
			this.FormClosed += new FormClosedEventHandler(this.SettingsDialog_FormClosed);
			this.ResumeLayout(false);
		}

		private void SettingsDialog_Load(object sender, EventArgs e)
		{
			foreach (ATabin tab in m_oTabs)
			{
				try
				{
					tab.LoadSettings();
				}
				catch (Exception ex)
				{
					PushbuttonPub.log.Err("SettingsDialog.Load", tab.Caption, ex);
				}
			}
		}

		// OK: the tabs' OnOk while they are on the open dialog (Mono closes the dialog before the button's Click)
		private void SettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
				return;
			foreach (ATabin tab in m_oTabs)
				tab.OnOk(sender, e);
			e.Cancel = DialogResult == DialogResult.None;
		}

		private void SettingsDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
			{
				foreach (ATabin tab in m_oTabs)
					tab.OnCancel(sender, e);
			}
		}

		// the tabs belong to the plug-in (they get its conversion events): taken off, not disposed with the dialog,
		// whatever closed it
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				foreach (TabPage page in tabControl.TabPages)
					page.Controls.Clear();
			base.Dispose(disposing);
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			if (tabControl.SelectedIndex >= 0)
				PushbuttonPub.ShowHelp(this, ((ATabin)m_oTabs[tabControl.SelectedIndex]).HelpContextID);
		}

		/// <summary>
		/// Shows the settings dialog of the plug-in: all its tabs, or only the one of that caption
		/// (null: all). Returns false if the plug-in has no such tab.
		/// </summary>
		public static bool ShowSettings(APlugin pPlugin, int pHwnd, string pTabName)
		{
			ArrayList tabs = new ArrayList();
			foreach (ATabin tab in pPlugin.Tabs)
			{
				if (pTabName == null || tab.Caption == pTabName)
					tabs.Add(tab);
			}
			if (tabs.Count == 0)
			{
				PushbuttonPub.log.Warn("SettingsDialog.ShowSettings", "No tab \"" + pTabName + "\" is installed for " + pPlugin.AppName);
				return false;
			}
			using (SettingsDialog dlg = new SettingsDialog(tabs))
			{
				dlg.ShowDialog(PushbuttonPub.Owner(new IntPtr(pHwnd)));
			}
			return true;
		}
	}
}
