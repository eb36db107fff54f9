using System;
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace ALRINOR.Zeno
{
	public class Product
	{
        private string  m_strName, m_strVersion;
        private DateTime m_dtReleaseDate;

        private static Product[] m_Info = null;
        
        static Product()
        {
            // Order must follow the ProductType values: Info maps value 1 to index 0, so 0
            // throws IndexOutOfRangeException. The products after Zeno Mobile have no release:
            // their release date is the latest, so no maintenance covers it.
            m_Info = new Product[] { new Product("Zeno Field","3.6", new DateTime(2018, 2, 16)),
                 new Product("Zeno Connect", "3.0", new DateTime(2018, 1, 19)),
                 new Product("Zeno Mobile", "1.9", new DateTime(2018, 2, 16)) }
                 .Concat(Enum.GetValues(typeof(ProductType)).Cast<ProductType>().Where(p => p > ProductType.ZenoMobile)
                 .Select(p => new Product(p.ToString(), "", DateTime.MaxValue))).ToArray();
            var activity = Application.Context;
            var app = activity.PackageManager.GetApplicationInfo(activity.PackageName, PackageInfoFlags.MetaData);
            // The manifest must carry "build" and "revision" meta-data; if either is missing this
            // throws and the type fails to initialise.
            var build = (app.MetaData.Get("build")).ToString();
            var revision = (app.MetaData.Get("revision")).ToString();

            var ver = activity.PackageManager.GetPackageInfo(activity.PackageName, 0);
            var appver = ver.VersionName;

			var version = string.Format("{0}.{1}.{2}", appver, revision, build);
            for (int i = 0; i < m_Info.Length; i++)
            {
                m_Info[i].m_strVersion = version;
            }
        }
        private Product(string strName, string strVersion, DateTime dtReleaseDate)
        {
            m_strName = strName;
            m_strVersion = strVersion;
            m_dtReleaseDate = dtReleaseDate;
        }
        /// <summary>
        /// Product Name
        /// </summary>
        public String Name 
        {
            get
            {
                return m_strName;
            }
        }
        /// <summary>
        /// Version
        /// </summary>
        public String Version
        {
            get
            {
                return m_strVersion;
            }
        }

        /// <summary>
        /// Release Date
        /// </summary>
        public DateTime ReleaseDate 
        {
            get
            {
                return m_dtReleaseDate;
            }
        }

        /// <summary>
        /// Get the Product of a product type
        /// </summary>
        /// <returns></returns>
        public static Product Info(ProductType eAppType)
        {
            return m_Info[(int)eAppType - 1];
        }
	}
}
