/*
 * The first print page, with two radio buttons that choose between the picture alone and the
 * picture with its snapshots. The choice is written to PictureDocument.WithSnapShots as soon as it
 * changes.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;

namespace Bradanor.HairMaster.Print
{
	/// <summary>
	/// The first print page: the picture alone, or the picture and its snapshots.
	/// </summary>
	public class WizPrintStartPage : WizardPage
	{
		private RadioButton m_pictureRadio;
		private RadioButton m_snapShotsRadio;

		public WizPrintStartPage() : base(XmlNodes.PR_Start)
		{
			this.m_pictureRadio = AddControl(new RadioButton(), 40);
			this.m_snapShotsRadio = AddControl(new RadioButton(), 68);
			// The handler is attached after this line, so the default choice is not written into
			// the document.
			this.m_pictureRadio.Checked = true;
			// Both buttons share this page as their container, so checking either one unchecks the
			// other. That raises CheckedChanged on the snapshots button in both directions, and
			// one handler covers both.
			this.m_snapShotsRadio.CheckedChanged += new EventHandler(snapShotsRadio_CheckedChanged);
		}

		private void snapShotsRadio_CheckedChanged(object sender, EventArgs e)
		{
			PictureDocument.Instance.WithSnapShots = this.m_snapShotsRadio.Checked;
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_pictureRadio.Text = localizer.GetString(XmlNodes.PR_Picture);
			this.m_snapShotsRadio.Text = localizer.GetString(XmlNodes.PR_WithSnapShots);
		}
	}
}
