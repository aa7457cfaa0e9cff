/*
 * A Word COM add-in that, on connection, stores the host application and its window handle, clears
 * earlier UI, then either removes everything or builds the toolbar and menu. Outside embedded
 * sessions it also creates a PushbuttonPub tied to Word, whose plugin handle the Hwnd property
 * keeps current.
 */
using System;
using Extensibility;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using Mirilix.Office.Library;

namespace Mirilix.BbWordPlus
{

	/// <summary>
	///   Main entry point for the Add-in
	/// </summary>
	[ProgId("BbWordPlus.Addin")]
	[Guid("EF34A109-477C-4CDB-A798-64ECB82FCE7D")]
	public class BbWordPlusAddin : Mirilix.Office.Library.AddinShared, Extensibility.IDTExtensibility2
	{
		private Application m_oWordApp = null;

        public BbWordPlusAddin()
        {
        }

		/// <summary>
		///		User has loaded the product
		/// </summary>
		public void OnConnection( object pApplication,
			Extensibility.ext_ConnectMode pConnectMode,
			object pAddInInst, ref System.Array pCustom )
		{
			// Any exception during setup is swallowed, so a failure leaves the add-in partly set
			// up without telling Word.
			try
			{
				m_oApplicationObject = pApplication;
				m_oAddInInstance = pAddInInst;
				m_oWordApp = (Application) pApplication;
				m_iHwnd = HwndHandler.GetHwndWord( m_oWordApp );

				RemoveOld();

				// When Uninstall() returns true, all Word UI is removed and no toolbar, menu or
				// PushbuttonPub is created.
				if( Uninstall() )
				{
					RemoveAll( HostAppEnum.heWord );
					return;
				}
				
				CreateToolbar();
				CreateMenu();

				// Embedded sessions stop here with the toolbar and menu but no PushbuttonPub.
				if( OLEEmbedded )
				{
					return;
				}

				m_oPushbuttonPub = new Mirilix.SDK.PushbuttonPub();
				m_oPushbuttonPub.SetNativeApp( "Word", m_oWordApp, Office.Library.AddinShared.PRODUCT_CODE );
				m_oPushbuttonPub.Plugin.Hwnd = (IntPtr) m_iHwnd;
			}
			catch( Exception )
			{
			}
		}

		protected override int Hwnd
		{
			get
			{
				// The handle is read again from Word on each access and passed to the plugin when
				// one exists.
				m_iHwnd = HwndHandler.GetHwndWord(m_oWordApp);

				if (null != m_oPushbuttonPub)
				{
					m_oPushbuttonPub.Plugin.Hwnd = (IntPtr) m_iHwnd;
				}

				return m_iHwnd;
			}
		}

		protected override string IconResource
		{
			get
			{
				return "Mirilix.BbWordPlus.Buttons";
			}
		}

		protected override string[] MainMenuBars
		{
			get
			{
				return new string[] { "Menu Bar" };
			}
		}

		/// <summary>
		///		User has unloaded or disabled the product
		/// </summary>
		public void OnDisconnection( 
			Extensibility.ext_DisconnectMode disconnectMode,
			ref System.Array custom )
		{
		}

		//---- following functions are not used
		public void OnAddInsUpdate( ref System.Array custom )
		{
		}

		public void OnStartupComplete( ref System.Array custom )
		{
		}

		public void OnBeginShutdown( ref System.Array custom )
		{
		}
	}
}
