using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Bradanor.HairMaster.Gui
{
	/// <summary>
	/// A label of the skinned dialogs.
	/// </summary>
	public class SkinLabel : Label, ISupportInitialize
	{
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// A radio button of the skinned dialogs, in their white text colour.
	/// </summary>
	public class SkinRadioButton : RadioButton, ISupportInitialize
	{
		public SkinRadioButton()
		{
			ForeColor = System.Drawing.Color.White;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// A combo box of the skinned pages (the main window lets it keep Ctrl+key presses).
	/// </summary>
	public class SkinCombo : ComboBox
	{
	}

	/// <summary>
	/// A rich text box of the pages (the main window leaves the Delete key to it).
	/// </summary>
	public class RichTextBoxPrintCtrl : RichTextBox
	{
	}
}
