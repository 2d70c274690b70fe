using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// A window that shows the program's messages and hints and switches its views.
	/// </summary>
	public interface IActionNotify
	{
		DialogResult ShowMessage(XmlNodes node, MessageBoxButtons btns, MessageBoxIcon icons);
		DialogResult ShowMessage(string msg, MessageBoxButtons btns, MessageBoxIcon icons);
		void ShowHint(string hint);
		void HideHint();
		void SwitchView(int viewId);
		void DoToolbarClick(int btn);
		void SetButtonPush(int btn);
	}
}
