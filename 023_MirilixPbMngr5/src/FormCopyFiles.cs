/*
 * Modal dialog that asks how files should be copied into a destination folder and reports the
 * choice as a CopyFilesEnum. Callers use the static ProcessShow, which makes sure the folder
 * exists and skips the dialog for a read-only folder. The Copy All and Merge click handlers set
 * the result, while No Copy or closing the window leaves the NoCopy default set in the
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Asks whether to copy all files, merge only new files, or not copy at all.
	/// </summary>
	public class FormCopyFiles : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonCopy;
		private System.Windows.Forms.Button buttonMerge;
		private System.Windows.Forms.Button buttonNoCopy;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.TextBox textBoxDest;
		private System.Windows.Forms.Label labelDesc;
		// Required designer variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Read by ProcessShow after ShowDialog returns; only the Copy All and Merge handlers
		/// change it.
		/// </summary>
		private CopyFilesEnum m_iResult;
		
		public FormCopyFiles()
		{
			m_iResult = CopyFilesEnum.NoCopy;
			InitializeComponent();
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
		
		static public CopyFilesEnum ProcessShow(IWin32Window pOwner, string pDescription, string pDestFolder)
		{
			// The folder is created first so the attribute check below reads an existing
			// directory.
			if (!Directory.Exists(pDestFolder))
			{
				Directory.CreateDirectory(pDestFolder);
			}
			
			DirectoryInfo diFolder = new DirectoryInfo(pDestFolder);
			// A read-only folder returns NoCopy at once without showing the dialog.
			if ((int)(diFolder.Attributes & FileAttributes.ReadOnly) == (int)FileAttributes.ReadOnly)
			{
				return CopyFilesEnum.NoCopy;
			}
			FormCopyFiles frmDialog = new FormCopyFiles();
			// With description "menu" the title is "Copy all menu files"; with null it is "Copy
			// all files".
			frmDialog.Text = "Copy all " + (pDescription==null ? "" : pDescription + " ") + "files";
			frmDialog.textBoxDest.Text = pDestFolder;
			frmDialog.ShowDialog(pOwner);
			Application.DoEvents();

			return frmDialog.m_iResult;
		} // End of the ProcessShow method...

		
		/// <summary>
		/// Passes a null description, so the title reads "Copy all files".
		/// </summary>
		static public CopyFilesEnum ProcessShow(IWin32Window pOwner, string pDestFolder)
		{
			return FormCopyFiles.ProcessShow(pOwner, null, pDestFolder);
		} // End of the ProcessShow method...


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormCopyFiles));
			this.buttonCopy = new System.Windows.Forms.Button();
			this.buttonMerge = new System.Windows.Forms.Button();
			this.buttonNoCopy = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelDesc = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.textBoxDest = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// buttonCopy
			// 
			this.buttonCopy.DialogResult = DialogResult.OK;
			this.buttonCopy.Location = new System.Drawing.Point(96, 92);
			this.buttonCopy.Name = "buttonCopy";
			this.buttonCopy.Size = new System.Drawing.Size(82, 28);
			this.buttonCopy.TabIndex = 2;
			this.buttonCopy.Text = "Copy All";
			this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
			// 
			// buttonMerge
			// 
			this.buttonMerge.DialogResult = DialogResult.OK;
			this.buttonMerge.Location = new System.Drawing.Point(192, 92);
			this.buttonMerge.Name = "buttonMerge";
			this.buttonMerge.Size = new System.Drawing.Size(82, 28);
			this.buttonMerge.TabIndex = 0;
			this.buttonMerge.Text = "Merge";
			this.buttonMerge.Click += new System.EventHandler(this.buttonMerge_Click);
			// 
			// buttonNoCopy
			// 
			this.buttonNoCopy.DialogResult = DialogResult.Cancel;
			this.buttonNoCopy.Location = new System.Drawing.Point(288, 92);
			this.buttonNoCopy.Name = "buttonNoCopy";
			this.buttonNoCopy.Size = new System.Drawing.Size(82, 28);
			this.buttonNoCopy.TabIndex = 1;
			this.buttonNoCopy.Text = "No Copy";
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(80, 16);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(376, 23);
			this.labelTitle.TabIndex = 3;
			this.labelTitle.Text = "Copy all files, or Merge only new files?";
			// 
			// labelDesc
			// 
			this.labelDesc.Location = new System.Drawing.Point(80, 40);
			this.labelDesc.Name = "labelDesc";
			this.labelDesc.Size = new System.Drawing.Size(64, 23);
			this.labelDesc.TabIndex = 4;
			this.labelDesc.Text = "Copy to:";
			// 
			// pictureBox
			// 
			this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(24, 24);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(32, 32);
			this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pictureBox.TabIndex = 5;
			this.pictureBox.TabStop = false;
			// 
			// textBoxDest
			// 
			this.textBoxDest.BorderStyle = BorderStyle.None;
			this.textBoxDest.Location = new System.Drawing.Point(144, 40);
			this.textBoxDest.Multiline = true;
			this.textBoxDest.Name = "textBoxDest";
			this.textBoxDest.ReadOnly = true;
			this.textBoxDest.Size = new System.Drawing.Size(312, 48);
			this.textBoxDest.TabIndex = 6;
			this.textBoxDest.TabStop = false;
			this.textBoxDest.Text = "";
			// 
			// FormCopyFiles
			// 
			this.AcceptButton = this.buttonMerge;
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.CancelButton = this.buttonNoCopy;
			this.ClientSize = new System.Drawing.Size(474, 130);
			this.Controls.Add(this.textBoxDest);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.buttonNoCopy);
			this.Controls.Add(this.buttonMerge);
			this.Controls.Add(this.buttonCopy);
			this.Controls.Add(this.labelDesc);
			this.Controls.Add(this.labelTitle);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCopyFiles";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Copy Files";
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonCopy_Click(object sender, System.EventArgs e)
		{
			m_iResult = CopyFilesEnum.All;
		} // End of the buttonCopy_Click method...

		private void buttonMerge_Click(object sender, System.EventArgs e)
		{
			m_iResult = CopyFilesEnum.Merge;
		} // End of the buttonMerge_Click method...
	} // End of the FormCopyFiles class.
} // End of the Mirilix.PbMngr5 namespace
