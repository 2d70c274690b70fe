using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A scrollable grid of thumbnails with captions and states, under an optional
	/// header (its Text). With the picture aligned left or right an item fills a row
	/// (picture beside the caption); otherwise items are grid cells (caption below).
	/// </summary>
	public class ThumbView : Control, ISupportInitialize, ILocalizable
	{
		/// <summary>The size class of the thumbnails.</summary>
		public enum SizeOfThumbs
		{
			Regular
		}

		public delegate void ThumbClickHandler(object sender, ThumbClickEventArgs args);

		/// <summary>Raised when a thumbnail is clicked, with its index among all items.</summary>
		public event ThumbClickHandler ThumbClick;

		private const int Spacing = 4;
		private const int RegularHeight = 72;
		private const int RegularCellWidth = 96;

		private List<ThumbItem> m_items = new List<ThumbItem>();
		private VScrollBar m_scrollBar;
		private int m_firstVisibleRow;
		private int m_hover = -1;
		private ContentAlignment m_imageAlign = ContentAlignment.TopCenter;
		private double m_itemPartialVisibility = 0.7;
		private bool m_showHeader;

		public ThumbView()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			this.ThumbTextAlign = ContentAlignment.BottomCenter;
			m_scrollBar = new VScrollBar();
			m_scrollBar.Dock = DockStyle.Right;
			m_scrollBar.Visible = false;
			m_scrollBar.Scroll += new ScrollEventHandler(scrollBar_Scroll);
			this.Controls.Add(m_scrollBar);
		}

		#region _ Designer properties _

		public int CornerRadius { get; set; }

		public Color StartColor { get; set; }

		public Color EndColor { get; set; }

		/// <summary>Where the picture lies in its item.</summary>
		public ContentAlignment ImageAlign
		{
			get { return m_imageAlign; }
			set { m_imageAlign = value; UpdateScrollBar(); }
		}

		/// <summary>Where the caption lies in the room the picture leaves.</summary>
		public ContentAlignment ThumbTextAlign { get; set; }

		/// <summary>The part of the last row's height that must show for the row to count as visible.</summary>
		public double ItemPartialVisibility
		{
			get { return m_itemPartialVisibility; }
			set { m_itemPartialVisibility = value; UpdateScrollBar(); }
		}

		/// <summary>Kept for the designer: the view shows only the items added to it.</summary>
		public bool LoadFromDirectory { get; set; }

		/// <summary>Shows Text in a header above the items.</summary>
		public bool ShowHeader
		{
			get { return m_showHeader; }
			set { m_showHeader = value; UpdateScrollBar(); }
		}

		/// <summary>Draws a frame around each picture.</summary>
		public bool ShowIconContainerPicture { get; set; }

		/// <summary>The back of a normal item (stretched).</summary>
		public Image ThumbBackImage { get; set; }

		/// <summary>The back of an Active or hovered item.</summary>
		public Image ThumbBackActiveImage { get; set; }

		/// <summary>The back of a KeepDown (selected) item.</summary>
		public Image ThumbBackDownImage { get; set; }

		/// <summary>Only Regular: items 72 pixels high.</summary>
		public SizeOfThumbs ThumbsSize { get; set; }

		#endregion _ Designer properties _

		#region _ Layout _

		private bool ImageBeside
		{
			get
			{
				return (m_imageAlign & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft |
					ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0;
			}
		}

		private int HeaderHeight
		{
			get { return m_showHeader ? Font.Height + 8 : 0; }
		}

		/// <summary>
		/// The size of an item: a whole row when the picture is beside the caption,
		/// else a cell of the grid (room for the scroll bar is always kept).
		/// </summary>
		public Size ItemSize
		{
			get
			{
				int width = Math.Max(1, ClientSize.Width - SystemInformation.VerticalScrollBarWidth - Spacing);
				if (ImageBeside)
					return new Size(width - Spacing, RegularHeight);
				int columns = Math.Max(1, width / (RegularCellWidth + Spacing));
				return new Size(width / columns - Spacing, RegularHeight + Font.Height);
			}
		}

		private int Columns
		{
			get { return Math.Max(1, (ClientSize.Width - SystemInformation.VerticalScrollBarWidth) / (ItemSize.Width + Spacing)); }
		}

		private int Rows
		{
			get { return (m_items.Count + Columns - 1) / Columns; }
		}

		private int RowHeight
		{
			get { return ItemSize.Height + Spacing; }
		}

		/// <summary>
		/// The rows that show, counting a cut row when enough of it shows
		/// (<see cref="ItemPartialVisibility"/>).
		/// </summary>
		public int VisibleRows
		{
			get
			{
				int height = ClientSize.Height - HeaderHeight;
				int rows = height / RowHeight;
				if (height - rows * RowHeight >= ItemSize.Height * m_itemPartialVisibility)
					rows++;
				return Math.Max(1, rows);
			}
		}

		/// <summary>The top row shown (kept within the rows there are).</summary>
		public int FirstVisibleRow
		{
			get { return m_firstVisibleRow; }
			set
			{
				m_firstVisibleRow = Math.Max(0, Math.Min(value, Rows - VisibleRows));
				UpdateScrollBar();
			}
		}

		public int ThumbsCount
		{
			get { return m_items.Count; }
		}

		private Rectangle GetItemRectangle(int index)
		{
			Size size = ItemSize;
			int row = index / Columns - m_firstVisibleRow;
			int column = index % Columns;
			return new Rectangle(Spacing + column * (size.Width + Spacing), HeaderHeight + Spacing / 2 + row * RowHeight,
				size.Width, size.Height);
		}

		/// <summary>
		/// The index of the item at that point (scrolled rows counted), or -1.
		/// </summary>
		private int HitTest(Point point)
		{
			int first = m_firstVisibleRow * Columns;
			for (int i = first; i < m_items.Count && i < first + (VisibleRows + 1) * Columns; i++)
			{
				if (GetItemRectangle(i).Contains(point))
					return i;
			}
			return -1;
		}

		private void UpdateScrollBar()
		{
			m_firstVisibleRow = Math.Max(0, Math.Min(m_firstVisibleRow, Rows - VisibleRows));
			m_scrollBar.Visible = Rows > VisibleRows;
			m_scrollBar.Maximum = Math.Max(0, Rows - 1);
			m_scrollBar.LargeChange = VisibleRows;
			m_scrollBar.Value = m_firstVisibleRow;
			Invalidate();
		}

		private void scrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			FirstVisibleRow = e.NewValue;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBar();
		}

		#endregion _ Layout _

		#region _ Items _

		/// <summary>
		/// Adds a thumbnail: the picture scaled to fit <paramref name="size"/>; the caption
		/// (or, when it is empty, the tag) is written beside or below it.
		/// </summary>
		public void AddItem(Image image, string caption, Size size, string tag)
		{
			Image thumb = image == null ? null : DrawHelper.GetResampleThumb(image, size);
			m_items.Add(new ThumbItem(thumb, caption, tag));
			UpdateScrollBar();
		}

		public void ClearItems()
		{
			foreach (ThumbItem item in m_items)
			{
				if (item.m_image != null)
					item.m_image.Dispose();
			}
			m_items.Clear();
			m_firstVisibleRow = 0;
			m_hover = -1;
			UpdateScrollBar();
		}

		public ThumbItem.ThumbState GetItemState(int index)
		{
			return m_items[index].m_state;
		}

		public void SetItemState(int index, ThumbItem.ThumbState state)
		{
			m_items[index].m_state = state;
			Invalidate();
		}

		#endregion _ Items _

		#region _ Mouse _

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();	// the wheel goes to the focused control
			int index = HitTest(e.Location);
			if (e.Button == MouseButtons.Left && index >= 0 && ThumbClick != null)
				ThumbClick(this, new ThumbClickEventArgs(index));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = HitTest(e.Location);
			if (index != m_hover)
			{
				m_hover = index;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_hover = -1;
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			FirstVisibleRow -= Math.Sign(e.Delta);
		}

		#endregion _ Mouse _

		#region _ Painting _

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			GradientPanel.FillGradient(g, ClientRectangle, CornerRadius, StartColor, EndColor, Color.Transparent, LinearGradientMode.Vertical);
			if (m_showHeader)
			{
				Rectangle header = new Rectangle(Spacing, 0, ClientSize.Width - 2 * Spacing, HeaderHeight);
				TextRenderer.DrawText(g, Text, Font, header, Enabled ? ForeColor : SystemColors.GrayText,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}

			g.SetClip(new Rectangle(0, HeaderHeight, ClientSize.Width, ClientSize.Height - HeaderHeight));
			int first = m_firstVisibleRow * Columns;
			for (int i = first; i < m_items.Count && i < first + (VisibleRows + 1) * Columns; i++)
				DrawItem(g, i);
			g.ResetClip();
			base.OnPaint(e);
		}

		private void DrawItem(Graphics g, int index)
		{
			ThumbItem item = m_items[index];
			Rectangle rect = GetItemRectangle(index);
			bool disabled = !Enabled || item.m_state == ThumbItem.ThumbState.Disabled;
			bool active = !disabled && (item.m_state == ThumbItem.ThumbState.Active || index == m_hover);

			Image back = item.m_state == ThumbItem.ThumbState.KeepDown ? ThumbBackDownImage
				: (active && ThumbBackActiveImage != null ? ThumbBackActiveImage : ThumbBackImage);
			if (back != null)
				g.DrawImage(back, rect);
			else if (item.m_state == ThumbItem.ThumbState.KeepDown || active)
			{
				int alpha = item.m_state == ThumbItem.ThumbState.KeepDown ? 110 : 45;
				using (GraphicsPath path = GradientPanel.RoundRect(rect, 4))
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, SystemColors.Highlight)))
				{
					g.FillPath(brush, path);
				}
			}

			Rectangle inner = Rectangle.Inflate(rect, -Spacing, -Spacing);
			Rectangle textRect = inner;
			if (item.m_image != null)
			{
				Rectangle room = ImageBeside ? inner : new Rectangle(inner.X, inner.Y, inner.Width, inner.Height - Font.Height);
				Rectangle picture = Align(room, item.m_image.Size, m_imageAlign);
				if (disabled)
					ControlPaint.DrawImageDisabled(g, item.m_image, picture.X, picture.Y, Color.Transparent);
				else
					g.DrawImage(item.m_image, picture);
				if (ShowIconContainerPicture)
					g.DrawRectangle(SystemPens.ControlDark, Rectangle.Inflate(picture, 1, 1));

				if (!ImageBeside)
					textRect = new Rectangle(inner.X, inner.Bottom - Font.Height, inner.Width, Font.Height);
				else if (picture.Left - inner.Left < inner.Right - picture.Right)
					textRect = Rectangle.FromLTRB(picture.Right + Spacing, inner.Top, inner.Right, inner.Bottom);
				else
					textRect = Rectangle.FromLTRB(inner.Left, inner.Top, picture.Left - Spacing, inner.Bottom);
			}
			string text = String.IsNullOrEmpty(item.m_caption) ? item.m_tag : item.m_caption;
			TextRenderer.DrawText(g, text, Font, textRect, disabled ? SystemColors.GrayText : ForeColor,
				TextFlags(ThumbTextAlign) | TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);
		}

		/// <summary>
		/// A rectangle of that size placed in <paramref name="room"/> as the alignment says.
		/// </summary>
		private static Rectangle Align(Rectangle room, Size size, ContentAlignment align)
		{
			int x = room.X + (room.Width - size.Width) / 2;
			int y = room.Y + (room.Height - size.Height) / 2;
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
				x = room.X;
			else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				x = room.Right - size.Width;
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0)
				y = room.Y;
			else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				y = room.Bottom - size.Height;
			return new Rectangle(new Point(x, y), size);
		}

		private static TextFormatFlags TextFlags(ContentAlignment align)
		{
			Rectangle r = Align(new Rectangle(0, 0, 2, 2), Size.Empty, align);
			TextFormatFlags flags = r.X == 0 ? TextFormatFlags.Left : (r.X == 2 ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter);
			return flags | (r.Y == 0 ? TextFormatFlags.Top : (r.Y == 2 ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter));
		}

		#endregion _ Painting _

		/// <summary>
		/// The view has no texts or pictures of its own: its owner sets Text and the backs.
		/// </summary>
		public void Localize(Localizer localizer)
		{
		}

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
