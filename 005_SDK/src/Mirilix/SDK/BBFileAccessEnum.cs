namespace Mirilix.SDK
{
	public enum BBFileAccessEnum
	{
		NoAccess,
		ReadOnly,
		FullControl
	}
}
