using System.Drawing;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// The start screen: a borderless window telling what the program is doing
	/// (<see cref="Description"/>, fed from Localizer.Description).
	/// </summary>
	public class ScreenDlg : Form
	{
		private Label m_description;

		public ScreenDlg()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ClientSize = new Size(360, 120);
			m_description = new Label();
			m_description.Dock = DockStyle.Bottom;
			m_description.Height = 24;
			m_description.TextAlign = ContentAlignment.MiddleCenter;
			this.Controls.Add(m_description);
		}

		/// <summary>What the program is doing now.</summary>
		public string Description
		{
			get { return m_description.Text; }
			set { m_description.Text = value; m_description.Update(); }
		}
	}
}
