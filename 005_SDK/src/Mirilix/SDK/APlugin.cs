using System;
using System.Collections;
using System.Resources;
using System.Xml;

namespace Mirilix.SDK
{
	/// <summary>
	/// Base of the per-application plug-ins: owns the native application, its open documents and
	/// the plug-in's global conversion settings, and fans the conversion events out to the
	/// settings tabs installed for the application.
	/// </summary>
	public abstract class APlugin : MarshalByRefObject
	{
		protected	AConversionSettings	m_oGlobalConversionSettings;
		protected	object				m_oNativeApp;
		protected	ArrayList			m_oNativeDocs;
		protected	PushbuttonPub		m_oPushbuttonPub;
		protected	bool				m_bIsBatchEnabled;

		private		int					m_nProductCode;
		private		IntPtr				m_hWnd = IntPtr.Zero;
		private		string				m_sAppName;
		private		ArrayList			m_oTabs;

		protected APlugin(int pProductCode)
		{
			m_nProductCode		= pProductCode;
			m_oNativeDocs		= new ArrayList();
			m_bIsBatchEnabled	= true;
		}

		public override object InitializeLifetimeService()
		{
			// shared through PushbuttonPubServer for the life of the host application
			return null;
		}

		#region Properties

		public int ProductCode
		{
			get { return m_nProductCode; }
		}

		public AConversionSettings GlobalConversionSettings
		{
			get { return m_oGlobalConversionSettings; }
		}

		public object NativeApp
		{
			get { return m_oNativeApp; }
		}

		public ArrayList NativeDocList
		{
			get { return m_oNativeDocs; }
		}

		public IntPtr Hwnd
		{
			get { return m_hWnd; }
			set { m_hWnd = value; }
		}

		/// <summary>
		/// The application name the plug-in was registered and created under ("Word", "SolidWorks"...).
		/// </summary>
		internal string AppName
		{
			get { return m_sAppName; }
		}

		/// <summary>
		/// The settings tabs installed for the plug-in's application, created on first use.
		/// </summary>
		internal ArrayList Tabs
		{
			get
			{
				if (m_oTabs == null)
				{
					m_oTabs = new ArrayList();
					foreach (string sTab in PushbuttonPub.GetRegisteredTabs(m_sAppName))
					{
						try
						{
							Type tabType = PushbuttonPub.LoadRegisteredType(sTab);
							ATabin tab = (ATabin)Activator.CreateInstance(tabType);
							tab.Init(this, new ResourceManager(tabType.FullName, tabType.Assembly));
							m_oTabs.Add(tab);
						}
						catch (Exception ex)
						{
							PushbuttonPub.log.Err("APlugin.Tabs", "Could not create the tab " + sTab, ex);
						}
					}
				}
				return m_oTabs;
			}
		}

		#endregion

		internal void Bind(PushbuttonPub pPub, string pAppName)
		{
			m_oPushbuttonPub	= pPub;
			m_sAppName			= pAppName;
		}

		#region Documents

		/// <summary>
		/// Opens a file in the native application as a new document of this plug-in.
		/// </summary>
		public ANativeDoc OpenDoc(string pFileName)
		{
			ANativeDoc doc = null;
			try
			{
				PushbuttonPub.log.Begin("APlugin.OpenDoc()");
				doc = CreateNativeDoc();
				if (doc != null && !doc.OpenDoc(ref m_oNativeApp, pFileName))
				{
					doc = null;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(null, "Could not open " + pFileName, ex);
				doc = null;
			}
			finally
			{
				PushbuttonPub.log.End((doc != null).ToString());
			}
			return doc;
		}

		/// <summary>
		/// The open document of that name (or full name), or null.
		/// </summary>
		public ANativeDoc GetDocByName(string pName)
		{
			foreach (ANativeDoc doc in m_oNativeDocs)
			{
				if (string.Compare(doc.Name, pName, true) == 0 || string.Compare(doc.FullName, pName, true) == 0)
				{
					return doc;
				}
			}
			return null;
		}

		/// <summary>
		/// Whether the user interface is locked: a batch conversion runs in this plug-in.
		/// </summary>
		public bool GetInterfaceLocked(int pHwnd)
		{
			if (!m_bIsBatchEnabled)
			{
				PushbuttonPub.log.Log("APlugin.GetInterfaceLocked", "The interface is locked by a batch conversion");
				return true;
			}
			return false;
		}

		#endregion

		#region Event stubs (fanned out to the installed tabs)

		public void OnDocOpenStub(string pFileName)
		{
			PushbuttonPub.log.Debug("APlugin.OnDocOpenStub", pFileName);
			foreach (ATabin tab in Tabs)
			{
				tab.LoadSettings();
			}
		}

		public void OnDocSaveStub(string pFileName)
		{
			PushbuttonPub.log.Debug("APlugin.OnDocSaveStub", pFileName);
		}

		public void OnAddPageStub(PubDoc pPubDoc, string pSheetName, bool pSilent)
		{
			foreach (ATabin tab in Tabs)
			{
				tab.OnAddPage(pPubDoc, pSheetName, pSilent);
			}
		}

		public void OnSaveAsBeginStub(string pFileName)
		{
			foreach (ATabin tab in Tabs)
			{
				tab.OnSaveAsBegin(pFileName);
			}
		}

		public void OnSaveAsEndStub(string pFileName)
		{
			foreach (ATabin tab in Tabs)
			{
				tab.OnSaveAsEnd(pFileName);
			}
		}

		public void OnSaveAsNotifyStub(PubDoc pPubDoc)
		{
			foreach (ATabin tab in Tabs)
			{
				tab.OnSaveAsNotify(pPubDoc);
			}
		}

		#endregion

		#region Members of the plug-ins

		public virtual bool ConvertToPDF(int pHwnd)
		{
			return ConvertToPDF(pHwnd, null, null, true);
		}

		public virtual bool ConvertToPDF(int pHwnd, XmlTextWriter pXw, string pOutputPath, bool pPromptFileName)
		{
			return false;
		}

		public virtual ArrayList SupportedFileTypes
		{
			get { return new ArrayList(); }
		}

		public virtual ArrayList SupportedFileExtensions
		{
			get { return new ArrayList(); }
		}

		public virtual ArrayList BatchSupportedWhatToPlot
		{
			get { return new ArrayList(); }
		}

		public virtual string PageDescriptor
		{
			get { return "Page"; }
		}

		public virtual ANativeDoc GetActiveDoc()
		{
			return m_oNativeDocs.Count > 0 ? (ANativeDoc)m_oNativeDocs[0] : null;
		}

		protected virtual ANativeDoc CreateNativeDoc()
		{
			return null;
		}

		public virtual string GetHelpFile()
		{
			return PushbuttonPub.HelpFile;
		}

		public virtual string GetProductName()
		{
			return m_sAppName;
		}

		public virtual string Version()
		{
			return GetType().Assembly.GetName().Version.ToString();
		}

		/// <summary>
		/// Binds the plug-in to the running native application.
		/// </summary>
		public virtual bool Initialize(object pNativeApp)
		{
			m_oNativeApp = pNativeApp;
			return pNativeApp != null;
		}

		/// <summary>
		/// Sets the plug-in up without a native application.
		/// </summary>
		public virtual bool InitializeNoApp()
		{
			return false;
		}

		public virtual void QuitApp()
		{
		}

		public virtual void ReleaseApp()
		{
			foreach (ANativeDoc doc in m_oNativeDocs)
			{
				doc.ReleaseDoc();
			}
			m_oNativeDocs.Clear();
			m_oNativeApp = null;
		}

		public virtual bool SetBatchEnabled()
		{
			m_bIsBatchEnabled = false;
			return true;
		}

		public virtual bool ResetBatchEnabled()
		{
			m_bIsBatchEnabled = true;
			return true;
		}

		public virtual string DefaultUnit()
		{
			return "";
		}

		public virtual void OnTextFormat(object sender)
		{
		}

		public virtual bool EnableGetPoint
		{
			get { return false; }
		}

		public virtual bool VisibleGetPoint
		{
			get { return false; }
		}

		#endregion
	}
}
