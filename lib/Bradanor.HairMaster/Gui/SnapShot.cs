/*
 * Keeps copies of WorkAreaInfo snapshots in a SnapShotCollection and shows them as fixed-height
 * slots between two docked scroll buttons. Scrolling only changes the index of the first shown
 * item. Every change to the items, the item size, the spacing, the separator or the control's
 * height ends in UpdateButtons, which clamps that index, enables the buttons and repaints. Mouse
 * moves hit-test the shown slots and go through SetHover, which raises HideBigImage for the old
 * item before ShowBigImage for the new one. A left click either removes the item, when it lands in
 * its cross area, or raises SnapShotClick with a clone. Painting uses the same rectangle math as
 * hit-testing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A snapshot of the work area (its WorkAreaInfo).
	/// </summary>
	public class SnapShotEventArgs : EventArgs
	{
		private WorkAreaInfo m_workAreaInfo;

		public SnapShotEventArgs(WorkAreaInfo info)
		{
			m_workAreaInfo = info;
		}

		public WorkAreaInfo WorkAreaInfo
		{
			get { return m_workAreaInfo; }
		}
	}

	/// <summary>
	/// The snapshot removed from the strip.
	/// </summary>
	public class SnapShotItemEventArgs : SnapShotEventArgs
	{
		public SnapShotItemEventArgs(WorkAreaInfo info) : base(info)
		{
		}
	}

	/// <summary>
	/// The picture to preview and the screen rectangle of the item it belongs to.
	/// </summary>
	public class ShowBigImageEventArgs : EventArgs
	{
		private Image m_bigImage;
		private Rectangle m_bindedRectangle;

		public ShowBigImageEventArgs(Image bigImage, Rectangle bindedRectangle)
		{
			m_bigImage = bigImage;
			m_bindedRectangle = bindedRectangle;
		}

		public Image BigImage
		{
			get { return m_bigImage; }
		}

		/// <summary>The item's rectangle in screen coordinates.</summary>
		public Rectangle BindedRectangle
		{
			get { return m_bindedRectangle; }
		}
	}

	/// <summary>
	/// The snapshots of a <see cref="SnapShot"/> strip (WorkAreaInfo items).
	/// </summary>
	public class SnapShotCollection : CollectionBase
	{
		public WorkAreaInfo this[int index]
		{
			get { return (WorkAreaInfo)List[index]; }
		}

		public void Add(WorkAreaInfo info)
		{
			List.Add(info);
		}
	}

	/// <summary>
	/// A vertical strip of snapshot thumbnails between an up and a down button that
	/// scroll it. A click on an item raises <see cref="SnapShotClick"/>; the cross drawn
	/// on the hovered item removes it (<see cref="SnapShotDeleted"/>); hovering an item
	/// raises <see cref="ShowBigImage"/>, leaving it <see cref="HideBigImage"/>.
	/// </summary>
	public class SnapShot : Control, ILocalizable
	{
		public delegate void SnapShotDeletedHandler(object sender, SnapShotItemEventArgs args);
		public delegate void SnapShotClickHandler(object sender, SnapShotEventArgs args);
		public delegate void HideBigImageHandler(object sender, EventArgs args);
		public delegate void ShowBigImageHandler(object sender, ShowBigImageEventArgs args);

		public event SnapShotDeletedHandler SnapShotDeleted;
		/// <summary>Raised with a copy of the clicked snapshot.</summary>
		public event SnapShotClickHandler SnapShotClick;
		public event HideBigImageHandler HideBigImage;
		public event ShowBigImageHandler ShowBigImage;

		/// <summary>
		/// Layout and clipping subtract twice this value for the button bands, so both buttons must
		/// stay exactly this tall; the constructor sets them so.
		/// </summary>
		private const int ButtonHeight = 24;
		private const int CrossSize = 12;

		public SkinButton upBtn;
		public SkinButton downBtn;

		private SnapShotCollection m_items = new SnapShotCollection();
		/// <summary>
		/// Index of the topmost shown item; UpdateButtons keeps it between 0 and Count -
		/// VisibleCount.
		/// </summary>
		private int m_firstVisible;
		/// <summary>
		/// -1 means no item is hovered; otherwise it is an index into m_items.
		/// </summary>
		private int m_hover = -1;
		private Size m_itemSize = new Size(55, 60);
		private int m_itemSpacing = 2;
		private Image m_separatorSkin;

		public SnapShot()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
			upBtn = new SkinButton();
			upBtn.Dock = DockStyle.Top;
			upBtn.Height = ButtonHeight;
			upBtn.Click += new EventHandler(upBtn_Click);
			downBtn = new SkinButton();
			downBtn.Dock = DockStyle.Bottom;
			downBtn.Height = ButtonHeight;
			downBtn.Click += new EventHandler(downBtn_Click);
			this.Controls.Add(upBtn);
			this.Controls.Add(downBtn);
			// At this point the control may have no height yet, and VisibleCount's floor of 1
			// keeps the clamp and the button states valid.
			UpdateButtons();
		}

		#region _ Properties _

		public Color StartColor { get; set; }

		public Color EndColor { get; set; }

		public Size ItemSize
		{
			get { return m_itemSize; }
			set { m_itemSize = value; UpdateButtons(); }
		}

		public int ItemSpacing
		{
			get { return m_itemSpacing; }
			set { m_itemSpacing = value; UpdateButtons(); }
		}

		/// <summary>The picture drawn under each item (stretched to the strip's width).</summary>
		public Image SeparatorSkin
		{
			get { return m_separatorSkin; }
			set { m_separatorSkin = value; UpdateButtons(); }
		}

		public SnapShotCollection Items
		{
			get { return m_items; }
		}

		#endregion _ Properties _

		#region _ Snapshots _

		/// <summary>
		/// Adds a copy of the snapshot; <paramref name="scrollToIt"/> scrolls the strip to it.
		/// </summary>
		public void AddSnapshot(WorkAreaInfo info, bool scrollToIt)
		{
			m_items.Add(info.Clone());
			if (scrollToIt)
				m_firstVisible = Math.Max(0, m_items.Count - VisibleCount);
			UpdateButtons();
		}

		public void ClearSnapshots()
		{
			m_items.Clear();
			m_firstVisible = 0;
			SetHover(-1);
			UpdateButtons();
		}

		/// <summary>The snapshots (WorkAreaInfo items), for saving with the project.</summary>
		public ArrayList GetSnapshots()
		{
			// The list is new, so adding to it or removing from it leaves the strip as it is, but
			// it holds the same item objects.
			return new ArrayList(m_items);
		}

		#endregion _ Snapshots _

		#region _ Layout _

		private int SlotHeight
		{
			// With the defaults and no separator: 60 + 2 + 0 = 62 pixels per slot.
			get { return m_itemSize.Height + m_itemSpacing + (m_separatorSkin == null ? 0 : m_separatorSkin.Height); }
		}

		private int VisibleCount
		{
			// Example: Height 300 gives (300 - 48 - 2) / 62 = 4 slots; a control too short for one
			// slot still counts 1.
			get { return Math.Max(1, (Height - 2 * ButtonHeight - m_itemSpacing) / SlotHeight); }
		}

		private Rectangle GetItemRectangle(int index)
		{
			// The item is centred horizontally, and its top is placed relative to the first shown
			// item. Example: index 7 with m_firstVisible 6 gives a top of 24 + 2 + 62 = 88.
			return new Rectangle((Width - m_itemSize.Width) / 2, ButtonHeight + m_itemSpacing + (index - m_firstVisible) * SlotHeight,
				m_itemSize.Width, m_itemSize.Height);
		}

		private Rectangle GetCrossRectangle(int index)
		{
			Rectangle item = GetItemRectangle(index);
			// A CrossSize square inset 2 pixels from the item's top-right corner.
			return new Rectangle(item.Right - CrossSize - 2, item.Top + 2, CrossSize, CrossSize);
		}

		private int HitTest(Point point)
		{
			// Only shown slots are tested, so scrolled-off items never match even if their
			// computed rectangles would contain the point.
			for (int i = m_firstVisible; i < m_items.Count && i < m_firstVisible + VisibleCount; i++)
			{
				if (GetItemRectangle(i).Contains(point))
					return i;
			}
			return -1;
		}

		private void UpdateButtons()
		{
			// Min is applied before Max, so a strip with fewer items than slots ends at 0.
			// Example: 3 items and 4 slots give min(first, -1) = -1, then 0. This also pulls back
			// any step the button handlers take past either end.
			m_firstVisible = Math.Max(0, Math.Min(m_firstVisible, m_items.Count - VisibleCount));
			upBtn.Enabled = m_firstVisible > 0;
			downBtn.Enabled = m_firstVisible + VisibleCount < m_items.Count;
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateButtons();
		}

		private void upBtn_Click(object sender, EventArgs e)
		{
			// No bound check is needed here because UpdateButtons clamps the value right after.
			m_firstVisible--;
			UpdateButtons();
		}

		private void downBtn_Click(object sender, EventArgs e)
		{
			m_firstVisible++;
			UpdateButtons();
		}

		#endregion _ Layout _

		#region _ Mouse _

		/// <summary>
		/// Moves the hover to another item (-1: none), hiding and showing the preview.
		/// </summary>
		private void SetHover(int index)
		{
			if (index == m_hover)
				return;
			// The old item's preview is hidden before m_hover changes, and only if one was
			// hovered.
			if (m_hover >= 0 && HideBigImage != null)
				HideBigImage(this, EventArgs.Empty);
			m_hover = index;
			Invalidate();
			// No preview is raised for an item without a picture. The rectangle is converted to
			// screen coordinates so a preview outside this control can be placed next to the item.
			if (index >= 0 && ShowBigImage != null && m_items[index].Picture != null)
				ShowBigImage(this, new ShowBigImageEventArgs(m_items[index].Picture, RectangleToScreen(GetItemRectangle(index))));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// A point between or beside items gives -1, which clears the hover.
			SetHover(HitTest(e.Location));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SetHover(-1);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int index = HitTest(e.Location);
			if (e.Button != MouseButtons.Left || index < 0)
				return;

			// The item is read before removal because RemoveAt shifts the later indexes. Hover is
			// cleared first so the preview is hidden and m_hover never points at a shifted index.
			WorkAreaInfo info = m_items[index];
			SetHover(-1);
			if (GetCrossRectangle(index).Contains(e.Location))
			{
				m_items.RemoveAt(index);
				// Re-clamps after the removal. Example: 5 items, 4 slots and first 1; after
				// removing one, 4 items remain and first drops to 0, so no empty slot is left at
				// the bottom.
				UpdateButtons();
				if (SnapShotDeleted != null)
					SnapShotDeleted(this, new SnapShotItemEventArgs(info));
			}
			else if (SnapShotClick != null)
				SnapShotClick(this, new SnapShotEventArgs(info.Clone()));
		}

		#endregion _ Mouse _

		#region _ Painting _

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			GradientPanel.FillGradient(g, ClientRectangle, 0, StartColor, EndColor, BackColor, LinearGradientMode.Vertical);
			// Keeps item drawing inside the band between the two buttons, so a partly scrolled
			// slot is cut at the band edge.
			g.SetClip(new Rectangle(0, ButtonHeight, Width, Height - 2 * ButtonHeight));
			for (int i = m_firstVisible; i < m_items.Count && i < m_firstVisible + VisibleCount; i++)
			{
				Rectangle rect = GetItemRectangle(i);
				g.FillRectangle(Brushes.White, rect);
				Image picture = m_items[i].Picture;
				if (picture != null)
				{
					// The picture is fitted into the item minus a 2-pixel margin each side and
					// keeps its aspect ratio. Example: a 200x100 picture in a 55x60 item gives
					// min(51/200, 56/100) = 0.255, so it is drawn at 51x25.5 and centred.
					float scale = Math.Min((float)(rect.Width - 4) / picture.Width, (float)(rect.Height - 4) / picture.Height);
					SizeF size = new SizeF(picture.Width * scale, picture.Height * scale);
					g.DrawImage(picture, rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
				}
				// Width and height are reduced by 1 because DrawRectangle's outline extends one
				// pixel past the given size.
				g.DrawRectangle(i == m_hover ? SystemPens.Highlight : SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
				if (i == m_hover)
					DrawCross(g, GetCrossRectangle(i));
				if (m_separatorSkin != null)
					g.DrawImage(m_separatorSkin, 0, rect.Bottom + m_itemSpacing / 2, Width, m_separatorSkin.Height);
			}
			g.ResetClip();
			base.OnPaint(e);
		}

		private static void DrawCross(Graphics g, Rectangle rect)
		{
			g.FillRectangle(Brushes.Firebrick, rect);
			using (Pen pen = new Pen(Color.White, 2))
			{
				// Both diagonals are inset 3 pixels so the white X stays inside the red square.
				g.DrawLine(pen, rect.Left + 3, rect.Top + 3, rect.Right - 3, rect.Bottom - 3);
				g.DrawLine(pen, rect.Right - 3, rect.Top + 3, rect.Left + 3, rect.Bottom - 3);
			}
		}

		#endregion _ Painting _

		/// <summary>
		/// The scroll buttons' texts (shown while they have no pictures).
		/// </summary>
		public void Localize(Localizer localizer)
		{
			upBtn.Text = localizer.GetString(XmlNodes.IN_Up);
			downBtn.Text = localizer.GetString(XmlNodes.IN_Down);
		}
	}
}
