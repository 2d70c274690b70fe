/*
 * Exercises the whole program through its main window built in demo mode. Private controls and
 * handlers are reached by reflection through Field and Call, and toolbar clicks invoke the
 * window's toolbar handler directly. A MessageWatcher answers and records message boxes and can
 * run code on dialogs as they open. Most tests first open a generated tan photo through the
 * project button's file dialog and mark the face with three clicks, which enables the page
 * buttons. Dispose closes the window, answering No to any save question, and detaches it from the
 * tool manager singleton.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Panels;
using Xunit;

namespace HairMaster.Tests
{
	/// <summary>
	/// The jobs of the program, through its own windows as the start joins them.
	/// </summary>
	[Collection("UI")]
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// Public and non-public, instance and static together, so a single lookup finds any member
		/// by name.
		/// </summary>
		private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		private HairMasterWnd m_wnd;

		private static object Field(object owner, string name)
		{
			// A misspelt name makes GetField return null, and the test then fails here with a
			// NullReferenceException.
			return owner.GetType().GetField(name, All).GetValue(owner);
		}

		private static object Call(object owner, string name, params object[] args)
		{
			// Methods are matched by name and parameter count only, so of two overloads with the
			// same count the first one found is called; a static method is invoked without a
			// target.
			MethodInfo method = owner.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length);
			return method.Invoke(method.IsStatic ? null : owner, args);
		}

		private static string Photo()
		{
			string file = Path.Combine(Path.GetTempPath(), "hm-photo-" + Guid.NewGuid().ToString("N") + ".png");
			using (Bitmap b = new Bitmap(300, 400))
			{
				using (Graphics g = Graphics.FromImage(b))
					g.Clear(Color.Tan);
				b.Save(file, ImageFormat.Png);
			}
			return file;
		}

		private WorkArea Area
		{
			// Read anew on each use, so it always returns the window's current work area.
			get { return (WorkArea)Field(m_wnd, "workArea"); }
		}

		private ToolBarButton Button(string name)
		{
			return (ToolBarButton)Field(m_wnd, name);
		}

		private Control Page
		{
			// The page shown is the single visible child of the animation panel; First throws if
			// none is visible.
			get { return ((Control)Field(m_wnd, "animationPanel")).Controls.Cast<Control>().First(c => c.Visible); }
		}

		/// <summary>
		/// The window as Main builds it on the demo path.
		/// </summary>
		private void Open()
		{
			TestEnv.Init();
			m_wnd = new HairMasterWnd(true);
			m_wnd.Show();
			// Pumps messages for 700 ms so the window finishes loading and laying out before a
			// test reads its controls.
			TestEnv.DoEvents(700);
		}

		private void ToolBarClick(string button)
		{
			// Calls the window's ToolBar handler with the toolbar as sender, just as a real click
			// would.
			Call(m_wnd, "hmToolBar_ButtonClick", Field(m_wnd, "hmToolBar"), new ToolBarButtonClickEventArgs(Button(button)));
		}

		/// <summary>
		/// Project → the open dialog → the photo; then three clicks mark the face.
		/// </summary>
		private void OpenPhotoAndMarkFace()
		{
			string file = Photo();
			// The handler is registered for Form, so it runs on the first new modal form, the open
			// dialog: it types the path into its first text box and presses its accept button.
			using (TestEnv.Answer(DialogResult.OK).On<Form>(f =>
			{
				TestEnv.Find<TextBox>(f).Text = file;
				((System.Windows.Forms.Button)f.AcceptButton).PerformClick();
			}))
			{
				ToolBarClick("projectBtn");
			}
			Assert.IsType<MarkFacePage>(Page);
			// Until the face is marked, the groups button stays disabled.
			Assert.False(Button("groupsBtn").Enabled);

			Rectangle r = Area.ClientRectangle;
			// Two points 30 pixels left and right of the centre and 20 above it, and one 60 below
			// it, each sent as a press and a release.
			foreach (Point p in new[] { new Point(r.Width / 2 - 30, r.Height / 2 - 20), new Point(r.Width / 2 + 30, r.Height / 2 - 20),
				new Point(r.Width / 2, r.Height / 2 + 60) })
			{
				MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
				Call(Area, "OnMouseDown", e);
				Call(Area, "OnMouseUp", e);
			}
			TestEnv.DoEvents();
		}

		/// <summary>
		/// A click on a picture of the groups page.
		/// </summary>
		private void AddGroupPicture(int index)
		{
			// Calls the page's thumbnail handler directly with an index, so no mouse position is
			// needed.
			Call(Page, "thumbs_ThumbClick", TestEnv.Find<ThumbView>(Page), new ThumbClickEventArgs(index));
		}

		private static Message Key(Keys key)
		{
			// Only wParam carries the key; the window handle stays zero unless the caller sets it,
			// as Typed does.
			return Message.Create(IntPtr.Zero, 0x101, (IntPtr)(int)key, IntPtr.Zero);
		}

		/// <summary>
		/// A key let go in the control while a modifier is held: Control.ModifierKeys reads Mono's X11 keyboard state.
		/// </summary>
		private void Typed(Control target, Keys modifier, Keys key)
		{
			object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", All).GetValue(null);
			byte[] state = (byte[])Field(keyboard, "key_state_table");
			// Setting the high bit of the modifier's entry makes Control.ModifierKeys report it as
			// held; the finally clears it even if the filter throws, so later tests see no held
			// key.
			state[(int)modifier] |= 0x80;
			try
			{
				Message m = Key(key);
				m.HWnd = target.Handle;
				// The window's message filter sees the key as the application would before
				// dispatching it.
				m_wnd.PreFilterMessage(ref m);
			}
			finally
			{
				state[(int)modifier] &= 0x7f;
			}
		}

		public void Dispose()
		{
			// Skipped when a test has already closed and disposed the window, as the Exit test
			// does.
			if (m_wnd != null && !m_wnd.IsDisposed)
			{
				// No answers the question about saving a changed project, so Close goes through
				// without writing a file.
				using (TestEnv.Answer(DialogResult.No))
					m_wnd.Close();
				m_wnd.Dispose();
			}
			// the tool manager lives as long as the process: forget the closed window
			typeof(Bradanor.HairMaster.Tools.ToolsManager).GetField("ToolChanged", All)
				.SetValue(Bradanor.HairMaster.Tools.ToolsManager.Instance, null);
		}

		[Fact]
		public void StartIsRefusedByTheLicenceAndTheActivationDialogRunsTheDemo()
		{
			// Main: the shipped preferences and language file, then the licence check
			TestEnv.Init();
			Assert.False(HMHelper.CheckIsRegistered());

			// Cleared first, so the final assertion proves the dialog computed the code itself.
			RegForm.hardwarecode = null;
			using (ActivatedDialog dlg = new ActivatedDialog(0))
			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK).On<ActivatedDialog>(d =>
			{
				// Runs once the dialog shows: waits for its layout, then presses Run demo, which
				// makes ShowDialog return Ignore after one message announcing the demo.
				TestEnv.DoEvents(300);
				((System.Windows.Forms.Button)Field(d, "runDemoBtn")).PerformClick();
			}))
			{
				Assert.Equal(DialogResult.Ignore, dlg.ShowDialog());
				Assert.Equal(new[] { Localizer.Instance.GetString(XmlNodes.RegForm_DemoWillRun) }, w.Texts);
			}
			// the hardware code of this machine, ten digits
			Assert.Matches("^[0-9]{10}$", RegForm.hardwarecode);
		}

		[Fact]
		public void RegisterShowsAMessageForEachRefusedInput()
		{
			TestEnv.Init();
			using (ActivatedDialog dlg = new ActivatedDialog(0))
			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
			{
				dlg.Show();
				TestEnv.DoEvents(500);
				System.Windows.Forms.Button register = (System.Windows.Forms.Button)Field(dlg, "regBtn");

				((RadioButton)Field(dlg, "byEmailData")).Checked = true;
				// Each press below is refused with one message, in order: no data chosen by email,
				// no email address, a three-digit code, a code with letters, and ten digits that
				// do not validate.
				register.PerformClick();
				((RadioButton)Field(dlg, "byInternet")).Checked = true;
				register.PerformClick();
				Control internet = (Control)Field(dlg, "actWww");
				internet.Controls.Find("emailBox", true)[0].Text = "ann@example.com";
				Control code = internet.Controls.Find("codeBox", true)[0];
				code.Text = "123";
				register.PerformClick();
				code.Text = "12345abcde";
				register.PerformClick();
				code.Text = "1234567890";
				register.PerformClick();

				Assert.Equal(new[] { XmlNodes.RegForm_HaveToEnterEmailOrCard, XmlNodes.RegForm_HaveToEnterEmail,
					XmlNodes.RegForm_SerialNumberTooShort, XmlNodes.RegForm_YouMistyped, XmlNodes.RegForm_ThisSeemsToBeInvalid }
					.Select(n => Localizer.Instance.GetString(n)), w.Texts);
				// No refused input closes the dialog.
				Assert.True(dlg.Visible);
			}
		}

		[Fact]
		public void LoadAddsThePagesInOrderAndLocalizesTheWindow()
		{
			Open();
			Control.ControlCollection pages = ((Control)Field(m_wnd, "animationPanel")).Controls;
			Assert.Equal(new[] { typeof(ProjectPanel), typeof(MarkFacePage), typeof(UPUserName), typeof(UPFaceType),
				typeof(UPColorType), typeof(UPEdit), typeof(GroupsPanel), typeof(ToolsPanel),
				typeof(Bradanor.HairMaster.Print.WizPrintStartPage), typeof(Bradanor.HairMaster.Print.WizPrintOptionsPage),
				typeof(Bradanor.HairMaster.Print.WizPrintTemplate), typeof(OptionsPanel) }, pages.Cast<Control>().Select(c => c.GetType()));
			// The project page shows first, and the button texts come from the shipped language
			// file.
			Assert.IsType<ProjectPanel>(Page);
			Assert.Equal("Project", Button("projectBtn").Text);
			Assert.Equal("Exit", Button("exitBtn").Text);
			Assert.Equal("Undo", ((Control)Field(m_wnd, "undoBtn")).Text);
			// no photo yet: the pages that need a marked face are off
			Assert.False(Button("userProfileBtn").Enabled);
			Assert.False(Button("printBtn").Enabled);
		}

		[Fact]
		public void OpeningAPhotoAsksForTheFaceAndMarkingItEnablesTheToolBarAndItsPages()
		{
			Open();
			OpenPhotoAndMarkFace();
			// Three marks align the contours and send the window back to the project page.
			Assert.True(Area.ContoursAligned);
			Assert.IsType<ProjectPanel>(Page);

			// each page button shows its first page, pushed
			foreach (var pair in new[] { Tuple.Create("userProfileBtn", typeof(UPUserName)), Tuple.Create("groupsBtn", typeof(GroupsPanel)),
				Tuple.Create("toolsBtn", typeof(ToolsPanel)), Tuple.Create("printBtn", typeof(Bradanor.HairMaster.Print.WizPrintStartPage)),
				Tuple.Create("projectBtn", typeof(ProjectPanel)) })
			{
				// The loop ends on the project button so the window is left on its first page.
				Assert.True(Button(pair.Item1).Enabled);
				ToolBarClick(pair.Item1);
				Assert.IsType(pair.Item2, Page);
				Assert.True(Button(pair.Item1).Pushed);
			}

			// Help and Update: their programs are absent here, the warning names the path
			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
			{
				ToolBarClick("helpBtn");
				ToolBarClick("liveUpdateBtn");
				// Each missing program gives one warning, in the order the buttons were pressed.
				Assert.Equal(2, w.Texts.Count);
				Assert.Contains("HairMasterHelp.exe", w.Texts[0]);
				Assert.Contains("LiveUpdate.exe", w.Texts[1]);
			}
			// Exit closes the window, asking first about the changed project
			using (MessageWatcher w = TestEnv.Answer(DialogResult.No))
			{
				ToolBarClick("exitBtn");
				// Exit asks once about the changed project; answering No closes without saving.
				Assert.Single(w.Texts);
			}
			Assert.True(m_wnd.IsDisposed || !m_wnd.Visible);
		}

		[Fact]
		public void ProfileIsFilledPageByPageWithNextAndBack()
		{
			Open();
			OpenPhotoAndMarkFace();
			ToolBarClick("userProfileBtn");
			System.Windows.Forms.Button next = (System.Windows.Forms.Button)Field(m_wnd, "nextBtn");

			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
			{
				next.PerformClick();
				// Next with an empty name is refused with one message and the page stays.
				Assert.Single(w.Texts);
				Assert.IsType<UPUserName>(Page);
			}
			TestEnv.Find<TextBox>(Page).Text = "Ann";
			next.PerformClick();
			Assert.IsType<UPFaceType>(Page);
			// Index 1 of the face list is stored as Round; index 2 of the colour list below is
			// stored as Autumn.
			TestEnv.Find<ListBox>(Page).SelectedIndex = 1;
			next.PerformClick();
			TestEnv.Find<ListBox>(Page).SelectedIndex = 2;
			next.PerformClick();
			Assert.IsType<UPEdit>(Page);
			Assert.Equal("Ann", Area.WorkAreaInfo.UserName);
			Assert.Equal("Round", Area.WorkAreaInfo.FaceType);
			Assert.Equal("Autumn", Area.WorkAreaInfo.ColorType);
			// The info panel shows once the profile reaches its edit page.
			Assert.True(((Control)Field(m_wnd, "upInfo")).Visible);

			((System.Windows.Forms.Button)Field(m_wnd, "backBtn")).PerformClick();
			Assert.IsType<UPColorType>(Page);
		}

		[Fact]
		public void GroupPicturesBecomeLayersArrangedByMenuKeysAndUndo()
		{
			Open();
			OpenPhotoAndMarkFace();
			ToolBarClick("groupsBtn");
			AddGroupPicture(0);
			AddGroupPicture(1);
			Layer[] layers = Area.Items.OfType<Layer>().ToArray();
			// The photo plus the two pictures added from the first group, both of them hair.
			Assert.Equal(3, layers.Length);
			Assert.True(layers[1].IsHair && layers[2].IsHair);

			// copy and paste from the context menu
			Area.SelectAllItems();
			((MenuItem)Field(m_wnd, "copy")).PerformClick();
			((MenuItem)Field(m_wnd, "paste")).PerformClick();
			// the copy of the photo comes back as an ordinary layer
			Assert.Equal(6, Area.Items.OfType<Layer>().Count());
			// Pasting all three copies doubles the count to 6, yet only the original photo is the
			// main layer.
			Assert.Single(Area.Items.OfType<Layer>().Where(l => l.IsMainLayer));

			// Delete (through the message filter) removes the selected layers but not the photo
			Area.SelectAllItems();
			Message m = Key(Keys.Delete);
			m_wnd.PreFilterMessage(ref m);
			// Only the photo survives the Delete key.
			Assert.Equal(new[] { Area.MainLayer }, Area.Items.OfType<Layer>());

			((SkinButton)Field(m_wnd, "undoBtn")).PerformClick();
			// The window's Undo button leaves two items, and its Redo button below returns the
			// area to the photo alone.
			Assert.Equal(2, Area.Items.Count);
			((SkinButton)Field(m_wnd, "redoBtn")).PerformClick();
			Assert.Single(Area.Items);

			// a capital Z typed in a text box stays there: it redoes nothing
			((SkinButton)Field(m_wnd, "undoBtn")).PerformClick();
			Typed(TestEnv.Find<TextBox>((Control)Field(m_wnd, "upUserNamePage")), Keys.ShiftKey, Keys.Z);
			// The shifted Z reaches the text box only, so the item count stays where Undo left it.
			Assert.Equal(2, Area.Items.Count);
		}

		[Fact]
		public void LayerOrderFromTheContextMenu()
		{
			Open();
			OpenPhotoAndMarkFace();
			ToolBarClick("groupsBtn");
			AddGroupPicture(0);
			AddGroupPicture(1);
			Layer photo = Area.MainLayer, first = (Layer)Area.Items[1], second = (Layer)Area.Items[2];

			// Only the second picture is made active, so the menu items act on it alone.
			foreach (IWAObject o in Area.Items)
				((Layer)o).Active = o == second;
			((MenuItem)Field(m_wnd, "sendToDownItem")).PerformClick();
			// Send to down moves it one place lower, which stops above the photo.
			Assert.Equal(new[] { photo, second, first }, Area.Items.Cast<Layer>());
			((MenuItem)Field(m_wnd, "bringToFrontItem")).PerformClick();
			Assert.Equal(new[] { photo, first, second }, Area.Items.Cast<Layer>());

			// cut puts the layer on the clipboard and removes it
			((MenuItem)Field(m_wnd, "cut")).PerformClick();
			// Cut takes the active layer, now on top, out of the area.
			Assert.Equal(new[] { photo, first }, Area.Items.Cast<Layer>());
		}

		[Fact]
		public void DroppedPicturesAreRefusedInTheDemoAndDroppedProjectsOpen()
		{
			Open();
			OpenPhotoAndMarkFace();
			string project = Path.Combine(Path.GetTempPath(), "hm-drop-" + Guid.NewGuid().ToString("N") + ".hpr");
			Area.WorkAreaInfo.UserName = "Drop";
			Area.SaveProject(project);
			Area.NewProject();

			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
			{
				DataObject data = new DataObject(DataFormats.FileDrop, new[] { Photo(), project });
				Call(Area, "OnDragDrop", new DragEventArgs(data, 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy));
				// Only one image may be opened in the demo, so the dropped photo is refused with
				// one message while the dropped project still opens.
				Assert.Equal(new[] { Localizer.Instance.GetString(XmlNodes.PromptNode_OnlyOneImageInTrialVersion) }, w.Texts);
			}
			// The name saved into the project comes back after NewProject, so the dropped project
			// was loaded.
			Assert.Equal("Drop", Area.WorkAreaInfo.UserName);
			Assert.NotNull(Area.MainLayer);
			File.Delete(project);
		}

		[Fact]
		public void ViewToolsAndScrollBarsMoveTheView()
		{
			Open();
			OpenPhotoAndMarkFace();
			SkinButton zoom = (SkinButton)Field(m_wnd, "zoomBtn"), rotate = (SkinButton)Field(m_wnd, "rotateBtn");

			zoom.PerformClick();
			Assert.Equal(Bradanor.HairMaster.Tools.Tool.Zoom, Bradanor.HairMaster.Tools.ToolsManager.Instance.CurrentTool);
			((SkinButton)Field(m_wnd, "moveBtn")).PerformClick();
			Assert.Equal(Bradanor.HairMaster.Tools.Tool.Move, Bradanor.HairMaster.Tools.ToolsManager.Instance.CurrentTool);

			// the rotate tool opens its dialog
			rotate.PerformClick();
			// The rotate tool shows its dialog as a form owned by the window.
			Assert.Single(m_wnd.OwnedForms.OfType<RotateDlg>());

			// a scroll bar moved by the user moves the scene; centring brings it back
			int x = Area.XOffsetWCenter;
			SkinScrollBar h = (SkinScrollBar)Field(m_wnd, "hScrollBar");
			// Setting Position stands for the user dragging the bar; the centre button restores
			// the original offset.
			h.Position = 20;
			Assert.NotEqual(x, Area.XOffsetWCenter);
			((SkinButton)Field(m_wnd, "centerBtn")).PerformClick();
			Assert.Equal(x, Area.XOffsetWCenter);
		}

		[Fact]
		public void SnapshotsAreAddedShownRestoredAndDeleted()
		{
			Open();
			OpenPhotoAndMarkFace();
			SnapShot snapShot = (SnapShot)Field(m_wnd, "snapShot");
			((SkinButton)Field(m_wnd, "snapShotBtn")).PerformClick();
			// The snapshot button stores one snapshot of the area holding only the photo.
			Assert.Single(snapShot.GetSnapshots());

			ToolBarClick("groupsBtn");
			AddGroupPicture(0);
			Assert.Equal(2, Area.Items.Count);

			// hovering shows the big picture, leaving hides it
			Call(m_wnd, "snapShot_ShowBigImage", snapShot, new ShowBigImageEventArgs(new Bitmap(50, 60), new Rectangle(900, 200, 40, 40)));
			// The big image shows as an owned dialog and is closed again when the hover ends.
			Assert.Single(m_wnd.OwnedForms.OfType<BigImageDlg>());
			Call(m_wnd, "snapShot_HideBigImage", snapShot, EventArgs.Empty);
			Assert.Empty(m_wnd.OwnedForms.OfType<BigImageDlg>());

			// a click restores the snapshot after the question
			using (MessageWatcher w = TestEnv.Answer(DialogResult.Yes))
			{
				Call(m_wnd, "snapShot_SnapShotClick", snapShot, new SnapShotEventArgs((WorkAreaInfo)snapShot.GetSnapshots()[0]));
				// Yes answers the restore question, bringing back the snapshot's single photo
				// item.
				Assert.Single(w.Texts);
			}
			Assert.Single(Area.Items);

			Area.SetModifiedFlag(false);
			Call(m_wnd, "snapShot_SnapShotDeleted", snapShot, new SnapShotItemEventArgs(null));
			// Deleting a snapshot counts as a change to the project, even with a null item.
			Assert.True(Area.IsModified);
		}

		[Fact]
		public void LayersDialogSelectsOrdersAndRefusesToDeleteThePhoto()
		{
			Open();
			OpenPhotoAndMarkFace();
			ToolBarClick("groupsBtn");
			AddGroupPicture(0);
			AddGroupPicture(1);
			Layer first = (Layer)Area.Items[1], second = (Layer)Area.Items[2];
			((SkinButton)Field(m_wnd, "layersBtn")).PerformClick();
			ItemsManagerDlg dlg = m_wnd.OwnedForms.OfType<ItemsManagerDlg>().Single();
			ThumbView view = (ThumbView)Field(dlg, "layersView");
			// One thumbnail each for the photo and the two pictures; the photo is the bottom
			// thumbnail, at index 2.
			Assert.Equal(3, view.ThumbsCount);

			// the photo is the bottom thumb: select it alone and delete
			Call(dlg, "layersView_ThumbClick", view, new ThumbClickEventArgs(2));
			using (MessageWatcher w = TestEnv.Answer(DialogResult.OK))
			{
				((System.Windows.Forms.Button)Field(dlg, "layerDelBtn")).PerformClick();
				// The photo is not deleted; the only box shown is the delete confirmation, and the
				// count stays at 3.
				Assert.Equal(new[] { Localizer.Instance.GetString(XmlNodes.ItemsManagerConfirmDelete) }, w.Texts);
			}
			Assert.Equal(3, Area.Items.Count);

			// the top layer sent to the back goes under the other item, never under the photo
			Call(dlg, "layersView_ThumbClick", view, new ThumbClickEventArgs(0));
			((System.Windows.Forms.Button)Field(dlg, "layerBackBtn")).PerformClick();
			// Thumbnail 0 is the topmost layer, the second picture; sent to the back, it stops
			// just above the photo.
			Assert.Equal(new[] { Area.MainLayer, second, first }, Area.Items.Cast<Layer>());

			// while the face is marked the work area holds the marks too: a click passes over them
			Area.Items.Add(new Outline(PointF.Empty));
			// The extra outline item is passed over when thumbnail 1 is clicked, and the item
			// count is unchanged.
			Call(dlg, "layersView_ThumbClick", view, new ThumbClickEventArgs(1));
			Assert.Equal(4, Area.Items.Count);
		}

		[Fact]
		public void ProjectIsWrittenAgainUnderItsNameAndTheWindowAsksToSaveOnClose()
		{
			Open();
			OpenPhotoAndMarkFace();
			string project = Path.Combine(Path.GetTempPath(), "hm-save-" + Guid.NewGuid().ToString("N") + ".hpr");
			Area.WorkAreaInfo.m_strFileName = project;
			Area.SetModifiedFlag(true);
			((ProjectPanel)Field(m_wnd, "projectPage")).SaveProject();
			// SaveProject writes to the file name already in the work area info and clears the
			// modified flag.
			Assert.True(File.Exists(project));
			Assert.False(Area.IsModified);

			// a modified project: Cancel keeps the window
			Area.SetModifiedFlag(true);
			using (MessageWatcher w = TestEnv.Answer(DialogResult.Cancel))
			{
				m_wnd.Close();
				// Cancel on the save question stops the close, so the window stays shown and
				// undisposed.
				Assert.Single(w.Texts);
			}
			Assert.False(m_wnd.IsDisposed);
			Assert.True(m_wnd.Visible);
			File.Delete(project);
		}

		[Fact]
		public void MaximizeAndRestoreMoveTheOwnedDialogs()
		{
			Open();
			OpenPhotoAndMarkFace();
			((SkinButton)Field(m_wnd, "layersBtn")).PerformClick();
			Form dlg = m_wnd.OwnedForms.OfType<ItemsManagerDlg>().Single();
			Size normal = m_wnd.Size;

			((SkinButton)Field(m_wnd, "maximizeBtn")).PerformClick();
			// Maximize fills the primary screen's working area; pressed again, it restores the
			// minimum size and moves the owned dialog.
			Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, m_wnd.Size);
			Point maximized = dlg.Location;
			((SkinButton)Field(m_wnd, "maximizeBtn")).PerformClick();
			Assert.Equal(m_wnd.MinimumSize, m_wnd.Size);
			Assert.NotEqual(maximized, dlg.Location);
		}
	}
}
