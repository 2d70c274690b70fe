using System.Drawing;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// A page of the wizard: a caption from the language file above the page's controls.
	/// By default Next and Back move on and the page shows the edit view.
	/// </summary>
	public class WizardPage : UserControl, ILocalizable, IWizardPage
	{
		private readonly XmlNodes m_captionNode;
		protected Label m_caption;

		/// <summary>
		/// A page whose caption is the text of <paramref name="captionNode"/>.
		/// </summary>
		protected WizardPage(XmlNodes captionNode)
		{
			m_captionNode = captionNode;
			this.m_caption = new Label();
			this.m_caption.Dock = DockStyle.Top;
			this.m_caption.Height = 32;
			this.m_caption.Font = new Font(this.Font, FontStyle.Bold);
			this.m_caption.TextAlign = ContentAlignment.MiddleLeft;
			this.m_caption.Padding = new Padding(4, 0, 0, 0);
			this.Controls.Add(this.m_caption);
			this.RightToLeft = RightToLeft.No;
			this.Size = new Size(232, 400);
		}

		/// <summary>
		/// Places <paramref name="control"/> at <paramref name="top"/> across the page's width.
		/// </summary>
		protected T AddControl<T>(T control, int top) where T : Control
		{
			control.Bounds = new Rectangle(8, top, this.Width - 16, control.Height);
			control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(control);
			return control;
		}

		#region _ ILocalizable, IWizardPage _

		/// <summary>
		/// Sets the caption; pages override it for their own texts.
		/// </summary>
		public virtual void Localize(Localizer localizer)
		{
			this.m_caption.Text = localizer.GetString(m_captionNode);
		}

		public virtual int OnWizardNext(IWizardSheet sheet)
		{
			return 0;
		}

		public virtual int OnWizardBack(IWizardSheet sheet)
		{
			return 0;
		}

		/// <summary>
		/// Shows the edit view.
		/// </summary>
		public virtual void OnPageSetActive(IWizardSheet sheet)
		{
			sheet.SwitchView(0);
		}

		#endregion _ ILocalizable, IWizardPage _
	}
}
