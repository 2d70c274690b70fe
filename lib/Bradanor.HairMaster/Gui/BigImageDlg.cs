using System.Drawing;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A borderless window showing a picture at full size (the snapshot strip's preview).
	/// </summary>
	public class BigImageDlg : Form
	{
		/// <summary>What the dialog previews.</summary>
		public enum TypeDialog
		{
			SB_IMAGEDLG
		}

		private Image m_bigImage;

		public BigImageDlg(TypeDialog type)
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.TopMost = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>The preview does not take the focus from the window under the mouse.</summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public Image BigImage
		{
			get { return m_bigImage; }
			set { m_bigImage = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_bigImage != null)
				e.Graphics.DrawImage(m_bigImage, ClientRectangle);
			e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, 0, 0, Width - 1, Height - 1);
			base.OnPaint(e);
		}
	}
}
