using System;
using System.Xml;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// The program's preferences (Data\preferences.dat).
	/// </summary>
	public class Preferencer : Localizer
	{
		private static Preferencer m_instance;

		/// <summary>
		/// Loads the preferences and makes them the program's.
		/// </summary>
		public Preferencer(string path) : base(path)
		{
			m_instance = this;
		}

		public static new Preferencer Instance
		{
			get { return m_instance; }
		}

		/// <summary>
		/// The folder the program's files are in (no trailing separator).
		/// </summary>
		public static string CurrentDir
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
		}

		public XmlNodeList GetElementsByTagName(string name)
		{
			return m_document.GetElementsByTagName(name);
		}
	}
}
