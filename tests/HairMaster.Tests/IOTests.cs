/*
 * Checks the Localizer's XML lookups against small language files written to fresh temp folders:
 * text, hint, colour, font and image attributes per node, what missing attributes, nodes and files
 * return, and the attribute mask given to the constructor. It also checks that enabling and
 * disabling nodes survives SaveToFile and a reload, as HMHelper sees it through
 * Localizer.Instance, that the preference and data files found after TestEnv.Init carry the
 * expected entries, and that unreachable addresses are reported within seconds.
 */
using System;
using System.Drawing;
using System.IO;
using Bradanor.HairMaster.IO;
using Xunit;

namespace HairMaster.Tests
{
	/// <summary>
	/// Tests in one xUnit collection do not run in parallel, which keeps Localizer.Instance,
	/// replaced below, from changing under the other UI tests.
	/// </summary>
	[Collection("UI")]
	public class IOTests
	{
		/// <summary>
		/// A new folder per call, so image paths resolved beside the language file never clash
		/// between tests.
		/// </summary>
		private static string WriteFile(string xml)
		{
			string dir = Path.Combine(Path.GetTempPath(), "hm-io-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "lang.xml");
			File.WriteAllText(file, xml);
			return file;
		}

		[Fact]
		public void LookupsByNodeAndAttribute()
		{
			// IN_Next has only a Normal attribute, and its file is never written.
			string file = WriteFile("<Language><IN_Back Text='Back' Description='Previous step' textColor='#102030' " +
				"Font='Arial, 9pt' Image='back.png' /><IN_Next Normal='missing.png' /></Language>");
			// Written beside lang.xml to match Image='back.png'.
			new Bitmap(4, 4).Save(Path.Combine(Path.GetDirectoryName(file), "back.png"));
			Localizer localizer = new Localizer(file);

			Assert.Equal("Back", localizer.GetString(XmlNodes.IN_Back));
			Assert.Equal("Previous step", localizer.GetHint(XmlNodes.IN_Back));
			// '#102030' gives red 0x10, green 0x20 and blue 0x30.
			Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30), localizer.GetTextColor(XmlNodes.IN_Back));
			Assert.Equal(9f, localizer.GetFont(XmlNodes.IN_Back).Size);
			// an image path is relative to the language file
			Assert.Equal(new Size(4, 4), localizer.GetImage(XmlNodes.IN_Back).Size);

			// missing attributes, nodes and files
			Assert.Null(localizer.GetAttribute(XmlNodes.IN_Next, XmlAttributes.Text));
			// A node missing from the file gives an empty string from GetString, while a missing
			// attribute gives null from GetAttribute.
			Assert.Equal(String.Empty, localizer.GetString(XmlNodes.IN_Close));
			Assert.Equal(Color.Empty, localizer.GetColor(XmlNodes.IN_Next, XmlAttributes.color1));
			Assert.Null(localizer.GetFont(XmlNodes.IN_Next));
			Assert.Null(localizer.GetImage(XmlNodes.IN_Next, XmlAttributes.Normal));

			// without the Description flag the help texts are not given
			Localizer noHints = new Localizer(file, (byte)XmlAttributes.Text);
			Assert.Equal(String.Empty, noHints.GetHint(XmlNodes.IN_Back));
			Assert.Equal("Back", noHints.GetString(XmlNodes.IN_Back));
		}

		[Fact]
		public void DisabledNodeIsNotAvailableAfterSaveAndReload()
		{
			// Availability needs the node present and enabled, so the absent MyBeauty is
			// unavailable; visibility is lost only with Tag 'Hidden', so the absent OP_Facebook
			// stays visible.
			string file = WriteFile("<Language><AddOnTattoo Enabled='true' /><OP_Twitter Tag='Hidden' /></Language>");
			// HMHelper reads Localizer.Instance, so the instance is replaced with this file's
			// localizer.
			Localizer.Instance = new Localizer(file);
			Assert.True(HMHelper.ItemIsAvailable(XmlNodes.AddOnTattoo));
			Assert.False(HMHelper.ItemIsAvailable(XmlNodes.MyBeauty));
			Assert.False(HMHelper.ItemIsVisible(XmlNodes.OP_Twitter));
			Assert.True(HMHelper.ItemIsVisible(XmlNodes.OP_Facebook));

			Localizer.Instance.DisableNode(XmlNodes.AddOnTattoo);
			Localizer.Instance.EnableNode(XmlNodes.MyBeauty);
			// SaveToFile writes back to the file it was loaded from, since a new localizer reading
			// that file sees both changes.
			Localizer.Instance.SaveToFile();

			Localizer.Instance = new Localizer(file);
			Assert.False(HMHelper.ItemIsAvailable(XmlNodes.AddOnTattoo));
			Assert.True(HMHelper.ItemIsAvailable(XmlNodes.MyBeauty));
		}

		[Fact]
		public void ShippedPreferencesNameTheLanguageFileAndTheStartReadsIt()
		{
			TestEnv.Init();

			// relative names resolve against the program's folder
			Assert.True(File.Exists(Localizer.ResolvePath(Preferencer.Instance.GetAttribute(
				XmlNodes.HTMLPath, XmlAttributes.Value).ToString(), Preferencer.CurrentDir)));
			// The Links preference is expected to hold "Disable".
			Assert.Equal("Disable", Preferencer.Instance.GetElementsByTagName("Links")[0].Attributes["Value"].Value);
			// data.dat beside the program is read as a language file and must have a location
			// text.
			Assert.NotNull(new Localizer(Path.Combine(Preferencer.CurrentDir, "data.dat"))
				.GetAttribute(XmlNodes.nDataLocation, XmlAttributes.Text));
			Assert.NotNull(Preferencer.Instance.GetAttribute(XmlNodes.Language, XmlAttributes.Comment));
			Assert.NotEqual("Hidden", Localizer.Instance.GetAttribute(XmlNodes.nReadOnlyStyle, XmlAttributes.Tag));
			Assert.NotNull(Localizer.Instance.GetAttribute(XmlNodes.nAlreadyActiveYet, XmlAttributes.Text));
			Assert.True(HMHelper.ItemIsVisible(XmlNodes.RegForm_RunDemo));
			// Every node from IN_OpenImage through IN_Paint in enum order must have text in the
			// current language.
			for (XmlNodes node = XmlNodes.IN_OpenImage; node <= XmlNodes.IN_Paint; node++)
				Assert.NotEqual(String.Empty, Localizer.Instance.GetString(node));
		}

		[Fact]
		public void NoConnectionIsFoundFastWithoutANetwork()
		{
			DateTime start = DateTime.Now;
			// Port 1 on the loopback address and a malformed address must both report no
			// connection, and the two checks together within 5 seconds.
			Assert.False(HMHelper.InternetConnectionIsExist("http://127.0.0.1:1/"));
			Assert.False(HMHelper.InternetConnectionIsExist("not an address"));
			Assert.True((DateTime.Now - start).TotalSeconds < 5);
		}
	}
}
