using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// Activation by e-mail: the user gives his e-mail and card number with the
	/// hardware code and types the activation code he gets back.
	/// </summary>
	public class ActEmailPanel : ActPanel
	{
		private TextBox m_emailBox;
		private TextBox m_cardBox;

		public ActEmailPanel()
		{
			this.m_emailBox = AddField(XmlNodes.RegForm_Email, "emailBox");
			this.m_cardBox = AddField(XmlNodes.RegForm_Card, "cardBox");
			// room for the dialog's Get code button, shown over this panel
			this.m_top += 44;
			this.m_codeBox = AddField(XmlNodes.RegForm_Code, "codeBox");
		}

		/// <summary>
		/// 11 no e-mail or card number, 1 code too short, 2 not a number,
		/// 5 refused by the licence check, 0 activated.
		/// </summary>
		public int Register()
		{
			if (m_emailBox.Text.Trim().Length == 0 || m_cardBox.Text.Trim().Length == 0)
				return 11;
			return CheckCode(LicenceAccepts);
		}
	}
}
