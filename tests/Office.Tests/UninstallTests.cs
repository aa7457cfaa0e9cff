using System;
using System.Text;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Mirilix.Office.Library;
using Mirilix.Office.Uninstall;
using Xunit;

// The uninstall add-in (009) in the three stand-in hosts, with and without the menus and toolbar an add-in adds.
[Collection("Office")]
public class UninstallTests
{
	// what an Office add-in adds (AddinShared, with the host's main menu bars)
	private class Addin : AddinShared
	{
		private readonly string[] m_oMenuBars;

		public Addin(object pApp, string[] pMenuBars)
		{
			m_oApplicationObject = pApp;
			m_oMenuBars = pMenuBars;
		}

		protected override string IconResource
		{
			get { return "none"; }
		}

		protected override string[] MainMenuBars
		{
			get { return m_oMenuBars; }
		}
	}

	private static string Bars(object pApp)
	{
		StringBuilder sb = new StringBuilder();
		foreach (CommandBar bar in (CommandBars)pApp.GetType().GetProperty("CommandBars").GetValue(pApp, null))
		{
			sb.Append(bar.Name).Append(':');
			foreach (CommandBarControl ctrl in bar.Controls)
				sb.Append(ctrl.Caption).Append('[').Append(ctrl.Tag).Append("] ");
			sb.Append('\n');
		}
		return sb.ToString();
	}

	[Theory]
	[InlineData("Word", true)]
	[InlineData("Word", false)]
	[InlineData("Excel", true)]
	[InlineData("Excel", false)]
	[InlineData("PowerPoint", true)]
	[InlineData("PowerPoint", false)]
	public void UninstallAddin_TakesOutTheMenusAndToolbar_AndDeletesItsKey(string pHost, bool pWithMenus)
	{
		object app = pHost == "Word" ? new Microsoft.Office.Interop.Word.ApplicationClass()
			: pHost == "Excel" ? (object)new Microsoft.Office.Interop.Excel.ApplicationClass()
			: new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
		string before = Bars(app);
		if (pWithMenus)
		{
			Addin addin = new Addin(app, pHost == "Excel" ? new[] { "Worksheet Menu Bar", "Chart Menu Bar" } : new[] { "Menu Bar" });
			addin.CreateToolbar();
			addin.CreateMenu();
			Assert.Contains("Mirilix:", Bars(app));
		}
		string key = @"SOFTWARE\Microsoft\Office\" + pHost + @"\Addins\Mirilix.Office.Uninstall";
		Registry.LocalMachine.CreateSubKey(key).Close();

		Array custom = new object[0];
		new UninstallClass().OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, new COMAddIn(), ref custom);

		Assert.Equal(before, Bars(app));
		Assert.Null(Registry.LocalMachine.OpenSubKey(key));
	}
}
