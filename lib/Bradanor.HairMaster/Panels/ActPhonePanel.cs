using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// Activation by phone: the user reads out the hardware code and types the
	/// activation code he is told.
	/// </summary>
	public class ActPhonePanel : ActPanel
	{
		public ActPhonePanel()
		{
			Label instruction = new Label();
			instruction.Tag = XmlNodes.RegForm_InstructionByPhone;
			AddRow(instruction, 40);
			this.m_codeBox = AddField(XmlNodes.RegForm_Code, "codeBox");
		}

		/// <summary>
		/// 1 code too short, 2 not a number, 5 refused by the licence check, 0 activated.
		/// </summary>
		public int Register()
		{
			return CheckCode(LicenceAccepts);
		}
	}
}
