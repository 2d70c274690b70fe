using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// The program's state: where its data is, how it was started, what is
	/// available and visible, and whether it is registered.
	/// </summary>
	public static class HMHelper
	{
		private static string m_dataLocation = String.Empty;
		private static Mode m_programMode = Mode.UserProgramData;

		[DllImport("HMCode.dll", CharSet = CharSet.Auto)]
		private static extern UInt32 LicenseTest(UInt32 dwCode);

		/// <summary>
		/// The folder of the program's shared data (data.dat's nDataLocation).
		/// </summary>
		public static string DataLocation
		{
			get { return m_dataLocation; }
			set { m_dataLocation = value; }
		}

		public static Mode ProgramMode
		{
			get { return m_programMode; }
			set { m_programMode = value; }
		}

		/// <summary>
		/// Asks the licence check about the activation code the program keeps
		/// (nAlreadyActiveYet's Text).
		/// </summary>
		public static bool CheckIsRegistered()
		{
			object code = Localizer.Instance.GetAttribute(XmlNodes.nAlreadyActiveYet, XmlAttributes.Text);
			UInt32 value;
			if (code == null || !UInt32.TryParse(code.ToString(), out value))
				return false;
			return LicenseTest(value) != 0;
		}

		/// <summary>
		/// True when the node is in the language file and not disabled.
		/// </summary>
		public static bool ItemIsAvailable(XmlNodes node)
		{
			object enabled = Localizer.Instance.GetAttribute(node, XmlAttributes.Enabled);
			return enabled != null && enabled.ToString() != "false";
		}

		/// <summary>
		/// False when the node's Tag is "Hidden".
		/// </summary>
		public static bool ItemIsVisible(XmlNodes node)
		{
			object tag = Localizer.Instance.GetAttribute(node, XmlAttributes.Tag);
			return tag == null || tag.ToString() != "Hidden";
		}

		/// <summary>
		/// True when the URL's host answers on its port within a second and a half.
		/// </summary>
		public static bool InternetConnectionIsExist(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile || uri.Host.Length == 0)
					return false;
				using (TcpClient client = new TcpClient())
				{
					IAsyncResult result = client.BeginConnect(uri.Host, uri.Port, null, null);
					bool connected = result.AsyncWaitHandle.WaitOne(1500) && client.Connected;
					if (connected)
						client.EndConnect(result);
					return connected;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
