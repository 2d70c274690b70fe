using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Bradanor.HairMaster.Core
{
	/// <summary>
	/// The state of the work area a project file or a snapshot keeps: the layers, the
	/// user's profile, the face marks and (for a project) the snapshots.
	/// </summary>
	[Serializable]
	public class WorkAreaInfo
	{
		private ArrayList m_snapShots = new ArrayList();
		private byte[] m_picture;
		[NonSerialized]
		private Image m_pictureImage;

		internal List<LayerInfo> m_layers = new List<LayerInfo>();
		internal PointF[] m_faceMarks;
		internal bool m_contoursAligned;

		/// <summary>The project file.</summary>
		public string m_strFileName { get; set; }

		public string UserName { get; set; }

		public string FaceType { get; set; }

		public string ColorType { get; set; }

		/// <summary>A small picture of the scene (for the snapshot strip), or null.</summary>
		public Image Picture
		{
			get
			{
				if (m_pictureImage == null)
					m_pictureImage = LayerInfo.FromBytes(m_picture);
				return m_pictureImage;
			}
		}

		internal void SetPicture(Image picture)
		{
			m_picture = LayerInfo.ToBytes(picture);
			m_pictureImage = picture;
		}

		/// <summary>The snapshots (WorkAreaInfo items) saved with the project.</summary>
		public ArrayList GetSnapShots()
		{
			return m_snapShots;
		}

		public void ClearSnapShots()
		{
			m_snapShots.Clear();
		}

		public void LoadSnapShots(ArrayList snapShots)
		{
			m_snapShots.AddRange(snapShots);
		}

		public WorkAreaInfo Clone()
		{
			WorkAreaInfo info = (WorkAreaInfo)MemberwiseClone();
			info.m_snapShots = new ArrayList(m_snapShots);
			info.m_layers = new List<LayerInfo>(m_layers);
			info.m_faceMarks = m_faceMarks == null ? null : (PointF[])m_faceMarks.Clone();
			info.m_pictureImage = null;
			return info;
		}
	}
}
