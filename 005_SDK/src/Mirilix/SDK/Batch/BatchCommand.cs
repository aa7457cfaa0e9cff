namespace Mirilix.SDK.Batch
{
	/// <summary>
	/// One step of the batch queue (open, plot, save, close a file) and how it went.
	/// ErrorMessage starts with "Err" for an error and "Warn" for a warning.
	/// </summary>
	public class BatchCommand
	{
		private BatchCommandEnum	m_eCommand;
		private BatchCommandState	m_eState;
		private string				m_sFileName;
		private string				m_sErrorMessage;

		public BatchCommand(BatchCommandEnum pCommand, string pFileName)
		{
			m_eCommand		= pCommand;
			m_eState		= BatchCommandState.CMD_IDLE;
			m_sFileName		= pFileName;
			m_sErrorMessage	= "";
		}

		public BatchCommandEnum Command
		{
			get { return m_eCommand; }
		}

		public BatchCommandState CommandState
		{
			get { return m_eState; }
			set { m_eState = value; }
		}

		public string FileName
		{
			get { return m_sFileName; }
		}

		public string ErrorMessage
		{
			get { return m_sErrorMessage; }
			set { m_sErrorMessage = value; }
		}

		public string StateString()
		{
			switch (m_eState)
			{
				case BatchCommandState.CMD_IDLE:		return "Waiting";
				case BatchCommandState.CMD_START:		return "Starting";
				case BatchCommandState.CMD_PROCESSING:	return "Processing";
				case BatchCommandState.CMD_FINISH:		return "Done";
				case BatchCommandState.CMD_CANCEL:		return "Cancelled";
				default:								return "Error";
			}
		}

		public override string ToString()
		{
			switch (m_eCommand)
			{
				case BatchCommandEnum.BATCH_OPEN:		return "Open";
				case BatchCommandEnum.BATCH_CLOSE:		return "Close";
				case BatchCommandEnum.BATCH_BEGIN_SAVE:	return "Begin Save";
				case BatchCommandEnum.BATCH_PLOT_DOC:	return "Plot";
				case BatchCommandEnum.BATCH_END_SAVE:	return "Save";
				default:								return "Nothing";
			}
		}
	}
}
