namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// The window that holds the wizard's pages.
	/// </summary>
	public interface IWizardSheet
	{
		/// <summary>
		/// The index of the page shown; setting it shows that page.
		/// </summary>
		int NextActivePage { get; set; }

		/// <summary>
		/// Shows a view: 0 edit, 1 face, 2 info, 3 web, 4 print preview.
		/// </summary>
		void SwitchView(int viewId);
	}
}
