using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Excel = Microsoft.Office.Interop.Excel;

// The Excel host plug-in: converts the active workbook's sheets (what the conversion settings' "WhatToPlot" says) to PDF
public class ExcelPlugin : APlugin
{
	private Excel.Application m_oExcel;
	private PubDoc m_oPDFDoc;
	private XmlTextWriter m_oXmlTracking = null;
	private JobOpts m_oJobOpts;
	private string m_sOutput;
	private bool m_bCloseApp = false;	// quit Excel when done: the plug-in started it

	static BBMsgBox m_oMsgBox = null;

	public ExcelPlugin(int pProductCode)
		: base(pProductCode)
	{
		PushbuttonPub.log.Open("PbPlusExcel.log", "Pushbutton Plus for Excel Version: " + PushbuttonPub.GetVersion() + " dll:" + Version()
			, PushbuttonPub.GetSerialNumber(this.ProductCode));
		m_oMsgBox = new BBMsgBox("Mirilix.SyneZa.ExcelResource", Assembly.GetExecutingAssembly(), GetHelpFile(), PushbuttonPub.APP_NAME, PushbuttonPub.log);
	}

	public DialogResult CallMsgBox(string sText)
	{
		return m_oMsgBox.MsgBox(new WinWrapper(this.Hwnd), sText, new string[1] { "" });
	}

	public DialogResult CallMsgBox(string sText, string sName)
	{
		return m_oMsgBox.MsgBox(new WinWrapper(this.Hwnd), sText, new string[1] { sName });
	}

	public override ArrayList BatchSupportedWhatToPlot
	{
		get
		{
			ArrayList arr = new ArrayList();
			arr.Add("*Current*");
			arr.Add("All Sheets");
			return arr;
		}
	}

	public override bool ConvertToPDF(int pHwnd)
	{
		return this.ConvertToPDF(pHwnd, null, null, m_oGlobalConversionSettings.GetBool("PromptForFileName"));
	}

	public override bool ConvertToPDF(int pHwnd, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName)
	{
		try
		{
			PushbuttonPub.log.Begin("PbExcel.ExcelPlugin.ConvertToPDF()");

			if (this.GetInterfaceLocked(pHwnd))
				return false;

			ExcelDocument oExcelDoc = (ExcelDocument)this.GetActiveDoc();

			if (!PushbuttonPub.ShowRegister(pHwnd, ProductCode))
				return true;

			if (oExcelDoc == null)
			{
				PushbuttonPub.log.Err(null, "Could Not Validate Active Document", null);
				return false;
			}

			m_oPDFDoc = new PubDoc();
			m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
			m_oXmlTracking = pXw;

			string sInputFile = Path.GetFileNameWithoutExtension(oExcelDoc.Name);
			string sDefaultSaveAsPath = Path.Combine(Path.GetDirectoryName(oExcelDoc.FullName), sInputFile + ".pdf");
			if ((pOutputPath != null) && (pOutputPath.Length > 0))
				sDefaultSaveAsPath = Path.Combine(pOutputPath, sInputFile + ".pdf");
			else if (m_oGlobalConversionSettings.GetBool("UseLastFolder") && m_oGlobalConversionSettings.GetString("LastFolder").Length > 0)
				sDefaultSaveAsPath = Path.Combine(m_oGlobalConversionSettings.GetString("LastFolder"), sInputFile + ".pdf");

			string sOutputFile = sDefaultSaveAsPath;
			if (pPromtFileName)
			{
				sOutputFile = m_oPDFDoc.ShowSaveAs(pHwnd, sDefaultSaveAsPath, m_oGlobalConversionSettings.AppName, m_oJobOpts);
				m_oGlobalConversionSettings.Reload();
			}
			else
			{
				while (true)
				{
					try
					{
						new FileStream(sDefaultSaveAsPath, FileMode.Create).Close();
						File.Delete(sDefaultSaveAsPath);
						break;
					}
					catch (Exception)
					{
						if (CallMsgBox("MSG_ERR_FILE_ACCESS_ERROR", sDefaultSaveAsPath) == DialogResult.Cancel)
							return false;
					}
				}
			}

			if (sOutputFile == "")
			{
				PushbuttonPub.log.Err(null, "Could not get a valid Output Filename", null);
				return false;
			}

			m_sOutput = sOutputFile;
			this.OnSaveAsBeginStub(sOutputFile);

			PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + sOutputFile);
			FormProgress dlg = FormProgress.ProgressShow(new WinWrapper(new IntPtr(pHwnd)), DoProcessPlotSheets, "Plot Progress");

			if (dlg.Result < 0)
			{
				PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + dlg.Result.ToString(), null);
				return false;
			}

			if (dlg.Result == 1)
			{
				PushbuttonPub.log.Log("", "User Cancelled");
				return false;
			}

			this.OnSaveAsNotifyStub(m_oPDFDoc);
			pbSaveAsResultEnu eResult = m_oPDFDoc.SaveAs(pHwnd, ProductCode, sOutputFile, m_oGlobalConversionSettings.AppName);

			if (eResult == pbSaveAsResultEnu.UserCancel)
			{
				PushbuttonPub.log.Log("", "User Cancelled");
			}
			else if (eResult == pbSaveAsResultEnu.ViewerNotInstalled)
			{
				PushbuttonPub.log.Err(null, "Reader Not Installed", null);
				CallMsgBox("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(sOutputFile));
			}
			else if ((int)eResult < 0)
			{
				PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + eResult.ToString() + ", " + m_oPDFDoc.ConverterErrorDescription, null);
				if (CallMsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
					PushbuttonPub.log.Show("");
			}
			else
			{
				this.OnSaveAsEndStub(sOutputFile);
				PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
				m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFile));
				m_oGlobalConversionSettings.Update();
			}
		}
		catch (Exception ex)
		{
			if (CallMsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
				PushbuttonPub.log.Show("");

			PushbuttonPub.log.Err(null, null, ex);
			return false;
		}
		finally
		{
			PushbuttonPub.ResetPrinterPageSize();

			m_oJobOpts = null;
			m_oPDFDoc = null;
			m_oXmlTracking = null;
			m_sOutput = null;

			PushbuttonPub.log.End();
		}

		return true;
	}

	// Progress dialog work: the plot itself runs on the dialog's (Excel's) thread
	internal void DoProcessPlotSheets(object oInfo)
	{
		IProgressCallback pProgressCallback = (IProgressCallback)oInfo;
		try
		{
			pProgressCallback.Begin(0, 100);
			((Form)pProgressCallback).Invoke(new MethodInvoker(delegate
			{
				AddToPubDocResultEnu eResult = PlotWhatToPlot((ExcelDocument)GetActiveDoc(), m_oPDFDoc, m_oJobOpts, m_oXmlTracking, m_sOutput, pProgressCallback);
				pProgressCallback.Result = eResult == AddToPubDocResultEnu.pbUserCancelled ? 1 : (int)eResult;
			}));
		}
		catch (Exception ex)
		{
			pProgressCallback.Result = (int)AddToPubDocResultEnu.pbRuntimeError;
			PushbuttonPub.log.Err("PbExcel.ExcelPlugin.DoProcessPlotSheets", null, ex);
		}
		finally
		{
			pProgressCallback.End();
		}
	}

	/// <summary>
	/// Plots what the settings' "WhatToPlot" names: 0 the active sheet(s), 1 the entire workbook, 2 the selected cells.
	/// </summary>
	internal AddToPubDocResultEnu PlotWhatToPlot(ExcelDocument pDoc, PubDoc pPubDoc, JobOpts pJobOpts, XmlTextWriter pXw, string pOutFile, IProgressCallback callback)
	{
		switch (m_oGlobalConversionSettings.GetInt("WhatToPlot"))
		{
			case 1:
				FormProgress.SetText(callback, "Plotting Entire Workbook");
				return pDoc.PlotSheets(pPubDoc, (string[])pDoc.FilterSheets("All Sheets").ToArray(typeof(string)), pJobOpts, false, false, pXw, pOutFile, callback);
			case 2:
				FormProgress.SetText(callback, "Plotting Selection");
				return pDoc.PlotSheets(pPubDoc, new string[] { pDoc.CurrentSheetName }, pJobOpts, true, false, pXw, pOutFile, callback);
			default:
				FormProgress.SetText(callback, "Plotting Active Sheet(s)");
				return pDoc.PlotSheets(pPubDoc, (string[])pDoc.FilterSheets("*Current*").ToArray(typeof(string)), pJobOpts, false, false, pXw, pOutFile, callback);
		}
	}

	protected override ANativeDoc CreateNativeDoc()
	{
		return new ExcelDocument(this);
	}

	// the document of Excel's active workbook, made when first asked for
	public override ANativeDoc GetActiveDoc()
	{
		ANativeDoc doc = null;
		try
		{
			Excel.Workbook oBook = m_oExcel.ActiveWorkbook;
			if (oBook != null)
			{
				doc = GetDocByName(oBook.FullName);
				if (doc == null)
				{
					doc = CreateNativeDoc();
					doc.Initialize(oBook);
					m_oNativeDocs.Insert(0, doc);
				}
			}
		}
		catch (Exception e)
		{
			PushbuttonPub.log.Err(null, null, e);
		}
		return doc;
	}

	public override string GetHelpFile()
	{
		string sReturn = "";
		RegistryKey pKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\Office");
		if (pKey != null)
		{
			sReturn = (string)pKey.GetValue("HelpFile");
			pKey.Close();
		}
		return sReturn;
	}

	// binds the running Excel, or starts one (batch conversions)
	public override bool Initialize(object pNativeApp)
	{
		m_bCloseApp = pNativeApp == null;
		m_oExcel = (pNativeApp != null) ? (Excel.Application)pNativeApp : new Excel.ApplicationClass();
		m_oNativeApp = m_oExcel;
		m_oGlobalConversionSettings = new ExcelConversionSettings();
		return true;
	}

	public override string PageDescriptor
	{
		get { return "Sheet"; }
	}

	public override void QuitApp()
	{
		if (m_oExcel != null && m_bCloseApp)
			m_oExcel.Quit();
	}

	/// Force the output of the Text Box to a valid number if the PbPushbutton control otherwise the text box control is used
	public override void OnTextFormat(object sender)
	{
		if (sender is PushbuttonTextBox)
		{
			PushbuttonTextBox txt = (PushbuttonTextBox)sender;
			try
			{
				double value = double.Parse(txt.Text);
				txt.Text = value.ToString();
				txt.Data = value;
			}
			catch (Exception)
			{
				txt.Text = "0";
				txt.Data = (double)0.0;
			}
		}
		else if (sender is TextBox)
		{
			TextBox txt = (TextBox)sender;
			try
			{
				double.Parse(txt.Text);
			}
			catch (Exception)
			{
				txt.Text = "0";
			}
		}
	}
}
