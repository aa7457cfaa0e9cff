/*
 * Countdown window. A 250 ms timer starts whenever the form is activated and stops when it closes.
 * Each tick shows the whole seconds left until Deadline and closes the form once the deadline has
 * passed or MicroBrewForm.idleReady is false; Cancel closes it at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

public class DelayMessageBox : System.Windows.Forms.Form
{
	/// <summary>
	/// Defaults to DateTime's default value, which lies in the past, so Deadline must be set before
	/// showing or the first tick closes the form.
	/// </summary>
	private DateTime dateTime;
	private Button AbortButton;
	private Label MessageLabel;
	private Label TimerLabel;
	private TextBox TimerTextBox;
	private Label Label;
	private System.Windows.Forms.Timer CountDownTimer;
	private System.ComponentModel.IContainer components;

	public DelayMessageBox()
	{
		InitializeComponent();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	public DateTime Deadline
	{
		get { return dateTime; }
		set { dateTime = value; }
	}

	protected override void OnActivated(EventArgs e)
	{
		CountDownTimer.Enabled = true;
		base.OnActivated(e);
	}

	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		CountDownTimer.Enabled = false;
		base.OnClosing(e);
	}

	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DelayMessageBox));
		this.AbortButton = new System.Windows.Forms.Button();
		this.MessageLabel = new System.Windows.Forms.Label();
		this.TimerLabel = new System.Windows.Forms.Label();
		this.TimerTextBox = new System.Windows.Forms.TextBox();
		this.Label = new System.Windows.Forms.Label();
		this.CountDownTimer = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		//
		// AbortButton
		//
		this.AbortButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.AbortButton.Location = new System.Drawing.Point(272, 226);
		this.AbortButton.Name = "AbortButton";
		this.AbortButton.TabIndex = 4;
		this.AbortButton.Text = "Cancel";
		this.AbortButton.Click += new System.EventHandler(this.AbortButton_Click);
		//
		// MessageLabel
		//
		this.MessageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.MessageLabel.Location = new System.Drawing.Point(16, 48);
		this.MessageLabel.Name = "MessageLabel";
		this.MessageLabel.Size = new System.Drawing.Size(328, 160);
		this.MessageLabel.TabIndex = 1;
		this.MessageLabel.Text = "Stapler is waiting for an external program to finish.  Please switch to the applica" +
			"tion and respond to any message dialogs.";
		//
		// TimerLabel
		//
		this.TimerLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.TimerLabel.Location = new System.Drawing.Point(16, 226);
		this.TimerLabel.Name = "TimerLabel";
		this.TimerLabel.Size = new System.Drawing.Size(64, 23);
		this.TimerLabel.TabIndex = 2;
		this.TimerLabel.Text = "Time Left:";
		//
		// TimerTextBox
		//
		this.TimerTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.TimerTextBox.Location = new System.Drawing.Point(80, 226);
		this.TimerTextBox.Name = "TimerTextBox";
		this.TimerTextBox.ReadOnly = true;
		this.TimerTextBox.Size = new System.Drawing.Size(88, 20);
		this.TimerTextBox.TabIndex = 3;
		this.TimerTextBox.Text = "";
		//
		// Label
		//
		this.Label.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.Label.Location = new System.Drawing.Point(16, 16);
		this.Label.Name = "Label";
		this.Label.Size = new System.Drawing.Size(328, 24);
		this.Label.TabIndex = 0;
		this.Label.Text = "Closing this window cause Stapler to stop waiting.";
		//
		// CountDownTimer
		//
		this.CountDownTimer.Interval = 250;
		this.CountDownTimer.Tick += new System.EventHandler(this.CountDownTimer_Tick);
		//
		// DelayMessageBox
		//
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(360, 263);
		this.Controls.Add(this.Label);
		this.Controls.Add(this.TimerTextBox);
		this.Controls.Add(this.TimerLabel);
		this.Controls.Add(this.MessageLabel);
		this.Controls.Add(this.AbortButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DelayMessageBox";
		this.Text = "Stapler - Work in Progress";
		this.ResumeLayout(false);
	}
	#endregion

	private void CountDownTimer_Tick(object sender, EventArgs e)
	{
		try
		{
			TimeSpan t = dateTime.Subtract(DateTime.Now);

			if (t.TotalMilliseconds <= 0.0 || !MicroBrewForm.idleReady)
				Close( );
			System.Text.StringBuilder s = new System.Text.StringBuilder( );
			// The cast truncates toward zero, so 4.8 seconds left shows "4" and the last fraction
			// of a second shows "0".
			s.Append((int) t.TotalSeconds);
			TimerTextBox.Text = s.ToString( );
		}
		catch (Exception x)
		{
			AppHost.Logger.Err("DelayMessageBox.CountDownTimer_Tick", null, x);
		}
	}

	private void AbortButton_Click(object sender, EventArgs e)
	{
		Close( );
	}
}
