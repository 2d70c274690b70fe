using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.MarshalDialogs
{
	/// <summary>
	/// The file dialog with a <see cref="PreviewPane"/> on the right.
	/// </summary>
	public class ExOpenFileDialog : ExFileDialog
	{
		public ExOpenFileDialog()
		{
			RightControl = new PreviewPane();
		}

		protected override void OnSelectionChanged()
		{
			PreviewPane preview = RightControl as PreviewPane;
			if (preview != null)
				preview.ShowSize(FileName);
			base.OnSelectionChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				RightControl.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The picture of the selected file (set by the dialog's user), a check box
	/// showing or hiding it, and the picture's size.
	/// </summary>
	public class PreviewPane : UserControl
	{
		public PictureBox pictureBox;
		private CheckBox m_snapshotCheck;
		private Label m_sizeLabel;

		public PreviewPane()
		{
			this.pictureBox = new PictureBox();
			this.pictureBox.Dock = DockStyle.Fill;
			this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.m_snapshotCheck = new CheckBox();
			this.m_snapshotCheck.Dock = DockStyle.Bottom;
			this.m_snapshotCheck.Checked = true;
			this.m_snapshotCheck.Text = Localizer.Instance == null ? "" : Localizer.Instance.GetString(XmlNodes.FD_Preview);
			this.m_snapshotCheck.CheckedChanged += new EventHandler(snapshotCheck_CheckedChanged);
			this.m_sizeLabel = new Label();
			this.m_sizeLabel.Dock = DockStyle.Bottom;
			this.m_sizeLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.m_snapshotCheck);
			this.Controls.Add(this.m_sizeLabel);
			this.Size = new Size(200, 300);
		}

		public void ShowSnapshotCheckbox(bool show)
		{
			this.m_snapshotCheck.Visible = show;
		}

		public void ShowSizeLabel(bool show)
		{
			this.m_sizeLabel.Visible = show;
		}

		/// <summary>
		/// Shows the picture's width and height (empty when it is no picture).
		/// </summary>
		internal void ShowSize(string path)
		{
			try
			{
				using (FileStream stream = File.OpenRead(path))
				using (Image image = Image.FromStream(stream, false, false))
				{
					this.m_sizeLabel.Text = image.Width + " x " + image.Height;
				}
			}
			catch (Exception)
			{
				this.m_sizeLabel.Text = String.Empty;
			}
		}

		private void snapshotCheck_CheckedChanged(object sender, EventArgs e)
		{
			this.pictureBox.Visible = this.m_snapshotCheck.Checked;
		}
	}
}
