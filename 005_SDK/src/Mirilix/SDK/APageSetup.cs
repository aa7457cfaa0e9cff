using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Windows;
using Mirilix.SDK.GUI;
using Microsoft.Win32;
using Mirilix.Utilities;

namespace Mirilix.SDK
{
	public abstract class APageSetup : DataHash
	{
		#region Attributes

		public const string GLOBAL_PAGE_SETUP_SELECTED	= "GlobalPageSetupSelected";
		public const string USE_PAGE_SETUP				= "UsePageSetup";
		
		protected	pbPageSetupTypeEnu	m_epbPageSetupType;
		/// <summary>
		/// Check for already Initialized
		/// </summary>
		
		protected	bool				m_bIsInitialed;

		/// <summary>
		/// The ruberric list of our global page setups
		/// </summary>
		protected	Hashtable			m_oGlobalPageSetups;

		protected string	m_sDefaultPageSetup;
		protected string	m_sCurrentPageSetup;
		protected string	m_sConfigFolder;

		
		#endregion

		#region Abstract Methods
		/// <summary>
		/// Initalize the pagesetup with a name , 
		/// Application should be calling this function
		/// </summary>
		public abstract bool Initialize(ANativeDoc pNativeDoc);
	
		/// <summary>
		/// Initialize musty be called before using the pagesetup
		/// </summary>
		public abstract bool Initialize(ANativeDoc pNativeDoc,pbPageSetupTypeEnu pPageSetupType);
		protected abstract bool	Update(ANativeDoc pNativeDoc);

		/// <summary>
		/// Retsore the pagesetup to file values
		/// </summary>
		public abstract void Restore();

		public abstract void SetMedia(Media pMedia);
		/// <summary>
		/// The name of the native pagesetup
		/// </summary>
		public abstract string NativePageSetupName{get;}

		/// <summary>
		/// The XML , global configfile name for the plugin
		/// </summary>
		public  abstract string GlobalXMLFileName{get;}

		#endregion

		#region Constructor
		public APageSetup()
		{
			m_bIsInitialed			= false;
			m_epbPageSetupType		= pbPageSetupTypeEnu.pbNativePageSetup;
			m_oGlobalPageSetups		= new Hashtable();
			m_sDefaultPageSetup		= StringDecoder.Decode("\u0014;.3,?");
			m_sCurrentPageSetup		= StringDecoder.Decode("\u0014;.3,?");
			m_sConfigFolder			= GetConfigFolder();

			if( _OneTimeMigrateGlobalPageToUsers )
			{
				migrateGlobalPages();
			}
		}

		private void migrateGlobalPages()
		{
			try
			{
				string oldSettingsPath = GetConfigFolder();
				string newSettingsPath = GetDefaultConfigFolder();
				if( oldSettingsPath != newSettingsPath )
				{
					try
					{
						string oldFile = Path.Combine(oldSettingsPath, GlobalXMLFileName);
						string newFile = Path.Combine(newSettingsPath, GlobalXMLFileName);

						if (!Directory.Exists(newSettingsPath)) Directory.CreateDirectory(newSettingsPath);
						File.Copy(oldFile, newFile, true);
					}
					catch(Exception e)
					{
						PushbuttonPub.log.Err(SdkRes.APageSetup_54, null, e);
					}
				}
			}
			finally
			{
				_OneTimeMigrateGlobalPageToUsers = false;
			}
		}

		private static string GetConfigFolder()
		{
			string folder = GetDefaultConfigFolder();
			try
			{
				RegistryKey regKey = Registry.CurrentUser.CreateSubKey(SdkRes.APageSetup_56);
				if (regKey != null)
				{
					folder = (string)regKey.GetValue(StringDecoder.Decode("\u001954<3=\u001C56>?("), folder);
					regKey.Close();
				}
				if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(SdkRes.APageSetup_57, null, e);
			}
			return folder;
		}

		private static string GetDefaultConfigFolder()
		{
			string pblocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + SdkRes.APageSetup_58;
			return pblocation;
		}
		
		public void UpdateGlobalFolder(string pPath)
			{
			try
			{
				RegistryKey regKey = Registry.CurrentUser.CreateSubKey(SdkRes.APageSetup_59);
				if (regKey != null && Directory.Exists(pPath))
				{
					m_sConfigFolder = pPath;
					regKey.SetValue(StringDecoder.Decode("\u001954<3=\u001C56>?("), m_sConfigFolder);
				} 
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(SdkRes.APageSetup_60, null, e);
			}
		}
		#endregion

		#region Initialize Methods
		/// <summary>
		/// Retruns the PageSetup Initialized
		/// </summary>
		public bool InitializeEx(ANativeDoc pNativeDoc , int pPageSetupType)
		{
			return Initialize(pNativeDoc,(pbPageSetupTypeEnu)pPageSetupType);
		}

		/// <summary>
		/// Initializes the m_oGlobalPageSetups list with the Missing default keys
		/// </summary>
		public virtual bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
		{
			return false;
		}

		public bool Update(ANativeDoc pNativeDoc, string pCurrent)
		{
			m_sCurrentPageSetup = pCurrent;
			return Update(pNativeDoc);
		}
		#endregion
		
		#region Properties
		public pbPageSetupTypeEnu PageSetupType
		{
			get { return m_epbPageSetupType ;}
			set {m_epbPageSetupType = value;}
		}

		public bool IsInitiallized
		{
			get { return m_bIsInitialed; }
		}

		/// <summary>
		/// the persistance list is the list of params we would like to load /save from the xml file.
		/// when this list is null , the base class will save all the parameters it has
		/// </summary>
		protected virtual ArrayList  PersistantList
		{
			get { return null; }
		}

		/// <summary>
		/// Loads the initial default Global Page Setup
		/// aka the Native Page Setup , normaly defined by the pluging
		/// if the plugin choices to use a custom default pagesetup this function is overridden
		/// </summary>
		public virtual bool LoadDefaultGlobalPageSetup()
		{
			return false;
		}


		/// <summary>
		/// Returns the folder used to store config files, no trailing \
		/// </summary>
		public string ConfigFolder
		{
			get { return m_sConfigFolder; }
		}



		/// <summary>
		/// returns the current pagesetup name
		/// can be the native name
		/// the custom page setup name
		/// or the name of the global pagesetup
		/// </summary>
		public string CurrentPageSetupName
		{
			get 
			{
				switch (m_epbPageSetupType)
				{
				case pbPageSetupTypeEnu.pbNativePageSetup:
					return this.NativePageSetupName;
				case pbPageSetupTypeEnu.pbCustomPageSetup:
					return StringDecoder.Decode("\u0019/).57");
				default:
					return base.GetString(StringDecoder.Decode("\u001D658;6\n;=?\t?./*\t?6?9.?>"));
				}
			}
		}

		/// <summary>
		/// Returns or sets the current default globalpage
		/// </summary>
		public string DefaultPageSetup
		{
			get {return m_sDefaultPageSetup;}
			set 
			{
				string newvalue	= value;
				bool isValid	= false;

				if ( newvalue == StringDecoder.Decode("\u0014;.3,?")
						|| newvalue == StringDecoder.Decode("\u0019/).57") )
				{
					isValid = true;
				}
				else
				{
					if ( m_oGlobalPageSetups.ContainsKey(newvalue) )
						isValid = true;
				}

				if ( isValid )
					m_sDefaultPageSetup = newvalue;
			}
		}
		
		/// <summary>
		/// Init with the default values
		/// </summary>
		public void InitWithDefault()
		{
			if ( m_sDefaultPageSetup == StringDecoder.Decode("\u0014;.3,?") )
			{
				Set(StringDecoder.Decode("\u000F)?\n;=?\t?./*"),StringDecoder.Decode("j"));
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
			}
			else if ( m_sDefaultPageSetup == StringDecoder.Decode("\u0019/).57") )
			{
				Set(StringDecoder.Decode("\u000F)?\n;=?\t?./*"),StringDecoder.Decode("k"));
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
			}
			else
			{
				Set(StringDecoder.Decode("\u000F)?\n;=?\t?./*"),StringDecoder.Decode("h"));
				SetString(StringDecoder.Decode("\u001D658;6\n;=?\t?./*\t?6?9.?>"),m_sDefaultPageSetup);
				this.m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			}

		}
		#endregion

		private static bool _OneTimeMigrateGlobalPageToUsers = true;

		#region Global Page Setups

		/// <summary>
		/// Create the path to the GlobalPageSetups.xml file
		/// </summary>
		internal string GetGlobalXmlPath()
		{
			string path = Path.Combine(m_sConfigFolder, GlobalXMLFileName);
			return path;
		}

		/// <summary>
		/// returns the Plugin Name (AppName )
		/// </summary>
		internal string GetAppName(ANativeDoc pNativeDoc)
		{
			string appName = pNativeDoc.Plugin.GlobalConversionSettings.AppName;

			return appName;
		}

		/// <summary>
		/// Returns true if the global page setup file can be written to.
		/// </summary>
		public static bool IsGlobalWritable(string pAppName)
		{
			string pplugSettings = Path.Combine(GetConfigFolder(), pAppName + StringDecoder.Decode("t\"76"));

			BBFileAccessEnum fileAccess = BBFileAccess.GetFileAccess(pplugSettings);

			return fileAccess == BBFileAccessEnum.FullControl;
		}

		/// <summary>
		/// Returns true if the default global page setup file can be written to.  (We have rights to
		/// write to the default page setup location.)
		/// </summary>
		public static bool IsDefaultGlobalWritable(string pAppName)
		{
			string pplugSettings = Path.Combine(GetConfigFolder(), pAppName + StringDecoder.Decode("t\"76"));

			BBFileAccessEnum fileAccess = BBFileAccess.GetFileAccess(pplugSettings);

			return fileAccess == BBFileAccessEnum.FullControl;
		}

		/// <summary>
		/// Updates the display index of a global page setup
		/// </summary>
		public void UpdatePageSetupIndex(string pName, int pIndex)
		{
			DataHash ps = (DataHash)this.m_oGlobalPageSetups[pName];
			if (ps!=null)
				ps.SetString(StringDecoder.Decode("\u00134>?\""),pIndex);
		}

		/// <summary>
		/// Returns true if the passed name represents a name of a global page setting
		/// </summary>
		public bool ContainsGlobalPageSetup(string pName)
		{
			return this.m_oGlobalPageSetups.ContainsKey(pName);
		}

		/// <summary>
		/// Global Page Setup Names in the correct order as per the display index
		/// </summary>
		public string[] GlobalPageSetupNames
		{
			get
			{
				try
				{
					string [] names		= new string[this.m_oGlobalPageSetups.Keys.Count];
					this.m_oGlobalPageSetups.Keys.CopyTo(names,0);

					ArrayList sortableList = new ArrayList();
					for(int i = 0; i < names.Length; i++)
					{
						string _name	= names[i] ;
						int index=0;
						DataHash ps=(DataHash)this.m_oGlobalPageSetups[_name];
						index=ps.GetInt(StringDecoder.Decode("\u00134>?\""));

						PageSetupSortKey temp = new PageSetupSortKey(index,_name);
						sortableList.Add(temp);
					}

					sortableList.Sort();

					for(int i = 0; i < names.Length; i++)
					{
						names[i] = ((PageSetupSortKey)sortableList[i]).GetPageSetupName();
					}

					return names;
				}
				catch(Exception ex)
				{
					PushbuttonPub.log.Err(SdkRes.APageSetup_73,null,ex);
				}

				return null;
			}
		}

		/// <summary>
		/// This function will replace the context of the page setup object
		/// with the context of the named global page setup
		/// </summary>
		public virtual bool GetGlobalPageSetup(string pName)
		{
			try
			{
				// Check we knoew this page Setup
				if ( m_oGlobalPageSetups.ContainsKey(pName))
				{
					DataHash oDataHash = (DataHash)m_oGlobalPageSetups[pName];
					this.CopyInto(oDataHash);
					
					return true;
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(SdkRes.APageSetup_74,null,ex);
			}

			return false;
		}
		
		public bool SetGlobalPageSetup(string pName)
		{
			try
			{
				if ( m_oGlobalPageSetups.ContainsKey(pName))
				{
					((DataHash)m_oGlobalPageSetups[pName]).CopyInto(this);
					return true;
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(SdkRes.APageSetup_75,null,ex);
			}

			return false;
		}

		public void AddNewGlobalPageSetup(string pName)
		{
			LoadDefaultGlobalPageSetup();
			UpdateSettings();
			DataHash pageSetup = base.CreateCopy();
			m_oGlobalPageSetups.Add(pName,pageSetup);
			Restore();
		}

		public void RemoveGlobalPageSetup(string pName)
		{
			if (m_oGlobalPageSetups.ContainsKey(pName))
			{
				m_oGlobalPageSetups.Remove(pName);
			}
		}

		/// <summary>
		/// Load the Named Global PageSetups and the default one from the GlobalPageSetup.xml 
		/// </summary>
		public void LoadGlobalPageSetups(ANativeDoc pNativeDoc)
		{
			XmlTextReader reader	=	null;
			try
			{
				m_oGlobalPageSetups.Clear();

				string path = GetGlobalXmlPath();

				// Check if we need to build the the Global PageSetup file
				if (!File.Exists(path))
				{
					try
					{
						AddNewGlobalPageSetup(StringDecoder.Decode("\u001D658;6"));

						((DataHash)m_oGlobalPageSetups[StringDecoder.Decode("\u001D658;6")]).Set(StringDecoder.Decode("\u00134>?\""),0);
						if (!SaveGlobalPageSetups(pNativeDoc))
						{
							m_sConfigFolder = GetDefaultConfigFolder();
							path = GetGlobalXmlPath();
							if (!File.Exists(path))
							{
								SaveGlobalPageSetups(pNativeDoc);
							}
						}
					}
					finally
					{
						m_oGlobalPageSetups.Clear();
					}
				}

				TextReader textReader	= new	StreamReader(path, System.Text.Encoding.UTF8);
				reader					= new	XmlTextReader(textReader);
				reader.XmlResolver		= null;

				XmlDocument doc	=	new XmlDocument();
				doc.Load(reader);
				XmlNode root		= doc.DocumentElement;
				
				// Get the default page Setup
				XmlNode pageNode	= root.SelectSingleNode(StringDecoder.Decode("\u001E?<;/6.u.?\".rs"));
				m_sDefaultPageSetup = (pageNode != null)?pageNode.Value : StringDecoder.Decode("\u0014;.3,?");

				// Get the global Pagesetupnames
				XmlNodeList nodes = root.SelectNodes(StringDecoder.Decode("\n;=?\t?./*"));
				
				foreach(XmlNode n in nodes)
				{
					DataHash hash	= new DataHash();
					string	key     = hash.ReadFromXmlNode(n);
					if (key != null)
						m_oGlobalPageSetups.Add(key,hash);
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(SdkRes.APageSetup_79,null,ex);
			}
			finally
			{
				if (reader != null )
					reader.Close();
			}
		}

		/// <summary>
		/// Returns a collection of PageSetupListItems from the global page setup
		/// configuration file.
		/// </summary>
		public static ArrayList GetPageSetupItems(APlugin pPlugin)
		{
			XmlTextReader reader	= null;

			try
			{
				ArrayList theList = new ArrayList();

				string appName			= pPlugin.GlobalConversionSettings.AppName;
				string folder			= GetConfigFolder();
				string path				= Path.Combine(folder, appName + StringDecoder.Decode("t\"76"));
				bool bReadOnly			= false;

				if (!File.Exists(path))
				{
					path		= Path.Combine(GetDefaultConfigFolder(), appName + StringDecoder.Decode("t\"76"));
					bReadOnly	= !IsDefaultGlobalWritable(appName);
				}
				else
					bReadOnly = !IsGlobalWritable(appName);

				// Try to parse out the version text from the Appname
				string versionName = SdkRes.APageSetup_82;
				try
				{
					versionName		= StringDecoder.Decode("zr") + pPlugin.GlobalConversionSettings.AppName.Split('.')[0] + StringDecoder.Decode("s");
				}
				catch(Exception)
				{
				}

				// Add the native pagesetup item
				string namePageSetupNative = StringDecoder.Decode("\u0014;.3,?") + versionName;
				theList.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup,namePageSetupNative,-1,false));
				theList.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup,StringDecoder.Decode("\u0019/).57"),-1,false));
				
				ArrayList list = new ArrayList();	// build a temporary list to be sorted later
				
				// parse the xml file for the other page setups
				if(File.Exists(path) )
				{
					TextReader textReader	= new StreamReader(path, System.Text.Encoding.UTF8);
					reader				= new XmlTextReader(textReader);
					reader.XmlResolver	= null;

					XmlDocument doc	=	new XmlDocument();
					doc.Load(reader);
					XmlNode root		= doc.DocumentElement;
					XmlNodeList nodes	= root.SelectNodes(StringDecoder.Decode("\n;=?\t?./*"));
			
					foreach( XmlNode node in nodes)
					{
						XmlNode name		= node.Attributes.GetNamedItem(StringDecoder.Decode("\u0014;7?"));
						XmlNode indexAtt	= node.Attributes.GetNamedItem(StringDecoder.Decode("\u00134>?\""));

						string pgname		= name.Value;
						int index			= int.Parse( indexAtt.Value);
						
						// Add this item to our temporary list
						list.Add( new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup,pgname,index,bReadOnly) );
					}

					list.Sort();
					theList.AddRange(list);
				}

				return theList;
			}
			catch(Exception)
			{
			}
			finally
			{
				if (reader != null )
					reader.Close();
			}

			return null;
		}

		/// <summary>
		/// Get the page setup type associated for a name.
		/// </summary>
		public static pbPageSetupTypeEnu GetPageSetupTypeFromName(APlugin pPlugin,string pName)
		{
			try
			{
				ArrayList items = GetPageSetupItems(pPlugin);
				foreach(PageSetupListItem i in items)
				{
					if (i.Name == pName)
					{
						return i.PageSetupType;
					}
				}
			}
			catch(Exception)
			{
			}

			return pbPageSetupTypeEnu.pbNativePageSetup;
		}

		/// <summary>
		/// Saves the Global Pagesetups to the GlobalPageSetups.xml file
		/// </summary>
		public bool SaveGlobalPageSetups(ANativeDoc pNativeDoc)
		{
			XmlTextWriter writer	= null;
			try
			{
				
				string path			= GetGlobalXmlPath();
				string appName		= GetAppName(pNativeDoc);

				if (BBFileAccess.GetFileAccess(path) != BBFileAccessEnum.FullControl)
				{
					PushbuttonPub.log.Debug(StringDecoder.Decode("\u001B\n;=?\t?./*t\t;,?\u001D658;6\n;=?\t?./*)rs"),SdkRes.APageSetup_87);
					return false;
				}

				int i=0;
				while(true)
				{
					try
					{
						writer = new XmlTextWriter(new StreamWriter(path,false,System.Text.Encoding.UTF8));
						break;
					}
					catch
					{
					}

					if(++i > 3)
					{
						PushbuttonPub.log.Err(StringDecoder.Decode("\u001B\n;=?\t?./*t\t;,?\u001D658;6\n;=?\t?./*)rs"),SdkRes.APageSetup_87,null);
						return false;
					}

					PushbuttonPub.log.Debug(StringDecoder.Decode("\u001B\n;=?\t?./*t\t;,?\u001D658;6\n;=?\t?./*)rs"),SdkRes.APageSetup_87);
					System.Threading.Thread.Sleep(250);
				}

				writer.Formatting=Formatting.Indented;
				writer.Indentation = 2;

				writer.WriteStartDocument();

				writer.WriteStartElement(StringDecoder.Decode("\u001D658;6\n;=?\t?./*"));

					writer.WriteElementString(StringDecoder.Decode("\u001E?<;/6."), m_sDefaultPageSetup);
					writer.WriteElementString(StringDecoder.Decode("\n6/=34"), appName);

					foreach(string key in m_oGlobalPageSetups.Keys)
					{
						((DataHash)m_oGlobalPageSetups[key]).WriteXml(writer, key, PersistantList);
					}

				writer.WriteEndElement();

				writer.WriteEndDocument();

				return true;
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(SdkRes.APageSetup_89,null,ex);
			}
			finally
			{
				if(writer!=null)
					writer.Close();
			}
			return false;
		}
		/// <summary>
		/// A sped class to Sort the Global Pagesetup names by their associated index
		/// Used to store the index and the name together.
		/// </summary>
		internal class PageSetupSortKey: IComparable
		{
			public PageSetupSortKey(int pIndex,string pName)
			{
				m_nIndex = pIndex;
				m_sName = pName;
			}

			public int getIndex()
			{
				return m_nIndex;
			}
			public string GetPageSetupName()
			{
				return m_sName;
			}
			
			public int CompareTo(object obj)
			{
				return this.getIndex().CompareTo(((PageSetupSortKey)obj).getIndex());
			}

			private int		m_nIndex;
			private string	m_sName;
		}

		#endregion
	

	
	}
}
