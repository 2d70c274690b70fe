using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Bradanor.HairMaster.Core.Actions;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Tools;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// The editing surface: the layers (the base photo and the items over it) and the face
	/// marks, drawn in scene coordinates scaled by <see cref="Zoom"/> and shifted by the
	/// scroll offsets; selection, the view tools, the crop box, face marking, undo/redo and projects.
	/// </summary>
	public class WorkArea : Control
	{
		public delegate void ScrollHandler(object sender, EventArgs e);
		public delegate void AlignScrollsHandler(object sender, EventArgs e);
		public delegate void AddToSnapShotHandler(object sender, EventArgs e);
		public delegate void ActiveLayerChangedHandler(object sender, EventArgs e);

		#region events

		public event EventHandler LayerAdded;
		public event EventHandler LayerRemoved;
		/// <summary>A new base photo was set (the face is not marked yet).</summary>
		public event EventHandler BaseLayerReplaced;
		/// <summary>The face of the new base photo is to be marked.</summary>
		public event EventHandler MarkFace;
		/// <summary>The third face mark was set; raised before ContoursAligned is set.</summary>
		public event EventHandler FaceParsing;
		/// <summary>The face is marked (ContoursAligned).</summary>
		public event EventHandler FaceParsingEnd;
		/// <summary>The undo history changed.</summary>
		public event EventHandler AddUndoEvent;
		/// <summary>Raised before a project is written (the snapshots are to be put into WorkAreaInfo).</summary>
		public event EventHandler BeginSerialize;
		public event EventHandler EndSerialize;
		public event EventHandler ProjectLoaded;
		public event EventHandler NewProjectCreated;
		/// <summary>The view was dragged.</summary>
		public event ScrollHandler ScrollEvent;
		/// <summary>The view was zoomed or centred.</summary>
		public event AlignScrollsHandler AlignScrolls;
		/// <summary>A layer was double-clicked while hot spots are enabled.</summary>
		public event AddToSnapShotHandler AddToSnapShotClick;
		public event ActiveLayerChangedHandler ActiveLayerChanged;

		#endregion events

		private const float ZoomStep = 1.25f;
		private const float MinZoom = 0.05f;
		private const float MaxZoom = 20f;
		private const int FitMargin = 20;
		private const int PictureSize = 128;
		private const int UndoDepth = 50;

		private enum DragMode { None, Move, Pan, Rotate, Crop }

		private static WorkArea m_instance;

		/// <summary>The group panel shows its styles.</summary>
		public bool m_stylingIsVisible;
		/// <summary>The crop box is shown.</summary>
		public bool m_cropBoxIsVisible;

		private readonly List<IWAObject> m_items = new List<IWAObject>();
		private readonly List<Layer> m_captured = new List<Layer>();
		private readonly List<UndoAction> m_undo = new List<UndoAction>();
		private readonly List<UndoAction> m_redo = new List<UndoAction>();
		private WorkAreaInfo m_info = new WorkAreaInfo();
		private Localizer m_localizer;
		private float m_zoom = 1;
		private PointF m_shift;
		private bool m_marking;
		private PointF[] m_faceMarks;
		private RectangleF m_cropRect;
		private bool m_currentToolIsNone;
		private bool m_lockItems;

		private DragMode m_drag;
		private Point m_downPoint;
		private Point m_lastPoint;
		private LayerStateAction m_dragAction;
		private PointF m_rotateCenter;
		private float m_rotateStart;
		private RectangleF m_cropStart;
		private int m_cropEdges;
		private Bitmap m_buffer;

		public WorkArea()
		{
			// Instance returns the last WorkArea constructed.
			m_instance = this;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			ToolsManager.Instance.ToolChanged += new ToolsManager.ToolChangedHandler(toolsManager_ToolChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The ToolsManager keeps this handler while it lives, so it is removed here. A
				// delegate for the same method and target removes the one that was added.
				ToolsManager.Instance.ToolChanged -= new ToolsManager.ToolChangedHandler(toolsManager_ToolChanged);
				if (m_buffer != null)
					m_buffer.Dispose();
			}
			base.Dispose(disposing);
		}

		#region properties

		/// <summary>The work area the main window created.</summary>
		public static WorkArea Instance
		{
			get { return m_instance; }
		}

		/// <summary>The items in drawing order: layers (the main one first), then face marks.</summary>
		public List<IWAObject> Items
		{
			get { return m_items; }
		}

		/// <summary>The selected layers.</summary>
		public List<Layer> CapturedItems
		{
			get { return m_captured; }
		}

		/// <summary>The project's state: profile, snapshots, and the scene after UpdateWorkAreaInfo.</summary>
		public WorkAreaInfo WorkAreaInfo
		{
			get { return m_info; }
		}

		/// <summary>No view tool was picked: clicks select and drag layers, the cursor stays plain.</summary>
		public bool CurrentToolIsNone
		{
			get { return m_currentToolIsNone; }
			set
			{
				m_currentToolIsNone = value;
				UpdateCursor();
			}
		}

		/// <summary>The crop box is in use.</summary>
		public bool IsCropping { get; set; }

		/// <summary>A double-click on a layer raises AddToSnapShotClick.</summary>
		public bool IsEnableHotSpots { get; set; }

		/// <summary>True while a base photo is loaded.</summary>
		public bool IsLoading { get; set; }

		/// <summary>Drawn in the middle until a photo is loaded.</summary>
		public Image SplashScreen { get; set; }

		/// <summary>The mouse neither selects nor moves layers (also while the face is marked).</summary>
		public bool LockItems
		{
			// The face marking locks the items too, whatever was set.
			get { return m_lockItems || m_marking; }
			set { m_lockItems = value; }
		}

		/// <summary>The selection is being extended with Ctrl+click.</summary>
		public bool MultiSelectStarted { get; private set; }

		/// <summary>The face of the base photo is marked.</summary>
		public bool ContoursAligned { get; private set; }

		public bool IsModified { get; private set; }

		/// <summary>Scale of the scene on the screen; setting it zooms about the view's centre.</summary>
		public float Zoom
		{
			get { return m_zoom; }
			set { ZoomAt(new Point(ClientSize.Width / 2, ClientSize.Height / 2), value); }
		}

		/// <summary>Where the scene's centre is in the view (x).</summary>
		public int XOffsetWCenter
		{
			get { return ClientSize.Width / 2 + (int)Math.Round(m_shift.X); }
		}

		/// <summary>Where the scene's centre is in the view (y).</summary>
		public int YOffsetWCenter
		{
			get { return ClientSize.Height / 2 + (int)Math.Round(m_shift.Y); }
		}

		/// <summary>The marked face's box in scene coordinates (from the eyes and the chin), Empty before.</summary>
		public RectangleF FaceRectangle
		{
			get
			{
				if (m_faceMarks == null)
					return RectangleF.Empty;
				PointF left = m_faceMarks[0], right = m_faceMarks[1], chin = m_faceMarks[2];
				float cx = (left.X + right.X) / 2, eyes = (left.Y + right.Y) / 2;
				float d = (float)Math.Sqrt((left.X - right.X) * (left.X - right.X) + (left.Y - right.Y) * (left.Y - right.Y));
				// The top mirrors the chin above the eye line, and the width is twice the eye
				// distance. With eyes at (40,100) and (60,100) and the chin at (50,160): cx 50, d
				// 20, top 40, giving the box L30 T40 R70 B160. Min and Max keep the box valid if
				// the chin lies above the eyes.
				float top = eyes - (chin.Y - eyes);
				return RectangleF.FromLTRB(cx - d, Math.Min(top, chin.Y), cx + d, Math.Max(top, chin.Y));
			}
		}

		/// <summary>The base photo's layer or null.</summary>
		public Layer MainLayer
		{
			get { return Layers.FirstOrDefault(l => l.IsMainLayer); }
		}

		/// <summary>The topmost selected layer or null.</summary>
		public Layer ActiveLayer
		{
			get { return Layers.LastOrDefault(l => l.Active); }
		}

		public IWAObject[] ActiveObjects
		{
			get { return m_items.Where(i => i.Active).ToArray(); }
		}

		public bool HasActiveLayer
		{
			get { return ActiveLayer != null; }
		}

		public bool HasLayers
		{
			get { return Layers.Any(); }
		}

		public bool HasObjects
		{
			get { return m_items.Count > 0; }
		}

		public bool CanUndo
		{
			get { return m_undo.Count > 0; }
		}

		public bool CanRedo
		{
			get { return m_redo.Count > 0; }
		}

		/// <summary>The modifier keys held (a seam for tests).</summary>
		protected virtual Keys PressedModifiers
		{
			get { return Control.ModifierKeys; }
		}

		private IEnumerable<Layer> Layers
		{
			get { return m_items.OfType<Layer>(); }
		}

		private List<Layer> SelectedLayers
		{
			get { return Layers.Where(l => l.Active).ToList(); }
		}

		private PointF Origin
		{
			get { return new PointF(ClientSize.Width / 2 + m_shift.X, ClientSize.Height / 2 + m_shift.Y); }
		}

		#endregion properties

		#region coordinates and view

		private PointF ToScene(Point p)
		{
			PointF o = Origin;
			return new PointF((p.X - o.X) / m_zoom, (p.Y - o.Y) / m_zoom);
		}

		private RectangleF ToScreen(RectangleF r)
		{
			PointF o = Origin;
			return new RectangleF(o.X + r.X * m_zoom, o.Y + r.Y * m_zoom, r.Width * m_zoom, r.Height * m_zoom);
		}

		/// <summary>
		/// A rectangle of the control's client area in scene coordinates.
		/// </summary>
		public RectangleF FromScreen(Rectangle rect)
		{
			PointF p = ToScene(rect.Location);
			return new RectangleF(p.X, p.Y, rect.Width / m_zoom, rect.Height / m_zoom);
		}

		/// <summary>
		/// Puts the scene's centre at offset pixels from the view's centre (the window's scroll bars).
		/// </summary>
		public void Scroll(bool vertical, int offset)
		{
			if (vertical)
				m_shift.Y = offset;
			else
				m_shift.X = offset;
			Invalidate();
		}

		private void ZoomAt(Point p, float zoom)
		{
			zoom = Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
			// Taken before m_zoom changes, because ToScene divides by the old zoom.
			PointF s = ToScene(p);
			m_zoom = zoom;
			// Keeps the scene point under p at the same screen spot. With an 800x600 view, p at
			// (500,300), zoom 1 going to 2 and no shift: s is (100,0), and the new shift is
			// 500-400-200 = -100. That puts s at 400-100+200 = 500 again.
			m_shift = new PointF(p.X - ClientSize.Width / 2 - s.X * zoom, p.Y - ClientSize.Height / 2 - s.Y * zoom);
			Invalidate();
			Raise(AlignScrolls);
		}

		/// <summary>
		/// Fits the layers into the view and centres them.
		/// </summary>
		public void CenterItems()
		{
			List<Layer> layers = Layers.ToList();
			if (layers.Count == 0)
				return;
			RectangleF b = layers[0].Bounds;
			foreach (Layer l in layers)
				b = RectangleF.Union(b, l.Bounds);
			// The size is floored at 1 so that a zero-size bound does not divide by zero.
			// FitMargin is kept on each side. With a 840x640 view and 400x200 bounds the zoom is
			// min(800/400, 600/200) = 2.
			float zoom = Math.Min((ClientSize.Width - 2 * FitMargin) / Math.Max(b.Width, 1),
				(ClientSize.Height - 2 * FitMargin) / Math.Max(b.Height, 1));
			m_zoom = Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
			// The shift puts the centre of the bounds at the view's centre.
			m_shift = new PointF(-(b.X + b.Width / 2) * m_zoom, -(b.Y + b.Height / 2) * m_zoom);
			Invalidate();
			Raise(AlignScrolls);
		}

		#endregion coordinates and view

		#region layers

		/// <summary>
		/// Adds a picture. The first one becomes the base photo (its face is then marked), later ones
		/// go over it at the face (or the photo's centre). select: the new layer becomes the selection.
		/// </summary>
		public void AddLayer(string file, bool select)
		{
			Layer layer = new Layer(this);
			layer.BaseImage = HMImageLoader.ImageFromFile(file);
			// The part is named after the folder that holds the file.
			layer.PartInfo = new PartInfo(Path.GetFileName(Path.GetDirectoryName(file)), file);
			Layer main = MainLayer;
			if (main != null)
			{
				RectangleF place = ContoursAligned ? FaceRectangle : main.DisplayRectangle;
				RectangleF r = layer.DisplayRectangle;
				// The scale is at most 1: a picture is only shrunk, to fit within the base photo,
				// never enlarged. A 2000x1000 picture over a 1000x800 photo gets a scale of 0.5.
				float scale = Math.Min(1, Math.Min(main.DisplayRectangle.Width / r.Width, main.DisplayRectangle.Height / r.Height));
				layer.DisplayRectangle = new RectangleF(place.X + place.Width / 2 - r.Width * scale / 2,
					place.Y + place.Height / 2 - r.Height * scale / 2, r.Width * scale, r.Height * scale);
				AddLayer(layer, select);
				return;
			}

			layer.IsMainLayer = true;
			// Old face marks go before the new base photo is inserted, because marking starts
			// again from none.
			RemoveItems(typeof(Outline));
			m_items.Insert(0, layer);
			m_faceMarks = null;
			ContoursAligned = false;
			m_marking = true;
			IsLoading = true;
			// The history is cleared after the insert, so putting in a new base photo cannot be
			// undone.
			ClearUndo();
			SetModifiedFlag(true);
			if (select)
				SelectOnly(layer);
			CenterItems();
			UpdateCursor();
			Raise(LayerAdded);
			Raise(BaseLayerReplaced);
			Raise(MarkFace);
		}

		/// <summary>
		/// Adds a layer over the others and selects it (a copied base photo comes back as an ordinary layer).
		/// </summary>
		public void AddLayer(Layer layer)
		{
			AddLayer(layer, true);
		}

		private void AddLayer(Layer layer, bool select)
		{
			// Only one layer is ever the base photo; a second one is added as an ordinary layer.
			if (layer.IsMainLayer && MainLayer != null)
				layer.IsMainLayer = false;
			// The base photo goes to index 0. Other layers go just after the last layer, so they
			// stay below the face marks, which always follow the layers.
			int index = layer.IsMainLayer ? 0 : LayerEnd();
			InsertLayer(layer, index);
			PushUndo(new AddLayerAction(this, layer, index));
			if (select)
				SelectOnly(layer);
		}

		public void RemoveLayer(Layer layer)
		{
			RemoveLayer(layer, false);
		}

		/// <summary>
		/// Removes a layer (undoable); keepMainLayer: the base photo is not removed.
		/// </summary>
		public void RemoveLayer(Layer layer, bool keepMainLayer)
		{
			if (layer == null || (keepMainLayer && layer.IsMainLayer))
				return;
			int index = DetachLayer(layer);
			if (index >= 0)
				PushUndo(new RemoveLayerAction(this, layer, index));
		}

		/// <summary>
		/// Removes every item of a type; removing the face marks while marking starts the marking again.
		/// </summary>
		public void RemoveItems(Type type)
		{
			// ToList takes a copy first, because the removals change m_items during the loop.
			foreach (IWAObject item in m_items.Where(i => type.IsInstanceOfType(i)).ToList())
			{
				if (item is Layer)
					RemoveLayer((Layer)item);
				else
					m_items.Remove(item);
			}
			Invalidate();
		}

		/// <summary>Removes the selected layers except the base photo.</summary>
		public void DeleteKey()
		{
			foreach (Layer layer in SelectedLayers)
				RemoveLayer(layer, true);
		}

		internal void InsertLayer(Layer layer, int index)
		{
			// The index is clamped to the count, because an undo may insert at an index that the
			// list no longer reaches.
			m_items.Insert(Math.Min(index, m_items.Count), layer);
			IsLoading = MainLayer != null;
			SetModifiedFlag(true);
			UpdateCursor();
			Invalidate();
			Raise(LayerAdded);
		}

		internal int DetachLayer(Layer layer)
		{
			int index = m_items.IndexOf(layer);
			if (index < 0)
				return index;
			m_items.RemoveAt(index);
			IsLoading = MainLayer != null;
			// A detached layer is deselected so it cannot count as ActiveLayer if it comes back
			// through undo or redo.
			if (layer.Active)
			{
				layer.Active = false;
				Raise(ActiveLayerChanged);
			}
			SetModifiedFlag(true);
			UpdateCursor();
			Invalidate();
			Raise(LayerRemoved);
			return index;
		}

		private int LayerEnd()
		{
			// Gives the index after the last layer, or 0 when there are no layers.
			return m_items.FindLastIndex(i => i is Layer) + 1;
		}

		/// <summary>
		/// The topmost layer under a point of the client area, or null.
		/// </summary>
		public Layer LayerFromPoint(Point p)
		{
			PointF s = ToScene(p);
			return Layers.LastOrDefault(l => l.HitTest(s));
		}

		#endregion layers

		#region order

		public void BringToFront(Layer layer)
		{
			// int.MaxValue is clamped in MoveLayer to the topmost layer position.
			MoveLayer(layer, int.MaxValue);
		}

		public void SendToBack(Layer layer)
		{
			MoveLayer(layer, 0);
		}

		public void BringToFrontOnePosition(Layer layer)
		{
			MoveLayer(layer, m_items.IndexOf(layer) + 1);
		}

		public void SendToBackOnePosition(Layer layer)
		{
			MoveLayer(layer, m_items.IndexOf(layer) - 1);
		}

		/// <summary>
		/// Moves a layer in the drawing order; the base photo stays at the bottom.
		/// </summary>
		private void MoveLayer(Layer layer, int to)
		{
			int from = m_items.IndexOf(layer);
			if (from < 0 || layer.IsMainLayer)
				return;
			Layer main = MainLayer;
			// Layers stay above the base photo and below the face marks. With [main, A, B, mark],
			// LayerEnd is 3, so `to` is clamped to 1..2.
			int min = main == null ? 0 : m_items.IndexOf(main) + 1;
			to = Math.Max(min, Math.Min(LayerEnd() - 1, to));
			if (to == from)
				return;
			ReorderLayer(layer, to);
			PushUndo(new ReorderLayerAction(this, layer, from, to));
		}

		internal void ReorderLayer(Layer layer, int to)
		{
			// `to` is an index in the list after the removal. Moving A from 1 to 2 in [main, A, B,
			// mark] gives [main, B, A, mark].
			m_items.Remove(layer);
			m_items.Insert(to, layer);
			SetModifiedFlag(true);
			Invalidate();
		}

		#endregion order

		#region selection

		public void SelectAllItems()
		{
			foreach (Layer layer in Layers)
				layer.Active = true;
			Invalidate();
			Raise(ActiveLayerChanged);
		}

		/// <summary>Selects one layer (null: none).</summary>
		private void SelectOnly(Layer layer)
		{
			bool changed = false;
			foreach (Layer l in Layers)
			{
				// Only the flags that differ are touched, and ActiveLayerChanged is raised only
				// when something changed.
				if (l.Active != (l == layer))
				{
					l.Active = l == layer;
					changed = true;
				}
			}
			if (changed)
			{
				Invalidate();
				Raise(ActiveLayerChanged);
			}
		}

		/// <summary>
		/// A click: selects the layer under the point; with Ctrl adds it to the selection or takes it out.
		/// </summary>
		private Layer SelectAt(Point p)
		{
			Layer hit = LayerFromPoint(p);
			if ((PressedModifiers & Keys.Control) != 0)
			{
				MultiSelectStarted = true;
				if (hit != null)
				{
					hit.Active = !hit.Active;
					Invalidate();
					Raise(ActiveLayerChanged);
				}
			}
			else
			{
				MultiSelectStarted = false;
				// A click on a layer that is already selected keeps the whole selection, so it can
				// be dragged together.
				if (hit == null || !hit.Active)
					SelectOnly(hit);
			}
			return hit;
		}

		/// <summary>
		/// Sets the angle (degrees) of the selected layers, one undo step.
		/// </summary>
		public void RotateSelected(float angle)
		{
			// The action is built before the change, so it holds the state that undo goes back to.
			LayerStateAction action = new LayerStateAction(this, SelectedLayers);
			foreach (Layer layer in action.m_layers)
				layer.Angle = angle;
			Commit(action);
		}

		#endregion selection

		#region undo

		private void PushUndo(UndoAction action)
		{
			m_undo.Add(action);
			// Keeps at most UndoDepth (50) steps; the oldest one is dropped.
			if (m_undo.Count > UndoDepth)
				m_undo.RemoveAt(0);
			// Any new action clears the redo list.
			m_redo.Clear();
			Raise(AddUndoEvent);
		}

		private void Commit(LayerStateAction action)
		{
			// When Finish returns false, nothing is pushed and the modified flag is left as it is.
			if (!action.Finish())
				return;
			PushUndo(action);
			SetModifiedFlag(true);
			Invalidate();
		}

		private void ClearUndo()
		{
			m_undo.Clear();
			m_redo.Clear();
			Raise(AddUndoEvent);
		}

		public void Undo()
		{
			Step(m_undo, m_redo, true);
		}

		public void Redo()
		{
			Step(m_redo, m_undo, false);
		}

		private void Step(List<UndoAction> from, List<UndoAction> to, bool undo)
		{
			if (from.Count == 0)
				return;
			// Takes the newest action from one list and puts it on the other, so undo and redo
			// mirror each other.
			UndoAction action = from[from.Count - 1];
			from.RemoveAt(from.Count - 1);
			if (undo)
				action.Undo();
			else
				action.Redo();
			to.Add(action);
			SetModifiedFlag(true);
			Invalidate();
			Raise(AddUndoEvent);
		}

		#endregion undo

		#region crop box

		/// <summary>
		/// Shows (over the base photo) or hides the crop box.
		/// </summary>
		public void SelectedCropBox(bool show)
		{
			Layer main = MainLayer;
			if (show && main != null)
			{
				// When the box is shown for the first time, it starts on the base photo shrunk by
				// a tenth on each side: a 1000x800 photo gives an 800x640 box. Showing it again
				// keeps the previous box.
				if (!m_cropBoxIsVisible)
				{
					m_cropRect = main.DisplayRectangle;
					m_cropRect.Inflate(-m_cropRect.Width / 10, -m_cropRect.Height / 10);
				}
				m_cropBoxIsVisible = IsCropping = true;
			}
			else
			{
				m_cropBoxIsVisible = IsCropping = false;
			}
			Invalidate();
		}

		/// <summary>
		/// Crops the base photo to the crop box (undoable) and hides the box.
		/// </summary>
		public void ApplyCrop()
		{
			Layer main = MainLayer;
			if (main == null || !m_cropBoxIsVisible)
				return;
			RectangleF r = main.DisplayRectangle;
			// Only the part of the box over the photo counts. An empty overlap gives an empty
			// source, and the photo is then left unchanged.
			RectangleF c = RectangleF.Intersect(r, m_cropRect);
			Image image = main.BaseImage;
			// Converts display units to image pixels. A 2000 px wide image shown 1000 wide gives
			// sx 2, so a crop starting 100 into the display starts at pixel 200.
			float sx = image.Width / r.Width, sy = image.Height / r.Height;
			Rectangle src = Rectangle.Round(new RectangleF((c.X - r.X) * sx, (c.Y - r.Y) * sy, c.Width * sx, c.Height * sy));
			src.Intersect(new Rectangle(Point.Empty, image.Size));
			if (src.Width < 1 || src.Height < 1)
				return;
			Bitmap cropped = new Bitmap(src.Width, src.Height);
			using (Graphics g = Graphics.FromImage(cropped))
			{
				g.DrawImage(image, new Rectangle(0, 0, src.Width, src.Height), src, GraphicsUnit.Pixel);
			}
			// Created before BaseImage changes, so undo restores the uncropped picture.
			LayerStateAction action = new LayerStateAction(this, new Layer[] { main });
			main.BaseImage = cropped;
			main.PaintImage = null;
			// Maps the kept pixels back to display units, so the cropped part stays where it was
			// on the screen.
			main.DisplayRectangle = new RectangleF(r.X + src.X / sx, r.Y + src.Y / sy, src.Width / sx, src.Height / sy);
			SelectedCropBox(false);
			Commit(action);
		}

		/// <summary>
		/// The part of the crop box under a point: edge flags (1 left, 2 top, 4 right, 8 bottom),
		/// 15 inside, 0 outside.
		/// </summary>
		private int CropHit(Point p)
		{
			// The tolerance is in screen pixels, because the box is tested after ToScreen.
			const float tolerance = 6;
			RectangleF r = ToScreen(m_cropRect);
			if (!RectangleF.Inflate(r, tolerance, tolerance).Contains(p))
				return 0;
			int edges = 0;
			// Left is tested before right, and top before bottom, so in a box under 12 px the left
			// or top edge wins.
			if (Math.Abs(p.X - r.Left) <= tolerance)
				edges |= 1;
			else if (Math.Abs(p.X - r.Right) <= tolerance)
				edges |= 4;
			if (Math.Abs(p.Y - r.Top) <= tolerance)
				edges |= 2;
			else if (Math.Abs(p.Y - r.Bottom) <= tolerance)
				edges |= 8;
			// 15 has all four edge bits set, so DragCrop moves the whole box.
			return edges == 0 ? 15 : edges;
		}

		private void DragCrop(float dx, float dy)
		{
			RectangleF s = m_cropStart;
			float left = s.Left + ((m_cropEdges & 1) != 0 ? dx : 0);
			float top = s.Top + ((m_cropEdges & 2) != 0 ? dy : 0);
			float right = s.Right + ((m_cropEdges & 4) != 0 ? dx : 0);
			float bottom = s.Bottom + ((m_cropEdges & 8) != 0 ? dy : 0);
			// Min and Max let an edge dragged past the opposite one flip the box instead of giving
			// it a negative size.
			m_cropRect = RectangleF.FromLTRB(Math.Min(left, right), Math.Min(top, bottom),
				Math.Max(left, right), Math.Max(top, bottom));
		}

		#endregion crop box

		#region face marking

		/// <summary>
		/// A click while the face is marked: the eyes, then the chin, on the base photo.
		/// </summary>
		private void AddFaceMark(Point p)
		{
			Layer main = MainLayer;
			PointF s = ToScene(p);
			// Marks count only on the base photo; clicks elsewhere are ignored.
			if (main == null || !main.HitTest(s))
				return;
			m_items.Add(new Outline(s));
			Invalidate();
			// The marks are taken in the order they were clicked: the first two are the eyes and
			// the third is the chin, as FaceRectangle reads them.
			PointF[] marks = m_items.OfType<Outline>().Select(o => o.Point).ToArray();
			if (marks.Length < 3)
				return;
			// Marking ends before FaceParsing is raised, so handlers see the items unlocked. The
			// marks and ContoursAligned are set only after FaceParsing.
			m_marking = false;
			Raise(FaceParsing);
			m_faceMarks = marks;
			ContoursAligned = true;
			SetModifiedFlag(true);
			UpdateCursor();
			Raise(FaceParsingEnd);
		}

		#endregion face marking

		#region projects

		public void SetModifiedFlag(bool modified)
		{
			IsModified = modified;
		}

		/// <summary>
		/// Clears the layers, the profile, the face marks and the history; raises NewProjectCreated.
		/// </summary>
		public void NewProject()
		{
			bool hadLayers = HasLayers;
			m_items.Clear();
			m_captured.Clear();
			m_info = new WorkAreaInfo();
			m_faceMarks = null;
			ContoursAligned = m_marking = IsLoading = false;
			m_cropBoxIsVisible = IsCropping = false;
			m_zoom = 1;
			m_shift = PointF.Empty;
			ClearUndo();
			IsModified = false;
			UpdateCursor();
			Invalidate();
			if (hadLayers)
				Raise(LayerRemoved);
			Raise(NewProjectCreated);
		}

		/// <summary>
		/// Writes the project (.hpr): BeginSerialize, the WorkAreaInfo, EndSerialize.
		/// </summary>
		public void SaveProject(string path)
		{
			// No picture is made here. BeginSerialize comes after the scene is taken, so handlers
			// can add snapshots to the same info.
			UpdateWorkAreaInfo(false);
			m_info.m_strFileName = path;
			Raise(BeginSerialize);
			try
			{
				using (FileStream stream = File.Create(path))
				{
					new BinaryFormatter().Serialize(stream, m_info);
				}
			}
			finally
			{
				// EndSerialize is raised even when writing fails. In that case IsModified stays
				// set, because the exception skips the line that clears it.
				Raise(EndSerialize);
			}
			IsModified = false;
		}

		/// <summary>
		/// Reads a project written by SaveProject and raises ProjectLoaded (its snapshots are in WorkAreaInfo).
		/// </summary>
		public void LoadProject(string path)
		{
			WorkAreaInfo info;
			using (FileStream stream = File.OpenRead(path))
			{
				// The binder restricts which types the file may name.
				info = (WorkAreaInfo)new BinaryFormatter { Binder = new ProjectBinder() }.Deserialize(stream);
			}
			// The file name is taken from the path actually read, not from the one stored inside
			// the file.
			info.m_strFileName = path;
			LoadFromWorkAreaInfo(info, true);
			Raise(ProjectLoaded);
		}

		/// <summary>
		/// Lets a project file name only the types a project is made of, so that reading
		/// a file builds nothing else.
		/// </summary>
		private class ProjectBinder : SerializationBinder
		{
			private static readonly Type[] m_types = { typeof(WorkAreaInfo), typeof(LayerInfo), typeof(PartInfo),
				typeof(List<LayerInfo>), typeof(System.Collections.ArrayList), typeof(RectangleF), typeof(PointF) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				// An unknown type gives null, and null is not in the list, so it is refused like
				// any other type.
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (!m_types.Contains(type))
					throw new SerializationException("Not a project file: it holds " + typeName + ".");
				return type;
			}
		}

		/// <summary>Takes the scene into WorkAreaInfo with a small picture of it.</summary>
		public void UpdateWorkAreaInfo()
		{
			UpdateWorkAreaInfo(true);
		}

		/// <summary>
		/// Takes the layers and face marks into WorkAreaInfo; withPicture: also a small picture of the scene.
		/// </summary>
		public void UpdateWorkAreaInfo(bool withPicture)
		{
			// Only layers are stored as LayerInfo; the face marks are kept as points, not as
			// Outline items.
			m_info.m_layers = Layers.Select(l => l.LayerInfo).ToList();
			m_info.m_faceMarks = m_faceMarks;
			m_info.m_contoursAligned = ContoursAligned;
			if (withPicture)
			{
				using (Image image = RenderImage())
				{
					// The render is disposed after the 128x128 thumbnail is made from it.
					m_info.SetPicture(image == null ? null : DrawHelper.GetResampleThumb(image, PictureSize, PictureSize));
				}
			}
		}

		/// <summary>
		/// Restores a state: project true takes the info itself (a loaded project, not modified),
		/// false a copy of it (a snapshot, which modifies the project).
		/// </summary>
		public void LoadFromWorkAreaInfo(WorkAreaInfo info, bool project)
		{
			m_items.Clear();
			m_captured.Clear();
			foreach (LayerInfo li in info.m_layers)
				m_items.Add(Layer.FromLayerInfo(this, li));
			// The face mark points come back, but no Outline items are rebuilt; FaceRectangle
			// works from m_faceMarks.
			m_info = project ? info : info.Clone();
			m_faceMarks = info.m_faceMarks;
			ContoursAligned = info.m_contoursAligned;
			m_marking = false;
			m_cropBoxIsVisible = IsCropping = false;
			IsLoading = MainLayer != null;
			ClearUndo();
			// A loaded project starts unmodified, while restoring a snapshot counts as a change.
			IsModified = !project;
			UpdateCursor();
			CenterItems();
			Invalidate();
			Raise(HasLayers ? LayerAdded : LayerRemoved);
		}

		/// <summary>
		/// The composed picture (all layers) at the base photo's size, or null without layers.
		/// </summary>
		public Image RenderImage()
		{
			Layer main = MainLayer;
			List<Layer> layers = Layers.ToList();
			if (layers.Count == 0)
				return null;
			// The picture covers only the base photo's rectangle, so parts of layers outside it
			// are cut off. The size is rounded up and is at least 1x1 pixel.
			RectangleF area = main != null ? main.DisplayRectangle : layers[0].Bounds;
			Bitmap image = new Bitmap(Math.Max(1, (int)Math.Ceiling(area.Width)), Math.Max(1, (int)Math.Ceiling(area.Height)));
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.White);
				// Shifts the scene so the top-left of the area lands on pixel (0,0).
				g.TranslateTransform(-area.X, -area.Y);
				foreach (Layer layer in layers)
					layer.Draw(g);
			}
			return image;
		}

		#endregion projects

		#region mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			m_downPoint = m_lastPoint = e.Location;
			m_drag = DragMode.None;
			// When no tool is picked, the mouse acts as the Move tool.
			Tool tool = CurrentToolIsNone ? Tool.Move : ToolsManager.Instance.CurrentTool;
			// Face marking comes before the crop box and every tool.
			if (m_marking)
			{
				if (e.Button == MouseButtons.Left)
					AddFaceMark(e.Location);
			}
			else if (m_cropBoxIsVisible && e.Button == MouseButtons.Left && (m_cropEdges = CropHit(e.Location)) != 0)
			{
				m_drag = DragMode.Crop;
				m_cropStart = m_cropRect;
			}
			else if (tool == Tool.Zoom)
			{
				if (HasLayers)
				{
					// The right button or Shift zooms out.
					bool zoomOut = e.Button == MouseButtons.Right || (PressedModifiers & Keys.Shift) != 0;
					ZoomAt(e.Location, zoomOut ? m_zoom / ZoomStep : m_zoom * ZoomStep);
				}
			}
			else if (e.Button == MouseButtons.Right && !LockItems)
			{
				SelectAt(e.Location);
			}
			else if (e.Button == MouseButtons.Left && !LockItems)
			{
				Layer hit = SelectAt(e.Location);
				List<Layer> selected = SelectedLayers;
				// A click on empty space without Ctrl pans the view.
				if (hit == null && (PressedModifiers & Keys.Control) == 0)
				{
					m_drag = DragMode.Pan;
				}
				else if (hit != null && hit.Active)
				{
					m_drag = tool == Tool.Rotate ? DragMode.Rotate : DragMode.Move;
					m_dragAction = new LayerStateAction(this, selected);
					// `selected` is not empty here, because the hit layer is active. The centre of
					// its bounds is the rotation pivot.
					RectangleF b = selected[0].Bounds;
					foreach (Layer l in selected)
						b = RectangleF.Union(b, l.Bounds);
					m_rotateCenter = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
					m_rotateStart = AngleFromCenter(e.Location);
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Deltas are measured from the press point in scene units and applied to the start
			// rectangles, so moving does not build up rounding drift.
			float dx = (e.X - m_downPoint.X) / m_zoom, dy = (e.Y - m_downPoint.Y) / m_zoom;
			switch (m_drag)
			{
				case DragMode.Move:
					for (int i = 0; i < m_dragAction.m_layers.Length; i++)
					{
						RectangleF r = m_dragAction.StartRect(i);
						r.Offset(dx, dy);
						m_dragAction.m_layers[i].DisplayRectangle = r;
					}
					Invalidate();
					break;
				case DragMode.Rotate:
					float delta = AngleFromCenter(e.Location) - m_rotateStart;
					using (Matrix m = new Matrix())
					{
						// Each layer's centre is turned about the pivot; the rectangle keeps its
						// size and the angle grows by the same delta.
						m.RotateAt(delta, m_rotateCenter);
						for (int i = 0; i < m_dragAction.m_layers.Length; i++)
						{
							RectangleF r = m_dragAction.StartRect(i);
							PointF[] c = { new PointF(r.X + r.Width / 2, r.Y + r.Height / 2) };
							m.TransformPoints(c);
							r.Offset(c[0].X - r.X - r.Width / 2, c[0].Y - r.Y - r.Height / 2);
							m_dragAction.m_layers[i].DisplayRectangle = r;
							m_dragAction.m_layers[i].Angle = NormalizeAngle(m_dragAction.StartAngle(i) + delta);
						}
					}
					Invalidate();
					break;
				case DragMode.Pan:
					// Panning adds the screen-pixel step since the last move, because the shift is
					// kept in pixels.
					m_shift = new PointF(m_shift.X + e.X - m_lastPoint.X, m_shift.Y + e.Y - m_lastPoint.Y);
					Invalidate();
					Raise(ScrollEvent);
					break;
				case DragMode.Crop:
					DragCrop(dx, dy);
					Invalidate();
					break;
			}
			m_lastPoint = e.Location;
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Only moves and rotations go into the history; panning and crop-box drags do not.
			if (m_drag == DragMode.Move || m_drag == DragMode.Rotate)
				Commit(m_dragAction);
			m_drag = DragMode.None;
			m_dragAction = null;
			base.OnMouseUp(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (IsEnableHotSpots && !m_marking && LayerFromPoint(e.Location) != null)
				Raise(AddToSnapShotClick);
			base.OnMouseDoubleClick(e);
		}

		/// <summary>The direction (degrees, clockwise on the screen) of a point from the rotation centre.</summary>
		private float AngleFromCenter(Point p)
		{
			PointF s = ToScene(p);
			// Atan2 gives -180..180 degrees. The y axis points down, so the angle grows clockwise.
			return (float)(Math.Atan2(s.Y - m_rotateCenter.Y, s.X - m_rotateCenter.X) * 180 / Math.PI);
		}

		private static float NormalizeAngle(float angle)
		{
			// The % operator keeps the sign, and the result falls in (-180, 180]. For example 190
			// becomes -170, and -540 becomes -180 and then +180.
			angle %= 360;
			if (angle > 180)
				angle -= 360;
			else if (angle <= -180)
				angle += 360;
			return angle;
		}

		private void toolsManager_ToolChanged(object sender, ToolChangedEventArgs args)
		{
			// Picking any tool ends the no-tool mode.
			CurrentToolIsNone = false;
		}

		/// <summary>The cursor shows the tool once there is something to use it on.</summary>
		private void UpdateCursor()
		{
			Cursor cursor = Cursors.Default;
			if (m_marking)
				cursor = Cursors.Cross;
			else if (HasLayers && !m_currentToolIsNone)
			{
				switch (ToolsManager.Instance.CurrentTool)
				{
					case Tool.Move:
						cursor = Cursors.SizeAll;
						break;
					case Tool.Zoom:
						cursor = Cursors.Cross;
						break;
					case Tool.Rotate:
						cursor = Cursors.Hand;
						break;
				}
			}
			Cursor = cursor;
		}

		#endregion mouse

		#region painting

		public void Localize(Localizer localizer)
		{
			m_localizer = localizer;
			Invalidate();
		}

		/// <summary>
		/// Left empty because OnPaint covers the whole control from the buffer; erasing first would
		/// flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Draws the scene into a bitmap first: libgdiplus clips rotated pictures drawn straight on the screen.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Size size = ClientSize;
			// A zero-size bitmap cannot be created, so nothing is drawn while the control has no
			// area.
			if (size.Width > 0 && size.Height > 0)
			{
				// The buffer is kept until the client size changes.
				if (m_buffer == null || m_buffer.Size != size)
				{
					if (m_buffer != null)
						m_buffer.Dispose();
					m_buffer = new Bitmap(size.Width, size.Height);
				}
				using (Graphics g = Graphics.FromImage(m_buffer))
				{
					g.Clear(BackColor);
					if (BackgroundImage != null)
					{
						using (TextureBrush brush = new TextureBrush(BackgroundImage))
						{
							g.FillRectangle(brush, ClientRectangle);
						}
					}
					PaintScene(g);
				}
				e.Graphics.DrawImageUnscaled(m_buffer, 0, 0);
			}
			base.OnPaint(e);
		}

		private void PaintScene(Graphics g)
		{
			if (MainLayer == null && SplashScreen != null)
			{
				g.DrawImage(SplashScreen, (ClientSize.Width - SplashScreen.Width) / 2,
					(ClientSize.Height - SplashScreen.Height) / 2, SplashScreen.Width, SplashScreen.Height);
			}

			GraphicsState state = g.Save();
			PointF o = Origin;
			g.TranslateTransform(o.X, o.Y);
			g.ScaleTransform(m_zoom, m_zoom);
			foreach (IWAObject item in m_items)
				item.Draw(g);
			using (Pen pen = new Pen(Color.RoyalBlue, 1.5f / m_zoom))
			{
				pen.DashStyle = DashStyle.Dash;
				foreach (Layer layer in SelectedLayers)
				{
					// The outline goes through the layer's matrix so that it follows the layer's
					// rotation.
					using (Matrix m = layer.GetMatrix())
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddRectangle(layer.DisplayRectangle);
						path.Transform(m);
						g.DrawPath(pen, path);
					}
				}
			}
			Layer main = MainLayer;
			if (m_cropBoxIsVisible && main != null)
			{
				using (Region outside = new Region(main.DisplayRectangle))
				using (Brush shade = new SolidBrush(Color.FromArgb(120, Color.Black)))
				using (Pen pen = new Pen(Color.White, 1.5f / m_zoom))
				{
					// Shades the base photo outside the box.
					outside.Exclude(m_cropRect);
					g.FillRegion(shade, outside);
					g.DrawRectangle(pen, m_cropRect.X, m_cropRect.Y, m_cropRect.Width, m_cropRect.Height);
					// The handles are 8 screen pixels wide at any zoom.
					float h = 4 / m_zoom;
					foreach (PointF c in new[] { m_cropRect.Location, new PointF(m_cropRect.Right, m_cropRect.Top),
						new PointF(m_cropRect.Right, m_cropRect.Bottom), new PointF(m_cropRect.Left, m_cropRect.Bottom) })
					{
						g.FillRectangle(Brushes.White, c.X - h, c.Y - h, 2 * h, 2 * h);
					}
				}
			}
			// Restored before the hint, so the hint is drawn in screen coordinates.
			g.Restore(state);

			if (m_marking && m_localizer != null)
			{
				string hint = m_localizer.GetString(XmlNodes.MF_Instruction) +
					" (" + m_items.OfType<Outline>().Count() + "/3)";
				using (Brush back = new SolidBrush(Color.FromArgb(180, Color.White)))
				{
					SizeF size = g.MeasureString(hint, Font);
					g.FillRectangle(back, 4, 4, size.Width + 8, size.Height + 4);
					g.DrawString(hint, Font, Brushes.Black, 8, 6);
				}
			}
		}

		#endregion painting

		#region raising events

		private void Raise(EventHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void Raise(ActiveLayerChangedHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void Raise(AlignScrollsHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void Raise(ScrollHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void Raise(AddToSnapShotHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion raising events
	}
}
