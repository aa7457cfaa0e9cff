using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// This class handles the installation and uninstallation of the AutoCAD R16 plugin.
	/// </summary>
	public class AutoCAD16Plugin: AutoCADPlugin
	{
		//*********************************************************************
		// PRIVATE variables for this instance...
		//*********************************************************************
		private string m_sROOT_PATH;
	
		//*********************************************************************
		// CONTRUCTORS...
		//*********************************************************************
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pAutoCadKeyPath">
		/// The sub key path Autocad in the AUTOCAD registry path.
		/// </param>
		public AutoCAD16Plugin(string pAutoCadKeyPath): base(pAutoCadKeyPath)
		{
			try
			{
				// The fourth backslash-separated segment is taken as the release, e.g.
				// "A\B\C\R16.1\D" gives "R16.1".
				string[] laPath = pAutoCadKeyPath.Split('\\');

				if (laPath != null && laPath.Length > 3)
				{
					m_sROOT_PATH = laPath[3];
				}

				// Any segment not starting with "R16" becomes "R16.0". With fewer than four
				// segments the field is still null here, and the resulting exception is logged by
				// the catch.
				if (!m_sROOT_PATH.StartsWith("R16"))
				{
					m_sROOT_PATH = "R16.0";
				}
			}
			catch (Exception err)
			{
				FormPbMngr.log.Err("AutoCAD16Plugin.AutoCAD16Plugin", null, err);
			}
		} // End of AutoCAD16Plugin Constructor...

		//*********************************************************************
		// PUBLIC METHODS...
		//*********************************************************************
		/// <summary>
		/// Determine if this installation of AutoCAD R16 is present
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
				FormPbMngr.log.Begin("AutoCAD16Plugin.Init");
				loKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				if (loKey != null)
				{
					m_sAppFolder = (string)loKey.GetValue("AcadLocation");
					if (m_sAppFolder.Length > 0
						&& m_sAppFolder != "$empty$")
					{
						m_sProductName = (string)loKey.GetValue("ProductName");
						m_sDescription = m_sProductName;

						// now check out our loader key...
						RegistryKey loKeyA16;
						// Both start empty, so when neither loader key exists the values compare
						// equal and the install is preselected.
						string lsKeyA16 = "";
						string lsKeyP16 = "";

						// The user's ARX loader is compared with the one this product registered
						// under the machine key; a match means the plugin is already set up for
						// this user.
						loKeyA16 = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
						if (loKeyA16 != null)
						{
							lsKeyA16 = (string)loKeyA16.GetValue("LOADER");
							loKeyA16.Close();
						}

						loKeyA16 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16");
						if (loKeyA16 != null)
						{
							lsKeyP16 = (string)loKeyA16.GetValue("LOADER");
							loKeyA16.Close();
						}

						m_bSelected = (lsKeyA16 == lsKeyP16);

						// set the flag...
						m_bIsInitialized = true;
					} // End of if acad folder is not empty...
					// close our registry key...
					loKey.Close();
				} // End of if the registry key is present...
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

		//*********************************************************************
		// PUBLIC METHODS...
		//*********************************************************************
		/// <summary>
		/// Determine if the license product code can be supported by this
		/// plugin.
		/// </summary>
		/// <param name="pProductCode">
		/// The product code to test against - either 102 (PbPro) or 199
		/// (Server version)
		/// </param>
		/// <returns>
		/// Returns true if the license product code is supported, false otherwise
		/// </returns>
		/// <remarks>
		/// This must be overridden by the plugin child classes.
		/// </remarks>
		public override bool SupportedLicenseCode(int pProductCode)
		{
			// Only 102 and PRODUCT_CODE_SERVER are accepted; any other code, including zero, gives
			// false.
			return ((pProductCode == 102)
				|| (pProductCode == PRODUCT_CODE_SERVER));
		} // End of the SupportedLicenseCode method...

		/// <summary>
		/// Returns an empty string when the user key is missing, and null when the key exists but
		/// has no RoamableRootFolder value.
		/// </summary>
		string getRoamableRootFolder()
		{
			RegistryKey loKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath);
			string sFolder = "";
			if (loKey != null)
			{
				sFolder = (string)loKey.GetValue("RoamableRootFolder");
				loKey.Close();
			}
			return sFolder;
		}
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
			RegistryKey loKeyV16;
			RegistryKey loKeyA16;
	
			string lsMenuFolder;
			string lsPmpFolder;
			
			string lsSupportFolder;
			string lsPropFolder;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.AddMenus");
				// First, see if our menu registry section was added...
				loKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath);
				if (loKey != null)
				{
					loKey.Close();
					// Now get the location of our menu files...
					loKeyV16 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16");
					loKeyA16 = Registry.CurrentUser.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					loKeyA16.SetValue("DESCRIPTION", loKeyV16.GetValue("DESCRIPTION"));
					loKeyA16.SetValue("LOADCTRLS", loKeyV16.GetValue("LOADCTRLS"));
					loKeyA16.SetValue("LOADER", loKeyV16.GetValue("LOADER"));
					loKeyA16.Close();
					loKeyV16.Close();

					lsMenuFolder = Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
						@"Mirilix Software\Pushbutton PDF\AutoCAD");
					string sRoamableRootFolder = getRoamableRootFolder();
					lsPmpFolder = lsMenuFolder + @"\PC3\";
					lsMenuFolder = lsMenuFolder + @"\Menus\";
					// A separator is always prepended here, whereas DeleteMenus adds one only when
					// missing; a root of "C:\R\" gives "C:\R\\Support\".
					lsSupportFolder = sRoamableRootFolder + @"\Support\";
					lsPropFolder = sRoamableRootFolder + @"\Plotters\PMP Files\";

					// do not use UpdateFileIfNewer for AutoCAD menu files...
					File.Copy(lsMenuFolder + BB_PDF_SM_BMP, lsSupportFolder + BB_PDF_SM_BMP, true);
					File.Copy(lsMenuFolder + BB_PDF_LG_BMP, lsSupportFolder + BB_PDF_LG_BMP, true);
					File.Copy(lsMenuFolder + BB_SET_SM_BMP, lsSupportFolder + BB_SET_SM_BMP, true);
					File.Copy(lsMenuFolder + BB_SET_LG_BMP, lsSupportFolder + BB_SET_LG_BMP, true);
					File.Copy(lsMenuFolder + BB_BAT_SM_BMP, lsSupportFolder + BB_BAT_SM_BMP, true);
					File.Copy(lsMenuFolder + BB_BAT_LG_BMP, lsSupportFolder + BB_BAT_LG_BMP, true);
					File.Copy(lsMenuFolder + BB_OLP_SM_BMP, lsSupportFolder + BB_OLP_SM_BMP, true);
					File.Copy(lsMenuFolder + BB_OLP_LG_BMP, lsSupportFolder + BB_OLP_LG_BMP, true);
					File.Copy(lsMenuFolder + BB_MENU_MNS, lsSupportFolder + BB_MENU_MNS, true);
					File.Copy(lsMenuFolder + BB_MENU_MNU, lsSupportFolder + BB_MENU_MNU, true);

					// The first argument is false here with a source folder, and true in
					// DeleteMenus with none.
					ProcessPMPFiles(false, lsPmpFolder, lsPropFolder, BB_PDFDRV_PMP, BB_PSDRV_PMP, BB_DWFDRV_PMP);

					// Let's remove the BB_MENU_MNR file from our support folder
					File.Delete(lsSupportFolder + BB_MENU_MNR);
					File.Delete(lsSupportFolder + BB_MENU_MNC);

					return true;
				} // End of if the registry key is present...
			} // End of try block...
			catch (Exception err)
			{
				// Any failure returns false, but the loader values may already have been written
				// to the user's key by then.
				FormPbMngr.log.Err(null, null, err);
				return false;
			} // End of catch block...
			finally
			{
				FormPbMngr.log.End(null);
			} // End of finally block...
			// Reached only when the user key is missing: nothing is done, yet the result is still
			// true.
			return true;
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
			RegistryKey loKey;
			string sSupportFolder;
			string sPropFolder;
			string sRoamableRootFolder;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.DeleteMenus");
				// Unlike AddMenus, this gates on the machine key; if it is missing, nothing is
				// removed and true is returned.
				loKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				if (loKey != null)
				{
					loKey.Close();
					// false means no exception is raised when the ARX key is already gone.
					Registry.CurrentUser.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);
					sRoamableRootFolder = getRoamableRootFolder();
					// "C:\R" and "C:\R\" both give "C:\R\Support\".
					if (sRoamableRootFolder.EndsWith(@"\") == false)
						sRoamableRootFolder = sRoamableRootFolder + @"\";
					sSupportFolder = sRoamableRootFolder + @"Support\";
					sPropFolder = sRoamableRootFolder + @"Plotters\PMP Files\";

					// AutoCAD menu related...
					File.Delete(sSupportFolder + BB_PDF_SM_BMP);
					File.Delete(sSupportFolder + BB_PDF_LG_BMP);
					File.Delete(sSupportFolder + BB_SET_SM_BMP);
					File.Delete(sSupportFolder + BB_SET_LG_BMP);
					File.Delete(sSupportFolder + BB_BAT_SM_BMP);
					File.Delete(sSupportFolder + BB_BAT_LG_BMP);
					File.Delete(sSupportFolder + BB_OLP_SM_BMP);
					File.Delete(sSupportFolder + BB_OLP_LG_BMP);
					if (File.Exists(sSupportFolder + BB_MENU_CUI))
						File.Delete(sSupportFolder + BB_MENU_CUI);
					File.Delete(sSupportFolder + BB_MENU_MNS);
					File.Delete(sSupportFolder + BB_MENU_MNU);
					// Unlike the LT plugins, failures on these two files are not ignored; any
					// exception skips the rest, including the PMP cleanup, and returns false.
					File.Delete(sSupportFolder + BB_MENU_MNR);
					File.Delete(sSupportFolder + BB_MENU_MNC);

					ProcessPMPFiles(true, null, sPropFolder, BB_PDFDRV_PMP, BB_PSDRV_PMP, BB_DWFDRV_PMP);
					
				} // End of if the registry key is present...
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
