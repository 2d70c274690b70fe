/*
 * A control that draws the pages rendered by PictureDocument side by side, scaled to fit. It owns
 * those images and disposes each old set before storing the next. Pages are re-rendered when the
 * control becomes visible or the document raises LayoutChanged, but only while it is visible and a
 * work area exists. Dispose unsubscribes from the shared document so its event stops reaching a
 * disposed control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;

namespace Bradanor.HairMaster.Print
{
	/// <summary>
	/// The print preview view: the pages of <see cref="PictureDocument"/> side by side,
	/// drawn again when the view shows or the layout changes.
	/// </summary>
	public class WizPrintTemplatesPreview : Control
	{
		private Image[] m_pages = new Image[0];

		public WizPrintTemplatesPreview()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			this.BackColor = Color.Gray;
			PictureDocument.Instance.LayoutChanged += new EventHandler(document_LayoutChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in the constructor.
				PictureDocument.Instance.LayoutChanged -= new EventHandler(document_LayoutChanged);
				SetPages(new Image[0]);
			}
			base.Dispose(disposing);
		}

		private void document_LayoutChanged(object sender, EventArgs e)
		{
			RefreshPages();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			RefreshPages();
		}

		private void RefreshPages()
		{
			if (this.Visible && WorkArea.Instance != null)
			{
				SetPages(PictureDocument.Instance.RenderPages());
				Invalidate();
			}
		}

		private void SetPages(Image[] pages)
		{
			foreach (Image page in m_pages)
				page.Dispose();
			m_pages = pages;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (m_pages.Length == 0)
				return;
			const int gap = 10;
			Size page = m_pages[0].Size;
			// Scale is the smaller of the width fit (all pages plus gaps) and the height fit. For
			// example, a 500×400 control with two 200×300 pages gives min((500−30)/400,
			// (400−20)/300) = min(1.175, 1.267) = 1.175.
			float scale = Math.Min((this.Width - gap * (m_pages.Length + 1)) / (float)(page.Width * m_pages.Length),
				(this.Height - 2 * gap) / (float)page.Height);
			// A control smaller than its gaps yields zero or a negative scale, and nothing is
			// drawn.
			if (scale <= 0)
				return;
			for (int i = 0; i < m_pages.Length; i++)
			{
				// Page i starts after i scaled pages and i+1 gaps; with scale 1.175 the second
				// page starts at 10 + 235 + 10 = 255.
				RectangleF r = new RectangleF(gap + i * (page.Width * scale + gap), gap, page.Width * scale, page.Height * scale);
				e.Graphics.DrawImage(m_pages[i], r);
				e.Graphics.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
			}
		}
	}
}
