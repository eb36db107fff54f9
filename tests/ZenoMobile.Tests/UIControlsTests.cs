/*
 * Checks two Android controls. A template lookup for a type with no entry of its own must fall
 * back to a registered base type. The tab host must show only the indicators of the current tab
 * and its neighbours.
 */
using System;
using System.Collections.Generic;
using ALRINOR.Zeno.UIControls.Platform.Android;
using ALRINOR.Zeno.UIControls;
using Android.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Xunit;

namespace ZenoMobile.Tests
{
	public class UIControlsTests
	{
		class ItemViewModel { }
		class PointItemViewModel : ItemViewModel { }

		[Fact]
		public void ListItemGetsTheTemplateOfItsNearestRegisteredType()
		{
			// The list adapter reads the registered templates through IDictionary.
			IDictionary<Type, int> templates = new DroidDataTemplateDictionary { { typeof(ItemViewModel), 17 }, { typeof(string), 23 } };
			// PointItemViewModel has no entry, so 17 comes from its base ItemViewModel; int has
			// none in its chain and string is unrelated, so the lookup below fails.
			Assert.True(templates.TryGetValue(typeof(PointItemViewModel), out int layout));
			Assert.Equal(17, layout);
			Assert.False(templates.TryGetValue(typeof(int), out layout));
		}

		public class TabViewModel : MvxViewModel { }
		public class TabView : Android.App.Activity { }

		[Fact]
		public void TabIndicatorsNearTheCurrentTabStayVisible()
		{
			// Mvx is one container for the whole process, so an earlier test may already have
			// registered it.
			if (!Mvx.CanResolve<IMvxViewsContainer>())
				Mvx.RegisterSingleton<IMvxViewsContainer>(new MvxViewsContainer());
			// Gives TabViewModel a view type for the tabs added below.
			Mvx.Resolve<IMvxViewsContainer>().Add(typeof(TabViewModel), typeof(TabView));
			var tabs = new TabHostControl(new Android.App.Activity());
			foreach (var title in new[] { "Map", "Layers", "Features", "Notifications", "Survey" })
				tabs.AddTab<TabViewModel>(new MvxBundle(new Dictionary<string, string> { { TabHostControl.BundleParameters.TITLE, title } }));
			List<string> Visible()
			{
				var visible = new List<string>();
				for (int i = 0; i < tabs.TabWidget.ChildCount; i++)
					if (tabs.TabWidget.GetChildAt(i).Visibility == ViewStates.Visible)
						visible.Add(tabs.TabWidget.GetChildAt(i).Tag.ToString());
				return visible;
			}

			// The first and last tabs show two neighbours, the others one on each side.
			tabs.CurrentTab = 4;
			// Tab 4 is last, so indices 2 to 4 show; at 2 it is 1 to 3, and at 0 it is 0 to 2.
			Assert.Equal(new[] { "Features", "Notifications", "Survey" }, Visible());
			tabs.CurrentTab = 2;
			Assert.Equal(new[] { "Layers", "Features", "Notifications" }, Visible());
			tabs.CurrentTab = 0;
			Assert.Equal(new[] { "Map", "Layers", "Features" }, Visible());
			Assert.Same(tabs.CurrentView, tabs.ActiveView);
		}
	}
}
