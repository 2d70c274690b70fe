// Stand-in for the maker's activation server, which can't be reached from here.
// It makes no network call, knows no address and refuses every request, so no
// code activates Hair Master through the Internet.
using System;

namespace Bradanor.HairMaster.Panels
{
	/// <summary>
	/// The maker's activation server (stand-in: always refuses).
	/// </summary>
	public static class ActivationServer
	{
		/// <summary>
		/// Asks for an activation code for the hardware code to be sent to the e-mail; false: refused.
		/// </summary>
		public static bool RequestCode(string email, string hardwareCode)
		{
			return false;
		}

		/// <summary>
		/// Asks whether the activation code activates this hardware code; false: refused.
		/// </summary>
		public static bool Activate(string email, string hardwareCode, UInt32 code)
		{
			return false;
		}
	}
}
