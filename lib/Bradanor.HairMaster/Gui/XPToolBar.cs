using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// The main window's tool bar, drawn by itself: a gradient, the logo left of the
	/// buttons, and each button as its picture for its state (normal, mouse over, down,
	/// pushed) with its text, or as its text alone when it has no picture.
	/// </summary>
	/// <remarks>
	/// The buttons are laid out here (<see cref="ButtonsOffset"/>, ButtonSize,
	/// <see cref="ButtonSpacing"/>), so the clicks are hit-tested here too: the base
	/// class's own mouse handling (Mono runs it from the MouseDown/MouseUp/MouseHover
	/// events) is not called, and ButtonClick is raised from <see cref="OnMouseUp"/>.
	/// </remarks>
	public class XPToolBar : ToolBar, ILocalizable
	{
		/// <summary>
		/// The buttons' pictures by ImageIndex; an item may be null.
		/// </summary>
		public class ImageCollection : List<Image>
		{
			internal Image Get(int index)
			{
				// An out-of-range index gives null, so an ImageIndex of -1 or a list shorter than
				// the buttons falls back to the next list, or to the text alone.
				return index >= 0 && index < Count ? this[index] : null;
			}
		}

		private ImageCollection m_normalImages = new ImageCollection();
		private ImageCollection m_activeImages = new ImageCollection();
		private ImageCollection m_downImages = new ImageCollection();
		private ImageCollection m_selectedImages = new ImageCollection();
		/// <summary>
		/// -1 means no button; it is the index into Buttons and the layout array.
		/// </summary>
		private int m_hot = -1;
		private int m_pressed = -1;
		private ToolTip m_toolTip = new ToolTip();

		public XPToolBar()
		{
			// The bar draws everything itself in OnPaint, double-buffered, and repaints whole on
			// resize since the buttons re-centre and re-wrap.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.AutoSize = false;
			this.Appearance = ToolBarAppearance.Flat;
		}

		#region _ Properties _

		public Color StartColor { get; set; }

		public Color EndColor { get; set; }

		/// <summary>Drawn left of the buttons, in the <see cref="ButtonsOffset"/> room.</summary>
		public Image LogoImage { get; set; }

		/// <summary>Where the first button starts.</summary>
		public int ButtonsOffset { get; set; }

		public int ButtonSpacing { get; set; }

		public int ButtonCornerRadius { get; set; }

		/// <summary>When Wrappable, a button starts a new row where less than this is left on the right.</summary>
		public int WrappableWidth { get; set; }

		public ImageCollection NormalImages
		{
			get { return m_normalImages; }
		}

		public ImageCollection ActiveImages
		{
			get { return m_activeImages; }
		}

		public ImageCollection DownImages
		{
			get { return m_downImages; }
		}

		/// <summary>The pictures of pushed buttons (falling back to <see cref="DownImages"/>).</summary>
		public ImageCollection SelectedImages
		{
			get { return m_selectedImages; }
		}

		#endregion _ Properties _

		/// <summary>
		/// Drops the state pictures: the window refills all four lists after this call.
		/// </summary>
		public void Localize(Localizer localizer)
		{
			// The normal pictures are kept, so until the lists are refilled every state draws its
			// normal picture.
			m_activeImages.Clear();
			m_downImages.Clear();
			m_selectedImages.Clear();
		}

		/// <summary>
		/// No button stays pushed.
		/// </summary>
		public void ResetAllChecking()
		{
			foreach (ToolBarButton button in Buttons)
				button.Pushed = false;
			Invalidate();
		}

		#region _ Layout _

		/// <summary>
		/// The buttons' rectangles (empty for hidden buttons).
		/// </summary>
		private Rectangle[] LayoutButtons()
		{
			Rectangle[] rects = new Rectangle[Buttons.Count];
			Size size = ButtonSize;
			int x = ButtonsOffset;
			// Buttons are centred vertically; Math.Max pins them to the top when the bar is
			// shorter than a button.
			int y = Math.Max(0, (Height - size.Height) / 2);
			for (int i = 0; i < Buttons.Count; i++)
			{
				// A hidden button keeps an empty rectangle, which never contains a point and which
				// OnPaint skips.
				if (!Buttons[i].Visible)
					continue;
				// The x > ButtonsOffset test keeps the first button of a row from wrapping, so a
				// too-narrow bar never opens empty rows; rows are 2 pixels apart.
				if (Wrappable && x > ButtonsOffset && x + size.Width > Width - WrappableWidth)
				{
					x = ButtonsOffset;
					y += size.Height + 2;
				}
				rects[i] = new Rectangle(new Point(x, y), size);
				x += size.Width + ButtonSpacing;
			}
			return rects;
		}

		private int ButtonAt(Point point)
		{
			// The layout is computed afresh on each hit test, so it follows size, Wrappable and
			// Buttons changes without a cache to clear.
			Rectangle[] rects = LayoutButtons();
			for (int i = 0; i < rects.Length; i++)
			{
				if (rects[i].Contains(point))
					return i;
			}
			return -1;
		}

		#endregion _ Layout _

		#region _ Mouse _

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int hot = ButtonAt(e.Location);
			if (hot != m_hot)
			{
				m_hot = hot;
				m_toolTip.Hide(this);
				// The tip shows just below the bar, at the button's left edge, for 3 seconds.
				if (ShowToolTips && hot >= 0 && !String.IsNullOrEmpty(Buttons[hot].ToolTipText))
					m_toolTip.Show(Buttons[hot].ToolTipText, this, LayoutButtons()[hot].Left, Height, 3000);
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_hot = -1;
			m_toolTip.Hide(this);
			Invalidate();
		}

		protected override void OnMouseHover(EventArgs e)
		{
			// the base class would show its own tool tip from its own layout
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only a left press on an enabled button arms a click; the base handler is not called.
			int index = ButtonAt(e.Location);
			if (e.Button == MouseButtons.Left && index >= 0 && Buttons[index].Enabled)
			{
				m_pressed = index;
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The press is cleared before the click is raised, and the click fires only when
			// released over the same button, so dragging off cancels it.
			int pressed = m_pressed;
			m_pressed = -1;
			Invalidate();
			if (pressed >= 0 && ButtonAt(e.Location) == pressed)
				OnButtonClick(new ToolBarButtonClickEventArgs(Buttons[pressed]));
		}

		#endregion _ Mouse _

		#region _ Painting _

		/// <summary>
		/// Empty on purpose: OnPaint clears the whole client area itself, so painting the
		/// background first would only flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			GradientPanel.FillGradient(g, ClientRectangle, 0, StartColor, EndColor, BackColor, LinearGradientMode.Vertical);
			if (LogoImage != null)
				g.DrawImage(LogoImage, 2, Math.Max(0, (Height - LogoImage.Height) / 2), LogoImage.Width, LogoImage.Height);

			Rectangle[] rects = LayoutButtons();
			for (int i = 0; i < rects.Length; i++)
			{
				if (!rects[i].IsEmpty)
					DrawButton(g, Buttons[i], i, rects[i]);
			}
		}

		private void DrawButton(Graphics g, ToolBarButton button, int index, Rectangle rect)
		{
			bool enabled = Enabled && button.Enabled;
			// The button looks down only while the mouse is still over it, so dragging off shows
			// it raised.
			bool down = enabled && m_pressed == index && m_hot == index;
			bool hot = enabled && m_hot == index;
			int imageIndex = button.ImageIndex;

			Image image = null;
			// Pushed uses the selected picture, else the down one; down uses down, hover uses
			// active; any missing one falls back to the normal picture.
			if (button.Pushed)
				image = m_selectedImages.Get(imageIndex) ?? m_downImages.Get(imageIndex);
			else if (down)
				image = m_downImages.Get(imageIndex);
			else if (hot)
				image = m_activeImages.Get(imageIndex);
			if (image == null)
				image = m_normalImages.Get(imageIndex);

			if (button.Pushed || down || hot)
			{
				// a plain highlight behind the button
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// One pixel narrower and shorter so the outline's right and bottom edges stay
				// inside the button.
				Rectangle back = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
				using (GraphicsPath path = GradientPanel.RoundRect(back, ButtonCornerRadius))
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(button.Pushed || down ? 140 : 70, Color.White)))
				{
					g.FillPath(brush, path);
					g.DrawPath(SystemPens.ControlDark, path);
				}
				g.SmoothingMode = SmoothingMode.Default;
			}

			Rectangle textRect = rect;
			if (image != null)
			{
				int textHeight = String.IsNullOrEmpty(button.Text) ? 0 : Font.Height;
				// Pictures only shrink, never grow. A 48x48 button with 13-pixel text and a 64x64
				// picture: min(44/64, 31/64) = 0.484, drawn 31x31.
				float scale = Math.Min(1f, Math.Min((float)(rect.Width - 4) / image.Width, (float)(rect.Height - 4 - textHeight) / image.Height));
				Size size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
				Rectangle picture = new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + 2, size.Width, size.Height);
				if (enabled)
					g.DrawImage(image, picture);
				else
				{
					// DrawImageDisabled draws at the image's own size, so a scaled copy is drawn
					// instead.
					using (Bitmap scaled = new Bitmap(image, size))
					{
						ControlPaint.DrawImageDisabled(g, scaled, picture.X, picture.Y, Color.Transparent);
					}
				}
				// The text takes a band 2 pixels above the bottom; without a picture it is centred
				// in the whole button.
				textRect = new Rectangle(rect.X, rect.Bottom - textHeight - 2, rect.Width, textHeight);
			}
			if (down || button.Pushed)
				textRect.Offset(1, 1);
			TextRenderer.DrawText(g, button.Text, Font, textRect, enabled ? ForeColor : SystemColors.GrayText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}

		#endregion _ Painting _

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
