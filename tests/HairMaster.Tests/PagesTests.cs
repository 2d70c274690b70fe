/*
 * Drives wizard pages in a shown form that also holds a WorkArea, and checks what they do to it:
 * ProjectPanel's save, new and open cycle, and the name and face type pages' checks and the values
 * they store in WorkAreaInfo. Sheet stands in for the wizard, recording the view a page asks for
 * and creating the face dialog the face type page shows. Dialogs and messages are answered through
 * TestEnv.Answer, whose watcher reports any message texts shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;
using Xunit;

namespace HairMaster.Tests
{
	[Collection("UI")]
	public class PagesTests
	{
		/// <summary>
		/// Stands in for the window: records the view and creates UPFaceDlg as the window's SwitchView does.
		/// </summary>
		private class Sheet : IWizardSheet
		{
			/// <summary>
			/// Stays -1 until a page asks for a view.
			/// </summary>
			public int View = -1;
			public int NextActivePage { get; set; }

			public void SwitchView(int viewId)
			{
				View = viewId;
				// Creates the face dialog only while no instance exists; the face type test
				// disposes it at the end.
				if (UPFaceDlg.Instance == null)
					new UPFaceDlg();
			}
		}

		/// <summary>
		/// A shown form with a work area and the page.
		/// </summary>
		private static Form Host(Control page, out WorkArea workArea)
		{
			TestEnv.Init();
			Form form = new Form();
			workArea = new WorkArea();
			workArea.Dock = DockStyle.Fill;
			// Docking runs from the last-added control, so the page takes its strip on the left
			// and the fill-docked area gets what is left.
			page.Dock = DockStyle.Left;
			form.Controls.Add(workArea);
			form.Controls.Add(page);
			((ILocalizable)page).Localize(Localizer.Instance);
			form.Show();
			return form;
		}

		[Fact]
		public void ProjectSavedThenNewThenOpenedBringsBackLayersAndProfile()
		{
			ProjectPanel page = new ProjectPanel();
			WorkArea wa;
			using (Form form = Host(page, out wa))
			{
				Assert.False(page.CanSaveProject);
				// Adding a layer is what makes the project saveable.
				wa.AddLayer(Path.Combine(Preferencer.CurrentDir, "Data", "Groups", "HAIR", "placeholder1.png"), true);
				Assert.True(page.CanSaveProject);
				wa.WorkAreaInfo.UserName = "Ann";
				wa.WorkAreaInfo.FaceType = "Round";
				wa.SetModifiedFlag(true);

				// a project with a file name is written again without a dialog
				string file = Path.Combine(Path.GetTempPath(), "hm-pages-" + Guid.NewGuid().ToString("N") + ".hpr");
				wa.WorkAreaInfo.m_strFileName = file;
				// The file is written and the modified flag cleared without any dialog.
				page.SaveProject();
				Assert.True(File.Exists(file));
				Assert.False(wa.IsModified);

				page.NewProject();
				Assert.False(page.CanSaveProject);
				Assert.Null(wa.WorkAreaInfo.UserName);

				// The open dialog is answered by typing the saved path into its text box and
				// accepting; the watcher's empty text list means no message was shown.
				using (MessageWatcher w = TestEnv.Answer(DialogResult.OK).On<Form>(f =>
				{
					TestEnv.Find<TextBox>(f).Text = file;
					((Button)f.AcceptButton).PerformClick();
				}))
				{
					page.OpenProject();
					Assert.Empty(w.Texts);
				}
				Assert.True(page.CanSaveProject);
				Assert.Single(wa.Items);
				Assert.Equal("Ann", wa.WorkAreaInfo.UserName);
				Assert.Equal("Round", wa.WorkAreaInfo.FaceType);
				File.Delete(file);
			}
		}

		[Fact]
		public void ProfilePagesRefuseAnEmptyNameAndStoreTheChoices()
		{
			UPUserName namePage = new UPUserName();
			UPFaceType facePage = new UPFaceType();
			Sheet sheet = new Sheet();
			WorkArea wa;
			using (Form form = Host(namePage, out wa))
			{
				form.Controls.Add(facePage);
				facePage.Localize(Localizer.Instance);

				// an empty name: the message, and the page stays
				namePage.OnPageSetActive(sheet);
				using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
				{
					// With an empty name the page stays (-1), shows the UP_EnterName text and
					// leaves the project unmodified.
					Assert.Equal(-1, namePage.OnWizardNext(sheet));
					Assert.Equal(new[] { Localizer.Instance.GetString(XmlNodes.UP_EnterName) }, w.Texts);
				}
				Assert.False(wa.IsModified);
				// The name is stored trimmed, the page moves on (0) and the project becomes
				// modified.
				TestEnv.Find<TextBox>(namePage).Text = " Ann ";
				Assert.Equal(0, namePage.OnWizardNext(sheet));
				Assert.Equal("Ann", wa.WorkAreaInfo.UserName);
				Assert.True(wa.IsModified);

				// the chosen face type reaches the profile and the face dialog
				facePage.OnPageSetActive(sheet);
				Assert.Equal(1, sheet.View);
				Assert.True(UPFaceDlg.Instance.Visible);
				// Choosing the second entry stores the second ';'-separated name from UP_FaceTypes
				// as the face type, and the face dialog's label ends with ": " followed by it.
				TestEnv.Find<ListBox>(facePage).SelectedIndex = 1;
				string type = Localizer.Instance.GetString(XmlNodes.UP_FaceTypes).Split(';')[1];
				Assert.Equal(type, wa.WorkAreaInfo.FaceType);
				Assert.EndsWith(": " + type, TestEnv.Find<Label>(UPFaceDlg.Instance).Text);
				UPFaceDlg.Instance.Dispose();
			}
		}
	}
}
