/*
 * Provides a survey system of type Digitizer that does no surveying: it has no engine, reports no
 * position, and its Startup and Shutdown do nothing.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// The COM class id matches the clsid constant that the static Clsid property returns.
    /// </summary>
    [Guid(clsid)]
    public class DigitizerSystem : ISurveySystem
    {
        private const string clsid = "27B06539-20D0-4EC5-BB33-C9C2687B4EC1";

        public DigitizerSystem()
        {
        }

        public static Guid Clsid
        {
            get
            {
				return new Guid(clsid);
            }
        }

        #region Implementation of ISurveySystem
        public string Name
        {
            get
            {
                return "Digitizer System";
            }
        }

        public SurveySystemType Type
        {
            get
            {
                return SurveySystemType.Digitizer;
            }
        }

        public ISurveyEngine Engine
        {
            get
            {
                // Always null, so callers must cope with a survey system that has no engine.
                return null;
            }
        }

        public IPoint CurrentPosition
        {
            get
            {
                return null;
            }
        }

        public void Shutdown()
        {
        }

        public void Startup(IApplication app)
        {
        }
        #endregion Implementation of ISurveySystem
    }
}
