using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	/// <summary>
	/// Modal progress dialog: ProgressShow runs the work once the dialog shows, passing the dialog
	/// as its IProgressCallback, and returns when the work has called End().
	/// </summary>
	public class FormProgress : Form, IProgressCallback
	{
		private Label labelText;
		private ProgressBar progressBar;
		private Button buttonCancel;

		private WaitCallback m_oWork;
		private volatile bool m_bAborting;
		private volatile bool m_bEnded;
		private volatile int m_iResult;
		private double m_dValue;

		public FormProgress()
		{
			InitializeComponent();
		}

		//-----------------------------------------------------------------------------------
		public static FormProgress ProgressShow(IWin32Window pOwner, WaitCallback pWork, string pTitle)
		{
			FormProgress form = new FormProgress();
			form.Text = pTitle;
			form.m_oWork = pWork;
			form.ShowDialog(pOwner);
			return form;
		}

		public static void SetText(IProgressCallback pCallback, string pText)
		{
			if (pCallback != null)
				pCallback.SetText(pText);
		}

		public static void Inc(IProgressCallback pCallback, int pValue)
		{
			if (pCallback != null)
				pCallback.Increment(pValue);
		}

		//-----------------------------------------------------------------------------------
		#region IProgressCallback

		public int Result
		{
			get { return m_iResult; }
			set { m_iResult = value; }
		}

		public bool IsAborting
		{
			get { return m_bAborting; }
		}

		public void Begin(int pMin, int pMax)
		{
			RunOnForm(delegate
			{
				progressBar.Minimum = pMin;
				progressBar.Maximum = pMax;
				progressBar.Value = pMin;
				m_dValue = pMin;
			});
		}

		public void SetText(string pText)
		{
			RunOnForm(delegate { labelText.Text = pText; });
		}

		public void Increment(double pValue)
		{
			RunOnForm(delegate
			{
				m_dValue = Math.Min(progressBar.Maximum, m_dValue + pValue);
				progressBar.Value = (int)m_dValue;
			});
		}

		// Closes the dialog after whatever the work has already queued on the form's thread
		public void End()
		{
			m_bEnded = true;
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(Close));
		}

		#endregion

		//-----------------------------------------------------------------------------------
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// the work runs on the dialog's thread, pumping it through Application.DoEvents as the callers do
			// (Mono's Windows Forms is not safe for DoEvents from a second thread)
			BeginInvoke(new MethodInvoker(delegate { m_oWork(this); }));
		}

		// The window only closes when the work has ended; closing it earlier asks the work to stop
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!m_bEnded)
			{
				e.Cancel = true;
				Abort();
			}
			base.OnFormClosing(e);
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Abort();
		}

		private void Abort()
		{
			m_bAborting = true;
			buttonCancel.Enabled = false;
			labelText.Text = "Cancelling...";
		}

		private void RunOnForm(MethodInvoker pAction)
		{
			if (InvokeRequired)
				BeginInvoke(pAction);
			else
				pAction();
		}

		private void InitializeComponent()
		{
			this.labelText = new Label();
			this.progressBar = new ProgressBar();
			this.buttonCancel = new Button();
			this.SuspendLayout();

			this.labelText.Location = new Point(12, 12);
			this.labelText.Size = new Size(336, 20);
			this.labelText.Name = "labelText";

			this.progressBar.Location = new Point(12, 36);
			this.progressBar.Size = new Size(336, 20);
			this.progressBar.Name = "progressBar";

			this.buttonCancel.Location = new Point(273, 66);
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(360, 100);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "FormProgress";
			this.ResumeLayout(false);
		}
	}
}
