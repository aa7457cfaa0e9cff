using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Extensibility;
using Excel = Microsoft.Office.Interop.Excel;
using Mirilix.Office.Library;
using Mirilix.SDK;

namespace Mirilix.SyneZa
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("71F21DCD-B447-4962-B66C-FA2C97735E4B"), ProgId("SyneZa.Addin")]
    public class WelsaVel : AddinShared, Extensibility.IDTExtensibility2
	{
        /// <summary>
        /// Stays null until OnConnection runs.
        /// </summary>
        private Excel.Application m_oExcelApp = null;

        public WelsaVel()
        {
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, ext_ConnectMode connectMode,
            object addInInst, ref System.Array custom)
        {      
            // Any exception in the steps below is swallowed, so a failure leaves the remaining
            // steps undone while Excel still sees a successful load.
            try
            {
                m_oApplicationObject = application;
                m_oAddInInstance = addInInst;
                // If the host is not Excel or addInInst is not a COMAddIn, these casts throw and
                // nothing after them runs.
                m_oExcelApp = (Excel.Application)application; 
                Microsoft.Office.Core.COMAddIn oCOMAddin = (Microsoft.Office.Core.COMAddIn)m_oAddInInstance;
                try
                {
                    if (Is2k())
                    {
                        // Hwnd is horked in Excel 2000 (shows lower 16 bits only) - get it via DDE
                        m_iHwnd = HwndHandler.GetHwndExcel(m_oExcelApp);
                    }
                    else
                    {
                        m_iHwnd = m_oExcelApp.Hwnd;
                    }
                }
                catch (Exception)
                {
                    // Excel is running headless - assume no GUI window.
                    m_iHwnd = 0;
                }
                // RemoveOld runs before the uninstall check, so it happens whether or not the
                // add-in goes on to install.
                RemoveOld();
                // When uninstalling, everything for Excel is removed and no toolbar or menu is
                // created.
                if (Uninstall())
                {
                    RemoveAll(HostAppEnum.heExcel);
                    return;
                }
                CreateToolbar();
                CreateMenu();
                // When embedded, the toolbar and menu exist but m_oPushbuttonPub is not created
                // here.
                if (OLEEmbedded)
                {
                    // No more work to do from here
                    return;
                }
                m_oPushbuttonPub = new PushbuttonPub();
                // A failed SetNativeApp is only logged; setup continues and the window handle is
                // still assigned.
                if (m_oPushbuttonPub.SetNativeApp("Excel", m_oExcelApp, AddinShared.PRODUCT_CODE) != pbResult.pbSuccess)
                {
                    PushbuttonPub.log.Err(null, "SetNativeApp failed!");
                }

			    // m_iHwnd is 0 when the window handle could not be read, so IntPtr.Zero is passed
			    // on.
			    m_oPushbuttonPub.Plugin.Hwnd = new IntPtr(m_iHwnd);
            }
            catch (Exception)
            {
            }
        }

        protected override string IconResource
        {
            get { return "Mirilix.SyneZa.Buttons"; }
        }

        protected override string[] MainMenuBars
        {
            get
            {
                // A new array is built on each call, so a caller changing it does not affect later
                // calls.
                string[] arrMenus = { "Worksheet Menu Bar", "Chart Menu Bar" };
                return arrMenus;
            }
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        /// Receives notification that the collection of Add-ins has changed.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        /// Receives notification that the host application has completed loading.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        /// Receives notification that the host application is being unloaded.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
        }
    }
}
