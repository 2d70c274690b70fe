namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// A part of the interface that takes its texts and pictures from the language file.
	/// </summary>
	public interface ILocalizable
	{
		void Localize(Localizer localizer);
	}
}
