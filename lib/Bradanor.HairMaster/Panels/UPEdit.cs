/*
 * A wizard page that shows all three profile values (name, face type and colour type) for editing
 * at once, and writes them back to the shared work-area info when the user moves Next or Back.
 * Localize fills the two drop-down lists from semicolon-separated language strings.
 * OnPageSetActive then selects the stored values by matching their text, so the lists must already
 * be filled for a selection to show. SetProfile is the write path the other profile pages also
 * call, and it sets the modified flag only when a value actually differs.
 */
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The whole profile, editable; the info view shows it beside.
	/// </summary>
	public class UPEdit : WizardPage
	{
		private Label m_nameLbl;
		private TextBox m_name;
		private Label m_faceTypeLbl;
		private ComboBox m_faceType;
		private Label m_colorTypeLbl;
		private ComboBox m_colorType;

		public UPEdit() : base(XmlNodes.UP_Edit)
		{
			this.m_nameLbl = AddControl(new Label(), 40);
			this.m_name = AddControl(new TextBox(), 64);
			this.m_faceTypeLbl = AddControl(new Label(), 96);
			this.m_faceType = AddControl(new ComboBox(), 120);
			this.m_colorTypeLbl = AddControl(new Label(), 152);
			this.m_colorType = AddControl(new ComboBox(), 176);
			// With DropDownList the user can only pick listed entries, so SelectedItem is either
			// null or one of the localized strings.
			this.m_faceType.DropDownStyle = this.m_colorType.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// Stores the profile in the work area's info; a change marks the project modified.
		/// </summary>
		internal static void SetProfile(string name, string faceType, string colorType)
		{
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			// Leaving the page without edits stores identical values, and this early return keeps
			// the project from being flagged modified in that case.
			if (info.UserName == name && info.FaceType == faceType && info.ColorType == colorType)
				return;
			info.UserName = name;
			info.FaceType = faceType;
			info.ColorType = colorType;
			WorkArea.Instance.SetModifiedFlag(true);
		}

		/// <summary>
		/// Stores the edited values; an empty field keeps the stored one.
		/// </summary>
		private void StoreProfile()
		{
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			string name = this.m_name.Text.Trim();
			// A blank or whitespace-only name keeps the stored name. A null SelectedItem, which
			// happens when the stored type matched no list entry, keeps the stored type.
			SetProfile(name.Length == 0 ? info.UserName : name,
				(string)this.m_faceType.SelectedItem ?? info.FaceType,
				(string)this.m_colorType.SelectedItem ?? info.ColorType);
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_nameLbl.Text = localizer.GetString(XmlNodes.UP_UserName);
			this.m_faceTypeLbl.Text = localizer.GetString(XmlNodes.UP_FaceType);
			this.m_colorTypeLbl.Text = localizer.GetString(XmlNodes.UP_ColorType);
			this.m_faceType.Items.Clear();
			// Each semicolon-separated part becomes one item; for example, "A;B;C" gives three
			// entries.
			this.m_faceType.Items.AddRange(localizer.GetString(XmlNodes.UP_FaceTypes).Split(';'));
			this.m_colorType.Items.Clear();
			this.m_colorType.Items.AddRange(localizer.GetString(XmlNodes.UP_ColorTypes).Split(';'));
		}

		public override int OnWizardNext(IWizardSheet sheet)
		{
			StoreProfile();
			return 0;
		}

		public override int OnWizardBack(IWizardSheet sheet)
		{
			StoreProfile();
			return 0;
		}

		/// <summary>
		/// Shows the stored profile and the info view.
		/// </summary>
		public override void OnPageSetActive(IWizardSheet sheet)
		{
			WorkAreaInfo info = WorkArea.Instance.WorkAreaInfo;
			this.m_name.Text = info.UserName;
			// IndexOf returns -1 when the stored value is not in the list, with null mapped to ""
			// first. Index -1 clears the selection, so the combo shows empty.
			this.m_faceType.SelectedIndex = this.m_faceType.Items.IndexOf(info.FaceType ?? "");
			this.m_colorType.SelectedIndex = this.m_colorType.Items.IndexOf(info.ColorType ?? "");
			sheet.SwitchView(2);
		}
	}
}
