using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.Windows
{
	/// <summary>
	/// Where a file type's icon is in the Iconinator's image lists.
	/// </summary>
	public class IconIndex
	{
		private int m_iLargeIcon;

		internal IconIndex(int pLargeIcon)
		{
			m_iLargeIcon = pLargeIcon;
		}

		public int LargeIcon
		{
			get { return m_iLargeIcon; }
		}
	}

	/// <summary>
	/// Shared cache of the shell's file-type icons, by extension (folders apart).
	/// Where the system gives no icon, a blank placeholder stands in.
	/// </summary>
	public class Iconinator
	{
		private static Iconinator s_oIcons;

		private ImageList m_oImageListLarge;
		private Hashtable m_oIndexes = new Hashtable();

		public static Iconinator Icons
		{
			get { return s_oIcons; }
		}

		public static void InitializeIconinator()
		{
			if (s_oIcons == null)
				s_oIcons = new Iconinator();
		}

		private Iconinator()
		{
			m_oImageListLarge = new ImageList();
			m_oImageListLarge.ColorDepth = ColorDepth.Depth32Bit;
			m_oImageListLarge.ImageSize = new Size(32, 32);
		}

		public ImageList IconImageListLarge
		{
			get { return m_oImageListLarge; }
		}

		//-----------------------------------------------------------------------------------
		public IconIndex GetIconIndex(bool pFolder, string pExtension)
		{
			string key = pFolder ? "<folder>" : (pExtension == null ? "" : pExtension.ToLowerInvariant());
			lock (m_oIndexes)
			{
				IconIndex index = (IconIndex)m_oIndexes[key];
				if (index == null)
				{
					m_oImageListLarge.Images.Add(GetShellIcon(pFolder, pExtension));
					index = new IconIndex(m_oImageListLarge.Images.Count - 1);
					m_oIndexes[key] = index;
				}
				return index;
			}
		}

		// The shell's large icon for the file type, or a blank placeholder
		private static Image GetShellIcon(bool pFolder, string pExtension)
		{
			try
			{
				SHFILEINFO info = new SHFILEINFO();
				uint attributes = pFolder ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
				string path = pFolder ? "folder" : "file" + pExtension;
				SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_LARGEICON | SHGFI_USEFILEATTRIBUTES);
				if (info.hIcon != IntPtr.Zero)
				{
					Bitmap bitmap = Icon.FromHandle(info.hIcon).ToBitmap();
					DestroyIcon(info.hIcon);
					return bitmap;
				}
			}
			catch (Exception)
			{
				// no shell here (e.g. not Windows): use the placeholder
			}
			return new Bitmap(32, 32);
		}

		//-----------------------------------------------------------------------------------
		#region Shell

		private const uint SHGFI_ICON = 0x100;
		private const uint SHGFI_LARGEICON = 0x0;
		private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
		private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
		private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		#endregion
	}
}
