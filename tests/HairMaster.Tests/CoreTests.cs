/*
 * Drives a WorkArea subclass, docked in a shown 600x400 form, through synthetic mouse events and
 * checks layer order, selection, undo and redo, project save and load, the view tools, cropping
 * and face marking. The constructor subscribes to a fixed list of WorkArea events by reflection,
 * so each raise appends the event's name to m_events and a test can assert the exact sequence.
 * Helpers write blank PNGs into a per-instance temp folder, map scene points to screen pixels
 * through Zoom and the centre offsets, and add small 20x20 layers. Most tests start from
 * LoadMarkedPhoto, which leaves a base photo with its face marked and the event list empty, so
 * assertions see only what the test itself causes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Tools;
using Xunit;

namespace HairMaster.Tests
{
	/// <summary>
	/// The work area driven by the mouse as a user would: a photo of 200x100 fitted into a
	/// 600x400 view (zoom 2.8, scene centre at the view's centre).
	/// </summary>
	[Collection("UI")]
	public class CoreTests : IDisposable
	{
		/// <summary>
		/// Opens the protected mouse handlers to the tests and replaces the modifier-key query with
		/// a settable field, so a Ctrl or Shift click needs no real keyboard state.
		/// </summary>
		private class TestArea : WorkArea
		{
			/// <summary>
			/// Read each time the area asks for PressedModifiers; a test sets it before a click and
			/// must set it back to Keys.None to get plain clicks again.
			/// </summary>
			public Keys Held;

			protected override Keys PressedModifiers
			{
				get { return Held; }
			}

			/// <summary>
			/// Raises only the press; a full click is ClickAt.
			/// </summary>
			public void Down(Point p, MouseButtons button = MouseButtons.Left)
			{
				OnMouseDown(new MouseEventArgs(button, 1, p.X, p.Y, 0));
			}

			/// <summary>
			/// Press, a move to the midpoint, a move to the end, then release, with the left button
			/// held on both moves so the area sees a drag with one intermediate position. For
			/// example (5,5) to (45,5) passes through (25,5); the integer division truncates odd
			/// sums.
			/// </summary>
			public void Drag(Point from, Point to)
			{
				Down(from);
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, (from.X + to.X) / 2, (from.Y + to.Y) / 2, 0));
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
			}

			/// <summary>
			/// Press and release at the same point with no move between, so it is a click and not a
			/// drag.
			/// </summary>
			public void ClickAt(Point p, MouseButtons button = MouseButtons.Left)
			{
				Down(p, button);
				OnMouseUp(new MouseEventArgs(button, 1, p.X, p.Y, 0));
			}

			/// <summary>
			/// Raises only the double-click handler with a click count of 2, without the down and
			/// up events that would come before it with a real mouse.
			/// </summary>
			public void DoubleClickAt(Point p)
			{
				OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
			}
		}

		private readonly Form m_form = new Form();
		private readonly TestArea m_area = new TestArea();
		/// <summary>
		/// A fresh folder per test instance, so photo names counted from its contents start at pic0
		/// in every test.
		/// </summary>
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "hm-core-" + Guid.NewGuid().ToString("N"));
		private readonly List<string> m_events = new List<string>();

		public CoreTests()
		{
			TestEnv.Init();
			// The client size must be set before the fill-docked area is added and shown, so the
			// area is 600x400 and the scene-to-screen numbers in the tests hold.
			m_form.ClientSize = new Size(600, 400);
			m_area.Dock = DockStyle.Fill;
			m_form.Controls.Add(m_area);
			m_form.Show();
			// ToolsManager.Instance outlives each test, so the tool is reset to Move here; tests
			// that need Zoom or Rotate switch it themselves.
			ToolsManager.Instance.CurrentTool = Tool.Move;
			foreach (string name in new[] { "LayerAdded", "BaseLayerReplaced", "MarkFace", "FaceParsing", "FaceParsingEnd",
				"BeginSerialize", "EndSerialize", "ProjectLoaded", "NewProjectCreated", "AlignScrolls", "ScrollEvent", "AddToSnapShotClick" })
			{
				// The per-iteration copy is what the recording lambda captures, so each handler
				// records its own event's name.
				string n = name;
				// CreateDelegate binds Recorder.Handle to each event's own delegate type, so one
				// (object, EventArgs) method can subscribe to events declared with different
				// handler types. For FaceParsing the record also holds ContoursAligned read at the
				// moment of raising, for example "FaceParsing:False".
				Delegate handler = Delegate.CreateDelegate(typeof(WorkArea).GetEvent(n).EventHandlerType,
					new Recorder(() => m_events.Add(n + (n == "FaceParsing" ? ":" + m_area.ContoursAligned : ""))), "Handle");
				typeof(WorkArea).GetEvent(n).AddEventHandler(m_area, handler);
			}
		}

		/// <summary>
		/// Gives CreateDelegate a named instance method to bind, wrapping the per-event lambda.
		/// </summary>
		private class Recorder
		{
			private readonly Action m_action;

			public Recorder(Action action)
			{
				m_action = action;
			}

			public void Handle(object sender, EventArgs e)
			{
				m_action();
			}
		}

		/// <summary>
		/// xUnit builds a new instance per test and disposes it afterwards; disposing the form also
		/// disposes the work area it hosts.
		/// </summary>
		public void Dispose()
		{
			m_form.Dispose();
		}

		/// <summary>
		/// Writes a blank PNG of the given size into a subfolder of m_dir named by the group and
		/// returns its path. The name counts the files already there, so the first photo in a group
		/// is pic0 and the next pic1; the project test expects "Hair: pic0" for the first file
		/// written under HAIR.
		/// </summary>
		private string Photo(string group, int width, int height)
		{
			string dir = Path.Combine(m_dir, group);
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "pic" + Directory.GetFiles(dir).Length + ".png");
			// Disposing the bitmap after saving releases it before the work area opens the file.
			using (Bitmap b = new Bitmap(width, height))
			{
				b.Save(file);
			}
			return file;
		}

		/// <summary>Where a scene point is on the screen.</summary>
		private Point Screen(float x, float y)
		{
			// With zoom 2.8 and the centre at (300,200), Screen(-20,-10) gives (300 - 56, 200 -
			// 28) = (244,172).
			return new Point(m_area.XOffsetWCenter + (int)Math.Round(x * m_area.Zoom),
				m_area.YOffsetWCenter + (int)Math.Round(y * m_area.Zoom));
		}

		/// <summary>Loads the base photo and marks its face.</summary>
		private Layer LoadMarkedPhoto()
		{
			m_area.AddLayer(Photo("Photos", 200, 100), true);
			// The three clicks mark the face at two points on y -10 and a third at (0,30); the
			// third click is the one that finishes marking, as
			// ThreeFaceMarksAlignTheContoursWithTheEventsInOrder shows.
			m_area.ClickAt(Screen(-20, -10));
			m_area.ClickAt(Screen(20, -10));
			m_area.ClickAt(Screen(0, 30));
			// Marking leaves Outline items in Items; removing them lets tests compare Items with
			// arrays of layers only.
			m_area.RemoveItems(typeof(Outline));
			m_events.Clear();
			return m_area.MainLayer;
		}

		/// <summary>
		/// A 20x20 layer with its top left at the given scene point, added above the existing
		/// items; its centre, where tests click, is (x + 10, y + 10).
		/// </summary>
		private Layer AddItem(float x, float y)
		{
			Layer layer = new Layer(m_area);
			layer.BaseImage = new Bitmap(20, 20);
			layer.DisplayRectangle = new RectangleF(x, y, 20, 20);
			m_area.AddLayer(layer);
			return layer;
		}

		#region layers, selection, order, undo

		/// <summary>
		/// After the adds the order is main, a, b, c. BringToFront(a) gives main, b, c, a;
		/// SendToBack(c) puts c just above the base photo; the two one-step moves change nothing
		/// because c is already lowest and a already highest; BringToFrontOnePosition(c) swaps it
		/// with b; and BringToFront(main) still leaves the base photo first.
		/// </summary>
		[Fact]
		public void ZOrderMovesKeepTheBasePhotoAtTheBottom()
		{
			Layer main = LoadMarkedPhoto();
			Layer a = AddItem(-50, -40), b = AddItem(-20, -40), c = AddItem(10, -40);

			m_area.BringToFront(a);
			Assert.Equal(new IWAObject[] { main, b, c, a }, m_area.Items);
			m_area.SendToBack(c);
			Assert.Equal(new IWAObject[] { main, c, b, a }, m_area.Items);
			m_area.SendToBackOnePosition(c);
			m_area.BringToFrontOnePosition(a);
			Assert.Equal(new IWAObject[] { main, c, b, a }, m_area.Items);
			m_area.BringToFrontOnePosition(c);
			Assert.Equal(new IWAObject[] { main, b, c, a }, m_area.Items);
			m_area.BringToFront(main);
			Assert.Same(main, m_area.Items[0]);
		}

		[Fact]
		public void ClickSelectsCtrlClickExtendsAndDeleteKeepsTheBasePhoto()
		{
			Layer main = LoadMarkedPhoto();
			Layer a = AddItem(-60, -40), b = AddItem(40, -40);
			int changes = 0;
			m_area.ActiveLayerChanged += delegate { changes++; };

			// Screen(-50,-30) is the centre of a and Screen(50,-30) the centre of b, so the two
			// plain clicks change the active layer twice.
			m_area.ClickAt(Screen(-50, -30));
			Assert.Equal(new[] { a }, m_area.CapturedItems);
			m_area.ClickAt(Screen(50, -30));
			Assert.True(b.Active && !a.Active);
			Assert.Equal(2, changes);

			m_area.Held = Keys.Control;
			// With Ctrl held, clicking a adds it to the selection while b stays the active layer,
			// and Ctrl-clicking b again takes it out, leaving only a.
			m_area.ClickAt(Screen(-50, -30));
			Assert.True(m_area.MultiSelectStarted);
			Assert.True(a.Active && b.Active);
			Assert.Same(b, m_area.ActiveLayer);
			m_area.ClickAt(Screen(50, -30));
			Assert.Equal(new IWAObject[] { a }, m_area.ActiveObjects);

			m_area.Held = Keys.None;
			// Scene (0,0) lies on the base photo, so a plain click ends the multi-selection and
			// activates it. Pixel (5,5) is outside the photo, which spans x 20 to 580 and y 60 to
			// 340 at zoom 2.8, so the click there leaves no active layer.
			m_area.ClickAt(Screen(0, 0));
			Assert.False(m_area.MultiSelectStarted);
			Assert.Same(main, m_area.ActiveLayer);
			m_area.ClickAt(new Point(5, 5));
			Assert.False(m_area.HasActiveLayer);

			m_area.SelectAllItems();
			// Select all then delete removes every added item; the base photo is expected to stay.
			m_area.DeleteKey();
			Assert.Equal(new IWAObject[] { main }, m_area.Items);
		}

		[Fact]
		public void UndoRedoOfAddRemoveAndReorder()
		{
			Layer main = LoadMarkedPhoto();
			// Marking the face and removing its outlines in LoadMarkedPhoto leave nothing to undo.
			Assert.False(m_area.CanUndo);
			Layer a = AddItem(-50, -40), b = AddItem(0, -40);
			m_area.SendToBack(b);
			m_area.RemoveLayer(a);
			Assert.Equal(new IWAObject[] { main, b }, m_area.Items);

			// Four undoable steps were taken: add a, add b, send b to the back, remove a. Undo
			// reverses them newest first: a returns on top, then b goes back above a, then the two
			// adds are removed.
			m_area.Undo();
			Assert.Equal(new IWAObject[] { main, b, a }, m_area.Items);
			m_area.Undo();
			Assert.Equal(new IWAObject[] { main, a, b }, m_area.Items);
			m_area.Undo();
			m_area.Undo();
			Assert.Equal(new IWAObject[] { main }, m_area.Items);
			Assert.False(m_area.CanUndo);

			// Three redos replay add a, add b and send b back, so the removal of a is still
			// redoable until the new add clears the redo list.
			m_area.Redo();
			m_area.Redo();
			m_area.Redo();
			Assert.Equal(new IWAObject[] { main, b, a }, m_area.Items);
			Assert.True(m_area.CanRedo);
			AddItem(0, 0);
			Assert.False(m_area.CanRedo);
		}

		[Fact]
		public void ProjectKeepsLayersProfileFaceAndSnapshots()
		{
			Layer main = LoadMarkedPhoto();
			RectangleF face = m_area.FaceRectangle;
			m_area.AddLayer(Photo("HAIR", 40, 30), true);
			m_area.ActiveLayer.Angle = 15;
			m_area.WorkAreaInfo.UserName = "Ann";
			m_area.UpdateWorkAreaInfo();
			ArrayList snaps = new ArrayList { m_area.WorkAreaInfo.Clone() };
			// The snapshots exist in WorkAreaInfo only while the project is serialised: loaded
			// just before and cleared just after, so the file holds one snapshot and the live info
			// none.
			m_area.BeginSerialize += delegate { m_area.WorkAreaInfo.LoadSnapShots(snaps); };
			m_area.EndSerialize += delegate { m_area.WorkAreaInfo.ClearSnapShots(); };
			string file = Path.Combine(m_dir, "p.hpr");
			m_events.Clear();

			m_area.SaveProject(file);
			Assert.False(m_area.IsModified);
			m_area.NewProject();
			Assert.False(m_area.HasObjects || m_area.ContoursAligned);
			Assert.Null(m_area.WorkAreaInfo.UserName);
			m_area.LoadProject(file);

			// Saving raises the two serialise events, NewProject raises NewProjectCreated, and
			// loading raises AlignScrolls, LayerAdded and ProjectLoaded, in that order.
			Assert.Equal(new[] { "BeginSerialize", "EndSerialize", "NewProjectCreated", "AlignScrolls", "LayerAdded", "ProjectLoaded" }, m_events);
			Assert.Equal(file, m_area.WorkAreaInfo.m_strFileName);
			Assert.Equal("Ann", m_area.WorkAreaInfo.UserName);
			Assert.True(m_area.ContoursAligned);
			Assert.Equal(face, m_area.FaceRectangle);
			Layer[] layers = m_area.Items.Cast<Layer>().ToArray();
			Assert.Equal(2, layers.Length);
			// The reloaded base photo is first and marked as main; the second layer comes back
			// without being active.
			Assert.True(layers[0].IsMainLayer && !layers[1].IsMainLayer && !layers[1].Active);
			Assert.Equal(new Size(200, 100), layers[0].BaseImage.Size);
			Assert.Equal(15, layers[1].Angle);
			Assert.Equal("Hair: pic0", layers[1].PartInfo.ToString(Bradanor.HairMaster.IO.Localizer.Instance));
			WorkAreaInfo snap = (WorkAreaInfo)m_area.WorkAreaInfo.GetSnapShots().Cast<object>().Single();
			// The stored snapshot picture is at most 128 wide and, like the 200x100 photo, wider
			// than tall.
			Assert.True(snap.Picture.Width <= 128 && snap.Picture.Width > snap.Picture.Height);

			// a file that holds anything but a project is refused before it is built
			string other = Path.Combine(m_dir, "other.hpr");
			using (FileStream stream = File.Create(other))
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new Version(1, 2));
			// Loading fails with a SerializationException, and the user name shows the current
			// project is left in place.
			Assert.Throws<System.Runtime.Serialization.SerializationException>(() => m_area.LoadProject(other));
			Assert.Equal("Ann", m_area.WorkAreaInfo.UserName);
		}

		[Fact]
		public void LayerInfoCloneRebuildsTheLayerAndACopiedPhotoPastesAsAnItem()
		{
			Layer main = LoadMarkedPhoto();
			main.Angle = 10;
			main.IsHair = main.HasFavourite = true;
			// The clone is taken at angle 10; setting the base photo back to 0 afterwards shows
			// the clone keeps the earlier values.
			LayerInfo info = main.LayerInfo.Clone();
			main.Angle = 0;

			Layer copy = Layer.FromLayerInfo(m_area, info);
			Assert.Equal(main.DisplayRectangle, copy.DisplayRectangle);
			Assert.Equal(new Size(200, 100), copy.BaseImage.Size);
			Assert.True(copy.Angle == 10 && copy.IsHair && copy.HasFavourite && copy.IsMainLayer);
			// The rebuilt layer comes back flagged as main, but adding it to an area that already
			// has a base photo clears the flag, keeps the old base photo as MainLayer and places
			// the copy directly above it.
			m_area.AddLayer(copy);
			Assert.False(copy.IsMainLayer);
			Assert.Same(main, m_area.MainLayer);
			Assert.Same(copy, m_area.Items[1]);
		}

		#endregion layers, selection, order, undo

		#region view tools

		[Fact]
		public void ZoomToolKeepsTheClickedPoint()
		{
			LoadMarkedPhoto();
			ToolsManager.Instance.CurrentTool = Tool.Zoom;
			Point p = new Point(400, 120);
			// A 1x1 screen rectangle's location, converted to scene units, is the scene point
			// under pixel p.
			PointF before = m_area.FromScreen(new Rectangle(p, new Size(1, 1))).Location;
			float zoom = m_area.Zoom;

			m_area.ClickAt(p);
			Assert.Equal(zoom * 1.25f, m_area.Zoom, 3);
			PointF after = m_area.FromScreen(new Rectangle(p, new Size(1, 1))).Location;
			Assert.Equal(before.X, after.X, 3);
			Assert.Equal(before.Y, after.Y, 3);

			// A right click zooms back out to the starting zoom and a Shift-left click zooms out
			// once more; each of the three clicks raises AlignScrolls once.
			m_area.ClickAt(p, MouseButtons.Right);
			m_area.Held = Keys.Shift;
			m_area.ClickAt(p);
			Assert.Equal(zoom / 1.25f, m_area.Zoom, 3);
			Assert.Equal(3, m_events.Count(e => e == "AlignScrolls"));
		}

		[Fact]
		public void MoveDragMovesTheSelectionUndoablyAndPansOnEmptySpace()
		{
			LoadMarkedPhoto();
			Layer a = AddItem(-60, -40);
			// Screen(-50,-30) is (160,116) and Screen(-30,-20) is (216,144), a 56 by 28 pixel drag
			// that is 20 by 10 scene units at zoom 2.8, so a moves from (-60,-40) to (-40,-30).
			// Round absorbs float error in the position only.
			m_area.Drag(Screen(-50, -30), Screen(-30, -20));
			Assert.Equal(new RectangleF(-40, -30, 20, 20), Round(a.DisplayRectangle));
			m_area.Undo();
			Assert.Equal(new RectangleF(-60, -40, 20, 20), a.DisplayRectangle);

			int x = m_area.XOffsetWCenter;
			// A drag starting on empty space pans the view by the pixel distance, 40 here, and
			// raises ScrollEvent.
			m_area.Drag(new Point(5, 5), new Point(45, 5));
			Assert.Equal(x + 40, m_area.XOffsetWCenter);
			Assert.Contains("ScrollEvent", m_events);
		}

		/// <summary>
		/// Rounds only the location; width and height are compared as they are.
		/// </summary>
		private static RectangleF Round(RectangleF r)
		{
			return new RectangleF((float)Math.Round(r.X), (float)Math.Round(r.Y), r.Width, r.Height);
		}

		[Fact]
		public void RotateDragTurnsTheSelectionAboutItsCentre()
		{
			LoadMarkedPhoto();
			Layer a = AddItem(-60, -40);
			ToolsManager.Instance.CurrentTool = Tool.Rotate;
			// The layer's centre is (-50,-30); the drag starts 5 units to its right and ends 5
			// units below it, a quarter turn with screen y pointing down, so the angle becomes 90
			// and the rectangle stays where it was.
			m_area.Drag(Screen(-45, -30), Screen(-50, -25));
			Assert.Equal(90, a.Angle, 1);
			Assert.Equal(new RectangleF(-60, -40, 20, 20), Round(a.DisplayRectangle));
			m_area.Undo();
			Assert.Equal(0, a.Angle);
			// From the undone angle of 0, rotating by 30 gives 30.
			m_area.RotateSelected(30);
			Assert.Equal(30, a.Angle);
		}

		[Fact]
		public void ScrollOffsetsRoundTripWithTheWindowsMapping()
		{
			LoadMarkedPhoto();
			for (int position = 0; position <= 100; position += 5)
			{
				// hScrollBar_PositionChanging, then workArea_AlignScrolls
				int offset = Convert.ToInt32((1 - ((float)position / (float)50)) * 750);
				m_area.Scroll(false, offset);
				m_area.Scroll(true, offset);
				int x = m_area.XOffsetWCenter - m_area.ClientRectangle.Width / 2;
				int y = m_area.YOffsetWCenter - m_area.ClientRectangle.Height / 2;
				Assert.Equal(position, Convert.ToInt32((1 - ((float)x / (float)750)) * 50));
				Assert.Equal(position, Convert.ToInt32((1 - ((float)y / (float)750)) * 50));
			}
			// CenterItems puts the horizontal centre back at half the client width, 300 here.
			m_area.CenterItems();
			Assert.Equal(m_area.ClientRectangle.Width / 2, m_area.XOffsetWCenter);
		}

		#endregion view tools

		#region crop box and face marking

		[Fact]
		public void CropIsAppliedToTheBasePhotoAndUndone()
		{
			Layer main = LoadMarkedPhoto();
			Image photo = main.BaseImage;
			m_area.SelectedCropBox(true);
			Assert.True(m_area.IsCropping && m_area.m_cropBoxIsVisible);
			// the box starts 10% inside the photo: drag its top left corner to the photo's centre
			m_area.Drag(Screen(-80, -40), Screen(0, 0));
			m_area.ApplyCrop();

			Assert.False(m_area.m_cropBoxIsVisible);
			// Scene units match photo pixels here, since the 200x100 photo spans 200 by 100 scene
			// units, so the cropped image is 80x40 and sits at the box's position.
			Assert.Equal(new Size(80, 40), main.BaseImage.Size);
			Assert.Equal(new RectangleF(0, 0, 80, 40), main.DisplayRectangle);
			m_area.Undo();
			// Undo restores the very same image instance and the photo's original rectangle; Redo
			// brings the 80x40 crop back.
			Assert.Same(photo, main.BaseImage);
			Assert.Equal(new RectangleF(-100, -50, 200, 100), main.DisplayRectangle);
			m_area.Redo();
			Assert.Equal(new Size(80, 40), main.PaintImage.Size);
		}

		[Fact]
		public void ThreeFaceMarksAlignTheContoursWithTheEventsInOrder()
		{
			m_area.AddLayer(Photo("Photos", 200, 100), true);
			// Adding the base photo raises these four events in this order and leaves the area
			// locked and loading until the face is marked.
			Assert.Equal(new[] { "AlignScrolls", "LayerAdded", "BaseLayerReplaced", "MarkFace" }, m_events);
			Assert.True(m_area.MainLayer.IsMainLayer && m_area.LockItems && m_area.IsLoading);
			m_events.Clear();

			// A click on empty space adds no mark, and a single mark whose outline is removed does
			// not count towards the three.
			m_area.ClickAt(new Point(5, 5));
			m_area.ClickAt(Screen(-20, -10));
			m_area.RemoveItems(typeof(Outline));
			m_area.ClickAt(Screen(-20, -10));
			m_area.ClickAt(Screen(20, -10));
			Assert.Equal(2, m_area.Items.OfType<Outline>().Count());
			Assert.Empty(m_events);
			m_area.ClickAt(Screen(0, 30));

			// FaceParsing is raised while ContoursAligned is still false and FaceParsingEnd
			// follows, both only on the third mark.
			Assert.Equal(new[] { "FaceParsing:False", "FaceParsingEnd" }, m_events);
			Assert.True(m_area.ContoursAligned);
			Assert.False(m_area.LockItems);
			Assert.Equal(3, m_area.Items.OfType<Outline>().Count());
			// For marks at (-20,-10), (20,-10) and (0,30), the face rectangle spans x -40 to 40
			// and y -50 to 30, its bottom on the third mark.
			Assert.Equal(new RectangleF(-40, -50, 80, 80), m_area.FaceRectangle);

			m_area.IsEnableHotSpots = true;
			// With hot spots enabled, a double click on the photo raises AddToSnapShotClick.
			m_area.DoubleClickAt(Screen(0, 0));
			Assert.Equal("AddToSnapShotClick", m_events.Last());
		}

		[Fact]
		public void RoundRegionHandleWorksUnderMono()
		{
			// A 100x50 rounded rectangle with 10x10 corner ellipses: the centre lies inside, the
			// corner pixel (0,0) falls outside the rounding, and of three points just inside the
			// corner curve at least one must count as inside.
			using (Region region = Region.FromHrgn(NativeMethods.CreateRoundRectRgn(0, 0, 100, 50, 10, 10)))
			{
				Assert.True(region.IsVisible(50, 25));
				Assert.False(region.IsVisible(0, 0));
				Assert.True(region.IsVisible(5, 1) || region.IsVisible(1, 5) || region.IsVisible(8, 8));
			}
		}

		#endregion crop box and face marking
	}
}
