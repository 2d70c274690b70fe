using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;

namespace Bradanor.HairMaster.Print
{
	/// <summary>
	/// The layout page: one picture a page, or the picture with the profile beside it.
	/// Shows the preview; Next prints.
	/// </summary>
	public class WizPrintTemplate : WizardPage
	{
		private RadioButton m_onePictureRadio;
		private RadioButton m_profileRadio;

		public WizPrintTemplate() : base(XmlNodes.PR_Template)
		{
			this.m_onePictureRadio = AddControl(new RadioButton(), 40);
			this.m_profileRadio = AddControl(new RadioButton(), 68);
			this.m_onePictureRadio.Checked = true;
			this.m_profileRadio.CheckedChanged += new EventHandler(profileRadio_CheckedChanged);
		}

		private void profileRadio_CheckedChanged(object sender, EventArgs e)
		{
			PictureDocument.Instance.WithProfile = this.m_profileRadio.Checked;
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_onePictureRadio.Text = localizer.GetString(XmlNodes.PR_OnePicture);
			this.m_profileRadio.Text = localizer.GetString(XmlNodes.PR_WithProfile);
		}

		/// <summary>
		/// Prints to the system printer; where that fails, shows why and stays.
		/// </summary>
		public override int OnWizardNext(IWizardSheet sheet)
		{
			try
			{
				PictureDocument.Instance.Print();
			}
			catch (Exception ex)
			{
				MessageShower.ShowError(ex.Message);
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Shows the print preview.
		/// </summary>
		public override void OnPageSetActive(IWizardSheet sheet)
		{
			sheet.SwitchView(4);
		}
	}
}
