/*
 * Keeps a layer's pictures, place, angle, flags and PartInfo in a form that can be serialized. The
 * constructor encodes each picture as PNG bytes, and the picture getters decode them again, which
 * Layer.FromLayerInfo reads to rebuild a layer. Clone is shallow, so the copies share the same
 * byte arrays and PartInfo.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// A serializable copy of a layer (clipboard, snapshots, project files); pictures are kept as PNG.
	/// </summary>
	[Serializable]
	public class LayerInfo
	{
		private byte[] m_baseImage;
		private byte[] m_paintImage;
		private RectangleF m_rect;
		private float m_angle;
		private bool m_isHair;
		private bool m_hasFavourite;
		private bool m_isMainLayer;
		private PartInfo m_partInfo;

		internal LayerInfo(Layer layer)
		{
			m_baseImage = ToBytes(layer.BaseImage);
			// Reads the field rather than Layer.PaintImage, so a layer that draws its base picture
			// stores null here instead of a second copy of the base image.
			m_paintImage = ToBytes(layer.m_paintImage);
			m_rect = layer.DisplayRectangle;
			m_angle = layer.Angle;
			m_isHair = layer.IsHair;
			m_hasFavourite = layer.HasFavourite;
			m_isMainLayer = layer.IsMainLayer;
			m_partInfo = layer.PartInfo;
		}

		/// <summary>
		/// Each read decodes the bytes again, so two reads give two separate Image objects.
		/// </summary>
		internal Image BaseImage { get { return FromBytes(m_baseImage); } }
		internal Image PaintImage { get { return FromBytes(m_paintImage); } }
		internal RectangleF DisplayRectangle { get { return m_rect; } }
		internal float Angle { get { return m_angle; } }
		internal bool IsHair { get { return m_isHair; } }
		internal bool HasFavourite { get { return m_hasFavourite; } }
		internal bool IsMainLayer { get { return m_isMainLayer; } }
		internal PartInfo PartInfo { get { return m_partInfo; } }

		public LayerInfo Clone()
		{
			return (LayerInfo)MemberwiseClone();
		}

		internal static byte[] ToBytes(Image image)
		{
			if (image == null)
				return null;
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		internal static Image FromBytes(byte[] data)
		{
			if (data == null)
				return null;
			using (MemoryStream stream = new MemoryStream(data))
			using (Image image = Image.FromStream(stream))
			{
				// Copying into a new Bitmap lets the stream be disposed, which an image from
				// Image.FromStream needs kept open; the caller owns the returned bitmap.
				return new Bitmap(image);
			}
		}
	}
}
