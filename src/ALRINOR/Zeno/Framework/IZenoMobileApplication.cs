using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Framework
{
    #region Interface: IZenoMobileApplication

    /// <summary>
    /// Extends IApplication with the map, editor, project and survey system state of the mobile
    /// app.
    /// </summary>
    public interface IZenoMobileApplication : IApplication
    {
        /// <summary>
        /// Accesses the maps
        /// </summary>
        IMap Map { get; }

        /// <summary>
        /// Accesses the editor
        /// </summary>
        IEditor Editor { get; }

        /// <summary>
        /// Accesses the current project
        /// </summary>
        IProject Project { get; set; }

        /// <summary>
        /// Accesses the current active surveying system or null if nothing is active
        /// </summary>
        ISurveySystem SurveySystem { get; set; }

        /// <summary>
        /// Accesses the internal container of measure systems
        /// </summary>
        IMeasurementSystems MeasurementSystems { get; }
    }

    #endregion Interface: IZenoMobileApplication
}
