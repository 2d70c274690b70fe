using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The groups page: the pictures of a group (Data\Groups\&lt;group&gt;); a click puts one
	/// on the photo as a layer over the marked face.
	/// </summary>
	public class GroupsPanel : WizardPage
	{
		public enum GroupType
		{
			HAIR,
			EYE,
			FACE
		}

		/// <summary>
		/// The last panel constructed.
		/// </summary>
		private static GroupsPanel m_instance;

		private ComboBox m_groupCombo;
		private ThumbView m_thumbs;
		private string[] m_files = new string[0];

		public GroupsPanel() : base(XmlNodes.GR_Caption)
		{
			m_instance = this;
			this.m_groupCombo = AddControl(new ComboBox(), 40);
			this.m_groupCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			// Placeholders that Localize fills; their order must match GroupType, since
			// CurrentGroup casts the selected index.
			this.m_groupCombo.Items.AddRange(new object[] { "", "", "" });
			this.m_groupCombo.SelectedIndex = 0;
			this.m_groupCombo.SelectedIndexChanged += delegate { ReloadThumbs(); };
			this.m_thumbs = AddControl(new ThumbView(), 72);
			this.m_thumbs.Height = this.Height - 80;
			this.m_thumbs.Anchor |= AnchorStyles.Bottom;
			this.m_thumbs.ThumbClick += new ThumbView.ThumbClickHandler(thumbs_ThumbClick);
		}

		public static GroupsPanel Instance
		{
			get { return m_instance; }
		}

		public GroupType CurrentGroup
		{
			get { return (GroupType)this.m_groupCombo.SelectedIndex; }
		}

		/// <summary>
		/// Fills the view with the current group's pictures at the view's present size.
		/// </summary>
		public void ReloadThumbs()
		{
			// The folder is named after the enum value, like Data\Groups\HAIR.
			string dir = Path.Combine(Path.Combine(Path.Combine(Preferencer.CurrentDir, "Data"), "Groups"), CurrentGroup.ToString());
			m_files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.png") : new string[0];
			// The thumbnails are added in this order, so a ThumbIndex indexes m_files directly.
			Array.Sort(m_files);
			this.m_thumbs.ClearItems();
			Size size = this.m_thumbs.ItemSize;
			foreach (string file in m_files)
			{
				using (Image image = HMImageLoader.ImageFromFile(file))
				{
					this.m_thumbs.AddItem(image, Path.GetFileNameWithoutExtension(file),
						new Size(size.Width, size.Height - this.m_thumbs.Font.Height), file);
				}
			}
		}

		/// <summary>
		/// Adds the clicked picture as a layer: as wide as the face (half as wide for eyes),
		/// centred on it; centred on the photo when no face is marked.
		/// </summary>
		private void thumbs_ThumbClick(object sender, ThumbClickEventArgs args)
		{
			WorkArea workArea = WorkArea.Instance;
			string file = m_files[args.ThumbIndex];
			Layer layer = new Layer(workArea);
			layer.BaseImage = HMImageLoader.ImageFromFile(file);
			layer.PartInfo = new PartInfo(CurrentGroup.ToString(), file);
			layer.IsHair = CurrentGroup == GroupType.HAIR;

			RectangleF place = workArea.FaceRectangle;
			if (place.IsEmpty && workArea.MainLayer != null)
				place = workArea.MainLayer.DisplayRectangle;
			if (!place.IsEmpty)
			{
				RectangleF r = layer.DisplayRectangle;
				// The height keeps the picture's proportions: a face 200 wide and a 100x150
				// picture give an eye layer 100x150, a hair layer 200x300.
				float width = CurrentGroup == GroupType.EYE ? place.Width / 2 : place.Width;
				float height = r.Height * width / r.Width;
				layer.DisplayRectangle = new RectangleF(place.X + (place.Width - width) / 2,
					place.Y + (place.Height - height) / 2, width, height);
			}
			workArea.AddLayer(layer);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// WorkArea.Instance may be null while the window is still being built.
			if (WorkArea.Instance != null)
				WorkArea.Instance.m_stylingIsVisible = this.Visible;
			// Reloaded on every show, so pictures added to the folder appear.
			if (this.Visible)
				ReloadThumbs();
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_groupCombo.Items[0] = localizer.GetString(XmlNodes.GR_Hair);
			this.m_groupCombo.Items[1] = localizer.GetString(XmlNodes.GR_Eye);
			this.m_groupCombo.Items[2] = localizer.GetString(XmlNodes.GR_Face);
			this.m_thumbs.Localize(localizer);
		}
	}
}
