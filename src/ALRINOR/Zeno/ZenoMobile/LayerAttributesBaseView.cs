/*
 * Lists a layer's attributes, and several subclass activities share this code. The view model
 * drives a contextual action mode: IsEditModeEnabled starts or ends the mode, and IsDeletePossible
 * shows or hides its delete item. SelectedItems changes retitle the mode with the selection count
 * and end it when nothing is selected. The options menu item runs the add-attribute command, each
 * resume refreshes the view model, and the handlers log and swallow exceptions.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;

using AndroidView = Android.Views.View;

using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Platform;

using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/settings")]
    public class LayerAttributesBaseView : Framework.MvxAddableListActivityEx
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null whenever no action mode is running.
        /// </summary>
        private ActionMode m_actionMode = null;
        private AppCore.ActionModeCallback m_actionModeCallback = null;

        /// <summary>
        /// Assigned only when the action-mode callback builds its menu, so it is null before the
        /// first action mode starts.
        /// </summary>
        private IMenuItem m_deleteMenu = null;
        
        protected override System.Type ParentActivity
        {
            get { return typeof(TocView); }
        }

        /// <summary>
        /// Set once in OnCreate from the base view model; it is null if that view model is not a
        /// LayerAttributesBaseViewModel.
        /// </summary>
        private LayerAttributesBaseViewModel ViewModel { get; set; }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var res = base.OnCreateOptionsMenu(menu);
            // A click runs the add-attribute command, logs any exception and still reports the
            // click as handled.
            this.MenuItem.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener(item =>
            {
                try
                {
                    ViewModel.AddAttributeCommand.Execute(null);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return true;
            }));

            return res;
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                Title = Strings.LayerAttributes;

                this.SetContentView(Resource.Layout.LayerAttributesView);
                
                // The handlers below read this property, not base.ViewModel.
                ViewModel = base.ViewModel as LayerAttributesBaseViewModel;

                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged += (sender, args) =>
                    {
                        try
                        {
                            switch (args.PropertyName)
                            {
                                case "IsEditModeEnabled":
                                    if (ViewModel.IsEditModeEnabled)
                                        m_actionMode = this.StartActionMode(m_actionModeCallback);
                                    else
                                    {
                                        if (m_actionMode != null)
                                            m_actionMode.Finish();
                                        m_actionMode = null;
                                    }
                                    break;
                                case "IsDeletePossible":
                                    // m_deleteMenu exists only once an action mode has been
                                    // created; its visibility follows IsDeletePossible.
                                    m_deleteMenu.SetVisible(ViewModel.IsDeletePossible);
                                    break;
                                case "SelectedItems":
                                    // The title is the selection count, e.g. two selected
                                    // attributes give "2". When SelectedItemsCount reaches 0 the
                                    // mode is finished, which closes the contextual bar.
                                    if (m_actionMode != null)
                                    {
                                        m_actionMode.Title = ViewModel.SelectedItems.Count().ToString();
                                        if (ViewModel.SelectedItemsCount == 0)
                                            m_actionMode.Finish();
                                    }
                                    break;    
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };

                    // Built after the handlers are attached; they read it only when events fire
                    // later.
                    m_actionModeCallback = new AppCore.ActionModeCallback();
                    m_actionModeCallback.OnCreateActionModeEvent += m_actionModeCallback_OnCreateActionModeEvent;

                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                if (ViewModel != null)
                {
                    // Refreshing on each resume means that coming back from another activity shows
                    // current attributes.
                    ViewModel.Refresh();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void m_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                // Item id 1 in group 0 with order 1; it is kept in a field so IsDeletePossible can
                // toggle it.
                m_deleteMenu = menu.Add(0, 1, 1, Resource.Drawable.delete);
                m_deleteMenu.SetIcon(Resource.Drawable.delete);
                m_deleteMenu.SetShowAsAction(ShowAsAction.Always);
                m_deleteMenu.SetOnMenuItemClickListener(new AppCore.MenuItemOnMenuItemClickListener((item) =>
                {
                    ViewModel.DeleteSelectedItems.Execute(null);                   
                    return true;
                }));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
