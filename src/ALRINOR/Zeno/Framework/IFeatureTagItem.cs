using Android.Graphics;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IFeatureTagItem
    /// </summary>
    public interface IFeatureTagItem
	{
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        /// <value>The bitmap.</value>
        Bitmap Bitmap { get; }
        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        /// <value>The feature.</value>
        IObject Feature { get; set; }
    }
}
