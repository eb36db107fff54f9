/*
 * Configures MvvmCross for the Android app. It adds the app, wizard and tab-host assemblies to
 * those scanned for views and view models, and adds the support library's drawer assembly for
 * Android views. It loads the picture chooser plugin and registers a custom "Width" binding for
 * any View. After the base initialization it registers the app-wide singletons: item templates,
 * dialogs, images and strings. It also sets the static navigation used by BaseViewModel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using Android.Support.V4.Widget;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Platform;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Plugins.PictureChooser;
using MvvmCross.Platform.IoC;

using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.UIControls.Platform.Android;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class Setup : MvxSetup
    {
        public Setup(global::Android.Content.Context applicationContext)
            : base(applicationContext)
        {
        }

        #region Override base functions

        /// <summary>
        /// The list is built on the first call and kept in m_lstViewAsm. Each call returns a new
        /// array, so callers cannot change the cached list.
        /// </summary>
        protected override IEnumerable<Assembly> GetViewAssemblies()
        {
            if (m_lstViewAsm == null)
            {
                m_lstViewAsm = new List<Assembly>();
                m_lstViewAsm.AddRange(base.GetViewAssemblies());
                m_lstViewAsm.Add(typeof(MvxApp).Assembly);
                m_lstViewAsm.Add(typeof(WizardView).Assembly);
                m_lstViewAsm.Add(typeof(TabHostControl).Assembly);
            }

            return m_lstViewAsm.ToArray();
        }

        /// <summary>
        /// Built lazily and cached in m_lstViewModelAsm in the same way, and also returned as a
        /// fresh array each time.
        /// </summary>
        protected override IEnumerable<Assembly> GetViewModelAssemblies()
        {
            if (m_lstViewModelAsm == null)
            {
                m_lstViewModelAsm = new List<Assembly>();
                m_lstViewModelAsm.AddRange(base.GetViewAssemblies());
                m_lstViewModelAsm.Add(typeof(MvxApp).Assembly);
                m_lstViewModelAsm.Add(typeof(WizardView).Assembly);
                m_lstViewModelAsm.Add(typeof(TabHostControl).Assembly);
            }

            return m_lstViewModelAsm.ToArray();
        }

        public override void LoadPlugins(global::MvvmCross.Platform.Plugins.IMvxPluginManager pluginManager)
        {
            // The picture chooser is loaded explicitly before the base class loads its own
            // plugins.
            pluginManager.EnsurePluginLoaded<global::MvvmCross.Plugins.PictureChooser.PluginLoader>();
            base.LoadPlugins(pluginManager);
        }

        /// <summary>
        /// Unlike the two overrides above, this list is rebuilt on every get. The DrawerLayout
        /// assembly is included so that the support library's view types can be found when layouts
        /// are inflated.
        /// </summary>
        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                List<Assembly> views = base.AndroidViewAssemblies.ToList();
                views.Add(typeof(MvxApp).Assembly);
                views.Add(typeof(WizardView).Assembly);
                views.Add(typeof(TabHostControl).Assembly);
                views.Add(typeof(DrawerLayout).Assembly);

                return views;
            }
        }

        /// <summary>
        /// The base initialization runs first, and the registrations below follow it.
        /// </summary>
        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            // Maps each list item view-model type to the layout resource used to render it, for
            // example a SettingsGroupViewModel is drawn with SettingsGroupItem.
            DroidDataTemplateDictionary templateDictionary = new DroidDataTemplateDictionary
                   {
                       { typeof(RTKAutoConnectItem), Resource.Layout.RTKAutoConnectItemView },
                       { typeof(SelectableListViewItem), Resource.Layout.SelectableListItem },
                       { typeof(NavigableListViewItem), Resource.Layout.NavigableListItem },
                       { typeof(CheckableListViewItem), Resource.Layout.CheckableListItem },
                       { typeof(ActivatableListViewItem), Resource.Layout.ActivatableListItem },
                       { typeof(SettingsItemViewModel), Resource.Layout.StaticImageSettingsListItem },
                       { typeof(RTKSettingsItemViewModel), Resource.Layout.SettingsListItemRTK },
                       { typeof(ActivatableSettingsItemViewModel), Resource.Layout.ActivatableSettingsListItem },
                       { typeof(SettingsGroupViewModel), Resource.Layout.SettingsGroupItem },
                   };

            Mvx.RegisterSingleton<IDataTemplateDictionary>(templateDictionary);
            // Registered as a factory, so DialogService is built through IoC only when it is first
            // resolved, and its constructor dependencies are injected at that time.
            Mvx.RegisterSingleton<IDialogService>(() => Mvx.IocConstruct<DialogService>());
            // Images are looked up across the AppCore, SurveyEngines and ZenoMobile resource
            // assemblies, found through each one's Strings type.
            Mvx.RegisterSingleton<IImageDataProvider>(new ZenoMobileDroidImageDataProvider(new Assembly[] { typeof(ALRINOR.Zeno.AppCore.Strings).Assembly, typeof(ALRINOR.Zeno.SurveyEngines.Strings).Assembly, typeof(ALRINOR.Zeno.ZenoMobile.Strings).Assembly }));
            // Strings are resolved from the same three Strings classes.
            Mvx.RegisterSingleton<IStringValueProvider>(new StaticStringValueProvider(new Type[] { typeof(ALRINOR.Zeno.AppCore.Strings), typeof(ALRINOR.Zeno.SurveyEngines.Strings), typeof(ALRINOR.Zeno.ZenoMobile.Strings) }));
            // A static field, so every BaseViewModel shares this one Android navigation instance.
            BaseViewModel.navigationInstance = new DroidZenoNavigation();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Lets layouts bind a property named "Width" on any View through
            // ViewWidthTargetBinding. It is added before the base factories are filled.
            registry.RegisterCustomBindingFactory<View>(
                "Width",
                view => new ViewWidthTargetBinding(view)
                );

            base.FillTargetFactories(registry);
        }

        #endregion

        #region private variables

        /// <summary>
        /// Cache for GetViewAssemblies. It stays null until the first call.
        /// </summary>
        private List<Assembly> m_lstViewAsm;
        /// <summary>
        /// Cache for GetViewModelAssemblies. It stays null until the first call.
        /// </summary>
        private List<Assembly> m_lstViewModelAsm;

        #endregion
    }
}
