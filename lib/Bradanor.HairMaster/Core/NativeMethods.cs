using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// Win32 constants.
	/// </summary>
	public static class NativeConsts
	{
		public const int SW_RESTORE = 9;
	}

	/// <summary>
	/// Window functions. ShowWindow and BringWindowToTop are reached only on Windows;
	/// the rounded regions are built with GDI+ so that they work under Mono too.
	/// </summary>
	public static class NativeMethods
	{
		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool BringWindowToTop(IntPtr hWnd);

		/// <summary>
		/// A rounded rectangle as a region handle that Region.FromHrgn accepts.
		/// </summary>
		public static IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int width, int height)
		{
			using (Region region = CreateRoundRectRgn(Rectangle.FromLTRB(left, top, right, bottom), width, height))
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				return region.GetHrgn(g);
			}
		}

		/// <summary>
		/// A rounded rectangle region; width and height are those of the corner ellipses.
		/// </summary>
		public static Region CreateRoundRectRgn(Rectangle rect, int width, int height)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				int w = Math.Max(1, Math.Min(width, rect.Width));
				int h = Math.Max(1, Math.Min(height, rect.Height));
				path.AddArc(rect.Left, rect.Top, w, h, 180, 90);
				path.AddArc(rect.Right - w, rect.Top, w, h, 270, 90);
				path.AddArc(rect.Right - w, rect.Bottom - h, w, h, 0, 90);
				path.AddArc(rect.Left, rect.Bottom - h, w, h, 90, 90);
				path.CloseFigure();
				return new Region(path);
			}
		}
	}
}
