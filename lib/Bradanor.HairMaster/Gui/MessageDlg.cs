using System;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A modal message with the program's caption.
	/// </summary>
	public static class MessageDlg
	{
		/// <summary>
		/// Shows the node's text from the program's language file.
		/// </summary>
		public static DialogResult Show(IWin32Window owner, XmlNodes node, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(Localizer.Instance, owner, Localizer.Instance.GetString(node), buttons, icon);
		}

		public static DialogResult Show(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(Localizer.Instance, owner, text, buttons, icon);
		}

		/// <summary>
		/// Shows the text with the caption of the given language file.
		/// </summary>
		public static DialogResult Show(Localizer localizer, IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			string caption = localizer == null ? String.Empty : localizer.GetString(XmlNodes.OP_HairMaster);
			if (owner == null)
				return MessageBox.Show(text, caption, buttons, icon);
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
