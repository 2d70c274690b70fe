namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// Where the program's settings were taken from.
	/// </summary>
	public enum Mode
	{
		/// <summary>the all-users preferences</summary>
		Network,
		/// <summary>the preferences beside the program</summary>
		UserProgramData
	}
}
