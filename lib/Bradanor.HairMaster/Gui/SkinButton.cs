/*
 * Paints a button from up to four pictures, picked by the enabled, mouse and pushed state, and
 * falls back to Button's own painting when there is no picture to draw. The mouse handlers set
 * m_mouseOver and m_mouseDown and invalidate, and OnPaint asks CurrentSkin for the picture.
 * FitToSkin sizes the button to NormalSkin when LockResize is on; the NormalSkin and LockResize
 * setters and EndInit call it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A button drawn with pictures (normal, mouse over, pressed, disabled) and its
	/// text; without pictures it is a plain button. With <see cref="UsedPushingState"/>
	/// a click toggles <see cref="Pushed"/>, which keeps it drawn down.
	/// </summary>
	public class SkinButton : Button, ISupportInitialize
	{
		private Image m_normalSkin;
		private Image m_activeSkin;
		private Image m_pressedSkin;
		private Image m_disabledSkin;
		/// <summary>
		/// Color.Empty means no colour key, and the pictures are drawn as they are.
		/// </summary>
		private Color m_transparentColor = Color.Empty;
		private bool m_lockResize;
		private bool m_pushed;
		private bool m_mouseOver;
		private bool m_mouseDown;

		#region _ Properties _

		public Image NormalSkin
		{
			get { return m_normalSkin; }
			set { m_normalSkin = value; FitToSkin(); Invalidate(); }
		}

		public Image ActiveSkin
		{
			get { return m_activeSkin; }
			set { m_activeSkin = value; Invalidate(); }
		}

		public Image PressedSkin
		{
			get { return m_pressedSkin; }
			set { m_pressedSkin = value; Invalidate(); }
		}

		public Image DisabledSkin
		{
			get { return m_disabledSkin; }
			set { m_disabledSkin = value; Invalidate(); }
		}

		/// <summary>The colour of the pictures that is not drawn.</summary>
		public Color TransparentColor
		{
			get { return m_transparentColor; }
			set { m_transparentColor = value; Invalidate(); }
		}

		/// <summary>Keeps the button at the size of <see cref="NormalSkin"/>.</summary>
		public bool LockResize
		{
			get { return m_lockResize; }
			set { m_lockResize = value; FitToSkin(); }
		}

		/// <summary>A click toggles <see cref="Pushed"/>.</summary>
		public bool UsedPushingState { get; set; }

		/// <summary>The button stays drawn down.</summary>
		public bool Pushed
		{
			get { return m_pushed; }
			set
			{
				if (m_pushed != value)
				{
					m_pushed = value;
					Invalidate();
				}
			}
		}

		/// <summary>The picture moves one pixel down and right while pressed.</summary>
		public bool ShowPushing { get; set; }

		#endregion _ Properties _

		/// <summary>
		/// Clicks the button from code.
		/// </summary>
		public void InvokeClick()
		{
			// Goes through OnClick, so a toggle button flips Pushed and the Click handlers run
			// just as for a user's click.
			OnClick(EventArgs.Empty);
		}

		protected override void OnClick(EventArgs e)
		{
			// The toggle comes before base.OnClick so that Click handlers see the new Pushed
			// value.
			if (UsedPushingState)
				Pushed = !m_pushed;
			base.OnClick(e);
		}

		private void FitToSkin()
		{
			if (m_lockResize && m_normalSkin != null)
				this.Size = m_normalSkin.Size;
		}

		#region _ Mouse state _

		protected override void OnMouseEnter(EventArgs e)
		{
			m_mouseOver = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			m_mouseOver = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button draws the button pressed; a right-button press clears the flag.
			m_mouseDown = e.Button == MouseButtons.Left;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_mouseDown = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		#endregion _ Mouse state _

		#region _ Painting _

		/// <summary>
		/// Missing pictures fall back in turn: disabled to normal; pressed or pushed to active,
		/// then normal; hover without an active picture to normal. For example, a pushed button
		/// with only NormalSkin set returns NormalSkin.
		/// </summary>
		private Image CurrentSkin()
		{
			if (!Enabled)
				return m_disabledSkin != null ? m_disabledSkin : m_normalSkin;
			if (m_mouseDown || m_pushed)
				return m_pressedSkin != null ? m_pressedSkin : (m_activeSkin != null ? m_activeSkin : m_normalSkin);
			if (m_mouseOver && m_activeSkin != null)
				return m_activeSkin;
			return m_normalSkin;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Image skin = CurrentSkin();
			bool down = m_mouseDown || m_pushed;
			// Without a picture, only a pushed button with the mouse up is drawn here, so it looks
			// held down; while the mouse is down, Button paints its own pressed look.
			if (skin == null && !(m_pushed && !m_mouseDown))
			{
				base.OnPaint(e);	// a plain button
				return;
			}

			OnPaintBackground(e);
			Rectangle rect = ClientRectangle;
			if (down && ShowPushing)
				rect.Offset(1, 1);
			// The picture can be null here only in that pushed-without-pictures case, and the
			// system's pushed button then fills the whole client area.
			if (skin == null)
				ControlPaint.DrawButton(e.Graphics, ClientRectangle, ButtonState.Pushed);
			else if (m_transparentColor.IsEmpty)
				e.Graphics.DrawImage(skin, rect);
			else
			{
				using (ImageAttributes attributes = new ImageAttributes())
				{
					// The same low and high key makes only pixels of exactly that colour
					// transparent.
					attributes.SetColorKey(m_transparentColor, m_transparentColor);
					e.Graphics.DrawImage(skin, rect, 0, 0, skin.Width, skin.Height, GraphicsUnit.Pixel, attributes);
				}
			}

			// Moves the text by one pixel for the plain pushed look, unless ShowPushing has
			// already moved the rectangle, so the text never moves twice.
			if (down && skin == null && !ShowPushing)
				rect.Offset(1, 1);
			TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
			// Disabled text is drawn in GrayText whatever ForeColor is.
			TextRenderer.DrawText(e.Graphics, Text, Font, rect, Enabled ? ForeColor : SystemColors.GrayText, flags);
		}

		#endregion _ Painting _

		#region _ ISupportInitialize _

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			FitToSkin();
		}

		#endregion _ ISupportInitialize _
	}
}
