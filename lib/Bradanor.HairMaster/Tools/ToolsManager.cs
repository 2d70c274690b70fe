using System;

namespace Bradanor.HairMaster.Tools
{
	/// <summary>
	/// The view tools of the work area.
	/// </summary>
	public enum Tool
	{
		Move,
		Rotate,
		Zoom
	}

	/// <summary>
	/// Sent when the current tool is set.
	/// </summary>
	public class ToolChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Keeps the tool the work area uses.
	/// </summary>
	public class ToolsManager
	{
		public delegate void ToolChangedHandler(object sender, ToolChangedEventArgs args);

		/// <summary>Raised each time the tool is set.</summary>
		public event ToolChangedHandler ToolChanged;

		private static readonly ToolsManager m_instance = new ToolsManager();
		private Tool m_currentTool = Tool.Move;

		private ToolsManager()
		{
		}

		public static ToolsManager Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// The tool in use; setting it (even to the same tool) raises ToolChanged.
		/// </summary>
		public Tool CurrentTool
		{
			get { return m_currentTool; }
			set
			{
				m_currentTool = value;
				if (ToolChanged != null)
					ToolChanged(this, new ToolChangedEventArgs());
			}
		}
	}
}
