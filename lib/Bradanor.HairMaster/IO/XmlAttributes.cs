using System;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// Attributes of a node, named as the members. The first eight are flags
	/// that fit a byte: a localizer built with flags gives the help texts
	/// (Description, HelpTopicID) only when their flag is set.
	/// </summary>
	[Flags]
	public enum XmlAttributes
	{
		Text = 0x01,
		Description = 0x02,
		HelpTopicID = 0x04,
		Comment = 0x08,
		Value = 0x10,
		Tag = 0x20,
		Path = 0x40,
		Image = 0x80,

		id = 0x100,
		width,
		height,
		color1,
		color2,
		textColor,
		Font,
		Enabled,
		Normal,
		Active,
		Pressed,
		Disabled,
		Selected,
		ActiveImg,
		DownImg,
		StartColor,
		EndColor,
		ImagePath,
		ImagePathActive,
		ImagePathPressed,
		DialogStartBackgroundColor,
		DialogEndBackgroundColor
	}
}
