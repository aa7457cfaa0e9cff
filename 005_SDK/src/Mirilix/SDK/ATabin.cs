using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// A page of the product's settings dialog hosted for a plug-in. The host calls Init, then
	/// LoadSettings, OnOk/OnCancel, and forwards the conversion events; a tab may ask the host
	/// document for a point or rectangle (GetPoint/GetRectangle) which comes back in
	/// OnGetPoint/OnGetRectangle.
	/// </summary>
	public abstract class ATabin : UserControl
	{
		protected APlugin m_oPlugin;
		protected ResourceManager m_ResourceManager;
		protected static Units m_oUnits = new Units();

		private string m_sCaption = "";
		private int m_nHelpContextID;

		public string Caption
		{
			get { return m_sCaption; }
			set { m_sCaption = value; }
		}

		public int HelpContextID
		{
			get { return m_nHelpContextID; }
			set { m_nHelpContextID = value; }
		}

		public virtual string LayoutName
		{
			get { return null; }
		}

		public virtual Bitmap PreviewBitmap
		{
			get { return null; }
		}

		public virtual Point PreviewHotSpot
		{
			get { return Point.Empty; }
		}

		public virtual bool ScalePreviewBitmap
		{
			get { return false; }
		}

		public virtual void Init(APlugin pPlugin, ResourceManager pResourceManager)
		{
			m_oPlugin			= pPlugin;
			m_ResourceManager	= pResourceManager;
			LoadResourceStrings();
		}

		public virtual void LoadResourceStrings()
		{
		}

		public virtual void LoadSettings()
		{
		}

		/// <summary>
		/// Lets the user pick a rectangle in the active document; the result goes to OnGetRectangle.
		/// </summary>
		protected void GetRectangle()
		{
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			if (doc == null)
				return;

			double x1, y1, x2, y2;
			if (doc.GetRectangle(out x1, out y1, out x2, out y2, PreviewBitmap, PreviewHotSpot, ScalePreviewBitmap, LayoutName))
				OnGetRectangle(x1, y1, x2, y2);
		}

		/// <summary>
		/// Lets the user pick a point in the active document; the result goes to OnGetPoint.
		/// </summary>
		protected void GetPoint()
		{
			ANativeDoc doc = m_oPlugin.GetActiveDoc();
			if (doc == null)
				return;

			double x, y;
			if (doc.GetPoint(out x, out y, PreviewBitmap, PreviewHotSpot, ScalePreviewBitmap, LayoutName))
				OnGetPoint(x, y);
		}

		/// <summary>
		/// Loads a bitmap embedded in the tab's assembly; pName is the end of the resource name.
		/// </summary>
		protected Bitmap LoadBitmapFromResource(string pName)
		{
			System.Reflection.Assembly asm = GetType().Assembly;
			foreach (string res in asm.GetManifestResourceNames())
			{
				if (res == pName || res.EndsWith("." + pName))
				{
					Stream s = asm.GetManifestResourceStream(res);
					return new Bitmap(s);
				}
			}
			return null;
		}

		public virtual void OnGetRectangle(double x1, double y1, double x2, double y2)
		{
		}

		public virtual void OnGetPoint(double x, double y)
		{
		}

		public virtual void OnOk(object sender, EventArgs e)
		{
		}

		public virtual void OnCancel(object sender, EventArgs e)
		{
		}

		public virtual void OnAddPage(PubDoc pPubDoc, string pSheet, bool pSilent)
		{
		}

		public virtual void OnBatchBegin()
		{
		}

		public virtual void OnBatchEnd()
		{
		}

		public virtual void OnSaveAsBegin(string pFileName)
		{
		}

		public virtual void OnSaveAsEnd(string pFileName)
		{
		}

		public virtual void OnSaveAsNotify(PubDoc pPubDoc)
		{
		}
	}
}
