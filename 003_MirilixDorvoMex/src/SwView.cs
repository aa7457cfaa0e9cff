using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Mirilix.Interop.sldworks;
using Mirilix.SDK;

namespace Mirilix.DorvoMex
{
	/// <summary>
	/// A SolidWorks model view of a document: lets the user pick points on the sheet with the mouse.
	/// </summary>
	internal class SwView
	{
		private SwNativeDoc	m_oDoc;
		private ModelView	m_oView;
		private Mouse		m_oMouse;
		private bool		m_bPicking;
		private bool		m_bDestroyed;
		private int			m_iPoints;
		private double[]	m_dPoints = new double[4];

		public SwView(SwNativeDoc pDoc, ModelView pView)
		{
			m_oDoc = pDoc;
			m_oView = pView;
		}

		/// <summary>
		/// Listens to the view's mouse and to its closing.
		/// </summary>
		public void Attach()
		{
			m_oMouse = (Mouse)m_oView.GetMouse();
			m_oMouse.MouseSelectNotify += new DMouseEvents_MouseSelectNotifyEventHandler(this.OnMouseSelect);
			m_oView.DestroyNotify2 += new DModelViewEvents_DestroyNotify2EventHandler(this.OnDestroy);
		}

		private int OnDestroy(int pDestroyType)
		{
			m_bDestroyed = true;
			m_oMouse.MouseSelectNotify -= new DMouseEvents_MouseSelectNotifyEventHandler(this.OnMouseSelect);
			m_oView.DestroyNotify2 -= new DModelViewEvents_DestroyNotify2EventHandler(this.OnDestroy);
			m_oDoc.ReleaseView(m_oView);
			return 0;
		}

		private int OnMouseSelect(int pIx, int pIy, double pX, double pY, double pZ)
		{
			if (m_bPicking && m_iPoints < 2)
			{
				m_dPoints[m_iPoints * 2] = pX;
				m_dPoints[m_iPoints * 2 + 1] = pY;
				m_iPoints++;
			}
			return 0;
		}

		// Waits for pCount clicks in the view (sheet coordinates in metres), showing pImage as the cursor.
		private bool Pick(int pCount, Bitmap pImage, Point pHotSpot, bool pScaleBitmap)
		{
			Cursor oOldCursor = Cursor.Current;
			try
			{
				if (pImage != null)
				{
					Bitmap oImage = pScaleBitmap ? new Bitmap(pImage, 32, 32) : pImage;
					Cursor.Current = new Cursor(oImage.GetHicon());
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("DorvoMex.SwView.Pick()", "Cursor", e);
			}

			try
			{
				m_iPoints = 0;
				m_bPicking = true;
				while (m_iPoints < pCount && !m_bDestroyed)
				{
					Application.DoEvents();
					Thread.Sleep(20);
				}
				return m_iPoints == pCount;
			}
			finally
			{
				m_bPicking = false;
				Cursor.Current = oOldCursor;
			}
		}

		public bool GetPoint(out double pX, out double pY, Bitmap pImage, Point pHotSpot, bool pScaleBitmap)
		{
			bool bOk = Pick(1, pImage, pHotSpot, pScaleBitmap);
			pX = m_dPoints[0];
			pY = m_dPoints[1];
			return bOk;
		}

		public bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, Bitmap pImage, Point pHotSpot, bool pScaleBitmap)
		{
			bool bOk = Pick(2, pImage, pHotSpot, pScaleBitmap);
			pX1 = m_dPoints[0];
			pY1 = m_dPoints[1];
			pX2 = m_dPoints[2];
			pY2 = m_dPoints[3];
			return bOk;
		}
	}
}
