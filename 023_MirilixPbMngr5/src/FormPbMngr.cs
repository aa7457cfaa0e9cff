using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

using Mirilix.Utilities;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// The Pushbutton PDF plug-in manager: lists the AutoCAD and AutoCAD LT installations
	/// and installs or removes the Pushbutton PDF menus in the checked ones.
	/// </summary>
	public class FormPbMngr : System.Windows.Forms.Form
	{
		public static Lager log = new Lager();

		private const string REG_KEY_ACAD		= "SOFTWARE\\Autodesk\\AutoCAD";
		private const string REG_KEY_ACAD_LT	= "SOFTWARE\\Autodesk\\AutoCAD LT";

		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.CheckedListBox checkedListBoxApps;
		private System.Windows.Forms.Button buttonCopyPC3;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonClose;
		// Required designer variable.
		private System.ComponentModel.Container components = null;

		private ArrayList m_oPlugins;

		public FormPbMngr()
		{
			InitializeComponent();

			m_oPlugins = CreatePlugins();
			foreach (MirilixPlugin plugin in m_oPlugins)
				plugin.AddTo(checkedListBoxApps);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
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
			this.labelTitle = new System.Windows.Forms.Label();
			this.checkedListBoxApps = new System.Windows.Forms.CheckedListBox();
			this.buttonCopyPC3 = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(16, 12);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(392, 23);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Install the Pushbutton PDF menus in:";
			// 
			// checkedListBoxApps
			// 
			this.checkedListBoxApps.CheckOnClick = true;
			this.checkedListBoxApps.Location = new System.Drawing.Point(16, 40);
			this.checkedListBoxApps.Name = "checkedListBoxApps";
			this.checkedListBoxApps.Size = new System.Drawing.Size(392, 160);
			this.checkedListBoxApps.TabIndex = 1;
			// 
			// buttonCopyPC3
			// 
			this.buttonCopyPC3.Location = new System.Drawing.Point(16, 216);
			this.buttonCopyPC3.Name = "buttonCopyPC3";
			this.buttonCopyPC3.Size = new System.Drawing.Size(130, 28);
			this.buttonCopyPC3.TabIndex = 2;
			this.buttonCopyPC3.Text = "Copy PC3 Files...";
			this.buttonCopyPC3.Click += new System.EventHandler(this.buttonCopyPC3_Click);
			// 
			// buttonApply
			// 
			this.buttonApply.Location = new System.Drawing.Point(230, 216);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(82, 28);
			this.buttonApply.TabIndex = 3;
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(326, 216);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(82, 28);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// FormPbMngr
			// 
			this.AcceptButton = this.buttonApply;
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(424, 260);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.buttonCopyPC3);
			this.Controls.Add(this.checkedListBoxApps);
			this.Controls.Add(this.labelTitle);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormPbMngr";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Pushbutton PDF Plug-in Manager";
			this.ResumeLayout(false);
		}
		#endregion

		[STAThread]
		static void Main(string[] args)
		{
			log.Open("PbMngr.log", "Mirilix PbMngr :" + Application.ProductVersion, "");
			Application.Run(new FormPbMngr());
		}

		//***
		//*** One plug-in for each AutoCAD and AutoCAD LT installation in the registry
		//***
		private static ArrayList CreatePlugins()
		{
			ArrayList plugins = new ArrayList();
			try
			{
				log.Begin("FormPbMngr.CreatePlugins");
				foreach (string path in GetProductKeys(REG_KEY_ACAD))
				{
					// R15 is AutoCAD 2000-2002, R16 AutoCAD 2004-2006
					if (path.Split('\\')[3].ToUpper().StartsWith("R15"))
						plugins.Add(new AutoCADPlugin(path));
					else
						plugins.Add(new AutoCAD16Plugin(path));
				}
				foreach (string path in GetProductKeys(REG_KEY_ACAD_LT))
				{
					// R9/R10 is AutoCAD LT 2004/2005, R11 AutoCAD LT 2006
					int release;
					if (!Int32.TryParse(path.Split('\\')[3].Substring(1), out release))
						continue;
					if (release >= 11)
						plugins.Add(new AutoCAD16_2LtPlugin(path));
					else if (release >= 9)
						plugins.Add(new AutoCAD16LtPlugin(path));
					else
						plugins.Add(new AutoCADLtPlugin(path));
				}
			}
			catch (Exception x)
			{
				log.Err(null, null, x);
			}
			finally
			{
				log.End(plugins.Count.ToString());
			}
			return plugins;
		}

		//***
		//*** HKLM product keys "<pRoot>\<release>\<product>"
		//***
		private static ArrayList GetProductKeys(string pRoot)
		{
			ArrayList keys = new ArrayList();
			RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(pRoot);
			if (rootKey != null)
			{
				foreach (string release in rootKey.GetSubKeyNames())
				{
					RegistryKey releaseKey = rootKey.OpenSubKey(release);
					foreach (string product in releaseKey.GetSubKeyNames())
						keys.Add(pRoot + "\\" + release + "\\" + product);
					releaseKey.Close();
				}
				rootKey.Close();
			}
			return keys;
		}

		//***
		//*** The menus can only be changed while the applications are closed
		//***
		private bool CheckProcesses()
		{
			ArrayList running = new ArrayList();
			foreach (MirilixPlugin plugin in m_oPlugins)
			{
				if (!plugin.IsInitialized)
					continue;
				ArrayList names = plugin.GetProcessNames(true, checkedListBoxApps);
				if (names == null)
					continue;
				foreach (string name in names)
				{
					if (!running.Contains(name) && Process.GetProcessesByName(name).Length > 0)
						running.Add(name);
				}
			}
			if (running.Count > 0)
			{
				MessageBox.Show(this, "Please close AutoCAD (" + String.Join(", ", (string[])running.ToArray(typeof(string)))
					+ ") before changing the Pushbutton PDF menus.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			try
			{
				log.Begin("FormPbMngr.buttonApply_Click");
				if (!CheckProcesses())
					return;

				bool ok = true;
				foreach (MirilixPlugin plugin in m_oPlugins)
				{
					if (plugin.IsInitialized && !plugin.Update(checkedListBoxApps))
						ok = false;
				}
				if (!ok)
					MessageBox.Show(this, "Not all menus could be changed, see the log file.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Exception x)
			{
				log.Err(null, null, x);
			}
			finally
			{
				log.End(null);
			}
		}

		private void buttonCopyPC3_Click(object sender, System.EventArgs e)
		{
			try
			{
				log.Begin("FormPbMngr.buttonCopyPC3_Click");
				FolderBrowserDialog dialog = new FolderBrowserDialog();
				dialog.Description = "Copy the Pushbutton PDF PC3 files to:";
				dialog.SelectedPath = AutoCADPlugin.GetPC3Folder(false);
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;

				string folder = dialog.SelectedPath;
				CopyFilesEnum copy = FormCopyFiles.ProcessShow(this, "PC3", folder);
				if (copy != CopyFilesEnum.NoCopy)
					AutoCADPlugin.CopyPC3FilesToFolder(this, folder, copy);
			}
			catch (Exception x)
			{
				log.Err(null, null, x);
			}
			finally
			{
				log.End(null);
			}
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
