using System.Drawing;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A small "please wait" window showing its Text under a wait cursor;
	/// the main window closes it when a long job ends.
	/// </summary>
	public class WaitDlg : Form
	{
		public WaitDlg()
		{
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(220, 60);
			this.Cursor = Cursors.WaitCursor;
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			base.OnPaint(e);
		}
	}
}
