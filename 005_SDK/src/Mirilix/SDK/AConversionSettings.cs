using System;

namespace Mirilix.SDK
{
	/// <summary>
	/// Global conversion settings of one plug-in. The plug-in's subclass reads and writes its
	/// registry values in Reload/Update; Initialize names the plug-in, its converter registry
	/// path ("BrewRegPath") and loads the job options stored there.
	/// </summary>
	public abstract class AConversionSettings : DataHash
	{
		public const string BREW_REG_ROOT = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\";

		protected JobOpts m_oJobOpts;
		private string m_sAppName;

		public string AppName
		{
			get { return m_sAppName; }
		}

		public void Initialize(string pAppName)
		{
			m_sAppName	= pAppName;
			string path	= BREW_REG_ROOT + pAppName;
			Set("BrewRegPath", path);
			// the image resolutions the conversion tabs offer; "[Default]" is stored as "-1"
			Set("ImageResolutionList", new System.Collections.ArrayList(new string[] { "72", "100", "150", "300", "450", "600", "750", "[Default]" }));
			m_oJobOpts	= new JobOpts(path + "\\JobOptions");
		}

		public JobOpts GetJobOptsCopy()
		{
			return m_oJobOpts.Copy();
		}

		public JobOpts JobOptsObj
		{
			get { return m_oJobOpts; }
			set { m_oJobOpts = value; }
		}

		/// <summary>
		/// Persists the settings; 0 = ok, -1 = error.
		/// </summary>
		public virtual int Update()
		{
			UpdateSettings();
			return 0;
		}

		public virtual void Restore()
		{
			RestoreSettings();
		}

		public virtual void Reload()
		{
		}
	}
}
