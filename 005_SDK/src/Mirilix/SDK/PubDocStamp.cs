using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using Mirilix.Brewery.Stamp;

namespace Mirilix.SDK
{
	/// <summary>
	/// A stamp read from a stamp template (.brx, written by the Stamp Editor: Mirilix.Brewery.Stamp.TSStamp),
	/// shown in the stamp preview or placed on a page of a PubDoc (PubDoc.AddStamp, then
	/// X/Y/Opacity/BlendMode/Rotation and Write).
	/// </summary>
	/// <remarks>
	/// BlendMode is the index into Normal, Multiply, Screen, Overlay, Darken, Lighten, ColorDodge,
	/// ColorBurn, HardLight, SoftLight, Difference, Exclusion; Opacity is 1..100.
	/// </remarks>
	public class PubDocStamp
	{
		internal static readonly string[] BLEND_MODES = { "Normal", "Multiply", "Screen", "Overlay", "Darken", "Lighten",
			"ColorDodge", "ColorBurn", "HardLight", "SoftLight", "Difference", "Exclusion" };

		/// <summary>Image pixels per stamp point in the PDF.</summary>
		private const int IMAGE_SCALE = 2;

		private PubDoc m_oDoc;
		private int m_nPage;

		private TSStamp m_oStamp;
		private int m_nBlendMode;
		private int m_nOpacity = 100;
		private double m_dRotation;
		private double m_dX;
		private double m_dY;

		public PubDocStamp(string pStampFile)
		{
			LoadStamp(pStampFile);
		}

		internal PubDocStamp(PubDoc pDoc, int pPage, double pRotation)
		{
			m_oDoc = pDoc;
			m_nPage = pPage;
			m_dRotation = pRotation;
		}

		public bool Loaded
		{
			get { return m_oStamp != null; }
		}

		public string Name
		{
			get { return m_oStamp != null ? m_oStamp.Name : ""; }
		}

		public string Author
		{
			get { return m_oStamp != null ? m_oStamp.Author : ""; }
		}

		/// <summary>Width in points.</summary>
		public double Width
		{
			get { return m_oStamp != null ? m_oStamp.Width : 0; }
		}

		/// <summary>Height in points.</summary>
		public double Height
		{
			get { return m_oStamp != null ? m_oStamp.Height : 0; }
		}

		public int BlendMode
		{
			get { return m_nBlendMode; }
			set { m_nBlendMode = value; }
		}

		public int Opacity
		{
			get { return m_nOpacity; }
			set { m_nOpacity = value; }
		}

		/// <summary>Degrees, counter-clockwise about the lower left corner.</summary>
		public double Rotation
		{
			get { return m_dRotation; }
			set { m_dRotation = value; }
		}

		/// <summary>Page position (points) of the stamp's lower left corner.</summary>
		public double X
		{
			get { return m_dX; }
			set { m_dX = value; }
		}

		public double Y
		{
			get { return m_dY; }
			set { m_dY = value; }
		}

		internal int Page
		{
			get { return m_nPage; }
		}

		/// <summary>The template (TSStamp.Draw paints it, e.g. for the preview).</summary>
		internal TSStamp Template
		{
			get { return m_oStamp; }
		}

		/// <summary>
		/// Reads a stamp template; false if it is missing or not a stamp.
		/// </summary>
		public bool LoadStamp(string pPath)
		{
			try
			{
				m_oStamp = TSStamp.Load(pPath);
			}
			catch (Exception)
			{
				m_oStamp = null;
			}
			return Loaded;
		}

		/// <summary>
		/// Places the stamp on its page of the PubDoc it came from.
		/// </summary>
		public void Write()
		{
			if (m_oDoc != null && Loaded)
				m_oDoc.WriteStamp(this);
		}

		public void Close()
		{
			m_oDoc = null;
		}

		/// <summary>
		/// PostScript drawing the stamp in default page space: texts as text, images as images.
		/// </summary>
		internal string ToPostScript()
		{
			StringBuilder sb = new StringBuilder("gsave\n");
			int mode = m_nBlendMode >= 0 && m_nBlendMode < BLEND_MODES.Length ? m_nBlendMode : 0;
			string alpha = PubDoc.Num(Math.Max(0, Math.Min(100, m_nOpacity)) / 100.0);
			sb.Append(alpha).Append(" .setfillconstantalpha ").Append(alpha).Append(" .setstrokeconstantalpha /")
				.Append(BLEND_MODES[mode]).Append(" .setblendmode\n");
			sb.Append(PubDoc.Num(m_dX)).Append(' ').Append(PubDoc.Num(m_dY)).Append(" translate ")
				.Append(PubDoc.Num(m_dRotation)).Append(" rotate\n");

			// template space: points from the top left corner, y down
			foreach (TSObject obj in m_oStamp.Objects)
			{
				RectangleF b = obj.Bounds;
				if (obj.TSType == TSObject.TYPE_TEXT)
				{
					double size = obj.Font.SizeInPoints;
					sb.Append(PubDoc.Color(obj.Color.ToArgb())).Append(" setrgbcolor\n");
					sb.Append('/').Append(FontName(obj.Font)).Append(" findfont ").Append(PubDoc.Num(size)).Append(" scalefont setfont ");
					sb.Append(PubDoc.Num(b.X + b.Width / 2.0)).Append(' ').Append(PubDoc.Num(Height - b.Y - b.Height / 2.0 - size * 0.35))
						.Append(" moveto ").Append(PubDoc.PdfString(obj.Description)).Append(" dup stringwidth pop 2 div neg 0 rmoveto show\n");
				}
				else if (obj.TSType == TSObject.TYPE_IMAGE)
				{
					AppendImage(sb, obj);
				}
			}
			return sb.Append("grestore\n").ToString();
		}

		/// <summary>
		/// The image object as drawn by TSObject.Draw, the stamp's transparent colour masked out.
		/// </summary>
		private void AppendImage(StringBuilder pSb, TSObject pObject)
		{
			RectangleF b = pObject.Bounds;
			int w = Math.Max(1, (int)Math.Ceiling(b.Width * IMAGE_SCALE));
			int h = Math.Max(1, (int)Math.Ceiling(b.Height * IMAGE_SCALE));
			Color key = Color.FromArgb(1, 2, 3);

			pSb.Append("gsave ").Append(PubDoc.Num(b.X)).Append(' ').Append(PubDoc.Num(Height - b.Y - b.Height)).Append(" translate ")
				.Append(PubDoc.Num(b.Width)).Append(' ').Append(PubDoc.Num(b.Height)).Append(" scale /DeviceRGB setcolorspace\n/MxRows [\n");
			using (Bitmap bmp = new Bitmap(w, h))
			{
				bmp.SetResolution(72 * IMAGE_SCALE, 72 * IMAGE_SCALE);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(key);
					g.PageUnit = GraphicsUnit.Point;
					g.TranslateTransform(-b.X, -b.Y);
					pObject.Draw(g, m_oStamp.TransparentColorSet, m_oStamp.TransparentColor);
				}
				for (int y = 0; y < h; y++)
				{
					pSb.Append('<');
					for (int x = 0; x < w; x++)
					{
						Color c = bmp.GetPixel(x, y);
						pSb.Append(c.R.ToString("X2")).Append(c.G.ToString("X2")).Append(c.B.ToString("X2"));
					}
					pSb.Append(">\n");
				}
			}
			pSb.Append("] def /MxRow 0 def\n");
			pSb.Append("<< /ImageType 4 /Width ").Append(w).Append(" /Height ").Append(h)
				.Append(" /BitsPerComponent 8 /Decode [0 1 0 1 0 1] /ImageMatrix [").Append(w).Append(" 0 0 -").Append(h).Append(" 0 ").Append(h)
				.Append("] /MaskColor [1 2 3] /DataSource { MxRows MxRow get /MxRow MxRow 1 add def } >> image grestore\n");
		}

		/// <summary>
		/// The standard PostScript font nearest to a Windows font.
		/// </summary>
		private static string FontName(Font pFont)
		{
			bool bold = pFont.Bold;
			bool italic = pFont.Italic;
			if (pFont.Name.IndexOf("Times", StringComparison.OrdinalIgnoreCase) >= 0)
				return bold ? (italic ? "Times-BoldItalic" : "Times-Bold") : (italic ? "Times-Italic" : "Times-Roman");
			string family = pFont.Name.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) >= 0 ? "Courier" : "Helvetica";
			return family + (bold ? (italic ? "-BoldOblique" : "-Bold") : (italic ? "-Oblique" : ""));
		}
	}
}
