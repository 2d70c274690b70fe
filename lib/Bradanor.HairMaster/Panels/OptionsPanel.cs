/*
 * Shows one check box for animated page changes, reads its starting state from the preferences'
 * OPT_Animation Enabled attribute and writes each toggle straight back to the preferences file;
 * Preferencer.Instance must be loaded before the panel is built, and the newest panel is kept in a
 * static field for Instance.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The options page: whether page changes are animated (kept in the preferences).
	/// </summary>
	public class OptionsPanel : WizardPage
	{
		private static OptionsPanel m_instance;

		private CheckBox m_animationCheck;

		public OptionsPanel() : base(XmlNodes.OPT_Caption)
		{
			m_instance = this;
			this.m_animationCheck = AddControl(new CheckBox(), 40);
			object enabled = Preferencer.Instance.GetAttribute(XmlNodes.OPT_Animation, XmlAttributes.Enabled);
			// A missing node or attribute counts as checked; only the exact text "false" unchecks
			// it.
			this.m_animationCheck.Checked = enabled == null || enabled.ToString() != "false";
			// Hooked after Checked is set, so building the panel does not write the file.
			this.m_animationCheck.CheckedChanged += new EventHandler(animationCheck_CheckedChanged);
		}

		public static OptionsPanel Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// True when page changes are animated.
		/// </summary>
		public bool GradientSwitchFlag
		{
			get { return this.m_animationCheck.Checked; }
		}

		private void animationCheck_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_animationCheck.Checked)
				Preferencer.Instance.EnableNode(XmlNodes.OPT_Animation);
			else
				Preferencer.Instance.DisableNode(XmlNodes.OPT_Animation);
			// Saved on every toggle, so the choice lasts across restarts.
			Preferencer.Instance.SaveToFile();
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_animationCheck.Text = localizer.GetString(XmlNodes.OPT_Animation);
		}
	}
}
