using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The profile's first step: the user's name.
	/// </summary>
	public class UPUserName : WizardPage
	{
		private TextBox m_name;

		public UPUserName() : base(XmlNodes.UP_UserName)
		{
			this.m_name = AddControl(new TextBox(), 40);
		}

		/// <summary>
		/// Refuses an empty name; stores the name.
		/// </summary>
		public override int OnWizardNext(IWizardSheet sheet)
		{
			string name = this.m_name.Text.Trim();
			if (name.Length == 0)
			{
				MessageShower.ShowWarningOK(XmlNodes.UP_EnterName);
				return -1;
			}
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			UPEdit.SetProfile(name, info.FaceType, info.ColorType);
			return 0;
		}

		public override void OnPageSetActive(IWizardSheet sheet)
		{
			this.m_name.Text = WorkArea.Instance.WorkAreaInfo.UserName;
			base.OnPageSetActive(sheet);
		}
	}
}
