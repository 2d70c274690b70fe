/*
 * Drives ExOpenFileDialog from a callback given to TestEnv.Answer, which finds the dialog form's
 * list and name box by name and works them as a user would. The folder holds a picture, a text
 * file, a dot-named picture and a subfolder with an upper-case PNG, so the listing shows the
 * parent entry, the bracketed subfolder and only the matching, non-dot picture. Selecting the
 * subfolder entry raises no SelectionChanged; typing a folder name and accepting opens that
 * folder, and typing a file name there and accepting closes with OK and that full path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bradanor.HairMaster.MarshalDialogs;
using Xunit;

namespace HairMaster.Tests
{
	[Collection("UI")]
	public class MarshalDialogsTests
	{
		[Fact]
		public void ListsPicturesSelectsAndReturnsTheTypedFile()
		{
			TestEnv.Init();
			string dir = Path.Combine(Path.GetTempPath(), "hm-fd-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			using (Bitmap bitmap = new Bitmap(4, 3))
			{
				bitmap.Save(Path.Combine(dir, "a.png"), ImageFormat.Png);
				bitmap.Save(Path.Combine(dir, "sub", "c.PNG"), ImageFormat.Png);
			}
			File.WriteAllText(Path.Combine(dir, "b.txt"), "");
			File.WriteAllText(Path.Combine(dir, ".hidden.png"), "");

			ExOpenFileDialog dlg = new ExOpenFileDialog();
			dlg.InitialDirectory = dir;
			// The filter matches c.PNG, so the extension test ignores case.
			dlg.Filter = "*.jpg;*.png";
			List<string> selected = new List<string>();
			object initSender = null;
			dlg.InitDone += (s, e) => initSender = s;
			dlg.SelectionChanged += (s, e) => selected.Add(dlg.FileName);
			string[] items = null, subItems = null;
			DialogResult result;
			using (TestEnv.Answer(DialogResult.OK).On<Form>(f =>
			{
				ListBox list = (ListBox)f.Controls.Find("fileList", true)[0];
				TextBox name = (TextBox)f.Controls.Find("fileNameBox", true)[0];
				items = list.Items.Cast<string>().ToArray();
				list.SelectedIndex = 1;
				list.SelectedIndex = 2;
				name.Text = "sub";
				f.AcceptButton.PerformClick();
				subItems = list.Items.Cast<string>().ToArray();
				name.Text = "c.PNG";
				f.AcceptButton.PerformClick();
			}))
			{
				result = dlg.ShowDialog(null);
			}

			Assert.Same(dlg, initSender);
			Assert.Equal(new[] { "[..]", "[sub]", "a.png" }, items);
			Assert.Equal(new[] { Path.Combine(dir, "a.png") }, selected);
			Assert.Equal(new[] { "[..]", "c.PNG" }, subItems);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(Path.Combine(dir, "sub", "c.PNG"), dlg.FileName);
			Directory.Delete(dir, true);
		}
	}
}
