/*
 * Removes the Mirilix menus and toolbar from Excel, Word or PowerPoint as soon as that host loads
 * this add-in, then deletes this add-in's own registration key under HKEY_LOCAL_MACHINE.
 * OnConnection stores the host application object and calls RemoveAll, which reads the host's
 * CommandBars by late binding, calls RemoveMenuBar for each menu bar, deletes the toolbar, and
 * then removes the registry key for the host type. The menu stage and the registry stage each
 * swallow their own exceptions, so a missing toolbar does not stop the registry cleanup.
 */
#region Using declarations

using System;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

#endregion

namespace Mirilix.Office.Uninstall
{
	/// <summary>
	/// The ProgId is the same name that ends each registry path below, so the key deleted in
	/// RemoveAll is the one for this add-in.
	/// </summary>
	[ProgIdAttribute("Mirilix.Office.Uninstall"), GuidAttribute("7774096A-C8AF-4ED8-A8A4-DA25F5B61160")]
	public class UninstallClass : IDTExtensibility2
	{
		#region Constants

		/// <summary>
		/// A digit is appended at use: "Mirilix Menu0" for the worksheet or main menu bar, and
		/// "Mirilix Menu1" for Excel's chart menu bar.
		/// </summary>
		const string MENU_TAG = "Mirilix Menu";
		const string TOOLBAR_TAG = "Mirilix";

		const string REG_MICROSOFT_POWERPOINT = @"SOFTWARE\Microsoft\Office\PowerPoint\Addins\Mirilix.Office.Uninstall";
		const string REG_MICROSOFT_EXCEL = @"SOFTWARE\Microsoft\Office\Excel\Addins\Mirilix.Office.Uninstall";
		const string REG_MICROSOFT_WORD = @"SOFTWARE\Microsoft\Office\Word\Addins\Mirilix.Office.Uninstall";

		#endregion

		#region Public methods

		public UninstallClass()
		{ }

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			m_oApplicationObject = application;
			m_oAddInInstance = addInInst;

			// Cleanup runs on every connection, whatever the connect mode.
			RemoveAll();
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		public void OnAddInsUpdate(ref Array custom)
		{ }

		public void OnStartupComplete(ref Array custom)
		{ }

		public void OnBeginShutdown(ref Array custom)
		{ }

		#endregion

		#region Private methods

		private void RemoveAll()
		{
			object objCommandBars = null;
			CommandBars oCommandBars = null;
			CommandBar oMirilixMenuBar = null;

			try
			{
				// The application is held as a plain object, so CommandBars is read by reflection
				// to work the same across all three hosts.
				objCommandBars = m_oApplicationObject.GetType().InvokeMember("CommandBars", System.Reflection.BindingFlags.GetProperty,
					null, m_oApplicationObject, null);

				oCommandBars = (CommandBars)objCommandBars;

				// Get rid of the menu if it exists
				if (m_oApplicationObject is Excel.Application)
				{
					// There are two menu bars in Excel - one for the worksheet and one for charts.  We will have one
					// menu for each of them
					RemoveMenuBar(oCommandBars, "Worksheet Menu Bar", MENU_TAG + 0);
					RemoveMenuBar(oCommandBars, "Chart Menu Bar", MENU_TAG + 1);
				}
				else
				{
					RemoveMenuBar(oCommandBars, "Menu Bar", MENU_TAG + 0);
				}

				// Find my toolbar and delete it
				oMirilixMenuBar = (CommandBar)oCommandBars.GetType().InvokeMember("Item",
					System.Reflection.BindingFlags.GetProperty, null, oCommandBars, new Object[] { TOOLBAR_TAG });
				// If Item throws because the toolbar is absent, the catch skips this Delete.
				oMirilixMenuBar.Delete();
			}
			catch (Exception)
			{
			}

			// Remove registry keys
			try
			{
				// Passing false means a missing key does not throw. Hosts other than these three
				// remove no key.
				if (m_oApplicationObject is Excel.Application)
					Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_EXCEL, false);
				else if (m_oApplicationObject is Word.Application)
					Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_WORD, false);
				else if (m_oApplicationObject is PowerPoint.Application)
					Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_POWERPOINT, false);
			}
			catch (Exception)
			{
			}
		}

		private void RemoveMenuBar(CommandBars pCommandBars, String pMenuBarString, String pMenuBarTag)
		{
			CommandBarPopup oMirilixMenu;
			CommandBar oExistingMenuBar;

			try
			{
				// Find the existing menu bar and remove our menu from it if it exists
				oExistingMenuBar = (CommandBar)pCommandBars.GetType().InvokeMember("Item",
					System.Reflection.BindingFlags.GetProperty, null, pCommandBars, new Object[] { pMenuBarString });
				// FindControl returns null when no popup carries the tag, which the next check
				// handles.
				oMirilixMenu = (CommandBarPopup)oExistingMenuBar.FindControl(MsoControlType.msoControlPopup, Type.Missing,
					(Object)pMenuBarTag, Type.Missing, Type.Missing);

				if (oMirilixMenu != null)
				{
					// Passing false for Temporary removes the control permanently rather than for
					// this session only.
					oMirilixMenu.Delete(false);
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Private data members

		/// <summary>
		/// This is set in OnConnection before RemoveAll reads it, and its runtime type selects the
		/// menu bars and registry key.
		/// </summary>
		private object m_oApplicationObject;
		private object m_oAddInInstance;

		#endregion
	
	}
}
