using System.IO;

namespace Mirilix.SDK
{
	/// <summary>
	/// Effective access of the current user to a file (or, when it does not exist yet, to its folder).
	/// </summary>
	public class BBFileAccess
	{
		public static BBFileAccessEnum GetFileAccess(string pPath)
		{
			try
			{
				if (File.Exists(pPath))
				{
					using (FileStream fs = new FileStream(pPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
					{
					}
					return BBFileAccessEnum.FullControl;
				}

				string folder = Path.GetDirectoryName(pPath);
				if (!Directory.Exists(folder))
					return BBFileAccessEnum.NoAccess;

				string probe = Path.Combine(folder, Path.GetRandomFileName());
				using (FileStream fs = new FileStream(probe, FileMode.CreateNew, FileAccess.Write))
				{
				}
				File.Delete(probe);
				return BBFileAccessEnum.FullControl;
			}
			catch (IOException)
			{
				return BBFileAccessEnum.ReadOnly;
			}
			catch (System.UnauthorizedAccessException)
			{
				return BBFileAccessEnum.ReadOnly;
			}
		}
	}
}
