using System;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
	/// <summary>
	/// Wraps a native window handle (e.g. the host application's window) so it can own a dialog.
	/// </summary>
	public class WinWrapper : IWin32Window
	{
		private IntPtr m_hWnd;

		public WinWrapper(IntPtr pHwnd)
		{
			m_hWnd = pHwnd;
		}

		public IntPtr Handle
		{
			get { return m_hWnd; }
		}
	}
}
