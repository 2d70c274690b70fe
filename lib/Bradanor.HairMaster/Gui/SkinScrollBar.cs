using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// The direction of a <see cref="SkinScrollBar"/>.
	/// </summary>
	public enum ScrollBarOrientation
	{
		Horizontal,
		Vertical
	}

	/// <summary>
	/// The position of a <see cref="SkinScrollBar"/> (0-100).
	/// </summary>
	public class PosChangedEventArgs : EventArgs
	{
		private int m_position;

		public PosChangedEventArgs(int position)
		{
			m_position = position;
		}

		public int Position
		{
			get { return m_position; }
		}
	}

	/// <summary>
	/// A scroll bar whose <see cref="Position"/> goes from 0 to 100 (50 is the centre).
	/// The user drags the thumb or clicks the track (the thumb's centre jumps there).
	/// Drawn with a gradient, or with the pictures of <see cref="SkinGroup"/>.
	/// </summary>
	public class SkinScrollBar : Control, ISupportInitialize
	{
		public delegate void PositionChangingHandler(object sender, PosChangedEventArgs args);

		/// <summary>
		/// The pictures of the bar; any may be null (then the bar draws that part plainly).
		/// The track and the thumb are each drawn from a start, a stretched middle and an end.
		/// </summary>
		public class ScrollbarSkinGroups
		{
			internal Image[] m_track;
			internal Image[] m_thumb;
			internal Image m_grip, m_thumbActive, m_thumbPressed;

			public ScrollbarSkinGroups(Image trackStart, Image track, Image trackEnd,
				Image thumbStart, Image thumb, Image thumbEnd,
				Image grip, Image thumbActive, Image thumbPressed)
			{
				m_track = new Image[] { trackStart, track, trackEnd };
				m_thumb = new Image[] { thumbStart, thumb, thumbEnd };
				m_grip = grip;
				m_thumbActive = thumbActive;
				m_thumbPressed = thumbPressed;
			}
		}

		/// <summary>Raised when the position changes (by the user or by code).</summary>
		public event PositionChangingHandler PositionChanging;

		private int m_position = 50;
		private ScrollbarSkinGroups m_skinGroup = new ScrollbarSkinGroups(null, null, null, null, null, null, null, null, null);
		private int m_dragOffset = -1;	// mouse position within the thumb while dragging
		private bool m_mouseOver;

		public SkinScrollBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			this.StartBackColor = SystemColors.ControlLight;
			this.EndBackColor = SystemColors.Control;
		}

		#region _ Properties _

		/// <summary>0-100; setting it raises <see cref="PositionChanging"/> when it changes.</summary>
		public int Position
		{
			get { return m_position; }
			set
			{
				value = Math.Max(0, Math.Min(100, value));
				if (value == m_position)
					return;
				m_position = value;
				Invalidate();
				if (PositionChanging != null)
					PositionChanging(this, new PosChangedEventArgs(value));
			}
		}

		public ScrollBarOrientation Orientation { get; set; }

		public int CornerRadius { get; set; }

		public Color StartBackColor { get; set; }

		public Color EndBackColor { get; set; }

		/// <summary>A shadow under the thumb.</summary>
		public bool ShowShadow { get; set; }

		public ScrollbarSkinGroups SkinGroup
		{
			get { return m_skinGroup; }
			set { m_skinGroup = value ?? new ScrollbarSkinGroups(null, null, null, null, null, null, null, null, null); Invalidate(); }
		}

		#endregion _ Properties _

		#region _ Geometry _

		private bool Vertical
		{
			get { return Orientation == ScrollBarOrientation.Vertical; }
		}

		private int Length
		{
			get { return Vertical ? Height : Width; }
		}

		private int ThumbLength
		{
			get { return Math.Min(Length, Math.Max(Vertical ? Width : Height, Length / 6)); }
		}

		private int ThumbStart
		{
			get { return (Length - ThumbLength) * m_position / 100; }
		}

		private Rectangle ThumbRectangle
		{
			get
			{
				return Vertical ? new Rectangle(0, ThumbStart, Width, ThumbLength)
					: new Rectangle(ThumbStart, 0, ThumbLength, Height);
			}
		}

		/// <summary>
		/// The position that puts the thumb's start at that coordinate along the bar.
		/// </summary>
		private int PositionAt(int thumbStart)
		{
			int track = Length - ThumbLength;
			return track <= 0 ? 50 : (int)Math.Round(thumbStart * 100.0 / track);
		}

		#endregion _ Geometry _

		#region _ Mouse _

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!Enabled || e.Button != MouseButtons.Left)
				return;
			int at = Vertical ? e.Y : e.X;
			int start = ThumbStart;
			if (at < start || at >= start + ThumbLength)
			{
				m_dragOffset = ThumbLength / 2;
				Position = PositionAt(at - m_dragOffset);
			}
			else
				m_dragOffset = at - start;
			Capture = true;
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_dragOffset >= 0)
				Position = PositionAt((Vertical ? e.Y : e.X) - m_dragOffset);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_dragOffset = -1;
			Capture = false;
			Invalidate();
		}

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

		#endregion _ Mouse _

		#region _ Painting _

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			LinearGradientMode mode = Vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
			if (!DrawParts(g, ClientRectangle, m_skinGroup.m_track, null))
				GradientPanel.FillGradient(g, ClientRectangle, CornerRadius, EndBackColor, StartBackColor, SystemColors.Control, mode);

			Rectangle thumb = ThumbRectangle;
			Image state = m_dragOffset >= 0 ? m_skinGroup.m_thumbPressed : (m_mouseOver ? m_skinGroup.m_thumbActive : null);
			if (!DrawParts(g, thumb, m_skinGroup.m_thumb, state))
			{
				thumb.Inflate(-1, -1);
				if (ShowShadow)
				{
					Rectangle shadow = thumb;
					shadow.Offset(1, 1);
					using (GraphicsPath path = GradientPanel.RoundRect(shadow, CornerRadius))
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(70, Color.Black)))
					{
						g.FillPath(brush, path);
					}
					thumb.Width--;
					thumb.Height--;
				}
				Color start = Enabled ? (StartBackColor.IsEmpty ? SystemColors.Highlight : StartBackColor) : SystemColors.ControlDark;
				GradientPanel.FillGradient(g, thumb, CornerRadius, ControlPaint.Light(start), start, start, mode);
			}
			if (m_skinGroup.m_grip != null)
			{
				Size size = m_skinGroup.m_grip.Size;
				g.DrawImage(m_skinGroup.m_grip, thumb.Left + (thumb.Width - size.Width) / 2, thumb.Top + (thumb.Height - size.Height) / 2);
			}
			base.OnPaint(e);
		}

		/// <summary>
		/// Draws a start, a stretched middle and an end picture along the bar
		/// (or <paramref name="whole"/> stretched); false when the middle is missing.
		/// </summary>
		private bool DrawParts(Graphics g, Rectangle rect, Image[] parts, Image whole)
		{
			if (whole != null)
			{
				g.DrawImage(whole, rect);
				return true;
			}
			if (parts[1] == null)
				return false;
			int start = parts[0] == null ? 0 : (Vertical ? parts[0].Height : parts[0].Width);
			int end = parts[2] == null ? 0 : (Vertical ? parts[2].Height : parts[2].Width);
			if (Vertical)
			{
				if (start > 0) g.DrawImage(parts[0], rect.Left, rect.Top, rect.Width, start);
				g.DrawImage(parts[1], rect.Left, rect.Top + start, rect.Width, rect.Height - start - end);
				if (end > 0) g.DrawImage(parts[2], rect.Left, rect.Bottom - end, rect.Width, end);
			}
			else
			{
				if (start > 0) g.DrawImage(parts[0], rect.Left, rect.Top, start, rect.Height);
				g.DrawImage(parts[1], rect.Left + start, rect.Top, rect.Width - start - end, rect.Height);
				if (end > 0) g.DrawImage(parts[2], rect.Right - end, rect.Top, end, rect.Height);
			}
			return true;
		}

		#endregion _ Painting _

		#region _ ISupportInitialize _

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		#endregion _ ISupportInitialize _
	}
}
