using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// Shows a stamp as it will be put on the page: the objects of its template (or, without one,
	/// its outline and name) at the stamp's size (points, drawn at ScaleFactor percent), at its
	/// opacity, turned by Rotation. PreviewBitmap is that picture, HotSpot its lower left corner.
	/// </summary>
	public class StampPreview : UserControl
	{
		private PubDocStamp	m_oStamp;
		private string		m_sName;
		private double		m_dWidth;
		private double		m_dHeight;
		private int			m_nOpacity = 100;
		private float		m_fRotation;
		private int			m_nScaleFactor = 100;
		private Bitmap		m_oBitmap;

		public StampPreview()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			BackColor = Color.White;
			ResetAnnotation();
		}

		public float Rotation
		{
			get { return m_fRotation; }
			set { m_fRotation = value; RefreshPreview(); }
		}

		public int ScaleFactor
		{
			get { return m_nScaleFactor; }
			set { m_nScaleFactor = value; RefreshPreview(); }
		}

		public PubDocStamp PubDocStamp
		{
			get { return m_oStamp; }
			set
			{
				m_oStamp = value;
				if (value != null)
				{
					m_sName		= value.Name;
					m_dWidth	= value.Width;
					m_dHeight	= value.Height;
					m_nOpacity	= value.Opacity;
				}
				RefreshPreview();
			}
		}

		public Bitmap PreviewBitmap
		{
			get
			{
				if (m_oBitmap == null)
					RefreshPreview();
				return m_oBitmap;
			}
		}

		public Point HotSpot
		{
			get { return new Point(0, PreviewBitmap.Height); }
		}

		public void ResetAnnotation()
		{
			m_oStamp	= null;
			m_sName		= "";
			m_dWidth	= 0;
			m_dHeight	= 0;
			m_nOpacity	= 100;
		}

		public void RefreshPreview()
		{
			double scale	= m_nScaleFactor / 100.0;
			int w			= Math.Max(1, (int)(m_dWidth * scale));
			int h			= Math.Max(1, (int)(m_dHeight * scale));

			// size of the turned box
			double rad		= m_fRotation * Math.PI / 180.0;
			double cos		= Math.Abs(Math.Cos(rad));
			double sin		= Math.Abs(Math.Sin(rad));
			int bw			= Math.Max(1, (int)Math.Ceiling(w * cos + h * sin));
			int bh			= Math.Max(1, (int)Math.Ceiling(w * sin + h * cos));

			Bitmap bmp = new Bitmap(bw, bh);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Transparent);
				if (m_dWidth > 0 && m_dHeight > 0)
				{
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.TranslateTransform(bw / 2f, bh / 2f);
					g.RotateTransform(-m_fRotation);
					int alpha = Math.Max(0, Math.Min(255, m_nOpacity * 255 / 100));
					Rectangle r = new Rectangle(-w / 2, -h / 2, w - 1, h - 1);
					if (m_oStamp != null && m_oStamp.Template != null)
					{
						// the stamp's own objects, at the opacity chosen
						using (Bitmap stamp = new Bitmap(w, h))
						using (ImageAttributes attributes = new ImageAttributes())
						{
							stamp.SetResolution(72, 72);
							using (Graphics sg = Graphics.FromImage(stamp))
							{
								sg.ScaleTransform((float)scale, (float)scale);
								m_oStamp.Template.Draw(sg);
							}
							ColorMatrix cm = new ColorMatrix();
							cm.Matrix33 = alpha / 255f;
							attributes.SetColorMatrix(cm);
							g.DrawImage(stamp, new Rectangle(-w / 2, -h / 2, w, h), 0, 0, w, h, GraphicsUnit.Pixel, attributes);
						}
					}
					else
					{
						using (Pen pen = new Pen(Color.FromArgb(alpha, Color.Red), 2))
							g.DrawRectangle(pen, r);
						using (Brush brush = new SolidBrush(Color.FromArgb(alpha, Color.Red)))
						using (StringFormat sf = new StringFormat())
						{
							sf.Alignment = StringAlignment.Center;
							sf.LineAlignment = StringAlignment.Center;
							g.DrawString(m_sName, Font, brush, r, sf);
						}
					}
				}
			}

			if (m_oBitmap != null)
				m_oBitmap.Dispose();
			m_oBitmap = bmp;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Bitmap bmp = PreviewBitmap;
			float f = Math.Min(1f, Math.Min((float)Width / bmp.Width, (float)Height / bmp.Height));
			int w = (int)(bmp.Width * f);
			int h = (int)(bmp.Height * f);
			e.Graphics.DrawImage(bmp, new Rectangle((Width - w) / 2, (Height - h) / 2, w, h));
		}
	}
}
