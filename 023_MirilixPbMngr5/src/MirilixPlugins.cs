/*
 * Lists the installable plug-ins as checkboxes, installs or removes each one's menus when its box
 * changes, and copies plotter configuration files. The abstract base holds the shared state: a
 * registry key path, the install folder, whether the menus are installed, and the plug-in's row in
 * the list. Init reads that state from the registry, and AddTo puts initialized plug-ins in the
 * list. GetProcessNames reports which processes a pending change affects. Update then calls
 * AddMenus or DeleteMenus only for boxes whose checked state differs from the stored state. A
 * static progress-dialog routine copies the plotter files on a worker callback.
 */
namespace Mirilix.PbMngr5
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Windows.Forms;
	using Microsoft.Win32;

    using Mirilix.Brewery;
    using Mirilix.Registration;
	using Mirilix.Utilities;
	using Mirilix.Utilities.GUI;

    //***
    //***
    //*** Class MirilixPlugin
    //***
    //***
    public abstract class MirilixPlugin
    {
		/// <summary>
		/// License product codes that SupportedLicenseCode compares against; each subclass accepts
		/// its own subset.
		/// </summary>
		public const int PRODUCT_CODE_ACAD   = 102;
		public const int PRODUCT_CODE_SWLT   = 202;
		public const int PRODUCT_CODE_OFFICE = 204;
		public const int PRODUCT_CODE_SW     = 303;
		public const int PRODUCT_CODE_SERVER = 400;

		/// <summary>
		/// A registry subkey path that is opened under both LocalMachine (install location, loader
		/// key) and CurrentUser (profiles), so subclasses append their own suffixes to it.
		/// </summary>
		protected string		m_sRegKeyPath;
		protected string		m_sProductName;
		protected string		m_sDescription;
		protected string		m_sAppFolder;
		/// <summary>
		/// True when the menus are currently installed; Update compares it with the checkbox to
		/// detect a change.
		/// </summary>
		protected bool			m_bSelected;
		protected bool			m_bIsInitialized;
		/// <summary>
		/// Row position returned by AddTo; Update and GetProcessNames read the checkbox at this
		/// row, so AddTo must have run on the same list first.
		/// </summary>
		protected int			m_index;
		/// <summary>
		/// Names of the application processes tied to this plug-in; subclass constructors fill it.
		/// </summary>
		protected ArrayList		m_oProcessList;		

		//***
		//*** Constructor
		//***
		public MirilixPlugin(string pRegKeyPath)
		{
			m_oProcessList	= new ArrayList();
			m_sRegKeyPath	= "";
			m_sProductName	= "";
			m_sAppFolder	= "";
			m_bSelected		= false;
			m_bIsInitialized= false;
			m_index		= 0;
			m_sRegKeyPath	= pRegKeyPath;
			m_sDescription	= "";
		}

		//***
		//*** Returns true if the PlugIn is Selected
		//***
		public bool IsSelected
		{
			get
			{
				return m_bSelected;
			}
		}

		//***
		//*** Returns true if the PlugIn is Initialized
		//***
		public bool IsInitialized
		{
			get
			{
				return m_bIsInitialized;
			}
		}

		//***
		//*** The name of Product
		//***
		public string ProductName
		{
			get
			{
				return m_sProductName;
			}
			set
			{
				m_sProductName = value;
			}
		}

		public string Description
		{
			get
			{
				return m_sDescription;
			}
		}

		//***
		//*** Called when the check list is initialized to
		//*** add the plug-in name and the checked state
		//***
		public virtual void AddTo(CheckedListBox pList)
		{
			// Only initialized plug-ins get a row, so an uninitialized one keeps row 0 and must
			// not be passed to Update.
			if(pList != null && m_bIsInitialized)
			{
				m_index = pList.Items.Add(m_sProductName);
				pList.SetItemChecked(m_index, m_bSelected);
			}
		}
		
		//***
		//*** Called when check list changes, check
		//*** state of Plugin and modify regirstry
		//*** to install or un-install the pushbutton menus
		//***
		public virtual bool Update(CheckedListBox pList)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.Update");
                // Throws if the row is out of range; the catch logs it and returns false.
                bool value = pList.GetItemChecked(m_index);

				if(m_bSelected != value)
				{
					// The stored state is set before the install or removal runs, so it records
					// the requested state even when AddMenus or DeleteMenus then returns false.
					m_bSelected = value;
					if (value)
						return AddMenus();
					else
						return DeleteMenus();
				}
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			// Reached when the checkbox matches the stored state, so nothing needed doing and the
			// call counts as a success.
			return true;
		}

		//***
		//*** We must be able to return a list of app processes assoc with plugin.
		//*** Also, modify list names depending on plug-in state.
		//***
		public ArrayList GetProcessNames(bool pCheckUpdated, CheckedListBox pList)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.GetProcessNames");
				// With pCheckUpdated, the list is returned only for a pending change, meaning the
				// box differs from m_bSelected; this works only before Update syncs the two, and
				// null means no change.
				if (pCheckUpdated)
				{
					bool value = pList.GetItemChecked(m_index);
					if (m_bSelected != value)
						return m_oProcessList;
					else
						return null;
				}
				else
				{
					return m_oProcessList;
				}
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			// Reached only after an exception, for example an invalid row, so callers get null as
			// for no change.
			return null;
		}

		//***
		//*** Add the contents of file2 to the contents of file 1
		//***
		public bool FileAppend(string File1, string File2)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.FileAppend");
				// AppendText creates File1 if it is absent, so the result is File1's old text
				// followed by all of File2's text; any I/O failure returns false.
				StreamWriter oDest = File.AppendText(File1);
				StreamReader oSource = new StreamReader(File.OpenRead(File2));
				oDest.Write(oSource.ReadToEnd());
				oDest.Close();
				oSource.Close();
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			return true;
		}
		
		//***
		//*** Returns the application data folder
		//*** of the current user
		//***
		public string GetCurrentUserAppDataPath()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		}

		/// <summary>
		/// Init detects the installed host and loads state, AddMenus and DeleteMenus install or
		/// remove the plug-in, and SupportedLicenseCode filters by license.
		/// </summary>
		public abstract bool Init();
		public abstract bool AddMenus();
		public abstract bool DeleteMenus();
		public abstract bool SupportedLicenseCode(int pProductCode);
    }


    //***
    //***
    //*** Class AutoCADPlugin
    //***
    //***
	public class AutoCADPlugin : MirilixPlugin
    {
		//***
		//*** Const's
		//***
        public const string REG_KEY_ACAD_APP	= "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
		/// <summary>
		/// Written as the loader's REGPATH value by AddMenus; Init treats an exact match as proof
		/// the menus are installed.
		/// </summary>
		protected const string REG_KEY_ARX_PATH	= "\\\\HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD\\ARX";
		protected const string REG_KEY_ARX_SUBPATH = "\\Applications\\PushbuttonPDF";
		protected const string REG_KEY_ACAD_PROFILES = "\\Profiles";
		protected const int REG_KEY_ARX_LOADCTRLS = 2;

		protected const string BB_PDF_SM_BMP	= "BbPdfSm.bmp";
		protected const string BB_PDF_LG_BMP	= "BbPdfLg.bmp";
		protected const string BB_SET_SM_BMP	= "BbSetSm.bmp";
		protected const string BB_SET_LG_BMP	= "BbSetLg.bmp";
		protected const string BB_BAT_SM_BMP	= "BbBatSm.bmp";
		protected const string BB_BAT_LG_BMP	= "BbBatLg.bmp";
		protected const string BB_OLP_SM_BMP	= "BbOLPSm.bmp";
		protected const string BB_OLP_LG_BMP	= "BbOLPLg.bmp";
		
		protected const string BB_MENU_CUI		= "PbPDF.cui";
		protected const string BB_MENU_MNS		= "PbPDF.mns";
		protected const string BB_MENU_MNU		= "PbPDF.mnu";
		protected const string BB_MENU_MNC		= "PbPDF.mnc";
		protected const string BB_MENU_MNR		= "PbPDF.mnr";
		
		protected const string BB_PMP_EXT		= "*.pmp";
		protected const string BB_PC3_EXT		= "*.pc3";

		protected const string BB_PSDRV_PMP		= "Mirilix.pmp";
		protected const string BB_DWFDRV_PMP	= "Mirilix DWF.pmp";
		protected const string BB_PDFDRV_PMP	= "Mirilix PDF Printer.pmp";

		protected const string ACAD_PROCESS_NAME			= "acad";

		/// <summary>
		/// These carry CopyPC3FilesToFolder's arguments to the worker callback, whose only
		/// parameter is the progress sender; one copy can use them at a time.
		/// </summary>
		private static string				sDestFolder;
		private static CopyFilesEnum		enCopyOption;
		//***
        //*** Static call
        //***
        public static string GetPC3Folder(bool pDefault)
        {
            // The default folder is under the common application data folder; with pDefault false,
            // a per-user PC3Path registry value overrides it if present.
            string sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Pushbutton PDF\\AutoCAD\\PC3");
            if (!pDefault)
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(AutoCADPlugin.REG_KEY_ACAD_APP);
                if (key != null)
                {
                    sFolder = (string)key.GetValue("PC3Path", sFolder);
                    key.Close();
                }
            }
            return sFolder;
        }

		//***
        //*** Static call, use callback to get messages for MsgBox's
        //***
        public static bool CopyPC3FilesToFolder(IWin32Window pOwner, string pDestFolder, CopyFilesEnum pCopy)
        {
            try
            {
				// pDestFolder should have no trailing separator, because the worker appends one,
				// for example a folder ending in PC3 gives that folder, a backslash, then each
				// file name.
				sDestFolder		= pDestFolder;
				enCopyOption	= pCopy;
				FormProgress f = FormProgress.ProgressShow(pOwner, new System.Threading.WaitCallback(DoProcessCopyPC3), "Copy PC3 Files");
				Application.DoEvents();			// Allow for the progress dialog to show
                // The worker sets Result to 0 on success and 2 on failure, so only 0 counts as
                // success.
                return (f.Result == 0);
            }
            catch (Exception x)
            {
                FormPbMngr.log.Err("AutoCADPlugin.CopyPC3FilesToFolder", null, x);
                return false;
            }
        }

		//***
		//*** Copy the given files to the destination folder
		//***
		private static void CopyFilesToDest(IProgressCallback cb, string[] aFiles)
		{
			string shortfname, fname;
			foreach(string file in aFiles)
			{
				// All replaces every file; Merge copies only files not yet in the destination; any
				// other option copies nothing.
				switch (enCopyOption)
				{
				case CopyFilesEnum.All:
					shortfname = Path.GetFileName(file);
					fname = sDestFolder + shortfname;
					// A failed delete is ignored because File.Copy with overwrite set still tries
					// to replace the file and reports its own error.
					try
					{
						if (File.Exists(fname))
							File.Delete(fname);
					}
					catch {}
                    FormProgress.SetText(cb, "Copying file: " + shortfname);
					File.Copy(file, sDestFolder + shortfname, true);
					break;

				case CopyFilesEnum.Merge:
					shortfname = Path.GetFileName(file);
					fname = sDestFolder + shortfname;
					if (!File.Exists(fname))
					{
						FormProgress.SetText(cb, "Copying file: " + shortfname);
						File.Copy(file, sDestFolder + shortfname, true);
					}
					break;
				}
			}
			// Each call advances the bar by 25 whatever the file count, so the three calls plus
			// the final 10 reach 85 of the 100 set in Begin.
			FormProgress.Inc(cb, 25);
		}

        private static void DoProcessCopyPC3(System.Object sender)
        {
            Application.DoEvents();
			IProgressCallback cb = sender as IProgressCallback;
			try
			{
				if (cb != null)
					cb.Begin(0, 100);
				string sFolder				= AutoCADPlugin.GetPC3Folder(true);
				// Turns the caller's folder into a prefix for the plain concatenation in
				// CopyFilesToDest.
				sDestFolder					+= "\\";
				string[] aFiles				= System.IO.Directory.GetFiles(sFolder, "Mirilix PS*.pc3");
				CopyFilesToDest(cb, aFiles);
				aFiles = System.IO.Directory.GetFiles(sFolder, BB_PSDRV_PMP);
				CopyFilesToDest(cb, aFiles);
				aFiles = System.IO.Directory.GetFiles(sFolder, "Mirilix DWF*.*");
				CopyFilesToDest(cb, aFiles);
				// Set only after all three file groups copied; any exception skips it and the
				// catch sets 2 instead.
				cb.Result = 0;
                FormProgress.Inc(cb, 10);
                System.Threading.Thread.Sleep(100);
			}
			catch (Exception x)
			{
				// The callback is cast to the progress form so the message box has that dialog as
				// owner.
				cb.Result = 2;
				MessageBox.Show((FormProgress)cb, "Error copying file:\n" + x.Message, "Error Copying File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                FormPbMngr.log.Err("DoProcessCopyPC3", null, x);
            }
            finally
			{
				// Cleared so a later call starts from its own folder instead of one that already
				// has a separator appended.
				sDestFolder = null;
				if (cb != null)
					cb.End();
			}
			Application.DoEvents();		// Allow for the progress dialog to show
		}

		//***
		//*** Constructor
		//***
		public AutoCADPlugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)
		{
			// Init is virtual, so for a subclass its override runs here, before that subclass's
			// constructor body.
			Init();
			m_oProcessList.Add(ACAD_PROCESS_NAME);
		}

		//***
		//*** Overriden from MirilixPlugin, check registry for AutoCAD
		//***
		public override bool Init()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.Init");
				// If the key is absent, GetValue throws; the catch logs it and Init returns false
				// with the plug-in uninitialized.
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				//***
				//*** Has to have an app directory
				//***
				m_sAppFolder = (string) regKey.GetValue("AcadLocation");
				// A missing or empty location, or the literal "$empty$", means the host is not
				// installed, so the plug-in stays uninitialized and gets no list row.
				if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
				{
					m_sProductName	= (string) regKey.GetValue("ProductName");
					m_sDescription	= m_sProductName;
	                RegistryKey keyARX = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					if (keyARX != null)
					{
						// Selected only when the loader key exists and its REGPATH equals this
						// class's path exactly.
						m_bSelected = (string)keyARX.GetValue("REGPATH") == REG_KEY_ARX_PATH;
						keyARX.Close();
					}
					m_bIsInitialized = true;
				}
				regKey.Close();
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}

			return m_bIsInitialized;
		}

		//***
		//*** Valid ACAD license codes
		//***
		public override bool SupportedLicenseCode(int pProductCode)
		{
			// Accepts only the ACAD and SERVER codes.
			return (pProductCode == PRODUCT_CODE_ACAD || pProductCode == PRODUCT_CODE_SERVER);
		}
		
		//***
		//*** Copy or delete the given files in one destination folder
		//***
		protected void ProcessFilesNow(bool pDelete, string pSourcePath, string pDestPath, params string[] pFiles)
		{
			// Missing, empty or nonexistent destinations are skipped silently.
			if (pDestPath != null && pDestPath.Length > 0 && System.IO.Directory.Exists(pDestPath))
			{
				foreach (string file in pFiles)
				{
					try
					{
						string destFile = System.IO.Path.Combine(pDestPath, file);
						bool bFileExists = System.IO.File.Exists(destFile);
						
						// Deletion is limited to paths on drive c:, so files on other drives are
						// left in place.
						if (pDelete && bFileExists != false)
						{
							// Has to start with the drive c: in the path!
							if (destFile.ToLower().StartsWith("c:"))
							{
								System.IO.File.Delete(destFile);
							}
						}
						else if (!pDelete && !bFileExists)
						{
							// Look for PMP files in source
							string sourceFile = System.IO.Path.Combine(pSourcePath, file);
							// Copy only when the file is absent, so an existing user copy is never
							// overwritten; each file's failure is logged and the loop goes on.
							System.IO.File.Copy(sourceFile, destFile);
						}
					}
					catch (Exception x)
					{
                        FormPbMngr.log.Err("AutoCADPlugin.ProcessPMPFiles", null, x);
					}
				}
			}
		}
		
		//***
		//*** Process or delete PMP printer files fro the Users current Profiles
		//***
		protected void ProcessPMPFiles(bool pDelete, string pSourcePath, string pDestPath, params string[] pFiles)
		{
			try
			{
				string path = pDestPath;

				// When a Profiles key exists, every profile's PrinterDescDir is processed and
				// pDestPath is not used; without it, pDestPath is the only target.
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + REG_KEY_ACAD_PROFILES);

				// AutoCAD 2001 or less doesn't have a profile key
				if (regKey != null)
				{
					string[] profiles = regKey.GetSubKeyNames();
					regKey.Close();

					foreach(string prof in profiles)
					{
						string profKey = m_sRegKeyPath + "\\Profiles\\" + prof + "\\General";
						
						regKey = Registry.CurrentUser.OpenSubKey(profKey);
						if (regKey != null)
						{
							// A profile without PrinterDescDir yields null, which ProcessFilesNow
							// skips.
							path = (string)regKey.GetValue("PrinterDescDir");
							regKey.Close();

							ProcessFilesNow(pDelete, pSourcePath, path, pFiles);
						}
					}
				}
				else
				{
					ProcessFilesNow(pDelete, pSourcePath, path, pFiles);
				}
			}
			catch (Exception x)
			{
                FormPbMngr.log.Err("AutoCADPlugin.ProcessPMPFiles", null, x);
			}
		}
		
		//***
		//*** Register the ARX loader in the registry and copy
		//*** the menu, bitmap and printer files
		//***
		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.AddMenus");

				// Put the load string in the Registry
				RegistryKey regKey = Registry.LocalMachine.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
				// Creating the loader key under LocalMachine needs write access there; if it
				// fails, nothing is copied and AddMenus returns false.
				regKey.SetValue("REGPATH", REG_KEY_ARX_PATH);
				regKey.SetValue("LOADCTRLS", REG_KEY_ARX_LOADCTRLS);
				regKey.Close();

				// Copy Pushbutton PDF Bitmaps to AutoCAD menus
				string sUserAppData	    = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Pushbutton PDF\\AutoCAD");
				string sMenuSourcePath	= sUserAppData + "\\Menus\\";
				string sMenuDestPath	= m_sAppFolder + "\\Support\\";
				string sPCSourcePath	= sUserAppData + "\\PC3\\";
				string sPCDestPath		= m_sAppFolder + "\\Drv\\";

				// Bitmaps and menu sources are overwritten, unlike the printer files below, which
				// are copied only when missing.
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_PDF_SM_BMP,	sMenuDestPath + AutoCADPlugin.BB_PDF_SM_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_PDF_LG_BMP,	sMenuDestPath + AutoCADPlugin.BB_PDF_LG_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_SET_SM_BMP,	sMenuDestPath + AutoCADPlugin.BB_SET_SM_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_SET_LG_BMP,	sMenuDestPath + AutoCADPlugin.BB_SET_LG_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_BAT_SM_BMP,	sMenuDestPath + AutoCADPlugin.BB_BAT_SM_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_BAT_LG_BMP,	sMenuDestPath + AutoCADPlugin.BB_BAT_LG_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_OLP_SM_BMP,	sMenuDestPath + AutoCADPlugin.BB_OLP_SM_BMP,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_OLP_LG_BMP,	sMenuDestPath + AutoCADPlugin.BB_OLP_LG_BMP,		true);

				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_MENU_MNS,	sMenuDestPath + AutoCADPlugin.BB_MENU_MNS,		true);
				System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_MENU_MNU,	sMenuDestPath + AutoCADPlugin.BB_MENU_MNU,		true);

				// Copy .PMP files to the users \PC3 drive folder
				this.ProcessPMPFiles(false, sPCSourcePath,
					sPCDestPath,
					AutoCADPlugin.BB_PSDRV_PMP, AutoCADPlugin.BB_DWFDRV_PMP);

				// Delete compiled menu files
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_MENU_MNR);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_MENU_MNC);
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}

			return true;
		}


		//***
		//*** Delete the ARX loader registry key and remove
		//*** the menu, bitmap and printer files
		//***
		public override bool DeleteMenus()
		{
			try
			{
				// DeleteSubKey with throwOnMissingSubKey false does not fail when the loader key
				// is already gone.
				FormPbMngr.log.Begin("AutoCADPlugin.DeleteMenus");
				// Delete the load string in the Registry
				Registry.LocalMachine.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);

				string sMenuDestPath	= m_sAppFolder + "\\Support\\";
				string sPCDestPath		= m_sAppFolder + "\\Drv\\";

				// File.Delete does not throw for a missing file, so removal can repeat; a missing
				// folder or locked file still throws and returns false.
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_PDF_SM_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_PDF_LG_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_SET_SM_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_SET_LG_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_BAT_SM_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_BAT_LG_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_OLP_SM_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_OLP_LG_BMP);

				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_MENU_MNS);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_MENU_MNU);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_MENU_MNR);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_MENU_MNC);

				// Delete .PMP files in current users PC3 folder
				this.ProcessPMPFiles(	true, null, sPCDestPath,
					AutoCADPlugin.BB_PSDRV_PMP, AutoCADPlugin.BB_DWFDRV_PMP);
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}

			return true;
		}
    }

    //***
    //***
    //*** Class AutoCADLtPlugin
    //***
    //***
	public class AutoCADLtPlugin : AutoCADPlugin
    {
		//***
		//*** Const variables - AutoCAD LT
		//***
		protected const string MENU_PROFILE_PATH			= "\\Profiles\\<<Unnamed Profile>>\\Menus";
		protected const string BB_LT_MENU_MNS				= "PbPDFLt.mns";
		protected const string BB_LT_MENU_MNU				= "PbPDFLt.mnu";
		protected const string BB_LT_MENU_MNC				= "PbPDFLt.mnc";
		protected const string BB_LT_MENU_MNR				= "PbPDFLt.mnr";

		protected const string ACAD_MENU_MNS					= "aclt.mns";
		protected const string ACAD_MENU_MNU					= "aclt.mnu";
		protected const string ACAD_MENU_MNR					= "aclt.mnr";
		protected const string ACAD_MENU_MNC					= "aclt.mnc";

		//***
		//*** Constructor
		//***
		public AutoCADLtPlugin(string pAutoCADKeyPath) : base(pAutoCADKeyPath)
		{
			// The base constructor has already run this class's Init and added the base process
			// name, so the list is reset to this product's process only.
			m_oProcessList.Clear();
			m_oProcessList.Add("aclt");
		}

		//***
		//*** Overriden from MirilixPlugin, check registry for AutoCADLT2002
		//***
		public override bool Init()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.Init");
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
                if (regKey != null)
				{
					//***
					//*** Has to have an app directory
					//***
					m_sAppFolder = (string) regKey.GetValue("Location");
					// A missing Location value is null, and reading Length then throws; the catch
					// leaves the plug-in uninitialized.
					if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
					{
						m_sProductName = (string) regKey.GetValue("ProductName");
						m_sDescription = "AutoCAD LT 2002.";
						regKey.Close();
						// Selection here comes from the profile's menu group entries, not from a
						// loader key.
						m_bSelected = RegMenuSelected();
						m_bIsInitialized = true;
					}
					regKey.Close();
				}
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}
			
			return m_bIsInitialized;
		}

		//***
		//*** Valid ACAD license codes
		//***
		public override bool SupportedLicenseCode(int pProductCode)
		{
			// Accepts the SW, ACAD, OFFICE and SERVER codes.
			return (pProductCode == MirilixPlugin.PRODUCT_CODE_SW	|| 
				pProductCode == MirilixPlugin.PRODUCT_CODE_ACAD	||
				pProductCode == MirilixPlugin.PRODUCT_CODE_OFFICE	||
				pProductCode == MirilixPlugin.PRODUCT_CODE_SERVER );
		}
		//***
		//*** Copy the menu and bitmap files and add the
		//*** menu group to the AutoCAD LT profile
		//***
		public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.AddMenus");

				// The profile menu key has to exist
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + AutoCADLtPlugin.MENU_PROFILE_PATH);
                // Without the profile's Menus key nothing is copied and AddMenus returns false.
                if (regKey != null)
				{
					regKey.Close();
					// Copy Pushbutton PDF Setup Add-In files to AutoCadLt Support folder
					string sUserAppData	    = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Pushbutton PDF\\AutoCAD");
					string sMenuSourcePath	= sUserAppData + "\\Menus\\";
					string sMenuDestPath	= m_sAppFolder + "\\Support\\";

					System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_PDF_SM_BMP,	sMenuDestPath + AutoCADPlugin.BB_PDF_SM_BMP,		true);
					System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_PDF_LG_BMP,	sMenuDestPath + AutoCADPlugin.BB_PDF_LG_BMP,		true);
					System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_SET_SM_BMP,	sMenuDestPath + AutoCADPlugin.BB_SET_SM_BMP,	true);
					System.IO.File.Copy(sMenuSourcePath + AutoCADPlugin.BB_SET_LG_BMP,	sMenuDestPath + AutoCADPlugin.BB_SET_LG_BMP,	true);

					System.IO.File.Copy(sMenuSourcePath + AutoCADLtPlugin.BB_LT_MENU_MNS,	sMenuDestPath + AutoCADLtPlugin.BB_LT_MENU_MNS,			true);
					System.IO.File.Copy(sMenuSourcePath + AutoCADLtPlugin.BB_LT_MENU_MNU,	sMenuDestPath + AutoCADLtPlugin.BB_LT_MENU_MNU,			true);

					// The menu group is registered only after all copies succeed; a failed copy
					// throws before it.
					this.AddRegMenu(sMenuDestPath);

					return true;
				}
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			
			// Reached when the profile key is missing or an exception occurred.
			return false;
		}

		//***
		//*** Delete the menu and bitmap files and remove the
		//*** menu group from the AutoCAD LT profile
		//***
		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.DeleteMenus");
				// Delete Pushbutton PDF Add-In files
				string sMenuDestPath = m_sAppFolder + "\\Support\\";

				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_PDF_SM_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_PDF_LG_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_SET_SM_BMP);
				System.IO.File.Delete(sMenuDestPath + AutoCADPlugin.BB_SET_LG_BMP);

				System.IO.File.Delete(sMenuDestPath + AutoCADLtPlugin.BB_LT_MENU_MNS);
				System.IO.File.Delete(sMenuDestPath + AutoCADLtPlugin.BB_LT_MENU_MNU);
				// Compiled menu files may not exist or may be locked, so their failures are
				// ignored and registry removal below still runs.
				try
				{
					System.IO.File.Delete(sMenuDestPath + AutoCADLtPlugin.BB_LT_MENU_MNR);
					System.IO.File.Delete(sMenuDestPath + AutoCADLtPlugin.BB_LT_MENU_MNC);
				}
				catch{}

				// Runs after the file deletes, so a failed file delete leaves the group registered
				// and returns false.
				this.DeleteRegMenu();
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			return true;
		}
		
		//***
		//*** Returns true if the menu group has been registered
		//***
		protected bool RegMenuSelected()
		{
			Microsoft.Win32.RegistryKey regKey;
			string[] keys;
            string value;

			try
			{
				regKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + AutoCADLtPlugin.MENU_PROFILE_PATH);
                // A missing profile key makes regKey null, so this throws and the method reports
                // not selected.
                keys = regKey.GetValueNames();
				foreach (string menu in keys)
				{
					// Only values named with the Group prefix hold menu entries; a selection is
					// any whose data starts with the marker prefix.
					if (menu.StartsWith("Group"))
					{
						value = (string) regKey.GetValue(menu);
						if (value.StartsWith("MIRILIX"))
						{
							regKey.Close();
							return true;
						}
					}
				}
				regKey.Close();
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
			return false;
		}

		//***
		//*** Add the menu group to the profile
		//***
		protected void AddRegMenu(string pMenuDestFolder)
		{
			int groupNum = 1, intVal;
			try
			{
				// Opened writable because a new Group value is added.
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + AutoCADLtPlugin.MENU_PROFILE_PATH, true);
                string[] keys = regKey.GetValueNames();
                foreach (string menu in keys)
				{
					if (menu.StartsWith("Group"))
					{
						// The text after the prefix must be an integer; a non-numeric suffix
						// throws, is logged, and no group is added.
						intVal = Int32.Parse(menu.Substring(5).Trim());
						if (intVal >= groupNum)
							groupNum = intVal + 1;
					}
				}
                // The new index is one past the highest found, for example Group1 and Group3 give
                // Group4; the data is the marker, a space, and the menu path without extension.
                regKey.SetValue("Group" + groupNum, "MIRILIX " + pMenuDestFolder + Path.GetFileNameWithoutExtension(AutoCADLtPlugin.BB_LT_MENU_MNS));
                regKey.Close();
			}
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
		}
		
		//***
		//*** Remove the menu group from the profile
		//***
		protected void DeleteRegMenu()
		{
			try
            { string delKeyName = null; 

				// Opened writable so the matching value can be deleted.
				Microsoft.Win32.RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + AutoCADLtPlugin.MENU_PROFILE_PATH, true);
                string[] keys = regKey.GetValueNames();
                string value;

                foreach (string menu in keys)
				{
					if (menu.StartsWith("Group"))
					{
						value = (string)regKey.GetValue(menu);
						if (value.StartsWith("MIRILIX"))
						{
							delKeyName = menu;
							// Only the first matching group is removed, so any duplicates stay.
							break;
						}
					}
				}
				// With no matching group, the key is closed unchanged.
				if (delKeyName != null)
					regKey.DeleteValue(delKeyName);
				regKey.Close();
            }
			catch(Exception x)
			{
				FormPbMngr.log.Err(null, null, x);
			}
		}
    }
}
