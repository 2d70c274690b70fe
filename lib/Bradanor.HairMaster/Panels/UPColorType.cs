/*
 * A wizard page listing colour types from the language file's UP_ColorTypes text, split at
 * semicolons; activating the page selects the project's current type, and picking an entry stores
 * it in the user profile with the project's user name and face type.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The profile's colour type, one of the language file's list.
	/// </summary>
	public class UPColorType : WizardPage
	{
		private ListBox m_types;

		public UPColorType() : base(XmlNodes.UP_ColorType)
		{
			this.m_types = AddControl(new ListBox(), 40);
			this.m_types.Height = 100;
			this.m_types.SelectedIndexChanged += new EventHandler(types_SelectedIndexChanged);
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			// Cleared first so a repeated Localize replaces the list instead of appending to it.
			this.m_types.Items.Clear();
			this.m_types.Items.AddRange(localizer.GetString(XmlNodes.UP_ColorTypes).Split(';'));
		}

		public override void OnPageSetActive(IWizardSheet sheet)
		{
			// IndexOf gives -1 when the stored type is null or not in the list, which clears the
			// selection; the handler then sees no item and does nothing.
			this.m_types.SelectedIndex = this.m_types.Items.IndexOf(WorkArea.Instance.WorkAreaInfo.ColorType ?? "");
			base.OnPageSetActive(sheet);
		}

		private void types_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.m_types.SelectedItem == null)
				return;
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			UPEdit.SetProfile(info.UserName, info.FaceType, (string)this.m_types.SelectedItem);
		}
	}
}
