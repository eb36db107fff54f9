/*
 * Scans this class's assembly for every type that can be assigned to MvxFragment or
 * MvxDialogFragment, and keys each one by its simple name plus "Model". For example,
 * AntennaInfoView gets the key "AntennaInfoViewModel". The map is built on the first request and
 * reused after that. ToDictionary throws if two fragment types share a simple name, even in
 * different namespaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using MvvmCross.Core.Views;
using MvvmCross.Droid.FullFragging.Fragments;


namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Maps view model names to fragment types
    /// </summary>

    class FragmentHelper
    {
        public Dictionary<string, Type> GetViewModelFragmentMap()
        {
            // Built lazily. The cached dictionary itself is returned, so any change a caller makes
            // is seen by later callers.
            if (m_dictViewModel2Frag == null)
                LoadViewModels();

            return m_dictViewModel2Frag;
        }

        private void LoadViewModels()
        {
            // create dictionary....
            m_dictViewModel2Frag = new Dictionary<string, Type>();

            // find all Fragments....
            System.Collections.Generic.IEnumerable<Type> fragmentTypes =
                this.GetType().Assembly.GetTypes().Where(
                type => typeof(MvxFragment).IsAssignableFrom(type) ||
                typeof(MvxDialogFragment).IsAssignableFrom(type));

            // ....find the corresponding ViewModel by name....
            m_dictViewModel2Frag = fragmentTypes.ToDictionary(fragType => fragType.Name + "Model", fragType => fragType);
        }

        private Dictionary<string, Type> m_dictViewModel2Frag;
    }
}
