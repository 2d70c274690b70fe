// STAND-IN for the maker's web browser control (an Internet Explorer host). It can't run
// here: Mono's WebBrowser renders nothing under X11 and never completes a page. This plain
// control shows the text of a local page (its tags stripped), fetches no URL (a web address
// is only shown), and raises DocumentComplete after Navigate as the real control does.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// Options of the web browser.
	/// </summary>
	public enum BrowserOptions
	{
		UploadIsNotVisible
	}

	/// <summary>
	/// Stand-in for the web browser: a read-only text view of a local page.
	/// </summary>
	public class WebBrowserEx : Control
	{
		/// <summary>Raised after Navigate has shown the page (later, from the message loop, as the real control).</summary>
		public event EventHandler DocumentComplete;

		private TextBox m_textBox;
		private Timer m_completeTimer;

		public WebBrowserEx()
		{
			m_completeTimer = new Timer();
			m_completeTimer.Interval = 1;
			m_completeTimer.Tick += new EventHandler(completeTimer_Tick);
			m_textBox = new TextBox();
			m_textBox.Multiline = true;
			m_textBox.ReadOnly = true;
			m_textBox.BorderStyle = BorderStyle.None;
			m_textBox.BackColor = System.Drawing.SystemColors.Window;
			m_textBox.ScrollBars = ScrollBars.Vertical;
			this.Controls.Add(m_textBox);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			m_textBox.Bounds = ClientRectangle;	// Mono keeps a docked text box one line high
		}

		#region _ Properties kept from the real control _

		public bool EnableHtmlDocumentEventHandling { get; set; }

		public BrowserOptions Options { get; set; }

		public bool XPThemed { get; set; }

		public bool ScrollBarsVisible
		{
			get { return m_textBox.ScrollBars != ScrollBars.None; }
			set { m_textBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None; }
		}

		#endregion _ Properties kept from the real control _

		/// <summary>
		/// Shows a local page's text; any other address is only shown, not fetched.
		/// </summary>
		public void Navigate(string url)
		{
			string path = url;
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				path = new Uri(path).LocalPath;
			path = path.Replace('\\', Path.DirectorySeparatorChar);
			m_textBox.Text = File.Exists(path) ? HtmlToText(File.ReadAllText(path)) : url;
			m_completeTimer.Start();
		}

		private void completeTimer_Tick(object sender, EventArgs e)
		{
			m_completeTimer.Stop();
			if (DocumentComplete != null)
				DocumentComplete(this, EventArgs.Empty);
		}

		/// <summary>
		/// Adds the text of an HTML fragment to the page.
		/// </summary>
		public void AppendHTML(string html)
		{
			m_textBox.Text += HtmlToText(html);
		}

		/// <summary>
		/// The text of HTML: scripts, styles and tags dropped, line breaks kept for
		/// block tags, entities decoded.
		/// </summary>
		private static string HtmlToText(string html)
		{
			string text = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr|/title)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			return Regex.Replace(text, @" *\r\n *", "\r\n").Trim() + "\r\n";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_completeTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
