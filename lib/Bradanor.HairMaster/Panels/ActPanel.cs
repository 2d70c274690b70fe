using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// A way of activating: rows of a label and a text box, the first showing the
	/// hardware code (<see cref="RegForm.hardwarecode"/>), and the check of the
	/// activation code the user typed.
	/// </summary>
	public abstract class ActPanel : UserControl
	{
		[DllImport("HMCode.dll", CharSet = CharSet.Auto)]
		private static extern UInt32 LicenseTest(UInt32 dwCode);

		/// <summary>Where the next row goes.</summary>
		protected int m_top = 8;
		private TextBox m_hardwareBox;
		protected TextBox m_codeBox;

		protected ActPanel()
		{
			this.BackColor = Color.Transparent;
			this.Size = new Size(450, 268);
			this.m_hardwareBox = AddField(XmlNodes.RegForm_HardwareCode, "hardwareBox");
			this.m_hardwareBox.ReadOnly = true;
			this.m_hardwareBox.TabStop = false;
		}

		/// <summary>
		/// Adds a control across the panel at the next row.
		/// </summary>
		protected T AddRow<T>(T control, int height) where T : Control
		{
			control.Bounds = new Rectangle(8, m_top, this.Width - 16, height);
			control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(control);
			m_top += height + 8;
			return control;
		}

		/// <summary>
		/// Adds a row of a label (text of <paramref name="node"/>) and a text box named
		/// <paramref name="name"/>; hiding the box's parent hides the row.
		/// </summary>
		protected TextBox AddField(XmlNodes node, string name)
		{
			Panel row = AddRow(new Panel(), 24);
			Label label = new Label();
			label.Tag = node;
			label.Bounds = new Rectangle(0, 3, 150, 20);
			TextBox box = new TextBox();
			box.Name = name;
			box.Bounds = new Rectangle(152, 0, row.Width - 152, 20);
			box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			row.Controls.Add(label);
			row.Controls.Add(box);
			return box;
		}

		/// <summary>
		/// Sets the texts of the controls whose Tag is a node.
		/// </summary>
		public void Localize(Localizer localizer)
		{
			Localize(this, localizer);
		}

		private static void Localize(Control parent, Localizer localizer)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Tag is XmlNodes)
					c.Text = localizer.GetString((XmlNodes)c.Tag);
				Localize(c, localizer);
			}
		}

		/// <summary>
		/// Checks the activation code: 1 shorter than 10 digits, 2 not a number;
		/// otherwise 0 when <paramref name="accept"/> takes it, 5 when it refuses.
		/// </summary>
		protected int CheckCode(Predicate<UInt32> accept)
		{
			string text = m_codeBox.Text.Trim();
			UInt32 code;
			if (text.Length < 10)
				return 1;
			if (!UInt32.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out code))
				return 2;
			return accept(code) ? 0 : 5;
		}

		/// <summary>
		/// The licence check of HMCode.dll.
		/// </summary>
		protected static bool LicenceAccepts(UInt32 code)
		{
			return LicenseTest(code) != 0;
		}

		#region _ Hardware code _

		// The dialog sets the code in its Load, after the panels are made.
		protected override void OnVisibleChanged(EventArgs e)
		{
			ShowHardwareCode();
			base.OnVisibleChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			ShowHardwareCode();
			base.OnPaint(e);
		}

		private void ShowHardwareCode()
		{
			if (m_hardwareBox.Text != RegForm.hardwarecode)
				m_hardwareBox.Text = RegForm.hardwarecode;
		}

		#endregion _ Hardware code _
	}
}
