using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// One element of a stamp: a text or an image, placed in stamp points (72 DPI, origin top left).
	/// Index is its place in the drawing order, TSType "Text" or "Image", Description the text or the image file name.
	/// </summary>
	public class TSObject
	{
		public const string TYPE_TEXT	= "Text";
		public const string TYPE_IMAGE	= "Image";

		private static readonly NumberFormatInfo NFI = CultureInfo.InvariantCulture.NumberFormat;

		private int			m_iIndex;
		private string		m_sType;
		private string		m_sDescription;
		private RectangleF	m_rBounds;
		private Font		m_oFont;
		private Color		m_oColor;
		private byte[]		m_aImage;

		private TSObject(string pType, string pDescription, RectangleF pBounds)
		{
			m_sType = pType;
			m_sDescription = pDescription;
			m_rBounds = pBounds;
			m_oFont = new Font("Arial", 24F);
			m_oColor = Color.Red;
		}

		//***
		//*** A text object
		//***
		public static TSObject CreateText(string pText, Font pFont, Color pColor, RectangleF pBounds)
		{
			TSObject obj = new TSObject(TYPE_TEXT, pText, pBounds);
			obj.m_oFont = pFont;
			obj.m_oColor = pColor;
			return obj;
		}

		//***
		//*** An image object from an image file; its size is the image size at 72 DPI
		//***
		public static TSObject CreateImage(string pImageFile, PointF pLocation)
		{
			byte[] data = File.ReadAllBytes(pImageFile);
			TSObject obj = new TSObject(TYPE_IMAGE, Path.GetFileName(pImageFile), RectangleF.Empty);
			obj.m_aImage = data;
			using (Image image = obj.LoadImage())
				obj.m_rBounds = new RectangleF(pLocation, new SizeF(image.Width, image.Height));
			return obj;
		}

		public int Index
		{
			get { return m_iIndex; }
			set { m_iIndex = value; }
		}

		public string TSType
		{
			get { return m_sType; }
		}

		public string Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		public RectangleF Bounds
		{
			get { return m_rBounds; }
			set { m_rBounds = value; }
		}

		public Font Font
		{
			get { return m_oFont; }
			set { m_oFont = value; }
		}

		public Color Color
		{
			get { return m_oColor; }
			set { m_oColor = value; }
		}

		//***
		//*** The font sized in stamp points, which are the stamp's pixels
		//***
		public static Font PointFont(Font pFont)
		{
			return new Font(pFont.FontFamily, pFont.SizeInPoints, pFont.Style, GraphicsUnit.Pixel);
		}

		private Image LoadImage()
		{
			return Image.FromStream(new MemoryStream(m_aImage));
		}

		//***
		//*** Draws the object; pixels of the transparent colour of images are left out
		//***
		public void Draw(Graphics g, bool pTransparentColorSet, Color pTransparentColor)
		{
			if (m_sType == TYPE_TEXT)
			{
				using (Font font = PointFont(m_oFont))
				using (Brush brush = new SolidBrush(m_oColor))
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					g.DrawString(m_sDescription, font, brush, m_rBounds, format);
				}
			}
			else if (m_sType == TYPE_IMAGE)
			{
				using (Image image = LoadImage())
				using (ImageAttributes attributes = new ImageAttributes())
				{
					if (pTransparentColorSet)
						attributes.SetColorKey(pTransparentColor, pTransparentColor);
					Rectangle dest = Rectangle.Round(m_rBounds);
					g.DrawImage(image, dest, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
				}
			}
		}

		//***
		//*** .brx element: <Object Index Type Description X Y Width Height [Font Size Style Color]>[base64 image]</Object>
		//***
		public void Write(XmlWriter w)
		{
			w.WriteStartElement("Object");
			w.WriteAttributeString("Index", m_iIndex.ToString(NFI));
			w.WriteAttributeString("Type", m_sType);
			w.WriteAttributeString("Description", m_sDescription);
			w.WriteAttributeString("X", m_rBounds.X.ToString(NFI));
			w.WriteAttributeString("Y", m_rBounds.Y.ToString(NFI));
			w.WriteAttributeString("Width", m_rBounds.Width.ToString(NFI));
			w.WriteAttributeString("Height", m_rBounds.Height.ToString(NFI));
			if (m_sType == TYPE_TEXT)
			{
				w.WriteAttributeString("Font", m_oFont.Name);
				w.WriteAttributeString("Size", m_oFont.SizeInPoints.ToString(NFI));
				w.WriteAttributeString("Style", ((int)m_oFont.Style).ToString(NFI));
				w.WriteAttributeString("Color", ColorTranslator.ToHtml(m_oColor));
			}
			else
			{
				w.WriteString(Convert.ToBase64String(m_aImage));
			}
			w.WriteEndElement();
		}

		public static TSObject Read(XmlElement e)
		{
			RectangleF bounds = new RectangleF(
				Single.Parse(e.GetAttribute("X"), NFI), Single.Parse(e.GetAttribute("Y"), NFI),
				Single.Parse(e.GetAttribute("Width"), NFI), Single.Parse(e.GetAttribute("Height"), NFI));
			TSObject obj = new TSObject(e.GetAttribute("Type"), e.GetAttribute("Description"), bounds);
			obj.m_iIndex = Int32.Parse(e.GetAttribute("Index"), NFI);
			if (obj.m_sType == TYPE_TEXT)
			{
				obj.m_oFont = new Font(e.GetAttribute("Font"), Single.Parse(e.GetAttribute("Size"), NFI),
					(FontStyle)Int32.Parse(e.GetAttribute("Style"), NFI));
				obj.m_oColor = ColorTranslator.FromHtml(e.GetAttribute("Color"));
			}
			else
			{
				obj.m_aImage = Convert.FromBase64String(e.InnerText);
			}
			return obj;
		}
	}
}
