using Mirilix.SDK;
using Mirilix.SDK.GUI;

namespace FTPClientApp
{
	/// <summary>
	/// Summary description for FormFTPControl.
	/// </summary>
	public partial class FormFTPControl
	{
		private FTPControl          ftpControl;
		private System.Windows.Forms.Button buttonConnect;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Timer  updateTimer;
		private System.ComponentModel.IContainer components;

		public FormFTPControl()
		{
            Clear();
            InitializeComponent();
            // 2009.08.26
            log = FormRalroZo.log;
            this.ftpControl.Log = FormRalroZo.log;
            this.ftpControl.Switch();
        }


		// overrides form member
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormFTPControl));
            this.ftpControl = new Mirilix.SDK.GUI.FTPControl();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // ftpControl
            // 
            this.ftpControl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ftpControl.Location = new System.Drawing.Point(0, 0);
            this.ftpControl.Log = null;
            this.ftpControl.Name = "ftpControl";
            this.ftpControl.Size = new System.Drawing.Size(608, 528);
            this.ftpControl.TabIndex = 2;
            this.ftpControl.OnSend += new Mirilix.SDK.GUI.OnSendDelegate(this.OnSend);
            this.ftpControl.OnButtonValid += new Mirilix.SDK.GUI.OnButtonValidDelegate(this.FTPControl_OnButtonValid);
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(328, 536);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(80, 28);
            this.buttonConnect.TabIndex = 3;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.Click += new System.EventHandler(this.ButtonConnect_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(424, 536);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 28);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(520, 536);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 28);
            this.buttonHelp.TabIndex = 5;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(this.ButtonHelp_Click);
            // 
            // updateTimer
            // 
            this.updateTimer.Interval = 250;
            // 
            // FormFTPControl
            // 
            this.AcceptButton = this.buttonConnect;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(608, 576);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.ftpControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFTPControl";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RalroZo";
            this.ResumeLayout(false);

        }



	}  //  end public partial class FormFTPControl : System.Windows.Forms.Form
}  //  end namespace FTPClientApp
