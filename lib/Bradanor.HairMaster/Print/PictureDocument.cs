/*
 * Prints the work area's picture, then, when WithSnapShots is set, each snapshot picture, one to a
 * page. OnBeginPrint builds the list of pictures and OnPrintPage draws one entry per call, fitted
 * into the margins. On the first page with WithProfile, the profile text takes the right part of
 * the page. OnEndPrint disposes the rendered picture. RenderPages drives these same three steps
 * onto bitmaps for a preview. Changing either layout flag raises LayoutChanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Print
{
	/// <summary>
	/// The document the print pages share: the picture (one a page, or with the profile beside it),
	/// then, when chosen, one snapshot a page.
	/// </summary>
	public class PictureDocument : PrintDocument
	{
		/// <summary>
		/// The print pages and the preview all share this one document, so the flags set on one
		/// page hold for the others.
		/// </summary>
		private static readonly PictureDocument m_instance = new PictureDocument();

		private bool m_withSnapShots;
		private bool m_withProfile;
		private ArrayList m_pictures;
		private int m_page;

		/// <summary>Raised when the layout changes (the preview redraws).</summary>
		public event EventHandler LayoutChanged;

		public static PictureDocument Instance
		{
			get { return m_instance; }
		}

		/// <summary>The snapshots follow the picture, one a page.</summary>
		public bool WithSnapShots
		{
			get { return m_withSnapShots; }
			set
			{
				m_withSnapShots = value;
				OnLayoutChanged();
			}
		}

		/// <summary>The profile is written beside the picture.</summary>
		public bool WithProfile
		{
			get { return m_withProfile; }
			set
			{
				m_withProfile = value;
				OnLayoutChanged();
			}
		}

		private void OnLayoutChanged()
		{
			if (LayoutChanged != null)
				LayoutChanged(this, EventArgs.Empty);
		}

		#region _ Printing _

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			m_pictures = new ArrayList();
			// Entry 0 is always the freshly rendered picture. It is the only entry OnEndPrint
			// disposes; snapshot pictures are left to their WorkAreaInfo objects.
			m_pictures.Add(WorkArea.Instance.RenderImage());
			if (m_withSnapShots)
			{
				// If no strip is found in the form's control tree, only the picture prints.
				SnapShot strip = FindSnapShot(WorkArea.Instance.FindForm());
				if (strip != null)
				{
					foreach (WorkAreaInfo info in strip.GetSnapshots())
						m_pictures.Add(info.Picture);
				}
			}
			// Resetting the page makes each job start at the first picture.
			m_page = 0;
			base.OnBeginPrint(e);
		}

		private static SnapShot FindSnapShot(Control parent)
		{
			if (parent == null)
				return null;
			foreach (Control c in parent.Controls)
			{
				// Depth-first search: the first SnapShot found under any child is returned.
				SnapShot found = c as SnapShot ?? FindSnapShot(c);
				if (found != null)
					return found;
			}
			return null;
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			Rectangle area = e.MarginBounds;
			if (m_page == 0 && m_withProfile)
			{
				// For example, with 600-wide margins the picture keeps 360, and the profile runs
				// from 380 past the left edge to the right margin.
				int width = area.Width * 3 / 5;
				DrawProfile(e.Graphics, Rectangle.FromLTRB(area.Left + width + 20, area.Top, area.Right, area.Bottom));
				area.Width = width;
			}
			Image picture = (Image)m_pictures[m_page];
			if (picture != null)
			{
				// The picture is fitted without distortion and drawn at the area's top-left, not
				// centred. For example, a 720×600 picture in a 360×900 area gives min(0.5, 1.5) =
				// 0.5, so it is drawn at 360×300.
				float scale = Math.Min((float)area.Width / picture.Width, (float)area.Height / picture.Height);
				e.Graphics.DrawImage(picture, area.X, area.Y, picture.Width * scale, picture.Height * scale);
			}
			m_page++;
			// The last entry ends the job; with one picture there is a single page.
			e.HasMorePages = m_page < m_pictures.Count;
			base.OnPrintPage(e);
		}

		private static void DrawProfile(Graphics g, Rectangle area)
		{
			Localizer localizer = Localizer.Instance;
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			string text = localizer.GetString(XmlNodes.UP_UserName) + ": " + info.UserName + "\n\n" +
				localizer.GetString(XmlNodes.UP_FaceType) + ": " + info.FaceType + "\n\n" +
				localizer.GetString(XmlNodes.UP_ColorType) + ": " + info.ColorType;
			using (Font font = new Font(FontFamily.GenericSansSerif, 14))
			{
				g.DrawString(text, font, Brushes.Black, area);
			}
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			if (m_pictures != null && m_pictures[0] != null)
				((Image)m_pictures[0]).Dispose();
			m_pictures = null;
			base.OnEndPrint(e);
		}

		#endregion _ Printing _

		/// <summary>
		/// The pages drawn into pictures (the printer's page, or A4 where there is no printer):
		/// the preview, as Mono's PrintPreviewControl cannot preview without a printer.
		/// </summary>
		public Image[] RenderPages()
		{
			// A4 in hundredths of an inch, with one-inch margins; each bitmap pixel is one
			// hundredth of an inch.
			Rectangle page = new Rectangle(0, 0, 827, 1169);
			Rectangle marginBounds = Rectangle.Inflate(page, -100, -100);
			if (PrinterSettings.IsValid)
			{
				page = DefaultPageSettings.Bounds;
				Margins margins = DefaultPageSettings.Margins;
				// The margins are measured from the printer page's own edges.
				marginBounds = Rectangle.FromLTRB(margins.Left, margins.Top, page.Width - margins.Right, page.Height - margins.Bottom);
			}
			ArrayList pages = new ArrayList();
			PrintPageEventArgs args;
			// The overrides are called directly, with no printer involved. Every page is a new
			// white bitmap that the caller must dispose.
			OnBeginPrint(new PrintEventArgs());
			do
			{
				Bitmap bitmap = new Bitmap(page.Width, page.Height);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					args = new PrintPageEventArgs(g, marginBounds, page, DefaultPageSettings);
					OnPrintPage(args);
				}
				pages.Add(bitmap);
			}
			while (args.HasMorePages);
			OnEndPrint(new PrintEventArgs());
			return (Image[])pages.ToArray(typeof(Image));
		}
	}
}
