/*
 * Shows an Android screen for defining one scheme attribute and keeps the window title in step
 * with the view model's selected data type. OnCreate sets the layout. If the base view model is a
 * FeatureSchemeAttributeBaseViewModel, it sets the title once, re-sets it on each SelectedDataType
 * change, closes the screen without animation when the view model finishes, and applies the entry
 * slide chosen by ChangeAnimation. Each step catches and logs its own exceptions, so a failure is
 * logged rather than thrown out of the lifecycle callback. Back navigation plays the mirrored
 * slide, and TocView is reported as the parent activity.
 */
using System;
using System.Reflection;
using Android.App;
using log4net;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Activity for defining one scheme attribute; its title follows the selected data type.
    /// </summary>
    [Activity(Label = "", Icon = "@drawable/settings")]
    public class FeatureSchemeAttributeBaseView : ZenoActivity
    {
        /// <summary>
        /// The logger is named after the declaring type, found through reflection at class load.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The 'as' cast yields null when the base view model is of another type, and OnCreate then
        /// skips all wiring below.
        /// </summary>
        public FeatureSchemeAttributeBaseViewModel ViewModel =>
            base.ViewModel as FeatureSchemeAttributeBaseViewModel;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                SetContentView(Resource.Layout.ViewFeatureSchemeAttributeView);

                if (ViewModel != null)
                {
                    // This inner try keeps a failed first title, such as an unmapped data type,
                    // from stopping the handlers below from being attached.
                    try
                    {
                        RefreshTitle();
                    }
                    catch (Exception e)
                    {
                        log.Error(e);
                    }

                    ViewModel.PropertyChanged += (sender, args) =>
                        {
                            try
                            {
                                // Only SelectedDataType changes retitle the screen; any other
                                // property name falls through to default and is ignored.
                                switch (args.PropertyName)
                                {
                                    case nameof(FeatureSchemeAttributeBaseViewModel.SelectedDataType):
                                        RefreshTitle();
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        };
                    // Finishing without animation lets the next screen supply its own transition.
                    ViewModel.ViewModelFinished += (sender, args) =>
                        {
                            try
                            {
                                OverridePendingTransition(0, 0);
                                Finish();
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        };

                    // Both the enter and exit slide are controlled by the same EnterPullInRight
                    // flag; without it, 0 turns animation off.
                    int enterAnimation = ViewModel.ChangeAnimation.HasFlag(FeatureSchemeAttributeBaseViewModel.AnimationMode.EnterPullInRight) ? Resource.Animation.slide_in_right : 0;
                    int exitAnimation = ViewModel.ChangeAnimation.HasFlag(FeatureSchemeAttributeBaseViewModel.AnimationMode.EnterPullInRight) ? Resource.Animation.slide_out_left : 0;
                    // This runs inside OnCreate, so it sets the animation for the transition that
                    // opened this screen.
                    OverridePendingTransition(enterAnimation, exitAnimation);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Number, Float and Integer share one title. Any other type, or a null SelectedDataType
        /// (from .Value), throws and is logged by the caller.
        /// </summary>
        private void RefreshTitle()
        {
            // For example, Float and Integer both yield the number-field title, and an unlisted
            // type reaches the default case.
            switch (ViewModel.SelectedDataType.Value)
            {
                case FeatureAttributeType.Text:
                    Title = Strings.AttributeDefineTextField;

                    break;

                case FeatureAttributeType.Number:
                case FeatureAttributeType.Float:
                case FeatureAttributeType.Integer:
                    Title = Strings.AttributeDefineNumberField;

                    break;

                case FeatureAttributeType.DateTime:
                    Title = Strings.AttributeDefineDateTimeField;

                    break;

                case FeatureAttributeType.Photo:
                    Title = Strings.AttributeDefineImageField;

                    break;

                case FeatureAttributeType.List:
                    Title = Strings.AttributeDefineListField;

                    break;

                case FeatureAttributeType.Auto:
                    Title = Strings.AttributeDefineAutomatedField;

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void OnBackPressed()
        {
            // The base call closes the screen first; the transition override must follow it so it
            // applies to that close.
            base.OnBackPressed();

            // Reverse slide so going back mirrors the pull-in from the right.
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        /// <summary>
        /// TocView is named as the parent activity for the ZenoActivity base.
        /// </summary>
        protected override Type ParentActivity
        {
            get { return typeof(TocView); }
        }
    }
}
