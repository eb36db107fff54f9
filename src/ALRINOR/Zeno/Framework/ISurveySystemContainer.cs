using System;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface of a container holding all survey systems
    /// </summary>
    public interface ISurveySystemContainer
    {
        int NumSurveySystems { get; }
        /// <summary>
        /// Index runs from zero to NumSurveySystems minus one.
        /// </summary>
        ISurveySystem GetSurveySystem(int nIndex);
        /// <summary>
        /// Looks up a system by the GUID each implementation exposes through its Clsid property.
        /// </summary>
        ISurveySystem GetSurveySystemByClsid(Guid clsid);
    }
}
