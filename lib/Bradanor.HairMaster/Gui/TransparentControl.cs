using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A container that can have a transparent background (it then shows its parent).
	/// </summary>
	public class TransparentControl : Control
	{
		public TransparentControl()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}
	}
}
