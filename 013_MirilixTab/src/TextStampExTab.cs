/*
 * Manages a list of image stamps for the active document and places them on pages as they are
 * added. The tab edits the list through a modal add/modify form, and the form can hand control
 * back to pick a point on the page. The picked point comes back through OnGetPoint, which reopens
 * the form with the shared m_oStamp and uses m_bModify to decide between adding and replacing.
 * LoadSettings and SaveSettings move the list to and from the document's native data as a flat
 * string array of nine fields per stamp. OnAddPage reads the list back to stamp each new page
 * whose sheet matches.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Mirilix;
using Mirilix.SDK;

namespace Mirilix.Tab
{
public class TextStampExTab : ATabin
{
#region protected Variables ..............................................................................
    /// <summary>
    /// Factor between the two unit systems: a document in metres stores 0.1 m, which becomes 0.1 ×
    /// 2834.65 ≈ 283.46 points before the stamp is placed.
    /// </summary>
    const double POINTS_PER_METER = 2834.6456879999996;

    /// <summary>
    /// Filled from the form after each dialog and exposed as the preview hot spot.
    /// </summary>
    Point		m_oHotSpot; 
    Bitmap		m_oPreviewBitmap;
    System.Windows.Forms.GroupBox groupBoxTextStamps;

    System.Windows.Forms.Button buttonDelete;
    System.Windows.Forms.Button buttonModify;
    System.Windows.Forms.Button buttonAdd;

    System.Windows.Forms.ListView listView;
    
    /// <summary>
    /// The stamp last returned by the form; OnGetPoint, AddStamp and ModifyStamp all act on it
    /// after the dialog closes.
    /// </summary>
    TextStampItem m_oStamp;

    /// <summary>
    /// Tells OnGetPoint whether the reopened dialog edits the row at m_iModifyIndex or creates a
    /// new row.
    /// </summary>
    bool m_bModify;
    System.Windows.Forms.ImageList imgList;
    System.ComponentModel.IContainer components;
    int m_iModifyIndex;
	/// <summary>
	/// Set on each save-as, then cleared after the first missing "All" stamp is reported, so that
	/// message appears once per save.
	/// </summary>
	bool m_bShowNotFound = false;

    /// <summary>
    /// Returns null when no stamp is held or when it applies to every sheet ("All"); otherwise
    /// returns the single sheet the stamp targets.
    /// </summary>
    public override string	LayoutName 
    { 
		get 
        {
			string s = "All";
			if(m_oStamp == null)
				return null;
			if(m_oStamp.Layout == s)
				return null;
			else
				return m_oStamp.Layout;
		} 
	}
    public override Point	PreviewHotSpot		{ get { return m_oHotSpot; } }
    public override Bitmap	PreviewBitmap		{ get { return m_oPreviewBitmap; } }
    public override bool	ScalePreviewBitmap	{ get { return true; } }

    public TextStampExTab()
    {
        InitializeComponent();
        Caption = "Text Stamps";
        HelpContextID = 45;
        // the columns TextStampItem fills
        listView.Columns.Add("Name", 120, HorizontalAlignment.Left);
        listView.Columns.Add("Path", 300, HorizontalAlignment.Left);
        listView.Columns.Add("X", 60, HorizontalAlignment.Left);
        listView.Columns.Add("Y", 60, HorizontalAlignment.Left);
        listView.Columns.Add("Tab", 90, HorizontalAlignment.Left);
    }


    /// <summary>
    /// components owns imgList, so disposing it also releases the image list.
    /// </summary>
    protected override void Dispose( bool disposing ) {
        if( disposing ){
            if( components != null) {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// The image list is created inside components so Dispose frees it; the list view allows one
    /// selected row and shows imgList state images, which every TextStampItem sets to index 0.
    /// </summary>
    void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TextStampExTab));
        this.groupBoxTextStamps = new System.Windows.Forms.GroupBox();
        this.buttonDelete = new System.Windows.Forms.Button();
        this.buttonModify = new System.Windows.Forms.Button();
        this.buttonAdd = new System.Windows.Forms.Button();
        this.listView = new System.Windows.Forms.ListView();
        this.imgList = new System.Windows.Forms.ImageList(this.components);
        this.groupBoxTextStamps.SuspendLayout();
        this.SuspendLayout();
        // 
        // groupBoxTextStamps
        // 
        this.groupBoxTextStamps.Controls.Add(this.buttonDelete);
        this.groupBoxTextStamps.Controls.Add(this.buttonModify);
        this.groupBoxTextStamps.Controls.Add(this.buttonAdd);
        this.groupBoxTextStamps.Controls.Add(this.listView);
        this.groupBoxTextStamps.Location = new System.Drawing.Point(16, 16);
        this.groupBoxTextStamps.Name = "groupBoxTextStamps";
        this.groupBoxTextStamps.Size = new System.Drawing.Size(688, 448);
        this.groupBoxTextStamps.TabIndex = 2;
        this.groupBoxTextStamps.TabStop = false;
        this.groupBoxTextStamps.Text = "Text Stamps";
        // 
        // buttonDelete
        // 
        this.buttonDelete.Location = new System.Drawing.Point(584, 400);
        this.buttonDelete.Name = "buttonDelete";
        this.buttonDelete.Size = new System.Drawing.Size(82, 28);
        this.buttonDelete.TabIndex = 3;
        this.buttonDelete.Text = "&Delete";
        this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
        // 
        // buttonModify
        // 
        this.buttonModify.Location = new System.Drawing.Point(488, 400);
        this.buttonModify.Name = "buttonModify";
        this.buttonModify.Size = new System.Drawing.Size(82, 28);
        this.buttonModify.TabIndex = 2;
        this.buttonModify.Text = "&Modify...";
        this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
        // 
        // buttonAdd
        // 
        this.buttonAdd.Location = new System.Drawing.Point(392, 400);
        this.buttonAdd.Name = "buttonAdd";
        this.buttonAdd.Size = new System.Drawing.Size(82, 28);
        this.buttonAdd.TabIndex = 1;
        this.buttonAdd.Text = "&Add...";
        this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
        // 
        // listView
        // 
        this.listView.FullRowSelect = true;
        this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.listView.Location = new System.Drawing.Point(24, 40);
        this.listView.MultiSelect = false;
        this.listView.Name = "listView";
        this.listView.Size = new System.Drawing.Size(640, 344);
        this.listView.StateImageList = this.imgList;
        this.listView.TabIndex = 0;
        this.listView.View = System.Windows.Forms.View.Details;
        this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
        this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
        this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
        // 
        // imgList
        // 
        this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
        this.imgList.ImageSize = new System.Drawing.Size(16, 16);
        this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
        this.imgList.TransparentColor = System.Drawing.Color.Magenta;
        // 
        // TextStampExTab
        // 
        this.Controls.Add(this.groupBoxTextStamps);
        this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.Name = "TextStampExTab";
        this.groupBoxTextStamps.ResumeLayout(false);
        this.ResumeLayout(false);
    }
#endregion

#region public Functions ..............................................................................
    /// <summary>
    /// Receives the point picked on the page. In metre documents it divides by POINTS_PER_METER, so
    /// x = 283.46 becomes X ≈ 0.1; otherwise it stores x as given.
    /// </summary>
    public override void OnGetPoint(double x, double y)
    {
        if(m_oStamp != null)
        {
            try{
                if(m_oPlugin.DefaultUnit() == "m")
                {
                    m_oStamp.X = x / POINTS_PER_METER;
                    m_oStamp.Y = y / POINTS_PER_METER;
                }
                else
                {
                    m_oStamp.X = x;
                    m_oStamp.Y = y;
                }
                // The dialog reopens with the new position. Retry asks for another point, which
                // re-enters this method, so picking can repeat until OK or Cancel.
                DialogResult ret = ShowAddTextStampForm(m_oStamp);
                switch(ret)
                {
                    case DialogResult.OK:
                        // m_bModify and m_iModifyIndex remain from the ModifyStamp or AddStamp
                        // call that started the pick.
                        if(m_bModify)
                            ReplaceModifiedItem(m_oStamp);
                        else
                            listView.Items.Add(m_oStamp);
                        this.ProcessSettings();
                        break;
                    case DialogResult.Retry:
                        this.GetPoint();
                        break;
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
                // Any failure is only logged, and the list keeps its previous state.
                PushbuttonPub.log.Err("Tab.TextStampExTab.OnGetPoint()", null, ex);
            } // catch
        }

    }

    /// <summary>
    /// Persists the list into the document when the dialog is confirmed.
    /// </summary>
    public override void OnOk(object sender, System.EventArgs e)
    {
        this.SaveSettings();
    }

	public override void OnSaveAsBegin(string pFileName)
    {
        m_bShowNotFound = true;
    }

	public override void OnSaveAsEnd(string pFileName)
    {
        m_bShowNotFound = true;
    }

    /// <summary>
    /// Runs once for each new page. A stamp applies when its layout equals the sheet name or is
    /// "All".
    /// </summary>
    public override void OnAddPage( PubDoc pPubDoc, string pSheetName, bool pSilent )
    {
        try
        {

	        foreach( TextStampItem oItem in listView.Items )
	        {
		        if( oItem.Layout == pSheetName || oItem.Layout == "All" )
		        {
			        if( !File.Exists( oItem.Path ) )
			        {
				        // In silent mode a missing file is skipped without any message.
				        if( !pSilent )
                        {
					        // We do not want to display a stamp is not found message every time
					        // the user is saving a file with the stamp added to all pages.
					        if( m_bShowNotFound || oItem.Layout != "All" )
                            {
						        PushbuttonPub.MsgBox( this.Handle, "TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT", oItem.Path );
                            }
                        }
				        // Clearing the flag hides later "All" messages until the next save-as sets
				        // it again. Per-sheet stamps are reported every time.
				        if( oItem.Layout == "All" )
    				        m_bShowNotFound = false;
				        continue;
			        }
                    double x, y;
                    // The item holds coordinates in the document's unit. They are converted back
                    // to points before the active document translates them into page coordinates.
                    if(m_oPlugin.DefaultUnit() == "m")
			        {
				        x = oItem.X * POINTS_PER_METER;
				        y = oItem.Y * POINTS_PER_METER;
			        }
			        else
			        {
				        x = oItem.X;
				        y = oItem.Y;
			        }
			        double X, Y;
			        m_oPlugin.GetActiveDoc().TranslateCoordinates(x, y, out X, out Y);
			        // The stamp is loaded from the file and then positioned and styled. Write
			        // stores it before Close.
			        PubDocStamp oStamp = pPubDoc.AddStamp( 0, 0.0 );
			        oStamp.LoadStamp(oItem.Path);
			        oStamp.X = X;
			        oStamp.Y = Y;
			        oStamp.Opacity = oItem.Opacity;
			        oStamp.BlendMode = oItem.BlendMode;
			        oStamp.Rotation = oItem.Rotation;
			        oStamp.Write();
			        oStamp.Close();
		        }
	        }
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("Tab.TextStampExTab.OnAddPage()", null, ex);
        }

    }

    /// <summary>
    /// The list is cleared first, so a document without "StampsEx" data shows an empty list. Each
    /// record is nine strings: name, path, X, Y, layout, rotation, blend mode, opacity, scale. With
    /// two stamps, the second starts at index 9.
    /// </summary>
    public override void LoadSettings()
    {
        listView.Items.Clear();
        try{
            String[] oTmp = m_oPlugin.GetActiveDoc().GetNativeData("StampsEx");
            if(oTmp != null)
            {
                for(int i=0; i<oTmp.Length; i += 9)
                {
                    // The row is added before its fields are parsed. If a value fails to parse, or
                    // the array length is not a multiple of nine, the exception is logged and
                    // every row already added stays.
                    TextStampItem oItem = (TextStampItem) listView.Items.Add(new TextStampItem());
                    oItem.Name = oTmp[i];
                    oItem.Path = oTmp[i+1];
                    // X and Y use PushbuttonPub.NFI, the same format SaveSettings writes. The
                    // integers use the default int parsing.
                    oItem.X = double.Parse(oTmp[i+2], PushbuttonPub.NFI);
                    oItem.Y = double.Parse(oTmp[i+3], PushbuttonPub.NFI);
                    oItem.Layout = oTmp[i+4];
                    oItem.Rotation = int.Parse(oTmp[i+5]);
                    oItem.BlendMode = int.Parse(oTmp[i+6]);
                    oItem.Opacity = int.Parse(oTmp[i+7]);
                    oItem.Scale = int.Parse(oTmp[i+8]);
                }
            }
        }
        catch(Exception ex)
        {
            PushbuttonPub.log.Err("Tab.TextStampExTab.LoadSettings()", null, ex);
        } // catch

        // Enable or disable the controls.
        this.ProcessSettings();
    }

    /// <summary>
    /// Writes fields in exactly the order LoadSettings reads them. Changing one side without the
    /// other shifts every later record.
    /// </summary>
    public void SaveSettings()
    {
        ArrayList oList;
        oList = new ArrayList();
        try
        {
            foreach(TextStampItem oItem in listView.Items)
            {
                oList.Add(oItem.Name);
                oList.Add(oItem.Path);
                oList.Add(oItem.X.ToString(PushbuttonPub.NFI));
                oList.Add(oItem.Y.ToString(PushbuttonPub.NFI));
                oList.Add(oItem.Layout);
                oList.Add(oItem.Rotation.ToString());
                oList.Add(oItem.BlendMode.ToString());
                oList.Add(oItem.Opacity.ToString());
                oList.Add(oItem.Scale.ToString());
            }
            m_oPlugin.GetActiveDoc().SetNativeData("StampsEx", (String[]) oList.ToArray(typeof(String)));
        }
        catch(Exception ex)
        {
            PushbuttonPub.log.Err("Tab.TextStampExTab.SaveSettings()", null, ex);
        } // catch
    }
    /// <summary>
    /// Modify and Delete are enabled only while a row is selected.
    /// </summary>
    public void ProcessSettings()
    {
        if(listView.Items.Count == 0 || listView.SelectedItems.Count == 0)
        {
            this.buttonModify.Enabled = false;
            this.buttonDelete.Enabled = false;
            return;
        }
        this.buttonModify.Enabled = true;
        this.buttonDelete.Enabled = true;
    }
#endregion

#region private Methods .................................................................................
    /// <summary>
    /// Removes the row at m_iModifyIndex and inserts the edited stamp at the same place, so the
    /// list order is kept. A null stamp from the form leaves the list unchanged.
    /// </summary>
    void ReplaceModifiedItem(TextStampItem a)
    {
        if(a == null)
            return;
        listView.Items.RemoveAt(m_iModifyIndex);
        listView.Items.Insert(m_iModifyIndex, a);
    }
    void AddStamp()
    {
        m_bModify = false;
        DialogResult ret;
        // A new stamp starts on the current sheet's layout. m_bModify is cleared first so a later
        // OnGetPoint appends instead of replacing.
        ret = ShowAddTextStampForm( new TextStampItem(m_oPlugin.GetActiveDoc().CurrentSheetName) );
        switch(ret)
        {
            case DialogResult.OK:
                listView.Items.Add(m_oStamp);
                this.ProcessSettings();
                break;
            case DialogResult.Retry:
                this.GetPoint();
                break;
            default:
                // Abort or Cancel:
                break;
        }
    }

    /// <summary>
    /// Records the selected index, then edits a copy. Cancelling leaves the listed row untouched,
    /// and the form's result replaces it only on OK.
    /// </summary>
    void ModifyStamp()
    {
        if(listView.SelectedIndices.Count == 0)
            return;
        m_iModifyIndex = listView.SelectedIndices[0];
        m_bModify = true;
        TextStampItem a = ((TextStampItem) listView.SelectedItems[0]).copy();
        DialogResult ret;
        ret = ShowAddTextStampForm(a);
        switch(ret)
        {
            case DialogResult.OK:
                ReplaceModifiedItem(m_oStamp);
                break;
            case DialogResult.Retry:
                this.GetPoint();
                break;
            default:
                // Abort or Cancel:
                break;
        }
    }

    /// <summary>
    /// With MultiSelect off, the first selected index is the only one.
    /// </summary>
    void DeleteStamp() 
    { 
        if(listView.SelectedIndices.Count == 0)
            return;
        listView.Items.RemoveAt(listView.SelectedIndices[0]);
        this.ProcessSettings();
    }

    /// <summary>
    /// The form's stamp, preview bitmap and hot spot are copied into fields whatever the dialog
    /// result. If the form throws, None is returned and the callers change nothing.
    /// </summary>
    DialogResult ShowAddTextStampForm(TextStampItem a )
    {
        DialogResult ret = DialogResult.None;
        try
        {
            FormAddTextStamp form = new FormAddTextStamp(a, m_oPlugin, ATabin.m_oUnits);
            ret = form.ShowDialog(this);
            m_oStamp = form.Stamp;
            m_oPreviewBitmap = form.PreviewBitmap;
            m_oHotSpot = form.HotSpot;
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("Tab.TextStampExTab.ShowAddTextStampForm()", null, ex);
        }
        return ret;
    }

    void buttonAdd_Click( object sender, System.EventArgs e ) { this.AddStamp(); }
    void buttonModify_Click( object sender, System.EventArgs e ) { this.ModifyStamp(); }
    void buttonDelete_Click( object sender, System.EventArgs e ) { this.DeleteStamp();	}
    void listView_SelectedIndexChanged( object sender, System.EventArgs e ) { this.ProcessSettings(); }
    void listView_DoubleClick( object sender, System.EventArgs e ) { this.ModifyStamp();	}
    void listView_KeyDown( object sender, System.Windows.Forms.KeyEventArgs e ) 
    {
        if(e.KeyCode == Keys.Delete)
            this.DeleteStamp();
    }
#endregion
}

/// <summary>
/// List row that also holds the stamp's settings. Name, Path, X, Y and Layout setters update
/// sub-item text along with the field. Rotation, BlendMode, Opacity and Scale are stored only.
/// </summary>
public class TextStampItem : System.Windows.Forms.ListViewItem
{
#region protected Variables ..............................................................................
    private string    m_sName;
    private string     m_sPath;
    private double    m_dX, m_dY;
    private string    m_sLayout;

    private int       m_iRotation, m_iBlendMode, m_iOpacity, m_iScale;
#endregion

#region Constructors ..............................................................................
    /// <summary>
    /// Used by LoadSettings, which sets Layout and the other fields right after creating the row.
    /// </summary>
    public TextStampItem()
    {
        Init();
        m_sLayout = "";
        SubItems.Add(m_sLayout);
    }
    public TextStampItem(string pLayout)
    {
        Init();
        m_sLayout = pLayout;
        SubItems.Add(m_sLayout);
    }

    /// <summary>
    /// Defaults are rotation 0, blend mode 0, opacity 100 and scale 100. The four sub-items added
    /// here come before the layout sub-item that the constructors append.
    /// </summary>
    void Init()
    {
        m_sName = "";
        m_sPath = "";	m_dX = 0.0;	m_dY = 0.0;
        m_iRotation = 0; m_iBlendMode = 0; m_iOpacity = 100; m_iScale = 100;

        SubItems.Add(m_sName);
        SubItems.Add(m_sPath);
        SubItems.Add(m_dX.ToString());
        SubItems.Add(m_dY.ToString());
        this.StateImageIndex = 0;
    }
#endregion

#region Property Implementations ........................................................................
    public string	Name
    {
        get { return m_sName; }
        set	{ m_sName = value; SubItems[0].Text = m_sName; }
    }

    public string	Path
    {
        get  { return m_sPath; }
        set	   {	m_sPath = value; SubItems[1].Text = m_sPath;	}
    }

    public double	X
    {
        get { return m_dX; }
        // X and Y display with the current culture's ToString, unlike the NFI format used when
        // saving.
        set	{ SubItems[2].Text = value.ToString(); m_dX = value; }
    }

    public double	Y
    {
        get { return m_dY; }
        set { SubItems[3].Text = value.ToString(); m_dY = value; }
    }

    public string	Layout
    {
        get { return m_sLayout; }
        set	{ SubItems[4].Text = value; m_sLayout = value; }
    }

    public int Rotation
    {
        get	{ return m_iRotation; }
        set	{ m_iRotation = value; }
    }

    public int BlendMode
    {
        get { return m_iBlendMode; }
        set	{ m_iBlendMode = value; }
    }

    public int Opacity
    {
        get { return m_iOpacity; }
        set { m_iOpacity = value; }
    }

    public int Scale
    {
        get { return m_iScale; }
        set { m_iScale = value; }
    }

    /// <summary>
    /// The copy is a new ListViewItem that holds the same values, built through the setters so its
    /// sub-item text matches.
    /// </summary>
    public TextStampItem copy()
    {
        TextStampItem oCopy = new TextStampItem(m_sLayout);
        oCopy.Name = m_sName;
        oCopy.Path = m_sPath;
        oCopy.X = m_dX;
        oCopy.Y = m_dY;
        oCopy.Rotation = m_iRotation;
        oCopy.BlendMode = m_iBlendMode;
        oCopy.Opacity = m_iOpacity;
        oCopy.Scale = m_iScale;
        return oCopy;
    }
#endregion
}



} // namespace
