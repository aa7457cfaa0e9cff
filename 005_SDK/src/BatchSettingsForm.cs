/*
 * Shows a modal settings dialog for batch output and keeps its choices in a DataHash that mirrors
 * a per-user registry key. The constructor fills the plot-type and page-setup lists from the
 * plugin reached through the BatchCommandManager. On Load, WriteDefaultSettings reads ten registry
 * values, or their defaults, into the hash, and LoadSettings pushes the hash into the controls. OK
 * copies the controls back into the hash, and SaveToRegistry writes each value out. Callers that
 * never show the dialog use GetSettings and the getters, which read the registry only on first
 * use.
 */
#region Imports
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Win = Mirilix.SDK.PushbuttonPub;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.SDK.Batch;
#endregion
/**
 * Dialog for the batch control
 **/
class BatchSettingsForm : System.Windows.Forms.Form
{
    #region Private variables

    private System.Windows.Forms.GroupBox groupWhatToPlot;
    private System.Windows.Forms.CheckBox cbStdForm;
    private System.Windows.Forms.CheckBox cbExtendedForm;
    private System.Windows.Forms.CheckBox cbCustom;
    private System.Windows.Forms.Label labelPageSetup;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBoxPlotType;
    private System.Windows.Forms.ComboBox comboBoxPageSetup;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonHelp;
    private System.Windows.Forms.CheckBox cbFirstOption;
    private System.Windows.Forms.GroupBox groupBoxPrintSettings;
    private System.Windows.Forms.CheckBox cbPrintToFileUnnumberedIncludeSubdir;
    private System.Windows.Forms.CheckBox cbPrintToFileUnnumbered;
    /// <summary>
    /// Supplies the plugin that provides the page descriptor, the plot types and the page setups.
    /// </summary>
    private BatchCommandManager pBCM;
    /// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

    // Registry
    private RegistryKey pRegKey = null;
    /// <summary>
    /// Holds every setting by registry value name; the controls, the getters and the registry all
    /// read and write through it.
    /// </summary>
    private DataHash pDataHash = null;
    /// <summary>
    /// True until WriteDefaultSettings has run once; GetSettings checks it so the registry is read
    /// only on first use.
    /// </summary>
    private bool pirnedDataHash = true;
    #endregion
    #region Constructor and Destructor
    /// <summary>
	/// Constructor
	/// </summary>
	public BatchSettingsForm(Mirilix.SDK.Batch.BatchCommandManager pBcm)
    {
        this.pBCM = pBcm;
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();

        pDataHash = new DataHash();
        pirnedDataHash = true;

        labelPageSetup.Text = pBCM.pbPub.Plugin.PageDescriptor + StringDecoder.Decode("`");
        ArrayList dotNetList = pBCM.pbPub.Plugin.BatchSupportedWhatToPlot;
        // The cast throws InvalidCastException if any element is not a string. The item order
        // decides which index each plot type is stored under.
        comboBoxPlotType.Items.AddRange((string[])dotNetList.ToArray(typeof(string)));
        
        this.LoadPageSetupNames();
    }

    /// <summary>
    /// Load the page setups
    /// </summary>
    private void LoadPageSetupNames()
    {
        // Any failure is swallowed and leaves the list holding only the items added before it.
        try
        {
            // Cleared first because the constructor and the Load handler both call this, and each
            // page setup would otherwise be listed twice.
            comboBoxPageSetup.Items.Clear();
            ArrayList pgSetupItems = Mirilix.SDK.APageSetup.GetPageSetupItems(pBCM.pbPub.Plugin);
            foreach (Mirilix.SDK.GUI.PageSetupListItem item in pgSetupItems)
            {
                // add item to the combobox
                comboBoxPageSetup.Items.Add(item);
            }
        }
        catch (System.Exception) { }
    }

    /// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
    }
    #endregion
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.groupWhatToPlot = new System.Windows.Forms.GroupBox();
        this.cbPrintToFileUnnumbered = new System.Windows.Forms.CheckBox();
        this.cbPrintToFileUnnumberedIncludeSubdir = new System.Windows.Forms.CheckBox();
        this.cbFirstOption = new System.Windows.Forms.CheckBox();
        this.cbCustom = new System.Windows.Forms.CheckBox();
        this.cbStdForm = new System.Windows.Forms.CheckBox();
        this.cbExtendedForm = new System.Windows.Forms.CheckBox();
        this.groupBoxPrintSettings = new System.Windows.Forms.GroupBox();
        this.comboBoxPlotType = new System.Windows.Forms.ComboBox();
        this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
        this.labelPageSetup = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.buttonOK = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonHelp = new System.Windows.Forms.Button();
        this.groupWhatToPlot.SuspendLayout();
        this.groupBoxPrintSettings.SuspendLayout();
        this.SuspendLayout();
        // 
        // groupWhatToPlot
        // 
        this.groupWhatToPlot.Controls.AddRange(new Control[] {
            this.cbPrintToFileUnnumbered,
            this.cbPrintToFileUnnumberedIncludeSubdir,
            this.cbFirstOption,
            this.cbCustom,
            this.cbStdForm,
            this.cbExtendedForm});
        this.groupWhatToPlot.Location = new System.Drawing.Point(16, 16);
        this.groupWhatToPlot.Name = StringDecoder.Decode("=(5/*\u00185\"\u001D?4?(;6");
        this.groupWhatToPlot.Size = new System.Drawing.Size(272, 224);
        this.groupWhatToPlot.TabIndex = 6;
        this.groupWhatToPlot.TabStop = false;
        this.groupWhatToPlot.Text = StringDecoder.Decode("\u001D?4?(;6");
        // 
        // cbPrintToFileUnnumbered
        // 
        this.cbPrintToFileUnnumbered.Location = new System.Drawing.Point(24, 56);
        this.cbPrintToFileUnnumbered.Name = StringDecoder.Decode("92?91\u00185\"\t25-\u0015,?(-(3.?");
        this.cbPrintToFileUnnumbered.Size = new System.Drawing.Size(240, 24);
        this.cbPrintToFileUnnumbered.TabIndex = 6;
        this.cbPrintToFileUnnumbered.Text = "Output Files with the same name";
        // 
        // cbPrintToFileUnnumberedIncludeSubdir
        // 
        this.cbPrintToFileUnnumberedIncludeSubdir.Location = new System.Drawing.Point(24, 184);
        this.cbPrintToFileUnnumberedIncludeSubdir.Name = StringDecoder.Decode("92?91\u00185\"\t25-\u001957*6?.?");
        this.cbPrintToFileUnnumberedIncludeSubdir.Size = new System.Drawing.Size(240, 24);
        this.cbPrintToFileUnnumberedIncludeSubdir.TabIndex = 5;
        this.cbPrintToFileUnnumberedIncludeSubdir.Text = "Include Subdirectories";
        // 
        // cbFirstOption
        // 
        this.cbFirstOption.Location = new System.Drawing.Point(24, 24);
        this.cbFirstOption.Name = StringDecoder.Decode("92?91\u00185\"\t25-\t.;(./*");
        this.cbFirstOption.Size = new System.Drawing.Size(240, 24);
        this.cbFirstOption.TabIndex = 4;
        this.cbFirstOption.Text = StringDecoder.Decode("");
        // 
        // cbCustom
        // 
        this.cbCustom.Location = new System.Drawing.Point(24, 152);
        this.cbCustom.Name = StringDecoder.Decode("92?91\u00185\"\t36?4.\n(59?))34=");
        this.cbCustom.Size = new System.Drawing.Size(240, 24);
        this.cbCustom.TabIndex = 3;
        this.cbCustom.Text = "Output Files \"Numbered\" for Selected Batch Labels";
        // 
        // cbStdForm
        // 
        this.cbStdForm.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbStdForm.Location = new System.Drawing.Point(24, 120);
        this.cbStdForm.Name = StringDecoder.Decode("92?91\u00185\"\u001E?6?.?\u000E?7*5(;(#\n5).)9(3*.\u001C36?)");
        this.cbStdForm.Size = new System.Drawing.Size(240, 24);
        this.cbStdForm.TabIndex = 2;
        this.cbStdForm.Text = "Output \"Standard\" Files for Selected Batch Labels";
        // 
        // cbExtendedForm
        // 
        this.cbExtendedForm.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbExtendedForm.Location = new System.Drawing.Point(24, 88);
        this.cbExtendedForm.Name = StringDecoder.Decode("92?91\u00185\"\u000C3?-\u0008?)/6.)\u00134\n\u001E\u001C\u0008?;>?(");
        this.cbExtendedForm.Size = new System.Drawing.Size(240, 24);
        this.cbExtendedForm.TabIndex = 1;
        this.cbExtendedForm.Text = "Output \"Extended\" Files for Selected Batch Labels";
        // 
        // groupBoxPrintSettings
        // 
        this.groupBoxPrintSettings.Controls.AddRange(new Control[] {
            this.comboBoxPlotType,
            this.comboBoxPageSetup,
            this.labelPageSetup,
            this.label1});
        this.groupBoxPrintSettings.Location = new System.Drawing.Point(304, 16);
        this.groupBoxPrintSettings.Name = StringDecoder.Decode("=(5/*\u00185\"\u001B>>\u001E(;-34=\u001E?<;/6.)");
        this.groupBoxPrintSettings.Size = new System.Drawing.Size(280, 224);
        this.groupBoxPrintSettings.TabIndex = 9;
        this.groupBoxPrintSettings.TabStop = false;
        this.groupBoxPrintSettings.Text = StringDecoder.Decode("\u001B>>z\u001E(;-34=z\u001E?<;/6.)");
        // 
        // comboBoxPlotType
        // 
        this.comboBoxPlotType.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxPlotType.Location = new System.Drawing.Point(104, 32);
        this.comboBoxPlotType.Name = StringDecoder.Decode("95785\u00185\"\u001E?<;/6.\u0016;#5/.");
        this.comboBoxPlotType.Size = new System.Drawing.Size(160, 25);
        this.comboBoxPlotType.TabIndex = 0;
        // 
        // comboBoxPageSetup
        // 
        this.comboBoxPageSetup.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxPageSetup.Location = new System.Drawing.Point(104, 80);
        this.comboBoxPageSetup.Name = StringDecoder.Decode("95785\u00185\"\u001E?<;/6.\n;=?\t?./*");
        this.comboBoxPageSetup.Size = new System.Drawing.Size(160, 25);
        this.comboBoxPageSetup.TabIndex = 1;
        // 
        // labelPageSetup
        // 
        this.labelPageSetup.Location = new System.Drawing.Point(8, 32);
        this.labelPageSetup.Name = StringDecoder.Decode("6;8?6\u001E?<;/6.\u0016;#5/.");
        this.labelPageSetup.Size = new System.Drawing.Size(96, 25);
        this.labelPageSetup.TabIndex = 2;
        this.labelPageSetup.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(8, 80);
        this.label1.Name = StringDecoder.Decode("6;8?6\u001E?<;/6.\t*;=?\t?./*");
        this.label1.Size = new System.Drawing.Size(96, 25);
        this.label1.TabIndex = 3;
        this.label1.Text = "Print As";
        this.label1.TextAlign = ContentAlignment.MiddleRight;
        // 
        // buttonOK
        // 
        this.buttonOK.DialogResult = DialogResult.OK;
        this.buttonOK.Location = new System.Drawing.Point(328, 248);
        this.buttonOK.Name = StringDecoder.Decode("8/..54\u00151");
        this.buttonOK.Size = new System.Drawing.Size(82, 28);
        this.buttonOK.TabIndex = 10;
        this.buttonOK.Text = StringDecoder.Decode("\u0015\u0011");
        this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(416, 248);
        this.buttonCancel.Name = StringDecoder.Decode("8/..54\u0019;4?6");
        this.buttonCancel.Size = new System.Drawing.Size(82, 28);
        this.buttonCancel.TabIndex = 11;
        this.buttonCancel.Text = StringDecoder.Decode("\u0019;49?6");
        // 
        // buttonHelp
        // 
        this.buttonHelp.Location = new System.Drawing.Point(504, 248);
        this.buttonHelp.Name = StringDecoder.Decode("8/..54\u0012?6*");
        this.buttonHelp.Size = new System.Drawing.Size(82, 28);
        this.buttonHelp.TabIndex = 12;
        this.buttonHelp.Text = StringDecoder.Decode("\u0012?6*");
        this.buttonHelp.Click += new System.EventHandler(this.Help_Clicked);
        // 
        // BatchSettingsForm
        // 
        this.AcceptButton = this.buttonOK;
        this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(602, 282);
        this.Controls.AddRange(new Control[] {
            this.buttonHelp,
            this.buttonCancel,
            this.buttonOK,
            this.groupBoxPrintSettings,
            this.groupWhatToPlot});
        this.Font = new System.Drawing.Font(StringDecoder.Decode("\u001B(3;6"), 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringDecoder.Decode("\u0018;.92\u0015*.354)\u001C5(7");
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringDecoder.Decode("\u0018;.92z\u0015*.354)");
        this.Load += new System.EventHandler(this.BatchSettingsForm_Load);
        this.groupWhatToPlot.ResumeLayout(false);
        this.groupBoxPrintSettings.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    /// <summary>
    /// The order matters: the page-setup list must be filled before LoadSettings matches the stored
    /// name against it. The registry is read again here, so values set in memory but never saved
    /// are replaced.
    /// </summary>
    private void BatchSettingsForm_Load(object sender, System.EventArgs e)
    {
        LoadPageSetupNames();
        WriteDefaultSettings();
        LoadSettings();
    }
    #endregion

    /// <summary>
    /// Update the dialog from the underlying dataset
    /// </summary>
    public void LoadSettings()
    {
        // Each check box reads the same key that buttonOK_Click writes from it, so the pairs in
        // both methods must stay aligned.
        cbExtendedForm.Checked = pDataHash.GetBool(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("));
        cbStdForm.Checked = pDataHash.GetBool(StringDecoder.Decode("\u001E?6?.?\u000E;(=?.\n)"));
        cbCustom.Checked = pDataHash.GetBool(StringDecoder.Decode("\t36?4.\n65."));
        cbFirstOption.Checked = pDataHash.GetBool(StringDecoder.Decode("\t25-\u00154\t.;(./*"));
        cbPrintToFileUnnumberedIncludeSubdir.Checked = pDataHash.GetBool(StringDecoder.Decode("\t25-\u0018;.92\u001957*6?.?"));
        cbPrintToFileUnnumbered.Checked = pDataHash.GetBool(StringDecoder.Decode("\t25-\u0015,?(-(3.?"));
        // Restores a stored position, not a name, so the same plot type comes back only while
        // BatchSupportedWhatToPlot keeps its order.
        comboBoxPlotType.SelectedIndex = pDataHash.GetInt(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."));
        bool foundit = false;
        String pgSetupName = pDataHash.GetString(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"));
        // Compares by Name, and the first match wins. For example, a stored name that no longer
        // exists falls through to the first entry.
        foreach (Mirilix.SDK.GUI.PageSetupListItem pgSetupItem in comboBoxPageSetup.Items)
        {
            if (pgSetupItem.Name == pgSetupName)
            {
                comboBoxPageSetup.SelectedItem = pgSetupItem;
                foundit = true;
                break;
            }
        }
        if (!foundit)
            comboBoxPageSetup.SelectedIndex = 0;
    }

    /// <summary>
    /// Get the DataHash, loading it from the registry on first use
    /// </summary>
    public DataHash GetSettings()
    {
        // After the first call the flag is false, so later calls return the in-memory hash,
        // including values from OK or the Set methods.
        if (pirnedDataHash)
        {
            WriteDefaultSettings();
        }

        return pDataHash;
    }

    /// <summary>
    /// Get the selected plot type text
    /// </summary>
    public string GetPlotTypeText()
    {
        // Selecting the stored index on the combo box is how the index is turned into its text, so
        // this also changes the dialog's selection.
        comboBoxPlotType.SelectedIndex = GetSettings().GetInt(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."));
        return comboBoxPlotType.Text;
    }

    /// <summary>
    /// Get the selected pagesetup info
    /// </summary>
    public string GetPageSetupName()
    {
        bool foundit = false;
        String pgSetupName = GetSettings().GetString(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"));
        foreach (Mirilix.SDK.GUI.PageSetupListItem pgSetupItem in comboBoxPageSetup.Items)
        {
            if (pgSetupItem.Name == pgSetupName)
            {
                comboBoxPageSetup.SelectedItem = pgSetupItem;
                foundit = true;
                break;
            }
        }
        if (!foundit)
            comboBoxPageSetup.SelectedIndex = 0;
        
        // Returns the name of the matched item, or of the first item when none matched.
        return ((Mirilix.SDK.GUI.PageSetupListItem)comboBoxPageSetup.SelectedItem).Name;

    }

    public bool GetOptionFive()
    {
        // Uses the same key that cbPrintToFileUnnumberedIncludeSubdir is loaded from and saved to.
        return GetSettings().GetBool(StringDecoder.Decode("\t25-\u0018;.92\u001957*6?.?"));
    }

    public void SetOptionFive(bool value)
    {
        // Changes only the hash; the registry keeps the old value until SaveToRegistry runs.
        GetSettings().Set(StringDecoder.Decode("\t25-\u0018;.92\u001957*6?.?"), value);
    }

    public bool GetOptionSix()
    {
        // Uses the same key as cbPrintToFileUnnumbered.
        return GetSettings().GetBool(StringDecoder.Decode("\t25-\u0015,?(-(3.?"));
    }

    public void SetOptionSix(bool value)
    {
        GetSettings().Set(StringDecoder.Decode("\t25-\u0015,?(-(3.?"), value);
    }
    #region Registry methods
	public void WriteDefaultSettings()
	{
		// CreateSubKey opens the key for writing and creates it if it is absent.
		pRegKey = Registry.CurrentUser.CreateSubKey(TextConstants.Primary);

		if(pRegKey != null){
            InitRegKey(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("), StringDecoder.Decode("j"));
            InitRegKey(StringDecoder.Decode("\u001E?6?.?\u000E;(=?.\n)"), StringDecoder.Decode("k"));
            InitRegKey(StringDecoder.Decode("\t36?4.\n65."), StringDecoder.Decode("k"));
            InitRegKey(StringDecoder.Decode("\t25-\u00154\t.;(./*"), StringDecoder.Decode("k"));
            InitRegKey(StringDecoder.Decode("\t25-\u0018;.92\u001957*6?.?"), StringDecoder.Decode("k"));
            InitRegKey(StringDecoder.Decode("\t25-\u0015,?(-(3.?"), StringDecoder.Decode("k"));
			// These two names are loaded and saved, but no control in this dialog shows them.
			InitRegKey(StringDecoder.Decode("\u001634?\u000B/;63.#"), StringDecoder.Decode("j"));
			InitRegKey(StringDecoder.Decode("\u001058\u0015*.354)\u001C36?"), StringDecoder.Decode(""));
			InitRegKey(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."), StringDecoder.Decode("j"));
			InitRegKey(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"), StringDecoder.Decode("\u0014;.3,?"));
			pRegKey.Close();
		}
        // Cleared even when the key could not be opened, so a failed read is not retried by
        // GetSettings.
        pirnedDataHash = false;
    }

	private void InitRegKey(string keyName, object def)
	{
		string strVal = null;
		try {
			// GetValue returns def when the name is absent; a stored value that is not a string
			// makes the cast throw, and the default is used instead.
			strVal = (string) pRegKey.GetValue(keyName, def);
		}
		catch (System.Exception) {
			strVal = (string) def;
		}
		
		if(strVal != null)
			pDataHash.Set(keyName, strVal);
	}

    public void SaveToRegistry()
    {
        try
        {
            // Reopened here because WriteDefaultSettings closes the key after reading.
            pRegKey = Registry.CurrentUser.CreateSubKey(TextConstants.Primary);
            if (pRegKey != null)
            {
                InitRegKey(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("));
                InitRegKey(StringDecoder.Decode("\u001E?6?.?\u000E;(=?.\n)"));
                InitRegKey(StringDecoder.Decode("\t36?4.\n65."));
                InitRegKey(StringDecoder.Decode("\t25-\u00154\t.;(./*"));
                InitRegKey(StringDecoder.Decode("\t25-\u0018;.92\u001957*6?.?"));
                InitRegKey(StringDecoder.Decode("\t25-\u0015,?(-(3.?"));
                InitRegKey(StringDecoder.Decode("\u001634?\u000B/;63.#"));
                InitRegKey(StringDecoder.Decode("\u001058\u0015*.354)\u001C36?"));
                InitRegKey(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."));
                InitRegKey(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"));
                pRegKey.Close();
            }
        }
        catch (System.Exception exc)
        {
            // Only a failure to open the key reaches this log, because each single write swallows
            // its own exception.
            Win.log.Err("", null, exc);
        }
    }

	private void InitRegKey(string keyName)
	{
		// Each value is written as a string, whatever type it was given to the hash as.
		string strVal = pDataHash.GetString(keyName);
		if(strVal != null){
			try {
				pRegKey.SetValue(keyName, strVal);
			}
			catch (System.Exception) {}
		}
    }
    #endregion

    #region Event Handlers
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
        // All ten names must be in the hash before saving, because the single-argument InitRegKey
        // skips names whose value is null.
        pDataHash.Set(StringDecoder.Decode("\u0015*?4\u00134\u000C3?-?("), cbExtendedForm.Checked);
        pDataHash.Set(StringDecoder.Decode("\u001E?6?.?\u000E;(=?.\n)"), cbStdForm.Checked);
        pDataHash.Set(StringDecoder.Decode("\t36?4.\n65."), cbCustom.Checked);
        pDataHash.Set(StringDecoder.Decode("\t25-\u00154\t.;(./*"), cbFirstOption.Checked);
        pDataHash.Set(StringDecoder.Decode("\t25-\u0018;.92\u001957*6?.?"), cbPrintToFileUnnumberedIncludeSubdir.Checked);
        pDataHash.Set(StringDecoder.Decode("\t25-\u0015,?(-(3.?"), cbPrintToFileUnnumbered.Checked);
        pDataHash.Set(StringDecoder.Decode("\u001E?<;/6.\u0016;#5/."), comboBoxPlotType.SelectedIndex);
        // The cast throws if no page setup is selected.
        pDataHash.Set(StringDecoder.Decode("\u001E?<;/6.\n;=?\t?./*"), ((Mirilix.SDK.GUI.PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
        SaveToRegistry();
    }

    private void Help_Clicked(object sender, System.EventArgs e)
    {
        // Win is the PushbuttonPub alias from the imports, and this dialog is passed as the help
        // owner.
        Win.ShowHelp(this, 420);
    }
    #endregion
}
