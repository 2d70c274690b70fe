using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Bradanor.HairMaster.IO
{
	/// <summary>
	/// Drawing helpers.
	/// </summary>
	public static class DrawHelper
	{
		public static Image GetResampleThumb(Image image, Size size)
		{
			return GetResampleThumb(image, size.Width, size.Height);
		}

		/// <summary>
		/// A copy of the picture scaled to fit within width x height, keeping its proportions.
		/// </summary>
		public static Image GetResampleThumb(Image image, int width, int height)
		{
			double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
			int w = Math.Max(1, (int)(image.Width * scale));
			int h = Math.Max(1, (int)(image.Height * scale));
			Bitmap thumb = new Bitmap(w, h);
			using (Graphics g = Graphics.FromImage(thumb))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(image, 0, 0, w, h);
			}
			return thumb;
		}
	}
}
