namespace Mirilix.Tab
{
	partial class SwFilePropertiesTab
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			this.buttonGlobalSettings = new System.Windows.Forms.Button();
			this.buttonCustomize = new System.Windows.Forms.Button();
			this.comboBoxConfiguration = new System.Windows.Forms.ComboBox();
			this.labelConfiguration = new System.Windows.Forms.Label();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.checkBoxEnable = new System.Windows.Forms.CheckBox();
			this.panelMain = new System.Windows.Forms.Panel();
			this.labelErrMessage = new System.Windows.Forms.Label();
			this.groupBoxFileProperties = new System.Windows.Forms.GroupBox();
			this.panelFooter = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelHeader.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.groupBoxFileProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonGlobalSettings
			// 
			this.buttonGlobalSettings.Location = new System.Drawing.Point( 544, 4 );
			this.buttonGlobalSettings.Name = "buttonGlobalSettings";
			this.buttonGlobalSettings.Size = new System.Drawing.Size( 124, 28 );
			this.buttonGlobalSettings.TabIndex = 3;
			this.buttonGlobalSettings.Text = "Global Settings";
			this.buttonGlobalSettings.Click += new System.EventHandler( this.ShowGlobalSettingsWindow );
			// 
			// buttonCustomize
			// 
			this.buttonCustomize.Location = new System.Drawing.Point( 408, 4 );
			this.buttonCustomize.Name = "buttonCustomize";
			this.buttonCustomize.Size = new System.Drawing.Size( 124, 28 );
			this.buttonCustomize.TabIndex = 2;
			this.buttonCustomize.Text = "Customize...";
			this.buttonCustomize.Click += new System.EventHandler( this.OnCustomize );
			// 
			// comboBoxConfiguration
			// 
			this.comboBoxConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxConfiguration.Location = new System.Drawing.Point( 248, 6 );
			this.comboBoxConfiguration.Name = "comboBoxConfiguration";
			this.comboBoxConfiguration.Size = new System.Drawing.Size( 144, 25 );
			this.comboBoxConfiguration.TabIndex = 1;
			this.comboBoxConfiguration.SelectedIndexChanged += new System.EventHandler( this.comboBoxConfiguration_SelectedIndexChanged );
			// 
			// labelConfiguration
			// 
			this.labelConfiguration.Location = new System.Drawing.Point( 144, 6 );
			this.labelConfiguration.Name = "labelConfiguration";
			this.labelConfiguration.Size = new System.Drawing.Size( 104, 25 );
			this.labelConfiguration.TabIndex = 0;
			this.labelConfiguration.Text = "Configuration:";
			this.labelConfiguration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelHeader
			// 
			this.panelHeader.Controls.Add( this.checkBoxEnable );
			this.panelHeader.Controls.Add( this.comboBoxConfiguration );
			this.panelHeader.Controls.Add( this.labelConfiguration );
			this.panelHeader.Controls.Add( this.buttonCustomize );
			this.panelHeader.Controls.Add( this.buttonGlobalSettings );
			this.panelHeader.Location = new System.Drawing.Point( 2, 16 );
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size( 683, 40 );
			this.panelHeader.TabIndex = 1;
			// 
			// checkBoxEnable
			// 
			this.checkBoxEnable.Location = new System.Drawing.Point( 16, 6 );
			this.checkBoxEnable.Name = "checkBoxEnable";
			this.checkBoxEnable.Size = new System.Drawing.Size( 80, 25 );
			this.checkBoxEnable.TabIndex = 0;
			this.checkBoxEnable.Text = "Enable";
			this.checkBoxEnable.CheckedChanged += new System.EventHandler( this.checkBoxEnable_CheckedChanged );
			// 
			// panelMain
			// 
			this.panelMain.AutoScroll = true;
			this.panelMain.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panelMain.Controls.Add( this.labelErrMessage );
			this.panelMain.Location = new System.Drawing.Point( 2, 58 );
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size( 683, 387 );
			this.panelMain.TabIndex = 2;
			// 
			// labelErrMessage
			// 
			this.labelErrMessage.Location = new System.Drawing.Point( 8, 80 );
			this.labelErrMessage.Name = "labelErrMessage";
			this.labelErrMessage.Size = new System.Drawing.Size( 664, 16 );
			this.labelErrMessage.TabIndex = 0;
			this.labelErrMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBoxFileProperties
			// 
			this.groupBoxFileProperties.Controls.Add( this.panelMain );
			this.groupBoxFileProperties.Controls.Add( this.panelHeader );
			this.groupBoxFileProperties.Location = new System.Drawing.Point( 16, 16 );
			this.groupBoxFileProperties.Name = "groupBoxFileProperties";
			this.groupBoxFileProperties.Size = new System.Drawing.Size( 688, 448 );
			this.groupBoxFileProperties.TabIndex = 3;
			this.groupBoxFileProperties.TabStop = false;
			this.groupBoxFileProperties.Text = "File Properties";
			this.groupBoxFileProperties.Paint += new System.Windows.Forms.PaintEventHandler( this.groupBoxFileProperties_Paint );
			// 
			// panelFooter
			// 
			this.panelFooter.Location = new System.Drawing.Point( 8, 472 );
			this.panelFooter.Name = "panelFooter";
			this.panelFooter.Size = new System.Drawing.Size( 683, 8 );
			this.panelFooter.TabIndex = 4;
			this.panelFooter.Visible = false;
			// 
			// SwFilePropertiesTab
			// 
			this.Controls.Add( this.panelFooter );
			this.Controls.Add( this.groupBoxFileProperties );
			this.Font = new System.Drawing.Font( "Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,  ( (byte)( 0 ) ) );
			this.Name = "SwFilePropertiesTab";
			this.panelHeader.ResumeLayout( false );
			this.panelMain.ResumeLayout( false );
			this.groupBoxFileProperties.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		#endregion

		private System.Windows.Forms.CheckBox checkBoxEnable;
		private System.Windows.Forms.Label labelConfiguration;
		private System.Windows.Forms.ComboBox comboBoxConfiguration;
		private System.Windows.Forms.Button buttonCustomize;
		private System.Windows.Forms.GroupBox groupBoxFileProperties;
		private System.Windows.Forms.Panel panelHeader;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Label labelErrMessage;
		private System.Windows.Forms.Button buttonGlobalSettings;
		private System.Windows.Forms.Panel panelFooter;
		private System.Collections.ArrayList hashTables;
		private int configIndex;
		private bool suspendRunTimeEvents;
		private bool m_bPropertyTab_Enabled = false;
		private System.Windows.Forms.ToolTip toolTip;
	}
}
