/*
 * Connects a PowerPoint COM add-in. On connection it stores the host, its window handle and the
 * add-in instance in fields shared with the base class, and clears leftover buttons. When
 * uninstalling it removes every button and stops; otherwise it builds the toolbar and menu and,
 * unless loaded from an OLE link, creates a publisher bound to PowerPoint and that window handle.
 * The two overrides supply the icon resource name and menu bar names.
 */
using System;
using Mirilix.Office.Library;
using Mirilix.SDK;
using Microsoft.Office.Interop.PowerPoint;

namespace Mirilix.BelnoTia
{
    [System.Runtime.InteropServices.Guid("E3A98429-1AA6-4CB4-BA87-C302D1D65801")]
    [System.Runtime.InteropServices.ProgId("BelnoTia.Addin")]
    public class ValbeTia : AddinShared, Extensibility.IDTExtensibility2
    {
        private Application m_oPowerPointApp;

        public ValbeTia() { }

        public void OnConnection(object pApplication, Extensibility.ext_ConnectMode pConnectMode,
                                 object pAddInInst, ref System.Array pCustom)
        {
            try
            {
                this.m_oApplicationObject = pApplication;
                // If the host is not PowerPoint this cast throws, and the catch below reports it.
                this.m_oPowerPointApp = (Application)pApplication;
                this.m_oAddInInstance = pAddInInst;

                this.m_iHwnd = this.m_oPowerPointApp.HWND;

                // This runs before the uninstall check, so it happens on both paths.
                RemoveOld();

                // if we should uninstall, remove the buttons then return
                if (Uninstall())
                {
                    RemoveAll(HostAppEnum.hePowerPoint);
                    return;
                }

                // create toolbar and menu
                CreateToolbar();
                CreateMenu();

                // create the pushbutton publisher object if the
                // the add-in is not being loaded from an OLE link
                if (!OLEEmbedded)
                {
                    this.m_oPushbuttonPub = new PushbuttonPub();
                    this.m_oPushbuttonPub.SetNativeApp("PowerPoint",
                                                       this.m_oPowerPointApp, AddinShared.PRODUCT_CODE);
                    this.m_oPushbuttonPub.Plugin.Hwnd = (IntPtr)m_iHwnd;
                }
            }
            catch (Exception ex)
            {
                // The error is shown rather than rethrown, so any remaining setup steps are
                // skipped.
                System.Windows.Forms.MessageBox.Show("Error on OnConnect(): " + ex.Message);
            }
        }

        // Unused methods for our purposes.
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
        }

        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        public void OnStartupComplete(ref System.Array custom)
        {
        }

        public void OnBeginShutdown(ref System.Array custom)
        {
        }


        protected override string IconResource
        {
            get { return "Mirilix.BelnoTia.Buttons"; }
        }

        protected override string[] MainMenuBars
        {
            get { return new string[] { "Menu Bar" }; }
        }
    }
}
