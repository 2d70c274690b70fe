namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// A page of the wizard.
	/// </summary>
	public interface IWizardPage
	{
		/// <summary>
		/// Next was clicked: -1 keeps the page.
		/// </summary>
		int OnWizardNext(IWizardSheet sheet);

		/// <summary>
		/// Back was clicked: -1 keeps the page.
		/// </summary>
		int OnWizardBack(IWizardSheet sheet);

		/// <summary>
		/// The page is shown.
		/// </summary>
		void OnPageSetActive(IWizardSheet sheet);
	}
}
