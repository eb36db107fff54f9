/*
 * Drives a list activity whose contextual action bar follows the view model's IsInActionMode flag.
 * View model property changes and selection changes are both moved onto the UI thread. There they
 * start or finish the action mode, show the selected count as its title and reveal a done item
 * that runs AddLayersCommand. When the bar itself closes, the callback sets IsInActionMode back to
 * false, so the flag and the bar stay in step from either side. Both event handlers are kept in
 * fields so OnDestroy can detach exactly the delegates that OnCreate attached.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
    using Android.App;
    using Android.Hardware;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using log4net;
    using ALRINOR.Zeno.AppCore;
    using ALRINOR.Zeno.Framework;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Reflection;

    [Activity(Icon = "@drawable/caption_wms")]
    internal class WmsLayerListView : MvxAddableListActivityEx
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IMenuItem m_addMenu;
        private ActionMode m_actionMode;
        private ActionModeCallback m_actionModeCallback;
        /// <summary>
        /// These fields hold the same delegate instances that were subscribed, because
        /// unsubscribing with a new lambda would not match and would leave the view model
        /// referencing this activity.
        /// </summary>
        private PropertyChangedEventHandler m_propertyChangedHandler;
        private NotifyCollectionChangedEventHandler m_selectionChangedHandler;

        protected WmsLayerListViewModel ViewModel { get { return base.ViewModel as WmsLayerListViewModel; } }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                this.Title = Strings.WmsLayerList;

                this.SetContentView(Resource.Layout.view_wms_layer_list);

                this.ShowUpNavigation = false;

                (ViewModel as MvxNotifyPropertyChanged).PropertyChanged += m_propertyChangedHandler = (sender, args) =>
                    {
                        // Only IsInActionMode is acted on; any other property name falls through
                        // the switch and is ignored.
                        switch (args.PropertyName)
                        {
                            case "IsInActionMode":
                                // The view model can raise events from any thread, while starting
                                // or finishing an action mode touches views and must run on the UI
                                // thread.
                                this.RunOnUiThread(() =>
                                {
                                    try
                                    {
                                        if (ViewModel.IsInActionMode)
                                        {
                                            // The callback's create event fires
                                            // OnCreateActionModeEvent, which builds m_addMenu, so
                                            // the selection handler below can rely on it once
                                            // m_actionMode is set.
                                            m_actionMode = this.StartActionMode(m_actionModeCallback);
                                        }
                                        else
                                        {
                                            if (m_actionMode != null)
                                            {
                                                m_actionMode.Finish();
                                            }
                                            // Clearing the field makes later selection events skip
                                            // the title and menu updates while no bar is shown.
                                            m_actionMode = null;

                                            ViewModel.ClearSelection();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex);
                                    }
                                });
                                break;
                        }
                    };

                ViewModel.SelectedItems.CollectionChanged += m_selectionChangedHandler = (sender, args) =>
                {
                    this.RunOnUiThread(() =>
                    {
                        try
                        {
                            // Selection changes outside action mode change nothing here; inside
                            // it, three selected layers give the title "3".
                            if (m_actionMode != null)
                            {
                                m_actionMode.Title = ViewModel.SelectedItems.Count.ToString();
                                m_addMenu.SetVisible(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });
                };

                m_actionModeCallback = new ActionModeCallback();
                m_actionModeCallback.OnCreateActionModeEvent += OnCreateActionModeEvent;
                // Runs when the bar is closed from the UI, for example by its own close button,
                // and pushes that state back into the view model.
                m_actionModeCallback.OnDestroyActionModeEvent += (mode) =>
                    {
                        m_actionMode = null;
                        ViewModel.IsInActionMode = false;
                    };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                (ViewModel as MvxNotifyPropertyChanged).PropertyChanged -= m_propertyChangedHandler;
                ViewModel.SelectedItems.CollectionChanged -= m_selectionChangedHandler;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // base.OnDestroy sits outside the try, so it runs even if detaching the handlers
            // throws.
            base.OnDestroy();
        }

        /// <summary>
        /// Adds no items and skips the base implementation, so the only action this screen offers
        /// is the done item inside the action mode.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        private void OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                // Group 0, id 0, order 1 and no title: the item shows only its icon, and the click
                // runs AddLayersCommand with no parameter.
                m_addMenu = menu.Add(0, 0, 1, null);
                m_addMenu.SetIcon(Resource.Drawable.actionbar_done);
                m_addMenu.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener((item) =>
                {
                    ViewModel.AddLayersCommand.Execute(null);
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
