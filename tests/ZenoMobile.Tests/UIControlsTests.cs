using System;
using System.Collections.Generic;
using ALRINOR.Zeno.UIControls.Platform.Android;
using ALRINOR.Zeno.UIControls;
using Android.Graphics;
using Android.Views;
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
	}
}
