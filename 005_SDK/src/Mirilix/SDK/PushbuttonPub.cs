using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK.GUI;
using Mirilix.Stubs;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

namespace Mirilix.SDK
{
	/// <summary>
	/// The SDK facade. Static part: the services every plug-in and tab shares (log, messages, help,
	/// registration, version, the PDF printer's page size). Instance part: the binding to one native
	/// application through the plug-in registered for it.
	/// </summary>
	/// <remarks>
	/// Plug-ins are registered under HKLM\Software\Mirilix Software\Pushbutton PDF\Plugins\&lt;app name&gt;:
	/// value "Plugin" = "&lt;plug-in class&gt;, &lt;assembly name or file&gt;" (the class has a constructor taking
	/// the product code), value "Tabs" (multi-string, optional) = the settings tabs, each "&lt;class&gt;, &lt;assembly&gt;".
	/// </remarks>
	public class PushbuttonPub : MarshalByRefObject
	{
		public const string REG_KEY_PRODUCT	= "Software\\Mirilix Software\\Pushbutton PDF";
		public const string REG_KEY_PLUGINS	= REG_KEY_PRODUCT + "\\Plugins";

		public static Lager log = new Lager();

		public static string APP_NAME = "Pushbutton PDF";

		public static NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;

		private static BBMsgBox m_oMessageBox;

		private APlugin	m_oPlugin;
		private PbGUI	m_oGUI;

		public PushbuttonPub()
		{
			m_oGUI = new PbGUI(this);
		}

		public override object InitializeLifetimeService()
		{
			// handed to other processes through PushbuttonPubServer for the life of the host application
			return null;
		}

		#region Binding to the native application

		public APlugin Plugin
		{
			get { return m_oPlugin; }
		}

		public PbGUI GUI
		{
			get { return m_oGUI; }
		}

		/// <summary>
		/// Binds to a running native application (an add-in hands over its application object).
		/// </summary>
		public pbResult SetNativeApp(string pAppName, object pNativeApp, int pProductCode)
		{
			try
			{
				log.Begin("PushbuttonPub.SetNativeApp()");
				log.Log(null, "App = " + pAppName);

				pbResult result = CreatePlugin(pAppName, pProductCode);
				if (result != pbResult.pbSuccess)
				{
					return result;
				}
				if (!m_oPlugin.Initialize(pNativeApp))
				{
					m_oPlugin = null;
					return pbResult.pbCreateNativeAppFailed;
				}
				PushbuttonPubServer.BroadcastPub(this);
				return pbResult.pbSuccess;
			}
			finally
			{
				log.End();
			}
		}

		/// <summary>
		/// Starts the native application through the plug-in registered for it.
		/// </summary>
		public pbResult CreateNativeApp(string pAppName, int pProductCode)
		{
			try
			{
				log.Begin("PushbuttonPub.CreateNativeApp()");
				log.Log(null, "App = " + pAppName);

				pbResult result = CreatePlugin(pAppName, pProductCode);
				if (result != pbResult.pbSuccess)
				{
					return result;
				}
				if (!m_oPlugin.Initialize(null))
				{
					return pbResult.pbCreateNativeAppFailed;
				}
				return pbResult.pbSuccess;
			}
			finally
			{
				log.End();
			}
		}

		/// <summary>
		/// Lets go of the native application and its plug-in.
		/// </summary>
		public void ReleaseNativeApp()
		{
			if (m_oPlugin != null)
			{
				try
				{
					m_oPlugin.ReleaseApp();
				}
				catch (Exception ex)
				{
					log.Err("PushbuttonPub.ReleaseNativeApp", null, ex);
				}
				m_oPlugin = null;
			}
		}

		private pbResult CreatePlugin(string pAppName, int pProductCode)
		{
			m_oPlugin = null;
			string sPlugin = GetRegisteredValue(pAppName, "Plugin") as string;
			if (sPlugin == null || sPlugin.Length == 0)
			{
				log.Err(null, "No plug-in is registered for " + pAppName);
				return pbResult.pbNativeAppTypeUnknown;
			}
			try
			{
				Type pluginType = LoadRegisteredType(sPlugin);
				m_oPlugin = (APlugin)Activator.CreateInstance(pluginType, new object[] { pProductCode });
				m_oPlugin.Bind(this, pAppName);
				return pbResult.pbSuccess;
			}
			catch (Exception ex)
			{
				log.Err(null, "Could not create the plug-in " + sPlugin, ex);
				return pbResult.pbCreateNativeAppPluginFailed;
			}
		}

		/// <summary>
		/// Whether a plug-in is registered for that application name.
		/// </summary>
		public bool IsPluginInstalled(string pAppName)
		{
			string sPlugin = GetRegisteredValue(pAppName, "Plugin") as string;
			return sPlugin != null && sPlugin.Length > 0;
		}

		#endregion

		#region Plug-in registration

		// A value of the registration of an application (key names compared without case, as on Windows)
		private static object GetRegisteredValue(string pAppName, string pValueName)
		{
			if (pAppName == null)
			{
				return null;
			}
			RegistryKey plugins = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);
			if (plugins == null)
			{
				return null;
			}
			try
			{
				foreach (string sName in plugins.GetSubKeyNames())
				{
					if (string.Compare(sName, pAppName, true) == 0)
					{
						RegistryKey app = plugins.OpenSubKey(sName);
						try
						{
							return app.GetValue(pValueName);
						}
						finally
						{
							app.Close();
						}
					}
				}
				return null;
			}
			finally
			{
				plugins.Close();
			}
		}

		internal static string[] GetRegisteredTabs(string pAppName)
		{
			string[] tabs = GetRegisteredValue(pAppName, "Tabs") as string[];
			return tabs == null ? new string[0] : tabs;
		}

		// "<class>, <assembly>": the assembly by name, or from its file if a file is named
		internal static Type LoadRegisteredType(string pTypeName)
		{
			int comma = pTypeName.IndexOf(',');
			if (comma < 0)
			{
				return Type.GetType(pTypeName, true);
			}
			string sClass = pTypeName.Substring(0, comma).Trim();
			string sAssembly = pTypeName.Substring(comma + 1).Trim();
			Assembly asm = File.Exists(sAssembly) ? Assembly.LoadFrom(sAssembly) : Assembly.Load(sAssembly);
			return asm.GetType(sClass, true);
		}

		#endregion

		#region Messages, help, about, registration

		private static BBMsgBox MessageBoxes
		{
			get
			{
				if (m_oMessageBox == null)
				{
					m_oMessageBox = new BBMsgBox("Mirilix.SDK.PushbuttonPub", typeof(PushbuttonPub).Assembly, HelpFile, APP_NAME, log);
				}
				return m_oMessageBox;
			}
		}

		/// <summary>
		/// The product's help file (HKLM\Software\Mirilix Software\Pushbutton PDF, value HelpFile).
		/// </summary>
		internal static string HelpFile
		{
			get
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_KEY_PRODUCT);
				if (key == null)
				{
					return "";
				}
				string sFile = key.GetValue("HelpFile", "") as string;
				key.Close();
				return sFile;
			}
		}

		internal static IWin32Window Owner(IntPtr pHwnd)
		{
			return pHwnd == IntPtr.Zero ? null : new WinWrapper(pHwnd);
		}

		public static DialogResult MsgBox(IntPtr pOwner, string pMessageId)
		{
			return MessageBoxes.MsgBox(Owner(pOwner), pMessageId, null);
		}

		public static DialogResult MsgBox(IntPtr pOwner, string pMessageId, string pToken)
		{
			return MessageBoxes.MsgBox(Owner(pOwner), pMessageId, new string[] { pToken });
		}

		public static void ShowHelp(IWin32Window pOwner, int pHelpId)
		{
			MessageBoxes.ShowHelp(pOwner == null ? null : Control.FromHandle(pOwner.Handle), pHelpId);
		}

		public static void ShowAbout(int pHwnd, int pProductCode)
		{
			MessageBoxes.MsgBox(Owner(new IntPtr(pHwnd)), "ABOUT", new string[] { APP_NAME, GetVersionNumber(pProductCode), GetSerialNumber(pProductCode) });
		}

		/// <summary>
		/// The licence check: whether this copy is registered for the product code. The product's
		/// registration scheme is not part of this source, so no registration can be validated: the
		/// user is told the product is not registered, and the check refuses.
		/// </summary>
		public static bool ShowRegister(int pHwnd, int pProductCode)
		{
			log.Log("PushbuttonPub.ShowRegister", "Product code " + pProductCode + " is not registered");
			MessageBoxes.MsgBox(Owner(new IntPtr(pHwnd)), "MSG_ERR_NOT_REGISTERED", new string[] { pProductCode.ToString() });
			return false;
		}

		/// <summary>
		/// The serial number registered for the product code: none (see ShowRegister).
		/// </summary>
		public static string GetSerialNumber(int pProductCode)
		{
			return "";
		}

		public static string GetVersion()
		{
			return typeof(PushbuttonPub).Assembly.GetName().Version.ToString();
		}

		public static string GetVersionNumber(int pProductCode)
		{
			return GetVersion();
		}

		#endregion

		#region The PDF printer

		/// <summary>
		/// The paper forms of the PDF printer (Media, sizes in inches).
		/// </summary>
		public static ArrayList GetPrinterForms()
		{
			// a form's ID is its Windows paper code (DMPAPER_*), DMPAPER_USER for forms the driver does not know
			string[] known = { "Letter", "1", "Legal", "5", "Tabloid", "3", "A4", "9", "A3", "8", "A5", "11" };
			ArrayList forms = new ArrayList();
			foreach (string[] form in PdfPrinter.GetForms())
			{
				int id = Array.IndexOf(known, form[0]);
				forms.Add(new Media(id >= 0 && id % 2 == 0 ? int.Parse(known[id + 1]) : 256, form[0], double.Parse(form[1], NFI) / 72d, double.Parse(form[2], NFI) / 72d, true));
			}
			return forms;
		}

		public static string GetPrinterName()
		{
			return PdfPrinter.Name;
		}

		/// <summary>
		/// Sets the size (points) and orientation the next page printed to the PDF printer gets.
		/// </summary>
		public static void SetPrinterPageSize(double pWidth, double pHeight, int pOrientation, int pDpi)
		{
			PdfPrinter.SetPageSize(pWidth, pHeight, pOrientation, pDpi, PdfPrinter.GetColor());
		}

		public static void SetPrinterPageSizeEx(double pWidth, double pHeight, int pOrientation, int pDpi, int pColor)
		{
			PdfPrinter.SetPageSize(pWidth, pHeight, pOrientation, pDpi, pColor);
		}

		public static void SetDrawingColor(int pColor)
		{
			double width, height;
			PdfPrinter.GetPageSize(out width, out height);
			PdfPrinter.SetPageSize(width, height, 0, 1200, pColor);
		}

		public static void ResetPrinterPageSize()
		{
			PdfPrinter.ResetPageSize();
		}

		#endregion
	}

	/// <summary>
	/// The product's settings dialog for the plug-in bound to a PushbuttonPub.
	/// </summary>
	public class PbGUI : MarshalByRefObject
	{
		private PushbuttonPub m_oPub;

		internal PbGUI(PushbuttonPub pPub)
		{
			m_oPub = pPub;
		}

		/// <summary>
		/// Shows the settings dialog with the installed tab of that caption alone.
		/// </summary>
		public void ShowSingleTab(int pHwnd, string pTabName)
		{
			if (m_oPub.Plugin != null)
			{
				SettingsDialog.ShowSettings(m_oPub.Plugin, pHwnd, pTabName);
			}
		}

		/// <summary>
		/// Shows the settings dialog with all tabs installed for the plug-in's application.
		/// </summary>
		public void ShowSettings(int pHwnd)
		{
			if (m_oPub.Plugin != null)
			{
				SettingsDialog.ShowSettings(m_oPub.Plugin, pHwnd, null);
			}
		}
	}
}
