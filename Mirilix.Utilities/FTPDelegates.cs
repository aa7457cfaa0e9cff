namespace Mirilix.Utilities
{
	/// <summary>
	/// A text from the FTP client: a command sent, a server reply, data received or a status message.
	/// </summary>
	public delegate void FTPMessageDelegate(string pMessage);

	/// <summary>
	/// Transfer progress: pPos bytes of pSize done. Returning false aborts the transfer.
	/// </summary>
	public delegate bool FTPProgressDelegate(long pSize, long pPos);
}
