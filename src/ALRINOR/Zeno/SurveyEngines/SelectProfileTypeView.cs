/*
 * Wizard page fragment for choosing the RTK profile type. It only inflates its layout with
 * bindings to its view model.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies

    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Framework;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Droid.FullFragging.Fragments;
    #endregion

    public class SelectProfileTypeView : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(Resource.Layout.rtk_select_profile_type, null);
        }
    }
}
