using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	/// <summary>
	/// Viewer window over a log file (Lager.Show).
	/// </summary>
	internal class FormLagerView : Form
	{
		private TextBox textBoxLog;
		private Button buttonRefresh;
		private Button buttonClose;
		private string m_sFile;

		public FormLagerView(string pFile, string pTitle)
		{
			m_sFile = pFile;
			InitializeComponent();
			this.Text = string.IsNullOrEmpty(pTitle) ? Path.GetFileName(pFile) + " - Log File" : pTitle;
			LoadLog();
		}

		private void InitializeComponent()
		{
			this.textBoxLog = new TextBox();
			this.buttonRefresh = new Button();
			this.buttonClose = new Button();
			this.SuspendLayout();

			this.textBoxLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxLog.Location = new Point(8, 8);
			this.textBoxLog.Size = new Size(676, 404);
			this.textBoxLog.Multiline = true;
			this.textBoxLog.ReadOnly = true;
			this.textBoxLog.WordWrap = false;
			this.textBoxLog.ScrollBars = ScrollBars.Both;
			this.textBoxLog.Font = new Font(FontFamily.GenericMonospace, 8.25F);
			this.textBoxLog.Name = "textBoxLog";

			this.buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonRefresh.Location = new Point(528, 420);
			this.buttonRefresh.Size = new Size(75, 23);
			this.buttonRefresh.Text = "&Refresh";
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.Click += new EventHandler(this.buttonRefresh_Click);

			this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new Point(609, 420);
			this.buttonClose.Size = new Size(75, 23);
			this.buttonClose.Text = "&Close";
			this.buttonClose.Name = "buttonClose";

			this.AcceptButton = this.buttonClose;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(692, 451);
			this.Controls.Add(this.textBoxLog);
			this.Controls.Add(this.buttonRefresh);
			this.Controls.Add(this.buttonClose);
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Name = "FormLagerView";
			this.ResumeLayout(false);
		}

		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			LoadLog();
		}

		// Reads the log file while the program may still be writing it
		private void LoadLog()
		{
			try
			{
				using (FileStream fs = new FileStream(m_sFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (StreamReader reader = new StreamReader(fs))
				{
					this.textBoxLog.Text = reader.ReadToEnd();
				}
			}
			catch (Exception ex)
			{
				this.textBoxLog.Text = m_sFile + ": " + ex.Message;
			}
			this.textBoxLog.SelectionStart = this.textBoxLog.TextLength;
			this.textBoxLog.ScrollToCaret();
		}
	}
}
