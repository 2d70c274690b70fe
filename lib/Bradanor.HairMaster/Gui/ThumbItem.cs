using System.Drawing;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// One thumbnail of a <see cref="ThumbView"/>: its picture, caption, tag and state.
	/// </summary>
	public class ThumbItem
	{
		/// <summary>
		/// How a thumbnail is drawn: Normal, Active (highlighted), KeepDown (selected),
		/// Disabled (greyed).
		/// </summary>
		public enum ThumbState
		{
			Active,
			Disabled,
			KeepDown,
			Normal
		}

		internal Image m_image;
		internal string m_caption;
		internal string m_tag;
		internal ThumbState m_state = ThumbState.Normal;

		internal ThumbItem(Image image, string caption, string tag)
		{
			m_image = image;
			m_caption = caption;
			m_tag = tag;
		}
	}

	/// <summary>
	/// The index of the thumbnail clicked in a <see cref="ThumbView"/>.
	/// </summary>
	public class ThumbClickEventArgs : System.EventArgs
	{
		private int m_thumbIndex;

		public ThumbClickEventArgs(int thumbIndex)
		{
			m_thumbIndex = thumbIndex;
		}

		public int ThumbIndex
		{
			get { return m_thumbIndex; }
		}
	}
}
