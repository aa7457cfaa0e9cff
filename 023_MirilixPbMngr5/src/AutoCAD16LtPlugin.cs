using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// This class handles the installation and uninstallation of the AutoCAD 16LT plugin.
	/// </summary>
	public class AutoCAD16LtPlugin: AutoCADLtPlugin
	{
		//*********************************************************************
		// PRIVATE variables for this instance...
		//*********************************************************************
		private string m_sRoamableRootFolder;
	
		//*********************************************************************
		// CONTRUCTORS...
		//*********************************************************************
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pAutoCadKeyPath">
		/// The sub key path Autocad in the AUTOCAD registry path.
		/// </param>
		public AutoCAD16LtPlugin(string pAutoCadKeyPath): base(pAutoCadKeyPath)
		{
		} // End of AutoCAD16LtPlugin Constructor...

		//*********************************************************************
		// PUBLIC METHODS...
		//*********************************************************************
		/// <summary>
		/// Determine if this installation of AutoCAD Lt 2004 is present
		/// and if it should be selected by default
		/// </summary>
		/// <returns>
		/// Returns true if the installation is present.
		/// The public m_bSelected variable indicates whether this 
		/// installation should be selected by default
		/// </returns>
		public override bool Init()
		{
			RegistryKey loKey;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.Init");
				// The install counts only if both the machine key (install location) and the
				// per-user key under the same path (roamable root) can be read; the flag is set
				// only after both reads.
				loKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				m_sAppFolder = (string)loKey.GetValue("Location");
				// An empty Location or the literal "$empty$" both mean no usable install, and the
				// flag is left as it was.
				if (m_sAppFolder.Length > 0
					&& m_sAppFolder != "$empty$")
				{
					m_sProductName = (string)loKey.GetValue("ProductName");
					m_sDescription = "AutoCAD LT 2004.";
					// close our other register key...
					loKey.Close();
					// now check out our menu key...
					loKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath);
					// Later code appends "Support\" directly to this value, so AddMenus and
					// DeleteMenus rely on it ending in a separator.
					m_sRoamableRootFolder = (string)loKey.GetValue("RoamableRootFolder");
					// close our registry key...
					loKey.Close();

					// see if the Mirilix menu is selected...
					m_bSelected = RegMenuSelected();

					// set the flag...
					m_bIsInitialized = true;
				} 
				// close our registry key...
				loKey.Close();
			} // End of try block...
			catch (Exception err)
			{
				FormPbMngr.log.Err(null, null, err);
			} // End of catch block...
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			} // End of finally block...
			return m_bIsInitialized;
		} // End of the Init method...

		/// <summary>
		/// Copy the Mirilix PushButtonPDF menu files to the AutoCAD Support folder
		/// AND put the menus in the registry so AutoCAD will use them.
		/// </summary>
		/// <returns>
		/// Returns true if the menus are copied successfully.
		/// </returns>
		public override bool AddMenus()
		{
			RegistryKey loKey;
	
			string lsMenuFolder;
			
			string lsSupportFolder;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.AddMenus");
				// First, see if our menu registry section was added...
				loKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + MENU_PROFILE_PATH);
				if (loKey != null)
				{
					loKey.Close();
					// Now get the location of our menu files...
					loKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
					if (loKey != null)
					{
						lsMenuFolder = Path.Combine(
							Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
							@"Mirilix Software\Pushbutton PDF\AutoCAD\");
						lsMenuFolder = lsMenuFolder + @"Menus\";
						lsSupportFolder = m_sRoamableRootFolder + @"Support\";
						loKey.Close();

						// Copies overwrite existing files, and the menu is registered only after
						// all six succeed, so a failed copy leaves it unregistered and returns
						// false.
						File.Copy(lsMenuFolder + BB_PDF_SM_BMP, lsSupportFolder + BB_PDF_SM_BMP, true);
						File.Copy(lsMenuFolder + BB_PDF_LG_BMP, lsSupportFolder + BB_PDF_LG_BMP, true);
						File.Copy(lsMenuFolder + BB_SET_SM_BMP, lsSupportFolder + BB_SET_SM_BMP, true);
						File.Copy(lsMenuFolder + BB_SET_LG_BMP, lsSupportFolder + BB_SET_LG_BMP, true);
						File.Copy(lsMenuFolder + BB_LT_MENU_MNS, lsSupportFolder + BB_LT_MENU_MNS, true);
						File.Copy(lsMenuFolder + BB_LT_MENU_MNU, lsSupportFolder + BB_LT_MENU_MNU, true);
						AddRegMenu(lsSupportFolder);

						return true;
					} // End of if acad location is not empty...
				} // End of if the registry key is present...
			} // End of try block...
			catch (Exception err)
			{
				FormPbMngr.log.Err(null, null, err);
			} // End of catch block...
			finally
			{
				FormPbMngr.log.End(null);
			} // End of finally block...
			return false;
		} // End of the AddMenus method...

		/// <summary>
		/// Remove any registry and Support files of this application from the 
		/// AutoCAD menu installation
		/// </summary>
		/// <returns>
		/// Return true if the removal process was successful.
		/// </returns>
		public override bool DeleteMenus()
		{
			string sSupportFolder;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.DeleteMenus");
				sSupportFolder = m_sRoamableRootFolder + @"Support\";

				// delete our files...
				File.Delete(sSupportFolder + BB_PDF_SM_BMP);
				File.Delete(sSupportFolder + BB_PDF_LG_BMP);
				File.Delete(sSupportFolder + BB_SET_SM_BMP);
				File.Delete(sSupportFolder + BB_SET_LG_BMP);
				File.Delete(sSupportFolder + BB_LT_MENU_MNS);
				File.Delete(sSupportFolder + BB_LT_MENU_MNU);
				// File.Delete does not throw for a missing file, so ignoring failures here matters
				// only for other errors such as a locked file; the registry entry is still
				// removed.
				try
				{
					File.Delete(sSupportFolder + BB_LT_MENU_MNR);
					File.Delete(sSupportFolder + BB_LT_MENU_MNC);
				}
				catch (Exception)
				{
				}
				DeleteRegMenu();
			} // End of try block...
			catch (Exception err)
			{
				FormPbMngr.log.Err(null, null, err);
				return false;
			} // End of catch block...
			finally
			{
				FormPbMngr.log.End(null);
			} // End of finally block...
			return true;
		} // End of the DeleteMenus method...
	}
}
