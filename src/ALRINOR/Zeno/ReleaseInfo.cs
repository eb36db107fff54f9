/*
 * Gives the version and release date of one product type by looking them up in Product.Info on
 * every read, so nothing is cached here. Product.Info indexes by the type's value minus one.
 */
using System;

namespace ALRINOR.Zeno
{
	public class ReleaseInfo : IReleaseInfo
	{
        private ProductType m_eProductType;

        public ReleaseInfo(ProductType eProductType)
        {
            m_eProductType = eProductType;
        }
        /// <summary>
        /// Without a product type the lookups would have nothing to resolve, so this parameterless
        /// constructor is private.
        /// </summary>
        private ReleaseInfo() { }

        public String Version 
        {
            get
            {
                return Product.Info(m_eProductType).Version;
            }
        }
        public DateTime ReleaseDate 
        {
            get 
            {
                return Product.Info(m_eProductType).ReleaseDate;
            }
        }
        public ProductType ProductType
        {
            get
            {
                return m_eProductType;
            }
        }

    }
}
