namespace Mirilix.Tab
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Resources;
	using Mirilix.SDK;

	/// <summary>
	/// Summary description for DigSigTab.
	/// </summary>
	public class DigSigTab : ATabin
	{
		/// <summary>
		/// DigSigTab lists the signature fields, saves them in the document under "DigSigs", and
		/// creates them on each sheet whose name matches a field's layout.
		/// </summary>
		private GroupBox groupBoxDigSig = null;
		private ListView listView = null;
		private Button buttonAdd = null;
		private Button buttonModify = null;
		private Button buttonDelete = null;
		private IContainer components = null;
		private DigSig currentDigSig;
		private bool isModifying;
		private ImageList imageList;
		private int selectedIndex;

		public DigSigTab()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			HelpContextID = 49;
			// Add columns to the ListView
			listView.Columns.Add("Title", 100, HorizontalAlignment.Left);
			// The column order must match the indices used in LoadResourceStrings and the SubItems
			// indices used by the DigSig setters: 0 Title, 1 Description, 2 X1, 3 Y1, 4 X2, 5 Y2,
			// 6 Tab.
			listView.Columns.Add("Description", 200, HorizontalAlignment.Left);
			listView.Columns.Add("X1", 50, HorizontalAlignment.Left);
			listView.Columns.Add("Y1", 50, HorizontalAlignment.Left);
			listView.Columns.Add("X2", 50, HorizontalAlignment.Left);
			listView.Columns.Add("Y2", 50, HorizontalAlignment.Left);
			listView.Columns.Add("Tab", 100, HorizontalAlignment.Left);
			currentDigSig = null;
			isModifying = false;
		}

		// Must be present
		public override string LayoutName
		{
			get
			{
				// There is no layout while no field is being drawn or edited.
				if (currentDigSig == null)
					return null;
				else
					return currentDigSig.Layout;
			}
		}

		/// <summary>
		/// This is the main processing function, called when a rectangle is drawn
		/// </summary>
		/// <param name="x1">X coordinate of diagonal start</param>
		/// <param name="y1">Y coordinate of diagonal start</param>
		/// <param name="x2">X coordinate of diagonal end</param>
		/// <param name="y2">Y coordinate of diagonal end</param>
		public override void OnGetRectangle(double x1, double y1, double x2, double y2)
		{
			if (currentDigSig != null)		// Must be present
			{
				// The rectangle is in PostScript points, convert to meters if needed.
				if (m_oPlugin.DefaultUnit() == "m")
				{
					// Drawn coordinates arrive in points and are stored in meters when the default
					// unit is "m". For example, 283.46456879999996 points becomes 0.1. OnAddPage
					// multiplies by the same factor, so the two constants must stay equal.
					currentDigSig.X1 = x1 / 2834.6456879999996;
					currentDigSig.Y1 = y1 / 2834.6456879999996;
					currentDigSig.X2 = x2 / 2834.6456879999996;
					currentDigSig.Y2 = y2 / 2834.6456879999996;
				}
				else
				{
					currentDigSig.X1 = x1;
					currentDigSig.Y1 = y1;
					currentDigSig.X2 = x2;
					currentDigSig.Y2 = y2;
				}
				switch (EditDigSig(currentDigSig))
				{
				case DialogResult.OK:
					// isModifying and selectedIndex still hold the values set before the dialog
					// returned Retry. A redrawn rectangle therefore replaces the row being edited
					// rather than adding a new one.
					if (isModifying)
						UpdateSelected(currentDigSig);
					else
						listView.Items.Add(currentDigSig);
					ProcessSettings();
					break;
				// Retry closes the dialog so a new rectangle can be drawn. OnGetRectangle reopens
				// the dialog with currentDigSig once the rectangle is done.
				case DialogResult.Retry:
					GetRectangle();
					break;
				}
			}
		}
		
		/// <summary>
		/// The bitmap shown while the rectangle for this control is drawn.
		/// </summary>
		public override Bitmap PreviewBitmap
		{
			get
			{
				return LoadBitmapFromResource("TabDigSig.hand2.bmp");
			}
		}

		/// <summary>
		/// Hotspot for the icon (pixel at which the pointer location is given).
		/// </summary>
		public override Point PreviewHotSpot
		{
			get
			{
				return new Point(31, 31);
			}
		}

		/// <summary>
		/// Must be present.
		/// </summary>
		public override void OnOk(object sender, EventArgs e) 
		{
			SaveSettings();
		}

		/// <summary>
		/// This method is where the data is accessed in the PDF using the methods
		/// for that purpose.
		/// </summary>
		public override void LoadSettings()
		{
			listView.Items.Clear();
			try
			{
				string[] digSigs = m_oPlugin.GetActiveDoc().GetNativeData("DigSigs");
				if (digSigs != null)
				{
					// Each field takes seven strings, in the order SaveSettings writes them: name,
					// description, X1, Y1, X2, Y2, layout.
					for (int i = 0; i < digSigs.Length; i = i + 7)
					{
						// The item is added to the list before its fields are filled. If a record
						// is short or holds a bad number, that item stays with default values, the
						// remaining records are not loaded, and the error is only logged.
						DigSig digSig = (DigSig)listView.Items.Add(new DigSig());
						digSig.Name = digSigs[i];
						digSig.Description = digSigs[i + 1];
						// Parsing with PushbuttonPub.NFI matches the format SaveSettings uses, so
						// stored numbers do not depend on the user's culture.
						digSig.X1 = Double.Parse(digSigs[i + 2], PushbuttonPub.NFI);
						digSig.Y1 = Double.Parse(digSigs[i + 3], PushbuttonPub.NFI);
						digSig.X2 = Double.Parse(digSigs[i + 4], PushbuttonPub.NFI);
						digSig.Y2 = Double.Parse(digSigs[i + 5], PushbuttonPub.NFI);
						digSig.Layout = digSigs[i + 6];
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.DigSigTab.LoadSettings()", null, ex);
			}
			ProcessSettings();
		}

		public override void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.DigSigTab.LoadResourceSettings()", "Loading...");
			try
			{
				groupBoxDigSig.Text = m_ResourceManager.GetString("groupBoxDigSig");
				buttonAdd.Text = m_ResourceManager.GetString("buttonAddDigSig");
				buttonModify.Text = m_ResourceManager.GetString("buttonModifyDigSig");
				buttonDelete.Text = m_ResourceManager.GetString("buttonDeleteDigSig");
				listView.Columns[0].Text = m_ResourceManager.GetString("listViewDigSigName");
				listView.Columns[1].Text = m_ResourceManager.GetString("listViewDigSigDescription");
				listView.Columns[2].Text = m_ResourceManager.GetString("listViewDigSigX1");
				listView.Columns[3].Text = m_ResourceManager.GetString("listViewDigSigY1");
				listView.Columns[4].Text = m_ResourceManager.GetString("listViewDigSigX2");
				listView.Columns[5].Text = m_ResourceManager.GetString("listViewDigSigY2");
				listView.Columns[6].Text = m_ResourceManager.GetString("listViewDigSigTab");
				this.Caption = m_ResourceManager.GetString("DigSigTabCaption");
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.DigSigTab.LoadResourceStrings()", "Loading Resource Strings Failed", ex);
			}
		}

		/// <summary>
		/// Method to handle saving the settings in the listview.
		/// Save the list of DigSigs in the PDF as Native Data.
		/// </summary>
		public void SaveSettings()
		{
			ArrayList digSigs = new ArrayList();
			try
			{
				// If any item throws here, SetNativeData is never reached and the previously
				// stored list stays in the document. An empty list stores an empty array.
				foreach (DigSig digSig in listView.Items)
				{
					digSigs.Add(digSig.Name);
					digSigs.Add(digSig.Description);
					// Numbers are saved with max precision, a global String Number Format is defined in pushbuttonPub.cs.
					digSigs.Add(digSig.X1.ToString(PushbuttonPub.NFI));
					digSigs.Add(digSig.Y1.ToString(PushbuttonPub.NFI));
					digSigs.Add(digSig.X2.ToString(PushbuttonPub.NFI));
					digSigs.Add(digSig.Y2.ToString(PushbuttonPub.NFI));
					digSigs.Add(digSig.Layout);
				}
				m_oPlugin.GetActiveDoc().SetNativeData("DigSigs", (string[])digSigs.ToArray(typeof(string)));
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.DigSigTab.SaveSettings()", null, ex);
			}
		}

		/// <summary>
		/// Add the DigSig to the sheets in the PDFDoc.
		/// The PubDoc paremter is referenced to the PDF file used to generate the pages.
		/// </summary>
		public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent)
		{
			try
			{
				double tX1;
				double tY1;
				double tX2;
				double tY2;
				double x1;
				double y1;
				double x2;
				double y2;
				foreach (DigSig digSig in listView.Items)
				{
					// Only fields whose layout matches this sheet name exactly are added to the
					// page. An error is logged, and the remaining fields for this sheet are
					// skipped.
					if (digSig.Layout == pSheetName)
					{
						// Convert global coords to sheet coords.
						x1 = digSig.X1;
						y1 = digSig.Y1;
						x2 = digSig.X2;
						y2 = digSig.Y2;
						if (m_oPlugin.DefaultUnit() == "m")
						{
							// Stored values are in meters when the default unit is "m". They are
							// scaled back to points here because TranslateCoordinates receives the
							// same units that OnGetRectangle was given.
							x1 *= 2834.6456879999996;
							y1 *= 2834.6456879999996;
							x2 *= 2834.6456879999996;
							y2 *= 2834.6456879999996;
						}
						m_oPlugin.GetActiveDoc().TranslateCoordinates(x1, y1, out tX1, out tY1);
						m_oPlugin.GetActiveDoc().TranslateCoordinates(x2, y2, out tX2, out tY2);
						// Create the signature field.
						pPubDoc.AddDigSig(0, tX1, tY1, tX2, tY2, digSig.Name, digSig.Description);
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.DigSigTab.OnAddPage()", null, ex);
			}
		}

		/// <summary>
		/// This method handles the [Modify], [Delete] buttons and the [Add] and listview.
		/// </summary>
		public void ProcessSettings()
		{
			if (listView.Items.Count == 0 || listView.SelectedItems.Count == 0)
			{
				buttonModify.Enabled = false;
				buttonDelete.Enabled = false;
			}
			else
			{
				buttonModify.Enabled = true;
				buttonDelete.Enabled = true;
			}
		}

		/// <summary>
		/// This method allows the plug-in to dispose of UI resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Ensure all UI resources are properly disposed by asking them to do so.
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Local Memebers

		/// <summary>
		/// Open a dialog to edit the DigSig.
		/// </summary>
		/// <param name="digSigToEdit">The DigSig to be edited.</param>
		/// <returns>The dialog return code.</returns>
		private DialogResult EditDigSig(DigSig digSigToEdit)
		{
			// the layout names
			ArrayList sheetNames = new ArrayList();
			for (int i = 0; i < m_oPlugin.GetActiveDoc().SheetCount; i++)
			{
				sheetNames.Add(m_oPlugin.GetActiveDoc().GetSheetName(i));
			}
			// The digsig names
			ArrayList digSigNames = new ArrayList();
			foreach (DigSig digSig in listView.Items)
			{
				digSigNames.Add(digSig.Name.ToLower());	// !!! must be added in all lower case !!!
			}
			// Open the DigSigForm.
			{
				DigSigForm form = new DigSigForm(digSigToEdit, sheetNames, m_oPlugin, ATabin.m_oUnits, m_ResourceManager, digSigNames, isModifying);
				DialogResult result = form.ShowDialog(this);
				// currentDigSig is taken from the form whatever the result, so a later
				// OnGetRectangle after Retry works on the edited values.
				currentDigSig = form.DigitalSignature;
				return result;
			}
		}

		/// <summary>
		/// Edit the selected DigSig.
		/// </summary>
		private void ModifySelected()
		{
			if (listView.SelectedIndices.Count == 0)
				return;
			selectedIndex = listView.SelectedIndices[0];
			// This must be set before EditDigSig, because the form receives it and OnGetRectangle
			// reads it after a Retry.
			isModifying = true;
			// Use a copy of the DigSig so that the list is not modified in case of cancelation.
			DigSig digSig = ((DigSig) listView.SelectedItems[0]).copy();
			switch (EditDigSig(digSig))
			{
			case DialogResult.OK:
				UpdateSelected(currentDigSig);	// accept the modifications
				break;
			case DialogResult.Retry:
				GetRectangle();
				break;
			}
		}

		/// <summary>
		/// Update the selected DigSig.
		/// </summary>
		/// <param name="digSig">The DigSig form.</param>
		private void UpdateSelected(DigSig digSig)
		{
			if (digSig == null)
				return;
			// Removing and inserting at the same index keeps the edited field in its place in the
			// list. The list order is also the order in which fields are saved.
			listView.Items.RemoveAt(selectedIndex);
			listView.Items.Insert(selectedIndex, digSig);
		}

		/// <summary>
		/// Add a DigSig.
		/// </summary>
		private void AddDigSig()
		{
			isModifying = false;
			// The DigSig layout is initialized to the current sheet name.
			switch (EditDigSig(new DigSig(m_oPlugin.GetActiveDoc().CurrentSheetName)))
			{
			case DialogResult.OK:
				listView.Items.Add(currentDigSig);	// add the modified DigSig
				ProcessSettings();
				break;
			case DialogResult.Retry:
				GetRectangle();
				break;
			}
		}

		/// <summary>
		/// Delete the selected DigSig.
		/// </summary>
		private void DeleteSelected()
		{
			if (listView.SelectedIndices.Count == 0)
				return;
			// MultiSelect is false, so at most one item can be selected.
			listView.Items.RemoveAt(listView.SelectedIndices[0]);
			ProcessSettings();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DigSigTab));
			this.groupBoxDigSig = new System.Windows.Forms.GroupBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBoxDigSig.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxDigSig
			// 
			this.groupBoxDigSig.Controls.Add(this.buttonDelete);
			this.groupBoxDigSig.Controls.Add(this.buttonModify);
			this.groupBoxDigSig.Controls.Add(this.buttonAdd);
			this.groupBoxDigSig.Controls.Add(this.listView);
			this.groupBoxDigSig.Location = new System.Drawing.Point(16, 16);
			this.groupBoxDigSig.Name = "groupBoxDigSig";
			this.groupBoxDigSig.Size = new System.Drawing.Size(688, 448);
			this.groupBoxDigSig.TabIndex = 0;
			this.groupBoxDigSig.TabStop = false;
			this.groupBoxDigSig.Text = "Digital Signature Fields";
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(584, 400);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(82, 28);
			this.buttonDelete.TabIndex = 3;
			this.buttonDelete.Text = "&Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonModify
			// 
			this.buttonModify.Location = new System.Drawing.Point(488, 400);
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.Size = new System.Drawing.Size(82, 28);
			this.buttonModify.TabIndex = 2;
			this.buttonModify.Text = "&Modify...";
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(392, 400);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(82, 28);
			this.buttonAdd.TabIndex = 1;
			this.buttonAdd.Text = "&Add...";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// listView
			// 
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.Location = new System.Drawing.Point(24, 40);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(640, 344);
			this.listView.StateImageList = this.imageList;
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DigSigTab
			// 
			this.Controls.Add(this.groupBoxDigSig);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "DigSigTab";
			this.groupBoxDigSig.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			AddDigSig();
		}

		private void buttonModify_Click(object sender, EventArgs e)
		{
			ModifySelected();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			DeleteSelected();
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			ProcessSettings();
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			ModifySelected();
		}

		private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
				DeleteSelected();
		}
		#endregion
	}

	/// <summary>
	/// List of DigSigs
	/// </summary>
	public class DigSig : ListViewItem
	{
		/// <summary>
		/// DigSig is a list row that also holds the field's data. Each setter writes both the field
		/// and the matching SubItems text, so the row always shows the stored values.
		/// </summary>
		private string name;
		private string description;
		private double x1;
		private double y1;
		private double x2;
		private double y2;
		private string layout;

		public DigSig()
		{
			Initialize();
			layout = "";
			base.SubItems.Add(layout);
		}

		public DigSig(string pLayout)
		{
			Initialize();
			layout = pLayout;
			base.SubItems.Add(layout);
		}


		private void Initialize()
		{
			name = "";
			description = "";
			x1 = 0D;
			y1 = 0D;
			x2 = 0D;
			y2 = 0D;
			base.SubItems.Add(name);
			base.SubItems.Add(description);
			base.SubItems.Add(x1.ToString());
			base.SubItems.Add(y1.ToString());
			base.SubItems.Add(x2.ToString());
			base.SubItems.Add(y2.ToString());
			base.StateImageIndex = 0;
		}
		/// <summary>
		/// Name of the DigSig
		/// </summary>
		public string Name
		{
			get { return name;}
			set
			{
				this.SubItems[0].Text = value;
				name = value;
			}
		}

		/// <summary>
		/// Description of the DigSig
		/// </summary>
		public string Description
		{
			get { return description;}
			set
			{
				this.SubItems[1].Text = value;
				description = value;
			}
		}

		/// <summary>
		/// X1 position of the DigSig
		/// </summary>
		public double X1
		{
			get { return x1;}
			set
			{
				// The displayed text uses the current culture. Only the saved form uses
				// PushbuttonPub.NFI.
				SubItems[2].Text = value.ToString();
				x1 = value;
			}
		}

		/// <summary>
		/// Y1 position of the DigSig
		/// </summary>
		public double Y1
		{
			get { return y1;}
			set
			{
				SubItems[3].Text = value.ToString();
				y1 = value;
			}
		}

		/// <summary>
		/// X2 position of the DigSig
		/// </summary>
		public double X2
		{
			get { return x2;}
			set
			{
				SubItems[4].Text = value.ToString();
				x2 = value;
			}
		}

		/// <summary>
		/// Y2 position of the DigSig
		/// </summary>
		public double Y2
		{
			get { return y2;}
			set
			{
				SubItems[5].Text = value.ToString();
				y2 = value;
			}
		}

		/// <summary>
		/// Layout of the DigSig
		/// </summary>
		public string Layout
		{
			get { return layout;}
			set
			{
				SubItems[6].Text = value;
				layout = value;
			}
		}

		/// <summary>
		/// Make a copy of the DigSig
		/// </summary>
		/// <returns>A copy of the DigSig</returns>
		public DigSig copy()
		{
			// A new item is built here, not a shared one, so ModifySelected can edit the copy
			// without changing the row when the dialog is cancelled.
			DigSig digSig = new DigSig(this.layout);
			digSig.Name = this.name;
			digSig.Description = this.description;
			digSig.X1 = this.x1;
			digSig.Y1 = this.y1;
			digSig.X2 = this.x2;
			digSig.Y2 = this.y2;
			return digSig;
		}
	}
}
