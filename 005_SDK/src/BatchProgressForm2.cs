/*
 * Shows progress for a queue of batch commands in a window that stays on top of other windows.
 * ShowCommands resets the pause and stop flags and adds one row per command. UpdateCommand
 * rewrites the status bar and the state of row 0, and RemoveFirstCommand drops row 0.
 * WaitWhilePaused keeps the form responsive while the Pause button holds it paused, then runs
 * ConfirmStop and returns true once the user has confirmed a stop. The Stop button and closing the
 * window only record a request; ConfirmStop turns it into the stopped state.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.SDK;
using Mirilix.SDK.Batch;

internal class BatchProgressForm2 : System.Windows.Forms.Form
{
    private System.Windows.Forms.StatusBar statusBar;
    private System.Windows.Forms.Panel buttonPanel;
    private System.Windows.Forms.Button stopButton;
    private System.Windows.Forms.StatusBarPanel countPanel;
    private System.Windows.Forms.StatusBarPanel messagePanel;
    private System.Windows.Forms.ListView listView;
    private System.Windows.Forms.ColumnHeader commandColumn;
    private System.Windows.Forms.ColumnHeader fileNameColumn;
    private System.Windows.Forms.Button pauseButton;
    private System.Windows.Forms.ColumnHeader statusColumn;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Set by the Stop button or a close attempt, and read and cleared by ConfirmStop, so each
    /// request leads to at most one confirmation dialog.
    /// </summary>
    private bool stopRequested;
    /// <summary>
    /// Toggled by PauseButtonClick; WaitWhilePaused loops for as long as it is true.
    /// </summary>
    private bool paused;
    /// <summary>
    /// True after the user confirms a stop; after that, UpdateCommand does nothing,
    /// RemoveFirstCommand leaves the message panel alone, and closing only hides the form.
    /// </summary>
    private bool stopped;

    public BatchProgressForm2()
    {
        InitializeComponent();
        stopped = false;
        paused = false;
        stopRequested = false;
    }

    protected override void Dispose ( bool disposing )
    {
        if ( disposing )
        {
            if ( components != null )
            {
                components.Dispose();
            }
        }

        base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( BatchProgressForm2 ) );
        this.listView = new System.Windows.Forms.ListView();
        this.commandColumn = new System.Windows.Forms.ColumnHeader();
        this.statusColumn = new System.Windows.Forms.ColumnHeader();
        this.fileNameColumn = new System.Windows.Forms.ColumnHeader();
        this.statusBar = new System.Windows.Forms.StatusBar();
        this.countPanel = new System.Windows.Forms.StatusBarPanel();
        this.messagePanel = new System.Windows.Forms.StatusBarPanel();
        this.buttonPanel = new System.Windows.Forms.Panel();
        this.pauseButton = new System.Windows.Forms.Button();
        this.stopButton = new System.Windows.Forms.Button();
        ( ( System.ComponentModel.ISupportInitialize )( this.countPanel ) ).BeginInit();
        ( ( System.ComponentModel.ISupportInitialize )( this.messagePanel ) ).BeginInit();
        this.buttonPanel.SuspendLayout();
        this.SuspendLayout();

        this.listView.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                    | System.Windows.Forms.AnchorStyles.Left )
                    | System.Windows.Forms.AnchorStyles.Right ) );
        this.listView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
                 this.commandColumn,
                 this.statusColumn,
                 this.fileNameColumn} );
        this.listView.FullRowSelect = true;
        this.listView.HideSelection = false;
        this.listView.Location = new System.Drawing.Point( 0, 0 );
        this.listView.MultiSelect = false;
        this.listView.Name = StringDecoder.Decode( "63).\u000C3?-" );
        this.listView.Size = new System.Drawing.Size( 414, 278 );
        this.listView.TabIndex = 0;
        this.listView.View = System.Windows.Forms.View.Details;

        this.commandColumn.Text = StringDecoder.Decode( "\u0019577;4>" );
        this.commandColumn.Width = 100;

        this.statusColumn.Text = StringDecoder.Decode( "\t.;./)" );

        this.fileNameColumn.Text = StringDecoder.Decode( "\u001C36?z\u0014;7?" );
        this.fileNameColumn.Width = 225;

        this.statusBar.Location = new System.Drawing.Point( 0, 308 );
        this.statusBar.Name = StringDecoder.Decode( ").;./)\u0018;(" );
        this.statusBar.Panels.AddRange( new System.Windows.Forms.StatusBarPanel[] {
                 this.countPanel,
                 this.messagePanel} );
        this.statusBar.ShowPanels = true;
        this.statusBar.Size = new System.Drawing.Size( 410, 24 );
        this.statusBar.TabIndex = 2;
        this.messagePanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
        this.messagePanel.Width = 294;

        this.buttonPanel.Controls.Add( this.pauseButton );
        this.buttonPanel.Controls.Add( this.stopButton );
        this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.buttonPanel.Location = new System.Drawing.Point( 0, 280 );
        this.buttonPanel.Name = StringDecoder.Decode( "*;4?6k" );
        this.buttonPanel.Size = new System.Drawing.Size( 410, 28 );
        this.buttonPanel.TabIndex = 3;

        this.pauseButton.Dock = System.Windows.Forms.DockStyle.Left;
        this.pauseButton.Location = new System.Drawing.Point( 0, 0 );
        this.pauseButton.Name = StringDecoder.Decode( "8/..54\n;/)?\u001954.34/?" );
        this.pauseButton.Size = new System.Drawing.Size( 101, 28 );
        this.pauseButton.TabIndex = 1;
        this.pauseButton.Text = StringDecoder.Decode( "\n;/)?" );
        this.pauseButton.Click += new System.EventHandler( this.PauseButtonClick );

        this.stopButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.stopButton.Location = new System.Drawing.Point( 104, 0 );
        this.stopButton.Name = StringDecoder.Decode( "8/..54\u00196?;(" );
        this.stopButton.Size = new System.Drawing.Size( 306, 28 );
        this.stopButton.TabIndex = 0;
        this.stopButton.Text = StringDecoder.Decode( "" );
        this.stopButton.Click += new System.EventHandler( this.StopButtonClick );

        this.AutoScaleBaseSize = new System.Drawing.Size( 7, 18 );
        this.ClientSize = new System.Drawing.Size( 410, 332 );
        this.Controls.Add( this.buttonPanel );
        this.Controls.Add( this.statusBar );
        this.Controls.Add( this.listView );
        this.Font = new System.Drawing.Font( StringDecoder.Decode( "\u001B(3;6" ), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( StringDecoder.Decode( "~.23)t\u0013954" ) ) ) );
        this.MaximizeBox = false;
        this.Name = StringDecoder.Decode( "\u0018;.92\n(59?))\u001C5(7" );
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = StringDecoder.Decode( "\u0018;.92z\n(59?))" );
        this.TopMost = true;

        this.Closing += new System.ComponentModel.CancelEventHandler( this.ProgressFormClosing );

        ( ( System.ComponentModel.ISupportInitialize )( this.countPanel ) ).EndInit();
        ( ( System.ComponentModel.ISupportInitialize )( this.messagePanel ) ).EndInit();
        this.buttonPanel.ResumeLayout( false );
        this.ResumeLayout( false );
    }

    private void StopButtonClick ( object sender, System.EventArgs e )
    {
        stopRequested = true;;

        // While paused, WaitWhilePaused is still looping and has not reached ConfirmStop, so the
        // question is asked now; confirming also clears paused, which ends that loop.
        if ( paused )
        {
            ConfirmStop();
        }
    }

    public void ShowCommands ( Queue commands )
    {
        //  reset flags
        stopRequested = false;
        stopped = false;
        paused = false;
        
        // A previous run may have left the button showing the paused label, so the unpaused label
        // is restored.
        pauseButton.Text = StringDecoder.Decode( "\n;/)?" );

        //  set the list items
        listView.Items.Clear();
        System.Windows.Forms.ListViewItem item = null;
        // The queue is enumerated without being dequeued, so row 0 matches the head command, which
        // UpdateCommand and RemoveFirstCommand rely on.
        foreach ( BatchCommand command in commands )
        {
            item = new System.Windows.Forms.ListViewItem( command.ToString() );
            item.SubItems.Add( command.StateString() );
            item.SubItems.Add( System.IO.Path.GetFileName( command.FileName ) );
            listView.Items.Add( item );
        }

        Show();
        Refresh();
    }

    public void UpdateCommand ( BatchCommand command )
    {
        // Row 0 is updated without checking that it belongs to the command passed in.
        if ( !stopped && listView.Items.Count > 0 )
        {
            //  update the status bar
            statusBar.Panels[ 0 ].Text = listView.Items.Count.ToString() + StringDecoder.Decode( "z\u001C36?)" );
            statusBar.Panels[ 1 ].Text = command.ToString() + StringDecoder.Decode( "z" ) + System.IO.Path.GetFileName( command.FileName );

            //  update the item state
            ListViewItem item = listView.Items[ 0 ];
            item.SubItems[ 1 ].Text = command.StateString();

            //  redraw the window
            Refresh();
        }
    }

    public void RemoveFirstCommand()
    {
        // At least one row must exist, because RemoveAt(0) on an empty list throws.
        listView.Items.RemoveAt( 0 );

        if ( !stopped )
        {
            statusBar.Panels[ 1 ].Text = StringDecoder.Decode( "" );
        }
    }

    private void ConfirmStop()
    {
        // If the user answers Cancel, stopped stays false and the batch carries on; a later
        // request asks again.
        bool requested = stopRequested;
        stopRequested = false;

        if ( requested )
        {
            DialogResult result = System.Windows.Forms.MessageBox.Show( this, StringDecoder.Decode( "" ),
                                                                   StringDecoder.Decode( "\t.5*z\u0018;.92{" ), MessageBoxButtons.OKCancel, MessageBoxIcon.Question );

            stopped = ( result == DialogResult.OK );

            if ( stopped )
            {
                // Clearing paused lets the wait loop exit when the stop was confirmed from the
                // Stop button during a pause.
                paused = false;
            }
        }
    }

    public bool WaitWhilePaused()
    {
        if ( paused && listView.Items.Count > 0 )
        {
            listView.Items[ 0 ].SubItems[ 1 ].Text = StringDecoder.Decode( "\n;/)?" );
        }

        while ( paused )
        {
            // Sleeping 50 ms and then calling DoEvents lets Pause, Stop and close clicks be
            // handled while the caller waits.
            System.Threading.Thread.Sleep( 50 );
            System.Windows.Forms.Application.DoEvents();
        }

        ConfirmStop();
        return stopped;
    }

    private void PauseButtonClick ( object sender, System.EventArgs e )
    {
        paused = !paused;

        //  update the button text
        if ( paused )
        {
            pauseButton.Text = StringDecoder.Decode( "\u001954.34/?" );
        }
        else
        {
            pauseButton.Text = StringDecoder.Decode( "\n;/)?" );
        }
    }

    private void ProgressFormClosing ( object sender, System.ComponentModel.CancelEventArgs e )
    {
        // Closing is always cancelled, so the form is only hidden and can be shown again by
        // ShowCommands; before a stop, a close attempt counts as a stop request.
        e.Cancel = true;

        if ( !stopped )
        {
            stopRequested = true;
            ConfirmStop();
        }
        else
        {
            Hide();
        }
    }
}
