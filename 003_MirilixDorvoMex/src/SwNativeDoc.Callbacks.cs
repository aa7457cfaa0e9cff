using System;
using System.IO;
using System.Web;
using System.Xml;

using Mirilix.Interop.sldworks;
using Mirilix.SDK;

namespace Mirilix.DorvoMex
{
	/// <summary>
	/// SwNativeDoc: the document events of SolidWorks and the plot of one sheet.
	/// </summary>
	public partial class SwNativeDoc
	{
		private ModelDoc2 m_oEventDoc;

		/// <summary>
		/// Listens to the document's SolidWorks events.
		/// </summary>
		/// <returns></returns>
		bool RegisterCallbacks()
		{
			try
			{
				UnregisterCallbacks();
				m_oEventDoc = m_oSwDoc;
				m_oEventDoc.DestroyNotify			+= new DModelDocEvents_NotifyEventHandler(this.OnDestroy);
				m_oEventDoc.NewSelectionNotify		+= new DModelDocEvents_NotifyEventHandler(this.OnNewSelection);
				m_oEventDoc.FileSaveNotify			+= new DModelDocEvents_FileSaveNotifyEventHandler(this.OnDocumentSave);
				m_oEventDoc.LoadFromStorageNotify	+= new DModelDocEvents_NotifyEventHandler(this.OnLoadFromStorage);
				m_oEventDoc.SaveToStorageNotify		+= new DModelDocEvents_NotifyEventHandler(this.OnSaveToStorage);
				m_oEventDoc.ViewNewNotify2			+= new DModelDocEvents_ViewNewNotify2EventHandler(this.OnActivateModelView);
				return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.RegisterCallbacks()", null, e);
				return false;
			}
		}

		/// <summary>
		/// Stops listening to the document's SolidWorks events.
		/// </summary>
		/// <returns></returns>
		bool UnregisterCallbacks()
		{
			try
			{
				if (m_oEventDoc != null)
				{
					m_oEventDoc.DestroyNotify			-= new DModelDocEvents_NotifyEventHandler(this.OnDestroy);
					m_oEventDoc.NewSelectionNotify		-= new DModelDocEvents_NotifyEventHandler(this.OnNewSelection);
					m_oEventDoc.FileSaveNotify			-= new DModelDocEvents_FileSaveNotifyEventHandler(this.OnDocumentSave);
					m_oEventDoc.LoadFromStorageNotify	-= new DModelDocEvents_NotifyEventHandler(this.OnLoadFromStorage);
					m_oEventDoc.SaveToStorageNotify		-= new DModelDocEvents_NotifyEventHandler(this.OnSaveToStorage);
					m_oEventDoc.ViewNewNotify2			-= new DModelDocEvents_ViewNewNotify2EventHandler(this.OnActivateModelView);
					m_oEventDoc = null;
				}
				m_oViews.Clear();
				return true;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.UnregisterCallbacks()", null, e);
				return false;
			}
		}

		/// <summary>
		/// Prints one sheet to the PDF printer and adds the page to the PubDoc.
		/// </summary>
		/// <param name="pubDoc"></param>
		/// <param name="pSheetName"></param>
		/// <param name="pJobOptions"></param>
		/// <param name="Silent"></param>
		/// <param name="PlotByView"></param>
		/// <param name="pXw"></param>
		/// <returns></returns>
		AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw)
		{
			SwPageSetup oPageSetup = (SwPageSetup)m_oPageSetup;
			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwNativeDoc.PlotLayoutToPubDoc()");
				PushbuttonPub.log.Log(null, "Sheet = " + pSheetName);

				if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING && Array.IndexOf((string[])((DrawingDoc)m_oSwDoc).GetSheetNames(), pSheetName) < 0)
				{
					return AddToPubDocResultEnu.pbLayoutNotExist;
				}

				oPageSetup.SaveNativePageSetup(this, pSheetName, Silent, 0, pJobOptions);

				string strPsFile = pubDoc.GetTempPsFileName() + ".ps";
				m_oSwDoc.PrintOut2(0, 0, 1, false, PushbuttonPub.GetPrinterName(), 0, true, strPsFile);

				if (pubDoc.AddPage(strPsFile, 1, pJobOptions, 0) != 0)
				{
					PushbuttonPub.log.Err(null, "Could not add " + strPsFile, null);
					return AddToPubDocResultEnu.pbAddPstoPubDocFailed;
				}

				if (pXw != null)
				{
					pXw.WriteStartElement("SheetName");
					pXw.WriteString(HttpUtility.UrlEncode(pSheetName));
					pXw.WriteEndElement();
				}

				m_oPlugin.OnAddPageStub(pubDoc, pSheetName, Silent);

				return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(null, null, e);
				return AddToPubDocResultEnu.pbRuntimeError;
			}
			finally
			{
				oPageSetup.ResetSolidWorksSettings(this);
				PushbuttonPub.log.End();
			}
		}
	}
}
