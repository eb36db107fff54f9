/*
 * Declares the kinds of survey system and the contract each one implements: name, type, engine,
 * current position, and a Startup that receives the application, paired with Shutdown.
 */
using System;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.Framework
{
    public enum SurveySystemType
    {
        GNSS,
        DistoTPS,
        Digitizer
    }

    /// <summary>
    /// Interface for all survey systems
    /// </summary>
    public interface ISurveySystem
    {
        string Name { get; }
        SurveySystemType Type { get; }
        ISurveyEngine Engine { get; }
        IPoint CurrentPosition { get; }

        void Startup(IApplication app);
        void Shutdown();

    }
}
