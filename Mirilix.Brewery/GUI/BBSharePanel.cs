using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Brewery.GUI
{
	/// <summary>
	/// Two panes sharing one area, side by side (Horizontal) or one above the other (Vertical);
	/// Percent is pane one's share, and either pane can be hidden (the other then fills the area).
	/// </summary>
	public class BBSharePanel : Panel
	{
		private const int Gap = 4;

		private Panel paneOne = new Panel();
		private Panel paneTwo = new Panel();
		private bool horizontal;
		private int percent = 50;

		public BBSharePanel()
		{
			Controls.Add(paneOne);
			Controls.Add(paneTwo);
		}

		public Panel PanelOne
		{
			get { return paneOne; }
		}

		public Panel PanelTwo
		{
			get { return paneTwo; }
		}

		public bool Horizontal
		{
			get { return horizontal; }
			set
			{
				horizontal = value;
				PerformLayout();
			}
		}

		public bool Vertical
		{
			get { return !horizontal; }
			set
			{
				horizontal = !value;
				PerformLayout();
			}
		}

		public int Percent
		{
			get { return percent; }
			set
			{
				percent = Math.Max(0, Math.Min(100, value));
				PerformLayout();
			}
		}

		public bool VisibleOne
		{
			get { return paneOne.Visible; }
			set
			{
				paneOne.Visible = value;
				PerformLayout();
			}
		}

		public bool VisibleTwo
		{
			get { return paneTwo.Visible; }
			set
			{
				paneTwo.Visible = value;
				PerformLayout();
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			Rectangle area = ClientRectangle;
			if (paneOne.Visible && !paneTwo.Visible)
			{
				paneOne.Bounds = area;
				return;
			}
			if (paneTwo.Visible && !paneOne.Visible)
			{
				paneTwo.Bounds = area;
				return;
			}
			if (horizontal)
			{
				int one = (area.Width - Gap) * percent / 100;
				paneOne.Bounds = new Rectangle(area.Left, area.Top, one, area.Height);
				paneTwo.Bounds = new Rectangle(area.Left + one + Gap, area.Top, area.Width - one - Gap, area.Height);
			}
			else
			{
				int one = (area.Height - Gap) * percent / 100;
				paneOne.Bounds = new Rectangle(area.Left, area.Top, area.Width, one);
				paneTwo.Bounds = new Rectangle(area.Left, area.Top + one + Gap, area.Width, area.Height - one - Gap);
			}
		}
	}
}
