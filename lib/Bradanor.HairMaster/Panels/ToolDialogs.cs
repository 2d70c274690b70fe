using System.Drawing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// An owned tool window that keeps to the work area's bottom right corner.
	/// </summary>
	public class ToolDlg : Form, IRelocate
	{
		public ToolDlg()
		{
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
		}

		/// <summary>
		/// Places the window at the work area's bottom right (the position is the owner's).
		/// </summary>
		public void Relocate(MousePositionEventArg e)
		{
			Location = new Point(e.SetGetPosition.X + WorkArea.Instance.Parent.Right - Width,
				e.SetGetPosition.Y + WorkArea.Instance.Parent.Bottom - Height);
		}
	}

	/// <summary>The window keeps a field of this type; nothing shows it.</summary>
	public class PictureChanges : UserControl { }

	/// <summary>Relocated by the window when it is owned; nothing opens it.</summary>
	public class PartDlg : ToolDlg { }

	/// <summary>Relocated by the window when it is owned; nothing opens it.</summary>
	public class PartFilterDlg : ToolDlg { }

	/// <summary>Relocated by the window when it is owned; nothing opens it.</summary>
	public class HairPropertiesDlg : ToolDlg { }

	/// <summary>Relocated and closed by the window when it is owned; nothing opens it.</summary>
	public class ColourerDlg : ToolDlg { }
}
