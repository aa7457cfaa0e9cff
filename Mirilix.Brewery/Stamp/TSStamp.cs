using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// A stamp template (.brx): its size in points (72 DPI), the colour that is transparent in its images,
	/// its name and author, and its objects in drawing order. The file is XML:
	/// &lt;Stamp Name Author Width Height [TransparentColor]&gt;&lt;Object .../&gt;...&lt;/Stamp&gt;
	/// </summary>
	public class TSStamp
	{
		private static readonly NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;

		private string		m_sName;
		private string		m_sAuthor;
		private double		m_dWidth;
		private double		m_dHeight;
		private bool		m_bTransparentColorSet;
		private Color		m_oTransparentColor;
		private ArrayList	m_oObjects;

		public TSStamp(double pWidth, double pHeight, bool pTransparentColorSet, Color pTransparentColor)
		{
			m_sName = "";
			m_sAuthor = Environment.UserName;
			m_dWidth = pWidth;
			m_dHeight = pHeight;
			m_bTransparentColorSet = pTransparentColorSet;
			m_oTransparentColor = pTransparentColor;
			m_oObjects = new ArrayList();
		}

		public string Name
		{
			get { return m_sName; }
		}

		public string Author
		{
			get { return m_sAuthor; }
		}

		public double Width
		{
			get { return m_dWidth; }
			set { m_dWidth = value; }
		}

		public double Height
		{
			get { return m_dHeight; }
			set { m_dHeight = value; }
		}

		public bool TransparentColorSet
		{
			get { return m_bTransparentColorSet; }
			set { m_bTransparentColorSet = value; }
		}

		public Color TransparentColor
		{
			get { return m_oTransparentColor; }
			set { m_oTransparentColor = value; }
		}

		//***
		//*** The objects (TSObject) in drawing order
		//***
		public ArrayList Objects
		{
			get { return m_oObjects; }
		}

		//***
		//*** Adds an object on top, its Index is its place
		//***
		public void Add(TSObject pObject)
		{
			m_oObjects.Add(pObject);
			pObject.Index = m_oObjects.Count;
		}

		public void Remove(TSObject pObject)
		{
			m_oObjects.Remove(pObject);
			for (int i = 0; i < m_oObjects.Count; i++)
				((TSObject)m_oObjects[i]).Index = i + 1;
		}

		//***
		//*** Draws all objects, in points (on a 72 DPI bitmap one point is one pixel)
		//***
		public void Draw(Graphics g)
		{
			g.ScaleTransform(g.DpiX / 72F, g.DpiY / 72F);
			foreach (TSObject obj in m_oObjects)
				obj.Draw(g, m_bTransparentColorSet, m_oTransparentColor);
		}

		//***
		//*** Writes the .brx file; the stamp's name is the file name
		//***
		public void Save(string pFile)
		{
			m_sName = Path.GetFileNameWithoutExtension(pFile);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter w = XmlWriter.Create(pFile, settings))
			{
				w.WriteStartElement("Stamp");
				w.WriteAttributeString("Name", m_sName);
				w.WriteAttributeString("Author", m_sAuthor);
				w.WriteAttributeString("Width", m_dWidth.ToString(NFI));
				w.WriteAttributeString("Height", m_dHeight.ToString(NFI));
				if (m_bTransparentColorSet)
					w.WriteAttributeString("TransparentColor", ColorTranslator.ToHtml(m_oTransparentColor));
				foreach (TSObject obj in m_oObjects)
					obj.Write(w);
				w.WriteEndElement();
			}
		}

		//***
		//*** Reads a .brx file
		//***
		public static TSStamp Load(string pFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(pFile);
			XmlElement root = doc.DocumentElement;

			string color = root.GetAttribute("TransparentColor");
			TSStamp stamp = new TSStamp(Double.Parse(root.GetAttribute("Width"), NFI), Double.Parse(root.GetAttribute("Height"), NFI),
				color.Length > 0, color.Length > 0 ? ColorTranslator.FromHtml(color) : Color.FromArgb(255, 0, 255));
			stamp.m_sName = root.GetAttribute("Name");
			stamp.m_sAuthor = root.GetAttribute("Author");
			foreach (XmlElement e in root.GetElementsByTagName("Object"))
				stamp.m_oObjects.Add(TSObject.Read(e));
			return stamp;
		}
	}
}
