using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// A picture placed on the work area: the base photo (main layer) or an item over it.
	/// </summary>
	public class Layer : IWAObject
	{
		private readonly WorkArea m_workArea;
		private Image m_baseImage;
		internal Image m_paintImage;
		private RectangleF m_rect;
		private bool m_active;

		public Layer(WorkArea workArea)
		{
			m_workArea = workArea;
		}

		#region properties

		/// <summary>The original picture; the first one sets the layer's size when it has none.</summary>
		public Image BaseImage
		{
			get { return m_baseImage; }
			set
			{
				m_baseImage = value;
				if (value != null && m_rect.IsEmpty)
					m_rect = new RectangleF(-value.Width / 2f, -value.Height / 2f, value.Width, value.Height);
			}
		}

		/// <summary>The picture drawn (the base picture unless another one is set).</summary>
		public Image PaintImage
		{
			get { return m_paintImage ?? m_baseImage; }
			set { m_paintImage = value; }
		}

		/// <summary>The place of the picture in scene coordinates (before rotation).</summary>
		public RectangleF DisplayRectangle
		{
			get { return m_rect; }
			set { m_rect = value; }
		}

		/// <summary>Rotation about the rectangle's centre, degrees clockwise.</summary>
		public float Angle { get; set; }

		public bool IsHair { get; set; }

		public bool HasFavourite { get; set; }

		/// <summary>True for the base photo.</summary>
		public bool IsMainLayer { get; internal set; }

		public Image ShadowImage { get; set; }

		/// <summary>Draw the shadow picture under the layer.</summary>
		public bool UsedShadow { get; set; }

		public PartInfo PartInfo { get; set; }

		/// <summary>Selected; keeps the work area's CapturedItems in step.</summary>
		public bool Active
		{
			get { return m_active; }
			set
			{
				m_active = value;
				if (m_workArea == null)
					return;
				if (!value)
					m_workArea.CapturedItems.Remove(this);
				else if (!m_workArea.CapturedItems.Contains(this))
					m_workArea.CapturedItems.Add(this);
			}
		}

		/// <summary>A serializable copy of the layer.</summary>
		public LayerInfo LayerInfo
		{
			get { return new LayerInfo(this); }
		}

		internal PointF Center
		{
			get { return new PointF(m_rect.X + m_rect.Width / 2, m_rect.Y + m_rect.Height / 2); }
		}

		#endregion properties

		/// <summary>
		/// Builds a layer of the work area from its copy.
		/// </summary>
		public static Layer FromLayerInfo(WorkArea workArea, LayerInfo info)
		{
			Layer layer = new Layer(workArea);
			layer.m_baseImage = info.BaseImage;
			layer.m_paintImage = info.PaintImage;
			layer.m_rect = info.DisplayRectangle;
			layer.Angle = info.Angle;
			layer.IsHair = info.IsHair;
			layer.HasFavourite = info.HasFavourite;
			layer.IsMainLayer = info.IsMainLayer;
			layer.PartInfo = info.PartInfo;
			return layer;
		}

		/// <summary>The transform from the layer's unrotated frame to the scene.</summary>
		internal Matrix GetMatrix()
		{
			Matrix m = new Matrix();
			m.RotateAt(Angle, Center);
			return m;
		}

		/// <summary>The box around the (rotated) picture in scene coordinates.</summary>
		internal RectangleF Bounds
		{
			get
			{
				using (GraphicsPath path = new GraphicsPath())
				using (Matrix m = GetMatrix())
				{
					path.AddRectangle(m_rect);
					path.Transform(m);
					return path.GetBounds();
				}
			}
		}

		/// <summary>True when the scene point lies on the (rotated) picture.</summary>
		internal bool HitTest(PointF p)
		{
			using (Matrix m = GetMatrix())
			{
				m.Invert();
				PointF[] pts = { p };
				m.TransformPoints(pts);
				return m_rect.Contains(pts[0]);
			}
		}

		public void Draw(Graphics g)
		{
			GraphicsState state = g.Save();
			using (Matrix m = GetMatrix())
			{
				g.MultiplyTransform(m);
			}
			if (UsedShadow && ShadowImage != null)
				g.DrawImage(ShadowImage, m_rect);
			if (PaintImage != null)
				g.DrawImage(PaintImage, m_rect);
			g.Restore(state);
		}
	}
}
