/*
 * Holds delegate signatures for map activity lifecycle, context view and layer import error
 * events. They are nested in abstract classes with protected constructors, so these classes act
 * only as containers.
 */
using System;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Utilities;
using Android.App;
using Android.OS;
using Android.Views;
using ALRINOR.Zeno.Framework;
using MvvmCross.Droid.Views;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.ZenoMobile
{
	public abstract class MapActivityEvents
	{
		protected MapActivityEvents() { }

		public delegate void OnCreatedEventHandler();
		public delegate void OnDestroyedEventHandler();
		public delegate void OnContextViewChangedEventHandler(IContextView ctxView);
	}

	public abstract class LayerFileImportControllerEvents
	{
		protected LayerFileImportControllerEvents() { }

		public delegate void OnLoadLayerErrorHandler(String filename, string errorMessage);
	}
}
