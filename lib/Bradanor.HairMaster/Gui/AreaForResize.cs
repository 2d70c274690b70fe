using System.Drawing;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// The size grip in a borderless window's corner; its owner resizes the window
	/// from its mouse events.
	/// </summary>
	public class AreaForResize : Control
	{
		public AreaForResize()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
		}

		/// <summary>The grip's location (as set by the designer).</summary>
		public Point SetGetLocation
		{
			get { return Location; }
			set { Location = value; }
		}

		/// <summary>The grip's size (as set by the designer).</summary>
		public Size SetGetSize
		{
			get { return Size; }
			set { Size = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			ControlPaint.DrawSizeGrip(e.Graphics, BackColor.A == 0 ? SystemColors.Control : BackColor, ClientRectangle);
			base.OnPaint(e);
		}
	}
}
