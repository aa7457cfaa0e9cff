using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

using Mirilix.Brewery.Stamp;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

namespace Mirilix.StampEditor
{
	/// <summary>
	/// The Stamp Editor: creates and edits .brx stamp templates (texts and images on a stamp of a given size)
	/// for the text stamps of Pushbutton PDF.
	/// </summary>
	public class FormStampEditor : System.Windows.Forms.Form
	{
		public static NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;
		public static Lager log = new Lager();
		public static BBMsgBox bbMsgBox = new BBMsgBox("Mirilix.StampEditor.StampEditor", Assembly.GetExecutingAssembly(), GetHelpFile(), "Stamp Editor", log);

		private const string TEMPLATE_FOLDER_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\TextStampEx";

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemSaveAs;
		private System.Windows.Forms.MenuItem menuItemSep;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemAttributes;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemInsert;
		private System.Windows.Forms.MenuItem menuItemPlaceImage;
		private System.Windows.Forms.MenuItem menuItemScaleImage;
		private System.Windows.Forms.MenuItem menuItemResizeStamp;
		private System.Windows.Forms.Panel panelView;
		private System.Windows.Forms.Panel panelStamp;
		private System.Windows.Forms.ListView listViewHistory;
		private System.Windows.Forms.ColumnHeader columnHeaderIndex;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.TextBox textBoxText;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.Button buttonAddText;
		private System.Windows.Forms.FontDialog fontDialog;
		private System.Windows.Forms.ColorDialog colorDialog;
		// Required designer variable.
		private System.ComponentModel.Container components = null;

		private TSStamp m_oStamp;
		private string m_sFile;
		private Font m_oFont;
		private PointF m_oDragStart;
		private bool m_bDragging;

		public FormStampEditor()
		{
			InitializeComponent();
			m_oFont = new Font("Arial", 36F, FontStyle.Bold);
			SetStamp(null, null);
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
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItemSep = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemAttributes = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemInsert = new System.Windows.Forms.MenuItem();
			this.menuItemPlaceImage = new System.Windows.Forms.MenuItem();
			this.menuItemScaleImage = new System.Windows.Forms.MenuItem();
			this.menuItemResizeStamp = new System.Windows.Forms.MenuItem();
			this.panelView = new System.Windows.Forms.Panel();
			this.panelStamp = new System.Windows.Forms.Panel();
			this.listViewHistory = new System.Windows.Forms.ListView();
			this.columnHeaderIndex = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.labelText = new System.Windows.Forms.Label();
			this.textBoxText = new System.Windows.Forms.TextBox();
			this.buttonFont = new System.Windows.Forms.Button();
			this.buttonColor = new System.Windows.Forms.Button();
			this.buttonAddText = new System.Windows.Forms.Button();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.panelView.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFile, this.menuItemEdit, this.menuItemInsert});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemNew, this.menuItemOpen, this.menuItemSave, this.menuItemSaveAs, this.menuItemSep, this.menuItemExit});
			this.menuItemFile.Text = "&File";
			this.menuItemNew.Index = 0;
			this.menuItemNew.Text = "&New...";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			this.menuItemOpen.Index = 1;
			this.menuItemOpen.Text = "&Open...";
			this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
			this.menuItemSave.Index = 2;
			this.menuItemSave.Text = "&Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			this.menuItemSaveAs.Index = 3;
			this.menuItemSaveAs.Text = "Save &As...";
			this.menuItemSaveAs.Click += new System.EventHandler(this.menuItemSaveAs_Click);
			this.menuItemSep.Index = 4;
			this.menuItemSep.Text = "-";
			this.menuItemExit.Index = 5;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemAttributes, this.menuItemDelete});
			this.menuItemEdit.Text = "&Edit";
			this.menuItemAttributes.Index = 0;
			this.menuItemAttributes.Text = "Stamp &Attributes...";
			this.menuItemAttributes.Click += new System.EventHandler(this.menuItemAttributes_Click);
			this.menuItemDelete.Index = 1;
			this.menuItemDelete.Text = "&Delete Object";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemInsert
			// 
			this.menuItemInsert.Index = 2;
			this.menuItemInsert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemPlaceImage, this.menuItemScaleImage, this.menuItemResizeStamp});
			this.menuItemInsert.Text = "&Insert";
			this.menuItemPlaceImage.Index = 0;
			this.menuItemPlaceImage.Text = "&Place Image...";
			this.menuItemPlaceImage.Click += new System.EventHandler(this.menuItemImage_Click);
			this.menuItemScaleImage.Index = 1;
			this.menuItemScaleImage.Text = "&Scale Image to Stamp...";
			this.menuItemScaleImage.Click += new System.EventHandler(this.menuItemImage_Click);
			this.menuItemResizeStamp.Index = 2;
			this.menuItemResizeStamp.Text = "&Resize Stamp to Image...";
			this.menuItemResizeStamp.Click += new System.EventHandler(this.menuItemImage_Click);
			// 
			// panelView
			// 
			this.panelView.AutoScroll = true;
			this.panelView.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.panelView.Controls.Add(this.panelStamp);
			this.panelView.Location = new System.Drawing.Point(8, 8);
			this.panelView.Name = "panelView";
			this.panelView.Size = new System.Drawing.Size(480, 400);
			this.panelView.TabIndex = 0;
			// 
			// panelStamp
			// 
			this.panelStamp.BackColor = System.Drawing.Color.White;
			this.panelStamp.Location = new System.Drawing.Point(8, 8);
			this.panelStamp.Name = "panelStamp";
			this.panelStamp.Size = new System.Drawing.Size(400, 133);
			this.panelStamp.TabIndex = 0;
			this.panelStamp.Paint += new System.Windows.Forms.PaintEventHandler(this.panelStamp_Paint);
			this.panelStamp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelStamp_MouseDown);
			this.panelStamp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelStamp_MouseMove);
			this.panelStamp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelStamp_MouseUp);
			// 
			// listViewHistory
			// 
			this.listViewHistory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderIndex, this.columnHeaderType, this.columnHeaderDescription});
			this.listViewHistory.FullRowSelect = true;
			this.listViewHistory.HideSelection = false;
			this.listViewHistory.Location = new System.Drawing.Point(496, 8);
			this.listViewHistory.MultiSelect = false;
			this.listViewHistory.Name = "listViewHistory";
			this.listViewHistory.Size = new System.Drawing.Size(256, 296);
			this.listViewHistory.TabIndex = 1;
			this.listViewHistory.View = System.Windows.Forms.View.Details;
			this.listViewHistory.SelectedIndexChanged += new System.EventHandler(this.listViewHistory_SelectedIndexChanged);
			this.columnHeaderIndex.Text = "#";
			this.columnHeaderIndex.Width = 30;
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 60;
			this.columnHeaderDescription.Text = "Description";
			this.columnHeaderDescription.Width = 160;
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(496, 312);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(48, 24);
			this.labelText.TabIndex = 2;
			this.labelText.Text = "Text:";
			this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxText
			// 
			this.textBoxText.Location = new System.Drawing.Point(544, 312);
			this.textBoxText.Name = "textBoxText";
			this.textBoxText.Size = new System.Drawing.Size(208, 25);
			this.textBoxText.TabIndex = 3;
			this.textBoxText.Text = "";
			this.textBoxText.TextChanged += new System.EventHandler(this.textBoxText_TextChanged);
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new System.Drawing.Point(496, 344);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.Size = new System.Drawing.Size(72, 28);
			this.buttonFont.TabIndex = 4;
			this.buttonFont.Text = "Font...";
			this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
			// 
			// buttonColor
			// 
			this.buttonColor.BackColor = System.Drawing.Color.Red;
			this.buttonColor.Location = new System.Drawing.Point(576, 344);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new System.Drawing.Size(32, 28);
			this.buttonColor.TabIndex = 5;
			this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonAddText
			// 
			this.buttonAddText.Location = new System.Drawing.Point(664, 344);
			this.buttonAddText.Name = "buttonAddText";
			this.buttonAddText.Size = new System.Drawing.Size(88, 28);
			this.buttonAddText.TabIndex = 6;
			this.buttonAddText.Text = "Add Text";
			this.buttonAddText.Click += new System.EventHandler(this.buttonAddText_Click);
			// 
			// FormStampEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(760, 416);
			this.Controls.Add(this.buttonAddText);
			this.Controls.Add(this.buttonColor);
			this.Controls.Add(this.buttonFont);
			this.Controls.Add(this.textBoxText);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.listViewHistory);
			this.Controls.Add(this.panelView);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.Name = "FormStampEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Stamp Editor";
			this.panelView.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		[STAThread]
		static void Main(string[] args)
		{
			log.Open("StampEditor.log", "Mirilix StampEditor :" + Application.ProductVersion, "");
			FormStampEditor form = new FormStampEditor();
			// The text stamp tab starts the editor with the .brx file to edit; opened once the form has loaded (and scaled itself)
			if (args.Length > 0)
				form.Load += delegate { form.OpenStamp(args[0]); };
			Application.Run(form);
		}

		//***
		//*** Message box by message id, owned by the given window
		//***
		public static void MsgBox(IntPtr pHwnd, string pMessageId)
		{
			bbMsgBox.MsgBox(Control.FromHandle(pHwnd), pMessageId, null);
		}

		private static string GetHelpFile()
		{
			string helpFile = "";
			RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD");
			if (key != null)
			{
				helpFile = (string)key.GetValue("HelpFile", "");
				key.Close();
			}
			return helpFile;
		}

		//***
		//*** The stamp being edited and its file; null/null is no stamp
		//***
		private void SetStamp(TSStamp pStamp, string pFile)
		{
			m_oStamp = pStamp;
			m_sFile = pFile;

			listViewHistory.Items.Clear();
			if (m_oStamp != null)
			{
				foreach (TSObject obj in m_oStamp.Objects)
					listViewHistory.Items.Add(new HistoryItem(obj));
			}
			UpdateView();
		}

		private void UpdateView()
		{
			bool stamp = m_oStamp != null;
			menuItemSave.Enabled = stamp;
			menuItemSaveAs.Enabled = stamp;
			menuItemAttributes.Enabled = stamp;
			menuItemDelete.Enabled = stamp;
			menuItemInsert.Enabled = stamp;
			buttonAddText.Enabled = stamp;
			panelStamp.Visible = stamp;
			if (stamp)
			{
				using (Graphics g = panelStamp.CreateGraphics())
					panelStamp.Size = new Size((int)(m_oStamp.Width * g.DpiX / 72), (int)(m_oStamp.Height * g.DpiY / 72));
			}
			this.Text = "Stamp Editor" + (m_sFile == null ? (stamp ? " - Untitled" : "") : " - " + Path.GetFileName(m_sFile));
			panelStamp.Invalidate();
		}

		private HistoryItem SelectedItem
		{
			get
			{
				return listViewHistory.SelectedItems.Count == 0 ? null : (HistoryItem)listViewHistory.SelectedItems[0];
			}
		}

		//***
		//*** Opens a .brx stamp template
		//***
		public bool OpenStamp(string pFile)
		{
			try
			{
				log.Begin("FormStampEditor.OpenStamp");
				SetStamp(TSStamp.Load(pFile), pFile);
				return true;
			}
			catch (Exception x)
			{
				log.Err(null, pFile, x);
				bbMsgBox.MsgBox(this, "SE_OPEN_ERROR", new string[] { pFile });
				return false;
			}
			finally
			{
				log.End();
			}
		}

		//***
		//*** Saves the stamp as a .brx stamp template
		//***
		public bool SaveStamp(string pFile)
		{
			try
			{
				log.Begin("FormStampEditor.SaveStamp");
				m_oStamp.Save(pFile);
				m_sFile = pFile;
				UpdateView();
				return true;
			}
			catch (Exception x)
			{
				log.Err(null, pFile, x);
				bbMsgBox.MsgBox(this, "SE_SAVE_ERROR", new string[] { pFile });
				return false;
			}
			finally
			{
				log.End();
			}
		}

		//***
		//*** New stamp of the size and transparent colour the user gives
		//***
		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			using (FormStampAttributes dialog = new FormStampAttributes("New Stamp"))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SetStamp(new TSStamp(dialog.StampWidth, dialog.StampHeight, dialog.TransparentColorSet, dialog.TransparentColor), null);
			}
		}

		private void menuItemAttributes_Click(object sender, System.EventArgs e)
		{
			using (FormStampAttributes dialog = new FormStampAttributes("Stamp Attributes", m_oStamp.Width, m_oStamp.Height, m_oStamp.TransparentColorSet, m_oStamp.TransparentColor))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					m_oStamp.Width = dialog.StampWidth;
					m_oStamp.Height = dialog.StampHeight;
					m_oStamp.TransparentColorSet = dialog.TransparentColorSet;
					m_oStamp.TransparentColor = dialog.TransparentColor;
					UpdateView();
				}
			}
		}

		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Stamp Templates (*.brx)|*.brx";
				dialog.InitialDirectory = GetTemplateFolder();
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenStamp(dialog.FileName);
			}
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			if (m_sFile == null)
				menuItemSaveAs_Click(sender, e);
			else
				SaveStamp(m_sFile);
		}

		private void menuItemSaveAs_Click(object sender, System.EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "Stamp Templates (*.brx)|*.brx";
				dialog.DefaultExt = "brx";
				dialog.InitialDirectory = GetTemplateFolder();
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SaveStamp(dialog.FileName);
			}
		}

		//***
		//*** The folder the text stamp tab lists the stamp templates of
		//***
		private static string GetTemplateFolder()
		{
			string folder = "";
			RegistryKey key = Registry.CurrentUser.OpenSubKey(TEMPLATE_FOLDER_KEY);
			if (key != null)
			{
				folder = (string)key.GetValue("TemplateFolder", "");
				key.Close();
			}
			if (folder == "")
				folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Mirilix Software\\Pushbutton PDF\\Samples\\Stamps";
			Directory.CreateDirectory(folder);
			return folder;
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			HistoryItem item = SelectedItem;
			if (item == null)
				return;
			m_oStamp.Remove(item.InternalObject);
			listViewHistory.Items.Remove(item);
			foreach (HistoryItem other in listViewHistory.Items)
				other.UpdateItem();
			panelStamp.Invalidate();
		}

		//***
		//*** Adds an object on top of the stamp
		//***
		private void AddObject(TSObject pObject)
		{
			m_oStamp.Add(pObject);
			listViewHistory.Items.Add(new HistoryItem(pObject));
			panelStamp.Invalidate();
		}

		//***
		//*** The text's size in points as TSStamp.Draw scales it, centred on the given point
		//***
		private RectangleF TextBounds(string pText, Font pFont, PointF pCenter)
		{
			using (Graphics g = panelStamp.CreateGraphics())
			using (Font font = TSObject.PointFont(pFont))
			{
				g.ScaleTransform(g.DpiX / 72F, g.DpiY / 72F);
				SizeF size = g.MeasureString(pText, font);
				return new RectangleF(pCenter.X - size.Width / 2, pCenter.Y - size.Height / 2, size.Width, size.Height);
			}
		}

		private void buttonAddText_Click(object sender, System.EventArgs e)
		{
			if (textBoxText.Text.Length == 0)
				return;
			PointF center = new PointF((float)m_oStamp.Width / 2, (float)m_oStamp.Height / 2);
			AddObject(TSObject.CreateText(textBoxText.Text, m_oFont, buttonColor.BackColor, TextBounds(textBoxText.Text, m_oFont, center)));
		}

		//***
		//*** Inserts an image: placed as it is, scaled to the stamp, or the stamp resized to it
		//***
		private void menuItemImage_Click(object sender, System.EventArgs e)
		{
			StampEditorConst.ImageImportEnum import = StampEditorConst.ImageImportEnum.PlaceImage;
			if (sender == menuItemScaleImage)
				import = StampEditorConst.ImageImportEnum.ScaleImage;
			else if (sender == menuItemResizeStamp)
				import = StampEditorConst.ImageImportEnum.ResizeStamp;

			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Images (*.bmp;*.gif;*.jpg;*.png;*.tif)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All Files (*.*)|*.*";
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				try
				{
					TSObject obj = TSObject.CreateImage(dialog.FileName, PointF.Empty);
					if (import == StampEditorConst.ImageImportEnum.ScaleImage)
					{
						float scale = Math.Min((float)m_oStamp.Width / obj.Bounds.Width, (float)m_oStamp.Height / obj.Bounds.Height);
						obj.Bounds = new RectangleF(0, 0, obj.Bounds.Width * scale, obj.Bounds.Height * scale);
					}
					else if (import == StampEditorConst.ImageImportEnum.ResizeStamp)
					{
						m_oStamp.Width = obj.Bounds.Width;
						m_oStamp.Height = obj.Bounds.Height;
						UpdateView();
					}
					AddObject(obj);
				}
				catch (Exception x)
				{
					log.Err("FormStampEditor.menuItemImage_Click", dialog.FileName, x);
					bbMsgBox.MsgBox(this, "SE_OPEN_ERROR", new string[] { dialog.FileName });
				}
			}
		}

		private void listViewHistory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			HistoryItem item = SelectedItem;
			if (item != null && item.InternalObject.TSType == TSObject.TYPE_TEXT)
			{
				m_oFont = item.InternalObject.Font;
				buttonColor.BackColor = item.InternalObject.Color;
				textBoxText.Text = item.InternalObject.Description;
			}
			panelStamp.Invalidate();
		}

		//***
		//*** Text, font and colour changes go to the selected text object
		//***
		private void UpdateSelectedText()
		{
			HistoryItem item = SelectedItem;
			if (item == null || item.InternalObject.TSType != TSObject.TYPE_TEXT || textBoxText.Text.Length == 0)
				return;
			TSObject obj = item.InternalObject;
			if (obj.Description == textBoxText.Text && obj.Font == m_oFont && obj.Color == buttonColor.BackColor)
				return;		// the selection filled the boxes: nothing changed
			RectangleF bounds = obj.Bounds;
			obj.Description = textBoxText.Text;
			obj.Font = m_oFont;
			obj.Color = buttonColor.BackColor;
			obj.Bounds = TextBounds(obj.Description, obj.Font, new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
			item.UpdateItem();
			panelStamp.Invalidate();
		}

		private void textBoxText_TextChanged(object sender, System.EventArgs e)
		{
			UpdateSelectedText();
		}

		private void buttonFont_Click(object sender, System.EventArgs e)
		{
			fontDialog.Font = m_oFont;
			if (fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				m_oFont = fontDialog.Font;
				UpdateSelectedText();
			}
		}

		private void buttonColor_Click(object sender, System.EventArgs e)
		{
			colorDialog.Color = buttonColor.BackColor;
			if (colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				buttonColor.BackColor = colorDialog.Color;
				UpdateSelectedText();
			}
		}

		private void panelStamp_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_oStamp == null)
				return;
			m_oStamp.Draw(e.Graphics);
			HistoryItem item = SelectedItem;
			if (item != null)
			{
				RectangleF r = item.InternalObject.Bounds;
				using (Pen pen = new Pen(Color.Blue, 0))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
				}
			}
		}

		//***
		//*** Mouse position in stamp points
		//***
		private PointF ToPoints(int x, int y)
		{
			using (Graphics g = panelStamp.CreateGraphics())
				return new PointF(x * 72F / g.DpiX, y * 72F / g.DpiY);
		}

		//***
		//*** Click selects the top object under the mouse (or none), dragging moves it
		//***
		private void panelStamp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PointF p = ToPoints(e.X, e.Y);
			for (int i = listViewHistory.Items.Count - 1; i >= 0; i--)
			{
				HistoryItem item = (HistoryItem)listViewHistory.Items[i];
				if (item.InternalObject.Bounds.Contains(p))
				{
					item.Selected = true;
					m_oDragStart = p;
					m_bDragging = true;
					return;
				}
			}
			listViewHistory.SelectedItems.Clear();
		}

		private void panelStamp_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			HistoryItem item = SelectedItem;
			if (!m_bDragging || item == null)
				return;
			PointF p = ToPoints(e.X, e.Y);
			RectangleF r = item.InternalObject.Bounds;
			r.Offset(p.X - m_oDragStart.X, p.Y - m_oDragStart.Y);
			item.InternalObject.Bounds = r;
			m_oDragStart = p;
			panelStamp.Invalidate();
		}

		private void panelStamp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bDragging = false;
		}
	}
}
