/*
 * Connects the shared Disto survey engine to the application as a survey system and keeps the
 * engine's spatial reference in step with the open project. Startup takes the application, fetches
 * the engine singleton, starts it, and subscribes to spatial-reference changes of the current
 * project. It also subscribes to project changes, which move that subscription to the new project.
 * The engine field is static, so all instances share the engine set by the most recent Startup.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Disto
{
    /// <summary>
    /// The COM class id comes from the clsid constant, which the static Clsid property also returns
    /// as a new Guid on each call.
    /// </summary>
    [Guid(clsid)]
    public class DistoSurveySystem : ISurveySystem
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string clsid = "7625727E-C37F-446C-9D06-28037A582364";

        private IProject m_Project;
        private IZenoMobileApplication m_app;

        /// <summary>
        /// Static and shared by every instance; Engine returns null until some instance has run
        /// Startup.
        /// </summary>
        private static ISurveyEngine2 m_SurveyEngine;

        public DistoSurveySystem() { }

        public static Guid Clsid
        {
            get
            {
                return new Guid(clsid);
            }
        }

        #region Events

        /// <summary>
        /// Passes the project's new spatial reference and datum transformation straight to the
        /// engine. It is subscribed only on the project held in m_Project.
        /// </summary>
        private void OnSpatialReferenceChanged(ISpatialReference spatialRef, IDatumTransformation datumTrf)
        {
            m_SurveyEngine.ChangeSpatialReference(spatialRef, datumTrf);
        }

        #endregion Events

        #region Implementation of ISurveySystem
        public string Name
        {
            get
            {
                return "Disto-TPS survey system";
            }
        }

        public SurveySystemType Type
        {
            get
            {
                return SurveySystemType.DistoTPS;
            }
        }

        public ISurveyEngine Engine
        {
            get
            {
                return m_SurveyEngine;
            }
        }

        /// <summary>
        /// This system gives no position, so the value is always null.
        /// </summary>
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
            try
            {
                // If app does not implement IZenoMobileApplication, the cast throws before the
                // engine is fetched, and the catch below only logs it.
                m_app = (IZenoMobileApplication)app;
                m_SurveyEngine = SurveyEngineDisto.GetInstance();
                m_SurveyEngine.Startup();

                // hook to spatialreference-change
                m_Project = m_app.Project;
                // check for null -> most propably the very first startup run (e.g. Digitizer is active)
                if (m_Project != null)
                {
                    ((IProjectEvents)m_Project).OnSpatialReferenceChanged += OnSpatialReferenceChanged;
                }

                // hook the the project-changed event of the ZenoMobile application
                ((IZenoMobileApplicationEvents)m_app).OnProjectChanged += prj =>
                {
                    // first remove the eventhandler from the old one
                    if (m_Project != null)
                    {
                        ((IProjectEvents)m_Project).OnSpatialReferenceChanged -= OnSpatialReferenceChanged;
                    }
                    
                    // eventhandler the the new project
                    if (m_app.Project != null)
                    {
                        // The lambda ignores its argument and reads m_app.Project. If the new
                        // project is null, m_Project keeps the old project, whose handler has just
                        // been removed.
                        m_Project = m_app.Project;
                        ((IProjectEvents)m_Project).OnSpatialReferenceChanged += OnSpatialReferenceChanged;

                        // ensure that all coordinates are created for the correct spatialreference
                        m_SurveyEngine.ChangeSpatialReference(m_Project.SpatialReference, m_Project.DatumTransformation);
                    }
                };
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so steps completed before the failure,
                // such as engine startup or subscriptions, stay in effect.
                log.Error(ex);
            }
        }
        #endregion Implementation of ISurveySystem
    }
}
