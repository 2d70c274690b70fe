using System;
using System.Drawing;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// A position the owned dialogs move along with.
	/// </summary>
	public class MousePositionEventArg : EventArgs
	{
		private Point m_position;

		public Point SetGetPosition
		{
			get { return m_position; }
			set { m_position = value; }
		}
	}

	/// <summary>
	/// A dialog that follows its owner when the owner moves or resizes.
	/// </summary>
	public interface IRelocate
	{
		void Relocate(MousePositionEventArg e);
	}
}
