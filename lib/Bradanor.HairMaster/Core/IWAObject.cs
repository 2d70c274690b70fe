using System.Drawing;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// An item of the work area, drawn in scene coordinates.
	/// </summary>
	public interface IWAObject
	{
		/// <summary>True when the item is selected.</summary>
		bool Active { get; }

		/// <summary>Draws the item; the graphics is set to scene coordinates.</summary>
		void Draw(Graphics g);
	}
}
