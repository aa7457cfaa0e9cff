namespace Mirilix.SDK.Batch
{
	/// <summary>
	/// Commands used to pass a message to the plugin.
	/// </summary>
	/// <remarks>
	/// BATCH_NOTHING indicates an idle plugin.
	/// </remarks>
	public enum BatchCommandEnum
	{
		BATCH_NOTHING = 0,
		BATCH_OPEN	= 1,
		BATCH_CLOSE = 2,
		BATCH_BEGIN_SAVE = 3,
		BATCH_PLOT_DOC = 4,
		BATCH_END_SAVE = 5
	};

	/// <summary>
	/// State used by the plugin to indicate its current state.
	/// </summary>
	public enum BatchCommandState
	{
		CMD_IDLE,
		CMD_START,
		CMD_PROCESSING,  
		CMD_FINISH,
		CMD_CANCEL,  
		CMD_ERROR,
	};
}
