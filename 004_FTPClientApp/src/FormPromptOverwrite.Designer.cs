using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Windows;
using FTPClientApp;

namespace FTPClientApp
{
	/// <summary>
	/// Summary description for FormPromptOverwrite.
	/// </summary>
	public partial class FormPromptOverwrite
    {
		private System.Windows.Forms.PictureBox pictureBoxOverWrite;
		private System.Windows.Forms.Label      labelBeginQuestion;
		private System.Windows.Forms.Label      labelFileName;
		private System.Windows.Forms.Label      labelQuestion;
		private System.Windows.Forms.PictureBox pictureBoxFileCurrent;
		private System.Windows.Forms.PictureBox pictureBoxFileNew;
		private System.Windows.Forms.Label      labelSizeCurrent;
		private System.Windows.Forms.Label      labelDateCurrent;
		private System.Windows.Forms.Label      labelEndQuestion;
		private System.Windows.Forms.Label      labelSizeNew;
		private System.Windows.Forms.Label      labelDateNew;
		private System.Windows.Forms.Button     buttonYes;
		private System.Windows.Forms.Button     buttonYesToAll;
		private System.Windows.Forms.Button     buttonNo;
		private System.Windows.Forms.Button     buttonCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormPromptOverwrite()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			// Clear the data
			this.Reset();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPromptOverwrite));
			this.pictureBoxOverWrite = new System.Windows.Forms.PictureBox();
			this.labelBeginQuestion = new System.Windows.Forms.Label();
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelQuestion = new System.Windows.Forms.Label();
			this.pictureBoxFileCurrent = new System.Windows.Forms.PictureBox();
			this.pictureBoxFileNew = new System.Windows.Forms.PictureBox();
			this.labelSizeCurrent = new System.Windows.Forms.Label();
			this.labelDateCurrent = new System.Windows.Forms.Label();
			this.labelEndQuestion = new System.Windows.Forms.Label();
			this.labelSizeNew = new System.Windows.Forms.Label();
			this.labelDateNew = new System.Windows.Forms.Label();
			this.buttonYes = new System.Windows.Forms.Button();
			this.buttonYesToAll = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureBoxOverWrite
			// 
			this.pictureBoxOverWrite.BackColor = System.Drawing.Color.White;
			this.pictureBoxOverWrite.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOverWrite.Image")));
			this.pictureBoxOverWrite.Location = new System.Drawing.Point(18, 20);
			this.pictureBoxOverWrite.Name = "pictureBoxOverWrite";
			this.pictureBoxOverWrite.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxOverWrite.TabIndex = 0;
			this.pictureBoxOverWrite.TabStop = false;
			// 
			// labelBeginQuestion
			// 
			this.labelBeginQuestion.Location = new System.Drawing.Point(66, 20);
			this.labelBeginQuestion.Name = "labelBeginQuestion";
			this.labelBeginQuestion.Size = new System.Drawing.Size(414, 23);
			this.labelBeginQuestion.TabIndex = 1;
			this.labelBeginQuestion.Text = "This folder already contains a file named";
			// 
			// labelFileName
			// 
			this.labelFileName.Location = new System.Drawing.Point(66, 40);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(414, 32);
			this.labelFileName.TabIndex = 2;
			this.labelFileName.Text = "FileName";
			// 
			// labelQuestion
			// 
			this.labelQuestion.Location = new System.Drawing.Point(66, 80);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.Size = new System.Drawing.Size(400, 23);
			this.labelQuestion.TabIndex = 3;
			this.labelQuestion.Text = "Would you like to replace the existing file";
			// 
			// pictureBoxFileCurrent
			// 
			this.pictureBoxFileCurrent.Location = new System.Drawing.Point(88, 104);
			this.pictureBoxFileCurrent.Name = "pictureBoxFileCurrent";
			this.pictureBoxFileCurrent.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxFileCurrent.TabIndex = 4;
			this.pictureBoxFileCurrent.TabStop = false;
			// 
			// pictureBoxFileNew
			// 
			this.pictureBoxFileNew.Location = new System.Drawing.Point(88, 180);
			this.pictureBoxFileNew.Name = "pictureBoxFileNew";
			this.pictureBoxFileNew.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxFileNew.TabIndex = 5;
			this.pictureBoxFileNew.TabStop = false;
			// 
			// labelSizeCurrent
			// 
			this.labelSizeCurrent.Location = new System.Drawing.Point(136, 104);
			this.labelSizeCurrent.Name = "labelSizeCurrent";
			this.labelSizeCurrent.Size = new System.Drawing.Size(328, 23);
			this.labelSizeCurrent.TabIndex = 6;
			this.labelSizeCurrent.Text = "size";
			// 
			// labelDateCurrent
			// 
			this.labelDateCurrent.Location = new System.Drawing.Point(136, 124);
			this.labelDateCurrent.Name = "labelDateCurrent";
			this.labelDateCurrent.Size = new System.Drawing.Size(328, 23);
			this.labelDateCurrent.TabIndex = 7;
			this.labelDateCurrent.Text = "modified";
			// 
			// labelEndQuestion
			// 
			this.labelEndQuestion.Location = new System.Drawing.Point(66, 156);
			this.labelEndQuestion.Name = "labelEndQuestion";
			this.labelEndQuestion.TabIndex = 8;
			this.labelEndQuestion.Text = "with this one?";
			// 
			// labelSizeNew
			// 
			this.labelSizeNew.Location = new System.Drawing.Point(136, 180);
			this.labelSizeNew.Name = "labelSizeNew";
			this.labelSizeNew.Size = new System.Drawing.Size(328, 23);
			this.labelSizeNew.TabIndex = 9;
			this.labelSizeNew.Text = "size";
			// 
			// labelDateNew
			// 
			this.labelDateNew.Location = new System.Drawing.Point(136, 200);
			this.labelDateNew.Name = "labelDateNew";
			this.labelDateNew.Size = new System.Drawing.Size(328, 23);
			this.labelDateNew.TabIndex = 10;
			this.labelDateNew.Text = "modified";
			// 
			// buttonYes
			// 
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Location = new System.Drawing.Point(80, 240);
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.Size = new System.Drawing.Size(92, 28);
			this.buttonYes.TabIndex = 11;
			this.buttonYes.Text = "&Yes";
			// 
			// buttonYesToAll
			// 
			this.buttonYesToAll.Location = new System.Drawing.Point(180, 240);
			this.buttonYesToAll.Name = "buttonYesToAll";
			this.buttonYesToAll.Size = new System.Drawing.Size(92, 28);
			this.buttonYesToAll.TabIndex = 12;
			this.buttonYesToAll.Text = "Yes to All";
			this.buttonYesToAll.Click += new System.EventHandler(this.ButtonYesToAll_Click);
			// 
			// buttonNo
			// 
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Location = new System.Drawing.Point(280, 240);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(92, 28);
			this.buttonNo.TabIndex = 13;
			this.buttonNo.Text = "&No";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(380, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(92, 28);
			this.buttonCancel.TabIndex = 14;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// FormPromptOverwrite
			// 
			this.AcceptButton = this.buttonYes;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(490, 282);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonYesToAll);
			this.Controls.Add(this.buttonYes);
			this.Controls.Add(this.labelDateNew);
			this.Controls.Add(this.labelSizeNew);
			this.Controls.Add(this.labelEndQuestion);
			this.Controls.Add(this.labelDateCurrent);
			this.Controls.Add(this.labelSizeCurrent);
			this.Controls.Add(this.pictureBoxFileNew);
			this.Controls.Add(this.pictureBoxFileCurrent);
			this.Controls.Add(this.labelQuestion);
			this.Controls.Add(this.labelFileName);
			this.Controls.Add(this.labelBeginQuestion);
			this.Controls.Add(this.pictureBoxOverWrite);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPromptOverwrite";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Confirm File Replace";
			this.ResumeLayout(false);

        }


		#endregion
	}  //  end public partial class FormPromptOverwrite : System.Windows.Forms.Form
}  //  end namespace FTPClientApp
