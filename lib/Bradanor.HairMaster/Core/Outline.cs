using System.Drawing;
using System.Drawing.Drawing2D;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// A face mark (eye or chin) left by a click while the face is marked.
	/// </summary>
	public class Outline : IWAObject
	{
		private readonly PointF m_point;

		public Outline(PointF point)
		{
			m_point = point;
		}

		/// <summary>The marked point in scene coordinates.</summary>
		public PointF Point
		{
			get { return m_point; }
		}

		public bool Active
		{
			get { return false; }
		}

		public void Draw(Graphics g)
		{
			float r;
			using (Matrix m = g.Transform)
			{
				r = 6f / m.Elements[0];
			}
			using (Pen pen = new Pen(Color.Red, r / 3))
			{
				g.DrawEllipse(pen, m_point.X - r, m_point.Y - r, 2 * r, 2 * r);
				g.DrawLine(pen, m_point.X - 2 * r, m_point.Y, m_point.X + 2 * r, m_point.Y);
				g.DrawLine(pen, m_point.X, m_point.Y - 2 * r, m_point.X, m_point.Y + 2 * r);
			}
		}
	}
}
