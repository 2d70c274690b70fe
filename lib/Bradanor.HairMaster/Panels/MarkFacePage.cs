using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// Tells the user to click the eyes and the chin; the work area does the marking.
	/// </summary>
	public class MarkFacePage : WizardPage
	{
		/// <summary>
		/// Raised when the face is marked while the page shows.
		/// </summary>
		public event EventHandler CloseWizard;

		private Label m_instruction;

		public MarkFacePage() : base(XmlNodes.MF_Caption)
		{
			this.m_instruction = AddControl(new Label(), 40);
			this.m_instruction.Height = 80;
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_instruction.Text = localizer.GetString(XmlNodes.MF_Instruction);
		}

		public override void OnPageSetActive(IWizardSheet sheet)
		{
			WorkArea.Instance.FaceParsingEnd -= new EventHandler(workArea_FaceParsingEnd);
			WorkArea.Instance.FaceParsingEnd += new EventHandler(workArea_FaceParsingEnd);
			base.OnPageSetActive(sheet);
		}

		private void workArea_FaceParsingEnd(object sender, EventArgs e)
		{
			if (this.Visible && CloseWizard != null)
				CloseWizard(this, EventArgs.Empty);
		}
	}
}
