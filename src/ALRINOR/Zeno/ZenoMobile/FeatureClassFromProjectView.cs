/*
 * Lists projects and their layers so the user can pick layers to add, with a contextual action bar
 * shown while the view model is in edit mode. OnCreate installs an adapter that picks a row layout
 * per item type and subscribes to two view-model events. A change of IsEditModeEnabled starts or
 * finishes the action mode, and a change of SelectedLayers writes the selection count into its
 * title. The action mode callback adds one menu item that asks the view model to add the selected
 * layers.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

using log4net;
using System.Reflection;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity(Icon="@drawable/settings")]
	public class FeatureClassFromProjectView : ALRINOR.Zeno.Framework.ZenoActivity
	{
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		override protected System.Type ParentActivity 
		{
			get {
				return typeof(TocView);
			}
		}
		/// <summary>
		/// Current contextual action mode, kept so it can be retitled and finished; null whenever
		/// edit mode is off, and both handlers check for that.
		/// </summary>
		Android.Views.ActionMode m_actionMode;
		/// <summary>
		/// Passed to StartActionMode; it is created at the end of OnCreate and only when a view
		/// model exists.
		/// </summary>
		ALRINOR.Zeno.AppCore.ActionModeCallback m_actionModeCallback;

		/// <summary>
		/// List adapter that picks a row layout per item type; layer rows also get their symbol
		/// image set in code after binding.
		/// </summary>
		class ItemAdapter : MvxAdapter
		{
			private ItemAdapter(Context context) : base(context)
			{
			}

			public ItemAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
			{
				
			}

			/// <summary>
			/// Maps an item to its row layout: a LayerItem gets the layer row, a ProjectItem the
			/// project row, and anything else -1.
			/// </summary>
			public int GetTemplateIdForModel(object dataContext)
			{
				int nID = -1;
				if(dataContext is FeatureClassFromProjectViewModel.LayerItem)
				{
					nID = Resource.Layout.list_item_layer_from_project;
				}
				else if(dataContext is FeatureClassFromProjectViewModel.ProjectItem)
				{
					nID = Resource.Layout.list_item_project_layer;
				}
				return nID;
			}

			#region implemented abstract members of MvxAdapter

			protected override View GetBindableView(View convertView, object dataContext)
			{
				// Binds with the template chosen for this item instead of one fixed template,
				// which lets layers and projects share one list.
				var view = base.GetBindableView(convertView, dataContext, GetTemplateIdForModel(dataContext));
				if(dataContext is FeatureClassFromProjectViewModel.LayerItem) 
				{
					var imageView = view.FindViewById<ImageView>(Resource.Id.imgView_symbol);
					if(imageView != null) 
					{
						// The symbol bitmap is set on every bind; a row without imgView_symbol
						// simply gets no image.
						imageView.SetImageBitmap((dataContext as FeatureClassFromProjectViewModel.LayerItem).Symbol.GetImage(true));
					}
				}
				return view;
			}

			protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
			{
				// The templateId argument is ignored; the template is derived again from the item
				// at this position.
				var view = GetBindableView(convertView, GetRawItem(position));
				return view;
			}

			#endregion
		}

		private FeatureClassFromProjectViewModel ViewModel
		{
			get {
					return base.ViewModel as FeatureClassFromProjectViewModel;
			}
		}

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			try{
			
				base.OnCreate(bundle);

				Title = ZenoMobile.Strings.FeatureClassFromProject;
				SetContentView(Resource.Layout.layer_from_project_view);



				var lvwProject = FindViewById<MvxListView>(Resource.Id.lvwLayerFromProject);
				var itemAdapter = new ItemAdapter(this, BindingContext as MvxAndroidBindingContext);

				lvwProject.Adapter = itemAdapter;

				// Without a view model no handlers are attached and m_actionModeCallback stays
				// null.
				if(this.ViewModel != null) 
				{
					(this.ViewModel as INotifyPropertyChanged).PropertyChanged += (object sender, PropertyChangedEventArgs args) => 
					{
						try{
							
							var propertyName = args.PropertyName;
							switch(propertyName) 
							{
							case "IsEditModeEnabled": 
								{
									if(this.ViewModel.IsEditModeEnabled) 
									{
										// The callback's creation handler fills the action bar
										// menu; the returned mode is stored so it can be finished
										// and retitled later.
										m_actionMode = StartActionMode(m_actionModeCallback);
									}
									else 
									{
										if(m_actionMode != null) 
										{
											// Finishing closes the action bar; clearing the field
											// afterwards stops the selection handler from setting
											// titles on a closed mode.
											m_actionMode.Finish();
										}
										m_actionMode = null;
									}
								}
								break;
							}
						}
						catch (Exception ex) {
							log.Error (ex);
						}
					};

					this.ViewModel.SelectedLayers.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
					{
						try {
							


							if(m_actionMode != null)
							{
								// The title is the count of selected layers, e.g. three selected
								// layers show "3".
								m_actionMode.Title = this.ViewModel.SelectedLayers.Count.ToString();
							}

						}
						catch (Exception ex) {
							log.Error (ex);
						}
					};

					// The handlers above read this field only when an event fires later, so
					// assigning it after subscribing is enough.
					m_actionModeCallback = new ALRINOR.Zeno.AppCore.ActionModeCallback();
					m_actionModeCallback.OnCreateActionModeEvent += new  ALRINOR.Zeno.AppCore.ActionModeCallback.OnCreateActionModeEventHandler(m_actionModeCallback_OnCreateActionModeEvent);
				}
			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}

		/// <summary>
		/// Fills the action bar when the action mode is created: one item always shown, whose click
		/// asks the view model to add the selected layers and reports the click as handled.
		/// </summary>
		void m_actionModeCallback_OnCreateActionModeEvent (Android.Views.ActionMode mode, IMenu menu)
		{
			try {
				var addDataItem = menu.Add(0,0,0, ZenoMobile.Strings.AddData);
				addDataItem.SetIcon (Resource.Drawable.ic_create_feature_class);
				addDataItem.SetShowAsAction (Android.Views.ShowAsAction.Always);
				addDataItem.SetOnMenuItemClickListener (new ALRINOR.Zeno.AppCore.MenuItemOnMenuItemClickListener ((item) => {
					this.ViewModel.AddSelectedLayers ();
					return true;
				}));

			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}
	}
}
