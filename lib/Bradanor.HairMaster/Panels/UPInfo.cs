/*
 * A read-only view with a caption and three "label: value" lines for the profile. When built with
 * trial set to true, a trial notice is appended below. The text is rebuilt each time the control
 * becomes visible, so edits made on the wizard pages appear on the next show. It is not updated
 * while it stays visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The info view: the profile of the work area's project, and in trial mode the trial notice.
	/// </summary>
	public class UPInfo : UserControl
	{
		private readonly bool m_trial;
		private Label m_caption;
		private Label m_profile;

		public UPInfo() : this(false)
		{
		}

		public UPInfo(bool trial)
		{
			m_trial = trial;
			this.m_caption = new Label();
			this.m_caption.Dock = DockStyle.Top;
			this.m_caption.Height = 40;
			this.m_caption.Font = new Font(this.Font.FontFamily, 14f, FontStyle.Bold);
			this.m_profile = new Label();
			this.m_profile.Dock = DockStyle.Fill;
			this.m_profile.Font = new Font(this.Font.FontFamily, 11f);
			this.Controls.Add(this.m_profile);
			// The Fill label is added before the Top caption so the caption claims its strip first
			// and the profile fills the rest. Reversing the order would let the profile extend
			// under the caption.
			this.Controls.Add(this.m_caption);
			this.Padding = new Padding(16);
		}

		/// <summary>
		/// Reads the profile whenever the view shows.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (this.Visible)
			{
				Localizer localizer = Localizer.Instance;
				WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
				this.m_caption.Text = localizer.GetString(XmlNodes.UP_Info);
				// String.Format prints null profile values as empty text, so an unset field shows
				// as a bare label.
				string text = String.Format("{0}: {1}\n\n{2}: {3}\n\n{4}: {5}",
					localizer.GetString(XmlNodes.UP_UserName), info.UserName,
					localizer.GetString(XmlNodes.UP_FaceType), info.FaceType,
					localizer.GetString(XmlNodes.UP_ColorType), info.ColorType);
				if (m_trial)
					text += "\n\n\n" + localizer.GetString(XmlNodes.Trial);
				this.m_profile.Text = text;
			}
			base.OnVisibleChanged(e);
		}
	}
}
