using System;
using System.IO;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// Where a layer's picture came from: its group and its file.
	/// </summary>
	[Serializable]
	public class PartInfo
	{
		private readonly string m_group;
		private readonly string m_fileName;

		public PartInfo(string group, string fileName)
		{
			m_group = group ?? String.Empty;
			m_fileName = fileName ?? String.Empty;
		}

		public string Group
		{
			get { return m_group; }
		}

		public string FileName
		{
			get { return m_fileName; }
		}

		/// <summary>
		/// A readable name: the group (its GR_ text when the language file has one) and the file's name.
		/// </summary>
		public string ToString(Localizer localizer)
		{
			string group = m_group;
			XmlNodes node;
			if (localizer != null && group.Length > 0 &&
				Enum.TryParse("GR_" + group, true, out node) && localizer.GetString(node).Length > 0)
			{
				group = localizer.GetString(node);
			}
			string name = Path.GetFileNameWithoutExtension(m_fileName);
			return group.Length == 0 ? name : group + ": " + name;
		}
	}
}
