using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// Holds pages (each fills the panel) and shows one at a time, at once or sliding in.
	/// </summary>
	public class AnimationPanel : Panel
	{
		private const int SlideSteps = 8;

		private int m_current = -1;
		private int m_prevShowed = -1;
		private Control m_sliding;
		private int m_slideStep;
		private int m_slideFrom;
		private Timer m_slideTimer;

		/// <summary>Raised for the page just shown.</summary>
		public event ControlEventHandler PanelActivated;

		public AnimationPanel()
		{
			m_slideTimer = new Timer();
			m_slideTimer.Interval = 25;
			m_slideTimer.Tick += new EventHandler(slideTimer_Tick);
		}

		/// <summary>
		/// The index of the page shown before the current one, or -1.
		/// </summary>
		public int PrevShowedPanel
		{
			get { return m_prevShowed; }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			e.Control.Dock = DockStyle.Fill;
			base.OnControlAdded(e);
		}

		/// <summary>
		/// Shows the page of that index and hides the others.
		/// </summary>
		public void Show(int index)
		{
			FinishSlide();
			Control page = Controls[index];
			if (index != m_current)
			{
				m_prevShowed = m_current;
				m_current = index;
			}
			foreach (Control c in Controls)
			{
				if (c != page)
					c.Visible = false;
			}
			page.Visible = true;
			if (PanelActivated != null)
				PanelActivated(this, new ControlEventArgs(page));
		}

		/// <summary>
		/// Shows the page like <see cref="Show(int)"/>, sliding it in from the side
		/// (from the right when it comes after the current page).
		/// </summary>
		public void ShowAndAnimate(int index)
		{
			int from = index > m_current ? Width : -Width;
			Show(index);
			if (Width <= 0)
				return;
			m_sliding = Controls[index];
			m_sliding.Dock = DockStyle.None;
			m_sliding.Bounds = new Rectangle(from, 0, Width, Height);
			m_slideFrom = from;
			m_slideStep = 0;
			m_slideTimer.Start();
		}

		private void slideTimer_Tick(object sender, EventArgs e)
		{
			if (++m_slideStep >= SlideSteps)
				FinishSlide();
			else
				m_sliding.Left = m_slideFrom * (SlideSteps - m_slideStep) / SlideSteps;
			// the panel may be transparent: repaint what the page uncovers
			Invalidate(true);
		}

		private void FinishSlide()
		{
			m_slideTimer.Stop();
			if (m_sliding != null)
			{
				m_sliding.Dock = DockStyle.Fill;
				m_sliding = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_slideTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
