using System;
using System.Collections.Generic;
using ALRINOR.Zeno.UIControls.Platform.Android;
using ALRINOR.Zeno.UIControls;
using Android.Graphics;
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
			Assert.True(templates.TryGetValue(typeof(PointItemViewModel), out int layout));
			Assert.Equal(17, layout);
			Assert.False(templates.TryGetValue(typeof(int), out layout));
		}

		[Fact]
		public void TouchesOnTheColourPickerGiveTheChosenColour()
		{
			// 600x500 at density 3: the saturation/value square is 480x380, the hue bar right of it
			// (x 510-600), the alpha bar below (y 410-500).
			var picker = new ColorPickerView(Android.App.Application.Context) { AlphaSliderVisible = true };
			picker.Layout(0, 0, 600, 500);
			picker.Color = Color.Red;
			var chosen = new List<uint>();
			picker.ColorChanged += (sender, e) => chosen.Add((uint)e.Color.ToArgb());
			bool Touch(MotionEventActions action, float x, float y) => picker.OnTouchEvent(MotionEvent.Obtain(0, 0, action, x, y, 0));

			Assert.True(Touch(MotionEventActions.Down, 555, 190));   // half way down the hue bar: cyan
			Assert.True(Touch(MotionEventActions.Down, 400, 10));    // in the square, then dragged past its
			Assert.True(Touch(MotionEventActions.Move, 700, -50));   // top right: full saturation and value
			Assert.True(Touch(MotionEventActions.Down, 300, 450));   // half way along the alpha bar
			Assert.True(Touch(MotionEventActions.Down, 10, 300));    // dragged below the square: black
			Assert.True(Touch(MotionEventActions.Move, -10, 900));
			Assert.True(Touch(MotionEventActions.Up, -10, 900));
			Assert.Equal(6, chosen.Count);
			Assert.Equal(new uint[] { 0xFF00FFFF, 0xFF00FFFF, 0x7F00FFFF, 0x7F000000 }, new[] { chosen[0], chosen[2], chosen[3], chosen[5] });
			Assert.Equal(0x7F000000u, (uint)picker.Color.ToArgb());

			// Without the alpha bar the square takes its place and the alpha stays.
			picker.AlphaSliderVisible = false;
			Assert.True(Touch(MotionEventActions.Down, 300, 450));
			Assert.Equal(0x7Fu, chosen[6] >> 24);
			Assert.False(Touch(MotionEventActions.Down, 505, 450));
		}

		public class TabViewModel : MvxViewModel { }
		public class TabView : Android.App.Activity { }

		[Fact]
		public void TabIndicatorsNearTheCurrentTabStayVisible()
		{
			if (!Mvx.CanResolve<IMvxViewsContainer>())
				Mvx.RegisterSingleton<IMvxViewsContainer>(new MvxViewsContainer());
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
			Assert.Equal(new[] { "Features", "Notifications", "Survey" }, Visible());
			tabs.CurrentTab = 2;
			Assert.Equal(new[] { "Layers", "Features", "Notifications" }, Visible());
			tabs.CurrentTab = 0;
			Assert.Equal(new[] { "Map", "Layers", "Features" }, Visible());
			Assert.Same(tabs.CurrentView, tabs.ActiveView);
		}
	}
}
