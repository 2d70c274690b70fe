/*
 * Drives the work area's side pages, the print wizard pages, the tools page and the rotate dialog
 * without the main window. Each test gets a shown form holding a docked WorkArea whose first layer
 * is a generated red 200x100 photo, and pages are added beside it on that form. Mouse input
 * reaches a control by invoking Control's protected handlers through reflection. Face points are
 * given relative to the area's centre and scaled by its zoom. Dispose closes the form and deletes
 * the photo file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;
using Bradanor.HairMaster.Print;
using Xunit;

namespace HairMaster.Tests
{
	[Collection("UI")]
	public class PrintAndGroupsTests : IDisposable
	{
		private class Sheet : IWizardSheet
		{
			/// <summary>
			/// Stays -1 until a page calls SwitchView, so the print test can tell whether the
			/// template page asked for a view at all.
			/// </summary>
			public int View = -1;
			public int NextActivePage { get; set; }
			public void SwitchView(int viewId) { View = viewId; }
		}

		private readonly Form m_form = new Form();
		private readonly WorkArea m_area;
		/// <summary>
		/// The GUID in the name keeps each test instance's photo file apart from every other;
		/// Dispose deletes it.
		/// </summary>
		private readonly string m_photo = Path.Combine(Path.GetTempPath(), "hm-prn-" + Guid.NewGuid().ToString("N") + ".png");

		/// <summary>A shown form with a work area, a red 200x100 photo and the page.</summary>
		public PrintAndGroupsTests()
		{
			TestEnv.Init();
			using (Bitmap b = new Bitmap(200, 100))
			{
				using (Graphics g = Graphics.FromImage(b))
					g.Clear(Color.Red);
				b.Save(m_photo);
			}
			m_form.ClientSize = new Size(700, 450);
			m_area = new WorkArea();
			m_area.Dock = DockStyle.Fill;
			m_form.Controls.Add(m_area);
			m_form.Show();
			m_area.AddLayer(m_photo, true);
		}

		public void Dispose()
		{
			m_form.Dispose();
			File.Delete(m_photo);
		}

		/// <summary>The page added and shown, as the animation panel shows pages.</summary>
		private T Page<T>(T page) where T : Control, ILocalizable
		{
			page.Dock = DockStyle.Left;
			// Added hidden and only then made visible, after localization, so the page sees
			// Visible go from false to true; the groups and tools tests rely on that show and on
			// the later Hide.
			page.Visible = false;
			m_form.Controls.Add(page);
			page.Localize(Localizer.Instance);
			page.Visible = true;
			return page;
		}

		private static T Find<T>(Control parent, int index = 0) where T : Control
		{
			// Only direct children are searched, unlike TestEnv.Find; ElementAt throws when fewer
			// than index + 1 controls of T exist.
			return parent.Controls.OfType<T>().ElementAt(index);
		}

		private static void Mouse(Control c, string method, float x, float y)
		{
			// OnMouseDown and OnMouseUp are protected on Control, so reflection is used; the cast
			// truncates the float coordinates to whole pixels.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)x, (int)y, 0) });
		}

		private void MarkFace()
		{
			foreach (PointF p in new[] { new PointF(-20, -10), new PointF(20, -10), new PointF(0, 30) })
			{
				// A face-relative point is scaled by Zoom and then shifted by the centre offsets:
				// with Zoom 1 and a centre at (350, 225), (-20, -10) lands at (330, 215).
				float x = m_area.XOffsetWCenter + p.X * m_area.Zoom, y = m_area.YOffsetWCenter + p.Y * m_area.Zoom;
				Mouse(m_area, "OnMouseDown", x, y);
				Mouse(m_area, "OnMouseUp", x, y);
			}
		}

		[Fact]
		public void GroupThumbClickAddsItsPictureOverTheFaceHairAsHair()
		{
			GroupsPanel page = Page(new GroupsPanel());
			// Showing the groups page turns the styling display on; the Hide at the end must turn
			// it off again.
			Assert.True(m_area.m_stylingIsVisible);
			MarkFace();
			RectangleF face = m_area.FaceRectangle;
			ThumbView thumbs = Find<ThumbView>(page);
			Assert.Equal(2, thumbs.ThumbsCount);

			// (10, 10) lies inside the first thumbnail, so this adds the first picture of the
			// current group.
			Mouse(thumbs, "OnMouseDown", 10, 10);
			Layer hair = m_area.ActiveLayer;
			Assert.True(hair.IsHair && hair.PartInfo.Group == "HAIR" && hair.PartInfo.FileName.EndsWith("placeholder1.png"));
			// The hair picture is sized to the face's width and centred on it horizontally,
			// compared to two decimal places.
			Assert.Equal(face.Width, hair.DisplayRectangle.Width, 2);
			Assert.Equal(face.X + face.Width / 2, hair.DisplayRectangle.X + hair.DisplayRectangle.Width / 2, 2);

			Find<ComboBox>(page).SelectedIndex = 1;
			Assert.Equal(GroupsPanel.GroupType.EYE, page.CurrentGroup);
			Mouse(thumbs, "OnMouseDown", 10, 10);
			Layer eye = m_area.ActiveLayer;
			Assert.True(eye != hair && !eye.IsHair && eye.PartInfo.Group == "EYE");
			// An eye picture is scaled to half the face's width, unlike the hair.
			Assert.Equal(face.Width / 2, eye.DisplayRectangle.Width, 2);

			page.Hide();
			Assert.False(m_area.m_stylingIsVisible);
		}

		[Fact]
		public void PrintPagesFollowTheStartCopiesAndLayoutChoices()
		{
			SnapShot strip = new SnapShot();
			m_form.Controls.Add(strip);
			m_area.UpdateWorkAreaInfo();
			// Two snapshots in the strip give the start page's second choice something to print
			// beyond the current picture.
			strip.AddSnapshot(m_area.WorkAreaInfo, false);
			strip.AddSnapshot(m_area.WorkAreaInfo, false);
			m_area.WorkAreaInfo.UserName = "Ann";
			WizPrintStartPage start = Page(new WizPrintStartPage());
			WizPrintOptionsPage options = Page(new WizPrintOptionsPage());
			WizPrintTemplate template = Page(new WizPrintTemplate());
			PictureDocument doc = PictureDocument.Instance;
			int printed = 0;
			doc.PrintPage += delegate { printed++; };

			Assert.Single(doc.RenderPages());
			Find<RadioButton>(start, 1).Checked = true;
			Assert.Equal(3, doc.RenderPages().Length);
			// PrintPage fires once for each rendered page across both calls: 1 from the first
			// render plus 3 from the second gives 4.
			Assert.Equal(4, printed);
			Find<RadioButton>(start, 0).Checked = true;

			Find<NumericUpDown>(options).Value = 3;
			Assert.Equal(3, doc.PrinterSettings.Copies);

			// one picture a page fills the page's width; with the profile the text stands at its right
			Bitmap page = (Bitmap)doc.RenderPages()[0];
			// Pixel (700, 350) lies inside the photo drawn at full page width, so it reads the
			// photo's red.
			Assert.Equal(Color.Red.ToArgb(), page.GetPixel(700, 350).ToArgb());
			Find<RadioButton>(template, 1).Checked = true;
			page = (Bitmap)doc.RenderPages()[0];
			Assert.Equal(Color.White.ToArgb(), page.GetPixel(700, 350).ToArgb());
			Assert.Contains(Enumerable.Range(500, 200), x => page.GetPixel(x, 110).GetBrightness() < 0.5);
			Find<RadioButton>(template, 0).Checked = true;

			// no printer here: the error is shown and the page stays
			Sheet sheet = new Sheet();
			// Activating the template page switches the sheet to view 4.
			template.OnPageSetActive(sheet);
			Assert.Equal(4, sheet.View);
			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
			{
				// With no printer available, OnWizardNext returns -1 to stay on the page after the
				// one error box, which is answered OK.
				Assert.Equal(-1, template.OnWizardNext(sheet));
				Assert.Single(w.Texts);
			}
		}

		[Fact]
		public void ToolsPageCropsThePhotoToTheBoxAndHidesItWithThePage()
		{
			ToolsPanel page = Page(new ToolsPanel());
			CheckBox show = Find<CheckBox>(page);
			show.Checked = true;
			// Ticking the box starts cropping and shows the crop box on the work area.
			Assert.True(m_area.IsCropping && m_area.m_cropBoxIsVisible);
			Find<Button>(page).PerformClick();
			// The crop box as first shown trims the 200x100 photo to 160x80, and the tick and the
			// box are then cleared.
			Assert.Equal(new Size(160, 80), m_area.MainLayer.BaseImage.Size);
			Assert.False(show.Checked || m_area.m_cropBoxIsVisible);

			show.Checked = true;
			page.Hide();
			Assert.False(m_area.m_cropBoxIsVisible);
		}

		[Fact]
		public void RotateDlgAngleReachesTheSelectedLayersAsOneUndoStep()
		{
			Layer item = new Layer(m_area);
			item.BaseImage = new Bitmap(20, 20);
			m_area.AddLayer(item);
			item.Angle = 45;
			using (RotateDlg dlg = new RotateDlg())
			{
				NumericUpDown angle = Find<NumericUpDown>(dlg);
				// The dialog opens showing the 45 degrees of the layer just added.
				Assert.Equal(45, angle.Value);
				angle.Value = 30;
				// Only the added layer turns; the photo keeps angle 0.
				Assert.True(item.Angle == 30 && m_area.MainLayer.Angle == 0);
				m_area.Undo();
				// A single Undo brings back 45, so the change made through the dialog is one undo
				// step.
				Assert.Equal(45, item.Angle);
			}
		}
	}
}
