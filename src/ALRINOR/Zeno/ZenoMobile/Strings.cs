/*
 * Declares shared types for the mobile map screen: the kinds of feature notice rows, and context
 * views that report their type and visibility. It also holds a map activity contract exposing the
 * map, its root Android view group and the active context view, with creation, destruction and
 * context-change events. Last come a validator pairing a pass/fail result with a message, and the
 * application interface that joins project, survey-system and event contracts with a settable map
 * activity.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
    using System;

    using ALRINOR.Zeno.Framework;
    using ALRINOR.Zeno.GNSS;
    using ALRINOR.Zeno.Disto;

    using ALRINOR.Zeno.Map;
    using ALRINOR.Zeno.GeoDatabase;   

	#region "FeatureAttribute"

    public enum FeatureRowType
    {
        // Notices
        Audio = 0,
        Document = 1,
        Picture = 2,
        Url = 3,
        Video = 4
    }

	#endregion

    public interface IContextView
    {
        ContextViewType Type { get; }

        bool IsVisible();
    }

    /// <summary>
    /// No access modifier, so this interface is internal to the assembly, as is IZenoMobileApp,
    /// which exposes it.
    /// </summary>
    interface IMapActivity
    {
        IMapView Map { get; }

        Android.Views.ViewGroup View { get; }

        IContextView ActiveContextView { get; }
    }

    public interface IMapActivityEvents
    {
        event MapActivityEvents.OnCreatedEventHandler OnCreated;
        event MapActivityEvents.OnDestroyedEventHandler OnDestroyed;
        event MapActivityEvents.OnContextViewChangedEventHandler OnContextViewChanged;
    }

    public enum ContextViewType
    {
        Unknown = 0,
        Notifications = 1,
        Attributes = 2,
        Stakeout = 3,
    }

    /// <summary>
    /// Validates a value and provides a message describing the result.
    /// </summary>
    public interface IValidator
    {
        string Message { get; }

        bool Validate(object objValueToValidate);
    }

    /// <summary>
    /// Defines an application-specific interface to control the current Map
    /// </summary>
    interface IZenoMobileApp : IZenoMobileApplication, IProjectManagement, IProjectManagementEvents, ISurveySystemContainer, IApplicationEvents, IZenoMobileApplicationEvents
    {
        IMapActivity MapActivity { get; set; }
    }
}
