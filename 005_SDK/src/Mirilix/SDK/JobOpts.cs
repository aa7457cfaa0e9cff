using System;
using System.Globalization;
using System.Xml;
using Microsoft.Win32;

namespace Mirilix.SDK
{
	/// <summary>
	/// Job options handed to the converter with every page: image compression, resolution and
	/// anti-aliasing, line merge, and the page size/orientation. Stored in the registry key
	/// they were loaded from (Save) and in batch files (WriteToXml/ReadFromXml).
	/// </summary>
	public class JobOpts
	{
		private string m_sRegPath;

		private int m_nImageCompression		= 0;
		private int m_nJpegQuality			= 75;
		private int m_nImageResolution		= 300;
		private int m_nImageAliasingText	= 0;
		private int m_nImageAliasingGraphics = 0;
		private bool m_bLineMergeOn			= false;
		private int m_nBlendMode			= 0;
		private double m_dBlendAlpha		= 1.0;
		private int m_nOrient				= 0;
		private double m_dWidth				= 8.5;
		private double m_dHeight			= 11.0;

		public JobOpts()
		{
		}

		/// <summary>
		/// Job options kept under HKCU\pRegPath.
		/// </summary>
		public JobOpts(string pRegPath)
		{
			m_sRegPath = pRegPath;
			RegistryKey key = Registry.CurrentUser.OpenSubKey(pRegPath);
			if (key != null)
			{
				foreach (string name in key.GetValueNames())
				{
					SetValue(name, Convert.ToString(key.GetValue(name), CultureInfo.InvariantCulture));
				}
				key.Close();
			}
		}

		public int ImageCompression { get { return m_nImageCompression; } set { m_nImageCompression = value; } }
		public int JpegQuality { get { return m_nJpegQuality; } set { m_nJpegQuality = value; } }
		public int ImageResolution { get { return m_nImageResolution; } set { m_nImageResolution = value; } }
		public int ImageAliasingText { get { return m_nImageAliasingText; } set { m_nImageAliasingText = value; } }
		public int ImageAliasingGraphics { get { return m_nImageAliasingGraphics; } set { m_nImageAliasingGraphics = value; } }
		public bool LineMergeOn { get { return m_bLineMergeOn; } set { m_bLineMergeOn = value; } }
		public int BlendMode { get { return m_nBlendMode; } set { m_nBlendMode = value; } }
		public double BlendAlpha { get { return m_dBlendAlpha; } set { m_dBlendAlpha = value; } }
		public int Orient { get { return m_nOrient; } set { m_nOrient = value; } }
		public double Width { get { return m_dWidth; } set { m_dWidth = value; } }
		public double Height { get { return m_dHeight; } set { m_dHeight = value; } }

		public JobOpts Copy()
		{
			return (JobOpts)MemberwiseClone();
		}

		/// <summary>
		/// Writes the options back to the registry key they were loaded from.
		/// </summary>
		public void Save()
		{
			if (m_sRegPath == null)
				return;

			RegistryKey key = Registry.CurrentUser.CreateSubKey(m_sRegPath);
			if (key != null)
			{
				foreach (string name in Names)
				{
					key.SetValue(name, GetValue(name));
				}
				key.Close();
			}
		}

		public void ReadFromXml(XmlNode pNode)
		{
			foreach (XmlNode n in pNode.ChildNodes)
			{
				if (n.NodeType == XmlNodeType.Element)
					SetValue(n.Name, n.InnerText);
			}
		}

		public void WriteToXml(XmlTextWriter pWriter)
		{
			pWriter.WriteStartElement("JobOptions");
			foreach (string name in Names)
			{
				pWriter.WriteElementString(name, GetValue(name));
			}
			pWriter.WriteEndElement();
		}

		private static readonly string[] Names = new string[] {
			"ImageCompression", "JpegQuality", "ImageResolution", "ImageAliasingText", "ImageAliasingGraphics",
			"LineMergeOn", "BlendMode", "BlendAlpha", "Orient", "Width", "Height" };

		private string GetValue(string pName)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			switch (pName)
			{
				case "ImageCompression":		return m_nImageCompression.ToString(ci);
				case "JpegQuality":				return m_nJpegQuality.ToString(ci);
				case "ImageResolution":			return m_nImageResolution.ToString(ci);
				case "ImageAliasingText":		return m_nImageAliasingText.ToString(ci);
				case "ImageAliasingGraphics":	return m_nImageAliasingGraphics.ToString(ci);
				case "LineMergeOn":				return m_bLineMergeOn ? "1" : "0";
				case "BlendMode":				return m_nBlendMode.ToString(ci);
				case "BlendAlpha":				return m_dBlendAlpha.ToString(ci);
				case "Orient":					return m_nOrient.ToString(ci);
				case "Width":					return m_dWidth.ToString(ci);
				case "Height":					return m_dHeight.ToString(ci);
			}
			return null;
		}

		private void SetValue(string pName, string pValue)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			switch (pName)
			{
				case "ImageCompression":		m_nImageCompression = int.Parse(pValue, ci); break;
				case "JpegQuality":				m_nJpegQuality = int.Parse(pValue, ci); break;
				case "ImageResolution":			m_nImageResolution = int.Parse(pValue, ci); break;
				case "ImageAliasingText":		m_nImageAliasingText = int.Parse(pValue, ci); break;
				case "ImageAliasingGraphics":	m_nImageAliasingGraphics = int.Parse(pValue, ci); break;
				case "LineMergeOn":				m_bLineMergeOn = pValue == "1"; break;
				case "BlendMode":				m_nBlendMode = int.Parse(pValue, ci); break;
				case "BlendAlpha":				m_dBlendAlpha = double.Parse(pValue, ci); break;
				case "Orient":					m_nOrient = int.Parse(pValue, ci); break;
				case "Width":					m_dWidth = double.Parse(pValue, ci); break;
				case "Height":					m_dHeight = double.Parse(pValue, ci); break;
			}
		}

		/// <summary>
		/// The job options Ghostscript (pdfwrite) has switches for: images downsampled to ImageResolution (> 0).
		/// </summary>
		public void AddConverterSwitches(System.Collections.IList pArgs)
		{
			if (m_nImageResolution <= 0)
				return;
			string dpi = m_nImageResolution.ToString(CultureInfo.InvariantCulture);
			foreach (string kind in new string[] { "Color", "Gray", "Mono" })
			{
				pArgs.Add("-dDownsample" + kind + "Images=true");
				pArgs.Add("-d" + kind + "ImageResolution=" + dpi);
			}
		}
	}
}
