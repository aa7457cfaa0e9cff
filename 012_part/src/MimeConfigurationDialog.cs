/*
 * Lets the user pick which file types use print commands kept in a per-user registry copy of the
 * classes root, and which use the system's own associations. The form shows two lists of the same
 * list-view type. The right list is loaded editable from the per-user copy, and the left list is
 * loaded read-only from the classes root. Linking the left list to the right one through its
 * Parent property drops every extension the right list claims, so an extension appears in only one
 * list. Add, Remove and New move entries between the lists or create them, with registry writes
 * happening in the editable list. ApplyAssociation and DeleteAssociation swap a custom association
 * into the user's Software\Classes and restore it, keeping a backup under a temporary key beside
 * the custom copy.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using System.Security;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

	public class MimeConfigurationDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelWindowAss;
		private System.Windows.Forms.Label LabelStaplerAss;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button LeftButton;
		private System.Windows.Forms.Button RightButton;
		private MimeTypeListView CustomMimeTypes;
		private MimeTypeListView WindowsMimeTypes;
		private System.Windows.Forms.MenuItem menuItem5;

		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		/// <summary>
		/// Required designer variable.
		/// </summary>
private System.ComponentModel.IContainer components;
private System.Windows.Forms.ContextMenu macMimeContextMenu;
private System.Windows.Forms.ContextMenu WinMimeContextMenu;
private System.Windows.Forms.ColumnHeader columnHeader5;
private System.Windows.Forms.ColumnHeader columnHeader6;
private System.Windows.Forms.ColumnHeader columnHeader7;
private MenuItem menuItem1;
private ImageList imageList1;
private Button NewButton;
/// <summary>
/// One properties form is created once and reused by every handler. Each caller sets Editable and
/// FileType before showing it.
/// </summary>
private MimeTypePropertiesForm StaplePropDlg;
private Button GetHelpButton;
private Button OkButton;
/// <summary>
/// Reused for every New click. NewButton_Click clears its name before each showing.
/// </summary>
private MimeTypeDialog NewMimeDlg;
		/// <summary>
		/// Constructor.
		/// </summary>
		public MimeConfigurationDialog()
		{
			InitializeComponent();
     
      // CreateSubKey opens the per-user copy, creating it if it is absent, so the custom list
      // always has a root key to load from.
      RegistryKey currentUserClassesRootKey =
        Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mirilix Software\\Brewery\\V45\\CLASSES_ROOT");
      // The custom list is loaded first and is the only one flagged editable, so only its add and
      // remove calls reach the registry.
      refreshMime(currentUserClassesRootKey, true, CustomMimeTypes, CustomMimeTypes);
       // The link is set before the Windows list loads. When Load finishes, it runs the parent
       // cleanup, which removes every extension the custom list already holds.
       WindowsMimeTypes.Parent = CustomMimeTypes;
       refreshMime(Registry.ClassesRoot, false, WindowsMimeTypes, WindowsMimeTypes);
       // The dialogs are built after both lists are filled. Nothing in the refresh path uses them.
       StaplePropDlg = new MimeTypePropertiesForm();
       StaplePropDlg.Visible = false;  
       NewMimeDlg = new MimeTypeDialog();
       
       // The starting location doesn't apply a min size, so apply it here as well.
       ResizeMimeDialog();
       
       
		}
  
		/// <summary>
		/// Applies the custom association of an extention to the user's classes root.
		/// </summary>
		/// <param name="extention">Extention whose custom association is applied.</param>
		/// <returns>True if the association was applied, false if information wasn't found or copying failed.</returns>
		public bool ApplyAssociation(string extention) 
		{
			
			// The ProgId comes from the custom list's extension map, so an extension that is not
			// in that list returns false without touching the registry.
			string var = CustomMimeTypes.GetProgId(extention);
			if (var != null)
			{
				/*
				 *  Copy 2 registry entries into HKEY_CURRENT_USER\SOFTWARE\Classes, backing up the current ones:
				 *    1. Entry in HKEY_CURRENT_USER\SOFTWARE\Mirilix Software\Brewery\V...\CLASSES_ROOT with the extension's name
				 *    2. Entry in HKEY_CURRENT_USER\SOFTWARE\Mirilix Software\Brewery\V...\CLASSES_ROOT with the MIME's name
				 */
				string customExtensionEntry = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\CLASSES_ROOT\\" + extention;
				// For example, ".abc" mapped to "abcfile" gives Software\Classes\.abc and
				// Software\Classes\abcfile, each with a backup path and a custom source path under
				// the application's key.
				string classesExtensionEntry = "software\\classes\\" + extention;
        string backupExtensionEntry = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\tempCLASSES_ROOT\\" + extention;
        string customVariableEntry = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\CLASSES_ROOT\\" + var;
				string classesVariableEntry = "software\\classes\\" + var;
        string backupVariableEntry = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\tempCLASSES_ROOT\\" + var;

        // Back up the current entries; bail if that fails.
        if(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(classesExtensionEntry) != null &&
          !FileTypeItem.CopyKey(classesExtensionEntry, backupExtensionEntry))
        {
          // A backup is taken only when a live key exists. A failed copy of the extension key
          // stops the method before anything is deleted.
          return false;
        }
        // If the second backup fails, the first backup is removed so that no partial backup is
        // left behind.
        if(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(classesVariableEntry) != null &&
          !FileTypeItem.CopyKey(classesVariableEntry, backupVariableEntry))
        {
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(backupExtensionEntry);
          return false;
        }
        
        // DeleteSubKeyTree throws when the key is missing, so these deletes are guarded because
        // either live key may not exist.
        try 
        {
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(classesExtensionEntry);
        }
        catch(Exception) {}
        
        try
        {
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(classesVariableEntry);
        }
        catch(Exception) {}

        // Copy the custom entries, restoring the backups if we fail.

        if(!FileTypeItem.CopyKey(customVariableEntry, classesVariableEntry))
        {
          // Okay Copy back everything since we failed.
          FileTypeItem.CopyKey(backupVariableEntry, classesVariableEntry);
          FileTypeItem.CopyKey(backupExtensionEntry, classesExtensionEntry);
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(backupVariableEntry);
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(backupExtensionEntry);
          return false;
        }

        // The ProgId key is copied before the extension key. If the extension copy fails, the
        // ProgId key just written is deleted before both backups are copied back and then removed.
        if(!FileTypeItem.CopyKey(customExtensionEntry, classesExtensionEntry))
        {
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(classesVariableEntry);
          FileTypeItem.CopyKey(backupVariableEntry, classesVariableEntry);
          FileTypeItem.CopyKey(backupExtensionEntry, classesExtensionEntry);
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(backupVariableEntry);
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(backupExtensionEntry);
          return false;
        }

        

        return true;
			}
      else 
      {
        return false;
      }
		}

		/// <summary>
		/// Restores the entries that were replaced by an applied custom association.
		/// </summary>
		/// <param name="extention">Extention whose association is restored.</param>
		public void DeleteAssociation(string extention) 
		{
			// The backups written by ApplyAssociation are the source here, so this only restores
			// correctly after a successful apply for the same extension and ProgId.
			string var = CustomMimeTypes.GetProgId(extention);
			if (var != null) 
			{
				/*
				 * Restore the 2 registry entries in HKEY_CURRENT_USER\SOFTWARE\Classes to their backed up values (if they exist).
				 * (we do not need to save the current values because they are in the preferences anyway)
				 *    1. Entry with the extension's name
				 *    2. Entry with the MIME's name
				 */
        string classesExtensionEntry = "software\\classes\\" + extention;
    string tempExtensionEntry = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\tempCLASSES_ROOT\\" + extention;
				string classesVariableEntry = "software\\classes\\" + var;
    string tempVariableEntry = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\tempCLASSES_ROOT\\" + var;

        // Delete the current values
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(classesVariableEntry);
        // The live keys are removed first, so a type that had no backup ends up with no per-user
        // entry at all.
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(classesExtensionEntry);

        // Copy the temp values back into the classes root
        
        FileTypeItem.CopyKey(tempVariableEntry, classesVariableEntry);
				// The temporary keys are deleted only if they exist, because a type that had no
				// live entry at apply time never got a backup.
				FileTypeItem.CopyKey(tempExtensionEntry, classesExtensionEntry);

        // Remove the temp values
        if(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(tempVariableEntry) != null) 
        {
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(tempVariableEntry);
        }
        if(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(tempExtensionEntry)  != null) 
        {
          Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(tempExtensionEntry);
        }
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MimeConfigurationDialog));
      this.macMimeContextMenu = new System.Windows.Forms.ContextMenu();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.WinMimeContextMenu = new System.Windows.Forms.ContextMenu();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.LabelWindowAss = new System.Windows.Forms.Label();
      this.LabelStaplerAss = new System.Windows.Forms.Label();
      this.LeftButton = new System.Windows.Forms.Button();
      this.RightButton = new System.Windows.Forms.Button();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.CustomMimeTypes = new MimeTypeListView();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
      this.WindowsMimeTypes = new MimeTypeListView();
      this.NewButton = new System.Windows.Forms.Button();
      this.GetHelpButton = new System.Windows.Forms.Button();
      this.OkButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // macMimeContextMenu
      // 
      this.macMimeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem7,
            this.menuItem8,
            this.menuItem1});
      // 
      // menuItem7
      // 
      this.menuItem7.Index = 0;
      this.menuItem7.Text = "&Refresh List";
      this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
      // 
      // menuItem8
      // 
      this.menuItem8.Index = 1;
      this.menuItem8.Text = "&Properties";
      this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 2;
      this.menuItem1.Text = "&Delete";
      this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
      // 
      // WinMimeContextMenu
      // 
      this.WinMimeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem5,
            this.menuItem6});
      // 
      // menuItem5
      // 
      this.menuItem5.Index = 0;
      this.menuItem5.Text = "&Refresh List";
      this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
      // 
      // menuItem6
      // 
      this.menuItem6.Index = 1;
      this.menuItem6.Text = "&Properties";
      this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
      // 
      // LabelWindowAss
      // 
      this.LabelWindowAss.Location = new System.Drawing.Point(8, 8);
      this.LabelWindowAss.Name = "LabelWindowAss";
      this.LabelWindowAss.Size = new System.Drawing.Size(232, 24);
      this.LabelWindowAss.TabIndex = 0;
      this.LabelWindowAss.Text = "Windows Print Associations";
      // 
      // LabelStaplerAss
      // 
      this.LabelStaplerAss.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.LabelStaplerAss.Location = new System.Drawing.Point(536, 8);
      this.LabelStaplerAss.Name = "LabelStaplerAss";
      this.LabelStaplerAss.Size = new System.Drawing.Size(192, 23);
      this.LabelStaplerAss.TabIndex = 2;
      this.LabelStaplerAss.Text = "Stapler Custom Print Associations";
      // 
      // LeftButton
      // 
      this.LeftButton.Location = new System.Drawing.Point(320, 128);
      this.LeftButton.Name = "LeftButton";
      this.LeftButton.Size = new System.Drawing.Size(72, 24);
      this.LeftButton.TabIndex = 5;
      this.LeftButton.Text = "Remove";
      this.LeftButton.Click += new System.EventHandler(this.LeftButton_Click);
      // 
      // RightButton
      // 
      this.RightButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.RightButton.ImageIndex = 0;
      this.RightButton.ImageList = this.imageList1;
      this.RightButton.Location = new System.Drawing.Point(320, 96);
      this.RightButton.Name = "RightButton";
      this.RightButton.Size = new System.Drawing.Size(72, 24);
      this.RightButton.TabIndex = 4;
      this.RightButton.Text = "Add";
      this.RightButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.RightButton.Click += new System.EventHandler(this.RightButton_Click);
      // 
      // imageList1
      // 
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Yellow;
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Type";
      this.columnHeader1.Width = 66;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Application";
      this.columnHeader2.Width = 82;
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Extentions";
      this.columnHeader3.Width = 150;
      // 
      // CustomMimeTypes
      // 
      this.CustomMimeTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.CustomMimeTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
      this.CustomMimeTypes.ContextMenu = this.macMimeContextMenu;
      this.CustomMimeTypes.Editable = false;
      this.CustomMimeTypes.Parent = null;
      this.CustomMimeTypes.FullRowSelect = true;
      this.CustomMimeTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.CustomMimeTypes.Location = new System.Drawing.Point(400, 40);
      this.CustomMimeTypes.Name = "CustomMimeTypes";
      this.CustomMimeTypes.Size = new System.Drawing.Size(296, 264);
      this.CustomMimeTypes.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.CustomMimeTypes.TabIndex = 6;
      this.CustomMimeTypes.View = System.Windows.Forms.View.Details;
      this.CustomMimeTypes.DoubleClick += new System.EventHandler(this.CustomMimeTypes_DoubleClick);
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "Type";
      this.columnHeader5.Width = 63;
      // 
      // columnHeader6
      // 
      this.columnHeader6.Text = "Application";
      this.columnHeader6.Width = 98;
      // 
      // columnHeader7
      // 
      this.columnHeader7.Text = "Extentions";
      this.columnHeader7.Width = 138;
      // 
      // WindowsMimeTypes
      // 
      this.WindowsMimeTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
      this.WindowsMimeTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7});
      this.WindowsMimeTypes.ContextMenu = this.WinMimeContextMenu;
      this.WindowsMimeTypes.Editable = false;
      this.WindowsMimeTypes.Parent = null;
      this.WindowsMimeTypes.FullRowSelect = true;
      this.WindowsMimeTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.WindowsMimeTypes.Location = new System.Drawing.Point(8, 40);
      this.WindowsMimeTypes.Name = "WindowsMimeTypes";
      this.WindowsMimeTypes.Size = new System.Drawing.Size(304, 264);
      this.WindowsMimeTypes.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.WindowsMimeTypes.TabIndex = 3;
      this.WindowsMimeTypes.View = System.Windows.Forms.View.Details;
      this.WindowsMimeTypes.DoubleClick += new System.EventHandler(this.WindowsMimeTypes_DoubleClick);
      // 
      // NewButton
      // 
      this.NewButton.Location = new System.Drawing.Point(320, 64);
      this.NewButton.Name = "NewButton";
      this.NewButton.Size = new System.Drawing.Size(72, 24);
      this.NewButton.TabIndex = 1;
      this.NewButton.Text = "New";
      this.NewButton.Click += new System.EventHandler(this.NewButton_Click);
      // 
      // GetHelpButton
      // 
      this.GetHelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.GetHelpButton.Location = new System.Drawing.Point(616, 320);
      this.GetHelpButton.Name = "GetHelpButton";
      this.GetHelpButton.TabIndex = 7;
      this.GetHelpButton.Text = "&Help";
      this.GetHelpButton.Click += new System.EventHandler(this.GetHelpButton_Click);
      // 
      // OkButton
      // 
      this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.OkButton.Location = new System.Drawing.Point(536, 320);
      this.OkButton.Name = "OkButton";
      this.OkButton.TabIndex = 9;
      this.OkButton.Text = "&OK";
      this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
      // 
      // MimeConfigurationDialog
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(704, 356);
      this.Controls.Add(this.OkButton);
      this.Controls.Add(this.GetHelpButton);
      this.Controls.Add(this.NewButton);
      this.Controls.Add(this.RightButton);
      this.Controls.Add(this.LeftButton);
      this.Controls.Add(this.LabelStaplerAss);
      this.Controls.Add(this.LabelWindowAss);
      this.Controls.Add(this.WindowsMimeTypes);
      this.Controls.Add(this.CustomMimeTypes);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(600, 256);
      this.Name = "MimeConfigurationDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Mirilix Stapler - Print Customization";
      this.Resize += new System.EventHandler(this.MimeConfigurationDialog_Resize);
      this.Load += new System.EventHandler(this.MimeConfigurationDialog_Load);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MimeConfigurationDialog_HelpRequested);
      this.ResumeLayout(false);

    }
		#endregion

    /// <summary>
    /// Reloads the custom list before the Windows list, so that the Windows list's parent cleanup
    /// sees the fresh custom mappings.
    /// </summary>
    private void refreshAllMime()
    {
      refreshMacMime();
      refreshWinMime();
    }

    /// <summary>
		/// Retrieves all the current variables and extentions from the registry. Removes
		/// current entries, if any.
		/// </summary>
		/// <param name="rootRegKey">The classes root registry key.</param>
    private void refreshMime(RegistryKey rootRegKey, bool editable, ListView currList, MimeTypeListView varListView)
    {
      // Any failure is logged and swallowed, which can leave the list cleared or only partly
      // filled.
      try
      {
        currList.Items.Clear();
        varListView.Load(rootRegKey, editable);

        FileTypeItem var = null;
        // The entries themselves are the list rows, so the same objects live in the name table and
        // in Items.
        foreach(string varKey in varListView.GetEntryNames())
        {
          var = varListView.GetEntry(varKey);
          currList.Items.Add(var);
        }

        // Fix add/remove.
        currList.Sort();
      }
      catch(Exception exception)
      {
        AppHost.Logger.Err("MimeConfigurationDialog.refreshMimeHelper", "", exception);
      }
    }

    /// <summary>
    /// A null root key makes Load reuse the key stored on the first load.
    /// </summary>
    private void refreshWinMime()
    {
      refreshMime(null, false, WindowsMimeTypes, WindowsMimeTypes);
      // Setting Parent again reruns the cleanup against the current custom list. Load has already
      // done the same cleanup on its tables.
      WindowsMimeTypes.Parent = CustomMimeTypes;
    }

    private void refreshMacMime()
    {
      refreshMime(null, false, CustomMimeTypes, CustomMimeTypes);
    }

    private void MimeConfigurationDialog_Resize(object sender, System.EventArgs e)
    {
      ResizeMimeDialog();
    }

    /// <summary>
    /// Runs both from the constructor and on Load and Resize, because the designer's start position
    /// does not enforce the computed minimum size.
    /// </summary>
    private void ResizeMimeDialog()
    {
      // Redetermine the sizes
      CustomMimeTypes.Size = WindowsMimeTypes.Size = new Size((this.Width - LeftButton.Width)/2 - 16, CustomMimeTypes.Height);
      // For example, with a form width of 720 and a button width of 72, each list is (720 - 72) /
      // 2 - 16 = 308 wide, and the custom list starts at 720 - 308 - 16 = 396.
      CustomMimeTypes.Location = new Point(this.Width - CustomMimeTypes.Width - 16, CustomMimeTypes.Location.Y);
      // With the Windows list at X 8 and a width of 308, the buttons move to 8 + 308 + 4 = 320, in
      // the gap between the lists.
      int Xvalue = WindowsMimeTypes.Location.X + WindowsMimeTypes.Width + 4;
      LeftButton.Location = new Point(Xvalue, LeftButton.Location.Y);
      RightButton.Location = new Point(Xvalue, RightButton.Location.Y);
      NewButton.Location = new Point(Xvalue, NewButton.Location.Y);

      // Reset the minimum sizes
      int minWidth = LabelWindowAss.Width + LabelStaplerAss.Width + 24;
      // The minimum width is 232 + 192 + 24 = 448, taken from the two labels. The minimum height
      // is the Remove button's bottom edge (128 + 24 = 152) plus 56 plus the OK button's height.
      // This replaces the designer's 600 by 256 minimum.
      int minHeight = LeftButton.Location.Y + LeftButton.Height + 56 + OkButton.Height;
      MinimumSize = new Size(minWidth, minHeight);
    }

    private void MimeConfigurationDialog_Load(object sender, System.EventArgs e)
    {
      ResizeMimeDialog();
    }

    /// <summary>
    /// This moves the selected Windows entries into the custom list. Because the custom list is
    /// editable, each AddEntry there also saves the entry to the per-user registry copy. An entry
    /// whose type name the custom list already has is dropped from the Windows list but not added.
    /// </summary>
    private void CreateButtonPressed()
    {
      System.Windows.Forms.ListView.SelectedListViewItemCollection selectedItems = WindowsMimeTypes.SelectedItems;

      // Move them from the windows list to the custom list
      foreach(FileTypeItem m in selectedItems)
      {
        WindowsMimeTypes.RemoveEntry(m);
        CustomMimeTypes.AddEntry(m);
      }
    }

    private void RightButton_Click(object sender, System.EventArgs e)
    {
      CreateButtonPressed();
    }

    private void menuItem5_Click(object sender, System.EventArgs e)
    {
      refreshWinMime();
    }

    /// <summary>
    /// This is the Windows list's Properties menu, which shows a read-only view. With no selection,
    /// indexing [0] throws, and the error is logged without opening the form.
    /// </summary>
    private void menuItem6_Click(object sender, System.EventArgs e)
    {
      StaplePropDlg.Editable = false;
      try
      {
        StaplePropDlg.FileType  = (FileTypeItem)WindowsMimeTypes.SelectedItems[0];
      }
      catch (Exception ex)
      {
        AppHost.Logger.Err("MimeConfigurationDialog.menuItem2_Click", null, ex);
        return;
      }
      StaplePropDlg.ShowDialog(this);
    }

    private void menuItem7_Click(object sender, System.EventArgs e)
    {
      refreshAllMime();
    }

    /// <summary>
    /// After the form closes, the custom list is reloaded from the registry, so edits saved by the
    /// form show up in the list.
    /// </summary>
    private void menuItem8_Click(object sender, System.EventArgs e)
    {
      StaplePropertiesDialog();
      refreshMacMime();
    }

    private void StaplePropertiesDialog()
    {
      StaplePropDlg.Editable = true;
      // With nothing selected, nothing happens.
      if(CustomMimeTypes.SelectedIndices.Count > 0)
      {
        StaplePropDlg.FileType  = (FileTypeItem)CustomMimeTypes.SelectedItems[0];
        // FileType has already been set by this point. Entries whose command type is not "command"
        // get a message instead of the form. Load keeps only "command" entries, but entries
        // created through New start with a "print" command.
        if(((FileTypeItem)CustomMimeTypes.SelectedItems[0]).Command.Type != "command")
        {
          AppHost.ShowMessage(MicroBrewForm.nativeHandle, "Invalid_Properties");
          return;
        }
        StaplePropDlg.ShowDialog(this);
      }
    }

    private void menuItem1_Click(object sender, System.EventArgs e)
    {
      RemoveButtonPressed();
    }

    /// <summary>
    /// This is shared by the Remove button and the Delete menu item, and it acts only after the
    /// user answers Yes.
    /// </summary>
    private void RemoveButtonPressed()
    {
      if (CustomMimeTypes.SelectedIndices.Count > 0) 
      {
        DialogResult status = AppHost.ShowMessage(Handle, "Delete_Mime_Warning");
        if (status != DialogResult.Yes) 
        {
          return;
        }

        System.Windows.Forms.ListView.SelectedListViewItemCollection selectedItems = CustomMimeTypes.SelectedItems;

        // Remove them from listview & remote registry
        foreach(FileTypeItem m in selectedItems)
        {
          // Removing from the editable custom list also deletes the entry from the per-user
          // registry copy.
          CustomMimeTypes.RemoveEntry(m);
        }
        // The Windows list is reloaded so that the removed types, which are no longer claimed by
        // the custom list, appear there again.
        refreshWinMime();		
      }
    }

    private void LeftButton_Click(object sender, System.EventArgs e)
    {
      RemoveButtonPressed();
    }

    /// <summary>
    /// A new entry gets one "print" command with an empty program name. It is saved by AddEntry
    /// before the properties form opens for editing.
    /// </summary>
    private void NewButton_Click(object sender, System.EventArgs e)
    {
      NewMimeDlg.MimeTypeName = "";
      if(NewMimeDlg.ShowDialog(this) != DialogResult.OK) 
      {
        return;
      }
      try
      {
        string mimeTypeName = NewMimeDlg.MimeTypeName;
        FileTypeItem mv = new FileTypeItem();
        mv.TypeName = mimeTypeName;
        mv.AddCommand("print");
        mv.Command.setFullPrimaryProgramName("");

        CustomMimeTypes.AddEntry(mv);
        StaplePropDlg.Editable = true;
        StaplePropDlg.FileType  = mv;
        StaplePropDlg.ShowDialog(this);
      }
      catch(Exception exception)
      {
        AppHost.Logger.Err("MimeConfigurationDialog.NewButton_Click", null, exception);
      }
    }

    /// <summary>
    /// F1 and the Help button open the same help topic.
    /// </summary>
    private void MimeConfigurationDialog_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
    {
      AppHost.ShowHelp(this, 28);
    }

    private void GetHelpButton_Click(object sender, System.EventArgs e)
    {
      AppHost.ShowHelp(this, 28);
    }

    /// <summary>
    /// This is the editable counterpart of the Windows double-click. A double-click with no
    /// selection is logged and ignored.
    /// </summary>
    private void CustomMimeTypes_DoubleClick(object sender, EventArgs e)
    {
      StaplePropDlg.Editable = true;
      try
      {
        StaplePropDlg.FileType  = (FileTypeItem)CustomMimeTypes.SelectedItems[0];
      }
      catch (Exception ex)
      {
        AppHost.Logger.Err("MimeConfigurationDialog.CustomMimeTypes_DoubleClick", null, ex);
        return;
      }
      StaplePropDlg.ShowDialog(this);
    }

    /// <summary>
    /// The Windows list is shown read-only because its entries mirror the classes root and are
    /// never written back from here.
    /// </summary>
    private void WindowsMimeTypes_DoubleClick(object sender, EventArgs e)
    {
      StaplePropDlg.Editable = false;
      try
      {
        StaplePropDlg.FileType  = (FileTypeItem)WindowsMimeTypes.SelectedItems[0];
      }
      catch (Exception ex)
      {
        AppHost.Logger.Err("MimeConfigurationDialog.menuItem2_Click", null, ex);
        return;
      }
      StaplePropDlg.ShowDialog(this);
    }

    private void OkButton_Click(object sender, System.EventArgs e)
    {
      // Done.
      Close();
    }
	}

	/// <summary>
	/// A list view that keeps two lookup tables next to its rows: type name to entry, and extension
	/// to type name. An optional second list acts as a parent whose extensions this list gives up.
	/// </summary>
	internal class MimeTypeListView : System.Windows.Forms.ListView
	{
        /// <summary>
        /// The keys are type names (ProgIds) and the values are the entry objects. There is at most
        /// one entry per name, and it is shared by all extensions that point to it.
        /// </summary>
        private System.Collections.Hashtable variables;
        /// <summary>
        /// The keys are extension names including the leading dot, and the values are the names
        /// used as keys in variables. Each extension maps to only one name.
        /// </summary>
        internal System.Collections.Hashtable ProgIdByExtension;
        private MimeTypeListView _parentLV;
        /// <summary>
        /// This is set by the first Load call with a non-null key and never replaced. Later reloads
        /// may pass null.
        /// </summary>
        private RegistryKey _rootNodeKey;
    private bool _editable;

		public MimeTypeListView()
		{
			// Maps extentions to the names of their entries.
			ProgIdByExtension = new Hashtable();
			
			// Maps names to entries.
			variables = new Hashtable();
			_rootNodeKey = null;
      _parentLV = null;
      _editable = false;
		}
		
		/// <summary>
		/// Gets the entry with the given name.
		/// </summary>
		/// <param name="name">Name of the entry.</param>
		/// <returns>The entry with the given name.</returns>
		public  FileTypeItem GetEntry(string name) 
		{
			// Returns null for an unknown name, since Hashtable indexing does not throw on a
			// missing key.
			return (FileTypeItem)variables[name];
		}

		/// <summary>
		/// Gets the variable associated with the given file extention, or null if
		/// the information is not available.
		/// </summary>
		/// <param name="extention">The file extention to search for.</param>
		/// <returns>The variable associated with the given file extention, or
		/// null if it could not be found.</returns>
		public string GetProgId(string extention) 
		{
			return (string)ProgIdByExtension[extention];
		}

		/// <summary>
		/// Gets the names of the entries in this list.
		/// </summary>
		/// <returns>The key set of mime types currently represented in this list.</returns>
		public System.Collections.ICollection GetEntryNames() 
		{
			// These are live key views of the tables. Load replaces the tables, so a view taken
			// earlier goes stale.
			return variables.Keys;
		}

		/// <summary>
		/// Gets the extentions mapped in this list.
		/// </summary>
		/// <returns>The extentions currently represented in this list.</returns>
		public System.Collections.ICollection GetExtensions() 
		{
			return ProgIdByExtension.Keys;
		}
    #region Properties
    /// <summary>
    /// Hooks the list views so we can clean up mime types appropriately between multiple
    /// list views.
    /// </summary>
    public new MimeTypeListView Parent 
    {
      // This hides Control.Parent, so setting it never re-parents the control on the form.
      get { return _parentLV; }
      set 
      {
        // Assigning a list runs the cleanup immediately, and Load repeats the same cleanup after
        // every reload.
        _parentLV = value;
        if(_parentLV != null)
          doParentCleanup(value);
      }
    }

    /// <summary>
    /// For each extension that the parent maps, this list drops that extension, and drops the entry
    /// too once it has none left. For example, if the parent holds ".b" and this list maps ".a" and
    /// ".b" to "t", then "t" keeps ".a" and stays.
    /// </summary>
    private void doParentCleanup(MimeTypeListView parent) 
    {
      string cleanupVar;
      FileTypeItem cleanupVarRef;

      // Cleanup dead entries to save memory at the sacrafice of cycles
      foreach(string ext in parent.GetExtensions())
      {
        // The removal loop runs over the parent's keys, not this list's, so this list's tables can
        // be changed without disturbing the enumeration.
        if(ProgIdByExtension[ext] != null)
        {
          // Cleanup!
          cleanupVar = (string)ProgIdByExtension[ext];
          cleanupVarRef = (FileTypeItem)variables[cleanupVar];
          cleanupVarRef.RemoveExtension(ext);
          if(cleanupVarRef.Extensions.Count == 0)
          {
            // Removing dangling pointer!
            variables.Remove(cleanupVar);
          }
          ProgIdByExtension.Remove(ext);
        }
      }
    }

    /// <summary>
    /// Load reloads all variable references.
    /// </summary>
    /// <param name="rootNodeKey">This is the base names of mime variables to look for.</param>
    /// <param name="editable">This defines whether or not to apply deletion/edit changes.</param>
    public void Load(RegistryKey rootNodeKey, bool editable) 
    {   
      // Only the first call fixes the root key and the editable flag. Later calls, such as the
      // refreshes that pass null, reuse them.
      if(_rootNodeKey == null)
      {
        _rootNodeKey = rootNodeKey;
        _editable = editable;
      }
      // New tables are created instead of being cleared, which invalidates any key collections
      // handed out before.
      variables = new Hashtable();
      ProgIdByExtension = new Hashtable();
        
      string var;
      RegistryKey vKey;

      // In the first pass, only subkeys whose names start with '.' are read. Each default value is
      // recorded as that extension's ProgId.
      foreach(string name in _rootNodeKey.GetSubKeyNames())
      {
        var = null;
        if(name == "*")
        {
          continue;
        }
        else if(name[0] != '.')
        {
          continue;
        }
        else
        {
          vKey = _rootNodeKey.OpenSubKey(name);
          if(vKey == null)
          {
            var = null;
          }
          else 
          {
            // The default value of an extension key names its ProgId. Extensions without one are
            // skipped.
            var = (string)vKey.GetValue("");
          }
          vKey.Close();

          if(var != null) 
          {
            // Found variable, so store the mapping for cleanup.
            if(ProgIdByExtension[name] == null) 
            {
              ProgIdByExtension.Add(name, var);
            }
          } // else no variable to cleanup, so cleanup is unnecessary
        }
      }

      // Cleanup variable mappings of pointers which have been deleted.
      ArrayList varMapKeys = new ArrayList(ProgIdByExtension.Keys);
      // The second pass builds one entry per ProgId and attaches every extension that points to
      // it. For example, ".htm" and ".html" both mapping to the same name share one entry with two
      // extensions.
      foreach(string mapKey in varMapKeys)
      {
        var = (string)ProgIdByExtension[mapKey];
        // The keys are iterated over a copy, because this loop removes mappings and changing a
        // Hashtable while enumerating its keys throws.
        if(variables[var] == null)
        {
          // The ProgId is looked up under the same root, so an extension whose ProgId key is
          // missing loses its mapping.
          vKey = _rootNodeKey.OpenSubKey(var);
          if(vKey == null)
          {
            ProgIdByExtension.Remove(mapKey);
            continue;
          }

          FileTypeItem mv = FileTypeItem.FromRegistryKey(vKey, var, this);
          // Only entries whose command type is "command" are kept. Other entries, or entries that
          // fail to build, also lose their extension mapping.
          if(mv == null || mv.Command == null || mv.Command.Type != "command") 
          {
            ProgIdByExtension.Remove(mapKey);
            continue;
          }

          variables.Add(var, mv);
        }
        ((FileTypeItem)variables[var]).AddExtension(mapKey);
      }

      // the reloaded tables drop again what the parent list holds
      if(_parentLV != null)
        doParentCleanup(_parentLV);
    }

		/// <summary>
		/// Adds an entry to the list, saving it in the registry when editable.
		/// </summary>
		/// <param name="mv">The entry to add.</param>
		public void AddEntry(FileTypeItem mv) 
		{       
      // A duplicate type name is ignored. Its extensions are not merged in and nothing is saved.
      if(variables[mv.TypeName] != null) 
      {
        return;
      }

      // The entry's MimeType points back to the list that holds it. RemoveEntry clears it again.
      mv.MimeType = this;
      if(Editable)
      {
        mv.Save();
      }

			// Add the entry
			Items.Add(mv);
			Sort();
			
			variables.Add(mv.TypeName, mv);

			foreach (string newMapEntry in mv.Extensions) 
			{
				// Hashtable.Add throws if another entry in this list already maps the same
				// extension. That happens after the row and name entry have been added.
				ProgIdByExtension.Add(newMapEntry, mv.TypeName);
			}
		}

		/// <summary>
		/// Removes an entry from the list, deleting it from the registry when editable. 
		/// </summary>
		/// <param name="mv">The entry to remove.</param>
		public void RemoveEntry(FileTypeItem mv)
		{
      // The mappings and the row are removed before the registry delete, so the list is already
      // updated when DeleteFromRegistry runs.
      foreach(string rMapEntry in mv.Extensions) 
      {
        ProgIdByExtension.Remove(rMapEntry);
      }
      variables.Remove(mv.TypeName);
      Items.Remove(mv);
      if(Editable)
      {
        mv.DeleteFromRegistry();
      }
      mv.MimeType = null;
		}
    #endregion

    /// <summary>
    /// Checks if changes are written to the registry.
    /// </summary>
    /// <returns>True if read/write, false if readonly.</returns>
    public bool Editable 
    {
      get { return _editable; }
      // Changing this after the first Load affects later AddEntry and RemoveEntry calls, because
      // Load sets the flag only once.
      set {_editable = value; }
    }

    public RegistryKey RootKey 
    {
      get { return _rootNodeKey; }
    }
	}
