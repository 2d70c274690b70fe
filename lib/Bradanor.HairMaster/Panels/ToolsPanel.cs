/*
 * Shows the work area's crop box through a check box and crops the photo with a button. The button
 * follows the work area's own cropping state, not the click. Hiding the page or cropping unchecks
 * the box, and that change goes through the same handler, which turns the box off and disables the
 * button.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The tools page: shows the work area's crop box and crops the photo to it.
	/// </summary>
	public class ToolsPanel : WizardPage
	{
		private CheckBox m_showCropCheck;
		private Button m_cropBtn;

		public ToolsPanel() : base(XmlNodes.TL_Caption)
		{
			this.m_showCropCheck = AddControl(new CheckBox(), 40);
			this.m_cropBtn = AddControl(new Button(), 72);
			this.m_cropBtn.Enabled = false;
			this.m_showCropCheck.CheckedChanged += new EventHandler(showCropCheck_CheckedChanged);
			this.m_cropBtn.Click += new EventHandler(cropBtn_Click);
		}

		private void showCropCheck_CheckedChanged(object sender, EventArgs e)
		{
			WorkArea.Instance.SelectedCropBox(this.m_showCropCheck.Checked);
			// Both controls take the work area's answer, so they stay in step with it even when
			// the request is not carried out. Setting Checked to a different value raises
			// CheckedChanged once more.
			this.m_cropBtn.Enabled = this.m_showCropCheck.Checked = WorkArea.Instance.IsCropping;
		}

		private void cropBtn_Click(object sender, EventArgs e)
		{
			WorkArea.Instance.ApplyCrop();
			// Unchecking runs the handler, which hides the box and disables the button.
			this.m_showCropCheck.Checked = false;
		}

		/// <summary>
		/// The box hides with the page.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The box is hidden whenever the page is hidden.
			if (!this.Visible)
				this.m_showCropCheck.Checked = false;
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_showCropCheck.Text = localizer.GetString(XmlNodes.TL_ShowCrop);
			this.m_cropBtn.Text = localizer.GetString(XmlNodes.TL_ApplyCrop);
		}
	}
}
