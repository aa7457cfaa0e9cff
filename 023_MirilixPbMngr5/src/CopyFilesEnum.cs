namespace Mirilix.PbMngr5
{
	/// <summary>
	/// The answer of FormCopyFiles: copy all files, copy only the missing files, or copy nothing.
	/// </summary>
	public enum CopyFilesEnum
	{
		All,
		Merge,
		NoCopy
	}
}
