using System;

using Mirilix.Interop.sldworks;

namespace Mirilix.DorvoMex
{
	/// <summary>
	/// SwPlugin: the settings, and the SolidWorks application events heard while the plug-in holds SolidWorks.
	/// </summary>
	public partial class SwPlugin
	{
		// The plug-in's global conversion settings: read again / written back
		private void LoadSettings()
		{
			m_oGlobalConversionSettings.Reload();
		}

		private void SaveSettings()
		{
			m_oGlobalConversionSettings.Update();
		}

		private void AttachEventHandlers()
		{
			if (m_oSwApp != null)
			{
				m_oSwApp.ActiveDocChangeNotify		+= new DSldWorksEvents_ActiveDocChangeNotifyEventHandler(this.OnDocChange);
				m_oSwApp.DocumentLoadNotify2		+= new DSldWorksEvents_DocumentLoadNotify2EventHandler(this.OnDocLoad);
				m_oSwApp.FileNewNotify2				+= new DSldWorksEvents_FileNewNotify2EventHandler(this.OnFileNew);
				m_oSwApp.ActiveModelDocChangeNotify	+= new DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler(this.OnModelChange);
			}
		}

		private void DetachEventHandlers()
		{
			if (m_oSwApp != null)
			{
				m_oSwApp.ActiveDocChangeNotify		-= new DSldWorksEvents_ActiveDocChangeNotifyEventHandler(this.OnDocChange);
				m_oSwApp.DocumentLoadNotify2		-= new DSldWorksEvents_DocumentLoadNotify2EventHandler(this.OnDocLoad);
				m_oSwApp.FileNewNotify2				-= new DSldWorksEvents_FileNewNotify2EventHandler(this.OnFileNew);
				m_oSwApp.ActiveModelDocChangeNotify	-= new DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler(this.OnModelChange);
			}
		}
	}
}
