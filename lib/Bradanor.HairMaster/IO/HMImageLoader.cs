using System.Drawing;
using System.IO;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// Loads pictures without keeping their files open.
	/// </summary>
	public static class HMImageLoader
	{
		public static Image ImageFromFile(string file)
		{
			using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(file)))
			using (Image image = Image.FromStream(stream))
			{
				return new Bitmap(image);
			}
		}
	}
}
