using Android.Graphics;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// One feature shown in the feature tag or the feature selector: its name, its layer's symbol image and the feature.
	/// </summary>
	public class FeatureTag : IFeatureTagItem
	{
		private readonly string m_strImage;
		private Bitmap m_bitmap;

		public FeatureTag(string strName, string strImage, IObject feature)
		{
			Name = strName;
			m_strImage = strImage;
			Feature = feature;
		}

		public string Name { get; set; }

		public Bitmap Bitmap
		{
			get { return m_bitmap ?? (m_bitmap = string.IsNullOrEmpty(m_strImage) ? null : BitmapFactory.DecodeFile(m_strImage)); }
		}

		public IObject Feature { get; set; }
	}
}
