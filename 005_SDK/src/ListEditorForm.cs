/*
 * Provides a modal dialog for editing a list of plug-in items taken from an ItemSource. EditItems
 * fills the ListView from the source, shows the dialog and, only on OK, calls source.ajk() and
 * then hands every remaining row back through source.ᐁ(item) in list order. Add, Edit (or a
 * double-click) and Remove change only the ListView. Add and Edit open an ItemEditorForm through
 * ShowItemEditor, which leaves its result in editedItem. The Edit and Remove buttons are enabled
 * only while a row is selected, and the rows are cleared after every EditItems call so the form
 * can be used again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Mirilix.SDK;
using Mirilix.SDK.Batch;

/// <summary>
/// This dialog contains a list of items used by a plug-in.  The user can add,
/// edit or remove items.
/// </summary>
internal class ListEditorForm : System.Windows.Forms.Form
{
    /// <summary>
    /// A required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public ListEditorForm()
    {
        //
        // Required for Windows Form Designer support
        //
        plugin = null;
        InitializeComponent();

        // The columns are added after InitializeComponent, with widths of 450, 50 and 50 pixels.
        listView.Columns.Add( StringDecoder.Decode( "\t.;7*" ), 450, HorizontalAlignment.Left );
        listView.Columns.Add( StringDecoder.Decode( "\u0002" ), 50, HorizontalAlignment.Left );
        listView.Columns.Add( StringDecoder.Decode( "\u0003" ), 50, HorizontalAlignment.Left );
        editedItem = null;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose ( bool disposing )
    {
        if ( disposing )
        {
            if ( components != null )
            {
                components.Dispose();
            }
        }

        base.Dispose ( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( ListEditorForm ) );
        this.groupBox = new System.Windows.Forms.GroupBox();
        this.removeButton = new System.Windows.Forms.Button();
        this.editButton = new System.Windows.Forms.Button();
        this.addButton = new System.Windows.Forms.Button();
        this.listView = new System.Windows.Forms.ListView();
        this.imageList = new System.Windows.Forms.ImageList( this.components );
        this.helpButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.okButton = new System.Windows.Forms.Button();
        this.groupBox.SuspendLayout();
        this.SuspendLayout();

        this.groupBox.Controls.Add( this.removeButton );
        this.groupBox.Controls.Add( this.editButton );
        this.groupBox.Controls.Add( this.addButton );
        this.groupBox.Controls.Add( this.listView );
        this.groupBox.Location = new System.Drawing.Point( 16, 16 );
        this.groupBox.Name = StringDecoder.Decode( "=(5/*\u00185\"\u000E?\".\t.;7*)" );
        this.groupBox.Size = new System.Drawing.Size( 688, 448 );
        this.groupBox.TabIndex = 3;
        this.groupBox.TabStop = false;
        this.groupBox.Text = StringDecoder.Decode( "\u000E?\".z\t.;7*)" );

        this.removeButton.Location = new System.Drawing.Point( 584, 400 );
        this.removeButton.Name = StringDecoder.Decode( "8/..54\u001E?6?.?" );
        this.removeButton.Size = new System.Drawing.Size( 82, 28 );
        this.removeButton.TabIndex = 3;
        this.removeButton.Text = StringDecoder.Decode( "|\u001E?6?.?" );
        this.removeButton.Click += new System.EventHandler( this.RemoveButtonClick );

        this.editButton.Location = new System.Drawing.Point( 488, 400 );
        this.editButton.Name = StringDecoder.Decode( "8/..54\u00175>3<#" );
        this.editButton.Size = new System.Drawing.Size( 82, 28 );
        this.editButton.TabIndex = 2;
        this.editButton.Text = StringDecoder.Decode( "" );
        this.editButton.Click += new System.EventHandler( this.EditButtonClick );

        this.addButton.Location = new System.Drawing.Point( 392, 400 );
        this.addButton.Name = StringDecoder.Decode( "8/..54\u001B>>" );
        this.addButton.Size = new System.Drawing.Size( 82, 28 );
        this.addButton.TabIndex = 1;
        this.addButton.Text = StringDecoder.Decode( "" );
        this.addButton.Click += new System.EventHandler( this.AddButtonClick );

        this.listView.FullRowSelect = true;
        this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.listView.Location = new System.Drawing.Point( 24, 40 );
        this.listView.MultiSelect = false;
        this.listView.Name = StringDecoder.Decode( "63).\u000C3?-" );
        this.listView.Size = new System.Drawing.Size( 640, 344 );
        this.listView.StateImageList = this.imageList;
        this.listView.TabIndex = 0;
        this.listView.View = System.Windows.Forms.View.Details;
        this.listView.DoubleClick += new System.EventHandler( this.ListViewDoubleClick );
        this.listView.SelectedIndexChanged += new System.EventHandler( this.ListViewSelectedIndexChanged );

        this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
        this.imageList.ImageSize = new System.Drawing.Size( 16, 16 );
        this.imageList.ImageStream = ( ( System.Windows.Forms.ImageListStreamer )( resources.GetObject( StringDecoder.Decode( ""  ) ) ) );
        this.imageList.TransparentColor = System.Drawing.Color.Magenta;

        this.helpButton.Location = new System.Drawing.Point( 616, 480 );
        this.helpButton.Name = StringDecoder.Decode( "8/..54\u0012?6*" );
        this.helpButton.Size = new System.Drawing.Size( 82, 28 );
        this.helpButton.TabIndex = 6;
        this.helpButton.Text = StringDecoder.Decode( "\u0012?6*" );
        this.helpButton.Click += new System.EventHandler( this.HelpButtonClick );

        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point( 520, 480 );
        this.cancelButton.Name = StringDecoder.Decode( "8/..54\u0019;49?6" );
        this.cancelButton.Size = new System.Drawing.Size( 82, 28 );
        this.cancelButton.TabIndex = 5;
        this.cancelButton.Text = StringDecoder.Decode( "\u0019;49?6" );

        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okButton.Location = new System.Drawing.Point( 424, 480 );
        this.okButton.Name = StringDecoder.Decode( "8/..54\u00151" );
        this.okButton.Size = new System.Drawing.Size( 82, 28 );
        this.okButton.TabIndex = 4;
        this.okButton.Text = StringDecoder.Decode( "\u00151" );

        this.AcceptButton = this.okButton;
        this.AutoScaleBaseSize = new System.Drawing.Size( 7, 18 );
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size( 714, 522 );
        this.Controls.Add( this.helpButton );
        this.Controls.Add( this.cancelButton );
        this.Controls.Add( this.okButton );
        this.Controls.Add( this.groupBox );
        this.Font = new System.Drawing.Font( StringDecoder.Decode( "\u001B(3;6" ), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( StringDecoder.Decode( "~.23)t\u0013954"  ) ) ) );
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringDecoder.Decode( "\u0018;.92\t.;7*\u001C5(7" );
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = StringDecoder.Decode( "\t.;7*)" );

        this.groupBox.ResumeLayout( false );
        this.ResumeLayout( false );
    }

    /// <summary>
    ///  Shows the items of the given source for editing and stores the edited
    ///  list in the source when the dialog is accepted.
    /// </summary>
    public bool EditItems( IWin32Window owner, APlugin pluginValue, ItemSource source )
    {
        // The plug-in is kept for ShowItemEditor, which passes it to each ItemEditorForm.
        plugin = pluginValue;
        itemSource = source;

        //  update button states
        UpdateButtons();

        //  populate the dialog
        bool accepted = false;

        // Each row is the ajs() result for the source entry at that index, cast to ListViewItem.
        for ( int index = 0; index < source.ᐁ(); index++ )
        {
            listView.Items.Add( ( ListViewItem )source.ajn( index ).ajs() );
        }

        // All edits so far live only in the ListView, so Cancel leaves the source untouched.
        if ( ShowDialog( owner ) == DialogResult.OK )
        {
            //  commit changes
            source.ajk();

            // Rows are written in their current order, so an item added by AddItem ends up last in
            // the source.
            foreach ( PluginItem item in listView.Items )
            {
                source.ᐁ( item );
            }

            accepted = true;
        }

        // Clearing the rows keeps a later EditItems call from showing leftover items.
        listView.Items.Clear();
        System.Windows.Forms.Application.DoEvents();

        return accepted;
    }

    /// <summary>
    ///  Updates the state of the Edit and Remove buttons.
    /// </summary>
    public void UpdateButtons()
    {
        // Both buttons act on the first selected row, so they stay disabled until a selection
        // exists.
        if ( listView.Items.Count == 0 || listView.SelectedItems.Count == 0 )
        {
            editButton.Enabled = false;
            removeButton.Enabled = false;
        }
        else
        {
            editButton.Enabled = true;
            removeButton.Enabled = true;
        }
    }

    private void AddItem()
    {
        // A blank PluginItem is edited, and the resulting editedItem is appended only if the
        // editor returns OK.
        DialogResult result = ShowItemEditor( new PluginItem() );

        switch ( result )
        {
            case DialogResult.OK:
                listView.Items.Add( ( ListViewItem )editedItem );
                UpdateButtons();
                break;

            case DialogResult.Cancel:
                break;

            default:
                break;
        }
    }

    private void EditSelectedItem()
    {
        if ( listView.SelectedIndices.Count == 0 )
        {
            return ;
        }

        // The position is saved before the modal editor opens, so ReplaceEditedItem can put the
        // result back in the same place.
        editIndex = listView.SelectedIndices[ 0 ];
        // The editor receives the ajs() result of the selected row; the row itself stays in the
        // list until ReplaceEditedItem replaces it.
        PluginItem item = ( ( PluginItem )listView.SelectedItems[ 0 ] ).ajs();

        switch ( ShowItemEditor( item ) )
        {
            case DialogResult.OK:
                ReplaceEditedItem( editedItem );
                break;

            case DialogResult.Cancel:
                break;

            default:
                break;
        }
    }

    private void RemoveSelectedItem()
    {
        if ( listView.SelectedIndices.Count == 0 )
        {
            return ;
        }

        listView.Items.RemoveAt( listView.SelectedIndices[ 0 ] );

        UpdateButtons();
    }

    private void ReplaceEditedItem ( PluginItem item )
    {
        // A null result leaves the row as it was.
        if ( item == null )
        {
            return ;
        }

        // Removing and then inserting at the same index keeps the position; for example, editing
        // row 2 of 5 puts the result back as row 2.
        listView.Items.RemoveAt( editIndex );
        listView.Items.Insert( editIndex, ( ListViewItem )item );
    }

    private DialogResult ShowItemEditor( PluginItem item )
    {
        DialogResult result = DialogResult.None;

        // Any exception from creating or showing the editor is swallowed and the result stays
        // None, so AddItem and EditSelectedItem take their default case and change nothing.
        try
        {
            ItemEditorForm editor = new ItemEditorForm( plugin,  item );
            result = editor.ShowDialog( this );
            editedItem = editor.ᐂ();
        }
        catch ( Exception )
        {
        }

        return result;
    }

    private void AddButtonClick ( object sender, System.EventArgs e )
    {
        AddItem();
    }

    private void EditButtonClick ( object sender, System.EventArgs e )
    {
        EditSelectedItem();
    }

    private void RemoveButtonClick ( object sender, System.EventArgs e )
    {
        RemoveSelectedItem();
    }

    private void HelpButtonClick ( object sender, System.EventArgs e )
    {
        Mirilix.SDK.PushbuttonPub.ShowHelp( this, 45 );
    }

    /// <summary>
    /// Any change in selection refreshes the Edit and Remove button states.
    /// </summary>
    private void ListViewSelectedIndexChanged ( object sender, System.EventArgs e )
    {
        UpdateButtons();
    }

    private void ListViewDoubleClick ( object sender, System.EventArgs e )
    {
        EditSelectedItem();
    }

    private ImageList imageList;
    private System.Windows.Forms.GroupBox groupBox;
    private System.Windows.Forms.Button removeButton;
    private System.Windows.Forms.Button editButton;
    private System.Windows.Forms.Button addButton;
    private System.Windows.Forms.ListView listView;
    public System.Windows.Forms.Button helpButton;
    public System.Windows.Forms.Button cancelButton;
    public System.Windows.Forms.Button okButton;
    /// <summary>
    /// This is only meaningful during EditSelectedItem and holds the index of the row being edited.
    /// </summary>
    private int editIndex;
    /// <summary>
    /// Holds the result of the last editor dialog, and is null until one has run.
    /// </summary>
    private PluginItem editedItem;
    private ItemSource itemSource;
    private APlugin plugin;
}
