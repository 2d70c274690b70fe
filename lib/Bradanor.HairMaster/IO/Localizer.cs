using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// A language or settings file: an XML document with one element per
	/// <see cref="XmlNodes"/> member, its attributes named as the
	/// <see cref="XmlAttributes"/> members.
	/// </summary>
	public class Localizer
	{
		public delegate void DescriptionChangedHandler(object sender, EventArgs e);

		/// <summary>Raised when <see cref="Description"/> changes.</summary>
		public event DescriptionChangedHandler DescriptionChanged;

		private static Localizer m_instance;

		protected XmlDocument m_document = new XmlDocument();
		private string m_fileName;
		private byte m_flags;
		private string m_description = String.Empty;

		#region _ Constructors _

		/// <summary>
		/// Loads the file with every attribute.
		/// </summary>
		public Localizer(string path) : this(path, 0xFF)
		{
		}

		/// <summary>
		/// Loads the file; <paramref name="flags"/> (XmlAttributes flags) tells
		/// which help texts are given.
		/// </summary>
		public Localizer(string path, byte flags)
		{
			m_fileName = ResolvePath(path, Preferencer.CurrentDir);
			m_flags = flags;
			m_document.Load(m_fileName);
		}

		#endregion _ Constructors _

		/// <summary>
		/// The program's language file.
		/// </summary>
		public static Localizer Instance
		{
			get { return m_instance; }
			set { m_instance = value; }
		}

		/// <summary>
		/// What the program is doing now (shown by the splash screen).
		/// </summary>
		public string Description
		{
			get { return m_description; }
			set
			{
				m_description = value;
				if (DescriptionChanged != null)
					DescriptionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The file this localizer was read from.
		/// </summary>
		public string FileName
		{
			get { return m_fileName; }
		}

		/// <summary>
		/// A path of the file (backslashes allowed), relative to <paramref name="dir"/> unless rooted.
		/// </summary>
		public static string ResolvePath(string path, string dir)
		{
			path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
			return System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(dir, path);
		}

		#region _ Lookups _

		private XmlElement GetNode(XmlNodes node)
		{
			XmlNodeList list = m_document.GetElementsByTagName(node.ToString());
			return list.Count > 0 ? (XmlElement)list[0] : null;
		}

		/// <summary>
		/// The attribute's text, or null where the node or the attribute is missing.
		/// </summary>
		public object GetAttribute(XmlNodes node, XmlAttributes attribute)
		{
			if ((attribute == XmlAttributes.Description || attribute == XmlAttributes.HelpTopicID) &&
				(m_flags & (int)attribute) == 0)
				return null;

			XmlElement element = GetNode(node);
			if (element == null || !element.HasAttribute(attribute.ToString()))
				return null;
			return element.GetAttribute(attribute.ToString());
		}

		private string GetText(XmlNodes node, XmlAttributes attribute)
		{
			object value = GetAttribute(node, attribute);
			return value == null ? String.Empty : value.ToString();
		}

		public string GetString(XmlNodes node)
		{
			return GetText(node, XmlAttributes.Text);
		}

		public string GetHint(XmlNodes node)
		{
			return GetText(node, XmlAttributes.Description);
		}

		/// <summary>
		/// The node's picture (attribute Image), or null.
		/// </summary>
		public Image GetImage(XmlNodes node)
		{
			return GetImage(node, XmlAttributes.Image);
		}

		/// <summary>
		/// The picture named by the attribute (a path relative to this file), or null.
		/// </summary>
		public Image GetImage(XmlNodes node, XmlAttributes attribute)
		{
			string file = GetFile(node, attribute);
			return file == null ? null : HMImageLoader.ImageFromFile(file);
		}

		/// <summary>
		/// The node's icon (attribute Image, an .ico file), or null.
		/// </summary>
		public Icon GetIcon(XmlNodes node)
		{
			string file = GetFile(node, XmlAttributes.Image);
			return file == null ? null : new Icon(file);
		}

		private string GetFile(XmlNodes node, XmlAttributes attribute)
		{
			object value = GetAttribute(node, attribute);
			if (value == null || value.ToString().Length == 0)
				return null;
			string file = ResolvePath(value.ToString(), System.IO.Path.GetDirectoryName(m_fileName));
			return File.Exists(file) ? file : null;
		}

		/// <summary>
		/// The colour (#RRGGBB or a name), or Color.Empty.
		/// </summary>
		public Color GetColor(XmlNodes node, XmlAttributes attribute)
		{
			object value = GetAttribute(node, attribute);
			if (value == null || value.ToString().Length == 0)
				return Color.Empty;
			return ColorTranslator.FromHtml(value.ToString());
		}

		public Color GetTextColor(XmlNodes node)
		{
			return GetColor(node, XmlAttributes.textColor);
		}

		/// <summary>
		/// The font (attribute Font, such as "Arial, 9pt, style=Bold"), or null.
		/// </summary>
		public Font GetFont(XmlNodes node)
		{
			object value = GetAttribute(node, XmlAttributes.Font);
			if (value == null || value.ToString().Length == 0)
				return null;
			return (Font)new FontConverter().ConvertFromString(null, CultureInfo.InvariantCulture, value.ToString());
		}

		#endregion _ Lookups _

		#region _ Changes _

		public void EnableNode(XmlNodes node)
		{
			SetEnabled(node, true);
		}

		public void DisableNode(XmlNodes node)
		{
			SetEnabled(node, false);
		}

		private void SetEnabled(XmlNodes node, bool enabled)
		{
			XmlElement element = GetNode(node);
			if (element == null)
			{
				element = m_document.CreateElement(node.ToString());
				m_document.DocumentElement.AppendChild(element);
			}
			element.SetAttribute(XmlAttributes.Enabled.ToString(), enabled ? "true" : "false");
		}

		/// <summary>
		/// Writes the document back to its file.
		/// </summary>
		public void SaveToFile()
		{
			m_document.Save(m_fileName);
		}

		#endregion _ Changes _
	}
}
