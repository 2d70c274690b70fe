using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Bradanor.HairMaster.Core.Actions
{
	/// <summary>
	/// A layer was added at an index.
	/// </summary>
	public class AddLayerAction : UndoAction
	{
		protected readonly Layer m_layer;
		protected readonly int m_index;

		public AddLayerAction(WorkArea workArea, Layer layer, int index) : base(workArea)
		{
			m_layer = layer;
			m_index = index;
		}

		public override void Undo()
		{
			m_workArea.DetachLayer(m_layer);
		}

		public override void Redo()
		{
			m_workArea.InsertLayer(m_layer, m_index);
		}
	}

	/// <summary>
	/// A layer was removed from an index.
	/// </summary>
	public class RemoveLayerAction : AddLayerAction
	{
		public RemoveLayerAction(WorkArea workArea, Layer layer, int index) : base(workArea, layer, index)
		{
		}

		public override void Undo()
		{
			base.Redo();
		}

		public override void Redo()
		{
			base.Undo();
		}
	}

	/// <summary>
	/// A layer moved from one place of the drawing order to another.
	/// </summary>
	public class ReorderLayerAction : UndoAction
	{
		private readonly Layer m_layer;
		private readonly int m_from;
		private readonly int m_to;

		public ReorderLayerAction(WorkArea workArea, Layer layer, int from, int to) : base(workArea)
		{
			m_layer = layer;
			m_from = from;
			m_to = to;
		}

		public override void Undo()
		{
			m_workArea.ReorderLayer(m_layer, m_from);
		}

		public override void Redo()
		{
			m_workArea.ReorderLayer(m_layer, m_to);
		}
	}

	/// <summary>
	/// Layers were moved, rotated or cropped: their places, angles and pictures before and after.
	/// </summary>
	public class LayerStateAction : UndoAction
	{
		private struct State
		{
			public RectangleF Rect;
			public float Angle;
			public Image BaseImage;
			public Image PaintImage;

			public State(Layer layer)
			{
				Rect = layer.DisplayRectangle;
				Angle = layer.Angle;
				BaseImage = layer.BaseImage;
				PaintImage = layer.m_paintImage;
			}

			public void ApplyTo(Layer layer)
			{
				layer.BaseImage = BaseImage;
				layer.m_paintImage = PaintImage;
				layer.DisplayRectangle = Rect;
				layer.Angle = Angle;
			}

			public bool SameAs(State other)
			{
				return Rect == other.Rect && Angle == other.Angle &&
					BaseImage == other.BaseImage && PaintImage == other.PaintImage;
			}
		}

		internal readonly Layer[] m_layers;
		private readonly State[] m_before;
		private State[] m_after;

		/// <summary>
		/// Keeps the layers' state before the change.
		/// </summary>
		public LayerStateAction(WorkArea workArea, IEnumerable<Layer> layers) : base(workArea)
		{
			m_layers = layers.ToArray();
			m_before = m_layers.Select(l => new State(l)).ToArray();
		}

		internal RectangleF StartRect(int i)
		{
			return m_before[i].Rect;
		}

		internal float StartAngle(int i)
		{
			return m_before[i].Angle;
		}

		/// <summary>
		/// Keeps the state after the change; false when nothing changed.
		/// </summary>
		internal bool Finish()
		{
			m_after = m_layers.Select(l => new State(l)).ToArray();
			for (int i = 0; i < m_layers.Length; i++)
			{
				if (!m_before[i].SameAs(m_after[i]))
					return true;
			}
			return false;
		}

		public override void Undo()
		{
			for (int i = 0; i < m_layers.Length; i++)
				m_before[i].ApplyTo(m_layers[i]);
		}

		public override void Redo()
		{
			for (int i = 0; i < m_layers.Length; i++)
				m_after[i].ApplyTo(m_layers[i]);
		}
	}
}
