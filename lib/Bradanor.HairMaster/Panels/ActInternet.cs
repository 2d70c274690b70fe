using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// Activation through the maker's activation server: either the user enters the
	/// activation code, or (<see cref="SetVisibility"/>(true)) asks the server to
	/// send him one by e-mail.
	/// </summary>
	public class ActInternet : ActPanel
	{
		public delegate void EmailSentHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised when the request for a code has been dealt with.
		/// </summary>
		public event EmailSentHandler EmailSent;

		private TextBox m_emailBox;
		private Button m_sendBtn;

		public ActInternet()
		{
			this.m_emailBox = AddField(XmlNodes.RegForm_Email, "emailBox");
			this.m_codeBox = AddField(XmlNodes.RegForm_Code, "codeBox");
			this.m_sendBtn = new Button();
			this.m_sendBtn.Name = "sendBtn";
			this.m_sendBtn.Tag = XmlNodes.RegForm_Send;
			this.m_sendBtn.Bounds = new System.Drawing.Rectangle(160, this.m_codeBox.Parent.Top, 100, 24);
			this.m_sendBtn.Click += new EventHandler(sendBtn_Click);
			this.Controls.Add(this.m_sendBtn);
			SetVisibility(false);
		}

		/// <summary>
		/// false: the user enters an activation code; true: he asks for one (e-mail and Send).
		/// </summary>
		public void SetVisibility(bool request)
		{
			this.m_codeBox.Parent.Visible = !request;
			this.m_sendBtn.Visible = request;
		}

		/// <summary>
		/// 12 no e-mail, 1 code too short, 2 not a number, 5 refused by the server, 0 activated.
		/// </summary>
		public int Register()
		{
			string email = m_emailBox.Text.Trim();
			if (email.Length == 0)
				return 12;
			return CheckCode(code => ActivationServer.Activate(email, RegForm.hardwarecode, code));
		}

		private void sendBtn_Click(object sender, EventArgs e)
		{
			string email = m_emailBox.Text.Trim();
			if (email.Length == 0)
			{
				MessageDlg.Show(this, XmlNodes.RegForm_HaveToEnterEmail, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (!ActivationServer.RequestCode(email, RegForm.hardwarecode))
				MessageDlg.Show(this, XmlNodes.Activation_NoAccessInternet, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			if (EmailSent != null)
				EmailSent(this, EventArgs.Empty);
		}
	}
}
