using System;
using System.Collections;
using System.Xml;

namespace Mirilix.SDK
{
	/// <summary>
	/// A document of the native application, as the plug-in sees it: its sheets (pages, slides...),
	/// the data stored with it, point picking in its view and plotting its sheets into a PubDoc.
	/// </summary>
	public abstract class ANativeDoc : MarshalByRefObject
	{
		protected	APlugin				m_oPlugin;
		protected	APageSetup			m_oPageSetup;
		protected	pbPageSetupTypeEnu	m_SelectedPageSetupType;

		/// <summary>
		/// Data stored with the document by plug-ins whose host keeps none of its own.
		/// </summary>
		private		Hashtable			m_oNativeData = new Hashtable();

		protected ANativeDoc(APlugin pPlugin)
		{
			m_oPlugin = pPlugin;
		}

		public APlugin Plugin
		{
			get { return m_oPlugin; }
		}

		public APageSetup PageSetup
		{
			get { return m_oPageSetup; }
		}

		public virtual bool Initialize(object pNativeDoc)
		{
			return false;
		}

		public virtual bool OpenDoc(ref object pNativeApp, string pFileName)
		{
			return false;
		}

		public virtual bool CloseDoc(bool pSave)
		{
			return false;
		}

		public virtual bool ReleaseDoc()
		{
			return false;
		}

		public virtual bool GetDoc(ref object pNativeApp, ref object pDoc)
		{
			return false;
		}

		public virtual string Name
		{
			get { return null; }
		}

		public virtual string FullName
		{
			get { return null; }
		}

		public virtual bool IsActive
		{
			get { return false; }
		}

		public virtual bool Refresh()
		{
			return false;
		}

		public virtual bool ExeCmd(string pCmd, string pArgs)
		{
			return false;
		}

		public virtual string[] GetNativeData(string pKey)
		{
			return (string[])m_oNativeData[pKey];
		}

		public virtual bool SetNativeData(string pKey, string[] pData)
		{
			if (pData == null)
			{
				m_oNativeData.Remove(pKey);
			}
			else
			{
				m_oNativeData[pKey] = pData.Clone();
			}
			return true;
		}

		public virtual bool GetPoint(out double pXpos, out double pYpos, string pLayout)
		{
			pXpos = pYpos = 0;
			return false;
		}

		public virtual bool GetPoint(out double pXpos, out double pYpos, object pImage, object pHotSpot, bool pScaleBitmap, string pLayout)
		{
			return GetPoint(out pXpos, out pYpos, pLayout);
		}

		public virtual bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
		{
			pX1 = pY1 = pX2 = pY2 = 0;
			return false;
		}

		public virtual bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, object pImage, object pHotSpot, bool pScaleBitmap, string pLayout)
		{
			return GetRectangle(out pX1, out pY1, out pX2, out pY2, pLayout);
		}

		public virtual bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
		{
			pX = pXpos;
			pY = pYpos;
			return true;
		}

		public virtual AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
		{
			return AddToPubDocResultEnu.pbLayoutNotExist;
		}

		public virtual PbWindowStateEnu WindowState
		{
			get { return PbWindowStateEnu.pbNorm; }
			set { }
		}

		/// <summary>
		/// The sheet names a filter such as "All Pages" selects: all of them, else the current one.
		/// </summary>
		public virtual ArrayList FilterSheets(string pSheetFilter)
		{
			ArrayList sheets = new ArrayList();
			if (pSheetFilter != null && pSheetFilter.StartsWith("All "))
			{
				for (int i = 0; i < SheetCount; i++)
				{
					sheets.Add(GetSheetName(i));
				}
			}
			else if (CurrentSheetName != null)
			{
				sheets.Add(CurrentSheetName);
			}
			return sheets;
		}

		public virtual int SheetCount
		{
			get { return 0; }
		}

		public virtual string GetSheetName(int pSheetNum)
		{
			return null;
		}

		public virtual string CurrentSheetName
		{
			get { return null; }
			set { }
		}

		public virtual string CurrentPageType
		{
			get { return null; }
		}
	}
}
