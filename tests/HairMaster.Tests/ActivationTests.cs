/*
 * Checks the three activation panels. Register returns its error codes for missing input and bad
 * codes, and refuses even a well-formed code on an unregistered machine. The Internet panel
 * switches between code entry and an e-mail request, with the message boxes answered and recorded.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;
using Xunit;

namespace HairMaster.Tests
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel with each other, which keeps these UI
	/// tests apart.
	/// </summary>
	[Collection("UI")]
	public class ActivationTests
	{
		/// <summary>
		/// Finds a control by its Name among all descendants. If none matches, indexing the empty
		/// result throws.
		/// </summary>
		private static T Field<T>(Control panel, string name) where T : Control
		{
			return (T)panel.Controls.Find(name, true)[0];
		}

		[Fact]
		public void RegisterCodesFromTheInputAndNothingPassesTheCheck()
		{
			TestEnv.Init();
			// Every assertion below assumes the machine starts unregistered.
			Assert.False(HMHelper.CheckIsRegistered());

			ActInternet www = new ActInternet();
			ActEmailPanel email = new ActEmailPanel();
			ActPhonePanel phone = new ActPhonePanel();
			// These codes come from input other than the code. The e-mail panel still returns 11
			// with an e-mail but no card. Filling the card and the Internet e-mail lets the loop
			// reach the code checks.
			Assert.Equal(12, www.Register());
			Assert.Equal(11, email.Register());
			Field<TextBox>(email, "emailBox").Text = "me@example.com";
			Assert.Equal(11, email.Register());
			Field<TextBox>(email, "cardBox").Text = "4111";
			Field<TextBox>(www, "emailBox").Text = "me@example.com";

			foreach (Control panel in new Control[] { www, email, phone })
			{
				Func<int> register = panel == www ? (Func<int>)www.Register : panel == email ? (Func<int>)email.Register : phone.Register;
				TextBox code = Field<TextBox>(panel, "codeBox");
				// A 5-digit code gives 1, letters give 2, and ten digits with surrounding spaces
				// pass the format, are trimmed, and get 5 from the check.
				code.Text = "12345";
				Assert.Equal(1, register());
				code.Text = "12345abcde";
				Assert.Equal(2, register());
				code.Text = " 1234567890 ";
				Assert.Equal(5, register());
			}
		}

		[Fact]
		public void InternetPanelSwitchesBetweenCodeAndRequest()
		{
			TestEnv.Init();
			using (Form form = new Form())
			{
				ActInternet www = new ActInternet();
				int sent = 0;
				www.EmailSent += delegate { sent++; };
				form.Controls.Add(www);
				form.Show();
				RegForm.hardwarecode = "0000012345";
				// Hiding and showing the panel makes it reload RegForm.hardwarecode.
				www.Visible = false;
				www.Visible = true;
				Assert.Equal("0000012345", Field<TextBox>(www, "hardwareBox").Text);
				Assert.True(Field<TextBox>(www, "codeBox").Visible);
				Assert.False(Field<Button>(www, "sendBtn").Visible);

				www.SetVisibility(true);
				Assert.True(Field<TextBox>(www, "emailBox").Visible);
				Assert.False(Field<TextBox>(www, "codeBox").Visible);
				Assert.True(Field<Button>(www, "sendBtn").Visible);
				// Each message box is answered with OK and its text is recorded in order.
				using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
				{
					// The first click, with no e-mail, gives a warning and raises no EmailSent.
					// The second click raises it once and then reports no Internet access.
					Field<Button>(www, "sendBtn").PerformClick();
					Assert.Equal(0, sent);
					Field<TextBox>(www, "emailBox").Text = "me@example.com";
					Field<Button>(www, "sendBtn").PerformClick();
					Assert.Equal(1, sent);
					Assert.Equal(new[] { Localizer.Instance.GetString(XmlNodes.RegForm_HaveToEnterEmail),
						Localizer.Instance.GetString(XmlNodes.Activation_NoAccessInternet) }, w.Texts);
				}

				// Going back hides the request controls and shows the code box again.
				www.SetVisibility(false);
				Assert.True(Field<TextBox>(www, "codeBox").Visible);
				Assert.False(Field<Button>(www, "sendBtn").Visible);
			}
		}
	}
}
