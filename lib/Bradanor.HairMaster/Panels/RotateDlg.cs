/*
 * A small tool window whose spin box sets the rotation of the selected layers: it starts at the
 * active layer's angle, and each value change passes the new angle to WorkArea.RotateSelected;
 * WorkArea.Instance must exist before the dialog is built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The rotate tool's window: the angle of the selected layers (each change one undo step).
	/// </summary>
	public class RotateDlg : ToolDlg, ILocalizable
	{
		private Label m_angleLabel;
		private NumericUpDown m_angle;

		public RotateDlg()
		{
			this.m_angleLabel = new Label();
			this.m_angleLabel.Bounds = new Rectangle(8, 12, 60, 20);
			this.m_angle = new NumericUpDown();
			this.m_angle.Bounds = new Rectangle(72, 8, 80, 20);
			this.m_angle.Minimum = -180;
			this.m_angle.Maximum = 180;
			Layer active = WorkArea.Instance.ActiveLayer;
			// IEEERemainder brings the angle into -180..180 so it fits the box's range, since a
			// Value outside Minimum..Maximum throws; e.g. 270 gives -90 and 370 gives 10.
			if (active != null)
				this.m_angle.Value = (decimal)Math.IEEERemainder(active.Angle, 360);
			// Subscribed after the starting value is set, so opening the dialog rotates nothing.
			this.m_angle.ValueChanged += new EventHandler(angle_ValueChanged);
			this.ClientSize = new Size(164, 40);
			this.Controls.AddRange(new Control[] { this.m_angleLabel, this.m_angle });
		}

		private void angle_ValueChanged(object sender, EventArgs e)
		{
			WorkArea.Instance.RotateSelected((float)this.m_angle.Value);
		}

		public void Localize(Localizer localizer)
		{
			this.Text = localizer.GetString(XmlNodes.RD_Caption);
			this.m_angleLabel.Text = localizer.GetString(XmlNodes.RD_Angle);
		}
	}
}
