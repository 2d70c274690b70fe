using System;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A form that fades in when it is shown (about 300 ms), then raises
	/// <see cref="AnimationComplete"/>.
	/// </summary>
	public class FadeForm : Form
	{
		private const double FadeStep = 0.1;

		private Timer m_fadeTimer;

		/// <summary>Raised when the fade-in is over.</summary>
		public event EventHandler AnimationComplete;

		public FadeForm()
		{
			// the skins are laid out in pixels: no scaling to the system font
			this.AutoScale = false;
			m_fadeTimer = new Timer();
			m_fadeTimer.Interval = 30;
			m_fadeTimer.Tick += new EventHandler(fadeTimer_Tick);
		}

		protected override void OnLoad(EventArgs e)
		{
			this.Opacity = 0;
			base.OnLoad(e);
			m_fadeTimer.Start();
		}

		private void fadeTimer_Tick(object sender, EventArgs e)
		{
			if (this.Opacity + FadeStep < 1.0)
			{
				this.Opacity += FadeStep;
				return;
			}
			m_fadeTimer.Stop();
			this.Opacity = 1.0;
			if (AnimationComplete != null)
				AnimationComplete(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_fadeTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
