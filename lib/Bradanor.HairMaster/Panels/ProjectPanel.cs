using System;
using System.Windows.Forms;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.MarshalDialogs;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The project page: new, open and save a project (.hpr).
	/// </summary>
	public class ProjectPanel : WizardPage
	{
		private Button m_newBtn;
		private Button m_openBtn;
		private Button m_saveBtn;

		public ProjectPanel() : base(XmlNodes.PP_Caption)
		{
			this.m_newBtn = AddControl(new Button(), 40);
			this.m_openBtn = AddControl(new Button(), 72);
			this.m_saveBtn = AddControl(new Button(), 104);
			this.m_newBtn.Click += delegate { NewProject(); };
			this.m_openBtn.Click += delegate { OpenProject(); };
			this.m_saveBtn.Click += delegate { SaveProject(); };
			Application.Idle += new EventHandler(Application_Idle);
		}

		protected override void Dispose(bool disposing)
		{
			Application.Idle -= new EventHandler(Application_Idle);
			base.Dispose(disposing);
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			this.m_saveBtn.Enabled = CanSaveProject;
		}

		/// <summary>
		/// True when the work area has a photo.
		/// </summary>
		public bool CanSaveProject
		{
			get { return WorkArea.Instance != null && WorkArea.Instance.MainLayer != null; }
		}

		/// <summary>
		/// Clears the work area for a new project.
		/// </summary>
		public void NewProject()
		{
			WorkArea.Instance.NewProject();
		}

		/// <summary>
		/// Asks for a project file and loads it.
		/// </summary>
		public void OpenProject()
		{
			using (ExOpenFileDialog dlg = new ExOpenFileDialog())
			{
				dlg.Filter = "*.hpr";
				if (dlg.ShowDialog(this.FindForm()) != DialogResult.OK)
					return;
				try
				{
					WorkArea.Instance.LoadProject(dlg.FileName);
				}
				catch (Exception ex)
				{
					MessageShower.ShowError(ex.Message);
				}
			}
		}

		/// <summary>
		/// Writes the project to its file; asks for a file when it has none yet.
		/// </summary>
		public void SaveProject()
		{
			string path = WorkArea.Instance.WorkAreaInfo.m_strFileName;
			if (String.IsNullOrEmpty(path))
			{
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.Filter = "*.hpr|*.hpr";
					dlg.DefaultExt = "hpr";
					if (dlg.ShowDialog(this.FindForm()) != DialogResult.OK)
						return;
					path = dlg.FileName;
				}
			}
			try
			{
				WorkArea.Instance.SaveProject(path);
			}
			catch (Exception ex)
			{
				MessageShower.ShowError(ex.Message);
			}
		}

		public override void Localize(Localizer localizer)
		{
			base.Localize(localizer);
			this.m_newBtn.Text = localizer.GetString(XmlNodes.PP_NewProject);
			this.m_openBtn.Text = localizer.GetString(XmlNodes.PP_OpenProject);
			this.m_saveBtn.Text = localizer.GetString(XmlNodes.PP_SaveProject);
		}
	}
}
