/*
 * Shows the Bookmarks settings tab and builds the outline written into the output PDF. In the
 * dialog, FillTreeview rebuilds treeViewStructure from the sheet list picked by the WhatToPlot
 * setting and the naming mode, and hangs each custom bookmark in m_NodeList under the node whose
 * BookmarkName, or the document name, equals its ParentPath. RefreshNodePath writes tree positions
 * back into ParentPath, and OnOk saves the flags and custom bookmarks into the document's
 * "Bookmarks" native data, which LoadSettings parses back. During output, OnSaveAsBegin arms a
 * fresh run, and each enabled OnAddPage records a page number per document-and-sheet key in
 * m_LayoutPageHash and adds a node to the hidden treeViewGrassyKnoll. OnSaveAsNotify then flushes
 * the last document and emits that tree, resolving page numbers from the hash.
 */
using Mirilix.SDK;
using Mirilix.Utilities;
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Mirilix.Tab
{
	/// <summary>
	/// Its state serves two phases: editing custom bookmarks in treeViewStructure, and assembling
	/// output bookmarks across the OnSaveAs and OnAddPage callbacks.
	/// </summary>
	public class BookmarksTab : ATabin
	{

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set by OnBatchBegin and cleared by OnBatchEnd; while set, OnAddPage keeps the sheet name
		/// it is given instead of looking it up in the Views list.
		/// </summary>
		private bool m_IsBatch;
		/// <summary>
		/// Bookmark being added or edited; PopupCustomBookmarkDialog replaces it with the dialog's
		/// result.
		/// </summary>
		private BookmarkNode m_Bookmark;
		/// <summary>
		/// Flat list of custom bookmarks whose ParentPath names the node they hang under: the
		/// document name or a document-plus-sheet BookmarkName. FillTreeview puts these same
		/// objects into treeViewStructure, so moving them there changes the list's entries.
		/// </summary>
		private ArrayList m_NodeList;
		/// <summary>
		/// Maps document name + sheet name to the output page where that sheet starts; filled by
		/// OnAddPage and read by AddBookmarkTree. Example: document "A", sheet "S2" printed as the
		/// third page gives key "AS2" mapped to 3.
		/// </summary>
		internal Hashtable m_LayoutPageHash;
		/// <summary>
		/// Help tips keyed by resource name, filled by LoadResourceStrings and shown by the
		/// MouseMove handlers.
		/// </summary>
		private Hashtable m_Strings;

		/// <summary>
		/// Per-document root used in drawing-name mode during output; sheet nodes collect under it
		/// until the active document changes or OnSaveAsNotify runs, then it moves into
		/// treeViewGrassyKnoll.
		/// </summary>
		private BookmarkNode m_RootBookmarkNode = null;
		/// <summary>
		/// Next output page number; starts at 1 and is reset to 1 when a new file begins.
		/// </summary>
		private int m_PageCount = 1;
		/// <summary>
		/// Name of the document whose pages are being added; a different active document name tells
		/// OnAddPage that this one is complete.
		/// </summary>
		private string m_sSourcePDF = null;
		/// <summary>
		/// Set by OnSaveAsBegin so that the next enabled OnAddPage resets the output state once.
		/// </summary>
		private bool m_NewFile = false;
		/// <summary>
		/// Position of the current page in the Views list; -1 before a document's first page,
		/// because OnAddPage increments before indexing.
		/// </summary>
		private int m_CurrentDocIndex = -1;
		/// <summary>
		/// True while an existing bookmark is being edited, so OnGetRectangle replaces the selected
		/// node instead of adding a child.
		/// </summary>
		private bool m_Edit=false;

		private GroupBox groupBoxPDFBookmarks;
		private GroupBox groupBoxBookmarkStructure;
		private RadioButton radioButtonUseDrawingLayoutName;
		private Label labelTopLevelNode;
		private TreeView treeViewStructure;
		private CheckBox checkBoxGenerateSinglePagePDFBookmarks;
		private CheckBox checkBoxOpenReaderWithBookmarks;
		private CheckBox checkBoxEnableBookmarks;
		private RadioButton radioButtonUseLayoutName;
		private RadioButton radioButtonDrawingName;
		private CheckBox checkBoxIncludePageNumbers;
		private CheckBox checkBoxGeneralAnnotations;
		private CheckBox checkBoxHyperlinks;
		private CheckBox checkBoxBlockAttributes;
		private CheckBox checkBoxCustomFileProperties;
		private Label labelAddBookmarksFor;
		private TextBox textBoxHelp;
		private Button buttonAdd;
		private Button buttonEdit;
		private Button buttonDelete;
		private Label labelCustom;
		/// <summary>
		/// Kept invisible; it only assembles the output bookmark nodes that OnSaveAsNotify writes.
		/// </summary>
		private TreeView treeViewGrassyKnoll;
		private ComboBox comboBoxSelectType;
				
		public BookmarksTab() 
		{
			InitializeComponent();

			Caption = "Bookmarks";
			HelpContextID = 490;

			// Starts outside a batch with an empty bookmark, list, page map and tip table.
			m_IsBatch = false;
			m_Bookmark = new BookmarkNode();
			m_NodeList = new ArrayList();
			m_LayoutPageHash = new Hashtable();
			m_Strings = new Hashtable();
		}

		/// <summary>
		/// Reports the Layout of the bookmark in progress, or null when there is none.
		/// </summary>
		public override string LayoutName
		{
			get
			{
				if(m_Bookmark == null)
					return null;
				return m_Bookmark.Layout;
			}
		}

		public override void Init(APlugin pPlugin, ResourceManager pResourceManager)
		{
			base.Init(pPlugin, pResourceManager);
			// Reads the registry path from m_oPlugin's settings, so it comes after base.Init; a
			// read failure is only logged and leaves m_Bookmark's type, colour and style as they
			// were.
			LoadBookmarkDefaults();
		}

		public override void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.PDFBookmarkTab.LoadResourceSettings()", "Loading...");
			// Literal backslash-n sequences in each tip become CR-LF so the multiline help box
			// breaks lines. Hashtable.Add throws on a key already present, so a second call stops
			// at the first Add and only logs. A missing resource makes Replace throw, which skips
			// the remaining tips.
			try
			{
				m_Strings.Add("BOOKMARK_MAIN_TIP", m_ResourceManager.GetString("BOOKMARK_MAIN_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_DRAWING_TIP", m_ResourceManager.GetString("BOOKMARK_DRAWING_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_LAYOUT_TIP", m_ResourceManager.GetString("BOOKMARK_LAYOUT_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_DRAWINGLAYOUT_TIP", m_ResourceManager.GetString("BOOKMARK_DRAWINGLAYOUT_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_PAGENUMBERS_TIP", m_ResourceManager.GetString("BOOKMARK_PAGENUMBERS_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_TREE_TIP", m_ResourceManager.GetString("BOOKMARK_TREE_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_ADD_TIP", m_ResourceManager.GetString("BOOKMARK_ADD_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_EDIT_TIP", m_ResourceManager.GetString("BOOKMARK_EDIT_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_DELETE_TIP", m_ResourceManager.GetString("BOOKMARK_DELETE_TIP").Replace("\\n","\r\n"));
				m_Strings.Add("BOOKMARK_OPENWITHBOOKMARKS_TIP", m_ResourceManager.GetString("BOOKMARK_OPENWITHBOOKMARKS_TIP").Replace("\\n","\r\n"));
				// The main tip is the default text, and it comes back when the mouse is over the
				// tab background.
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_MAIN_TIP"];
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("Tab.PDFBookmarkTab.LoadResourceStrings()", "Loading Resource Strings Failed", e);
			}
		}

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxPDFBookmarks = new System.Windows.Forms.GroupBox();
			this.treeViewGrassyKnoll = new System.Windows.Forms.TreeView();
			this.groupBoxBookmarkStructure = new System.Windows.Forms.GroupBox();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.labelCustom = new System.Windows.Forms.Label();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.checkBoxIncludePageNumbers = new System.Windows.Forms.CheckBox();
			this.checkBoxGeneralAnnotations = new System.Windows.Forms.CheckBox();
			this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
			this.checkBoxBlockAttributes = new System.Windows.Forms.CheckBox();
			this.checkBoxCustomFileProperties = new System.Windows.Forms.CheckBox();
			this.labelAddBookmarksFor = new System.Windows.Forms.Label();
			this.radioButtonUseDrawingLayoutName = new System.Windows.Forms.RadioButton();
			this.radioButtonUseLayoutName = new System.Windows.Forms.RadioButton();
			this.radioButtonDrawingName = new System.Windows.Forms.RadioButton();
			this.labelTopLevelNode = new System.Windows.Forms.Label();
			this.treeViewStructure = new System.Windows.Forms.TreeView();
			this.checkBoxGenerateSinglePagePDFBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxOpenReaderWithBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxEnableBookmarks = new System.Windows.Forms.CheckBox();
			this.textBoxHelp = new System.Windows.Forms.TextBox();
			this.groupBoxPDFBookmarks.SuspendLayout();
			this.groupBoxBookmarkStructure.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFBookmarks
			// 
			this.groupBoxPDFBookmarks.Controls.Add(this.treeViewGrassyKnoll);
			this.groupBoxPDFBookmarks.Controls.Add(this.groupBoxBookmarkStructure);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxGenerateSinglePagePDFBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxOpenReaderWithBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxEnableBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.textBoxHelp);
			this.groupBoxPDFBookmarks.Location = new System.Drawing.Point(16, 16);
			this.groupBoxPDFBookmarks.Name = "groupBoxPDFBookmarks";
			this.groupBoxPDFBookmarks.Size = new System.Drawing.Size(688, 448);
			this.groupBoxPDFBookmarks.TabIndex = 0;
			this.groupBoxPDFBookmarks.TabStop = false;
			this.groupBoxPDFBookmarks.Text = "PDF Bookmarks";
			// 
			// treeViewGrassyKnoll
			// 
			this.treeViewGrassyKnoll.ImageIndex = -1;
			this.treeViewGrassyKnoll.Location = new System.Drawing.Point(344, 24);
			this.treeViewGrassyKnoll.Name = "treeViewGrassyKnoll";
			this.treeViewGrassyKnoll.SelectedImageIndex = -1;
			this.treeViewGrassyKnoll.Size = new System.Drawing.Size(32, 32);
			this.treeViewGrassyKnoll.TabIndex = 3;
			this.treeViewGrassyKnoll.Visible = false;
			// 
			// groupBoxBookmarkStructure
			// 
			this.groupBoxBookmarkStructure.Controls.Add(this.comboBoxSelectType);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelCustom);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonDelete);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonEdit);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonAdd);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludePageNumbers);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxGeneralAnnotations);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxHyperlinks);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxBlockAttributes);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxCustomFileProperties);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelAddBookmarksFor);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawingLayoutName);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseLayoutName);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonDrawingName);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelTopLevelNode);
			this.groupBoxBookmarkStructure.Controls.Add(this.treeViewStructure);
			this.groupBoxBookmarkStructure.Location = new System.Drawing.Point(24, 56);
			this.groupBoxBookmarkStructure.Name = "groupBoxBookmarkStructure";
			this.groupBoxBookmarkStructure.Size = new System.Drawing.Size(408, 352);
			this.groupBoxBookmarkStructure.TabIndex = 20;
			this.groupBoxBookmarkStructure.TabStop = false;
			this.groupBoxBookmarkStructure.Text = "Bookmark Structure";
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.Items.AddRange(new object[] {
																	"Snapshot View",
																	"Open a File",
																	"Hyperlink",
																	"Jump to Page"});
			this.comboBoxSelectType.Location = new System.Drawing.Point(208, 272);
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			this.comboBoxSelectType.Size = new System.Drawing.Size(176, 25);
			this.comboBoxSelectType.TabIndex = 15;
			
			// 
			// labelCustom
			// 
			this.labelCustom.Location = new System.Drawing.Point(208, 240);
			this.labelCustom.Name = "labelCustom";
			this.labelCustom.Size = new System.Drawing.Size(168, 16);
			this.labelCustom.TabIndex = 14;
			this.labelCustom.Text = "Custom Bookmarks:";
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(332, 312);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(64, 24);
			this.buttonDelete.TabIndex = 12;
			this.buttonDelete.Text = "&Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			this.buttonDelete.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonDelete_MouseMove);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Location = new System.Drawing.Point(268, 312);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(56, 24);
			this.buttonEdit.TabIndex = 11;
			this.buttonEdit.Text = "&Edit...";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			this.buttonEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonEdit_MouseMove);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(204, 312);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(56, 24);
			this.buttonAdd.TabIndex = 10;
			this.buttonAdd.Text = "&Add...";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			this.buttonAdd.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonAdd_MouseMove);
			// 
			// checkBoxIncludePageNumbers
			// 
			this.checkBoxIncludePageNumbers.Location = new System.Drawing.Point(208, 136);
			this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
			this.checkBoxIncludePageNumbers.Size = new System.Drawing.Size(184, 24);
			this.checkBoxIncludePageNumbers.TabIndex = 4;
			this.checkBoxIncludePageNumbers.Text = "Include Page Numbers";
			this.checkBoxIncludePageNumbers.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludePageNumbers_MouseMove);
			this.checkBoxIncludePageNumbers.CheckedChanged += new System.EventHandler(this.checkBoxIncludePageNumbers_MouseMove);
			// 
			// checkBoxGeneralAnnotations
			// 
			this.checkBoxGeneralAnnotations.Location = new System.Drawing.Point(216, 176);
			this.checkBoxGeneralAnnotations.Name = "checkBoxGeneralAnnotations";
			this.checkBoxGeneralAnnotations.Size = new System.Drawing.Size(184, 24);
			this.checkBoxGeneralAnnotations.TabIndex = 9;
			this.checkBoxGeneralAnnotations.Text = "General Annotations";
			this.checkBoxGeneralAnnotations.Visible = false;
			// 
			// checkBoxHyperlinks
			// 
			this.checkBoxHyperlinks.Location = new System.Drawing.Point(216, 176);
			this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
			this.checkBoxHyperlinks.Size = new System.Drawing.Size(184, 24);
			this.checkBoxHyperlinks.TabIndex = 8;
			this.checkBoxHyperlinks.Text = "Hyperlinks";
			this.checkBoxHyperlinks.Visible = false;
			// 
			// checkBoxBlockAttributes
			// 
			this.checkBoxBlockAttributes.Location = new System.Drawing.Point(216, 176);
			this.checkBoxBlockAttributes.Name = "checkBoxBlockAttributes";
			this.checkBoxBlockAttributes.Size = new System.Drawing.Size(184, 24);
			this.checkBoxBlockAttributes.TabIndex = 7;
			this.checkBoxBlockAttributes.Text = "Block Attributes";
			this.checkBoxBlockAttributes.Visible = false;
			// 
			// checkBoxCustomFileProperties
			// 
			this.checkBoxCustomFileProperties.Location = new System.Drawing.Point(216, 176);
			this.checkBoxCustomFileProperties.Name = "checkBoxCustomFileProperties";
			this.checkBoxCustomFileProperties.Size = new System.Drawing.Size(184, 24);
			this.checkBoxCustomFileProperties.TabIndex = 6;
			this.checkBoxCustomFileProperties.Text = "Custom File Properties";
			this.checkBoxCustomFileProperties.Visible = false;
			// 
			// labelAddBookmarksFor
			// 
			this.labelAddBookmarksFor.Location = new System.Drawing.Point(200, 168);
			this.labelAddBookmarksFor.Name = "labelAddBookmarksFor";
			this.labelAddBookmarksFor.Size = new System.Drawing.Size(200, 24);
			this.labelAddBookmarksFor.TabIndex = 5;
			this.labelAddBookmarksFor.Text = "Add Bookmarks For:";
			this.labelAddBookmarksFor.Visible = false;
			// 
			// radioButtonUseDrawingLayoutName
			// 
			this.radioButtonUseDrawingLayoutName.Location = new System.Drawing.Point(216, 104);
			this.radioButtonUseDrawingLayoutName.Name = "radioButtonUseDrawingLayoutName";
			this.radioButtonUseDrawingLayoutName.Size = new System.Drawing.Size(184, 24);
			this.radioButtonUseDrawingLayoutName.TabIndex = 3;
			this.radioButtonUseDrawingLayoutName.Text = "Drawing-Layout Name";
			this.radioButtonUseDrawingLayoutName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDrawingLayoutName_MouseMove);
			this.radioButtonUseDrawingLayoutName.CheckedChanged += new System.EventHandler(this.radioButtonUseDrawingLayoutName_CheckedChanged);
			// 
			// radioButtonUseLayoutName
			// 
			this.radioButtonUseLayoutName.Location = new System.Drawing.Point(216, 80);
			this.radioButtonUseLayoutName.Name = "radioButtonUseLayoutName";
			this.radioButtonUseLayoutName.Size = new System.Drawing.Size(184, 24);
			this.radioButtonUseLayoutName.TabIndex = 2;
			this.radioButtonUseLayoutName.Text = "Layout Name";
			this.radioButtonUseLayoutName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseLayoutName_MouseMove);
			this.radioButtonUseLayoutName.CheckedChanged += new System.EventHandler(this.radioButtonUseLayoutName_CheckedChanged);
			//
			// radioButtonDrawingName
			// 
			this.radioButtonDrawingName.Location = new System.Drawing.Point(216, 56);
			this.radioButtonDrawingName.Name = "radioButtonDrawingName";
			this.radioButtonDrawingName.Size = new System.Drawing.Size(184, 24);
			this.radioButtonDrawingName.TabIndex = 1;
			this.radioButtonDrawingName.Text = "Drawing Name";
			this.radioButtonDrawingName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonDrawingName_MouseMove);
			this.radioButtonDrawingName.CheckedChanged += new System.EventHandler(this.radioButtonDrawingName_CheckedChanged);
			// 
			// labelTopLevelNode
			// 
			this.labelTopLevelNode.Location = new System.Drawing.Point(200, 32);
			this.labelTopLevelNode.Name = "labelTopLevelNode";
			this.labelTopLevelNode.Size = new System.Drawing.Size(200, 24);
			this.labelTopLevelNode.TabIndex = 0;
			this.labelTopLevelNode.Text = "Create Bookmarks by:";
			// 
			// treeViewStructure
			// 
			this.treeViewStructure.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.treeViewStructure.ImageIndex = -1;
			this.treeViewStructure.Location = new System.Drawing.Point(16, 24);
			this.treeViewStructure.Name = "treeViewStructure";
			this.treeViewStructure.SelectedImageIndex = -1;
			this.treeViewStructure.Size = new System.Drawing.Size(176, 312);
			this.treeViewStructure.TabIndex = 13;
			this.treeViewStructure.DoubleClick += new System.EventHandler(this.treeViewStructure_DoubleClick);
			this.treeViewStructure.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStructure_AfterSelect);
			this.treeViewStructure.Leave += new System.EventHandler(this.treeViewStructure_Leave);
			this.treeViewStructure.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewStructure_MouseMove);
			// 
			// checkBoxGenerateSinglePagePDFBookmarks
			// 
			this.checkBoxGenerateSinglePagePDFBookmarks.Location = new System.Drawing.Point(384, 16);
			this.checkBoxGenerateSinglePagePDFBookmarks.Name = "checkBoxGenerateSinglePagePDFBookmarks";
			this.checkBoxGenerateSinglePagePDFBookmarks.Size = new System.Drawing.Size(56, 24);
			this.checkBoxGenerateSinglePagePDFBookmarks.TabIndex = 2;
			this.checkBoxGenerateSinglePagePDFBookmarks.Text = "Generate Bookmarks for single page PDFs";
			this.checkBoxGenerateSinglePagePDFBookmarks.Visible = false;
			// 
			// checkBoxOpenReaderWithBookmarks
			// 
			this.checkBoxOpenReaderWithBookmarks.Location = new System.Drawing.Point(24, 416);
			this.checkBoxOpenReaderWithBookmarks.Name = "checkBoxOpenReaderWithBookmarks";
			this.checkBoxOpenReaderWithBookmarks.Size = new System.Drawing.Size(360, 24);
			this.checkBoxOpenReaderWithBookmarks.TabIndex = 1;
			this.checkBoxOpenReaderWithBookmarks.Text = "Display Bookmarks in Viewer by Default";
			this.checkBoxOpenReaderWithBookmarks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxOpenReaderWithBookmarks_MouseMove);
			// 
			// checkBoxEnableBookmarks
			// 
			this.checkBoxEnableBookmarks.Location = new System.Drawing.Point(24, 24);
			this.checkBoxEnableBookmarks.Name = "checkBoxEnableBookmarks";
			this.checkBoxEnableBookmarks.Size = new System.Drawing.Size(160, 24);
			this.checkBoxEnableBookmarks.TabIndex = 0;
			this.checkBoxEnableBookmarks.Text = "Enable Bookmarks";
			this.checkBoxEnableBookmarks.CheckedChanged += new System.EventHandler(this.checkBoxEnableBookmarks_CheckedChanged);
			// 
			// textBoxHelp
			// 
			this.textBoxHelp.BackColor = System.Drawing.SystemColors.Control;
			this.textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxHelp.Location = new System.Drawing.Point(448, 32);
			this.textBoxHelp.Multiline = true;
			this.textBoxHelp.Name = "textBoxHelp";
			this.textBoxHelp.ReadOnly = true;
			this.textBoxHelp.Size = new System.Drawing.Size(224, 400);
			this.textBoxHelp.TabIndex = 4;
			this.textBoxHelp.TabStop = false;
			this.textBoxHelp.Text = "";
			// 
			// BookmarksTab
			// 
			this.Controls.Add(this.groupBoxPDFBookmarks);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "BookmarksTab";
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BookmarksTabPrinting_MouseMove);
			this.groupBoxPDFBookmarks.ResumeLayout(false);
			this.groupBoxBookmarkStructure.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		public override Bitmap PreviewBitmap
		{
			get 
			{
				// Bitmap shown for this tab, read through the base class's resource loader.
				return base.LoadBitmapFromResource("TabBookmarks.camera.bmp");
			}
		}
		
		public override Point PreviewHotSpot
		{
			get
			{
				return new Point(16, 32);
			}
		}

		/// <summary>
		/// Receives the corners picked for a snapshot bookmark, stores them on m_Bookmark and
		/// reopens the dialog; nothing happens when no bookmark is in progress.
		/// </summary>
		public override void OnGetRectangle(double x1, double y1, double x2, double y2)
		{
			DialogResult dr;
			if(m_Bookmark!=null)
			{
				// In "m" units each coordinate is divided by 72 × 39.370079 ≈ 2834.65, so 2834.65
				// becomes 1.0. AddCustomBookmarks multiplies by the same factor, so stored values
				// round-trip; other units are stored unchanged.
				if(m_oPlugin.DefaultUnit()=="m")
				{
					m_Bookmark.X1 = x1 / (72 * 39.370079);
					m_Bookmark.Y1 = y1 / (72 * 39.370079);
					m_Bookmark.X2 = x2 / (72 * 39.370079);
					m_Bookmark.Y2 = y2 / (72 * 39.370079);
				}
				else
				{
					m_Bookmark.X1 = x1;
					m_Bookmark.Y1 = y1;
					m_Bookmark.X2 = x2;
					m_Bookmark.Y2 = y2;
				}

				// OK commits, Retry asks for another rectangle, and Cancel or Abort discard the
				// bookmark; any other result leaves the tree as it is.
				dr = PopupCustomBookmarkDialog();
				switch (dr)
				{
					case DialogResult.Cancel:
					case DialogResult.Abort:
						break;
					case DialogResult.OK:
						// Editing swaps the selected node in place; adding hangs the bookmark
						// under the current selection, which must be a BookmarkNode.
						if(m_Edit)
						{
							EditBookmark(m_Bookmark);
						}
						else
						{
							BookmarkNode tn;
							tn = (BookmarkNode)treeViewStructure.SelectedNode;
							// The node is not put in m_NodeList here; RefreshNodePath adds it at
							// OnOk or at the next mode change.
							tn.Nodes.Add(m_Bookmark);
							tn.Expand();
						}
						break;
					case DialogResult.Retry:
						base.GetRectangle();
						break;
				}
			}
		}
		
		/// <summary>
		/// Resets the editing controls, reloads flags and custom bookmarks from the active
		/// document's native data, and rebuilds the tree even after an error.
		/// </summary>
		public override void LoadSettings()
		{
			buttonAdd.Enabled = false;
			buttonEdit.Enabled = false;
			buttonDelete.Enabled = false;

			// With nothing selected yet, the type combo shows Jump to Page and stays disabled
			// until AfterSelect enables it.
			comboBoxSelectType.Text = "Jump to Page";
			comboBoxSelectType.Enabled = false;
			m_NodeList.Clear();

			try
			{
				// The enable flag comes from the global conversion settings, not from element 0 of
				// the native data, although OnOk writes it there as well.
				checkBoxEnableBookmarks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("EnableBookmarks");

				string[] bookmarkSettings = m_oPlugin.GetActiveDoc().GetNativeData("Bookmarks");
				// Needs at least 11 elements: element 0 is skipped and elements 1 to 10 are
				// "1"/"0" flags in the order OnOk writes them. Null or shorter data gets the
				// defaults below.
				if (bookmarkSettings != null && bookmarkSettings.Length > 10)
				{
					checkBoxOpenReaderWithBookmarks.Checked = (bookmarkSettings[1] == "1");
					checkBoxGenerateSinglePagePDFBookmarks.Checked = (bookmarkSettings[2] == "1");
					// Setting a radio button raises its CheckedChanged handler when the value
					// changes, which can rebuild the tree mid-load; the finally block rebuilds it
					// again at the end.
					radioButtonDrawingName.Checked = bookmarkSettings[3] == "1";
					radioButtonUseLayoutName.Checked = bookmarkSettings[4] == "1";
					radioButtonUseDrawingLayoutName.Checked = bookmarkSettings[5] == "1";
					checkBoxCustomFileProperties.Checked = bookmarkSettings[6] == "1";
					checkBoxBlockAttributes.Checked = bookmarkSettings[7] == "1";
					checkBoxHyperlinks.Checked = bookmarkSettings[8] == "1";
					checkBoxGeneralAnnotations.Checked = (bookmarkSettings[9] == "1");
					checkBoxIncludePageNumbers.Checked = (bookmarkSettings[10] == "1");
					// Each custom bookmark takes 13 strings from index 11 on: parent path, title,
					// colour, style, type, page, X1, X2, Y1, Y2, layout, file name and URL.
					// Example: 37 elements hold two records, at 11 and 24. A bad number throws,
					// keeping only the records read so far.
					for (int i = 11; i < bookmarkSettings.Length; i += 13)
					{
						BookmarkNode nd = new BookmarkNode();
						nd.ParentPath = bookmarkSettings[i];
						nd.Title = bookmarkSettings[i + 1];
						nd.TextColor = int.Parse(bookmarkSettings[i + 2]);
						nd.Style = int.Parse(bookmarkSettings[i + 3]);
						nd.Type = (BookmarkType)int.Parse(bookmarkSettings[i + 4]);
						nd.Page = int.Parse(bookmarkSettings[i + 5]);
						nd.X1 = double.Parse(bookmarkSettings[i + 6], PushbuttonPub.NFI);
						nd.X2 = double.Parse(bookmarkSettings[i + 7], PushbuttonPub.NFI);
						nd.Y1 = double.Parse(bookmarkSettings[i + 8], PushbuttonPub.NFI);
						nd.Y2 = double.Parse(bookmarkSettings[i + 9], PushbuttonPub.NFI);
						nd.Layout = bookmarkSettings[i + 10];
						nd.FileName = bookmarkSettings[i + 11];
						nd.URL = bookmarkSettings[i + 12];

						m_NodeList.Add(nd);
					}
				}
				else
				{
					// Defaults for a document with no saved bookmark data: the viewer opens with
					// bookmarks shown, and nodes are named by drawing.
					checkBoxOpenReaderWithBookmarks.Checked = true;
					radioButtonDrawingName.Checked = true;
					radioButtonUseLayoutName.Checked = false;
					radioButtonUseDrawingLayoutName.Checked = false;
				}
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarksTab.LoadSettings()", null, e2);
			}
			finally
			{
				// Runs after a parse error too, so the tree matches whatever settings were loaded
				// before the failure.
				EnableTreeview();
			}
		}
		
		/// <summary>
		/// Saves the enable flag globally and writes the flat string array that LoadSettings parses
		/// into the active document's native data.
		/// </summary>
		public override void OnOk(Object sender, EventArgs e)
		{
			ArrayList bookmarkSettings = new ArrayList();
			try{
				m_oPlugin.GlobalConversionSettings.Set("EnableBookmarks",checkBoxEnableBookmarks.Checked);
				m_oPlugin.GlobalConversionSettings.Update();

				// Element 0 is the enable flag, followed by ten flags in the fixed order
				// LoadSettings reads at indexes 1 to 10.
				bookmarkSettings.Add(checkBoxEnableBookmarks.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxOpenReaderWithBookmarks.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxGenerateSinglePagePDFBookmarks.Checked ? "1" : "0");
				bookmarkSettings.Add(radioButtonDrawingName.Checked ? "1" : "0");
				bookmarkSettings.Add(radioButtonUseLayoutName.Checked ? "1" : "0");
				bookmarkSettings.Add(radioButtonUseDrawingLayoutName.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxCustomFileProperties.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxBlockAttributes.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxHyperlinks.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxGeneralAnnotations.Checked ? "1" : "0");
				bookmarkSettings.Add(checkBoxIncludePageNumbers.Checked ? "1" : "0");

				// Must come before serialising: it recomputes each custom node's ParentPath from
				// its place in treeViewStructure and adds bookmarks created since the last save to
				// m_NodeList.
				RefreshNodePath();

				foreach (BookmarkNode gtn in m_NodeList)
				{
					// Only the four custom types are written, 13 strings each, with X1, X2, Y1, Y2
					// in the same order LoadSettings reads them.
					if (gtn.Type == BookmarkType.Hyperlink ||
						gtn.Type == BookmarkType.JumpToPage ||
						gtn.Type == BookmarkType.LinkToFile ||
						gtn.Type == BookmarkType.SnapshotView)
					{
						bookmarkSettings.Add(gtn.ParentPath);
						bookmarkSettings.Add(gtn.Title);
						bookmarkSettings.Add(gtn.TextColor.ToString());
						bookmarkSettings.Add(gtn.Style.ToString());
						bookmarkSettings.Add(((int)gtn.Type).ToString());
						bookmarkSettings.Add(gtn.Page.ToString());
						bookmarkSettings.Add(gtn.X1.ToString(PushbuttonPub.NFI));
						bookmarkSettings.Add(gtn.X2.ToString(PushbuttonPub.NFI));
						bookmarkSettings.Add(gtn.Y1.ToString(PushbuttonPub.NFI));
						bookmarkSettings.Add(gtn.Y2.ToString(PushbuttonPub.NFI));
						bookmarkSettings.Add(gtn.Layout);
						bookmarkSettings.Add(gtn.FileName);
						bookmarkSettings.Add(gtn.URL);
					}
				}

				// Any exception above is logged, and in that case SetNativeData is not reached.
				m_oPlugin.GetActiveDoc().SetNativeData("Bookmarks", (string[])bookmarkSettings.ToArray(typeof(string)));
			}catch(Exception e2){
				PushbuttonPub.log.Err("Tab.BookmarksTab.OnOK()", null, e2);
			}
		}
		
		/// <summary>
		/// Called per output page; adds one sheet node to the hidden output tree and records that
		/// sheet's page number.
		/// </summary>
		public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent)
		{
			string bookmarkName = null;
			string pageLabel = null;
			
			try{
				// With bookmarks disabled, all output state is left alone, including m_NewFile.
				if (!checkBoxEnableBookmarks.Checked)
					return;

				// First page after OnSaveAsBegin: reload settings from the active document, empty
				// the output tree and page map, restart numbering at 1 and, in drawing-name mode,
				// open a root for this document.
				if (m_NewFile)
				{
					LoadSettings();
					m_sSourcePDF = m_oPlugin.GetActiveDoc().Name;
					treeViewGrassyKnoll.Nodes.Clear();
					m_LayoutPageHash.Clear();
					m_PageCount = 1;

					if (radioButtonDrawingName.Checked)
						m_RootBookmarkNode = new BookmarkNode(m_oPlugin.GetActiveDoc().Name, BookmarkType.DrawingRoot, m_PageCount);
					else
						m_RootBookmarkNode = null;

					m_NewFile = false;
				}

				// Pages of the same document advance the Views index: starting from -1, the first
				// page reads Views[0] and the next reads Views[1].
				if (m_oPlugin.GetActiveDoc().Name == m_sSourcePDF)
					++m_CurrentDocIndex;
					
				int batch;
				
				// Outside a batch, WhatToPlot 2 replaces the caller's sheet name with the view
				// name at the current index.
				if (!m_IsBatch)
				{
					batch = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
					if (batch == 2)
					{
						pSheetName = (string)((ArrayList)m_oPlugin.GetActiveDoc().PageSetup.Get("Views"))[m_CurrentDocIndex];
					}
				}
				
				// The key is document name + sheet name with no separator; the first page recorded
				// for a key keeps its number.
				if (!m_LayoutPageHash.ContainsKey(m_oPlugin.GetActiveDoc().Name + pSheetName))
				{
					m_LayoutPageHash.Add(m_oPlugin.GetActiveDoc().Name + pSheetName, m_PageCount);
				}
				
				// On a change of active document, the finished document's custom bookmarks are
				// attached to its root, or to the top level when there is no root, and the root
				// moves into the output tree; a new root and index start for the new document.
				if (m_oPlugin.GetActiveDoc().Name != m_sSourcePDF)
				{
					if (m_RootBookmarkNode != null)
					{
						AddCustomBookmarks(m_RootBookmarkNode.Nodes, m_sSourcePDF);

						treeViewGrassyKnoll.Nodes.Add(m_RootBookmarkNode);
						m_RootBookmarkNode = null;
					}
					else
					{
						AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sSourcePDF);
					}
						
					if (radioButtonDrawingName.Checked)
						m_RootBookmarkNode = new BookmarkNode(m_oPlugin.GetActiveDoc().Name, BookmarkType.DrawingRoot, m_PageCount);
					
					m_sSourcePDF = m_oPlugin.GetActiveDoc().Name;
					m_CurrentDocIndex = -1;
				}

				// Example: page 3 with page numbers on gives ", Page 3", and drawing-layout mode
				// for document "A", sheet "S1" names the node "A-S1, Page 3". Drawing-name and
				// layout-name modes produce the same text and differ only in where the node goes.
				if (checkBoxIncludePageNumbers.Checked)
					pageLabel = ", Page " + m_PageCount.ToString();
				else
					pageLabel = "";

				if (radioButtonDrawingName.Checked)
				{
					bookmarkName = pSheetName + pageLabel;
				}
				else if (radioButtonUseLayoutName.Checked)
				{
					bookmarkName = pSheetName + pageLabel;
				}
				else if (radioButtonUseDrawingLayoutName.Checked)
				{
					bookmarkName = m_oPlugin.GetActiveDoc().Name + "-" + pSheetName + pageLabel;
				}

				BookmarkNode bn = new BookmarkNode(bookmarkName, BookmarkType.Layout, m_PageCount);
				
				// Custom bookmarks for this sheet carry ParentPath document + sheet, the same
				// string FillTreeview stores as a sheet node's BookmarkName.
				AddCustomBookmarks(bn.Nodes, m_sSourcePDF + pSheetName);
				
				// In drawing-name mode the root was created when the file or the current document
				// began.
				if (radioButtonDrawingName.Checked)
				{
					m_RootBookmarkNode.Nodes.Add(bn);
				}
				else
				{
					treeViewGrassyKnoll.Nodes.Add(bn);
				}
				// An exception above is logged and skips this increment, so the next page reuses
				// the number.
				m_PageCount++;
			}catch(Exception e){
				PushbuttonPub.log.Err("Mirilix.Tab.BookmarksTab.OnAddPage", null, e);
			}
		}
		
		/// <summary>
		/// Appends copies of each stored custom bookmark whose ParentPath equals Key. The originals
		/// may already sit in treeViewStructure, and a TreeNode can belong to only one tree, so
		/// they are cloned.
		/// </summary>
		public void AddCustomBookmarks(TreeNodeCollection tnc, string Key)
		{
			foreach(BookmarkNode gtn in m_NodeList)
			{
				if(gtn.ParentPath == Key)
				{
					BookmarkNode newNd = (BookmarkNode)gtn.Clone();
					// Prefixing the document name turns the stored layout into the document+sheet
					// key that AddBookmarkTree looks up in m_LayoutPageHash.
					newNd.Layout = m_oPlugin.GetActiveDoc().Name+newNd.Layout;
					// Snapshot corners are scaled back in "m" units, the inverse of
					// OnGetRectangle, then passed through the document's TranslateCoordinates
					// before output.
					if(newNd.Type == BookmarkType.SnapshotView)
					{
						double x1;
						double y1;
						double x2;
						double y2;

						double mX1 = newNd.X1;
						double mY1 = newNd.Y1;
						double mX2 = newNd.X2;
						double mY2 = newNd.Y2;
						if(m_oPlugin.DefaultUnit()=="m")
						{
							mX1 *= 72*39.370079;
							mY1 *= 72*39.370079;
							mX2 *= 72*39.370079;
							mY2 *= 72*39.370079;
						}
							m_oPlugin.GetActiveDoc().TranslateCoordinates(mX1, mY1, out x1, out y1);
							m_oPlugin.GetActiveDoc().TranslateCoordinates(mX2, mY2, out x2, out y2);
							newNd.X1 = x1;
							newNd.Y1 = y1;
							newNd.X2 = x2;
							newNd.Y2 = y2;
					}
					tnc.Add(newNd);
				}
			}
		}
		
		public override void OnBatchBegin()
		{
			// During a batch, OnAddPage uses sheet names exactly as passed in.
			m_IsBatch = true;
		}
        
		public override void OnBatchEnd()
		{
			m_IsBatch = false;
		}
        
		public override void OnSaveAsBegin(string pFileName)
		{
			// Arms a new output file; the next enabled OnAddPage resets the output tree, page map
			// and numbering.
			m_NewFile = true;
			m_CurrentDocIndex = -1;
		}
        
		public override void OnSaveAsEnd(string pFileName)
		{
			// Clears the current document name at the end of a file.
			m_sSourcePDF = null;
		}

		/// <summary>
		/// Completes and emits the outline: the last document is flushed as OnAddPage does on a
		/// document change, then each top-level output node is written depth-first.
		/// </summary>
		public override void OnSaveAsNotify(PubDoc pPubDoc)
		{
			if (!checkBoxEnableBookmarks.Checked)
				return;

			if (m_RootBookmarkNode != null)
			{
				AddCustomBookmarks(m_RootBookmarkNode.Nodes, m_sSourcePDF);
				treeViewGrassyKnoll.Nodes.Add(m_RootBookmarkNode);
			}
			else
			{
				AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sSourcePDF);
			}

			// PageMode /UseOutlines is the PDF view setting that opens the document with the
			// bookmark panel shown.
			if(checkBoxOpenReaderWithBookmarks.Checked)
				pPubDoc.SetDocView("PageMode", "/UseOutlines");

			foreach (BookmarkNode bn in treeViewGrassyKnoll.Nodes)
			{
				AddBookmarkTree(bn, pPubDoc);
			}
		}

		/// <summary>
		/// Writes a node before its children, so each parent bookmark exists before those beneath
		/// it. Snapshot and jump-to-page nodes take their page from m_LayoutPageHash when their
		/// Layout key was printed; otherwise their stored Page stays.
		/// </summary>
		private void AddBookmarkTree(BookmarkNode bn, PubDoc doc)
		{
			if (bn.Type == BookmarkType.SnapshotView ||
				bn.Type == BookmarkType.JumpToPage)
				if (m_LayoutPageHash.ContainsKey(bn.Layout))
					bn.Page = (int)m_LayoutPageHash[bn.Layout];
					
			bn.AddBookmark(doc);

			if (bn.GetNodeCount(false) > 0)
			{
				foreach (BookmarkNode cbn in bn.Nodes)
				{
					AddBookmarkTree(cbn, doc);
				}
			}
		}

		private void EnableTreeview()
		{
			// The dependent controls follow the Enable Bookmarks checkbox, then the structure tree
			// is rebuilt.
			checkBoxOpenReaderWithBookmarks.Enabled = checkBoxEnableBookmarks.Checked;
			checkBoxGenerateSinglePagePDFBookmarks.Enabled = checkBoxEnableBookmarks.Checked;        
			groupBoxBookmarkStructure.Enabled = checkBoxEnableBookmarks.Checked;

			FillTreeview();
		}

		/// <summary>
		/// Rebuilds treeViewStructure from scratch. Clearing first detaches the m_NodeList objects
		/// so they can be added again, and the lost selection resets Add, Edit and Delete at the
		/// end.
		/// </summary>
		private void FillTreeview()
		{
			treeViewStructure.Nodes.Clear();
			int batch = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			bool bl = (bool)m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");

			string[] tempArr = null;
			
			// Sheet list by WhatToPlot: 0 is the current sheet, 1 is all sheets, 2 is the page
			// setup's Views list. With 1 and IncludeModel off, sheet 0 is left out, so SheetCount
			// 4 gives sheets 1 to 3 in an array of 3.
			switch(batch)
			{
				case 0:	// current drawing
					tempArr = new string[1];
					tempArr[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
					break;
				case 1:
					if (bl)
					{
						tempArr = new string[m_oPlugin.GetActiveDoc().SheetCount];
						for (int i=0; i<m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							tempArr[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					else
					{
						tempArr = new string[m_oPlugin.GetActiveDoc().SheetCount-1];
						for (int i=1; i<m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							tempArr[i-1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					break;
				case 2:
					ArrayList arr = (ArrayList)m_oPlugin.GetActiveDoc().PageSetup.Get("Views");
					
					tempArr = (string[])arr.ToArray(typeof(string));
					break;
			}
							
			// Drawing-name mode builds one DrawingRoot with a child per sheet, plus custom
			// bookmarks whose ParentPath is the document name. The other modes put the same items
			// at the top level, so such bookmarks survive a mode switch.
			if (radioButtonDrawingName.Checked)
			{
				BookmarkNode gtn = new BookmarkNode(m_oPlugin.GetActiveDoc().Name, BookmarkType.DrawingRoot, 0);
				gtn.Expand();
				
				for (int i=0; i<tempArr.Length; i++)
				{
					// The preview page number is the sheet's position in the list, so the second
					// sheet shows ", Page 2"; OnAddPage uses the real output page instead.
					BookmarkNode gtn1 = new BookmarkNode(tempArr[i] + (!checkBoxIncludePageNumbers.Checked ? "" : ", Page " + (i+1).ToString()), BookmarkType.Layout, 0);
					gtn1.BookmarkName = m_oPlugin.GetActiveDoc().Name+tempArr[i];
					
					
					gtn.Nodes.Add(gtn1);
				}

				foreach (BookmarkNode gtn1 in m_NodeList)
				{
					if(gtn1.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						gtn.Nodes.Add(gtn1);
					}
				}
				treeViewStructure.Nodes.Add(gtn);
			}
			else if(radioButtonUseLayoutName.Checked)
			{
				for(int i=0; i<tempArr.Length; i++)
				{
					BookmarkNode gtn1 = new BookmarkNode(tempArr[i] + (!checkBoxIncludePageNumbers.Checked ? "" : ", Page " + (i+1).ToString()), BookmarkType.Layout, 0);
					gtn1.BookmarkName = m_oPlugin.GetActiveDoc().Name+tempArr[i];
					treeViewStructure.Nodes.Add(gtn1);
				}
                
				foreach (BookmarkNode gtn1 in m_NodeList)
				{
					if(gtn1.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						treeViewStructure.Nodes.Add(gtn1);
					}
				}
			}
			else if(radioButtonUseDrawingLayoutName.Checked)
			{
				for(int i=0; i<tempArr.Length; i++)
				{
					// Drawing-layout mode labels nodes "document-sheet" and gives them type
					// DrawingLayout, which AfterSelect treats like Layout.
					BookmarkNode gtn1 = new BookmarkNode(m_oPlugin.GetActiveDoc().Name + "-" + tempArr[i] + (!checkBoxIncludePageNumbers.Checked ? "" : ", Page " + (i+1).ToString()), BookmarkType.DrawingLayout, 0);
					gtn1.BookmarkName = m_oPlugin.GetActiveDoc().Name+tempArr[i];
					treeViewStructure.Nodes.Add(gtn1);
				}

				foreach (BookmarkNode gtn1 in m_NodeList)
				{
					if(gtn1.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						treeViewStructure.Nodes.Add(gtn1);
					}
				}
			}
			// Attaches stored custom bookmarks beneath each node by matching ParentPath to
			// BookmarkName, recursively.
			foreach(BookmarkNode gtn in treeViewStructure.Nodes)
			{
				AddCustomBookmarksInTV(gtn);
			}

			treeViewStructure.ExpandAll();

			// Clearing the nodes leaves nothing selected, so the editing controls return to their
			// idle state.
			if(treeViewStructure.SelectedNode == null)
			{
				comboBoxSelectType.Text = "Jump to Page";
				comboBoxSelectType.Enabled = false;
				buttonAdd.Enabled = false;
				buttonEdit.Enabled = false;
				buttonDelete.Enabled = false;
			}
		}

		/// <summary>
		/// Adds the stored bookmarks whose ParentPath equals this node's BookmarkName, then repeats
		/// for each child, including those just added.
		/// </summary>
		private void AddCustomBookmarksInTV(BookmarkNode gtn)
		{
			foreach(BookmarkNode gtn1 in m_NodeList)
			{
				if(gtn1.ParentPath == gtn.BookmarkName)
				{
					gtn.Nodes.Add(gtn1);
				}
			}
			if(gtn.GetNodeCount(false) > 0)
			{
				foreach(BookmarkNode gtn1 in gtn.Nodes)
				{
					AddCustomBookmarksInTV(gtn1);
				}
			}
		}

		/// <summary>
		/// Records where each custom bookmark now sits in treeViewStructure, the inverse of
		/// FillTreeview's placement.
		/// </summary>
		private void RefreshNodePath()
		{
			foreach(BookmarkNode gtn in treeViewStructure.Nodes)
			{
				RefreshNode(gtn);
			}
		}

		private void RefreshNode(BookmarkNode gtn)
		{
			// A DrawingRoot parent, or no parent, maps to the document name; any other
			// BookmarkNode parent maps to its BookmarkName, so a bookmark under sheet "S1" of "A"
			// gets "AS1".
			if(gtn.Type == BookmarkType.Hyperlink ||
				gtn.Type == BookmarkType.JumpToPage ||
				gtn.Type == BookmarkType.LinkToFile ||
				gtn.Type == BookmarkType.SnapshotView)
			{
				if(gtn.Parent!= null)
				{
					if(gtn.Parent.GetType() == typeof(BookmarkNode))
					{
						if(((BookmarkNode)gtn.Parent).Type == BookmarkType.DrawingRoot)
						{
							gtn.ParentPath = m_oPlugin.GetActiveDoc().Name;
						}
						else
						{
							gtn.ParentPath =((BookmarkNode)gtn.Parent).BookmarkName;
						}
					}
				}
				else
				{
					gtn.ParentPath = m_oPlugin.GetActiveDoc().Name;
				}

				// Bookmarks added through the dialog join the list here; ones already present are
				// not added twice.
				if(!m_NodeList.Contains(gtn))
				{
					m_NodeList.Add(gtn);
				}
			}
			if(gtn.GetNodeCount(false) > 0)
			{
				foreach(BookmarkNode gtn1 in gtn.Nodes)
				{
					RefreshNode(gtn1);
				}
			}
		}

		/// <summary>
		/// Shows the CustomBookmark dialog for m_Bookmark with the same sheet list FillTreeview
		/// builds. Any result except Cancel, including Retry and Abort, adopts the dialog's
		/// bookmark and saves its type, colour and style as defaults.
		/// </summary>
		private DialogResult PopupCustomBookmarkDialog()
		{
			DialogResult dr;
			int batch = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			bool bl = (bool)m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");

			string[] tempArr = null;
			
			switch(batch)
			{
				case 0:	// current drawing
					tempArr = new string[1];
					tempArr[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
					break;
				case 1:
					if (bl)
					{
						tempArr = new string[m_oPlugin.GetActiveDoc().SheetCount];
						for (int i=0; i<m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							tempArr[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					else
					{
						tempArr = new string[m_oPlugin.GetActiveDoc().SheetCount-1];
						for (int i=1; i<m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							tempArr[i-1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					break;
				case 2:
					ArrayList arr = (ArrayList)m_oPlugin.GetActiveDoc().PageSetup.Get("Views");
					
					tempArr = (string[])arr.ToArray(typeof(string));
					break;
			}
			ArrayList aTempSheetSetting = new ArrayList(tempArr);
			CustomBookmark cb = new CustomBookmark(m_Bookmark, m_oPlugin, aTempSheetSetting, m_oPlugin.GetActiveDoc().CurrentSheetName, m_oUnits);
			
			dr = cb.ShowDialog(this);

			if(dr != DialogResult.Cancel)
			{
				m_Bookmark = cb.Bookmark;
				SaveBookmarkDefaults();
			}

			return dr;
		}

		private void LoadBookmarkDefaults()
		{
			try
			{
				// One try covers all three fields, so a bad Type stops colour and style from
				// loading. The colour fallback is black as ARGB, -16777216.
				m_Bookmark.Type = (BookmarkType)int.Parse(RegReadActiveUserString("Type", "7"));
				m_Bookmark.TextColor = int.Parse(RegReadActiveUserString("Color", Color.Black.ToArgb().ToString()));
				m_Bookmark.Style = int.Parse(RegReadActiveUserString("Style", "0"));
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.LoadBookmarkDefaults()", null, e);
			}
		}

		private void SaveBookmarkDefaults()
		{
			try
			{
				// Stores the fields LoadBookmarkDefaults reads, as decimal strings; failures are
				// only logged.
				RegWriteActiveUserString("Type", ((int)m_Bookmark.Type).ToString());
				RegWriteActiveUserString("Color", m_Bookmark.TextColor.ToString());
				RegWriteActiveUserString("Style", m_Bookmark.Style.ToString());
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.SaveBookmarkDefaults()", null, e);
			}
		}

		/// <summary>
		/// Opens the Bookmarks subkey under the current user's key at the BrewRegPath setting,
		/// creating it if needed, and returns the named value or pDefaultValue when the value is
		/// absent. A non-string value makes the cast throw, and that exception reaches the caller.
		/// </summary>
		private string RegReadActiveUserString(string pSubkey, string pDefaultValue)
		{
			string result = "";
	
			RegistryKey softwareKey;
			string regPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			softwareKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regPath + "\\Bookmarks");
			if (softwareKey != null)
			{
				object regKey =  softwareKey.GetValue(pSubkey, pDefaultValue); 
				result = (regKey == null ? pDefaultValue : (string)regKey);
				softwareKey.Close();

				return result;
			}

			return pDefaultValue;
		}

		/// <summary>
		/// Writes pValue as a string into the same subkey that RegReadActiveUserString reads.
		/// </summary>
		private void RegWriteActiveUserString(string pSubkey, string pValue)
		{
			RegistryKey softwareKey;
			string regPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			softwareKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regPath + "\\Bookmarks");

			if (softwareKey != null)
			{
				softwareKey.SetValue(pSubkey, pValue);
				softwareKey.Close();
			}
		}		

		private void checkBoxEnableBookmarks_CheckedChanged(Object sender, EventArgs e)
		{
			EnableTreeview();
		}

		private void radioButtonDrawingName_CheckedChanged(object sender, System.EventArgs e)
		{
			// Acts only for the button losing its check; RefreshNodePath saves placements from the
			// old layout before FillTreeview rebuilds the tree in the new mode.
			if(!radioButtonDrawingName.Checked)
			{
				RefreshNodePath();
				FillTreeview();
			}
		}

		private void radioButtonUseLayoutName_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same pattern as radioButtonDrawingName_CheckedChanged.
			if(!radioButtonUseLayoutName.Checked)
			{
				RefreshNodePath();
				FillTreeview();
			}
		}

		private void radioButtonUseDrawingLayoutName_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same pattern as radioButtonDrawingName_CheckedChanged.
			if(!radioButtonUseDrawingLayoutName.Checked)
			{
				RefreshNodePath();
				FillTreeview();
			}
		}

		/// <summary>
		/// This EventArgs overload is wired to CheckedChanged, while the MouseEventArgs overload
		/// shows the tip; it rebuilds the tree so labels gain or lose page numbers.
		/// </summary>
		private void checkBoxIncludePageNumbers_MouseMove(object sender, System.EventArgs e)
		{
			RefreshNodePath();
			FillTreeview();
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			m_Edit=false;
			// A new bookmark starts from the registry defaults, and the combo choice then
			// overrides its type; with no item selected (index -1) the default type remains.
			m_Bookmark = new BookmarkNode();
			LoadBookmarkDefaults();

			switch(comboBoxSelectType.SelectedIndex)
			{
				case 0:
					m_Bookmark.Type = BookmarkType.SnapshotView;
					break;
				case 1:
					m_Bookmark.Type = BookmarkType.LinkToFile;
					break;
				case 2:
					m_Bookmark.Type = BookmarkType.Hyperlink;
					break;
				case 3:
					m_Bookmark.Type = BookmarkType.JumpToPage;
					break;
			}
			DialogResult dr = PopupCustomBookmarkDialog();
			BookmarkNode gtn1;
			switch (dr)
			{
				// OK hangs the bookmark under the selected node, a sheet node whenever Add is
				// enabled; it reaches m_NodeList at the next RefreshNodePath.
				case DialogResult.OK:
					gtn1 = (BookmarkNode)treeViewStructure.SelectedNode;
					gtn1.Nodes.Add(m_Bookmark);
					gtn1.Expand();
					break;
				case DialogResult.Retry:
					// m_Edit is false here, so a later OnGetRectangle adds a bookmark rather than
					// replacing one.
					base.GetRectangle();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sheet nodes (Layout, DrawingLayout) allow Add and a type choice; custom nodes allow Edit
		/// and Delete and show their type in the disabled combo; a DrawingRoot enables none of
		/// these.
		/// </summary>
		private void treeViewStructure_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

			BookmarkNode gtn = (BookmarkNode)treeViewStructure.SelectedNode;
			if(gtn.Type == BookmarkType.Layout
				||gtn.Type == BookmarkType.DrawingLayout)
			{
				buttonAdd.Enabled = true;
				comboBoxSelectType.Enabled = true;
			}
			else
			{
				buttonAdd.Enabled = false;
				comboBoxSelectType.Enabled = false;
			}

			if(gtn.Type == BookmarkType.Hyperlink||
				gtn.Type == BookmarkType.JumpToPage ||
				gtn.Type == BookmarkType.LinkToFile ||
				gtn.Type == BookmarkType.SnapshotView)
			{
				buttonEdit.Enabled = true;
				buttonDelete.Enabled = true;
				switch (gtn.Type)
				{
					case BookmarkType.SnapshotView:
						comboBoxSelectType.Text = "Snapshot View";
						break;
					case BookmarkType.Hyperlink:
						comboBoxSelectType.Text = "Hyperlink";
						break;
					case BookmarkType.LinkToFile:
						comboBoxSelectType.Text = "Open a File";
						break;
					case BookmarkType.JumpToPage:
						comboBoxSelectType.Text = "Jump to Page";
						break;
					default:
						comboBoxSelectType.Text = "Jump to Page";
						break;
				}
						
				comboBoxSelectType.Enabled = false; 
			}
			else
			{
				comboBoxSelectType.Text = "Jump to Page";
				buttonEdit.Enabled = false;
				buttonDelete.Enabled = false; 
			}
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			// The selected node itself goes to the dialog with m_Edit set; on OK, EditBookmark
			// puts the dialog's result in the same place.
			m_Bookmark = (BookmarkNode)treeViewStructure.SelectedNode;
			m_Edit=true;
			DialogResult dr = PopupCustomBookmarkDialog();
			switch (dr)
			{
				case DialogResult.OK:
					EditBookmark(m_Bookmark);
					break;
				case DialogResult.Retry:
					base.GetRectangle();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Replaces the selected node with gtn at the same index under the same parent, keeping
		/// sibling order; a null gtn leaves the tree unchanged.
		/// </summary>
		private void EditBookmark(BookmarkNode gtn)
		{
			if(gtn == null)
			{
				return;
			}
			TreeNode tn = treeViewStructure.SelectedNode.Parent;
			int curindex = treeViewStructure.SelectedNode.Index;
			treeViewStructure.SelectedNode.Remove();
			tn.Nodes.Insert(curindex, gtn);
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			TreeNode tn = treeViewStructure.SelectedNode.Parent;
			BookmarkNode gtn = (BookmarkNode)treeViewStructure.SelectedNode;
			// Removing the bookmark from m_NodeList as well as the tree keeps OnOk from saving it;
			// the selection then moves to the former parent.
			m_NodeList.Remove(gtn);
			
			gtn.Remove();
			
			treeViewStructure.SelectedNode=tn;
			treeViewStructure.Focus();
		}

		private void treeViewStructure_Leave(object sender, System.EventArgs e)
		{
		}

		private void treeViewStructure_DoubleClick(object sender, EventArgs e)
		{
			BookmarkNode gtn = (BookmarkNode)treeViewStructure.SelectedNode;
			// Double-click opens Edit only on custom bookmarks; sheet and root nodes ignore it.
			if(gtn.Type == BookmarkType.Hyperlink ||
				gtn.Type == BookmarkType.JumpToPage ||
				gtn.Type == BookmarkType.LinkToFile ||
				gtn.Type == BookmarkType.SnapshotView)
			{
				buttonEdit_Click(sender, e);
			}
		}

		private void BookmarksTabPrinting_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// Mouse over the tab background restores the main tip; each handler below shows
				// its own control's tip the same way.
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_MAIN_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.BookmarksTabPrinting_MouseMove()", null, e2);
			}
		}

		private void radioButtonDrawingName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_DRAWING_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonDrawingName_MouseMove()", null, e2);
			}
		}

		private void radioButtonUseLayoutName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_LAYOUT_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseLayoutName_MouseMove()", null, e2);
			}
		}

		private void radioButtonUseDrawingLayoutName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_DRAWINGLAYOUT_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDrawingLayoutName_MouseMove()", null, e2);
			}
		}

		private void checkBoxIncludePageNumbers_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// This overload shows the page-number tip, while the EventArgs overload with the
				// same name handles CheckedChanged.
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_PAGENUMBERS_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludePageNumbers_MouseMove()", null, e2);
			}
		}

		private void treeViewStructure_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_TREE_TIP"];
			}
			catch(Exception e2)
			{ 
				PushbuttonPub.log.Err("Tab.BookmarkTab.treeViewStructure_MouseMove()", null, e2);
			}
		}

		private void buttonAdd_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_ADD_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonAdd_MouseMove()", null, e2);
			}
		}

		private void buttonEdit_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_EDIT_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonEdit_MouseMove()", null, e2);
			}
		}

		private void buttonDelete_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_DELETE_TIP"];
			}
			catch(Exception e2)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonDelete_MouseMove()", null, e2);
			}
		}

		private void checkBoxOpenReaderWithBookmarks_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// A key missing from m_Strings yields null, which leaves the help box empty.
				textBoxHelp.Text = (string)m_Strings["BOOKMARK_OPENWITHBOOKMARKS_TIP"];
			}
			catch(Exception e2)
			{ 
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxOpenReaderWithBookmarks_MouseMove()", null, e2);
			}
		}
	}
}
