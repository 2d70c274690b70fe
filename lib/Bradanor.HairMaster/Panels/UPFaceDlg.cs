using System;
using System.Drawing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// A small borderless window under the work area showing the chosen face type.
	/// </summary>
	public class UPFaceDlg : Form
	{
		private static UPFaceDlg m_instance;
		private Label m_faceType;

		/// <summary>
		/// Sets <see cref="Instance"/>.
		/// </summary>
		public UPFaceDlg()
		{
			m_instance = this;
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Size = new Size(232, 40);
			this.m_faceType = new Label();
			this.m_faceType.Dock = DockStyle.Fill;
			this.m_faceType.TextAlign = ContentAlignment.MiddleCenter;
			this.m_faceType.Font = new Font(this.Font, FontStyle.Bold);
			this.Controls.Add(this.m_faceType);
		}

		/// <summary>
		/// The dialog last created (null once it is disposed).
		/// </summary>
		public static UPFaceDlg Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// Reads the face type of the work area's profile again.
		/// </summary>
		public override void Refresh()
		{
			this.m_faceType.Text = Localizer.Instance.GetString(XmlNodes.UP_FaceType) + ": " +
				WorkArea.Instance.WorkAreaInfo.FaceType;
			base.Refresh();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			if (this.Visible)
				Refresh();
			base.OnVisibleChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (m_instance == this)
				m_instance = null;
			base.Dispose(disposing);
		}
	}
}
