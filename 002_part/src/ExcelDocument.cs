using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml;
using Microsoft.Office.Core;
using Mirilix.SDK;
using Mirilix.Utilities.GUI;
using Excel = Microsoft.Office.Interop.Excel;

/// <summary>
/// Native document wrapper for an Excel workbook: its sheets, the data the plug-in keeps in it (hidden names) and
/// printing its sheets, or the selected cells, to PostScript pages of a PubDoc with the page setup applied.
/// </summary>
public class ExcelDocument : Mirilix.SDK.ANativeDoc
{
	private Excel.Workbook m_oWorkbook;

	public ExcelDocument(ExcelPlugin pPlugin) : base(pPlugin)
	{
	}

	public Excel.Workbook GetWorkbook()
	{
		return m_oWorkbook;
	}

	public static string GetSheetName(object pSheet)
	{
		if (pSheet is Excel.Worksheet)
			return ((Excel.Worksheet)pSheet).Name;
		else if (pSheet is Excel.Chart)
			return ((Excel.Chart)pSheet).Name;
		else if (pSheet is Excel.DialogSheet)
			return ((Excel.DialogSheet)pSheet).Name;
		return null;
	}

	public void ReleaseSheet(object pComObj)
	{
		try
		{
			if (pComObj != null && Marshal.IsComObject(pComObj))
				Marshal.ReleaseComObject(pComObj);
		}
		catch (Exception)
		{
		}
	}

	public bool IsReadOnly()
	{
		return m_oWorkbook.ReadOnly;
	}

	public override bool Initialize(object pNativeDoc)
	{
		bool bRtn = true;
		try
		{
			PushbuttonPub.log.Begin("PbExcel.ExcelDocument.Initialize()");
			m_oWorkbook = (Excel.Workbook)pNativeDoc;
			if (m_oPageSetup == null)
				m_oPageSetup = new ExcelPageSetup();
			m_oPageSetup.Initialize(this);
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err(null, null, pEx);
			bRtn = false;
		}
		finally
		{
			PushbuttonPub.log.End(bRtn.ToString());
		}
		return bRtn;
	}

	public override bool OpenDoc(ref object pNativeApp, string pFileName)
	{
		try
		{
			object missing = Type.Missing;
			Excel.Workbook oBook = ((Excel.Application)pNativeApp).Workbooks.Open(pFileName, missing, true, missing, missing, missing,
				missing, missing, missing, missing, missing, missing, missing, missing, missing);
			if (oBook == null || !Initialize(oBook))
				return false;

			m_oPlugin.NativeDocList.Add(this);
			m_oPlugin.OnDocOpenStub(pFileName);
			return true;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbExcel.ExcelDocument.OpenDoc()", pFileName, pEx);
			return false;
		}
	}

	public override bool CloseDoc(bool pSave)
	{
		m_oWorkbook.Close(pSave, Type.Missing, Type.Missing);
		m_oPlugin.NativeDocList.Remove(this);
		return true;
	}

	public override string Name
	{
		get { return m_oWorkbook != null ? m_oWorkbook.Name : null; }
	}

	public override string FullName
	{
		get { return m_oWorkbook != null ? m_oWorkbook.FullName : null; }
	}

	public override int SheetCount
	{
		get { return m_oWorkbook.Sheets.Count; }
	}

	public override string GetSheetName(int pSheetNum)
	{
		// Sheets are 1...#
		return GetSheetName(m_oWorkbook.Sheets[pSheetNum + 1]);
	}

	public override string CurrentSheetName
	{
		get { return GetSheetName(m_oWorkbook.ActiveSheet); }
		set
		{
			try
			{
				((Excel.Worksheet)m_oWorkbook.Sheets[value]).Activate();
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>"*Current*": the active sheet(s), all sheets, or the sheet of that name.</summary>
	public override ArrayList FilterSheets(string pSheetFilter)
	{
		ArrayList oSheets = new ArrayList();
		switch (pSheetFilter)
		{
			case "*Current*":
				foreach (object oSheet in m_oWorkbook.Windows[1].SelectedSheets)
					oSheets.Add(GetSheetName(oSheet));
				break;
			case null:
			case "":
			case "All Sheets":
				foreach (object oSheet in m_oWorkbook.Sheets)
					oSheets.Add(GetSheetName(oSheet));
				break;
			default:
				oSheets.Add(pSheetFilter);
				break;
		}
		return oSheets;
	}

	// the plug-in's data is kept in hidden names of the workbook ("BSI<key>", the values joined with 'þ')
	public override string[] GetNativeData(string pKey)
	{
		try
		{
			string sValue = Convert.ToString(m_oWorkbook.Names.Item("BSI" + pKey).RefersTo);
			if (sValue.StartsWith("=\"") && sValue.EndsWith("\""))
				sValue = sValue.Substring(2, sValue.Length - 3).Replace("\"\"", "\"");
			return sValue == "" ? null : sValue.Split('þ');
		}
		catch (Exception)
		{
			return null;
		}
	}

	public override bool SetNativeData(string pKey, string[] pData)
	{
		if (m_oWorkbook == null)
			return false;
		m_oWorkbook.Names.Add("BSI" + pKey, "=\"" + string.Join("þ", pData).Replace("\"", "\"\"") + "\"", false);
		return true;
	}

	public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
	{
		return PlotSheets(pPubDoc, pSheets, pJobOptions, false, pSilent, pXw, pOutFile, null);
	}

	/// <summary>
	/// Prints the sheets (in workbook order) one after the other, each with the page setup applied and restored
	/// afterwards; pSelection prints the cells selected on the active sheet instead.
	/// </summary>
	internal AddToPubDocResultEnu PlotSheets(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSelection, bool pSilent, XmlTextWriter pXw, string pOutFile, IProgressCallback callback)
	{
		try
		{
			PushbuttonPub.log.Begin("PbExcel.ExcelDocument.PlotSheets()");

			bool bTransferBookmarks = m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");
			ArrayList olSheetNames = new ArrayList(pSheets);

			foreach (object oSheet in m_oWorkbook.Sheets)
			{
				string sSheetName = GetSheetName(oSheet);
				if (!olSheetNames.Contains(sSheetName) || (pSelection && sSheetName != CurrentSheetName))
					continue;

				// the sheet's own page setup, kept to restore it; the document's custom or global one when chosen
				ExcelPageSetup oNativePageSetup = new ExcelPageSetup();
				if (!oNativePageSetup.InitializeWithType(this, pbPageSetupTypeEnu.pbNativePageSetup, sSheetName))
					return AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
				ExcelPageSetup oPageSetup = (ExcelPageSetup)m_oPageSetup;
				if (oPageSetup == null || !oPageSetup.IsInitiallized || oPageSetup.PageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
					oPageSetup = oNativePageSetup;

				oPageSetup.SaveNativePageSetup(this, sSheetName, false, 0, pJobOptions, false);
				pJobOptions.Save();

				string sTempPsFile = pPubDoc.GetTempPsFileName() + ".ps";
				object missing = Type.Missing;
				if (pSelection)
					m_oWorkbook.Windows[1].RangeSelection.PrintOut(missing, missing, 1, false, missing, true, missing, sTempPsFile);
				else
					oSheet.GetType().InvokeMember("PrintOut", System.Reflection.BindingFlags.InvokeMethod, null, oSheet,
						new object[] { missing, missing, 1, false, missing, true, missing, sTempPsFile });
				oNativePageSetup.ResetNativeSettings(this, sSheetName);

				int iPages = CountPages(sTempPsFile);
				if (pPubDoc.AddPage(sTempPsFile, iPages, pJobOptions, 0) != 0)
				{
					PushbuttonPub.log.Err(null, "AddPage Failed For: " + sSheetName, null);
					return AddToPubDocResultEnu.pbAddPstoPubDocFailed;
				}

				pPubDoc.PageOffset = -iPages + 1;
				for (int i = 0; i < iPages; i++)
				{
					if (pXw != null)
					{
						pXw.WriteStartElement("DrawingInfo");
						pXw.WriteElementString("FileName", HttpUtility.UrlEncode(Path.GetFileName(pOutFile)));
						pXw.WriteElementString("SheetName", HttpUtility.UrlEncode(sSheetName));
						pXw.WriteElementString("SheetView", "");
						pXw.WriteElementString("Width", (pJobOptions.Width / 72.0).ToString("0.0", PushbuttonPub.NFI));
						pXw.WriteElementString("Height", (pJobOptions.Height / 72.0).ToString("0.0", PushbuttonPub.NFI));
						pXw.WriteEndElement();	//DrawingInfo
					}
					if (i == 0 && bTransferBookmarks)
						pPubDoc.AddJumpToPageBookmark(sSheetName, 0, 0, 0, 0);
					m_oPlugin.OnAddPageStub(pPubDoc, sSheetName, pSilent);
					pPubDoc.PageOffset++;
				}
				pPubDoc.PageOffset = 0;

				if (callback != null)
				{
					callback.SetText("Plotted " + sSheetName);
					callback.Increment(80d / pSheets.Length);
					if (callback.IsAborting) return AddToPubDocResultEnu.pbUserCancelled;
				}
			}

			if (m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties"))
				TransferFileProperties(pPubDoc);

			return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err(null, null, pEx);
			return AddToPubDocResultEnu.pbRuntimeError;
		}
		finally
		{
			PushbuttonPub.log.End();
		}
	}

	// the pages a printed PostScript file holds (its %%Page: comments)
	private static int CountPages(string pPsFile)
	{
		int iPages = 0;
		foreach (string sLine in File.ReadAllLines(pPsFile))
			if (sLine.StartsWith("%%Page:"))
				iPages++;
		return iPages;
	}

	// title (else the file name) and author, the custom properties, and the creator
	private void TransferFileProperties(PubDoc pPubDoc)
	{
		try
		{
			DocumentProperties oBuiltIn = (DocumentProperties)m_oWorkbook.BuiltinDocumentProperties;
			string sTitle = Convert.ToString(oBuiltIn["Title"].Value);
			pPubDoc.SetDocInfo(sTitle.Length > 0 ? sTitle : FullName, Convert.ToString(oBuiltIn["Author"].Value), DateTime.Now, DateTime.Now);
			foreach (DocumentProperty oProperty in (DocumentProperties)m_oWorkbook.CustomDocumentProperties)
				pPubDoc.AddCustomInfo(oProperty.Name, Convert.ToString(oProperty.Value));
			pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(m_oPlugin.ProductCode));
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err(null, "Error Setting Properties!", pEx);
		}
	}
}
