/*
 * Drives the skinned controls by calling their protected mouse handlers through small subclasses,
 * with no real input: the scrollbar's position from assignment, track clicks and thumb drags, the
 * thumbnail list's row clamping and hit testing, the snapshot strip's copies and events, the push
 * button's toggle, and the page panel's switching and slide. Each test records raised events or
 * values into a list and compares the whole list, so a missing or extra raise fails it. The
 * snapshot strip and the page panel are hosted in shown forms, and the strip's expected rectangle
 * is computed with PointToScreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;
using Xunit;

namespace HairMaster.Tests
{
	/// <summary>
	/// The skinned controls driven through their mouse handlers as a user would.
	/// </summary>
	[Collection("UI")]
	public class GuiTests
	{
		/// <summary>
		/// Left button, one click and no wheel delta at the given point.
		/// </summary>
		private static MouseEventArgs Mouse(int x, int y)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		}

		/// <summary>
		/// Takes a coordinate along the bar's axis and puts 5 on the other axis, so one call works
		/// for both orientations of a 16-thick bar.
		/// </summary>
		private class TestScrollBar : SkinScrollBar
		{
			public void Down(int at) { OnMouseDown(Orientation == ScrollBarOrientation.Vertical ? Mouse(5, at) : Mouse(at, 5)); }
			public void DragTo(int at) { OnMouseMove(Orientation == ScrollBarOrientation.Vertical ? Mouse(5, at) : Mouse(at, 5)); }
			public void Up() { OnMouseUp(Mouse(0, 0)); }
		}

		private class TestThumbView : ThumbView
		{
			public void ClickAt(int x, int y) { OnMouseDown(Mouse(x, y)); }
		}

		private class TestSnapShot : SnapShot
		{
			public void HoverAt(int x, int y) { OnMouseMove(Mouse(x, y)); }
			public void ClickAt(int x, int y) { OnMouseDown(Mouse(x, y)); }
		}

		[Fact]
		public void ScrollBarPositionFollowsClickAndDrag()
		{
			// 220 long: the thumb is 36 long, so the track is 184 (position 50 = thumb at 92)
			foreach (ScrollBarOrientation orientation in new[] { ScrollBarOrientation.Horizontal, ScrollBarOrientation.Vertical })
			{
				// A new bar per orientation, so neither events nor position carry over from the
				// other pass.
				TestScrollBar bar = new TestScrollBar();
				bar.Orientation = orientation;
				bar.Size = orientation == ScrollBarOrientation.Vertical ? new Size(16, 220) : new Size(220, 16);
				List<int> raised = new List<int>();
				bar.PositionChanging += (s, e) => raised.Add(e.Position);

				bar.Position = 50;		// no change, no event
				bar.Position = 150;		// kept within 0-100
				bar.Down(64);			// a click on the track centres the thumb there: start 46
				bar.Up();
				bar.Down(50);			// on the thumb (4 into it): dragged without a jump
				bar.DragTo(142);			// start 138
				bar.Up();
				bar.DragTo(10);			// no button: no move
				bar.Enabled = false;
				bar.Down(10);
				// Position follows the thumb's start over the 184 track: 46 / 184 = 25 and 138 /
				// 184 = 75. The assignment of 50, the drag without a press and the click on the
				// disabled bar raise nothing.
				Assert.Equal(new[] { 100, 25, 75 }, raised);
				Assert.Equal(75, bar.Position);
			}
		}

		[Fact]
		public void ThumbViewClampsRowsAndClicksCountScrolledRows()
		{
			TestThumbView rows = new TestThumbView();
			rows.ImageAlign = ContentAlignment.MiddleLeft;	// one item per row, 72 high
			rows.Size = new Size(200, 200);
			Bitmap picture = new Bitmap(40, 40);
			for (int i = 0; i < 6; i++)
				rows.AddItem(picture, "", new Size(20, 20), "Layer " + i);
			List<int> clicked = new List<int>();
			rows.ThumbClick += (s, e) => clicked.Add(e.ThumbIndex);

			// Rows sit 76 apart, as the clicks at y 10 and 86 show, so the third row starts at 152
			// and shows 48 of its 72 pixels, 0.67, under the default threshold; at 0.5 it counts.
			Assert.Equal(2, rows.VisibleRows);				// the third row shows 48 of 72 < 0.7
			rows.ItemPartialVisibility = 0.5;
			Assert.Equal(3, rows.VisibleRows);
			// The first visible row is clamped to 6 rows less 3 visible.
			rows.FirstVisibleRow = 10;
			Assert.Equal(3, rows.FirstVisibleRow);			// 6 rows, 3 visible
			rows.FirstVisibleRow = 2;
			rows.ClickAt(10, 10);
			rows.ClickAt(10, 10 + 76);
			// From first row 2, y 10 hits item 2, y 86 item 3 and y 199 item 4 in the partly shown
			// third row.
			rows.ClickAt(10, 199);							// the cut third row
			Assert.Equal(new[] { 2, 3, 4 }, clicked);

			Assert.Equal(ThumbItem.ThumbState.Normal, rows.GetItemState(3));
			rows.SetItemState(3, ThumbItem.ThumbState.KeepDown);
			Assert.Equal(ThumbItem.ThumbState.KeepDown, rows.GetItemState(3));
			// Clearing drops the items and resets the first row, and a click on the empty list
			// raises nothing.
			rows.ClearItems();
			rows.ClickAt(10, 10);
			Assert.Equal(0, rows.ThumbsCount);
			Assert.Equal(0, rows.FirstVisibleRow);
			Assert.Equal(3, clicked.Count);

			// a grid of two columns: the second cell of the first shown row
			TestThumbView grid = new TestThumbView();
			grid.Size = new Size(250, 200);
			for (int i = 0; i < 9; i++)
				grid.AddItem(picture, "Hair " + i, new Size(30, 30), null);
			grid.FirstVisibleRow = 1;
			grid.ThumbClick += (s, e) => clicked.Add(e.ThumbIndex);
			// With two columns, first row 1 starts at item 2, so the second cell is item 3; it is
			// the fourth click recorded in the shared list.
			grid.ClickAt(grid.ItemSize.Width + 10, 10);
			Assert.Equal(3, clicked[3]);
		}

		[Fact]
		public void SnapShotKeepsCopiesAndRaisesClickDeleteAndPreview()
		{
			using (Form form = new Form())
			{
				TestSnapShot strip = new TestSnapShot();
				// Item i spans x 12 to 67 and y 26 + 62 * i to 86 + 62 * i.
				strip.Size = new Size(80, 400);			// items 55x60 at x 12, y 26 + 62 * i
				form.Controls.Add(strip);
				form.Show();
				// SetPicture is not public, so it is found and called by reflection to give each
				// info a picture.
				MethodInfo setPicture = typeof(WorkAreaInfo).GetMethod("SetPicture", BindingFlags.NonPublic | BindingFlags.Instance);
				WorkAreaInfo first = null;
				foreach (string name in new[] { "a", "b", "c" })
				{
					WorkAreaInfo info = new WorkAreaInfo();
					info.UserName = name;
					setPicture.Invoke(info, new object[] { new Bitmap(20, 20) });
					strip.AddSnapshot(info, true);
					first = first ?? info;
				}
				// The strip stores copies, not the objects passed in.
				Assert.NotSame(first, strip.GetSnapshots()[0]);
				Assert.Equal(3, ((CollectionBase)strip.Items).Count);

				List<string> events = new List<string>();
				strip.ShowBigImage += (s, e) => events.Add("show " + e.BindedRectangle.Size + (e.BindedRectangle.Location == strip.PointToScreen(new Point(12, 26))));
				strip.HideBigImage += (s, e) => events.Add("hide");
				strip.SnapShotClick += (s, e) => events.Add("click " + e.WorkAreaInfo.UserName);
				strip.SnapShotDeleted += (s, e) => events.Add("deleted " + e.WorkAreaInfo.UserName);

				// (40,50) lies in item 0, so the preview is shown with that item's size at its
				// screen position; (40,55) is the same item and (40,20) is above the items, which
				// hides the preview.
				strip.HoverAt(40, 50);
				strip.HoverAt(40, 55);		// the same item: nothing new
				strip.HoverAt(40, 20);		// over the up button's room
				strip.ClickAt(40, 118);	// the second item
				// (40,118) is in item 1 (y 88 to 148); (58,33) is near the top right corner of
				// item 0, where its delete cross is.
				strip.ClickAt(58, 33);	// the cross on the first
				Assert.Equal(new[] { "show {Width=55, Height=60}True", "hide", "click b", "deleted a" }, events);

				ArrayList left = strip.GetSnapshots();
				Assert.Equal(new[] { "b", "c" }, new[] { ((WorkAreaInfo)left[0]).UserName, ((WorkAreaInfo)left[1]).UserName });
				strip.ClearSnapshots();
				Assert.Empty(strip.GetSnapshots());
			}
		}

		[Fact]
		public void SkinButtonTogglesPushedOnlyWithPushingState()
		{
			// Click handlers see Pushed already updated, so without UsedPushingState it stays
			// false and with it each click flips it.
			SkinButton button = new SkinButton();
			List<bool> seen = new List<bool>();
			button.Click += (s, e) => seen.Add(button.Pushed);
			button.InvokeClick();
			button.UsedPushingState = true;
			button.InvokeClick();
			button.InvokeClick();
			Assert.Equal(new[] { false, true, false }, seen);
		}

		[Fact]
		public void AnimationPanelShowsOnePageAndRemembersThePreviousOne()
		{
			using (Form form = new Form())
			{
				AnimationPanel panel = new AnimationPanel();
				panel.Size = new Size(200, 100);
				for (int i = 0; i < 3; i++)
					panel.Controls.Add(new Panel());
				form.Controls.Add(panel);
				form.Show();
				List<int> activated = new List<int>();
				panel.PanelActivated += (s, e) => activated.Add(panel.Controls.IndexOf(e.Control));

				// No page has been shown yet, so the previous page is -1, and the first Show keeps
				// -1 because there was none before.
				Assert.Equal(-1, panel.PrevShowedPanel);
				panel.Show(1);
				Assert.Equal(-1, panel.PrevShowedPanel);
				panel.Show(2);
				// Showing the page already shown raises PanelActivated again but keeps 1 as the
				// previous page.
				panel.Show(2);
				Assert.Equal(1, panel.PrevShowedPanel);
				panel.ShowAndAnimate(0);
				Assert.Equal(2, panel.PrevShowedPanel);
				Assert.Equal(new[] { 1, 2, 2, 0 }, activated);
				// Only the page last asked for is visible.
				Assert.Equal(new[] { true, false, false }, new[] { panel.Controls[0].Visible, panel.Controls[1].Visible, panel.Controls[2].Visible });

				TestEnv.DoEvents(400);	// the slide ends with the page filling the panel
				Assert.Equal(new Rectangle(0, 0, 200, 100), panel.Controls[0].Bounds);
				Assert.Equal(DockStyle.Fill, panel.Controls[0].Dock);
			}
		}
	}
}
