/*
 * Shows a modal summary of a batch run. Reset clears the tallies and the list, AddCommand is
 * called once for each finished BatchCommand to count it and perhaps list it, and ShowWithSummary
 * picks an icon and a message from the tallies, fills the status bar and opens the dialog. The
 * three counters are fields shared by these methods and keep growing until Reset runs, so a reused
 * form needs Reset before each run.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.SDK.Batch;

internal class BatchProgressForm : Form
	{
	/// <summary>
	/// Filled by AddCommand and read by ShowWithSummary; errorCount and warningCount come from the
	/// message prefix, not from CommandState.
	/// </summary>
	private int errorCount, warningCount, commandCount;

	private System.Windows.Forms.StatusBar statusBar;
	private System.Windows.Forms.Panel panelTop;
	private System.Windows.Forms.Button btnClose;
	private System.Windows.Forms.Label lblResult;
	private System.Windows.Forms.Panel panelBottom;
	private System.Windows.Forms.ListView lvwCommands;
	private System.Windows.Forms.ColumnHeader columnHeader1;
	private System.Windows.Forms.ColumnHeader columnHeader2;
	private System.Windows.Forms.ColumnHeader columnHeader3;
	private System.Windows.Forms.StatusBarPanel statusBarPanel;
	private System.Windows.Forms.ImageList imageListLarge;
	private System.Windows.Forms.Label pictureBox;
	private System.Windows.Forms.ImageList imageListSmall;
	private System.ComponentModel.IContainer components;

	public BatchProgressForm()
		{
		InitializeComponent();
		}

	protected override void Dispose(bool disposing)
		{
		if(disposing)
			{
			if(components != null)
				{
				components.Dispose();
				}
			}
		base.Dispose(disposing);
		}

	void InitializeComponent()
		{
		this.components = new Container();
		ResourceManager resources = new ResourceManager(typeof(BatchProgressForm));
		this.statusBar = new StatusBar();
		this.statusBarPanel = new StatusBarPanel();
		this.panelTop = new Panel();
		this.pictureBox = new Label();
		this.imageListLarge = new ImageList(this.components);
		this.lblResult = new Label();
		this.btnClose = new Button();
		this.panelBottom = new Panel();
		this.lvwCommands = new ListView();
		this.columnHeader1 = new ColumnHeader();
		this.columnHeader2 = new ColumnHeader();
		this.columnHeader3 = new ColumnHeader();
		this.imageListSmall = new ImageList(this.components);

		((ISupportInitialize)(this.statusBarPanel)).BeginInit();
		this.panelTop.SuspendLayout();
		this.panelBottom.SuspendLayout();
		this.SuspendLayout();

		// 
		// statusBar
		// 
		this.statusBar.Location = new System.Drawing.Point(0, 246);
		this.statusBar.Name = StringDecoder.Decode(").;./)\u0018;(");
		this.statusBar.Panels.AddRange(new StatusBarPanel[] { this.statusBarPanel });
		this.statusBar.ShowPanels = true;
		this.statusBar.Size = new System.Drawing.Size(504, 22);
		this.statusBar.TabIndex = 2;
		// 
		// statusBarPanel
		// 
		this.statusBarPanel.AutoSize = StatusBarPanelAutoSize.Spring;
		this.statusBarPanel.Width = 488;

		// 
		// panelTop
		// 
		this.panelTop.Controls.Add(this.pictureBox);
		this.panelTop.Controls.Add(this.lblResult);
		this.panelTop.Controls.Add(this.btnClose);
		this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
		this.panelTop.Location = new System.Drawing.Point(0, 0);
		this.panelTop.Name = StringDecoder.Decode("*;4?6\u000E5*");
		this.panelTop.Size = new System.Drawing.Size(504, 48);
		this.panelTop.TabIndex = 0;
		// 
		// pictureBox
		// 
		this.pictureBox.ImageIndex = 0;
		this.pictureBox.ImageList = this.imageListLarge;
		this.pictureBox.Location = new System.Drawing.Point(16, 12);
		this.pictureBox.Name = StringDecoder.Decode("6;8?6\u00137;=?");
		this.pictureBox.Size = new System.Drawing.Size(32, 32);
		this.pictureBox.TabIndex = 2;
		// 
		// imageListLarge
		// 
		this.imageListLarge.ColorDepth = ColorDepth.Depth32Bit;
		this.imageListLarge.ImageSize = new System.Drawing.Size(32, 32);
		this.imageListLarge.ImageStream = (ImageListStreamer)(resources.GetObject("imageList2.ImageStream"));
		this.imageListLarge.TransparentColor = System.Drawing.Color.Fuchsia;

		// 
		// lblResult
		// 
		this.lblResult.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.lblResult.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.lblResult.Location = new System.Drawing.Point(56, 12);
		this.lblResult.Name = StringDecoder.Decode("6;8?6\u0017?));=?");
		this.lblResult.Size = new System.Drawing.Size(344, 32);
		this.lblResult.TabIndex = 0;
		// 
		// btnClose
		// 
		this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.btnClose.Location = new System.Drawing.Point(412, 12);
		this.btnClose.Name = StringDecoder.Decode("8/..54\u001965)?");
		this.btnClose.Size = new System.Drawing.Size(82, 28);
		this.btnClose.TabIndex = 1;
		this.btnClose.Text = StringDecoder.Decode("\u001965)?");
		this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

		// 
		// panelBottom
		// 
		this.panelBottom.Controls.Add(this.lvwCommands);
		this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
		this.panelBottom.Location = new System.Drawing.Point(0, 48);
		this.panelBottom.Name = StringDecoder.Decode("*;4?6\u001E?.;36");
		this.panelBottom.Size = new System.Drawing.Size(504, 198);
		this.panelBottom.TabIndex = 1;
		// 
		// lvwCommands
		// 
		this.lvwCommands.Anchor = System.Windows.Forms.AnchorStyles.Top |
			System.Windows.Forms.AnchorStyles.Bottom |
			System.Windows.Forms.AnchorStyles.Left |
			System.Windows.Forms.AnchorStyles.Right;
		this.lvwCommands.Columns.AddRange(new ColumnHeader[]
			{
			this.columnHeader1, this.columnHeader2, this.columnHeader3
			});
		this.lvwCommands.FullRowSelect = true;
		this.lvwCommands.Location = new System.Drawing.Point(8, 8);
		this.lvwCommands.Name = StringDecoder.Decode("63).\u000C3?-\u0008?)/6.)");
		this.lvwCommands.Size = new System.Drawing.Size(488, 184);
		this.lvwCommands.SmallImageList = this.imageListSmall;
		this.lvwCommands.TabIndex = 0;
		this.lvwCommands.View = System.Windows.Forms.View.Details;
		// 
		// columnHeader1
		// 
		this.columnHeader1.Text = StringDecoder.Decode("\u0013.?7");
		this.columnHeader1.Width = 150;
		// 
		// columnHeader2
		// 
		this.columnHeader2.Text = StringDecoder.Decode("\u001B9.354");
		this.columnHeader2.Width = 80;
		// 
		// columnHeader3
		// 
		this.columnHeader3.Text = StringDecoder.Decode("\u0008?)/6.");
		this.columnHeader3.Width = 400;

		// 
		// imageListSmall
		// 
		this.imageListSmall.ColorDepth = ColorDepth.Depth32Bit;
		this.imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
		this.imageListSmall.ImageStream = (ImageListStreamer)(resources.GetObject("imageList3.ImageStream"));
		this.imageListSmall.TransparentColor = System.Drawing.Color.Fuchsia;

		// 
		// BatchProgressForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
		this.ClientSize = new System.Drawing.Size(504, 268);
		this.Controls.Add(this.panelBottom);
		this.Controls.Add(this.panelTop);
		this.Controls.Add(this.statusBar);
		this.Font = new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9f, System.Drawing.FontStyle.Regular,
			System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.Icon = (System.Drawing.Icon)(resources.GetObject(StringDecoder.Decode("~.23)t\u0013954")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.MinimumSize = new System.Drawing.Size(512, 300);
		this.Name = StringDecoder.Decode("\u0018;.92\u001957*6?.?\u001C5(7");
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "";

		((ISupportInitialize)(this.statusBarPanel)).EndInit();
		this.panelTop.ResumeLayout(false);
		this.panelBottom.ResumeLayout(false);
		this.ResumeLayout(false);
		}

	
	private void btnClose_Click(object sender, EventArgs e)
		{
		Close();
		}

	public void Reset()
		{
		errorCount = 0;
		warningCount = 0;
		this.commandCount = 0;
		lvwCommands.Items.Clear();

		pictureBox.ImageIndex = 0;
		lblResult.Text = "";
		statusBar.Panels[0].Text = "";
		}

	public void AddCommand(BatchCommand pBatchCommand)
		{
		// ErrorMessage must not be null, because StartsWith is called on it directly; the first
		// prefix that matches wins, so a message counts as an error or a warning, never both.
		string errorMessage = pBatchCommand.ErrorMessage;
		if(errorMessage.StartsWith(StringDecoder.Decode("\u001F((")))
			{
			errorCount++;
			}
		else if(errorMessage.StartsWith(StringDecoder.Decode("\r;(4")))
			{
			warningCount++;
			}

		// Every command is counted, but only those in CMD_ERROR state get a row, so the list can
		// hold fewer rows than commandCount.
		this.commandCount++;

		if(pBatchCommand.CommandState == BatchCommandState.CMD_ERROR)
			{
			lvwCommands.Items.Add(new ErrorItem(pBatchCommand));
			}

		}

	public DialogResult ShowWithSummary(IWin32Window pOwner)
		{
		// Errors take precedence over warnings: with 2 errors and 5 warnings the icon index is 2,
		// the same index ErrorItem gives an error row.
		if(errorCount > 0)
			{
			pictureBox.ImageIndex = 2;
			lblResult.Text = StringDecoder.Decode("ᏉᏮ℔ℸℴℲℰℴ℔Ꭼ᏶℔Ꭿ℞ℳℬℳℨ℞℔ᏩᏮᏰᏵ℔Ꭻ℔ᎯᏲᏰℽ");
			}
		else if(warningCount > 0)
			{
			pictureBox.ImageIndex = 1;
			lblResult.Text = StringDecoder.Decode("ᏉᎻℸℶℶℾ℔ℸℯ℔Ꭿ℞ℳℬℳℨ℞℔ᏩᏮᏰᏵ℔Ꭻ℔ᎯᏲᏰℽ");
			}
		else
			{
			pictureBox.ImageIndex = 0;
			lblResult.Text = StringDecoder.Decode("ᏉᏠᏮᏲᏳ℔ℳℿᏩᏰ℔Ꭿ℞ℳℬℳℨ℞ℷ");
			}

		statusBar.Panels[0].Text = this.commandCount.ToString() + " " + StringDecoder.Decode("℞Ꭿ℞") + " " + warningCount.ToString() +
			StringDecoder.Decode("z-;(434=r)saz") + errorCount.ToString() + " " + StringDecoder.Decode("Ꭿℷ");

		return ShowDialog(pOwner);
		}

	#region class ErrorItem
	internal class ErrorItem : ListViewItem
		{
		
		/// <summary>
		/// Uses the same prefix test as AddCommand to pick small image 2, 1 or 0, then fills the
		/// columns with the file name without its directory, the command's ToString text and the
		/// message.
		/// </summary>
		public ErrorItem(BatchCommand pBatchCommand)
			{
			string commandMessage = pBatchCommand.ErrorMessage;
			if(commandMessage.StartsWith(StringDecoder.Decode("\u001F((")))
				{
				ImageIndex = 2;
				}
			else if(commandMessage.StartsWith(StringDecoder.Decode("\r;(4")))
				{
				ImageIndex = 1;
				}
			else
				{
				ImageIndex = 0;
				}

			Text = System.IO.Path.GetFileName(pBatchCommand.FileName);
			SubItems.Add(pBatchCommand.ToString());
			SubItems.Add(commandMessage);
			}
		}
	#endregion
	}
