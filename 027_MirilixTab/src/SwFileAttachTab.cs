using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.DorvoMex;
using Mirilix.Tab;

namespace Mirilix
{
	/// <summary>
	/// "File Attachments" tab of the SolidWorks plug-in: files (or copies of SolidWorks models in one configuration)
	/// embedded in the PDF at a point of a sheet. The list is kept with the document (native data "FileAttachments").
	/// </summary>
	public class SwFileAttachTab : Mirilix.SDK.ATabin
	{
		public enum FileAttachmentMode
		{
			File = 0,
			Model = 1
		}

		public class FileAttachment
		{
			public FileAttachmentMode Mode = FileAttachmentMode.File;
			public string Path = "";
			public string Title = "";
			public string Layout = "";
			public string Model = "";
			public string Configuration = "";
			public string Extension = "";
			public double X;	// metres on the sheet
			public double Y;
		}

		public class FileTypeItem
		{
			public string Extension;
			public string Description;

			public FileTypeItem(string pExtension, string pDescription)
			{
				Extension = pExtension;
				Description = pDescription;
			}

			public override string ToString()
			{
				return Description + " (*." + Extension + ")";
			}
		}

		private const string NATIVE_DATA_KEY = "FileAttachments";
		private const int FIELDS = 9;
		private static readonly NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;

		private System.Windows.Forms.ListView listViewFiles;
		private System.Windows.Forms.ColumnHeader columnTitle;
		private System.Windows.Forms.ColumnHeader columnLayout;
		private System.Windows.Forms.ColumnHeader columnPath;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonRemove;

		private ArrayList m_oFiles = new ArrayList();
		private Hashtable m_oFileTypes = new Hashtable();
		private PubDoc m_oPubDoc;
		private int m_iPage;

		public SwFileAttachTab()
		{
			InitializeComponent();
			this.Caption = "File Attachments";
			this.HelpContextID = 48;

			m_oFileTypes.Add(new FileTypeItem("sldprt", "SolidWorks Part"), "sldprt");
			m_oFileTypes.Add(new FileTypeItem("sldasm", "SolidWorks Assembly"), "sldasm");
			m_oFileTypes.Add(new FileTypeItem("step", "STEP"), "step");
			m_oFileTypes.Add(new FileTypeItem("igs", "IGES"), "igs");
		}

		#region Attachments kept with the document

		private static ArrayList ReadAttachments(ANativeDoc pDoc)
		{
			ArrayList oFiles = new ArrayList();
			string[] sData = pDoc == null ? null : pDoc.GetNativeData(NATIVE_DATA_KEY);
			for (int i = 0; sData != null && i + FIELDS <= sData.Length; i += FIELDS)
			{
				FileAttachment f = new FileAttachment();
				f.Mode = (FileAttachmentMode)int.Parse(sData[i]);
				f.Path = sData[i + 1];
				f.Title = sData[i + 2];
				f.Layout = sData[i + 3];
				f.Model = sData[i + 4];
				f.Configuration = sData[i + 5];
				f.Extension = sData[i + 6];
				f.X = double.Parse(sData[i + 7], NFI);
				f.Y = double.Parse(sData[i + 8], NFI);
				oFiles.Add(f);
			}
			return oFiles;
		}

		private static string[] WriteAttachments(ArrayList pFiles)
		{
			ArrayList oData = new ArrayList();
			foreach (FileAttachment f in pFiles)
			{
				oData.AddRange(new string[] { ((int)f.Mode).ToString(), f.Path, f.Title, f.Layout, f.Model,
					f.Configuration, f.Extension, f.X.ToString("R", NFI), f.Y.ToString("R", NFI) });
			}
			return (string[])oData.ToArray(typeof(string));
		}

		public override void LoadSettings()
		{
			try
			{
				m_oFiles = ReadAttachments(m_oPlugin.GetActiveDoc());
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("SwFileAttachTab.LoadSettings()", null, e);
				m_oFiles = new ArrayList();
			}
			ShowFiles();
		}

		public override void OnOk(object sender, EventArgs e)
		{
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			if (doc != null)
			{
				doc.SetNativeData(NATIVE_DATA_KEY, WriteAttachments(m_oFiles));
			}
		}

		public override void OnCancel(object sender, EventArgs e)
		{
			LoadSettings();
		}

		private void ShowFiles()
		{
			listViewFiles.Items.Clear();
			foreach (FileAttachment f in m_oFiles)
			{
				ListViewItem item = new ListViewItem(new string[] { f.Title, f.Layout, f.Path });
				item.Tag = f;
				listViewFiles.Items.Add(item);
			}
		}

		#endregion

		#region Editing

		// The File Attachment dialog; "Get Point >" closes it with Retry: the point is picked on the sheet and the
		// dialog comes back.
		private bool EditAttachment(FileAttachment pFile)
		{
			while (true)
			{
				DialogResult res;
				using (SwFileAttachForm dlg = new SwFileAttachForm(pFile, m_oFileTypes, m_oPlugin))
				{
					res = dlg.ShowDialog(this);
				}
				if (res != DialogResult.Retry)
				{
					return res == DialogResult.OK;
				}
				double x, y;
				if (m_oPlugin.GetActiveDoc().GetPoint(out x, out y, pFile.Layout))
				{
					pFile.X = x;
					pFile.Y = y;
				}
			}
		}

		private void OnAdd(object sender, EventArgs e)
		{
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			if (doc == null)
			{
				return;
			}
			FileAttachment f = new FileAttachment();
			f.Mode = (FileAttachmentMode)int.Parse(SwFileAttachForm.GetPreference("FileAttachMode", "0"));
			f.Extension = SwFileAttachForm.GetPreference("FileAttachType", "sldprt");
			f.Layout = doc.CurrentSheetName;
			if (EditAttachment(f))
			{
				m_oFiles.Add(f);
				ShowFiles();
			}
		}

		private void OnEdit(object sender, EventArgs e)
		{
			if (listViewFiles.SelectedItems.Count > 0 && EditAttachment((FileAttachment)listViewFiles.SelectedItems[0].Tag))
			{
				ShowFiles();
			}
		}

		private void OnRemove(object sender, EventArgs e)
		{
			if (listViewFiles.SelectedItems.Count > 0)
			{
				m_oFiles.Remove(listViewFiles.SelectedItems[0].Tag);
				ShowFiles();
			}
		}

		#endregion

		#region Conversion

		/// <summary>
		/// Embeds the attachments of the sheet just plotted in its page.
		/// </summary>
		public override void OnAddPage(PubDoc pPubDoc, string pSheet, bool pSilent)
		{
			// a sheet is a page: the page just added is the page count so far
			if (pPubDoc != m_oPubDoc)
			{
				m_oPubDoc = pPubDoc;
				m_iPage = 0;
			}
			m_iPage++;

			try
			{
				SwNativeDoc doc = (SwNativeDoc)m_oPlugin.GetActiveDoc();
				StringBuilder sMarks = new StringBuilder("%!PS\n");
				foreach (FileAttachment f in ReadAttachments(doc))
				{
					if (f.Layout != pSheet)
					{
						continue;
					}
					string sFile = f.Path;
					if (f.Mode == FileAttachmentMode.Model)
					{
						sFile = ((SwPlugin)m_oPlugin).SaveAsByConfig(f.Path, f.Configuration, f.Extension);
					}
					if (sFile == null || !File.Exists(sFile))
					{
						PushbuttonPub.log.Err("SwFileAttachTab.OnAddPage()", "No file to attach: " + f.Path, null);
						continue;
					}
					double x, y;
					doc.TranslateCoordinates(f.X * 2834.6456879999996, f.Y * 2834.6456879999996, out x, out y);
					sMarks.Append(FileAttachmentMark(m_iPage, x, y, sFile, f.Title));
				}
				if (sMarks.Length > 5)
				{
					// the pdfmarks go to the converter after the page, as a PostScript file without pages
					string sPs = pPubDoc.GetTempPsFileName() + ".ps";
					File.WriteAllText(sPs, sMarks.ToString(), Encoding.ASCII);
					pPubDoc.AddPage(sPs, 0, null, 0);
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("SwFileAttachTab.OnAddPage()", null, e);
			}
		}

		// A file attachment annotation (a push pin at x, y points) on page pPage with the file embedded.
		private static string FileAttachmentMark(int pPage, double pX, double pY, string pFile, string pTitle)
		{
			string sObj = "{att" + Guid.NewGuid().ToString("N") + "}";
			StringBuilder sb = new StringBuilder();
			sb.Append("[ /_objdef ").Append(sObj).Append(" /type /stream /OBJ pdfmark\n");
			sb.Append("[ ").Append(sObj).Append(" <");
			foreach (byte b in File.ReadAllBytes(pFile))
			{
				sb.Append(b.ToString("x2"));
			}
			sb.Append("> /PUT pdfmark\n");
			sb.Append("[ ").Append(sObj).Append(" << /Type /EmbeddedFile >> /PUT pdfmark\n");
			sb.Append("[ /Rect [").Append(pX.ToString("0.##", NFI)).Append(' ').Append(pY.ToString("0.##", NFI)).Append(' ')
				.Append((pX + 16).ToString("0.##", NFI)).Append(' ').Append((pY + 16).ToString("0.##", NFI)).Append("]");
			sb.Append(" /Subtype /FileAttachment /Name /PushPin /Contents ").Append(PdfText(pTitle));
			sb.Append(" /FS << /Type /Filespec /F ").Append(PdfText(Path.GetFileName(pFile.Replace('\\', Path.DirectorySeparatorChar)))).Append(" /EF << /F ").Append(sObj).Append(" >> >>");
			sb.Append(" /SrcPg ").Append(pPage).Append(" /ANN pdfmark\n");
			return sb.ToString();
		}

		// a PDF text string: UTF-16BE hex with the byte order mark
		private static string PdfText(string pText)
		{
			StringBuilder sb = new StringBuilder("<FEFF");
			foreach (byte b in Encoding.BigEndianUnicode.GetBytes(pText ?? ""))
			{
				sb.Append(b.ToString("X2"));
			}
			return sb.Append('>').ToString();
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.listViewFiles = new System.Windows.Forms.ListView();
			this.columnTitle = new System.Windows.Forms.ColumnHeader();
			this.columnLayout = new System.Windows.Forms.ColumnHeader();
			this.columnPath = new System.Windows.Forms.ColumnHeader();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewFiles
			// 
			this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnTitle, this.columnLayout, this.columnPath });
			this.listViewFiles.FullRowSelect = true;
			this.listViewFiles.HideSelection = false;
			this.listViewFiles.Location = new System.Drawing.Point(8, 8);
			this.listViewFiles.MultiSelect = false;
			this.listViewFiles.Name = "listViewFiles";
			this.listViewFiles.Size = new System.Drawing.Size(456, 264);
			this.listViewFiles.TabIndex = 0;
			this.listViewFiles.View = System.Windows.Forms.View.Details;
			this.listViewFiles.DoubleClick += new System.EventHandler(this.OnEdit);
			this.columnTitle.Text = "Attachment";
			this.columnTitle.Width = 160;
			this.columnLayout.Text = "Sheet";
			this.columnLayout.Width = 80;
			this.columnPath.Text = "File";
			this.columnPath.Width = 210;
			// 
			// buttons
			// 
			this.buttonAdd.Location = new System.Drawing.Point(472, 8);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 24);
			this.buttonAdd.TabIndex = 1;
			this.buttonAdd.Text = "Add...";
			this.buttonAdd.Click += new System.EventHandler(this.OnAdd);
			this.buttonEdit.Location = new System.Drawing.Point(472, 40);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(88, 24);
			this.buttonEdit.TabIndex = 2;
			this.buttonEdit.Text = "Edit...";
			this.buttonEdit.Click += new System.EventHandler(this.OnEdit);
			this.buttonRemove.Location = new System.Drawing.Point(472, 72);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(88, 24);
			this.buttonRemove.TabIndex = 3;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.OnRemove);
			// 
			// SwFileAttachTab
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.listViewFiles, this.buttonAdd, this.buttonEdit, this.buttonRemove });
			this.Name = "SwFileAttachTab";
			this.Size = new System.Drawing.Size(568, 280);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
