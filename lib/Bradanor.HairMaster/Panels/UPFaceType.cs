/*
 * A wizard page listing the face types from the language file. Picking one writes it straight into
 * the profile through UPEdit.SetProfile, keeping the stored name and colour type. It also
 * refreshes the face dialog if one exists. Activating the page switches the sheet to view 1,
 * preselects the stored type and shows that dialog.
 */
using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The profile's face type, one of the language file's list; shown in <see cref="UPFaceDlg"/>.
	/// </summary>
	public class UPFaceType : WizardPage
	{
		private ListBox m_types;

		public UPFaceType() : base(XmlNodes.UP_FaceType)
		{
			this.m_types = AddControl(new ListBox(), 40);
			this.m_types.Height = 100;
			this.m_types.SelectedIndexChanged += new EventHandler(types_SelectedIndexChanged);
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_types.Items.Clear();
			this.m_types.Items.AddRange(localizer.GetString(XmlNodes.UP_FaceTypes).Split(';'));
		}

		/// <summary>
		/// Shows the face view with the stored choice.
		/// </summary>
		public override void OnPageSetActive(IWizardSheet sheet)
		{
			sheet.SwitchView(1);
			// Setting SelectedIndex raises SelectedIndexChanged, which writes back the same face
			// type. SetProfile sees no difference, so the project is not marked modified.
			this.m_types.SelectedIndex = this.m_types.Items.IndexOf(WorkArea.Instance.WorkAreaInfo.FaceType ?? "");
			if (UPFaceDlg.Instance != null)
				UPFaceDlg.Instance.Show();
		}

		private void types_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index -1 gives a null item, and returning here stops a cleared selection from
			// writing null as the face type.
			if (this.m_types.SelectedItem == null)
				return;
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			UPEdit.SetProfile(info.UserName, (string)this.m_types.SelectedItem, info.ColorType);
			if (UPFaceDlg.Instance != null)
				UPFaceDlg.Instance.Refresh();
		}
	}
}
