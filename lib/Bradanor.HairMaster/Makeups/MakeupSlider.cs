namespace Bradanor.HairMaster.Makeups
{
	/// <summary>
	/// Make-up settings shared by the program.
	/// </summary>
	public class MakeupSlider
	{
		/// <summary>True when the program runs as the trial version.</summary>
		public static bool isTrialVersion;
	}
}
