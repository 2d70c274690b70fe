using System;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// What the activation panels share.
	/// </summary>
	public static class RegForm
	{
		/// <summary>
		/// This machine's hardware code (10 digits), set by the activation dialog.
		/// </summary>
		public static string hardwarecode = String.Empty;
	}
}
