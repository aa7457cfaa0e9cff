using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace FTPClientApp
{
	/// <summary>
	/// The remote side: connects through the Connect dialog (FormFTPControl), lists the remote folder,
	/// uploads, downloads and renames (asking before a file is replaced), and uploads the files of
	/// a manifest given on the command line.
	/// </summary>
	public class PanelFTPClient : System.Windows.Forms.UserControl
	{
		// drag format of the remote file names dragged onto the local explorer
		public const string DragFormat = "FTPClientApp.FTPClientItems";

		private static string sModule = "PanelFTPClient.";
		private static int[] columnWidths = { 200, 80, 80, 140, 90, 80, 80 };

		private FTPClient ftpClient;
		private FormFTPControl formFTPControl;
		private FormPromptOverwrite formPromptOverwrite;
		private string downloadDestPath;
		private string host = "";
		private int sortColumn = 0;
		private bool sortInverted = false;

		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton toolBarButtonUp;
		private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
		private System.Windows.Forms.ToolBarButton toolBarButtonDownload;
		private System.Windows.Forms.ToolBarButton toolBarButtonRename;
		private System.Windows.Forms.Panel panelAddress;
		private System.Windows.Forms.TextBox textBoxAddress;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemDownload;
		private System.Windows.Forms.MenuItem menuItemRename;
		private System.Windows.Forms.MenuItem menuItemRefresh;

		public event OnCommandDelegate OnAfterLogin;
		public event OnCommandDelegate OnAfterLogout;
		public event OnCommandDelegate OnSetLocalFolder;
		public event OnCommandDelegate OnBeforeDownload;
		public event OnCommandDelegate OnAfterDownload;
		public event OnFTPClientDelegate OnNewFtpClient;
		public event FTPProgressDelegate OnFTPProgressChanged;
		public event FTPMessageDelegate OnFTPMessageChanged;

		public PanelFTPClient()
		{
			InitializeComponent();
			listView.ListViewItemSorter = new ListViewItemComparer(sortColumn, sortInverted);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarButtonUp = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDownload = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRename = new System.Windows.Forms.ToolBarButton();
			this.panelAddress = new System.Windows.Forms.Panel();
			this.textBoxAddress = new System.Windows.Forms.TextBox();
			this.listView = new System.Windows.Forms.ListView();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemDownload = new System.Windows.Forms.MenuItem();
			this.menuItemRename = new System.Windows.Forms.MenuItem();
			this.menuItemRefresh = new System.Windows.Forms.MenuItem();
			this.panelAddress.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
			this.toolBarButtonUp,
			this.toolBarButtonRefresh,
			this.toolBarButtonDownload,
			this.toolBarButtonRename});
			this.toolBar.ButtonSize = new System.Drawing.Size(72, 24);
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			this.toolBarButtonUp.Text = "Up";
			this.toolBarButtonUp.ToolTipText = "Up one level";
			this.toolBarButtonRefresh.Text = "Refresh";
			this.toolBarButtonDownload.Text = "Download";
			this.toolBarButtonDownload.ToolTipText = "Download the selected files to the local folder";
			this.toolBarButtonRename.Text = "Rename";
			// 
			// panelAddress
			// 
			this.panelAddress.Controls.Add(this.textBoxAddress);
			this.panelAddress.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAddress.Name = "panelAddress";
			this.panelAddress.Size = new System.Drawing.Size(400, 24);
			// 
			// textBoxAddress
			// 
			this.textBoxAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxAddress.Name = "textBoxAddress";
			this.textBoxAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAddress_KeyDown);
			// 
			// listView
			// 
			this.listView.AllowDrop = true;
			this.listView.Columns.Add("Name", columnWidths[0], System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("Size", columnWidths[1], System.Windows.Forms.HorizontalAlignment.Right);
			this.listView.Columns.Add("Type", columnWidths[2], System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("Modified", columnWidths[3], System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("Attributes", columnWidths[4], System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("User", columnWidths[5], System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("Group", columnWidths[6], System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.ContextMenu = this.contextMenu;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.LabelEdit = true;
			this.listView.Name = "listView";
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_AfterLabelEdit);
			this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
			this.listView.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
			this.listView.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView_DragDrop);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemDownload,
			this.menuItemRename,
			this.menuItemRefresh});
			this.menuItemDownload.Index = 0;
			this.menuItemDownload.Text = "Download";
			this.menuItemDownload.Click += new System.EventHandler(this.menuItemDownload_Click);
			this.menuItemRename.Index = 1;
			this.menuItemRename.Text = "Rename";
			this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
			this.menuItemRefresh.Index = 2;
			this.menuItemRefresh.Text = "Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// PanelFTPClient
			// 
			this.Controls.Add(this.listView);
			this.Controls.Add(this.panelAddress);
			this.Controls.Add(this.toolBar);
			this.Name = "PanelFTPClient";
			this.Size = new System.Drawing.Size(400, 400);
			this.panelAddress.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public Methods

		public string DownloadDestPath
		{
			get { return downloadDestPath; }
			set { downloadDestPath = value; }
		}

		public View View
		{
			get { return listView.View; }
			set { listView.View = value; }
		}

		/// <summary>
		/// Command line "server=... project=... manifest=...": connect to that project without the dialog.
		/// </summary>
		public void ProcessParms(string[] pParms)
		{
			FTPControlForm.ProcessParms(pParms);
		}

		/// <summary>
		/// Shows the Connect dialog, logs in, lists the remote folder and uploads the manifest's files.
		/// </summary>
		public void ConnectToServer()
		{
			if (ftpClient != null)
			{
				return;
			}
			FormFTPControl form = FTPControlForm;
			try
			{
				if (form.ProcessShow(this.ParentForm) != DialogResult.OK)
				{
					return;
				}

				host = form.URL;
				Message("Connecting to " + host + " ...");
				ftpClient = new FTPClient(form.URL, form.Port);
				if (OnNewFtpClient != null)
				{
					OnNewFtpClient(ftpClient, typeof(PanelFTPClient).Assembly.GetName().Version.ToString());
				}
				ftpClient.Login(form.User, form.Pass);
				if (form.RemotePath.Length > 0)
				{
					ftpClient.ChangeDir(form.RemotePath);
				}
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "ConnectToServer", host, exception);
				Message(exception.Message);
				ftpClient = null;
				form.Clear();
				return;
			}

			if (OnSetLocalFolder != null && form.LocalPath.Length > 0)
			{
				OnSetLocalFolder(form.LocalPath, null);
			}
			if (OnAfterLogin != null)
			{
				OnAfterLogin(host, null);
			}
			Message("Connected to " + host);

			// an upload lists the remote folder when it is done
			string[] manifestFiles = form.ProcessManifest();
			form.Clear();
			if (manifestFiles != null)
			{
				UploadFiles(manifestFiles, false);
			}
			else
			{
				RefreshList();
			}
		}

		public void Logout()
		{
			try
			{
				if (ftpClient != null)
				{
					ftpClient.Logout();
				}
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "Logout", host, exception);
			}
			ftpClient = null;
			listView.Items.Clear();
			textBoxAddress.Text = "";
			Message("Disconnected from " + host);
			if (OnAfterLogout != null)
			{
				OnAfterLogout(host, null);
			}
		}

		/// <summary>
		/// Uploads the local files into the remote folder; pPrompt asks before a remote file is replaced.
		/// </summary>
		public void UploadFiles(string[] pLocalPaths, bool pPrompt)
		{
			if (ftpClient == null || pLocalPaths == null)
			{
				return;
			}
			try
			{
				PromptOverwrite.Reset();
				foreach (string localPath in pLocalPaths)
				{
					// folders are not uploaded
					if (!File.Exists(localPath))
					{
						continue;
					}
					string name = Path.GetFileName(localPath);
					if (pPrompt && PromptOverwrite.ShowDialog(this.ParentForm, localPath, FindItem(name), true) != DialogResult.Yes)
					{
						continue;
					}
					Message("Uploading " + name);
					if (!ftpClient.Upload(localPath, name, new FTPProgressDelegate(Progress)))
					{
						break;
					}
				}
				Message("Upload done");
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "UploadFiles", null, exception);
				Message(exception.Message);
			}
			RefreshList();
		}

		/// <summary>
		/// Downloads the remote files of those names into DownloadDestPath.
		/// </summary>
		public void DownloadFiles(string[] pItems)
		{
			if (ftpClient == null || pItems == null)
			{
				return;
			}
			try
			{
				if (OnBeforeDownload != null)
				{
					OnBeforeDownload("Download", pItems);
				}
				PromptOverwrite.Reset();
				foreach (string name in pItems)
				{
					FTPClientItem item = FindItem(name);
					if (item == null || item.IsDir)
					{
						continue;
					}
					string localPath = Path.Combine(downloadDestPath, name);
					if (PromptOverwrite.ShowDialog(this.ParentForm, localPath, item, false) != DialogResult.Yes)
					{
						continue;
					}
					Message("Downloading " + name);
					if (!ftpClient.Download(name, localPath, item.Size, new FTPProgressDelegate(Progress)))
					{
						break;
					}
				}
				Message("Download done");
				if (OnAfterDownload != null)
				{
					OnAfterDownload("Download", pItems);
				}
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "DownloadFiles", null, exception);
				Message(exception.Message);
			}
		}

		public void AddressBarShow(bool pShow)
		{
			panelAddress.Visible = pShow;
		}

		public void ListViewColumnShow(int pColumn, bool pShow)
		{
			listView.Columns[pColumn].Width = pShow ? columnWidths[pColumn] : 0;
		}

		#endregion

		#region private Methods

		private FormFTPControl FTPControlForm
		{
			get
			{
				if (formFTPControl == null)
				{
					formFTPControl = new FormFTPControl();
				}
				return formFTPControl;
			}
		}

		private FormPromptOverwrite PromptOverwrite
		{
			get
			{
				if (formPromptOverwrite == null)
				{
					formPromptOverwrite = new FormPromptOverwrite();
				}
				return formPromptOverwrite;
			}
		}

		private void Message(string pMessage)
		{
			if (OnFTPMessageChanged != null)
			{
				OnFTPMessageChanged(pMessage);
			}
		}

		private bool Progress(long pSize, long pPos)
		{
			if (OnFTPProgressChanged != null)
			{
				return OnFTPProgressChanged(pSize, pPos);
			}
			return true;
		}

		private FTPClientItem FindItem(string pName)
		{
			foreach (FTPClientItem item in listView.Items)
			{
				if (item.Name == pName)
				{
					return item;
				}
			}
			return null;
		}

		private string[] SelectedFiles()
		{
			ArrayList names = new ArrayList();
			foreach (FTPClientItem item in listView.SelectedItems)
			{
				if (!item.IsDir)
				{
					names.Add(item.Name);
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		private void RefreshList()
		{
			try
			{
				listView.BeginUpdate();
				listView.Items.Clear();
				if (ftpClient != null)
				{
					FTPClientItem[] items = FTPClientItem.StringsToItems(ftpClient.List(), ftpClient);
					if (items != null)
					{
						listView.Items.AddRange(items);
					}
					listView.Sort();
					textBoxAddress.Text = ftpClient.RemotePath;
				}
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "RefreshList", null, exception);
				Message(exception.Message);
			}
			finally
			{
				listView.EndUpdate();
			}
		}

		private void ChangeDir(string pPath)
		{
			try
			{
				ftpClient.ChangeDir(pPath);
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "ChangeDir", pPath, exception);
				Message(exception.Message);
			}
			RefreshList();
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (ftpClient == null)
			{
				return;
			}
			if (e.Button == toolBarButtonUp)
			{
				ChangeDir("..");
			}
			else if (e.Button == toolBarButtonRefresh)
			{
				RefreshList();
			}
			else if (e.Button == toolBarButtonDownload)
			{
				DownloadFiles(SelectedFiles());
			}
			else if (e.Button == toolBarButtonRename)
			{
				menuItemRename_Click(sender, e);
			}
		}

		private void menuItemDownload_Click(object sender, EventArgs e)
		{
			DownloadFiles(SelectedFiles());
		}

		private void menuItemRename_Click(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count > 0)
			{
				listView.SelectedItems[0].BeginEdit();
			}
		}

		private void menuItemRefresh_Click(object sender, EventArgs e)
		{
			RefreshList();
		}

		private void textBoxAddress_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && ftpClient != null)
			{
				ChangeDir(textBoxAddress.Text);
			}
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count == 0 || ftpClient == null)
			{
				return;
			}
			FTPClientItem item = (FTPClientItem)listView.SelectedItems[0];
			if (item.IsDir)
			{
				ChangeDir(item.Name);
			}
			else
			{
				DownloadFiles(new string[] { item.Name });
			}
		}

		private void listView_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			if (e.Label == null || e.Label.Length == 0)
			{
				e.CancelEdit = true;
				return;
			}
			string error = ((FTPClientItem)listView.Items[e.Item]).Rename(e.Label);
			if (error != null)
			{
				e.CancelEdit = true;
				Message(error);
			}
		}

		private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			sortInverted = (e.Column == sortColumn) ? !sortInverted : false;
			sortColumn = e.Column;
			listView.ListViewItemSorter = new ListViewItemComparer(sortColumn, sortInverted);
			listView.Sort();
		}

		private void listView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			string[] names = SelectedFiles();
			if (names.Length > 0)
			{
				listView.DoDragDrop(new DataObject(DragFormat, names), DragDropEffects.Copy);
			}
		}

		private void listView_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = (ftpClient != null && e.Data.GetDataPresent(DataFormats.FileDrop)) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void listView_DragDrop(object sender, DragEventArgs e)
		{
			UploadFiles((string[])e.Data.GetData(DataFormats.FileDrop), true);
		}

		#endregion
	}
}
