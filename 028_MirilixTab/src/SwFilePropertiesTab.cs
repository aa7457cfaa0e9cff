/*
 * Builds a settings tab that edits a model document's custom file properties through a form
 * generated from a template. LoadSettings reads the enable flag and template choices from a
 * registry key under HKEY_CURRENT_USER, then LoadProperties picks a template and LoadTemplate
 * turns its items into one FilePropertyPanel per property, reading current values from the
 * document. The configuration combo box and the per-configuration Hashtables in hashTables keep
 * values while the user switches configurations, and the suspendRunTimeEvents flag stops the combo
 * handler from running during rebuilds. OkClick stores the enable flag and template choice, then
 * writes each panel's value back into the document's custom properties.
 */
using System;

using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.Tab
{
	public partial class SwFilePropertiesTab : Mirilix.SDK.ATabin
	{
		/// <summary>
		/// Native call that fills Buffer with the current Windows account name; callers pass a
		/// 256-byte buffer and a one-element array holding its size.
		/// </summary>
		[DllImport("Advapi32.dll", EntryPoint = "GetUserName", SetLastError = true)]
		static extern bool GetUserName(
			[MarshalAs(UnmanagedType.LPArray)]
			byte[] Buffer,
			[MarshalAs(UnmanagedType.LPArray)]
			int[] Size);

		/// <summary>
		/// Path of the template that built the current panels; null means none has been loaded, and
		/// OkClick then skips storing the template choice in the document.
		/// </summary>
		private string templateLocation;
		/// <summary>
		/// Per-document-type template paths and switches, all read from the registry by
		/// LoadSettings and used by LoadProperties when the document has no stored template.
		/// </summary>
		private string drawingTemplateLocation			= "";
		private string partTemplateLocation				= "";
		private string asmTemplateLocation				= "";
		private string defaultTemplateLocation			= "";
		private bool doUseGlobalSettings				= false;
		private bool useSameTemplateForAllDocTypes		= false;
		private bool drawingEnabled						= false;
		private bool partEnabled						= false;
		private bool assemblyEnabled					= false;

		/// <summary>
		/// Kinds of property a template item can hold; Separator only adds vertical space in the
		/// layout and never gets a panel.
		/// </summary>
		public enum PropertyTypeEnum : int
		{
			Text			= 0,
			Date			= 1,
			Number			= 2,
			YesOrNo			= 3,
			Separator		= 4,
			MultilineText	= 5,
		}
		/// <summary>
		/// hashTables starts empty and gets one Hashtable per combo-box entry each time
		/// LoadProperties runs.
		/// </summary>
		public SwFilePropertiesTab()
		{			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			hashTables						= new ArrayList();
			templateLocation				= null;
			this.suspendRunTimeEvents		= false;
			this.Caption					= "File Properties";
			this.HelpContextID				= 710;
		}

		/// <summary>
		/// Every field is reset first so a missing key or a failed read falls back to these
		/// defaults instead of values from an earlier call.
		/// </summary>
		public override void LoadSettings()
		{
			defaultTemplateLocation			= "";
			drawingTemplateLocation			= "";
			partTemplateLocation			= "";
			asmTemplateLocation				= "";
			doUseGlobalSettings				= false;
			useSameTemplateForAllDocTypes	= false;
			drawingEnabled					= false;
			partEnabled						= false;
			assemblyEnabled					= false;
	
			m_bPropertyTab_Enabled = false;
			
			try
			{
				// The flag stays set until the finally block of LoadProperties clears it, so
				// combo-box changes are ignored while the tab is disabled.
				this.suspendRunTimeEvents	= true;
				// CreateSubKey opens the key, or creates it if absent. Each value is stored as a
				// string and run through Boolean.Parse; a value that is not "True" or "False"
				// throws, the catch swallows it, and every field not yet read keeps its reset
				// default.
				RegistryKey key			= Microsoft.Win32.Registry.CurrentUser.CreateSubKey( "Software\\Mirilix Software\\Pushbutton PDF\\SwFileProperties" );
				if( key != null )
				{
					m_bPropertyTab_Enabled				= Boolean.Parse( (string)key.GetValue( "EnableFileProperties", "False" ) );				
					defaultTemplateLocation			= (string)key.GetValue( "DefaultTemplate", "" );
					drawingTemplateLocation			= (string)key.GetValue( "DrawingTemplate", "" );
					partTemplateLocation			= (string)key.GetValue( "PartTemplate", "" );
					asmTemplateLocation				= (string)key.GetValue( "AssemblyTemplate", "" );
					doUseGlobalSettings				= Boolean.Parse( (string)key.GetValue( "EnableGlobalSettings", "False" ) );
					// If the value is absent this defaults to true, so global settings use one
					// template for all document types.
					useSameTemplateForAllDocTypes	= Boolean.Parse( (string)key.GetValue( "UseSameForAll", "True" ) );
					drawingEnabled					= Boolean.Parse( (string)key.GetValue( "DrawingEnabled", "False" ) );
					partEnabled						= Boolean.Parse( (string)key.GetValue( "PartEnabled", "False" ) );
					assemblyEnabled					= Boolean.Parse( (string)key.GetValue( "AssemblyEnabled", "False" ) );
				}
			}
			catch( Exception )
			{
			}

			// Assigning Checked raises CheckedChanged only when the value actually changes, so the
			// enable handler may also run here.
			checkBoxEnable.Checked = m_bPropertyTab_Enabled;
			if( m_bPropertyTab_Enabled )
			{
				// On failure only the combo box is disabled; the panel stays usable so the error
				// label and the Customize button remain reachable.
				bool loadFile = LoadProperties();
				if( !loadFile )
					this.comboBoxConfiguration.Enabled = false;
			}
			else
			{
				panelMain.Enabled = false;
				this.panelFooter.Enabled = false;
				labelConfiguration.Enabled = false;
				comboBoxConfiguration.Enabled = false;
				buttonCustomize.Enabled = false;
				buttonGlobalSettings.Enabled = false;
			}
		}
		/// <summary>
		/// Refills the configuration list from the active document and picks a template in order:
		/// the choice saved in the document, then the global settings, else an error. Returns true
		/// only when a template was loaded.
		/// </summary>
		private bool LoadProperties()
		{
			try
			{
				templateLocation = null;
				Mirilix.DorvoMex.SwNativeDoc nativeDoc = (Mirilix.DorvoMex.SwNativeDoc)m_oPlugin.GetActiveDoc();
				comboBoxConfiguration.Items.Clear();
				// Entry 0 always stands for the document-level properties, labelled with the model
				// text plus " Level"; entries 1 and up are the configuration names.
				comboBoxConfiguration.Items.Add( nativeDoc.GetModelText() + " Level" );
				comboBoxConfiguration.SelectedIndex = 0;
				ArrayList configs = nativeDoc.LoadConfigurations();
				if( configs != null )
					comboBoxConfiguration.Items.AddRange( (string[])configs.ToArray( typeof( string ) ) );
				configIndex = 0;
				hashTables.Clear();
				// One Hashtable per combo entry, so hashTables[i] always lines up with Items[i].
				for( int i = 0; i < comboBoxConfiguration.Items.Count; i++ )
					hashTables.Add( new Hashtable() );
				panelMain.Controls.Clear();
				bool errFile = false;
				// Saved data is a two-element array written by OkClick: [0] template path, [1]
				// selected configuration name. Fewer than two elements counts as no saved data.
				string[] savedNativeData = m_oPlugin.GetActiveDoc().GetNativeData( "FileProperties" );
				if( savedNativeData != null && savedNativeData.Length > 1 )
				{
					try
					{
						comboBoxConfiguration.SelectedItem = savedNativeData[1];
					}
					catch( Exception )
					{
					}
					errFile = !LoadTemplate( (string)savedNativeData[0] );
				}
				else if( doUseGlobalSettings )
				{
					// With one template for all types, the default path is used; otherwise the
					// path and switch for the document's model text are chosen, and a disabled
					// switch counts as an error.
					if( useSameTemplateForAllDocTypes )
						errFile = !LoadTemplate( defaultTemplateLocation );
					else
					{
						switch( nativeDoc.GetModelText() )
						{
							case "Drawing":
							{
								if( drawingEnabled )
									errFile = !LoadTemplate( drawingTemplateLocation );
								else
									errFile = true;
								break;
							}
							case "Part":
							{
								if( partEnabled )
									errFile = !LoadTemplate( partTemplateLocation );
								else
									errFile = true;
								break;
							}
							case "Assembly":
							{
								if( assemblyEnabled )
									errFile = !LoadTemplate( asmTemplateLocation );
								else
									errFile = true;
								break;
							}
						}
					}
				}
				else
					errFile = true;

				// The error label is added as the only control in panelMain;
				// comboBoxConfiguration_SelectedIndexChanged checks for a Label at index 0 to know
				// no panels exist.
				if( errFile )
				{
					this.labelErrMessage.Text = "Template Could Not be Found, Click Customize to Select or Create a Template";
					panelMain.Controls.Add( labelErrMessage );
					
					return false;
				}
				else
					return true;
			}
			catch( Exception )
			{
				return false;
			}
			finally
			{
				// Runs on every exit path, including the early return and the catch, so combo-box
				// events resume once the list has been rebuilt.
				this.suspendRunTimeEvents = false;
			}
		}

		public override void OnOk( object sender, System.EventArgs e )
		{
			this.OkClick();
		}

		/// <summary>
		/// Writes the enable flag first so it is stored even when the tab is disabled; only then
		/// are the template choice and property values written to the document.
		/// </summary>
		private void OkClick()
		{
			try
			{
				RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey( "Software\\Mirilix Software\\Pushbutton PDF\\SwFileProperties" );
				if( key != null )
				{
					key.SetValue( "EnableFileProperties", m_bPropertyTab_Enabled.ToString() );
					key.Close();
				}
			}
			catch( Exception )
			{
			}
			if( !m_bPropertyTab_Enabled )
				return;
			try
			{
				// The selected configuration name is read here, before the loop below changes the
				// selection.
				if( templateLocation != null )
				{
					string[] saveValue = new string[2];
					saveValue[0] = templateLocation;
					saveValue[1] = (string)comboBoxConfiguration.SelectedItem;
					m_oPlugin.GetActiveDoc().SetNativeData( "FileProperties", saveValue );
				}
			}
			catch( Exception )
			{
			}
			try
			{
				Mirilix.DorvoMex.SwNativeDoc swDoc = (Mirilix.DorvoMex.SwNativeDoc)m_oPlugin.GetActiveDoc();
				Mirilix.Interop.sldworks.ModelDoc2 doc = swDoc.SwDoc;
				bool requiredFields = false;
				// Walks every combo entry; the empty configuration name addresses the
				// document-level properties.
				for( int i = 0; i < comboBoxConfiguration.Items.Count; i++ )
				{
					string configName;
					if( i == 0 )
						configName = "";
					else
						configName = (string)comboBoxConfiguration.Items[ i ];
					ArrayList swPropNames = new ArrayList( (string[])doc.GetCustomInfoNames2( configName ) );
					// Changing the selection runs comboBoxConfiguration_SelectedIndexChanged,
					// which stores the panels' values for the previous entry and loads those of
					// entry i, so the panels show configuration i's values before they are
					// written.
					comboBoxConfiguration.SelectedIndex = i;
					foreach( FilePropertyPanel panel in panelMain.Controls )
					{
						// Non-configurable properties are written at document level only.
						if( ( i == 0 || ( i > 0 && panel.PropertyObject.IsConfigurable() ) ) )// only configurable props are saved for configurations other than the 0th
						{
							// GetValue for a Number panel never returns "", so a required Number
							// field is never counted as empty. Example: a required Text field left
							// blank at entry 0 sets requiredFields instead of being written.
							if( panel.GetValue() != "" || ( i == 0 && !panel.PropertyObject.IsRequired() ) )//only save non-empty values UNLESS this is the first config, in that case save props even if empty
							{
								// Existing property names are updated in place; new ones are added
								// with the type code from GetSWPropertyType.
								if( swPropNames.Contains( panel.GetName() ) )
									doc.set_CustomInfo2( configName, panel.GetName(), panel.GetValue() );
								else
									doc.AddCustomInfo3( configName, panel.GetName(), ( System.Int32 )panel.GetSWPropertyType(), panel.GetValue() );
							}
							else if( i == 0 && panel.PropertyObject.IsRequired() )//required and empty, tell user to go fix it and prevent the form from closing
							{
								requiredFields = true;
							}
						}
					}
					if( requiredFields )
					{
						Mirilix.SDK.PushbuttonPub.MsgBox(this.FindForm().Handle, "SW_FILE_PROPERTIES_REQUIRED_FIELDS");
						// DialogResult.None keeps the dialog open so the user can fill in the
						// required fields.
						this.FindForm().DialogResult = DialogResult.None;
					}

				}
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Opens the customization dialog with the current template path; on OK the chosen template
		/// is loaded and its panels replace the current ones, while Cancel changes nothing.
		/// </summary>
		private void OnCustomize( object sender, System.EventArgs e )
		{
			DialogResult result = DialogResult.None;
			try
			{
				FormCustomizeFileProperties customizeForm = new FormCustomizeFileProperties( m_oPlugin, templateLocation );
				result = customizeForm.ShowDialog( this );
				
				switch( result )
				{
					case DialogResult.OK:
						LoadTemplate( customizeForm.Template );
						break;
					case DialogResult.Cancel:
						return;
				}
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Rebuilds panelMain from the template at path and fills the per-configuration tables from
		/// the document. Returns false if the template cannot be read or the document's properties
		/// cannot be loaded, and enables the combo box only on success.
		/// </summary>
		private bool LoadTemplate( string path )
		{
			try
			{
				this.toolTip.RemoveAll();
				this.panelMain.Controls.Clear();
				foreach( Hashtable table in hashTables )
					table.Clear();				
				// Resetting to entry 0 with events suspended keeps the handler from storing stale
				// panel values into the cleared tables.
				this.suspendRunTimeEvents = true;
				comboBoxConfiguration.SelectedIndex = 0;
				configIndex = 0;
				this.suspendRunTimeEvents = false;
				ArrayList items = FormCustomizeFileProperties.LoadTemplate( path );
				if( items == null )
					return false;
				// Panels stack from y = 24. Example: a Text panel (32 high), a separator and a
				// multiline panel (72 high) sit at y = 24, the separator adds 12, and the
				// multiline one lands at 68.
				int yPos = 24;
				foreach( FilePropertiesTabItem item in items )
				{
					if( item.GetPropertyType() != PropertyTypeEnum.Separator )
					{
						// With the designer layout, pX is 248 and the width is 683, giving a
						// 232-pixel input column and a 639-pixel-wide panel.
						FilePropertyPanel panel = new FilePropertyPanel( item, this.toolTip, this.comboBoxConfiguration.Location.X, this.panelMain.Size.Width );
						panel.Location= new System.Drawing.Point( 16, yPos );
						this.panelMain.Controls.Add( panel );
						// Hidden panels are still added so their values are kept and saved, but
						// they take no vertical space.
						if( !item.IsHidden() )
							yPos += panel.Size.Height;
					}
					else
					{
						yPos += 12;
					}
				}
				// Recorded only after the template loaded, so a failed load keeps the previous
				// path.
				templateLocation = path;
				try
				{
					Mirilix.DorvoMex.SwNativeDoc nativeDoc = (Mirilix.DorvoMex.SwNativeDoc)m_oPlugin.GetActiveDoc(); 
					Mirilix.Interop.sldworks.ModelDoc2 doc = nativeDoc.SwDoc;
					
					for( int i = 0; i < comboBoxConfiguration.Items.Count; i++ )
					{
						string configName;
						if( i == 0 )
							configName = "";
						else
							configName = (string)comboBoxConfiguration.Items[ i ];
						string[] swPropNames = (string[])doc.GetCustomInfoNames2( configName );
						Hashtable table = (Hashtable)hashTables[ i ];
						// For each configuration, every panel whose name matches an existing
						// property gets that value in the table; only the document-level values go
						// straight into the panels. Two panels with the same property name make
						// Hashtable.Add throw, which lands in the catch below and returns false.
						foreach( FilePropertyPanel panel2 in this.panelMain.Controls )// need to save all props for each config in Hashtables
						{
							foreach( string str in swPropNames )
							{
								if( panel2.GetName() == str )
								{
									string val = doc.GetCustomInfoValue( configName, str );
									table.Add( str, val );
									if( configName == "" )
									{
										panel2.SetValue( val );
									}
								}
							}
						}
					}
				}
				catch( Exception )
				{
					this.comboBoxConfiguration.Enabled = false;
					return false;
				}
				this.comboBoxConfiguration.Enabled = true;
				return true;
			}
			catch ( Exception )
			{
				this.comboBoxConfiguration.Enabled = false;
				return false;
			}

		}

		/// <summary>
		/// Draws a dashed line one pixel above panelMain, ending 21 pixels short of its right edge;
		/// with the designer layout it runs from x 2 to 664 at y 57.
		/// </summary>
		private void groupBoxFileProperties_Paint( object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Pen blackPen	= new Pen( Color.Black );
			blackPen.DashStyle		=	System.Drawing.Drawing2D.DashStyle.Dash;
			Graphics graphics = this.groupBoxFileProperties.CreateGraphics();
			graphics.DrawLine( blackPen, panelMain.Location.X, panelMain.Location.Y - 1, panelMain.Location.X + panelMain.Size.Width - 21, panelMain.Location.Y - 1 );
			blackPen.Dispose();
			graphics.Dispose();		
		}

		/// <summary>
		/// Shows the global settings dialog modally; any error from it is ignored.
		/// </summary>
		private void ShowGlobalSettingsWindow(object sender, EventArgs e)
		{
			try
			{
				FormGlobalSettings form = new FormGlobalSettings();
				form.ShowDialog( this );
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// The new state is kept in m_bPropertyTab_Enabled, which OkClick later writes to the
		/// registry. Enabling reloads the properties and enables the combo box only if a template
		/// loaded.
		/// </summary>
		private void checkBoxEnable_CheckedChanged(object sender, EventArgs e)
		{
			this.m_bPropertyTab_Enabled = this.checkBoxEnable.Checked;
			if( this.checkBoxEnable.Checked )
			{
				bool combEn = this.LoadProperties();
				this.panelMain.Enabled = true;
				this.panelFooter.Enabled = true;
				this.labelConfiguration.Enabled = true;
				this.comboBoxConfiguration.Enabled = combEn;
				this.buttonCustomize.Enabled = true;
				this.buttonGlobalSettings.Enabled = true;
			}
			else
			{
				this.panelMain.Enabled = false;
				this.panelFooter.Enabled = false;
				this.comboBoxConfiguration.Enabled = false;
				this.buttonCustomize.Enabled = false;
				this.buttonGlobalSettings.Enabled = false;
				this.labelConfiguration.Enabled = false;
			}
		}

		/// <summary>
		/// Stores the panel values for the entry being left (configIndex) into its table, then
		/// loads the panels from the table of the newly selected entry.
		/// </summary>
		private void comboBoxConfiguration_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// prevent from crash after error occured when no file available to display
				if( this.suspendRunTimeEvents )
					return;
				// When panelMain holds no controls, Controls[0] throws and the catch below ends
				// the handler without changing configIndex.
				if( this.panelMain.Controls[ 0 ] is Label )
					return;
                
				// At entry 0 all panels are stored; at other entries only configurable ones, so
				// document-level values never land in a configuration's table.
				if( configIndex == 0 )// saving global props in hashtable[0]
				{
					Hashtable table = (Hashtable)hashTables[ 0 ];
					table.Clear();
					foreach( FilePropertyPanel panel in panelMain.Controls )
					{
						table.Add( panel.GetName(), panel.GetValue() );
					}
				}
				else//only save configurable props in table to prevent overwriting global config settings if switching from global to configuration specific
				{
					Hashtable table = (Hashtable)hashTables[ configIndex ];
					table.Clear();
					foreach( FilePropertyPanel panel in panelMain.Controls )
					{
						if( panel.PropertyObject.IsConfigurable() )
							table.Add(  panel.GetName(), panel.GetValue() );
					}
				}
				// Entry 0 shows every panel enabled, and a name missing from the table shows as
				// empty.
				if( this.comboBoxConfiguration.SelectedIndex == 0 )
				{
					Hashtable table = (Hashtable)hashTables[ 0 ];
					foreach( FilePropertyPanel panel in panelMain.Controls )
					{
						if( table.Contains( panel.GetName() ) )
							panel.SetValue( (string)table[ panel.GetName() ] );
						else
							panel.SetValue( "" );
						panel.Enabled = true;
					}
				}
				else
				{
					// At a configuration entry, non-configurable panels are disabled and keep
					// their document-level values on screen.
					Hashtable table = (Hashtable)hashTables[ this.comboBoxConfiguration.SelectedIndex ];
					foreach( FilePropertyPanel panel in panelMain.Controls )
					{
						if( panel.PropertyObject.IsConfigurable() )
						{
							if( table.Contains( panel.GetName() ) )
								panel.SetValue( (string)table[ panel.GetName() ] );
							else
								panel.SetValue( "" );
						}
						else
							panel.Enabled = false;
					}
				}
				// Remembered so the next change knows which table to store the current panel
				// values into.
				configIndex = comboBoxConfiguration.SelectedIndex;
			}
			catch( Exception )
			{
			}
		}

		#region Inner Classes

		//---------------------------------------------------------
		//	FilePropertyPanel
		//---------------------------------------------------------

		internal class FilePropertyPanel : System.Windows.Forms.Panel
		{
			/// <summary>
			/// Placeholder sizes; the constructor replaces all three from the position and width it
			/// is given.
			/// </summary>
			private int m_iWidth				= 640;
			private int m_iXCoord				= 232;
			private int m_iTextBoxWidth			= 400;
			private FilePropertiesTabItem m_oItem;
			private System.Windows.Forms.Label labelName;
			private TextBox textBoxText;
			private RadioButton radioButtonYes;
			private RadioButton radioButtonNo;
			private DateTimePicker dateTimePicker;
			private ToolTip toolTip;

			public FilePropertiesTabItem PropertyObject
			{
				get
				{
					return m_oItem;
				}
			}

			public string GetName()
			{
				return m_oItem.GetSWPropertyName();
			}

			/// <summary>
			/// Maps the property kind to the numeric type code passed to AddCustomInfo3; any kind
			/// not listed, such as Separator, keeps the initial 30.
			/// </summary>
			public int GetSWPropertyType()
			{
				int iType = 30;
				switch( m_oItem.GetPropertyType() )
				{
					case PropertyTypeEnum.Text:
						iType = 30;
						break;
					case PropertyTypeEnum.MultilineText:
						iType = 30;
						break;
					case PropertyTypeEnum.Number:
						iType = 3;
						break;
					case PropertyTypeEnum.YesOrNo:
						iType = 11;
						break;
					case PropertyTypeEnum.Date:
						iType = 64;
						break;
				}
				return iType;
			}

			/// <summary>
			/// Enables or disables only the input controls for the panel's kind, leaving the label
			/// unchanged.
			/// </summary>
			public void EnableAreaList( bool b)
			{
				switch( m_oItem.GetPropertyType() )
				{
					case PropertyTypeEnum.Text:
						this.textBoxText.Enabled = b;
						break;
					case PropertyTypeEnum.MultilineText:
						this.textBoxText.Enabled = b;
						break;
					case PropertyTypeEnum.Number:
						this.textBoxText.Enabled = b;
						break;
					case PropertyTypeEnum.YesOrNo:
						this.radioButtonNo.Enabled = b;
						this.radioButtonYes.Enabled = b;
						break;
					case PropertyTypeEnum.Date:
						this.dateTimePicker.Enabled = b;
						break;
				}
			}

			/// <summary>
			/// Number values are normalized through Double.Parse, so "1.50" shows as "1.5" and
			/// unparsable text shows empty. Yes/No matches "yes" in any case, and anything else
			/// selects No. An unparsable date shows the current time.
			/// </summary>
			public void SetValue( string val )
			{
				switch( m_oItem.GetPropertyType() )
				{
					case PropertyTypeEnum.Text:
						textBoxText.Text = val;
						break;
					case PropertyTypeEnum.MultilineText:
						textBoxText.Text = val;
						break;
					case PropertyTypeEnum.Number:
						try
						{
							textBoxText.Text = Double.Parse( val ).ToString();
						}
						catch( Exception )
						{
							textBoxText.Text = "";
						}
						break;
					case PropertyTypeEnum.YesOrNo:
						if( val.ToLower() == "yes" )
						{
							radioButtonYes.Checked = true;
							radioButtonNo.Checked = false;
						}
						else
						{
							radioButtonYes.Checked = false;
							radioButtonNo.Checked = true;
						}
						break;
					case PropertyTypeEnum.Date:
						try
						{
							dateTimePicker.Value = DateTime.Parse( val );
						}
						catch( Exception )
						{
							dateTimePicker.Value = DateTime.Now;
						}
						break;
				}
			}

			/// <summary>
			/// Any text Double.Parse rejects, including an empty box, is replaced by "0" when focus
			/// leaves.
			/// </summary>
			private void textBoxDecimal_Leave(object sender, EventArgs e)
			{
				// N.B.: we only care about exceptions not being thrown here, ignore the return value
				try
				{
					double.Parse( this.textBoxText.Text );
				}
				catch( System.Exception )
				{
					this.textBoxText.Text = "0";
				}
			}

			private void textBoxDecimal_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
			{
				// Enter runs the same check as leaving the box.
				if( e.KeyChar == '\r' ) // user pressed Enter in text box
					this.textBoxDecimal_Leave( sender, null );
			}

			#region Constructor

			/// <summary>
			/// Lays out a label and the input control for the item's kind. pX is the left edge of
			/// the input column in the parent and pWidth the parent's width. Example: pX 248 and
			/// pWidth 683 give an input column at 232, inputs (int)(435 × .91954) = 399 wide, and a
			/// panel 639 wide.
			/// </summary>
			public FilePropertyPanel( FilePropertiesTabItem pItem, ToolTip pToolTip, int pX, int pWidth )
				: base()
			{
				textBoxText				= null;
				radioButtonYes			= null;
				radioButtonNo			= null;
				dateTimePicker			= null;
				m_iXCoord				= pX - 16;
				m_iTextBoxWidth			= (int)( (pWidth - pX) * .91954 );
				m_iWidth				= (int)( pWidth * .937 );
				m_oItem					= pItem;
				if( pItem.IsHidden() )
					this.Visible = false;
				toolTip					= pToolTip;
			
				this.Size				= new Size( m_iWidth, 32 );
				this.BackColor			= System.Drawing.SystemColors.ControlLight;

				this.labelName			= new Label();
				this.labelName.Location = new Point( 8, 0 );
				this.labelName.Size		= new System.Drawing.Size( m_iXCoord - 16, 24 );
				this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                string reqAsterisk;
				// Required items get a red label with a leading asterisk, e.g. "*Author:".
				if( pItem.IsRequired() )
				{
					this.labelName.ForeColor = Color.Firebrick;
					reqAsterisk = "*";
				}
				else
				{
					reqAsterisk = "";
				}
				this.labelName.Text		= reqAsterisk + m_oItem.GetPropertyPromptText() + ":";
				this.Controls.Add( this.labelName );

				switch( m_oItem.GetPropertyType() )
				{
					case PropertyTypeEnum.Text:
					{
						textBoxText = new TextBox();
						textBoxText.Location = new Point( m_iXCoord, 0 );
						textBoxText.Size = new Size( m_iTextBoxWidth, 25 );
						if( m_oItem.GetDefaultValue() != null )
						{
							// With the current-user flag set, the text is filled only if the
							// stored value is "-Current User-"; otherwise the box stays empty.
							if( m_oItem.GetDefaultValue().ShouldUseCurrentUserName() )
							{
								if( m_oItem.GetDefaultValue().GetValue() == "-Current User-" )
								{
									byte[] output	= new byte[ 256 ];
									int[] size		= { 256 };
									GetUserName( output,  size );
									// The buffer is decoded as ASCII, then the trailing NUL bytes
									// are turned into spaces and trimmed away.
									textBoxText.Text = System.Text.Encoding.ASCII.GetString( output ).Replace( '\0', ' ' ).Trim();
								}
							}
							else
								textBoxText.Text = m_oItem.GetDefaultValue().GetValue();
						}
						this.Controls.Add( textBoxText );
						break;
					}
					case PropertyTypeEnum.MultilineText:
					{
						// Multiline panels are 72 high instead of 32, which LoadTemplate adds to
						// the running y position.
						this.Size = new Size( m_iWidth, 72 );
						textBoxText = new TextBox();
						textBoxText.Multiline = true;
						textBoxText.ScrollBars = ScrollBars.Vertical;
						textBoxText.Location = new Point( m_iXCoord, 0 );
						textBoxText.Size = new Size( m_iTextBoxWidth, 64 );
						if( m_oItem.GetDefaultValue() != null )
						{
							if( m_oItem.GetDefaultValue().ShouldUseCurrentUserName() )
							{
								if( m_oItem.GetDefaultValue().GetValue() == "-Current User-" )
								{
									byte[] output	= new byte[ 256 ];
									int[] size		= { 256 };
									GetUserName( output,  size );
									textBoxText.Text = System.Text.Encoding.ASCII.GetString( output ).Replace( '\0', ' ' ).Trim();
								}
							}
							else
								textBoxText.Text = m_oItem.GetDefaultValue().GetValue();
						}
						this.Controls.Add( textBoxText );
						break;
					}
					case PropertyTypeEnum.Number:
					{
						textBoxText = new TextBox();
						textBoxText.Location = new Point( m_iXCoord, 0 );
						textBoxText.Size = new Size( m_iTextBoxWidth, 25 );
						if( m_oItem.GetDefaultValue() != null )
						{
							// A Number with a default keeps that text, or stays empty if the
							// current-user flag is set; without a default it starts at "0".
							if( !m_oItem.GetDefaultValue().ShouldUseCurrentUserName() )
								textBoxText.Text = m_oItem.GetDefaultValue().GetValue();
						}
						else
							textBoxText.Text = "0";
						this.textBoxText.KeyPress += new KeyPressEventHandler( this.textBoxDecimal_KeyPress );
						this.textBoxText.Leave += new EventHandler( this.textBoxDecimal_Leave );
						this.Controls.Add( textBoxText );
						break;
					}				
					case PropertyTypeEnum.YesOrNo:
					{
						radioButtonYes = new RadioButton();
						radioButtonNo = new RadioButton();
						radioButtonYes.Location = new Point( m_iXCoord, 0 );
						radioButtonNo.Location = new Point( m_iXCoord + 64, 0 );
						radioButtonYes.Size = new Size( 56, 24 );
						radioButtonNo.Size = new Size( 56, 24 );
						radioButtonYes.Text = "Yes";
						radioButtonNo.Text = "No";
						if( m_oItem.GetDefaultValue() != null )
						{
							// Unlike SetValue, this match is case-sensitive; any other default
							// selects No, and with no default neither button is checked.
							if( m_oItem.GetDefaultValue().GetValue() == "Yes" )
							{
								radioButtonYes.Checked = true;
								radioButtonNo.Checked = false;
							}
							else
							{
								radioButtonYes.Checked = false;
								radioButtonNo.Checked = true;
							}
						}
						this.Controls.Add( radioButtonYes );
						this.Controls.Add( radioButtonNo );
						break;
					}
					// No default is applied to dates, so the picker keeps its own initial value.
					case PropertyTypeEnum.Date:
					{
						dateTimePicker = new DateTimePicker();
						dateTimePicker.Location = new Point( m_iXCoord, 0 );
						dateTimePicker.Size = new Size( m_iTextBoxWidth, 25 );
						this.Controls.Add( dateTimePicker );
						break;
					}
				}
				// Tooltip on the label listing the property name, type, and the required and
				// configuration flags.
				string toolText = "Name: " + m_oItem.GetSWPropertyName() + "\nType: " + m_oItem.GetPropertyTypeAsString() + "\nRequired: " + m_oItem.IsRequired().ToString() + "\nConfiguration Specific: " + m_oItem.IsConfigurable().ToString();
				toolTip.SetToolTip( this.labelName, toolText );
			}
			/// <summary>
			/// Returns the value as text: Number is normalized through Double.Parse, and "0.0" is
			/// returned if parsing fails; Yes/No returns "" when neither button is checked; Date
			/// uses the short date format of the current culture.
			/// </summary>
			public string GetValue()
			{
				string retValue = "";
				switch( m_oItem.GetPropertyType() )
				{
					case PropertyTypeEnum.Text:
						retValue = textBoxText.Text;
						break;
					case PropertyTypeEnum.MultilineText:
						retValue = textBoxText.Text;
						break;
					case PropertyTypeEnum.Number:
						try
						{
							retValue = Double.Parse( textBoxText.Text.ToString() ).ToString();
						}
						catch( Exception )
						{
							retValue = "0.0";
						}
						break;
					case PropertyTypeEnum.YesOrNo:
						if( radioButtonYes.Checked )
							retValue = "Yes";
						else if( radioButtonNo.Checked )
							retValue = "No";
						break;
					case PropertyTypeEnum.Date:
						retValue = dateTimePicker.Value.ToShortDateString();
						break;
				}
				return retValue;
			}

			/// <summary>
			/// Always reports valid; no per-type check is made here.
			/// </summary>
			public bool IsValid()
			{
				return( true );
			}

			#endregion
		}

		//---------------------------------------------------------
		//	FilePropertiesTabItem
		//---------------------------------------------------------

		internal class FilePropertiesTabItem : System.Windows.Forms.ListViewItem
		{
			/// <summary>
			/// Template item shown as a list row. All fields are set before SetListItemProperties
			/// so the sub-items built from them start from these defaults.
			/// </summary>
			public FilePropertiesTabItem()
			{
				m_sPropertyPromptText		= "";
				m_sSWPropertyName			= "";
				m_ePropertyType				= PropertyTypeEnum.Text;
				m_bIsReqiured				= false;
				m_bIsHidden					= false;
				m_bIsConfigurable			= false;
				m_oBinding					= null;
				m_oDefaultVal				= null;
				this.SetListItemProperties();
			}

			/// <summary>
			/// A ListViewItem's SubItems[0] is its own Text, so the four added here become indexes
			/// 1 to 4: name, type, default and required, the indexes the setters below update.
			/// </summary>
			private void SetListItemProperties()
			{
				this.Text = m_sPropertyPromptText;
				this.SubItems.Add( m_sSWPropertyName );
				this.SubItems.Add( GetPropertyTypeAsString() );
				if( m_oDefaultVal != null )
					this.SubItems.Add( m_oDefaultVal.ToString() );
				else
					this.SubItems.Add( "" );
				this.SubItems.Add( m_bIsReqiured.ToString() );
			}

			public bool IsConfigurable()
			{
				return m_bIsConfigurable;
			}

			public void SetIsConfigurable( bool val)
			{
				m_bIsConfigurable = val;
			}

			public bool IsHidden()
			{
				return m_bIsHidden;
			}

			public void SetIsHidden( bool val)
			{
				m_bIsHidden = val;
			}

			public string GetPropertyPromptText()
			{
				return m_sPropertyPromptText;
			}

			public void SetPropertyPromptText( string text )
			{
				m_sPropertyPromptText = text;
				this.SubItems[ 0 ].Text = m_sPropertyPromptText;
			}

			public string GetSWPropertyName()
			{
				return m_sSWPropertyName;
			}

			public void SetSWPropertyName( string text )
			{
				m_sSWPropertyName = text;
				this.SubItems[ 1 ].Text = m_sSWPropertyName;
			}

			public PropertyTypeEnum GetPropertyType()
			{
				return m_ePropertyType;
			}

			public void SetPropertyType( PropertyTypeEnum pType )
			{
				m_ePropertyType = pType;
				this.SubItems[ 2 ].Text = GetPropertyTypeAsString();
			}

			public FilePropertyDefaultValue GetDefaultValue()
			{
				return m_oDefaultVal;
			}

			public void SetDefaultValue( FilePropertyDefaultValue val )
			{
				m_oDefaultVal = val;
				if( m_oDefaultVal != null )
					this.SubItems[ 3 ].Text = m_oDefaultVal.ToString();
				else
					this.SubItems[ 3 ].Text = "";
			}

			public bool IsRequired()
			{
				return m_bIsReqiured;
			}

			public void SetIsRequired( bool bIsReqiured )
			{
				m_bIsReqiured = bIsReqiured;
				this.SubItems[ 4 ].Text = m_bIsReqiured.ToString();
			}

			/// <summary>
			/// Opaque object carried with the item; nothing in this class reads it.
			/// </summary>
			public object GetBinding()
			{
				return m_oBinding;
			}

			public void SetBinding( object obj )
			{
				m_oBinding = obj;
			}

			/// <summary>
			/// Display name for the type column and the panel tooltip; an out-of-range value gives
			/// "".
			/// </summary>
			public string GetPropertyTypeAsString()
			{
				switch( m_ePropertyType )
				{
					case PropertyTypeEnum.Text:
						return "Text";
					case PropertyTypeEnum.MultilineText:
						return "Multiline Text";
					case PropertyTypeEnum.Number:
						return "Number";
					case PropertyTypeEnum.Date:
						return "Date";
					case PropertyTypeEnum.YesOrNo:
						return "Yes or No";
					case PropertyTypeEnum.Separator:
						return "Separator";
					default:
						return "";
				}
			}

			private string m_sPropertyPromptText;
			private string m_sSWPropertyName;
			private PropertyTypeEnum m_ePropertyType;
			private bool m_bIsReqiured;
			private bool m_bIsConfigurable;
			private bool m_bIsHidden;
			private object m_oBinding;
			private FilePropertyDefaultValue m_oDefaultVal;
		}

		/// <summary>
		/// Default value for a template item: its text, plus a flag that, together with the text
		/// "-Current User-", makes a text panel start with the Windows account name.
		/// </summary>
		internal class FilePropertyDefaultValue
		{
			public FilePropertyDefaultValue()
			{				
				m_sText				= "";
				m_bUseCurrentUser	= false;
			}
			public string GetValue()
			{
				return m_sText;
			}
			public void SetValue( string text )
			{
				m_sText = text;
			}
			public bool ShouldUseCurrentUserName()
			{
				return m_bUseCurrentUser;
			}
			public void SetShouldUseCurrentUserName( bool val )
			{
				m_bUseCurrentUser = val;
			}
			/// <summary>
			/// Returns the raw text, which is what the item's default-value column shows.
			/// </summary>
			public override string ToString()
			{
				return m_sText;
			}
			private string m_sText;
			private bool m_bUseCurrentUser;
		}

		#endregion

	}
}
