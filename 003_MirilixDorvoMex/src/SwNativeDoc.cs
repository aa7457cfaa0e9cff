/*
 * Wraps one open CAD document (part, assembly or drawing) behind the ANativeDoc contract, so the
 * publishing layer can open, close, query and plot it to a PubDoc. Initialize binds the document
 * object, caches its path and type, and reloads per-document key/value data from the document's
 * third-party storage stream; OnSaveToStorage writes that data back in the same line format.
 * Plotting goes through PlotLayoutToPubDocStub, which runs the PlotToPubDoc event (wired in the
 * constructor) on the progress form's thread. That loops over the sheets, writes XML info and
 * finally copies summary and custom properties. View wrappers are created as model views activate
 * and are looked up again for point and rectangle picking.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Web;

using Microsoft.Win32;

using Mirilix.Interop.sldworks;
using Mirilix.Utilities.GUI;
using Mirilix.SDK;

namespace Mirilix.DorvoMex
{
	/// <summary>
	/// Summary description for NativeDoc.
	/// </summary>
	public partial class SwNativeDoc : ANativeDoc 
	{
		/// <summary>
		/// Subscribed to PlotLayoutToPubDoc in the constructor, so PlotLayoutToPubDocStub can pass
		/// this delegate to Control.Invoke and run the plot on the form's thread.
		/// </summary>
		internal event PlotToPubDocHandler PlotToPubDoc;

		/// <summary>
		/// The bound document; set only by Initialize, and null until then, so most members assume
		/// Initialize has run.
		/// </summary>
		ModelDoc2			m_oSwDoc;
		/// <summary>
		/// Document type read once in Initialize; the sheet, view and configuration members branch
		/// on it instead of asking the document again.
		/// </summary>
		int					m_iDocType;
		/// <summary>
		/// Per-document data, key to string[]; cleared and refilled by OnLoadFromStorage and
		/// serialized by OnSaveToStorage.
		/// </summary>
		Hashtable			m_oProps;
		/// <summary>
		/// Maps each activated ModelView to its SwView wrapper, so one wrapper exists per view.
		/// </summary>
		Hashtable			m_oViews;
		/// <summary>
		/// Path captured at Initialize time; it is not refreshed if the document is later saved
		/// under a new name.
		/// </summary>
		string				m_strPath;
		/// <summary>
		/// Set by Initialize; OpenDoc checks it to decide whether this instance still needs binding
		/// and registering with the plugin.
		/// </summary>
		bool				m_blnIsInit;
		/// <summary>
		/// Progress form set by PlotLayoutToPubDocStub; stays null when plotting is started without
		/// it, and the status updates are then skipped.
		/// </summary>
		IProgressCallback	m_oForm;

		/// <summary>
		/// Returns the path of the document, or its title when it has not been saved yet.
		/// </summary>
		/// <param name="pSwDoc"></param>
		/// <returns></returns>
		public static string GetTheDocName(ModelDoc2 pSwDoc)
		{
			string strName = "";
			// A null document yields "", and so does any exception from the interop calls.
			if (pSwDoc != null)
			{
				try
				{
					strName = ((IModelDoc2)pSwDoc).GetPathName();
					// An unsaved document has an empty path, so its title is returned instead.
					if (strName.Length == 0)
					{
						strName = ((IModelDoc2)pSwDoc).GetTitle();
					}
				}
				catch (Exception)
				{
					strName = "";
				}
			}
			return strName;
		}

		/// <summary>
		/// Initializes a new instance of the SwNativeDoc class.
		/// </summary>
		/// <param name="pPlugin"></param>
		public SwNativeDoc(APlugin pPlugin) : base(pPlugin) 
		{
			m_oProps 		= new Hashtable();
			m_oViews		= new Hashtable();
			m_blnIsInit		= false;
			m_strPath		= "";
			// Routes the event to the multi-sheet plot overload; PlotLayoutToPubDocStub depends on
			// this subscription existing.
			this.PlotToPubDoc += new PlotToPubDocHandler(this.PlotLayoutToPubDoc);
			m_oForm = null;
		}
		#region ANativeDoc Members

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pCadDoc"></param>
		/// <returns></returns>
		public override bool Initialize(object pCadDoc) 
		{ 
			try 
			{
				PushbuttonPub.log.Begin("DorvoMex.SwNativeDoc.Initialize()");

				// Re-binding only when a different object is passed keeps callbacks from being
				// registered twice for the same document.
				if (pCadDoc != m_oSwDoc) 
				{
					m_oSwDoc 	= (ModelDoc2)pCadDoc;
					m_strPath 	= ((IModelDoc2)m_oSwDoc).GetPathName();
					m_iDocType 	= ((IModelDoc2)m_oSwDoc).GetType();

					//Must enable and register callbacks after the docType is accurate.
					RegisterCallbacks();
				}


				// Runs on every call, even for the same document, so stored data is reloaded from
				// the document each time.
				OnLoadFromStorage();
				// The page setup object is created once and kept; it is re-initialized against
				// this document on each call.
				if (m_oPageSetup == null)
				{
					m_oPageSetup = new SwPageSetup();
				}
				m_oPageSetup.Initialize(this);
				// Set only after every step succeeded; an exception leaves the flag unchanged and
				// returns false.
				m_blnIsInit = true;
				return true;
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("", "", e);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string CachedPathName
		{
			get { return m_strPath; }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pSave"></param>
		/// <returns></returns>
		public override bool CloseDoc(bool pSave) 
		{
			int lngError = 0;
			int lngWarn = 0;

			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwNativeDoc.CloseDoc()");
				if (pSave)
				{
					// Saves in place before asking the plugin to close the document by its title.
					m_oSwDoc.Save3(1, ref lngError, ref lngWarn);
				}

				return ((SwPlugin)m_oPlugin).CloseDoc(m_oSwDoc.GetTitle(), pSave);
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("", "", e);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override bool ReleaseDoc()
		{
			return UnregisterCallbacks();
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string CurrentPageType	
		{ 
			get 
			{
				return null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pCmd"></param>
		/// <param name="pArgs"></param>
		/// <returns></returns>
		public override bool ExeCmd(string pCmd, string pArgs)	
		{
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string FullName			
		{
			get
			{
				return GetTheDocName(m_oSwDoc);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pNativeApp"></param>
		/// <param name="pDoc"></param>
		/// <returns></returns>
		public override bool GetDoc(ref object pNativeApp, ref object pDoc)		
		{
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public override string[] GetNativeData(string pKey)
		{
			if (m_oProps.Contains(pKey)) 
			{
				// Returns the stored array itself, so a caller that changes its elements changes
				// the cached data.
				return (string[])m_oProps[pKey];
			}
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pKey"></param>
		/// <param name="pData"></param>
		/// <returns></returns>
		public override bool SetNativeData(string pKey, string[] pData)	
		{
			try 
			{
				// An existing key is overwritten and a new one is added, so keys stay unique in
				// the table.
				if (m_oProps.Contains(pKey)) 
				{
					m_oProps[pKey] = pData;
				}
				else 
				{
					m_oProps.Add(pKey, pData);
				}
				// Marks the document as modified so the host treats it as needing a save.
				m_oSwDoc.SetSaveFlag();
				return true;
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.SetNativeData()", null, e);
				return false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pXpos"></param>
		/// <param name="pYpos"></param>
		/// <param name="pLayout"></param>
		/// <returns></returns>
		public override bool GetPoint(out double pXpos, out double pYpos, string pLayout) 
		{
			// A null layout leaves the current sheet active.
			ActivateSheet(pLayout);

			SwView oView = ActiveModelView;
			if (oView != null) 
			{
				// Plain picking: no cursor image, a zero hot spot and no bitmap scaling.
				return oView.GetPoint(out pXpos, out pYpos, null, new System.Drawing.Point(0, 0), false);
			}
			// No wrapped active view (for example a non-drawing document or a view never
			// activated) gives zero coordinates and false.
			pXpos = 0;
			pYpos = 0;
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pX1"></param>
		/// <param name="pY1"></param>
		/// <param name="pX2"></param>
		/// <param name="pY2"></param>
		/// <param name="pLayout"></param>
		/// <returns></returns>
		public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout) 
		{
			ActivateSheet(pLayout);

			SwView oView = ActiveModelView;
			if (oView != null) 
			{
				return oView.GetRectangle(out pX1, out pY1, out pX2, out pY2, null, new System.Drawing.Point(0, 0), false);
			}
			pX1 = 0;
			pY1 = 0;
			pX2 = 0;
			pY2 = 0;
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pXpos"></param>
		/// <param name="pYpos"></param>
		/// <param name="pImage"></param>
		/// <param name="pHotSpot"></param>
		/// <param name="pScaleBitmap"></param>
		/// <param name="pLayout"></param>
		/// <returns></returns>
		public override bool GetPoint(out double pXpos, out double pYpos, object pImage, object pHotSpot, bool pScaleBitmap, string pLayout) 
		{
			pXpos = 0;
			pYpos = 0;

			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwNativeDoc.GetPoint()");
				ActivateSheet(pLayout);

				SwView oView = ActiveModelView;
				if (oView != null && pImage != null) 
				{
					try 
					{
						// A wrong argument type makes these casts throw; that is caught below,
						// logged and reported as false.
						Bitmap oImage = (Bitmap)pImage;
						System.Drawing.Point oHotSpot = (System.Drawing.Point)pHotSpot;
						return oView.GetPoint(out pXpos, out pYpos, oImage, oHotSpot, pScaleBitmap);
					} 
					catch (Exception e) 
					{
						PushbuttonPub.log.Err(null, null, e);
						return false;
					}
				}
				// Reached when either the view or the image is null; the out values keep their
				// zeroed defaults.
				PushbuttonPub.log.Err(null, "View or Image was null", null);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pX1"></param>
		/// <param name="pY1"></param>
		/// <param name="pX2"></param>
		/// <param name="pY2"></param>
		/// <param name="pScaleBitmap"></param>
		/// <param name="pHotSpot"></param>
		/// <param name="pImage"></param>
		/// <param name="pLayout"></param>
		/// <returns></returns>
		public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, object pImage, object pHotSpot, bool pScaleBitmap, string pLayout) 
		{
			pX1 = 0;
			pY1 = 0;
			pX2 = 0;
			pY2 = 0;

			try
			{
				PushbuttonPub.log.Begin("DorvoMex.SwNativeDoc.GetRectangle()");
				ActivateSheet(pLayout);

				SwView oView = ActiveModelView;
				if (oView != null && pImage != null) 
				{
					try 
					{
						Bitmap oImage = (Bitmap)pImage;

						System.Drawing.Point oHotSpot = (System.Drawing.Point)pHotSpot;
						return oView.GetRectangle(out pX1, out pY1, out pX2, out pY2, oImage, oHotSpot, pScaleBitmap);
					} 
					catch (Exception e) 
					{
						PushbuttonPub.log.Err(null, null, e);
						return false;
					}
				}
				PushbuttonPub.log.Err(null, "View or Image was null", null);
				return false;
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pLayout"></param>
		void ActivateSheet(string pLayout) 
		{
			try 
			{
				// A null layout means stay on the current sheet.
				if (pLayout == null)
				{
					return;
				}

				// Only this document type is cast to DrawingDoc; others ignore the layout.
				// Exceptions are logged and swallowed so the caller still proceeds with whatever
				// sheet is active.
				if (m_iDocType == 3) 
				{
					DrawingDoc oDoc = (DrawingDoc)m_oSwDoc;
					oDoc.ActivateSheet(pLayout);
				}
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err(null, null, e);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override bool IsActive 
		{
			get 
			{
				return false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string Name 
		{
			get 
			{
				if (m_oSwDoc != null) 
				{
					// A saved document is named by its file name without extension, so
					// "C:\x\Bracket.ext" gives "Bracket".
					string strDocName = m_oSwDoc.GetPathName();
					if (strDocName != null && strDocName != "") 
					{
						return Path.GetFileNameWithoutExtension(strDocName);
					}
					else 
					{
						string strTitle = m_oSwDoc.GetTitle();
						// An unsaved title is cut at the first " - ", so "Draw1 - Sheet1" gives
						// "Draw1"; a title starting with " - " (index 0) is left whole.
						int iTitle = strTitle.IndexOf(" - ");
						if (iTitle > 0) 
						{
							strTitle = strTitle.Substring(0, iTitle);
						}
						return strTitle;
					}
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// This function may be called for an external doc,
		/// therefore the Initialize() function may not have been called yet.
		/// </summary>
		/// <param name="pNativeApp"></param>
		/// <param name="pFileName"></param>
		/// <returns></returns>
		public override bool OpenDoc(ref object pNativeApp, string pFileName)
		{
			try 
			{
				ISldWorks 	oSwApp = (ISldWorks)pNativeApp;

				string strDir = Path.GetDirectoryName(pFileName);
				// Points the host's working directory at the file's folder before opening.
				oSwApp.SetCurrentWorkingDirectory(strDir);

				// The extension is lower-cased so ".SLDPRT" and ".sldprt" map alike; an unknown
				// extension passes the NONE type to the open call.
				string strExt = Path.GetExtension(pFileName).ToLower();
				int typeDoc;

				switch (strExt) 
				{
					case ".sldprt" : case ".prt" : typeDoc = (int)swDocumentTypes_e.swDocPART	;	break;
					case ".sldasm" : case ".asm" : typeDoc = (int)swDocumentTypes_e.swDocASSEMBLY;	break;
					case ".slddrw" : case ".drw" : typeDoc = (int)swDocumentTypes_e.swDocDRAWING;	break;
					default: 						typeDoc = (int)swDocumentTypes_e.swDocNONE;		break;
				}

				int lngError 		= 0;
				int lngWarning 		= 0;
				// Opens read-only with the model loaded; the error and warning codes are collected
				// but not inspected.
				ModelDoc2 oSwDoc = oSwApp.OpenDoc6(pFileName, typeDoc, (int)(swOpenDocOptions_e.swOpenDocOptions_ReadOnly|swOpenDocOptions_e.swOpenDocOptions_LoadModel), "", ref lngError, ref lngWarning);

				if (oSwDoc != null) 
				{
					// Call Initialize(Doc) when the doc has not been initialized yet.
					if (!m_blnIsInit)
					{
						this.Initialize(oSwDoc);
						base.Plugin.NativeDocList.Add(this);
						base.Plugin.OnDocOpenStub(pFileName);
					}

					// True whenever the host returns a document, including when this instance was
					// already initialized and nothing else is done.
					return true;
				}

				return false;
			}
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.OpenDoc()", null, e);
				return false;
			}
		}


		public AddToPubDocResultEnu PlotLayoutToPubDocStub(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile, Form pCallback) 
		{
			// The form must implement IProgressCallback or this cast throws; it is kept for status
			// updates during the plot.
			m_oForm = (IProgressCallback) pCallback;
			// Control.Invoke runs the event's handler on the thread that owns the form's handle
			// and returns its result as object, which is cast back to the result enum.
			return (AddToPubDocResultEnu)pCallback.Invoke(PlotToPubDoc, new object[] {pubDoc, pSheetNames, pJobOptions, Silent, PlotByView, pXw, pOutputFile});
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="pubDoc"></param>
		/// <param name="pSheetNames"></param>
		/// <param name="pJobOptions"></param>
		/// <param name="Silent"></param>
		/// <param name="PlotByView"></param>
		/// <param name="pXw"></param>
		/// <param name="pOutputFile"></param>
		/// <returns></returns>
		public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile) 
		{
			// Read before the loop to size each progress step.
			int iSheetCount = SheetCount;
			int lngType = m_oSwDoc.GetType();
			string strType;
			switch (lngType) 
			{
				case (int)swDocumentTypes_e.swDocDRAWING:
					strType = "Drawing";
					break;
				case (int)swDocumentTypes_e.swDocPART:
					strType = "Part";
					break;
				case (int)swDocumentTypes_e.swDocASSEMBLY:
					strType = "Assembly";
					break;
				default:
					strType="";
					break;
			}
			

			
			// Integer division runs before the conversion to double: 3 sheets give 100/4 = 25, 2
			// sheets give 100/3 = 33.
			double dblChunk = 100/(iSheetCount+1);
			// An empty sheet list skips the loop and returns this zero value after the properties
			// are added.
			AddToPubDocResultEnu eError = 0;

			foreach (string strSheetName in pSheetNames) 
			{
				// hook up for user status update.
				if (m_oForm != null)	// NULL because activate doc internally.
				{
					m_oForm.SetText("SolidWorks "+strType+" : "+strSheetName);
				}
				try 
				{
					if (pXw != null) 
					{
						// Each sheet gets one DrawingInfo element holding a FileName child with
						// the URL-encoded output file name.
						pXw.WriteStartElement("DrawingInfo");
						pXw.WriteStartElement("FileName");
						pXw.WriteString(HttpUtility.UrlEncode(Path.GetFileName(pOutputFile)));
						pXw.WriteEndElement();
					}
					// Each sheet gets its own copy of the job options, so changes made while
					// plotting one sheet do not carry into the next.
					eError = PlotLayoutToPubDoc(pubDoc, strSheetName, pJobOptions.Copy(), Silent, PlotByView, pXw);
				} 
				finally 
				{
					// defensive coding ...
					if (pXw != null) 
					{
						// Closes DrawingInfo even when the sheet plot throws, so the writer's
						// element nesting stays balanced.
						pXw.WriteEndElement();
					}
				}

				// Stops at the first failing sheet; later sheets are not plotted and file
				// properties are not added.
				if (eError != AddToPubDocResultEnu.pbAddToPubDocSuccessful) 
				{
					return eError;
				}

				// hook up for user status update.
				if (m_oForm != null) 
				{
					// An abort request is noticed only between sheets, after the current one
					// finishes.
					if (m_oForm.IsAborting) 
					{
						return AddToPubDocResultEnu.pbUserCancelled;
					}
					m_oForm.Increment(dblChunk);
				}

				// Pumps pending window messages so the progress form stays responsive between
				// sheets.
				Application.DoEvents();
			}

			// Runs once after all sheets succeed.
			AddFileProperties(pubDoc);

			return eError;
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="pubDoc"></param>
		/// <param name="pSheetName"></param>
		/// <param name="pJobOptions"></param>
		/// <param name="Silent"></param>
		/// <param name="PlotByView"></param>
		/// <returns></returns>
		AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView) {
			// Plots one sheet without an XML writer.
			return PlotLayoutToPubDoc(pubDoc, pSheetName, pJobOptions, Silent, PlotByView, null);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pubDoc"></param>
		void AddFileProperties(PubDoc pubDoc) {
			// Read the "EnableFileProperties" setting in the "SwFileProperties" section of the registry.
			bool isActive = false;
			RegistryKey myRegKey;
			try
			{
				// CreateSubKey opens the key, creating it if missing.
				myRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\SwFileProperties");
				// A missing value defaults to "", which Boolean.Parse rejects; the exception is
				// swallowed and the flag stays false.
				if (myRegKey != null)
					isActive = Boolean.Parse((String)myRegKey.GetValue("EnableFileProperties", "")); 
			}
			catch (Exception)
			{
			}
			
			try {
				// Summary info is always copied; only the custom properties below depend on the
				// settings.
				this.FilterFileProperties(pubDoc);
				// Custom properties are copied if either the global conversion setting or the
				// registry flag is true.
				if (m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties") || isActive) {
					string strConfName;
					string[] sNames;
					int iCount;

					// Configuration specific properties
					Configuration oConf = (Configuration)((IModelDoc2)m_oSwDoc).GetActiveConfiguration();
					if (oConf != null)
					{
						strConfName = oConf.Name;
						// Properties of the active configuration come first, read by name from the
						// names list.
						iCount = ((IModelDoc2)m_oSwDoc).GetCustomInfoCount2(strConfName);
						sNames = (string[])((IModelDoc2)m_oSwDoc).GetCustomInfoNames2(strConfName);
						for (int i = 0; i < iCount; i++)
						{
							string strValue = ((IModelDoc2)m_oSwDoc).get_CustomInfo2(strConfName, sNames[i]);
							pubDoc.AddCustomInfo(sNames[i], strValue);
						}
					}

					// Custom Properties
					iCount = ((IModelDoc2)m_oSwDoc).GetCustomInfoCount2(null);
					sNames = (string[])((IModelDoc2)m_oSwDoc).GetCustomInfoNames2(null);
					for (int i = 0; i < iCount; i++)
					{
						string strValue = ((IModelDoc2)m_oSwDoc).get_CustomInfo2(null, sNames[i]);
						// Document-level properties whose upper-cased name contains "_PID_HLINKS"
						// are skipped, whatever their case.
						if (sNames[i].ToUpper().IndexOf("_PID_HLINKS") == -1)
						{
							pubDoc.AddCustomInfo(sNames[i], strValue);
						}
					}
				}
			} catch(Exception e) {
				PushbuttonPub.log.Err("", "ADDING FILE PROPERTIES FAILED", e);
			}
		}

		void FilterFileProperties(PubDoc pubDoc) {
			try 
			{
				string strTitle		= ((IModelDoc2)m_oSwDoc).get_SummaryInfo((int)swSummInfoField_e.swSumInfoTitle);
				string strAuthor 	= ((IModelDoc2)m_oSwDoc).get_SummaryInfo((int)swSummInfoField_e.swSumInfoAuthor);
				string strSubject	= ((IModelDoc2)m_oSwDoc).get_SummaryInfo((int)swSummInfoField_e.swSumInfoSubject);
				string strLastSaved	= ((IModelDoc2)m_oSwDoc).get_SummaryInfo((int)swSummInfoField_e.swSumInfoSavedBy);
				string strKeywords	= ((IModelDoc2)m_oSwDoc).get_SummaryInfo((int)swSummInfoField_e.swSumInfoKeywords);
				string strComments	= ((IModelDoc2)m_oSwDoc).get_SummaryInfo((int)swSummInfoField_e.swSumInfoComment);

				// An empty or missing title falls back to FullName, the path or the unsaved title.
				if (strTitle == null || strTitle.Length == 0) 
				{
					strTitle = this.FullName;
				}
				// The current time is passed as both dates.
				pubDoc.SetDocInfo(strTitle, strAuthor, DateTime.Now, DateTime.Now);

				pubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(m_oPlugin.ProductCode)); // this is the pdf file Creator

				// Each remaining summary field is added only when it has text.
				if (strComments != null && strComments.Length != 0) 
				{
					pubDoc.AddCustomInfo("Comments", strComments);
				}
				if (strKeywords != null && strKeywords.Length != 0) 
				{
					pubDoc.AddCustomInfo("Keywords", strKeywords);
				}
				if (strLastSaved != null && strLastSaved.Length != 0) 
				{
					pubDoc.AddCustomInfo("LastSavedBy", strLastSaved);
				}
				if (strSubject != null && strSubject.Length != 0) 
				{
					pubDoc.AddCustomInfo("Subject", strSubject);
				}			

                                                                        
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err(null, "Error Setting Properties!", e);
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override bool Refresh() {
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pXpos"></param>
		/// <param name="pYpos"></param>
		/// <param name="pX"></param>
		/// <param name="pY"></param>
		/// <returns></returns>
		public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY) 
		{
			double dblSheetWidth = 0;
			double dblSheetHeight = 0;
			try 
			{
				double dblScale;
				bool blnScaleToFitPage;
				string strSheetName;
				// Drawings size the page from the current sheet; other types leave sheet size at
				// zero and use the print-window settings.
				if (DocType == (Int32)swDocumentTypes_e.swDocDRAWING) 
				{
					DrawingDoc oDraw 		= (DrawingDoc)m_oSwDoc;
					Sheet oSheet 			= (Sheet)oDraw.GetCurrentSheet();
					double[] dblSheetAttrib = (double[])oSheet.GetProperties();
					strSheetName			= oSheet.GetName();

					// Sheet width and height come from entries 5 and 6 of the properties array and
					// are multiplied by the same factor as the margins below.
					dblSheetWidth 	= dblSheetAttrib[5]	* 2834.6456879999996;
					dblSheetHeight	= dblSheetAttrib[6]	* 2834.6456879999996;

					// Drawing
					dblScale			= m_oPageSetup.GetDouble("DrawingScale");
					blnScaleToFitPage 	= m_oPageSetup.GetBool("UseScaleToFit");
				} 
				else 
				{
					// Part/Assembly
					strSheetName= null;
					dblScale			= m_oPageSetup.GetDouble("PrintWindowScale");
					blnScaleToFitPage	= m_oPageSetup.GetBool("UsePrintWindow");
				}

				double dblPaperWidth;
				double dblPaperHeight;

				int iOrientation;
				SwPageSetup swPS = (SwPageSetup)m_oPageSetup;
				swPS.GetPageSize(this, strSheetName, out dblPaperWidth, out dblPaperHeight, out iOrientation);
				// An orientation value of 2 swaps the paper width and height.
				if (iOrientation == 2) 
				{
					double d = dblPaperWidth;
					dblPaperWidth = dblPaperHeight;
					dblPaperHeight = d;
				}

				// A zero sheet size (always so for parts and assemblies) falls back to the paper
				// size.
				if (dblSheetWidth == 0 || dblSheetHeight == 0) 
				{
					dblSheetWidth = dblPaperWidth;
					dblSheetHeight = dblPaperHeight;
				}

				if (blnScaleToFitPage) 
				{
					double dblLeft		= m_oPageSetup.GetDouble("PaperMarginLeft") * 2834.6456879999996;
					double dblRight		= m_oPageSetup.GetDouble("PaperMarginRight") * 2834.6456879999996;
					double dblTop		= m_oPageSetup.GetDouble("PaperMarginTop") * 2834.6456879999996;
					double dblBottom	= m_oPageSetup.GetDouble("PaperMarginBottom") * 2834.6456879999996;

					// Fit scale is the smaller of the two axis ratios. Example: paper 600 by 800,
					// zero margins, sheet 300 by 200 gives 2 and 4, so 2 is used.
					double dblAdj1		= (dblPaperWidth-(dblLeft+dblRight))/dblSheetWidth;
					double dblAdj2		= (dblPaperHeight-(dblTop+dblBottom))/dblSheetHeight;
					if (dblAdj1 > dblAdj2) 
					{
						dblScale = dblAdj2;
					} 
					else 
					{
						dblScale = dblAdj1;
					}
				} 
				else 
				{
					// Without fit, the stored value is a percentage, so 50 becomes 0.5.
					dblScale = dblScale/100;
				}

				dblSheetWidth = dblSheetWidth*dblScale;
				dblSheetHeight = dblSheetHeight*dblScale;

				// Scales the point and centers the scaled sheet on the paper. In the fit example
				// the sheet becomes 600 by 400, so pX = x*2 + 0 and pY = y*2 + 200.
				pX = pXpos*dblScale + (dblPaperWidth-dblSheetWidth)/2;
				pY = pYpos*dblScale + (dblPaperHeight-dblSheetHeight)/2;
				return true;
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.TranslateCoordinates()", null, e);
				pX = 0;
				pY = 0;
				return false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override PbWindowStateEnu WindowState 
		{
			get {
				return PbWindowStateEnu.pbNorm;
			}
			set {
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pSheetFilter"></param>
		/// <returns></returns>
		public override System.Collections.ArrayList FilterSheets(string pSheetFilter) 
		{
			ArrayList oArray = new ArrayList();
			switch (pSheetFilter) 
			{
				// "*Current*" selects only the active sheet.
				case "*Current*" : 
				{
					oArray.Add(this.CurrentSheetName);
				}
					break;
				// Null, empty and both "All Sheets" labels list every sheet in index order, from 0
				// to SheetCount - 1.
				case null: case "" : case "All Sheets by Name": case "All Sheets":
				{
					for (int i = 0; i < this.SheetCount; i += 1) 
					{
						oArray.Add(this.GetSheetName(i));
					}
				}
					break;
				default:
				{
					// Try to use the currect filter as a name
					oArray.Add(pSheetFilter);
				}
					break;
			}
			return oArray;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override int SheetCount 
		{
			get 
			{
				// Only drawings ask the document; every other type counts as one sheet.
				switch (m_iDocType) 
				{
					case (int)swDocumentTypes_e.swDocDRAWING:	// Drawing
					{
						DrawingDoc oDoc = (DrawingDoc)m_oSwDoc;
						return oDoc.GetSheetCount();
					}
					case (int)swDocumentTypes_e.swDocPART:		// Sheet
					{
						return 1;
					}
					case (int)swDocumentTypes_e.swDocASSEMBLY:	// View
					{
						return 1;
					}
				}
				return 1;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pSheetNum"></param>
		/// <returns></returns>
		public override string GetSheetName(int pSheetNum) 
		{
			try 
			{
				switch (m_iDocType) 
				{
					case (int)swDocumentTypes_e.swDocDRAWING:	// Drawing
					{
						DrawingDoc oDoc = (DrawingDoc)m_oSwDoc;
						string[] oSheetNames = (string[])oDoc.GetSheetNames();
						// pSheetNum is zero-based; an index out of range throws, which is logged
						// and returns null.
						return oSheetNames[pSheetNum];
					}

					case (int)swDocumentTypes_e.swDocPART:	// Sheet
					case (int)swDocumentTypes_e.swDocASSEMBLY:	// View
					default:
					{
						// Non-drawing documents use their title as the single sheet name.
						return m_oSwDoc.GetTitle();
					}
				}
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.GetSheetName()", null, e);
				return null;
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int CurrentSheetNumber 
		{
			get 
			{
				try 
				{
					switch (m_iDocType) 
					{
						case (int)swDocumentTypes_e.swDocDRAWING:	// Drawing
						{
							DrawingDoc oDoc = (DrawingDoc)m_oSwDoc;
							Sheet oCurrSheet 	= (Sheet)oDoc.GetCurrentSheet();
							string[] oArray 	= (string[])oDoc.GetSheetNames();
							// Returns a 1-based position, so the second sheet gives 2; unlike
							// GetSheetName, which is zero-based.
							for (int i=0; i < oArray.Length; i++) 
							{
								if (oCurrSheet.GetName () == oArray[i]) 
								{
									return i+1;
								}
							}
						}
							break;
						case (int)swDocumentTypes_e.swDocPART:		// Sheet
						case (int)swDocumentTypes_e.swDocASSEMBLY:	// View
						{
							return 0;
						}
					}
					// Non-drawings and a current sheet not found in the names list both give 0.
					return 0;
				} 
				catch (Exception e) 
				{
					PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.CurrentSheetNumber()", null, e);
					return 0;
				}
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string CurrentSheetName 
		{
			get 
			{
				try 
				{
					switch (m_iDocType) 
					{
						case (int)swDocumentTypes_e.swDocDRAWING:	// Drawing
						{
							DrawingDoc oDoc = (DrawingDoc)m_oSwDoc;
							Sheet oCurrSheet = (Sheet)oDoc.GetCurrentSheet();
							return oCurrSheet.GetName ();
						}
						case (int)swDocumentTypes_e.swDocPART:		// Sheet
						case (int)swDocumentTypes_e.swDocASSEMBLY:	// View
						default:
						{
							return m_oSwDoc.GetTitle();
						}
					}
				} 
				catch (Exception e) 
				{
					PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.CurrentSheetName{get}", null, e);
					return null;
				}
			}
			set 
			{
				try 
				{
					switch (m_iDocType) 
					{
						case (int)swDocumentTypes_e.swDocDRAWING:	// Drawing
						{
							DrawingDoc oDoc = (DrawingDoc)m_oSwDoc;
							// Only drawings can switch sheets; for other types the setter does
							// nothing.
							oDoc.ActivateSheet(value);
						}
							break;
						case (int)swDocumentTypes_e.swDocPART:		// Sheet
						case (int)swDocumentTypes_e.swDocASSEMBLY:	// View
						{
						}
							break;
					}
				} 
				catch (Exception e) 
				{
					PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.CurrentSheetName{set}", null, e);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pTraverse"></param>
		/// <returns></returns>
		public Hashtable GetDependancies(bool pTraverse) 
		{
			// Only drawing documents report dependencies; other types return null.
			if (m_iDocType != (int)swDocumentTypes_e.swDocDRAWING) 
			{
				return null;
			}

			string[] sDependancies = (string[])m_oSwDoc.GetDependencies2(pTraverse, false, false);
			if (sDependancies.Length == 0) 
			{
				return null;
			}

			Hashtable oReturnKeys = new Hashtable();
			// The result array is read in pairs: each even entry becomes a key and the next entry
			// its value. A repeated key makes Hashtable.Add throw.
			for (int i = 0; i < sDependancies.Length; i += 2) 
			{
				oReturnKeys.Add(sDependancies[i], sDependancies[i+1]);
			}

			return oReturnKeys;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public ArrayList LoadConfigurations() 
		{
			ArrayList oList = new ArrayList();
			// Documents with type value 3 return null and are not asked for configurations.
			if (m_iDocType == 3) 
			{
				return null;
			}
			string[] sConfs = (string[])m_oSwDoc.GetConfigurationNames();
			if (sConfs.Length == 0) 
			{
				return null;
			}

			foreach (string strConf in sConfs) 
			{
				oList.Add(strConf);
			}
			return oList;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pPath"></param>
		/// <returns></returns>
		public ArrayList LoadConfigurations(string pPath) 
		{
			ArrayList oList = new ArrayList();

			ISldWorks oApp = (ISldWorks)m_oPlugin.NativeApp;
			// Walks every open document in the host and matches by exact, case-sensitive path
			// comparison.
			for (Object tmpObj = oApp.GetFirstDocument(); tmpObj != null; tmpObj = ((Mirilix.Interop.sldworks.IModelDoc2)tmpObj).GetNext()) 
			{
				ModelDoc2 oDoc = (ModelDoc2)tmpObj;
				string strPath = oDoc.GetPathName();
				if (strPath == pPath) 
				{
					string[] sConfs = (string[])oDoc.GetConfigurationNames();
					// A document found with no configurations returns null, the same as a document
					// not found.
					if (sConfs.Length == 0) 
					{
						return null;
					}

					foreach (string strConf in sConfs) 
					{
						oList.Add(strConf);
					}
					return oList;
				}
			}
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pPath"></param>
		/// <returns></returns>
		public string GetActiveConfiguration(string pPath) 
		{
			ISldWorks oApp = (ISldWorks)m_oPlugin.NativeApp;
			for (Object tmpObj = oApp.GetFirstDocument(); tmpObj != null; tmpObj = ((Mirilix.Interop.sldworks.IModelDoc2)tmpObj).GetNext()) 
			{
				ModelDoc2 oDoc = (ModelDoc2)tmpObj;
				string strPath = oDoc.GetPathName();
				if (strPath == pPath) 
				{
					// Returns the active configuration of the first open document whose path
					// matches exactly.
					Configuration oConf = (Configuration)oDoc.GetActiveConfiguration();
					return oConf.Name;
				}
			}
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetModelText() {
			switch (m_iDocType) {
				case (int)swDocumentTypes_e.swDocDRAWING:
					return "Drawing";
				case (int)swDocumentTypes_e.swDocPART:
					return "Part";
				case (int)swDocumentTypes_e.swDocASSEMBLY:
					return "Assembly";
				default:
					return "";
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="swView"></param>
		/// <returns></returns>
		public bool ReleaseView(ModelView pView) 
		{
			try 
			{
				// Only drops the cached wrapper for this view; an unknown view still returns true.
				if (m_oViews.Contains(pView)) 
				{
					SwView oView = (SwView)m_oViews[pView];
					m_oViews.Remove(pView);
					pView = null;
				}
				return true;
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.ReleaseView()", null, e);
				return false;
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool DestroyDoc() 
		{
			// Asks the plugin to remove this instance; the plugin's answer is returned.
			return ((SwPlugin)m_oPlugin).PlugSwNativeDocDestroyed(this);
		}

		/// <summary>
		/// 
		/// </summary>
		public ModelDoc2 SwDoc 
		{
			get { return m_oSwDoc; }
		}

		/// <summary>
		/// 
		/// </summary>
		public int DocType 
		{
			get { return m_iDocType; }
		}

		#endregion


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int OnDestroy() {
			// Callbacks are unregistered before the plugin drops this instance.
			UnregisterCallbacks();
			DestroyDoc();
			return 0;
		}
	
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int OnNewSelection() {
			// Selection changes are acknowledged without any action.
			return 0;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pPath"></param>
		/// <returns></returns>
		int OnDocumentSave(string pPath) {
			((SwPlugin)m_oPlugin).OnFileSave(pPath);
			// Forwards the saved path to the plugin and always reports 0.
			return 0;		
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int OnLoadFromStorage() 
		{
			try 
			{
				// Cleared first, so a missing or old-format stream leaves no stale data.
				m_oProps.Clear();
				
				if (m_oSwDoc != null) 
				{
					// Opens the named stream for reading only (false), so nothing is created when
					// loading.
					SwStream oStream = new SwStream((UCOMIStream)m_oSwDoc.IGet3rdPartyStorage("PBPDF3", false));
					if (oStream != null) 
					{
						StreamReader oRead = new StreamReader(oStream);
						// The first line is a version number; values below 3 stop loading and
						// leave the table empty.
						double dblVersion = double.Parse(oRead.ReadLine());
						if (dblVersion < 3) 
						{
							oRead.Close();
							return 0;
						}
						string strLine;
						// Each record is a key line, a count line and that many value lines.
						// "3.0", "Key", "2", "a", "b" gives Key mapped to {"a","b"}.
						while ((strLine=oRead.ReadLine()) != null) 
						{
							int iCount = int.Parse(oRead.ReadLine());
							string[] sTemp = new string[iCount];
							for (int i = 0; i < iCount; i++) 
							{
								sTemp[i] = oRead.ReadLine();
							}
							// A key repeated in the stream makes Add throw; the general handler
							// logs it, and records read before it stay loaded.
							m_oProps.Add(strLine, sTemp);
						}
						oRead.Close();
					} 
				}
				return 0;
			} 
			catch (ArgumentNullException) 
			{
				// This exception is swallowed quietly and loading counts as done.
				return 0;
			} 
			catch (Exception e) 
			{
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.OnLoadFromStorage()", null, e);
				return 0;
			} 
			finally
			{
				if (m_oSwDoc != null) 
				{
					// The storage is released in every path, including errors and early returns.
					m_oSwDoc.IRelease3rdPartyStorage("PBPDF3");
				}
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		int OnSaveToStorage() {
			try {				
				if (m_oSwDoc != null) {
					// Opened with true here, unlike the load path, so the stream is available for
					// writing.
					SwStream oStream = new SwStream((UCOMIStream)m_oSwDoc.IGet3rdPartyStorage("PBPDF3", true));
					if (oStream != null) {
						StreamWriter oWrite = new StreamWriter(oStream);
						// Writes the same format OnLoadFromStorage reads: version "3.0", then key,
						// count and values for each entry.
						oWrite.WriteLine("3.0");

						foreach (string strKey in m_oProps.Keys) {
							string[] sValue = (string[])m_oProps[strKey];
							oWrite.WriteLine(strKey);
							oWrite.WriteLine(sValue.Length.ToString());
							foreach (string strVal in sValue) {
								oWrite.WriteLine(strVal);
							}
						}
						oWrite.Close();
					} 
				}
				return 0;
			} catch (Exception e) {
				PushbuttonPub.log.Err("DorvoMex.SwNativeDoc.OnSaveToStorage()", null, e);
				return 0;
			} 
			finally
			{
				if (m_oSwDoc != null) {
					// Released under the same name as it was opened, even if writing failed.
					m_oSwDoc.IRelease3rdPartyStorage("PBPDF3");
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pViewObj"></param>
		/// <returns></returns>
		int OnActivateModelView(object pView) 
		{
			ModelView oView = (ModelView)pView;
			// A wrapper is created and attached only the first time a view activates; later
			// activations reuse it.
			if (!m_oViews.Contains(pView)) 
			{
				SwView oNewView = new SwView(this, oView);
				oNewView.Attach();
				m_oViews.Add(oView, oNewView);
			}
			return 0;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		SwView ActiveModelView 
		{
			get 
			{
				// Only drawings return a wrapper, and only for an active view that went through
				// OnActivateModelView; otherwise picking gets null.
				if (m_iDocType == (int)swDocumentTypes_e.swDocDRAWING) 
				{
					ModelView oView = (ModelView)m_oSwDoc.ActiveView;
					if (m_oViews.Contains(oView)) 
					{
						return (SwView)m_oViews[oView];
					}
					return null;
				}
				return null;
			}
		}

		/// <summary>
		/// Signature matches the public multi-sheet PlotLayoutToPubDoc, so that method can be the
		/// event's handler.
		/// </summary>
		internal delegate AddToPubDocResultEnu PlotToPubDocHandler(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile);

	}

}
