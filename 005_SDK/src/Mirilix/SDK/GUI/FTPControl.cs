using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mirilix.Utilities;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// FTP site manager panel: the FTP servers (address, port), each with its projects (user, password
	/// if remembered, remote folder, local folder, manifest upload). The lists are kept in the registry
	/// under HKCU\Software\Mirilix Software\Pushbutton PDF\FTP\Servers, passwords encrypted.
	/// </summary>
	public class FTPControl : UserControl, IBbExpressPanel
	{
		/// <summary>
		/// An FTP server and its projects.
		/// </summary>
		public class Server
		{
			public string Name = "";
			public string URL = "";
			public int Port = 21;
			public ArrayList Projects = new ArrayList();

			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// A project on an FTP server: the login and the folders to work in.
		/// </summary>
		public class Project
		{
			public string Name = "";
			public string User = "";
			public string Pass = "";
			public bool RememberPass = false;
			public string RemoteDir = "/";
			public string LocalFolder = "";
			public bool Upload = true;

			public override string ToString()
			{
				return Name;
			}
		}

		private const string keyServers = @"Software\Mirilix Software\Pushbutton PDF\FTP\Servers";
		private const string valCurrentServer = "CurrentServer";
		private const string valCurrentProject = "CurrentProject";
		private static string sModule = "FTPControl.";

		private Lager log;
		private ArrayList servers = new ArrayList();
		private bool loading = false;

		private System.Windows.Forms.GroupBox groupBoxServers;
		private System.Windows.Forms.ListBox listBoxServers;
		private System.Windows.Forms.Label labelServerName;
		private System.Windows.Forms.TextBox textBoxServerName;
		private System.Windows.Forms.Label labelURL;
		private System.Windows.Forms.TextBox textBoxURL;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.TextBox textBoxPort;
		private System.Windows.Forms.Button buttonServerNew;
		private System.Windows.Forms.Button buttonServerDelete;
		private System.Windows.Forms.GroupBox groupBoxProjects;
		private System.Windows.Forms.ListBox listBoxProjects;
		private System.Windows.Forms.Label labelProjectName;
		private System.Windows.Forms.TextBox textBoxProjectName;
		private System.Windows.Forms.Label labelUser;
		private System.Windows.Forms.TextBox textBoxUser;
		private System.Windows.Forms.Label labelPass;
		private System.Windows.Forms.TextBox textBoxPass;
		private System.Windows.Forms.CheckBox checkBoxRememberPass;
		private System.Windows.Forms.Label labelRemoteDir;
		private System.Windows.Forms.TextBox textBoxRemoteDir;
		private System.Windows.Forms.Label labelLocalFolder;
		private System.Windows.Forms.TextBox textBoxLocalFolder;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.CheckBox checkBoxUpload;
		private System.Windows.Forms.Button buttonProjectNew;
		private System.Windows.Forms.Button buttonProjectDelete;

		public event OnButtonValidDelegate OnButtonValid;
		public event OnSendDelegate OnSend;

		public FTPControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.groupBoxServers = new System.Windows.Forms.GroupBox();
			this.listBoxServers = new System.Windows.Forms.ListBox();
			this.labelServerName = new System.Windows.Forms.Label();
			this.textBoxServerName = new System.Windows.Forms.TextBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.buttonServerNew = new System.Windows.Forms.Button();
			this.buttonServerDelete = new System.Windows.Forms.Button();
			this.groupBoxProjects = new System.Windows.Forms.GroupBox();
			this.listBoxProjects = new System.Windows.Forms.ListBox();
			this.labelProjectName = new System.Windows.Forms.Label();
			this.textBoxProjectName = new System.Windows.Forms.TextBox();
			this.labelUser = new System.Windows.Forms.Label();
			this.textBoxUser = new System.Windows.Forms.TextBox();
			this.labelPass = new System.Windows.Forms.Label();
			this.textBoxPass = new System.Windows.Forms.TextBox();
			this.checkBoxRememberPass = new System.Windows.Forms.CheckBox();
			this.labelRemoteDir = new System.Windows.Forms.Label();
			this.textBoxRemoteDir = new System.Windows.Forms.TextBox();
			this.labelLocalFolder = new System.Windows.Forms.Label();
			this.textBoxLocalFolder = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.checkBoxUpload = new System.Windows.Forms.CheckBox();
			this.buttonProjectNew = new System.Windows.Forms.Button();
			this.buttonProjectDelete = new System.Windows.Forms.Button();
			this.groupBoxServers.SuspendLayout();
			this.groupBoxProjects.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxServers
			// 
			this.groupBoxServers.Controls.Add(this.listBoxServers);
			this.groupBoxServers.Controls.Add(this.labelServerName);
			this.groupBoxServers.Controls.Add(this.textBoxServerName);
			this.groupBoxServers.Controls.Add(this.labelURL);
			this.groupBoxServers.Controls.Add(this.textBoxURL);
			this.groupBoxServers.Controls.Add(this.labelPort);
			this.groupBoxServers.Controls.Add(this.textBoxPort);
			this.groupBoxServers.Controls.Add(this.buttonServerNew);
			this.groupBoxServers.Controls.Add(this.buttonServerDelete);
			this.groupBoxServers.Location = new System.Drawing.Point(8, 8);
			this.groupBoxServers.Name = "groupBoxServers";
			this.groupBoxServers.Size = new System.Drawing.Size(592, 184);
			this.groupBoxServers.TabIndex = 0;
			this.groupBoxServers.TabStop = false;
			this.groupBoxServers.Text = "FTP Servers";
			// 
			// listBoxServers
			// 
			this.listBoxServers.IntegralHeight = false;
			this.listBoxServers.Location = new System.Drawing.Point(8, 24);
			this.listBoxServers.Name = "listBoxServers";
			this.listBoxServers.Size = new System.Drawing.Size(200, 148);
			this.listBoxServers.TabIndex = 0;
			this.listBoxServers.SelectedIndexChanged += new System.EventHandler(this.listBoxServers_SelectedIndexChanged);
			// 
			// labelServerName
			// 
			this.labelServerName.Location = new System.Drawing.Point(224, 28);
			this.labelServerName.Name = "labelServerName";
			this.labelServerName.Size = new System.Drawing.Size(104, 20);
			this.labelServerName.Text = "Name:";
			// 
			// textBoxServerName
			// 
			this.textBoxServerName.Location = new System.Drawing.Point(336, 24);
			this.textBoxServerName.Name = "textBoxServerName";
			this.textBoxServerName.Size = new System.Drawing.Size(240, 22);
			this.textBoxServerName.TabIndex = 1;
			this.textBoxServerName.TextChanged += new System.EventHandler(this.Server_Changed);
			// 
			// labelURL
			// 
			this.labelURL.Location = new System.Drawing.Point(224, 60);
			this.labelURL.Name = "labelURL";
			this.labelURL.Size = new System.Drawing.Size(104, 20);
			this.labelURL.Text = "Host:";
			// 
			// textBoxURL
			// 
			this.textBoxURL.Location = new System.Drawing.Point(336, 56);
			this.textBoxURL.Name = "textBoxURL";
			this.textBoxURL.Size = new System.Drawing.Size(240, 22);
			this.textBoxURL.TabIndex = 2;
			this.textBoxURL.TextChanged += new System.EventHandler(this.Server_Changed);
			// 
			// labelPort
			// 
			this.labelPort.Location = new System.Drawing.Point(224, 92);
			this.labelPort.Name = "labelPort";
			this.labelPort.Size = new System.Drawing.Size(104, 20);
			this.labelPort.Text = "Port:";
			// 
			// textBoxPort
			// 
			this.textBoxPort.Location = new System.Drawing.Point(336, 88);
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.Size = new System.Drawing.Size(64, 22);
			this.textBoxPort.TabIndex = 3;
			this.textBoxPort.TextChanged += new System.EventHandler(this.Server_Changed);
			// 
			// buttonServerNew
			// 
			this.buttonServerNew.Location = new System.Drawing.Point(408, 144);
			this.buttonServerNew.Name = "buttonServerNew";
			this.buttonServerNew.Size = new System.Drawing.Size(80, 28);
			this.buttonServerNew.TabIndex = 4;
			this.buttonServerNew.Text = "New";
			this.buttonServerNew.Click += new System.EventHandler(this.buttonServerNew_Click);
			// 
			// buttonServerDelete
			// 
			this.buttonServerDelete.Location = new System.Drawing.Point(496, 144);
			this.buttonServerDelete.Name = "buttonServerDelete";
			this.buttonServerDelete.Size = new System.Drawing.Size(80, 28);
			this.buttonServerDelete.TabIndex = 5;
			this.buttonServerDelete.Text = "Delete";
			this.buttonServerDelete.Click += new System.EventHandler(this.buttonServerDelete_Click);
			// 
			// groupBoxProjects
			// 
			this.groupBoxProjects.Controls.Add(this.listBoxProjects);
			this.groupBoxProjects.Controls.Add(this.labelProjectName);
			this.groupBoxProjects.Controls.Add(this.textBoxProjectName);
			this.groupBoxProjects.Controls.Add(this.labelUser);
			this.groupBoxProjects.Controls.Add(this.textBoxUser);
			this.groupBoxProjects.Controls.Add(this.labelPass);
			this.groupBoxProjects.Controls.Add(this.textBoxPass);
			this.groupBoxProjects.Controls.Add(this.checkBoxRememberPass);
			this.groupBoxProjects.Controls.Add(this.labelRemoteDir);
			this.groupBoxProjects.Controls.Add(this.textBoxRemoteDir);
			this.groupBoxProjects.Controls.Add(this.labelLocalFolder);
			this.groupBoxProjects.Controls.Add(this.textBoxLocalFolder);
			this.groupBoxProjects.Controls.Add(this.buttonBrowse);
			this.groupBoxProjects.Controls.Add(this.checkBoxUpload);
			this.groupBoxProjects.Controls.Add(this.buttonProjectNew);
			this.groupBoxProjects.Controls.Add(this.buttonProjectDelete);
			this.groupBoxProjects.Location = new System.Drawing.Point(8, 200);
			this.groupBoxProjects.Name = "groupBoxProjects";
			this.groupBoxProjects.Size = new System.Drawing.Size(592, 320);
			this.groupBoxProjects.TabIndex = 1;
			this.groupBoxProjects.TabStop = false;
			this.groupBoxProjects.Text = "Projects";
			// 
			// listBoxProjects
			// 
			this.listBoxProjects.IntegralHeight = false;
			this.listBoxProjects.Location = new System.Drawing.Point(8, 24);
			this.listBoxProjects.Name = "listBoxProjects";
			this.listBoxProjects.Size = new System.Drawing.Size(200, 284);
			this.listBoxProjects.TabIndex = 0;
			this.listBoxProjects.SelectedIndexChanged += new System.EventHandler(this.listBoxProjects_SelectedIndexChanged);
			this.listBoxProjects.DoubleClick += new System.EventHandler(this.listBoxProjects_DoubleClick);
			// 
			// labelProjectName
			// 
			this.labelProjectName.Location = new System.Drawing.Point(224, 28);
			this.labelProjectName.Name = "labelProjectName";
			this.labelProjectName.Size = new System.Drawing.Size(104, 20);
			this.labelProjectName.Text = "Name:";
			// 
			// textBoxProjectName
			// 
			this.textBoxProjectName.Location = new System.Drawing.Point(336, 24);
			this.textBoxProjectName.Name = "textBoxProjectName";
			this.textBoxProjectName.Size = new System.Drawing.Size(240, 22);
			this.textBoxProjectName.TabIndex = 1;
			this.textBoxProjectName.TextChanged += new System.EventHandler(this.Project_Changed);
			// 
			// labelUser
			// 
			this.labelUser.Location = new System.Drawing.Point(224, 60);
			this.labelUser.Name = "labelUser";
			this.labelUser.Size = new System.Drawing.Size(104, 20);
			this.labelUser.Text = "User:";
			// 
			// textBoxUser
			// 
			this.textBoxUser.Location = new System.Drawing.Point(336, 56);
			this.textBoxUser.Name = "textBoxUser";
			this.textBoxUser.Size = new System.Drawing.Size(240, 22);
			this.textBoxUser.TabIndex = 2;
			this.textBoxUser.TextChanged += new System.EventHandler(this.Project_Changed);
			// 
			// labelPass
			// 
			this.labelPass.Location = new System.Drawing.Point(224, 92);
			this.labelPass.Name = "labelPass";
			this.labelPass.Size = new System.Drawing.Size(104, 20);
			this.labelPass.Text = "Password:";
			// 
			// textBoxPass
			// 
			this.textBoxPass.Location = new System.Drawing.Point(336, 88);
			this.textBoxPass.Name = "textBoxPass";
			this.textBoxPass.PasswordChar = '*';
			this.textBoxPass.Size = new System.Drawing.Size(240, 22);
			this.textBoxPass.TabIndex = 3;
			this.textBoxPass.TextChanged += new System.EventHandler(this.Project_Changed);
			// 
			// checkBoxRememberPass
			// 
			this.checkBoxRememberPass.Location = new System.Drawing.Point(336, 116);
			this.checkBoxRememberPass.Name = "checkBoxRememberPass";
			this.checkBoxRememberPass.Size = new System.Drawing.Size(240, 24);
			this.checkBoxRememberPass.TabIndex = 4;
			this.checkBoxRememberPass.Text = "Remember password";
			this.checkBoxRememberPass.CheckedChanged += new System.EventHandler(this.Project_Changed);
			// 
			// labelRemoteDir
			// 
			this.labelRemoteDir.Location = new System.Drawing.Point(224, 152);
			this.labelRemoteDir.Name = "labelRemoteDir";
			this.labelRemoteDir.Size = new System.Drawing.Size(104, 20);
			this.labelRemoteDir.Text = "Remote folder:";
			// 
			// textBoxRemoteDir
			// 
			this.textBoxRemoteDir.Location = new System.Drawing.Point(336, 148);
			this.textBoxRemoteDir.Name = "textBoxRemoteDir";
			this.textBoxRemoteDir.Size = new System.Drawing.Size(240, 22);
			this.textBoxRemoteDir.TabIndex = 5;
			this.textBoxRemoteDir.TextChanged += new System.EventHandler(this.Project_Changed);
			// 
			// labelLocalFolder
			// 
			this.labelLocalFolder.Location = new System.Drawing.Point(224, 184);
			this.labelLocalFolder.Name = "labelLocalFolder";
			this.labelLocalFolder.Size = new System.Drawing.Size(104, 20);
			this.labelLocalFolder.Text = "Local folder:";
			// 
			// textBoxLocalFolder
			// 
			this.textBoxLocalFolder.Location = new System.Drawing.Point(336, 180);
			this.textBoxLocalFolder.Name = "textBoxLocalFolder";
			this.textBoxLocalFolder.Size = new System.Drawing.Size(208, 22);
			this.textBoxLocalFolder.TabIndex = 6;
			this.textBoxLocalFolder.TextChanged += new System.EventHandler(this.Project_Changed);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(548, 179);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(28, 24);
			this.buttonBrowse.TabIndex = 7;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// checkBoxUpload
			// 
			this.checkBoxUpload.Location = new System.Drawing.Point(336, 212);
			this.checkBoxUpload.Name = "checkBoxUpload";
			this.checkBoxUpload.Size = new System.Drawing.Size(240, 24);
			this.checkBoxUpload.TabIndex = 8;
			this.checkBoxUpload.Text = "Upload the published files";
			this.checkBoxUpload.CheckedChanged += new System.EventHandler(this.Project_Changed);
			// 
			// buttonProjectNew
			// 
			this.buttonProjectNew.Location = new System.Drawing.Point(408, 280);
			this.buttonProjectNew.Name = "buttonProjectNew";
			this.buttonProjectNew.Size = new System.Drawing.Size(80, 28);
			this.buttonProjectNew.TabIndex = 9;
			this.buttonProjectNew.Text = "New";
			this.buttonProjectNew.Click += new System.EventHandler(this.buttonProjectNew_Click);
			// 
			// buttonProjectDelete
			// 
			this.buttonProjectDelete.Location = new System.Drawing.Point(496, 280);
			this.buttonProjectDelete.Name = "buttonProjectDelete";
			this.buttonProjectDelete.Size = new System.Drawing.Size(80, 28);
			this.buttonProjectDelete.TabIndex = 10;
			this.buttonProjectDelete.Text = "Delete";
			this.buttonProjectDelete.Click += new System.EventHandler(this.buttonProjectDelete_Click);
			// 
			// FTPControl
			// 
			this.Controls.Add(this.groupBoxServers);
			this.Controls.Add(this.groupBoxProjects);
			this.Name = "FTPControl";
			this.Size = new System.Drawing.Size(608, 528);
			this.groupBoxServers.ResumeLayout(false);
			this.groupBoxProjects.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public Methods

		public Lager Log
		{
			get { return log; }
			set { log = value; }
		}

		public Server CurrentServer
		{
			get { return (Server)listBoxServers.SelectedItem; }
		}

		public Project CurrentProject
		{
			get { return (Project)listBoxProjects.SelectedItem; }
		}

		/// <summary>
		/// Loads the servers and projects and selects the ones used last.
		/// </summary>
		public void Switch()
		{
			try
			{
				servers.Clear();
				string currentServer = null;
				string currentProject = null;

				RegistryKey key = Registry.CurrentUser.OpenSubKey(keyServers);
				if (key != null)
				{
					currentServer = (string)key.GetValue(valCurrentServer, null);
					currentProject = (string)key.GetValue(valCurrentProject, null);
					foreach (string serverName in key.GetSubKeyNames())
					{
						RegistryKey serverKey = key.OpenSubKey(serverName);
						Server server = new Server();
						server.Name = serverName;
						server.URL = (string)serverKey.GetValue("URL", "");
						server.Port = int.Parse((string)serverKey.GetValue("Port", "21"));
						foreach (string projectName in serverKey.GetSubKeyNames())
						{
							RegistryKey projectKey = serverKey.OpenSubKey(projectName);
							Project project = new Project();
							project.Name = projectName;
							project.User = (string)projectKey.GetValue("User", "");
							project.RememberPass = (string)projectKey.GetValue("RememberPass", "0") == "1";
							project.Pass = project.RememberPass ? Encryption.Decrypt((string)projectKey.GetValue("Pass", "")) : "";
							project.RemoteDir = (string)projectKey.GetValue("RemoteDir", "/");
							project.LocalFolder = (string)projectKey.GetValue("LocalFolder", "");
							project.Upload = (string)projectKey.GetValue("Upload", "1") == "1";
							projectKey.Close();
							server.Projects.Add(project);
						}
						serverKey.Close();
						servers.Add(server);
					}
					key.Close();
				}

				listBoxServers.Items.Clear();
				listBoxServers.Items.AddRange(servers.ToArray());
				if (listBoxServers.Items.Count > 0)
				{
					listBoxServers.SelectedIndex = 0;
				}
				if (currentServer != null)
				{
					GetProject(currentServer, currentProject);
				}
				ValidateButton();
			}
			catch (Exception exception)
			{
				LogErr("Switch", exception);
			}
		}

		/// <summary>
		/// Saves the servers and projects and the current selection.
		/// </summary>
		public void OnOk()
		{
			try
			{
				try
				{
					Registry.CurrentUser.DeleteSubKeyTree(keyServers);
				}
				catch (ArgumentException)
				{
					// nothing saved yet
				}

				RegistryKey key = Registry.CurrentUser.CreateSubKey(keyServers);
				foreach (Server server in servers)
				{
					RegistryKey serverKey = key.CreateSubKey(server.Name);
					serverKey.SetValue("URL", server.URL);
					serverKey.SetValue("Port", server.Port.ToString());
					foreach (Project project in server.Projects)
					{
						RegistryKey projectKey = serverKey.CreateSubKey(project.Name);
						projectKey.SetValue("User", project.User);
						projectKey.SetValue("RememberPass", project.RememberPass ? "1" : "0");
						projectKey.SetValue("Pass", project.RememberPass ? Encryption.Encrypt(project.Pass) : "");
						projectKey.SetValue("RemoteDir", project.RemoteDir);
						projectKey.SetValue("LocalFolder", project.LocalFolder);
						projectKey.SetValue("Upload", project.Upload ? "1" : "0");
						projectKey.Close();
					}
					serverKey.Close();
				}
				if (CurrentServer != null)
				{
					key.SetValue(valCurrentServer, CurrentServer.Name);
				}
				if (CurrentProject != null)
				{
					key.SetValue(valCurrentProject, CurrentProject.Name);
				}
				key.Close();
			}
			catch (Exception exception)
			{
				LogErr("OnOk", exception);
			}
		}

		/// <summary>
		/// Asks for the password of the current project; null when cancelled.
		/// </summary>
		public string PromptForPassword()
		{
			using (Form form = new Form())
			{
				Label label = new Label();
				TextBox textBox = new TextBox();
				Button buttonOk = new Button();
				Button buttonCancel = new Button();

				label.Location = new Point(8, 8);
				label.Size = new Size(304, 20);
				label.Text = "Password for " + (CurrentProject != null ? CurrentProject.User : "") + "@" + (CurrentServer != null ? CurrentServer.URL : "") + ":";
				textBox.Location = new Point(8, 32);
				textBox.Size = new Size(304, 22);
				textBox.PasswordChar = '*';
				buttonOk.Location = new Point(144, 64);
				buttonOk.Size = new Size(80, 28);
				buttonOk.Text = "OK";
				buttonOk.DialogResult = DialogResult.OK;
				buttonCancel.Location = new Point(232, 64);
				buttonCancel.Size = new Size(80, 28);
				buttonCancel.Text = "Cancel";
				buttonCancel.DialogResult = DialogResult.Cancel;

				form.Text = "Password";
				form.ClientSize = new Size(320, 100);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.ShowInTaskbar = false;
				form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
				form.AcceptButton = buttonOk;
				form.CancelButton = buttonCancel;

				return form.ShowDialog() == DialogResult.OK ? textBox.Text : null;
			}
		}

		/// <summary>
		/// Selects the server of that name.
		/// </summary>
		public Server GetServer(string pServerName)
		{
			foreach (Server server in servers)
			{
				if (String.Compare(server.Name, pServerName, true) == 0)
				{
					listBoxServers.SelectedItem = server;
					return server;
				}
			}
			return null;
		}

		/// <summary>
		/// Selects the server and its project of those names.
		/// </summary>
		public Project GetProject(string pServerName, string pProjectName)
		{
			Server server = GetServer(pServerName);
			if (server != null)
			{
				foreach (Project project in server.Projects)
				{
					if (String.Compare(project.Name, pProjectName, true) == 0)
					{
						listBoxProjects.SelectedItem = project;
						return project;
					}
				}
			}
			return null;
		}

		#endregion

		#region IBbExpressPanel

		public void OnHelp()
		{
		}

		public string GetButtonText()
		{
			return "Connect";
		}

		public bool Start(int pHwnd, int pPDFCount)
		{
			return true;
		}

		public bool Submit(int pHwnd)
		{
			OnOk();
			return true;
		}

		public bool Cancel(int pHwnd, bool pError)
		{
			return true;
		}

		public bool OpenInViewer
		{
			get { return false; }
		}

		public bool ProcessFiles
		{
			get { return false; }
		}

		public bool PDFOnly
		{
			get { return false; }
		}

		public string OrderTempDir
		{
			get { return null; }
		}

		public XmlTextWriter XmlDataFile
		{
			get { return null; }
		}

		#endregion

		#region private Methods

		private void LogErr(string pWhere, Exception pException)
		{
			if (log != null)
			{
				log.Err(sModule + pWhere, null, pException);
			}
		}

		// Connect is possible with a server that has an address and one of its projects
		private void ValidateButton()
		{
			if (OnButtonValid != null)
			{
				OnButtonValid(CurrentServer != null && CurrentServer.URL.Length > 0 && CurrentProject != null);
			}
		}

		private void listBoxServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (loading)
			{
				return;
			}
			loading = true;
			Server server = CurrentServer;
			textBoxServerName.Text = server != null ? server.Name : "";
			textBoxURL.Text = server != null ? server.URL : "";
			textBoxPort.Text = server != null ? server.Port.ToString() : "";
			listBoxProjects.Items.Clear();
			if (server != null)
			{
				listBoxProjects.Items.AddRange(server.Projects.ToArray());
			}
			loading = false;

			if (listBoxProjects.Items.Count > 0)
			{
				listBoxProjects.SelectedIndex = 0;
			}
			else
			{
				listBoxProjects_SelectedIndexChanged(null, null);
			}
			ValidateButton();
		}

		private void listBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (loading)
			{
				return;
			}
			loading = true;
			Project project = CurrentProject;
			textBoxProjectName.Text = project != null ? project.Name : "";
			textBoxUser.Text = project != null ? project.User : "";
			textBoxPass.Text = project != null ? project.Pass : "";
			checkBoxRememberPass.Checked = project != null && project.RememberPass;
			textBoxPass.Enabled = checkBoxRememberPass.Checked;
			textBoxRemoteDir.Text = project != null ? project.RemoteDir : "";
			textBoxLocalFolder.Text = project != null ? project.LocalFolder : "";
			checkBoxUpload.Checked = project != null && project.Upload;
			loading = false;
			ValidateButton();
		}

		private void listBoxProjects_DoubleClick(object sender, EventArgs e)
		{
			if (CurrentProject != null && OnSend != null)
			{
				OnSend();
			}
		}

		private void Server_Changed(object sender, EventArgs e)
		{
			Server server = CurrentServer;
			if (loading || server == null)
			{
				return;
			}
			server.URL = textBoxURL.Text.Trim();
			try
			{
				server.Port = int.Parse(textBoxPort.Text);
			}
			catch (FormatException)
			{
				server.Port = 21;
			}
			if (sender == textBoxServerName)
			{
				server.Name = textBoxServerName.Text;
				loading = true;
				listBoxServers.Items[listBoxServers.SelectedIndex] = server;
				listBoxServers.SelectedItem = server;
				loading = false;
			}
			ValidateButton();
		}

		private void Project_Changed(object sender, EventArgs e)
		{
			textBoxPass.Enabled = checkBoxRememberPass.Checked;
			Project project = CurrentProject;
			if (loading || project == null)
			{
				return;
			}
			project.User = textBoxUser.Text;
			project.Pass = textBoxPass.Text;
			project.RememberPass = checkBoxRememberPass.Checked;
			project.RemoteDir = textBoxRemoteDir.Text;
			project.LocalFolder = textBoxLocalFolder.Text;
			project.Upload = checkBoxUpload.Checked;
			if (sender == textBoxProjectName)
			{
				project.Name = textBoxProjectName.Text;
				loading = true;
				listBoxProjects.Items[listBoxProjects.SelectedIndex] = project;
				listBoxProjects.SelectedItem = project;
				loading = false;
			}
		}

		private void buttonServerNew_Click(object sender, EventArgs e)
		{
			Server server = new Server();
			server.Name = "New Server";
			servers.Add(server);
			listBoxServers.Items.Add(server);
			listBoxServers.SelectedItem = server;
			textBoxServerName.Focus();
		}

		private void buttonServerDelete_Click(object sender, EventArgs e)
		{
			if (CurrentServer != null)
			{
				servers.Remove(CurrentServer);
				listBoxServers.Items.Remove(CurrentServer);
				listBoxServers_SelectedIndexChanged(null, null);
			}
		}

		private void buttonProjectNew_Click(object sender, EventArgs e)
		{
			if (CurrentServer == null)
			{
				return;
			}
			Project project = new Project();
			project.Name = "New Project";
			CurrentServer.Projects.Add(project);
			listBoxProjects.Items.Add(project);
			listBoxProjects.SelectedItem = project;
			textBoxProjectName.Focus();
		}

		private void buttonProjectDelete_Click(object sender, EventArgs e)
		{
			if (CurrentServer != null && CurrentProject != null)
			{
				CurrentServer.Projects.Remove(CurrentProject);
				listBoxProjects.Items.Remove(CurrentProject);
				listBoxProjects_SelectedIndexChanged(null, null);
			}
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = textBoxLocalFolder.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					textBoxLocalFolder.Text = dialog.SelectedPath;
				}
			}
		}

		#endregion
	}
}
