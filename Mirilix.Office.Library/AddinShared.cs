using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Mirilix.SDK;

namespace Mirilix.Office.Library
{
	/// <summary>
	/// Base of the Office add-ins (Excel, PowerPoint, Word): the "Mirilix" toolbar and the "Mirilix Menu&lt;i&gt;" menu on
	/// each of the host's main menu bars, with the product's command (convert the active document to PDF through the
	/// plug-in the add-in bound with PushbuttonPub.SetNativeApp; the plug-in's settings dialog and its page setup tab), and their removal.
	/// </summary>
	public abstract class AddinShared
	{
		public const int PRODUCT_CODE = 204;

		// the tags the uninstall add-in (009 UninstallClass) looks for
		protected const string MENU_TAG = "Mirilix Menu";
		protected const string TOOLBAR_TAG = "Mirilix";

		private const string OFFICE_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\Office";
		private const string HOST_ADDINS_KEY = "SOFTWARE\\Microsoft\\Office\\{0}\\Addins\\{1}";

		protected object m_oApplicationObject;
		protected object m_oAddInInstance;
		protected int m_iHwnd;
		protected PushbuttonPub m_oPushbuttonPub;

		// the buttons are kept so that their Click handlers stay connected
		private ArrayList m_oButtons = new ArrayList();

		/// <summary>Base name of the add-in's button images: "&lt;IconResource&gt;.&lt;command&gt;.png" in its assembly.</summary>
		protected abstract string IconResource { get; }

		/// <summary>The host's menu bars that get the Mirilix menu.</summary>
		protected abstract string[] MainMenuBars { get; }

		protected virtual int Hwnd
		{
			get { return m_iHwnd; }
		}

		/// <summary>Whether the host is Office 2000 (version 9.0).</summary>
		public bool Is2k()
		{
			try
			{
				string version = (string)m_oApplicationObject.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oApplicationObject, null);
				return version == "9.0";
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>Whether the host was started to serve an embedded (OLE) object: it then has no user interface of its own.</summary>
		public bool OLEEmbedded
		{
			get
			{
				foreach (string arg in Environment.GetCommandLineArgs())
				{
					if (string.Compare(arg, "/Embedding", true) == 0 || string.Compare(arg, "-Embedding", true) == 0)
						return true;
				}
				return false;
			}
		}

		/// <summary>Whether the product asks its add-ins to take themselves out (HKLM\Software\Mirilix Software\Pushbutton PDF\Office, Uninstall = "1").</summary>
		public bool Uninstall()
		{
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(OFFICE_KEY);
				if (key != null)
				{
					string value = Convert.ToString(key.GetValue("Uninstall", "0"));
					key.Close();
					return value == "1";
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AddinShared.Uninstall", null, ex);
			}
			return false;
		}

		/// <summary>Removes the menus and toolbar a former session of the add-in left in the host.</summary>
		public void RemoveOld()
		{
			CommandBars bars = GetCommandBars();
			if (bars == null)
				return;

			for (int i = 0; i < MainMenuBars.Length; i++)
			{
				try
				{
					CommandBarControl menu = bars[MainMenuBars[i]].FindControl(MsoControlType.msoControlPopup, Type.Missing, MENU_TAG + i, Type.Missing, Type.Missing);
					if (menu != null)
						menu.Delete(false);
				}
				catch (Exception)
				{
				}
			}

			foreach (CommandBar bar in bars)
			{
				if (bar.Name == TOOLBAR_TAG)
					bar.Delete();
			}
		}

		/// <summary>Removes the add-in's menus and toolbar, and its registration with the host so it is not loaded again.</summary>
		public void RemoveAll(HostAppEnum pHost)
		{
			RemoveOld();
			try
			{
				string host = pHost == HostAppEnum.heExcel ? "Excel" : pHost == HostAppEnum.hePowerPoint ? "PowerPoint" : "Word";
				object[] progId = GetType().GetCustomAttributes(typeof(ProgIdAttribute), false);
				if (progId.Length > 0)
					Registry.LocalMachine.DeleteSubKeyTree(string.Format(HOST_ADDINS_KEY, host, ((ProgIdAttribute)progId[0]).Value), false);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AddinShared.RemoveAll", null, ex);
			}
		}

		/// <summary>The "Mirilix" toolbar.</summary>
		public void CreateToolbar()
		{
			CommandBars bars = GetCommandBars();
			if (bars == null)
				return;

			CommandBar toolbar = bars.Add(TOOLBAR_TAG, MsoBarPosition.msoBarTop, false, true);
			AddButton(toolbar.Controls, "Convert to PDF", "PDF", MsoButtonStyle.msoButtonIcon);
			AddButton(toolbar.Controls, "Settings", "Settings", MsoButtonStyle.msoButtonIcon);
			toolbar.Visible = true;
		}

		/// <summary>The "Mirilix" menu, tagged "Mirilix Menu&lt;i&gt;", on each main menu bar.</summary>
		public void CreateMenu()
		{
			CommandBars bars = GetCommandBars();
			if (bars == null)
				return;

			for (int i = 0; i < MainMenuBars.Length; i++)
			{
				try
				{
					CommandBar menuBar = bars[MainMenuBars[i]];
					CommandBarPopup menu = (CommandBarPopup)menuBar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, menuBar.Controls.Count, true);
					menu.Caption = "&Mirilix";
					menu.Tag = MENU_TAG + i;
					AddButton(menu.Controls, "&Convert to PDF", "PDF", MsoButtonStyle.msoButtonIconAndCaption);
					AddButton(menu.Controls, "&Settings...", "Settings", MsoButtonStyle.msoButtonIconAndCaption);
					AddButton(menu.Controls, "Page Set&up...", "PageSetup", MsoButtonStyle.msoButtonIconAndCaption);
				}
				catch (Exception ex)
				{
					PushbuttonPub.log.Err("AddinShared.CreateMenu", MainMenuBars[i], ex);
				}
			}
		}

		private CommandBars GetCommandBars()
		{
			try
			{
				return (CommandBars)m_oApplicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, m_oApplicationObject, null);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AddinShared.GetCommandBars", null, ex);
				return null;
			}
		}

		private void AddButton(CommandBarControls pControls, string pCaption, string pCommand, MsoButtonStyle pStyle)
		{
			CommandBarButton button = (CommandBarButton)pControls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
			button.Caption = pCaption;
			button.TooltipText = pCaption.Replace("&", "");
			button.Tag = TOOLBAR_TAG + " " + pCommand;
			button.Style = pStyle;
			try
			{
				Stream image = GetType().Assembly.GetManifestResourceStream(IconResource + "." + pCommand + ".png");
				if (image != null)
					button.Picture = PictureConverter.ToPicture(Image.FromStream(image));
			}
			catch (Exception ex)
			{
				// the host shows the caption only
				PushbuttonPub.log.Debug("AddinShared.AddButton", pCommand + " image: " + ex.Message);
			}
			if (pCommand == "PDF")
				button.Click += new _CommandBarButtonEvents_ClickEventHandler(OnConvertToPDF);
			else if (pCommand == "Settings")
				button.Click += new _CommandBarButtonEvents_ClickEventHandler(OnSettings);
			else
				button.Click += new _CommandBarButtonEvents_ClickEventHandler(OnPageSetup);
			m_oButtons.Add(button);
		}

		private void OnConvertToPDF(CommandBarButton pCtrl, ref bool pCancelDefault)
		{
			try
			{
				if (m_oPushbuttonPub != null && m_oPushbuttonPub.Plugin != null)
					m_oPushbuttonPub.Plugin.ConvertToPDF(Hwnd);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AddinShared.OnConvertToPDF", null, ex);
			}
		}

		private void OnSettings(CommandBarButton pCtrl, ref bool pCancelDefault)
		{
			if (m_oPushbuttonPub != null && m_oPushbuttonPub.Plugin != null)
				m_oPushbuttonPub.GUI.ShowSettings(Hwnd);
		}

		private void OnPageSetup(CommandBarButton pCtrl, ref bool pCancelDefault)
		{
			if (m_oPushbuttonPub != null && m_oPushbuttonPub.Plugin != null)
				m_oPushbuttonPub.GUI.ShowSingleTab(Hwnd, "Page Setup");
		}

		// an image as the OLE picture a command bar button shows
		private class PictureConverter : AxHost
		{
			private PictureConverter()
				: base(string.Empty)
			{
			}

			public static stdole.IPictureDisp ToPicture(Image pImage)
			{
				return (stdole.IPictureDisp)GetIPictureDispFromPicture(pImage);
			}
		}
	}
}
