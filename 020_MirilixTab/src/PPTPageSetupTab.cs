/*
 * A settings tab for page setup: LoadSettings reads the active document's page-setup store into
 * m_PageSetup, fills the setup selector with native, custom and global rows, and SetControls
 * copies the stored values into the controls. Changing the setup selector reinitializes the
 * document's page setup and reloads the controls. SetControlsEnable decides which controls the
 * user may edit. OnOk writes the control state back through WriteSettings and applies it to the
 * document by name, while OnCancel hands off to the store's Restore. The doTextboxEvent flag
 * silences the selector's change handler while code itself rebuilds or selects rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.SDK.GUI;

namespace Mirilix.Tab
{
	public class PPTPageSetupTab : Mirilix.SDK.ATabin
	{
		/// <summary>
		/// Keys into the page-setup store, read through GetInt, GetBool, GetString and GetDouble
		/// and written through Set; MEDIAS holds an ArrayList of Media entries.
		/// </summary>
		public const string USE_PAGE_SETUP = "UsePageSetup";
		public const string MEDIAS = "Medias";
		public const string DRAWING_COLOR = "DrawingColor";
		public const string FIT_TO_PAGE = "FitToPage";
		public const string FRAME_SLIDES = "FrameSlides";
		public const string INCLUDE_COMMENTS = "IncludeComments";
		public const string OUTPUT_TYPE = "OutputType";
		public const string HANDOUT_ORDER = "HandoutOrder";
		public const string PAGE_ORIENTATION = "PageOrientation";
		public const string PLOT_SIZE_TYPE = "PlotSizeType";
		public const string MEDIA_NAME = "MediaName";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
		/// <summary>
		/// Points per inch: stored paper sizes are in points and the text boxes show inches, so a
		/// stored 612 displays as 8.5.
		/// </summary>
		public const double INCHES_TO_POINTS = 72;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//
		//		Controls
		//
		private System.Windows.Forms.Label labelPageSetup;
		private System.Windows.Forms.ComboBox comboBoxPageSetup;
		private System.Windows.Forms.GroupBox groupBoxPaperSize;
		private System.Windows.Forms.GroupBox groupBoxMiscSettings;
		private System.Windows.Forms.GroupBox groupBoxPrintStyle;
		private System.Windows.Forms.ComboBox comboBoxPaperSize;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.RadioButton radioButtonLandscape;
		private System.Windows.Forms.RadioButton radioButtonPortrait;
		private System.Windows.Forms.TextBox textBoxHeight;
		private System.Windows.Forms.TextBox textBoxWidth;
		private System.Windows.Forms.Label labelHeightInches;
		private System.Windows.Forms.Label labelWidthInches;
		private System.Windows.Forms.Label labelSlidesPerPage;
		private System.Windows.Forms.Label labelOrder;
		private System.Windows.Forms.ComboBox comboBoxSlidesPerPage;
		private System.Windows.Forms.RadioButton radioButtonVertical;
		private System.Windows.Forms.RadioButton radioButtonHorizontal;
		private System.Windows.Forms.GroupBox groupBoxDrawingColor;
		private System.Windows.Forms.RadioButton radioButtonMonochrome;
		private System.Windows.Forms.RadioButton radioButtonGrayscale;
		private System.Windows.Forms.RadioButton radioButtonColor;
		private System.Windows.Forms.CheckBox checkBoxIncludeComments;
		private System.Windows.Forms.CheckBox checkBoxFrameSlides;
		private System.Windows.Forms.CheckBox checkBoxScaleToFit;
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.Label labelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private System.Windows.Forms.ComboBox comboBoxPrintStyle;
		
		//
		//		Private
		//
		private APageSetup m_PageSetup;
		/// <summary>
		/// Media list from the page setup; SetControls offers only entries whose Display flag is
		/// set, placed after the fixed Default and Custom rows.
		/// </summary>
		private ArrayList m_arlMedias;
		private System.Windows.Forms.Button buttonManage;
		/// <summary>
		/// While true, comboBoxPageSetup_SelectedIndexChanged returns at once, so selections made
		/// by code do not reinitialize the document's page setup.
		/// </summary>
		bool doTextboxEvent;
		/// <summary>
		/// Result of APageSetup.IsGlobalWritable; it governs the Manage button and whether controls
		/// are editable when a global setup is selected.
		/// </summary>
		bool m_bWriteEnable;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PPTPageSetupTab()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			this.Caption = "Page Setup";
			this.HelpContextID = 25;
			doTextboxEvent = false;
			m_bWriteEnable = true;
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

		// This method loads the values from the settings, writes the values, and displays the Tab.
		public override void LoadSettings()
		{
			// m_PageSetup must be set before SetComboBoxPageSetup, which reads the native name and
			// the global names from it.
			m_PageSetup = m_oPlugin.GetActiveDoc().PageSetup;
			m_arlMedias = (ArrayList) m_PageSetup.Get( MEDIAS );
			SetComboBoxPageSetup();

			// Selecting the stored row would otherwise fire the change handler and reinitialize
			// the setup over the values being loaded.
			doTextboxEvent = true;
			int iPageSetupType = m_PageSetup.GetInt(USE_PAGE_SETUP);
			switch (iPageSetupType)
			{
				case 0:
					comboBoxPageSetup.SelectedIndex = 0;
					break;
				case 1:
					comboBoxPageSetup.SelectedIndex = 1;
					break;
				// A global setup is found by name from index 2, past the native and custom rows,
				// and the native row is selected if no name matches; a USE_PAGE_SETUP value
				// outside 0 to 2 leaves the selection as it was.
				case 2:
					bool globalFound = false;
					string savedGlobalName = m_PageSetup.GetString("GlobalPageSetupSelected");
					//Check the setup names.
					for (int i=2;i<comboBoxPageSetup.Items.Count;i++)
					{
						
						if (((PageSetupListItem)comboBoxPageSetup.Items[i]).Name == savedGlobalName)
						{
							comboBoxPageSetup.SelectedIndex = i;
							globalFound = true;
							break;
						}
					}
					if (globalFound == false)
						comboBoxPageSetup.SelectedIndex = 0;
					break;
			} 
			doTextboxEvent = false;

			SetControls();
		}

		/// <summary>
		/// Rebuilds the selector so index 0 is the native setup, index 1 is Custom, and index 2
		/// onward are the global setups in GlobalPageSetupNames order, each tagged with its
		/// position; other methods rely on these positions. Any exception is caught and ignored,
		/// leaving whatever rows were already added.
		/// </summary>
		private void SetComboBoxPageSetup()
		{
			try
			{
				m_bWriteEnable = APageSetup.IsGlobalWritable(m_oPlugin.GlobalConversionSettings.AppName);
				buttonManage.Enabled = m_bWriteEnable;     
				comboBoxPageSetup.Items.Clear();
				string nativeName = m_PageSetup.NativePageSetupName;
				comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup, nativeName, -1, false));
				comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));
				string []setupNames = m_PageSetup.GlobalPageSetupNames;
				m_PageSetup.LoadGlobalPageSetups(m_oPlugin.GetActiveDoc());

				for (int i=0;i<setupNames.Length;i++)
				{
					comboBoxPageSetup.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup, setupNames[i], i, !m_bWriteEnable));
				}
			}
			catch (System.Exception)
			{
			}
		}


		/// <summary>
		/// Copies stored values into every control, then calls SetControlsEnable; assigning
		/// SelectedIndex on the print style and paper size combos fires their handlers, which
		/// adjust dependent controls along the way.
		/// </summary>
		private void SetControls()
		{
			int drawingColor = m_PageSetup.GetInt(DRAWING_COLOR);
			switch ( drawingColor )
			{
				case 1:		// gray scale
					radioButtonGrayscale.Checked = true;
					break;
				case 2:		// monochrome
					radioButtonMonochrome.Checked = true;
					break;
				default:	// color
					radioButtonColor.Checked = true;
					break;
			}
			checkBoxScaleToFit.Checked = m_PageSetup.GetBool(FIT_TO_PAGE);
			checkBoxFrameSlides.Checked = m_PageSetup.GetBool(FRAME_SLIDES);
			checkBoxIncludeComments.Checked = m_PageSetup.GetBool(INCLUDE_COMMENTS);

			//Print Style
			int printStyle = m_PageSetup.GetInt(OUTPUT_TYPE);
			// OUTPUT_TYPE 0 and 9 show as Slides, 1 to 6 as Handouts, 8 as Notes and 7 as Outline;
			// any other value leaves the print style combo unchanged.
			switch (printStyle)
			{
				case 0:	//slides
				case 9://native
					comboBoxPrintStyle.SelectedIndex = 0;
					break;
				case 1:	//no mark.
				case 2:	//one per page.
				case 3:	//two per page.
				case 4:	//three per page.
				case 5:	//four per page.
				case 6:	//six per page.
					comboBoxPrintStyle.SelectedIndex = 1;
					break;
				case 7:	//outline.
					comboBoxPrintStyle.SelectedIndex = 3;
					break;
				case 8:	//Notes Page.
					comboBoxPrintStyle.SelectedIndex = 2;
					break;
			}

			// For OUTPUT_TYPE 2 to 6 the slides-per-page index is the value minus 1, so a stored 5
			// selects index 4; every other value selects index 0.
			switch (printStyle)
			{
				case 2: // one per page
					comboBoxSlidesPerPage.SelectedIndex = 1;
					break;
				case 3: // two per page
					comboBoxSlidesPerPage.SelectedIndex = 2;
					break;
				case 4: // three per page
					comboBoxSlidesPerPage.SelectedIndex = 3;
					break;
				case 5: // four per page
					comboBoxSlidesPerPage.SelectedIndex = 4;
					break;
				case 6: // six per page
					comboBoxSlidesPerPage.SelectedIndex = 5;
					break;
				default: // no mark
					comboBoxSlidesPerPage.SelectedIndex = 0;
					break;
			}
			
			int handoutOrder = m_PageSetup.GetInt(HANDOUT_ORDER);
			// A handout order other than 0 or 1 leaves both radio buttons as they were.
			switch ( handoutOrder )
			{
				case 0:		// horizontal
					radioButtonHorizontal.Checked = true;
					break;
				case 1:		// vertical
					radioButtonVertical.Checked = true;
					break;
			}
			
			//Restore combo
			comboBoxPaperSize.Items.Clear();
			// Rows 0 and 1 are fixed strings; every row from 2 on is a Media, which the casts
			// below and in SetComboBoxPaperSize depend on.
			comboBoxPaperSize.Items.Add("Default");
			comboBoxPaperSize.Items.Add("Custom");
			foreach (Media media in m_arlMedias)
			{
				if (media.Display == true)
					comboBoxPaperSize.Items.Add(media);
			}
			
			int plotSizeType = m_PageSetup.GetInt(PLOT_SIZE_TYPE);
			// PLOT_SIZE_TYPE 0 is the default paper, 1 a named media and 2 a custom size held in
			// points.
			switch (plotSizeType)
			{
				case 0: // default
					comboBoxPaperSize.SelectedIndex = 0;
					break;
				case 1: // from predifined.
				{
					string mediaName = m_PageSetup.GetString(MEDIA_NAME);
					//Check the media names.
					//2 because of default and custom
					for (int i=2;i<comboBoxPaperSize.Items.Count;i++)
					{
						// Selecting a media here fires comboBoxPaperSize_SelectedIndexChanged,
						// which fills width and height from that media.
						if (mediaName == ((Media)comboBoxPaperSize.Items[i]).MediaName)
						{
							comboBoxPaperSize.SelectedIndex = i;
							break;
						}
					}
					//Restore orientation
					int pageOrientation = m_PageSetup.GetInt(PAGE_ORIENTATION);
					if (pageOrientation == 2)
						radioButtonLandscape.Checked = true;
					else
						radioButtonPortrait.Checked = true;

					break;
				}
				case 2: // from custom size.
				{
					comboBoxPaperSize.SelectedIndex = 1; // custom
					// Stored points are divided by 72 and given the plugin's default unit suffix,
					// then OnTextFormat reformats the box.
					textBoxWidth.Text = (m_PageSetup.GetDouble(PAPER_WIDTH) / INCHES_TO_POINTS) + m_oPlugin.DefaultUnit();
					m_oPlugin.OnTextFormat(textBoxWidth);
					textBoxHeight.Text = (m_PageSetup.GetDouble(PAPER_HEIGHT) / INCHES_TO_POINTS) + m_oPlugin.DefaultUnit();
					m_oPlugin.OnTextFormat(textBoxHeight);
					break;
				}
			}

			// A media name that matched no displayed row, or an unknown PLOT_SIZE_TYPE, leaves
			// nothing selected, so the Default row is chosen.
			if (comboBoxPaperSize.SelectedItem == null)
				comboBoxPaperSize.SelectedItem = comboBoxPaperSize.Items[0];

			SetControlsEnable();
		}

		/// <summary>
		/// Index 0 (native) locks editing, index 1 (custom) allows it, and a global setup allows it
		/// only when globals are writable. Disabling the top-level group boxes also disables the
		/// controls inside them, so the selector, the graphic panel and the Manage button are set
		/// again on their own, letting the user still switch setups.
		/// </summary>
		private void SetControlsEnable()
		{
			bool enable = false;
			switch (comboBoxPageSetup.SelectedIndex)
			{
				case 0: 
					enable = false;
					break;
				case 1: 
					enable = true;
					break;
				default:
					enable = m_bWriteEnable;
					break;
			}

			foreach (Control c in this.Controls)
			{
				c.Enabled = enable;
			}
			comboBoxPageSetup.Enabled = true;
			panelGraphic.Enabled = true;
			buttonManage.Enabled = m_bWriteEnable;
			// When editing is allowed, the print style and paper size rules then disable the
			// controls that do not apply to the current choices.
			if (enable == false)
				return;

			SetComboBoxPrintStyle();
			SetComboBoxPaperSize();
		}

		private void SetComboBoxPrintStyle()
		{
			// Slides per page and order apply only to Handouts, which is index 1.
			if (comboBoxPrintStyle.SelectedIndex == 1)
			{
				comboBoxSlidesPerPage.Enabled = true;
				radioButtonHorizontal.Enabled = true;
				radioButtonVertical.Enabled = true;
			}
			else
			{
				comboBoxSlidesPerPage.Enabled = false;
				radioButtonHorizontal.Enabled = false;
				radioButtonVertical.Enabled = false;
			}
		}

		private void SetComboBoxPaperSize()
		{

			//if hard set say "default selected" incase not set.
			if (comboBoxPaperSize.SelectedIndex == -1)
				comboBoxPaperSize.SelectedIndex = 0;

			// Default and Custom both force landscape and lock orientation; Default clears and
			// locks the size boxes, while Custom unlocks them and fills them from the stored point
			// sizes.
			if (comboBoxPaperSize.SelectedIndex == 0)
			{
				radioButtonPortrait.Checked = false;
				radioButtonLandscape.Checked = true;
				radioButtonPortrait.Enabled = false;
				radioButtonLandscape.Enabled = false;
				textBoxWidth.Text = "";
				textBoxHeight.Text = "";
				textBoxWidth.Enabled = false;
				textBoxHeight.Enabled = false;
			}
			else if (comboBoxPaperSize.SelectedIndex == 1)
			{
				radioButtonPortrait.Checked = false;
				radioButtonLandscape.Checked = true;
				radioButtonPortrait.Enabled = false;
				radioButtonLandscape.Enabled = false;
				textBoxWidth.Enabled = true;
				textBoxHeight.Enabled = true;
				textBoxWidth.Text = (m_PageSetup.GetDouble(PAPER_WIDTH) / INCHES_TO_POINTS) + m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxWidth);
				textBoxHeight.Text = (m_PageSetup.GetDouble(PAPER_HEIGHT) / INCHES_TO_POINTS) + m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxHeight);
			}
			else
			{
				// A named media unlocks orientation, restores it from PAGE_ORIENTATION (2 means
				// landscape), and shows the media's own width and height in locked boxes.
				radioButtonPortrait.Enabled = true;
				radioButtonLandscape.Enabled = true;
				int pageOrientation = m_PageSetup.GetInt(PAGE_ORIENTATION);
				if (pageOrientation == 2)
					radioButtonLandscape.Checked = true;
				else
					radioButtonPortrait.Checked = true;

				textBoxWidth.Text = ((Media)comboBoxPaperSize.SelectedItem).Width + m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxWidth);
				textBoxHeight.Text = ((Media)comboBoxPaperSize.SelectedItem).Height + m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxHeight);
				textBoxWidth.Enabled = false;
				textBoxHeight.Enabled = false;
			}
		
		}

		// These two handlers get called when the OK and Cancel button of the Session (or Plugins, if the 
		// Tab was registered under Plugins) Dialog are hit.
		public override void OnOk(object sender, System.EventArgs evArgs)
		{
			// Settings are written before Update so the document picks up the values just chosen,
			// under the name of the selected row.
			WriteSettings();
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			doc.PageSetup.Update(doc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
		}

		public override void OnCancel(object sender, System.EventArgs evArgs)
		{
			// Hands cancellation to the page setup's Restore; nothing is written from the
			// controls.
			m_PageSetup.Restore();
		}

		private void WriteSettings()
		{

			//
			//	Check for the plot style setting.
			//
			int pageSetupType = comboBoxPageSetup.SelectedIndex;
		
			switch (pageSetupType)
			{
				// The native setup stores only its type; none of the other controls are written.
				case 0:
					m_PageSetup.Set(USE_PAGE_SETUP,0);
					return;
				case 1:
					m_PageSetup.Set(USE_PAGE_SETUP,1);
					break;
				default:
					// Global setups also record their name, which LoadSettings uses to find the
					// row again.
					m_PageSetup.Set(USE_PAGE_SETUP,2);
					m_PageSetup.Set("GlobalPageSetupSelected",((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
					break;
			}
			//
			//	The write started here after closing the sidebar
			//	settings were added. These are the Color, and Misc settings
			//
			
			if (radioButtonColor.Checked == true)
				m_PageSetup.Set(DRAWING_COLOR,"0") ;
			else if (radioButtonGrayscale.Checked == true)
				m_PageSetup.Set(DRAWING_COLOR,"1");
			else if (radioButtonMonochrome.Checked == true)
				m_PageSetup.Set(DRAWING_COLOR,"2");

			// If no color radio button is checked, DRAWING_COLOR keeps its earlier value; the
			// flags below are stored as the strings 1 and 0.
			m_PageSetup.Set(FIT_TO_PAGE,(checkBoxScaleToFit.Checked?"1":"0")) ;
			m_PageSetup.Set(FRAME_SLIDES,(checkBoxFrameSlides.Checked?"1":"0")) ;
			m_PageSetup.Set(INCLUDE_COMMENTS,(checkBoxIncludeComments.Checked?"1":"0")) ;

			//
			//	Print the Comboboxes and restore any text boxes.
			//
			m_oPlugin.OnTextFormat(textBoxHeight);
			// Both size boxes are reformatted through the plugin before the parsing further down.
			m_oPlugin.OnTextFormat(textBoxWidth);


			// Inverse of the mapping in SetControls: Handouts writes the slides-per-page index
			// plus 1, so index 3 writes 4, and also stores the handout order; Notes writes 8 and
			// Outline writes 7.
			switch (comboBoxPrintStyle.SelectedIndex)
			{					
				case 0: // slides
					m_PageSetup.Set(OUTPUT_TYPE,"0");
					break;
				case 1:
					switch (comboBoxSlidesPerPage.SelectedIndex)
					{
						case 0: // no mark
							m_PageSetup.Set(OUTPUT_TYPE,"1");
							break;
						case 1: // one per page
							m_PageSetup.Set(OUTPUT_TYPE,"2");
							break;
						case 2: // two per page
							m_PageSetup.Set(OUTPUT_TYPE,"3");
							break;
						case 3: // three per page
							m_PageSetup.Set(OUTPUT_TYPE,"4");
							break;
						case 4: // four per page
							m_PageSetup.Set(OUTPUT_TYPE,"5");
							break;
						case 5: // six per page
							m_PageSetup.Set(OUTPUT_TYPE,"6");
							break;
					}
					if ( radioButtonHorizontal.Checked == true )
						m_PageSetup.Set(HANDOUT_ORDER, "0") ;
					else
						m_PageSetup.Set(HANDOUT_ORDER, "1") ;
					break;
				case 2:
					m_PageSetup.Set(OUTPUT_TYPE,"8");
					break;
				case 3:
					m_PageSetup.Set(OUTPUT_TYPE,"7");
					break;
			}
			
			// write plot size & set range
			int plotSizeType;
			// Combo rows map to PLOT_SIZE_TYPE as 0 for Default, 2 for Custom and 1 for any media
			// row.
			if (comboBoxPaperSize.SelectedIndex == 0)
			{
				plotSizeType = 0; // default;
			}
			else if (comboBoxPaperSize.SelectedIndex == 1)
			{
				plotSizeType = 2; // custom
			}
			else
			{
				plotSizeType = 1; // from media.
			}

			if (plotSizeType == 2)
			{
				double tempWidth = double.Parse(textBoxWidth.Text);
				double tempHeight = double.Parse(textBoxHeight.Text);
				// Each custom side must lie between 1 and 129 inches; otherwise a message is
				// shown, the hosting form's DialogResult is set to None so the dialog stays open,
				// and no paper size setting is written.
				if (tempWidth < 1 || tempWidth > 129 || tempHeight < 1 || tempHeight > 129)
				{
					PushbuttonPub.MsgBox(this.Handle	, "PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE");
					this.FindForm().DialogResult = DialogResult.None;
					return;
				}
			}

			m_PageSetup.Set(PLOT_SIZE_TYPE, plotSizeType);
			switch (plotSizeType)
			{
				case 1:	// from predifined
				{
					Media media = (Media)comboBoxPaperSize.SelectedItem;
					m_PageSetup.Set(MEDIA_NAME, media.MediaName);
					// Media sizes are in inches, so an 8.5 by 11 media is stored as 612 by 792
					// points; orientation is stored as 0 for portrait and 2 for landscape.
					m_PageSetup.Set(PAPER_HEIGHT, (media.Height * INCHES_TO_POINTS));
					m_PageSetup.Set(PAPER_WIDTH, (media.Width * INCHES_TO_POINTS));
					int pageOrientation;
					if (radioButtonPortrait.Checked == true)
						pageOrientation = 0;
					else
						pageOrientation = 2;
					m_PageSetup.Set(PAGE_ORIENTATION, pageOrientation);
					break;
				}
				case 2:	// from custom size.
				{
					// Custom text is parsed as inches and multiplied by 72 to give points.
					double paperWidth = double.Parse(textBoxWidth.Text) * INCHES_TO_POINTS;
					double paperheight = double.Parse(textBoxHeight.Text) * INCHES_TO_POINTS;
					m_PageSetup.Set(PAPER_WIDTH, paperWidth);
					m_PageSetup.Set(PAPER_HEIGHT, paperheight);
					break;
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PPTPageSetupTab));
			this.labelPageSetup = new System.Windows.Forms.Label();
			this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
			this.groupBoxPaperSize = new System.Windows.Forms.GroupBox();
			this.labelHeightInches = new System.Windows.Forms.Label();
			this.labelWidthInches = new System.Windows.Forms.Label();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.textBoxHeight = new System.Windows.Forms.TextBox();
			this.textBoxWidth = new System.Windows.Forms.TextBox();
			this.labelHeight = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			this.groupBoxPrintStyle = new System.Windows.Forms.GroupBox();
			this.comboBoxPrintStyle = new System.Windows.Forms.ComboBox();
			this.labelOrder = new System.Windows.Forms.Label();
			this.labelSlidesPerPage = new System.Windows.Forms.Label();
			this.comboBoxSlidesPerPage = new System.Windows.Forms.ComboBox();
			this.radioButtonHorizontal = new System.Windows.Forms.RadioButton();
			this.radioButtonVertical = new System.Windows.Forms.RadioButton();
			this.groupBoxDrawingColor = new System.Windows.Forms.GroupBox();
			this.radioButtonMonochrome = new System.Windows.Forms.RadioButton();
			this.radioButtonGrayscale = new System.Windows.Forms.RadioButton();
			this.radioButtonColor = new System.Windows.Forms.RadioButton();
			this.groupBoxMiscSettings = new System.Windows.Forms.GroupBox();
			this.checkBoxIncludeComments = new System.Windows.Forms.CheckBox();
			this.checkBoxFrameSlides = new System.Windows.Forms.CheckBox();
			this.checkBoxScaleToFit = new System.Windows.Forms.CheckBox();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.labelGraphic = new System.Windows.Forms.Label();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.buttonManage = new System.Windows.Forms.Button();
			this.groupBoxPaperSize.SuspendLayout();
			this.groupBoxPrintStyle.SuspendLayout();
			this.groupBoxDrawingColor.SuspendLayout();
			this.groupBoxMiscSettings.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelPageSetup
			// 
			this.labelPageSetup.Location = new System.Drawing.Point(24, 16);
			this.labelPageSetup.Name = "labelPageSetup";
			this.labelPageSetup.Size = new System.Drawing.Size(96, 25);
			this.labelPageSetup.TabIndex = 3;
			this.labelPageSetup.Text = "Page Setup:";
			this.labelPageSetup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxPageSetup
			// 
			this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSetup.Items.AddRange(new object[] {
																   "Default (PowerPoint)",
																   "Custom",
																   "Global"});
			this.comboBoxPageSetup.Location = new System.Drawing.Point(136, 16);
			this.comboBoxPageSetup.Name = "comboBoxPageSetup";
			this.comboBoxPageSetup.Size = new System.Drawing.Size(248, 25);
			this.comboBoxPageSetup.TabIndex = 2;
			this.comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetup_SelectedIndexChanged);
			// 
			// groupBoxPaperSize
			// 
			this.groupBoxPaperSize.Controls.Add(this.labelHeightInches);
			this.groupBoxPaperSize.Controls.Add(this.labelWidthInches);
			this.groupBoxPaperSize.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPaperSize.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPaperSize.Controls.Add(this.textBoxHeight);
			this.groupBoxPaperSize.Controls.Add(this.textBoxWidth);
			this.groupBoxPaperSize.Controls.Add(this.labelHeight);
			this.groupBoxPaperSize.Controls.Add(this.labelWidth);
			this.groupBoxPaperSize.Controls.Add(this.comboBoxPaperSize);
			this.groupBoxPaperSize.Location = new System.Drawing.Point(16, 48);
			this.groupBoxPaperSize.Name = "groupBoxPaperSize";
			this.groupBoxPaperSize.Size = new System.Drawing.Size(472, 144);
			this.groupBoxPaperSize.TabIndex = 4;
			this.groupBoxPaperSize.TabStop = false;
			this.groupBoxPaperSize.Text = "Paper Size";
			// 
			// labelHeightInches
			// 
			this.labelHeightInches.Location = new System.Drawing.Point(376, 96);
			this.labelHeightInches.Name = "labelHeightInches";
			this.labelHeightInches.Size = new System.Drawing.Size(64, 25);
			this.labelHeightInches.TabIndex = 8;
			this.labelHeightInches.Text = "Inches";
			this.labelHeightInches.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelWidthInches
			// 
			this.labelWidthInches.Location = new System.Drawing.Point(376, 64);
			this.labelWidthInches.Name = "labelWidthInches";
			this.labelWidthInches.Size = new System.Drawing.Size(72, 25);
			this.labelWidthInches.TabIndex = 7;
			this.labelWidthInches.Text = "Inches";
			this.labelWidthInches.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioButtonLandscape
			// 
			this.radioButtonLandscape.Location = new System.Drawing.Point(56, 96);
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.Size = new System.Drawing.Size(104, 25);
			this.radioButtonLandscape.TabIndex = 6;
			this.radioButtonLandscape.Text = "Landscape";
			// 
			// radioButtonPortrait
			// 
			this.radioButtonPortrait.Location = new System.Drawing.Point(56, 64);
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.Size = new System.Drawing.Size(96, 25);
			this.radioButtonPortrait.TabIndex = 5;
			this.radioButtonPortrait.Text = "Portrait";
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.Location = new System.Drawing.Point(264, 96);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(104, 25);
			this.textBoxHeight.TabIndex = 4;
			this.textBoxHeight.Text = "";
			this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.Location = new System.Drawing.Point(264, 64);
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(104, 25);
			this.textBoxWidth.TabIndex = 3;
			this.textBoxWidth.Text = "";
			this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// labelHeight
			// 
			this.labelHeight.Location = new System.Drawing.Point(200, 96);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(64, 25);
			this.labelHeight.TabIndex = 2;
			this.labelHeight.Text = "Height:";
			this.labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelWidth
			// 
			this.labelWidth.Location = new System.Drawing.Point(208, 64);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(56, 25);
			this.labelWidth.TabIndex = 1;
			this.labelWidth.Text = "Width:";
			this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxPaperSize
			// 
			this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPaperSize.Location = new System.Drawing.Point(24, 32);
			this.comboBoxPaperSize.Name = "comboBoxPaperSize";
			this.comboBoxPaperSize.Size = new System.Drawing.Size(432, 25);
			this.comboBoxPaperSize.TabIndex = 0;
			this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
			// 
			// groupBoxPrintStyle
			// 
			this.groupBoxPrintStyle.Controls.Add(this.comboBoxPrintStyle);
			this.groupBoxPrintStyle.Controls.Add(this.labelOrder);
			this.groupBoxPrintStyle.Controls.Add(this.labelSlidesPerPage);
			this.groupBoxPrintStyle.Controls.Add(this.comboBoxSlidesPerPage);
			this.groupBoxPrintStyle.Controls.Add(this.radioButtonHorizontal);
			this.groupBoxPrintStyle.Controls.Add(this.radioButtonVertical);
			this.groupBoxPrintStyle.Location = new System.Drawing.Point(16, 200);
			this.groupBoxPrintStyle.Name = "groupBoxPrintStyle";
			this.groupBoxPrintStyle.Size = new System.Drawing.Size(472, 168);
			this.groupBoxPrintStyle.TabIndex = 5;
			this.groupBoxPrintStyle.TabStop = false;
			this.groupBoxPrintStyle.Text = "Print Style";
			// 
			// comboBoxPrintStyle
			// 
			this.comboBoxPrintStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrintStyle.Items.AddRange(new object[] {
																	"Slides",
																	"Handouts",
																	"Notes",
																	"Outline"});
			this.comboBoxPrintStyle.Location = new System.Drawing.Point(24, 32);
			this.comboBoxPrintStyle.Name = "comboBoxPrintStyle";
			this.comboBoxPrintStyle.Size = new System.Drawing.Size(432, 25);
			this.comboBoxPrintStyle.TabIndex = 0;
			this.comboBoxPrintStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrintStyle_SelectedIndexChanged);
			// 
			// labelOrder
			// 
			this.labelOrder.Location = new System.Drawing.Point(120, 112);
			this.labelOrder.Name = "labelOrder";
			this.labelOrder.Size = new System.Drawing.Size(128, 25);
			this.labelOrder.TabIndex = 2;
			this.labelOrder.Text = "Order:";
			this.labelOrder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelSlidesPerPage
			// 
			this.labelSlidesPerPage.Location = new System.Drawing.Point(120, 80);
			this.labelSlidesPerPage.Name = "labelSlidesPerPage";
			this.labelSlidesPerPage.Size = new System.Drawing.Size(128, 25);
			this.labelSlidesPerPage.TabIndex = 1;
			this.labelSlidesPerPage.Text = "Slides Per Page:";
			this.labelSlidesPerPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxSlidesPerPage
			// 
			this.comboBoxSlidesPerPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSlidesPerPage.Items.AddRange(new object[] {
																	   "One",
																	   "Two",
																	   "Three",
																	   "Four",
																	   "Six",
																	   "Nine"});
			this.comboBoxSlidesPerPage.Location = new System.Drawing.Point(264, 80);
			this.comboBoxSlidesPerPage.Name = "comboBoxSlidesPerPage";
			this.comboBoxSlidesPerPage.Size = new System.Drawing.Size(192, 25);
			this.comboBoxSlidesPerPage.TabIndex = 3;
			// 
			// radioButtonHorizontal
			// 
			this.radioButtonHorizontal.Location = new System.Drawing.Point(264, 112);
			this.radioButtonHorizontal.Name = "radioButtonHorizontal";
			this.radioButtonHorizontal.Size = new System.Drawing.Size(96, 25);
			this.radioButtonHorizontal.TabIndex = 4;
			this.radioButtonHorizontal.Text = "Horizontal";
			// 
			// radioButtonVertical
			// 
			this.radioButtonVertical.Location = new System.Drawing.Point(376, 112);
			this.radioButtonVertical.Name = "radioButtonVertical";
			this.radioButtonVertical.Size = new System.Drawing.Size(80, 25);
			this.radioButtonVertical.TabIndex = 5;
			this.radioButtonVertical.Text = "Vertical";
			// 
			// groupBoxDrawingColor
			// 
			this.groupBoxDrawingColor.Controls.Add(this.radioButtonMonochrome);
			this.groupBoxDrawingColor.Controls.Add(this.radioButtonGrayscale);
			this.groupBoxDrawingColor.Controls.Add(this.radioButtonColor);
			this.groupBoxDrawingColor.Location = new System.Drawing.Point(504, 200);
			this.groupBoxDrawingColor.Name = "groupBoxDrawingColor";
			this.groupBoxDrawingColor.Size = new System.Drawing.Size(200, 168);
			this.groupBoxDrawingColor.TabIndex = 6;
			this.groupBoxDrawingColor.TabStop = false;
			this.groupBoxDrawingColor.Text = "Color Settings";
			// 
			// radioButtonMonochrome
			// 
			this.radioButtonMonochrome.Location = new System.Drawing.Point(24, 96);
			this.radioButtonMonochrome.Name = "radioButtonMonochrome";
			this.radioButtonMonochrome.Size = new System.Drawing.Size(152, 25);
			this.radioButtonMonochrome.TabIndex = 2;
			this.radioButtonMonochrome.Text = "Monochrome";
			// 
			// radioButtonGrayscale
			// 
			this.radioButtonGrayscale.Location = new System.Drawing.Point(24, 64);
			this.radioButtonGrayscale.Name = "radioButtonGrayscale";
			this.radioButtonGrayscale.Size = new System.Drawing.Size(152, 25);
			this.radioButtonGrayscale.TabIndex = 1;
			this.radioButtonGrayscale.Text = "Grayscale";
			// 
			// radioButtonColor
			// 
			this.radioButtonColor.Location = new System.Drawing.Point(24, 32);
			this.radioButtonColor.Name = "radioButtonColor";
			this.radioButtonColor.Size = new System.Drawing.Size(152, 25);
			this.radioButtonColor.TabIndex = 0;
			this.radioButtonColor.Text = "Color";
			// 
			// groupBoxMiscSettings
			// 
			this.groupBoxMiscSettings.Controls.Add(this.checkBoxIncludeComments);
			this.groupBoxMiscSettings.Controls.Add(this.checkBoxFrameSlides);
			this.groupBoxMiscSettings.Controls.Add(this.checkBoxScaleToFit);
			this.groupBoxMiscSettings.Location = new System.Drawing.Point(504, 48);
			this.groupBoxMiscSettings.Name = "groupBoxMiscSettings";
			this.groupBoxMiscSettings.Size = new System.Drawing.Size(200, 144);
			this.groupBoxMiscSettings.TabIndex = 7;
			this.groupBoxMiscSettings.TabStop = false;
			this.groupBoxMiscSettings.Text = "Misc Settings";
			// 
			// checkBoxIncludeComments
			// 
			this.checkBoxIncludeComments.Location = new System.Drawing.Point(24, 96);
			this.checkBoxIncludeComments.Name = "checkBoxIncludeComments";
			this.checkBoxIncludeComments.Size = new System.Drawing.Size(160, 25);
			this.checkBoxIncludeComments.TabIndex = 2;
			this.checkBoxIncludeComments.Text = "Include Comments";
			// 
			// checkBoxFrameSlides
			// 
			this.checkBoxFrameSlides.Location = new System.Drawing.Point(24, 64);
			this.checkBoxFrameSlides.Name = "checkBoxFrameSlides";
			this.checkBoxFrameSlides.Size = new System.Drawing.Size(160, 25);
			this.checkBoxFrameSlides.TabIndex = 1;
			this.checkBoxFrameSlides.Text = "Frame Slides";
			// 
			// checkBoxScaleToFit
			// 
			this.checkBoxScaleToFit.Location = new System.Drawing.Point(24, 32);
			this.checkBoxScaleToFit.Name = "checkBoxScaleToFit";
			this.checkBoxScaleToFit.Size = new System.Drawing.Size(160, 25);
			this.checkBoxScaleToFit.TabIndex = 0;
			this.checkBoxScaleToFit.Text = "Scale To Fit";
			// 
			// panelGraphic
			// 
			this.panelGraphic.BackColor = System.Drawing.Color.White;
			this.panelGraphic.Controls.Add(this.labelGraphic);
			this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
			this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panelGraphic.Location = new System.Drawing.Point(0, 384);
			this.panelGraphic.Name = "panelGraphic";
			this.panelGraphic.Size = new System.Drawing.Size(720, 96);
			this.panelGraphic.TabIndex = 9;
			this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
			// 
			// labelGraphic
			// 
			this.labelGraphic.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelGraphic.Location = new System.Drawing.Point(352, 40);
			this.labelGraphic.Name = "labelGraphic";
			this.labelGraphic.TabIndex = 1;
			this.labelGraphic.Text = "Copyright 2002-2005 Mirilix Software, Inc.";
			this.labelGraphic.Size = new System.Drawing.Size(360, 24);
			// 
			// pictureBoxGraphic
			// 
			this.pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxGraphic.TabIndex = 0;
			this.pictureBoxGraphic.TabStop = false;
			// 
			// buttonManage
			// 
			this.buttonManage.Location = new System.Drawing.Point(400, 14);
			this.buttonManage.Name = "buttonManage";
			this.buttonManage.Size = new System.Drawing.Size(88, 28);
			this.buttonManage.TabIndex = 10;
			this.buttonManage.Text = "Manage...";
			this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
			// 
			// PPTPageSetupTab
			// 
			this.Controls.Add(this.buttonManage);
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxMiscSettings);
			this.Controls.Add(this.groupBoxDrawingColor);
			this.Controls.Add(this.groupBoxPrintStyle);
			this.Controls.Add(this.groupBoxPaperSize);
			this.Controls.Add(this.labelPageSetup);
			this.Controls.Add(this.comboBoxPageSetup);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PPTPageSetupTab";
			this.groupBoxPaperSize.ResumeLayout(false);
			this.groupBoxPrintStyle.ResumeLayout(false);
			this.groupBoxDrawingColor.ResumeLayout(false);
			this.groupBoxMiscSettings.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reinitializes the document's page setup for the chosen row (native, custom, or the
		/// global setup with that row's name), then reloads every control from it; returns at once
		/// while doTextboxEvent is set.
		/// </summary>
		private void comboBoxPageSetup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (doTextboxEvent == true)
				return;
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			switch (comboBoxPageSetup.SelectedIndex)
			{
				case 0:
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbNativePageSetup);
					break;
				case 1:
					doc.PageSetup.Initialize(doc, pbPageSetupTypeEnu.pbCustomPageSetup);
					break;
				default:
					doc.PageSetup.InitalizeGlobal(doc, ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
					break;
			}
			SetControls();
		}

		private void panelGraphic_Click(object sender, System.EventArgs e)
		{
			// Opens a fixed web address through the shell's default handler.
			Process.Start("http://www.mirilix.example");
		}

		private void comboBoxPrintStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetComboBoxPrintStyle();
		}

		private void comboBoxPaperSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetComboBoxPaperSize();
		}

		private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Pressing Enter in a size box formats its text through the plugin at once, the same
			// call WriteSettings makes before parsing.
			if (e.KeyChar == '\r')
			{
				m_oPlugin.OnTextFormat(sender);
			}
		}

		/// <summary>
		/// Shows the management form and, on OK, rebuilds the selector and reselects the row with
		/// the same display text; the rebuild runs with doTextboxEvent set so it does not
		/// reinitialize the setup.
		/// </summary>
		private void buttonManage_Click(object sender, System.EventArgs e)
		{
			try
			{
				PageSetupManagementForm pageSetupForm = new PageSetupManagementForm(m_oPlugin.GetActiveDoc());
				if (pageSetupForm.ShowDialog(this) == DialogResult.OK)
				{
					doTextboxEvent = true;
					string selectedName = comboBoxPageSetup.SelectedItem.ToString();
					SetComboBoxPageSetup();

					bool found = false;
					foreach (PageSetupListItem item in comboBoxPageSetup.Items)
					{
						if (item.ToString() == selectedName)
						{
							comboBoxPageSetup.SelectedItem = item;
							found = true;
							break;
						}
					}
					doTextboxEvent = false;

					// Events are enabled again by now, so when the previous row is gone, selecting
					// the native row fires the change handler and reloads the controls from the
					// native setup.
					if (found == false)
						comboBoxPageSetup.SelectedIndex = 0;
				}
			}
			catch(Exception ex)
			{
				// Any failure while showing the form or rebuilding the list is logged, not shown
				// to the user.
				PushbuttonPub.log.Err("Tab.PPTPageSetupTab.buttonManage_Click()", null, ex);
			}
		}
	}
}
