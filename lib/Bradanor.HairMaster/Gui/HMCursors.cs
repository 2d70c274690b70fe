using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// The program's cursors: the plain system cursors (no cursor files are shipped).
	/// </summary>
	public class HMCursors : ILocalizable
	{
		/// <summary>The pointer over the work area and the snapshot strip.</summary>
		public static Cursor DefaultCursor
		{
			get { return Cursors.Default; }
		}

		/// <summary>The cursor while a window is dragged.</summary>
		public static Cursor SizeAllCursor
		{
			get { return Cursors.SizeAll; }
		}

		/// <summary>
		/// The language file names no cursors, so the system ones stay.
		/// </summary>
		public void Localize(Localizer localizer)
		{
		}
	}
}
