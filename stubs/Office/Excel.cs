// Stand-in for Microsoft Excel (the Excel 2002 / "10.0" interop, Microsoft.Office.Interop.Excel): only the members the
// product's code calls so far: the application with its command bars (its menu bars are "Worksheet Menu Bar" and
// "Chart Menu Bar"). Workbooks are not read yet.
using System;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
	public class _Application
	{
		private readonly CommandBars m_oCommandBars = new CommandBars();

		internal _Application()
		{
			foreach (string bar in new string[] { "Worksheet Menu Bar", "Chart Menu Bar" })
			{
				m_oCommandBars.Add(bar, MsoBarPosition.msoBarMenuBar, true, false).Visible = true;
				foreach (string menu in new string[] { "&File", "&Edit", "&View", "&Insert", "F&ormat", "&Tools", bar == "Chart Menu Bar" ? "&Chart" : "&Data", "&Window", "&Help" })
					m_oCommandBars[bar].Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, false).Caption = menu;
			}
			m_oCommandBars.Add("Standard", MsoBarPosition.msoBarTop, false, false).Visible = true;
			m_oCommandBars.Add("Formatting", MsoBarPosition.msoBarTop, false, false).Visible = true;
		}

		public string Version
		{
			get { return "10.0"; }
		}

		/// <summary>The main window: none here.</summary>
		public int Hwnd
		{
			get { return 0; }
		}

		public CommandBars CommandBars
		{
			get { return m_oCommandBars; }
		}
	}

	public class Application : _Application
	{
	}

	/// <summary>Starting Excel (new ApplicationClass()).</summary>
	public class ApplicationClass : Application
	{
	}
}
