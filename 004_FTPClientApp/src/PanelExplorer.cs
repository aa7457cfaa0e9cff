using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Mirilix.Windows;

namespace FTPClientApp
{
	/// <summary>
	/// The local side: an address bar, a folder tree and the list of the current folder. Its Upload
	/// command (toolbar, context menu) raises OnUpload with the selected files; remote files dropped
	/// on it raise OnDownload with their names.
	/// </summary>
	public class PanelExplorer : System.Windows.Forms.UserControl
	{
		private static string sModule = "PanelExplorer.";
		private const string dummyNode = "...";

		private string folderPath = "";
		private bool filling = false;

		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton toolBarButtonUp;
		private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
		private System.Windows.Forms.ToolBarButton toolBarButtonFolders;
		private System.Windows.Forms.ToolBarButton toolBarButtonUpload;
		private System.Windows.Forms.Panel panelAddress;
		private System.Windows.Forms.TextBox textBoxAddress;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Splitter splitter;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemUpload;
		private System.Windows.Forms.MenuItem menuItemRefresh;

		public event OnCommandDelegate OnUpload;
		public event OnCommandDelegate OnDownload;
		public event BoolDelegate OnFolderTreeShowChange;

		public PanelExplorer()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarButtonUp = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonFolders = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonUpload = new System.Windows.Forms.ToolBarButton();
			this.panelAddress = new System.Windows.Forms.Panel();
			this.textBoxAddress = new System.Windows.Forms.TextBox();
			this.treeView = new System.Windows.Forms.TreeView();
			this.splitter = new System.Windows.Forms.Splitter();
			this.listView = new System.Windows.Forms.ListView();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemUpload = new System.Windows.Forms.MenuItem();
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
			this.toolBarButtonFolders,
			this.toolBarButtonUpload});
			this.toolBar.ButtonSize = new System.Drawing.Size(72, 24);
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			this.toolBarButtonUp.Text = "Up";
			this.toolBarButtonUp.ToolTipText = "Up one level";
			this.toolBarButtonRefresh.Text = "Refresh";
			this.toolBarButtonFolders.Text = "Folders";
			this.toolBarButtonFolders.ToolTipText = "Show or hide the folder tree";
			this.toolBarButtonUpload.Text = "Upload";
			this.toolBarButtonUpload.ToolTipText = "Upload the selected files to the FTP folder";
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
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeView.HideSelection = false;
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(160, 300);
			this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(160, 48);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(4, 300);
			// 
			// listView
			// 
			this.listView.AllowDrop = true;
			this.listView.Columns.Add("Name", 200, System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("Size", 80, System.Windows.Forms.HorizontalAlignment.Right);
			this.listView.Columns.Add("Type", 80, System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.Columns.Add("Modified", 140, System.Windows.Forms.HorizontalAlignment.Left);
			this.listView.ContextMenu = this.contextMenu;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Name = "listView";
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
			this.listView.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
			this.listView.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView_DragDrop);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemUpload,
			this.menuItemRefresh});
			this.menuItemUpload.Index = 0;
			this.menuItemUpload.Text = "Upload";
			this.menuItemUpload.Click += new System.EventHandler(this.menuItemUpload_Click);
			this.menuItemRefresh.Index = 1;
			this.menuItemRefresh.Text = "Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// PanelExplorer
			// 
			this.Controls.Add(this.listView);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.panelAddress);
			this.Controls.Add(this.toolBar);
			this.Name = "PanelExplorer";
			this.Size = new System.Drawing.Size(400, 400);
			this.panelAddress.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// The local folder shown; empty means the user's documents folder.
		/// </summary>
		public string FolderPath
		{
			get { return folderPath; }
			set
			{
				folderPath = (value == null || value.Length == 0) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : value;
				RefreshTreeList();
			}
		}

		public View View
		{
			get { return listView.View; }
			set { listView.View = value; }
		}

		public void AddressBarShow(bool pShow)
		{
			panelAddress.Visible = pShow;
		}

		public void TreeShow(bool pShow)
		{
			treeView.Visible = pShow;
			splitter.Visible = pShow;
		}

		/// <summary>
		/// Reads the folder tree and the file list of the current folder again.
		/// </summary>
		public void RefreshTreeList()
		{
			FillTree();
			FillList();
		}

		#endregion

		#region private Methods

		private TreeNode NewNode(string pText, string pPath)
		{
			TreeNode node = new TreeNode(pText);
			node.Tag = pPath;
			node.Nodes.Add(dummyNode);
			return node;
		}

		// The subfolders of a node, read when it is first opened
		private void AddChildren(TreeNode pNode)
		{
			if (pNode.Nodes.Count != 1 || pNode.Nodes[0].Tag != null)
			{
				return;
			}
			pNode.Nodes.Clear();
			try
			{
				string[] dirs = Directory.GetDirectories((string)pNode.Tag);
				Array.Sort(dirs);
				foreach (string dir in dirs)
				{
					pNode.Nodes.Add(NewNode(Path.GetFileName(dir), dir));
				}
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "AddChildren", (string)pNode.Tag, exception);
			}
		}

		// The tree from the root down to the current folder
		private void FillTree()
		{
			filling = true;
			treeView.BeginUpdate();
			try
			{
				treeView.Nodes.Clear();
				string root = Path.GetPathRoot(folderPath);
				TreeNode node = NewNode(root, root);
				treeView.Nodes.Add(node);
				foreach (string part in folderPath.Substring(root.Length).Split(new char[] { Path.DirectorySeparatorChar, '\\' }, StringSplitOptions.RemoveEmptyEntries))
				{
					AddChildren(node);
					node.Expand();
					TreeNode child = null;
					foreach (TreeNode sub in node.Nodes)
					{
						if (sub.Text == part)
						{
							child = sub;
							break;
						}
					}
					if (child == null)
					{
						break;
					}
					node = child;
				}
				treeView.SelectedNode = node;
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "FillTree", folderPath, exception);
			}
			finally
			{
				treeView.EndUpdate();
				filling = false;
			}
		}

		// Folders, then files of the current folder
		private void FillList()
		{
			listView.BeginUpdate();
			try
			{
				listView.Items.Clear();
				textBoxAddress.Text = folderPath;
				DirectoryInfo folder = new DirectoryInfo(folderPath);
				DirectoryInfo[] dirs = folder.GetDirectories();
				Array.Sort(dirs, delegate(DirectoryInfo x, DirectoryInfo y) { return String.Compare(x.Name, y.Name); });
				foreach (DirectoryInfo dir in dirs)
				{
					ListViewItem item = new ListViewItem(new string[] { dir.Name, "", "Folder", dir.LastWriteTime.ToString() });
					item.Tag = dir.FullName;
					listView.Items.Add(item);
				}
				FileInfo[] files = folder.GetFiles();
				Array.Sort(files, delegate(FileInfo x, FileInfo y) { return String.Compare(x.Name, y.Name); });
				foreach (FileInfo file in files)
				{
					string size = (file.Length > 1024 ? file.Length / 1024 : (file.Length > 0 ? 1 : 0)).ToString("#,0") + " KB";
					string ext = file.Extension.Replace(".", "");
					ListViewItem item = new ListViewItem(new string[] { file.Name, size, ext != "" ? ext : "File", file.LastWriteTime.ToString() });
					item.Tag = file.FullName;
					listView.Items.Add(item);
				}
			}
			catch (Exception exception)
			{
				FormRalroZo.log.Err(sModule + "FillList", folderPath, exception);
			}
			finally
			{
				listView.EndUpdate();
			}
		}

		private string[] SelectedFiles()
		{
			ArrayList paths = new ArrayList();
			foreach (ListViewItem item in listView.SelectedItems)
			{
				if (File.Exists((string)item.Tag))
				{
					paths.Add(item.Tag);
				}
			}
			return (string[])paths.ToArray(typeof(string));
		}

		private void Upload()
		{
			string[] paths = SelectedFiles();
			if (paths.Length > 0 && OnUpload != null)
			{
				OnUpload("Upload", paths);
			}
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == toolBarButtonUp)
			{
				DirectoryInfo parent = Directory.GetParent(folderPath);
				if (parent != null)
				{
					FolderPath = parent.FullName;
				}
			}
			else if (e.Button == toolBarButtonRefresh)
			{
				RefreshTreeList();
			}
			else if (e.Button == toolBarButtonFolders)
			{
				TreeShow(!treeView.Visible);
				if (OnFolderTreeShowChange != null)
				{
					OnFolderTreeShowChange(treeView.Visible);
				}
			}
			else if (e.Button == toolBarButtonUpload)
			{
				Upload();
			}
		}

		private void menuItemUpload_Click(object sender, EventArgs e)
		{
			Upload();
		}

		private void menuItemRefresh_Click(object sender, EventArgs e)
		{
			RefreshTreeList();
		}

		private void textBoxAddress_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && Directory.Exists(textBoxAddress.Text))
			{
				FolderPath = textBoxAddress.Text;
			}
		}

		private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			AddChildren(e.Node);
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (filling)
			{
				return;
			}
			folderPath = (string)e.Node.Tag;
			FillList();
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count > 0 && Directory.Exists((string)listView.SelectedItems[0].Tag))
			{
				FolderPath = (string)listView.SelectedItems[0].Tag;
			}
		}

		private void listView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			string[] paths = SelectedFiles();
			if (paths.Length > 0)
			{
				listView.DoDragDrop(new DataObject(DataFormats.FileDrop, paths), DragDropEffects.Copy);
			}
		}

		private void listView_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(PanelFTPClient.DragFormat) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void listView_DragDrop(object sender, DragEventArgs e)
		{
			if (OnDownload != null)
			{
				OnDownload("Download", (string[])e.Data.GetData(PanelFTPClient.DragFormat));
			}
		}

		#endregion
	}
}
