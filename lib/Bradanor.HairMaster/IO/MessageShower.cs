/*
 * Shows the program's warnings, errors, notices and yes/no questions through MessageDlg with no
 * owner window, each method fixing its buttons and icon; the XmlNodes overloads hand the node
 * itself to MessageDlg, the string overloads pass the text as given.
 */
using System.Windows.Forms;
using Bradanor.HairMaster.Gui;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// The program's messages, with the language file's texts.
	/// </summary>
	public static class MessageShower
	{
		public static void ShowWarningOK(string message)
		{
			MessageDlg.Show(null, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void ShowWarningOK(XmlNodes node)
		{
			MessageDlg.Show(null, node, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void ShowError(string message)
		{
			MessageDlg.Show(null, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ShowInformOK(XmlNodes node)
		{
			MessageDlg.Show(null, node, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// The only method here that returns the dialog's result, so the caller can act on the
		/// user's answer.
		/// </summary>
		public static DialogResult ShowConfirmYesNo1(string message)
		{
			return MessageDlg.Show(null, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
	}
}
