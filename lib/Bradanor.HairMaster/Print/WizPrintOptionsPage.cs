/*
 * A print-options page whose spinner writes the copy count straight into the shared
 * PictureDocument printer settings on every change.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;

namespace Bradanor.HairMaster.Print
{
	/// <summary>
	/// The print options page: the number of copies.
	/// </summary>
	public class WizPrintOptionsPage : WizardPage
	{
		private Label m_copiesLabel;
		private NumericUpDown m_copies;

		public WizPrintOptionsPage() : base(XmlNodes.PR_Options)
		{
			this.m_copiesLabel = AddControl(new Label(), 40);
			this.m_copies = AddControl(new NumericUpDown(), 64);
			// Limiting the value to 1–99 keeps the cast to short in copies_ValueChanged in range.
			this.m_copies.Minimum = 1;
			this.m_copies.Maximum = 99;
			// The handler is attached after the range is set, so raising the initial value to the
			// minimum does not write to the document.
			this.m_copies.ValueChanged += new EventHandler(copies_ValueChanged);
		}

		private void copies_ValueChanged(object sender, EventArgs e)
		{
			PictureDocument.Instance.PrinterSettings.Copies = (short)this.m_copies.Value;
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_copiesLabel.Text = localizer.GetString(XmlNodes.PR_Copies);
		}
	}
}
