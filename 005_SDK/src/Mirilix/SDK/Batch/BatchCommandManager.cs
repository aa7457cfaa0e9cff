using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Mirilix.SDK.Batch
{
	/// <summary>
	/// The batch engine: a queue of BatchCommands (open, plot, save, close per file) run against
	/// the plug-in of pbPub. The queue is shown live in the batch progress window (pause/stop),
	/// the results in the batch complete dialog; the options come from the Batch Options dialog.
	/// </summary>
	public class BatchCommandManager
	{
		public PushbuttonPub pbPub;

		private Queue				m_oCommands = new Queue();
		private BatchSettingsForm	m_oSettingsForm;

		public BatchCommandManager(PushbuttonPub pPub)
		{
			pbPub			= pPub;
			m_oSettingsForm	= new BatchSettingsForm(this);
		}

		public Queue Commands
		{
			get { return m_oCommands; }
		}

		/// <summary>
		/// Shows the Batch Options dialog; true when the user accepted it.
		/// </summary>
		public bool ShowOptions(IWin32Window pOwner)
		{
			return m_oSettingsForm.ShowDialog(pOwner) == DialogResult.OK;
		}

		/// <summary>
		/// Queues the steps that turn pFileName into a PDF next to it.
		/// </summary>
		public void AddFile(string pFileName)
		{
			m_oCommands.Enqueue(new BatchCommand(BatchCommandEnum.BATCH_OPEN, pFileName));
			m_oCommands.Enqueue(new BatchCommand(BatchCommandEnum.BATCH_BEGIN_SAVE, pFileName));
			m_oCommands.Enqueue(new BatchCommand(BatchCommandEnum.BATCH_PLOT_DOC, pFileName));
			m_oCommands.Enqueue(new BatchCommand(BatchCommandEnum.BATCH_END_SAVE, pFileName));
			m_oCommands.Enqueue(new BatchCommand(BatchCommandEnum.BATCH_CLOSE, pFileName));
		}

		/// <summary>
		/// Runs the queue; returns the number of commands that ended in an error.
		/// </summary>
		public int Run(IWin32Window pOwner)
		{
			DataHash settings				= m_oSettingsForm.GetSettings();
			BatchProgressForm2 progress		= new BatchProgressForm2();
			BatchProgressForm summary		= new BatchProgressForm();
			ANativeDoc doc					= null;
			PubDoc pubDoc					= null;
			int errors						= 0;
			string failedFile				= null;

			if (settings.GetBool("ShowOnStartup"))
				ShowOptions(pOwner);

			summary.Reset();
			progress.ShowCommands(m_oCommands);
			pbPub.Plugin.SetBatchEnabled();
			foreach (ATabin tab in pbPub.Plugin.Tabs)
				tab.OnBatchBegin();
			// the batch's own viewer and PostScript options govern its saves (PubDoc reads them from the plug-in's key)
			RegistryKey pluginKey			= Registry.CurrentUser.CreateSubKey(AConversionSettings.BREW_REG_ROOT + pbPub.Plugin.GlobalConversionSettings.AppName);
			Hashtable pluginValues			= new Hashtable();
			foreach (string name in new string[] { "OpenInViewer", "DeleteTargetPs" })
			{
				pluginValues[name] = pluginKey.GetValue(name);
				pluginKey.SetValue(name, settings.GetString(name));
			}
			try
			{
				while (m_oCommands.Count > 0)
				{
					BatchCommand command = (BatchCommand)m_oCommands.Peek();
					if (progress.WaitWhilePaused())
					{
						command.CommandState = BatchCommandState.CMD_CANCEL;
						command.ErrorMessage = "Warning: batch stopped by the user";
						summary.AddCommand(command);
						break;
					}

					if (command.FileName == failedFile)
					{
						// the file's earlier step failed: skip the rest of its steps
						command.CommandState = BatchCommandState.CMD_CANCEL;
						command.ErrorMessage = "Warning: skipped";
					}
					else
					{
						command.CommandState = BatchCommandState.CMD_PROCESSING;
						progress.UpdateCommand(command);
						try
						{
							Execute(command, settings, progress, ref doc, ref pubDoc);
						}
						catch (Exception ex)
						{
							PushbuttonPub.log.Err("Mirilix.SDK.Batch.BatchCommandManager.Run()", command.ToString(), ex);
							command.CommandState = BatchCommandState.CMD_ERROR;
							command.ErrorMessage = "Error: " + ex.Message;
						}
					}

					if (command.CommandState == BatchCommandState.CMD_ERROR)
					{
						errors++;
						failedFile = command.FileName;
					}
					progress.UpdateCommand(command);
					m_oCommands.Dequeue();
					progress.RemoveFirstCommand();
					summary.AddCommand(command);
				}
			}
			finally
			{
				m_oCommands.Clear();
				foreach (DictionaryEntry value in pluginValues)
				{
					if (value.Value == null)
						pluginKey.DeleteValue((string)value.Key, false);
					else
						pluginKey.SetValue((string)value.Key, value.Value);
				}
				pluginKey.Close();
				if (doc != null)
					doc.CloseDoc(false);
				foreach (ATabin tab in pbPub.Plugin.Tabs)
					tab.OnBatchEnd();
				pbPub.Plugin.ResetBatchEnabled();
				progress.Hide();
				progress.Dispose();
			}

			if (settings.GetBool("ShowBatchComplete"))
				summary.ShowWithSummary(pOwner);
			summary.Dispose();
			return errors;
		}

		private void Execute(BatchCommand pCommand, DataHash pSettings, IWin32Window pOwner, ref ANativeDoc pDoc, ref PubDoc pPubDoc)
		{
			APlugin plugin = pbPub.Plugin;
			switch (pCommand.Command)
			{
				case BatchCommandEnum.BATCH_OPEN:
					pDoc = plugin.OpenDoc(pCommand.FileName);
					if (pDoc == null)
					{
						pCommand.CommandState = BatchCommandState.CMD_ERROR;
						pCommand.ErrorMessage = "Error: the file could not be opened";
						return;
					}
					break;

				case BatchCommandEnum.BATCH_BEGIN_SAVE:
					pPubDoc = new PubDoc();
					break;

				case BatchCommandEnum.BATCH_PLOT_DOC:
					if (pDoc == null || pPubDoc == null)
					{
						pCommand.CommandState = BatchCommandState.CMD_ERROR;
						pCommand.ErrorMessage = "Error: no document to plot";
						return;
					}
					string pageSetup = pSettings.GetString("DefaultPageSetup");
					if (pDoc.PageSetup != null && !pDoc.PageSetup.InitalizeGlobal(pDoc, pageSetup))
						pDoc.PageSetup.Initialize(pDoc, APageSetup.GetPageSetupTypeFromName(plugin, pageSetup));
					string whatToPlot = (string)plugin.BatchSupportedWhatToPlot[pSettings.GetInt("DefaultLayout")];
					ArrayList sheets = pDoc.FilterSheets(whatToPlot);
					AddToPubDocResultEnu result = pDoc.PlotLayoutToPubDoc(pPubDoc, (string[])sheets.ToArray(typeof(string)),
						plugin.GlobalConversionSettings.GetJobOptsCopy(), pSettings.GetBool("SilentPlot"), false, null, null);
					if (result < AddToPubDocResultEnu.pbAddToPubDocSuccessful)
					{
						pCommand.CommandState = BatchCommandState.CMD_ERROR;
						pCommand.ErrorMessage = "Error: " + result.ToString();
						return;
					}
					if (result > AddToPubDocResultEnu.pbAddToPubDocSuccessful)
						pCommand.ErrorMessage = "Warning: " + result.ToString();
					break;

				case BatchCommandEnum.BATCH_END_SAVE:
					if (pPubDoc == null)
					{
						pCommand.CommandState = BatchCommandState.CMD_ERROR;
						pCommand.ErrorMessage = "Error: nothing to save";
						return;
					}
					string target = Path.ChangeExtension(pCommand.FileName, ".pdf");
					if (pSettings.GetBool("ShowOverwrite") && File.Exists(target) && MessageBox.Show(pOwner, target + " exists already. Replace it?",
						"Batch Process", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					{
						pPubDoc = null;
						pCommand.CommandState = BatchCommandState.CMD_CANCEL;
						pCommand.ErrorMessage = "Warning: " + target + " not replaced";
						return;
					}
					pbSaveAsResultEnu saved = pPubDoc.SaveAs(0, plugin.ProductCode, target, plugin.GlobalConversionSettings.AppName);
					pPubDoc = null;
					// ViewerNotInstalled: the PDF was saved, only no viewer could show it
					if (saved < pbSaveAsResultEnu.SaveAsSuccessful && saved != pbSaveAsResultEnu.ViewerNotInstalled)
					{
						pCommand.CommandState = BatchCommandState.CMD_ERROR;
						pCommand.ErrorMessage = "Error: " + saved.ToString();
						return;
					}
					break;

				case BatchCommandEnum.BATCH_CLOSE:
					if (pDoc != null)
						pDoc.CloseDoc(false);
					pDoc = null;
					break;
			}
			pCommand.CommandState = BatchCommandState.CMD_FINISH;
		}
	}
}
