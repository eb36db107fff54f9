/*
 * These tests open screens in the started app and check what their inflated views show. Each
 * public test hands a static method name to AppProcess.Run, which runs that body in the app. The
 * body drives the map activity's drawer or a settings entry on the main thread, then reads the
 * views and reloads the settings file to check what was stored. Each body first calls
 * LayerScreensTests.WatchLog, and calls NoErrors with a screen's name once that screen is up.
 */
using System;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.ZenoMobile;
using ALRINOR.Zeno.ZenoMobile.Platform.Android.Views;
using Dropbox.Api;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views;
using Xunit;
using static ZenoMobile.Tests.AppProcess;
using static ZenoMobile.Tests.AttributeScreensTests;
using Resource = ALRINOR.Zeno.ZenoMobile.Resource;

namespace ZenoMobile.Tests
{
	/// <summary>Screens of the started app read through the views they inflate: About, the Attributes tab,
	/// the Dropbox account list (link and unlink) and a drop-down setting.</summary>
	public class ScreenJobTests
	{
		/// <summary>
		/// Used for RunOnMainSync, which runs an action on the main thread and blocks until it
		/// returns, as view calls require.
		/// </summary>
		static readonly Instrumentation Main = new Instrumentation();

		/// <summary>
		/// Single throws unless exactly one MapActivity is running, so every helper below needs the
		/// map screen open.
		/// </summary>
		static MapActivity MapScreen => Activity.RunningActivities.OfType<MapActivity>().Single();

		// the drawer's entry at the position, as a tap on it
		static void Drawer(int position) => Main.RunOnMainSync(() => MapScreen.FindViewById<ListView>(Resource.Id.drawerMenu).PerformItemClick(null, position, position));

		// the settings screen from the drawer, and the entry of its group chosen
		static void Setting(int group, Type item)
		{
			// Drawer entry 8 opens the settings screen; its view model is taken so its categories
			// can be reached.
			Drawer(8);
			var settings = LayerJobTests.Screen<ZenoMobileSettingsViewModel>();
			// The group must hold exactly one item of the exact runtime type: Single throws on
			// none or several, and subclasses do not match.
			Main.RunOnMainSync(() => settings.Categories[group].ItemSelectedCommand.Execute(settings.Categories[group].Items.Single(i => i.GetType() == item)));
		}

		[Fact]
		public void AboutShowsTheVersion() => AppProcess.Run(typeof(ScreenJobTests), nameof(About));

		public static void About()
		{
			LayerScreensTests.WatchLog();
			// Drawer entry 10 opens the About screen.
			Drawer(10);
			WaitFor(() => Activity.CurrentActivity is AboutZenoMobileView);
			LayerScreensTests.NoErrors("About");
			// Collects the text of every TextView under the decor view, so the version counts as
			// shown if any label holds it.
			string[] texts = All<TextView>(Activity.CurrentActivity.Window.DecorView).Select(t => t.Text).ToArray();
			Assert.Contains(Product.Info(ProductType.ZenoMobile).Version, texts);
			Assert.StartsWith("1.9.", Product.Info(ProductType.ZenoMobile).Version);
		}

		[Fact]
		public void AttributesTabListsTheActiveFeaturesWithTheirValuesAndRemovesOne() => AppProcess.Run(typeof(ScreenJobTests), nameof(AttributesTab));

		public static void AttributesTab()
		{
			LayerScreensTests.WatchLog();
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			IFeatureObject tree = null;
			// Adds two point layers, each with one feature at 8.5/47.25; ?? keeps the first one,
			// the Trees feature, in tree.
			foreach (string name in new[] { "Trees", "Bushes" })
			{
				IFeatureLayer layer = EditorJobTests.AddLayer(app, name, alrinorGeometryType.alrinorGeometryPoint, EditorJobTests.Field("Owner", alrinorFieldType.alrinorFieldTypeString));
				IFeatureObject feature = EditorJobTests.AddFeature(app, layer, 8.5, 47.25, ("Owner", name == "Trees" ? "Town" : "Farm"));
				tree = tree ?? feature;
			}
			// the map's second tab
			var tabs = MapScreen.FindViewById<TabHostControl>(Resource.Id.ContextSpecificView);
			Main.RunOnMainSync(() => tabs.CurrentTab = 1);
			// After Trees is activated the list should hold both features, so the wait is for a
			// count of 2.
			Main.RunOnMainSync(() => editor.ActivateFeature(tree, null, true));
			var list = Find<MvxListView>(tabs.CurrentView);
			WaitFor(() => list.Adapter.Count == 2);
			LayerScreensTests.NoErrors("ActiveFeaturesView");
			// Only the child rows already laid out are searched; Single requires that exactly one
			// of them shows "Trees".
			View row = Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).Single(r => All<TextView>(r).Any(t => t.Text == "Trees"));
			// the row shows the feature's attributes with their values; no add button without a Station licence
			Assert.Equal(new[] { "Owner", "Town" }, All<TextView>(Find<AttributesLayout>(row)).Select(t => t.Text));
			// The tab's last button is the add button, which stays Gone here.
			Assert.Equal(ViewStates.Gone, All<Button>(tabs.CurrentView).Last().Visibility);
			Button remove = Find<Button>(row);
			Assert.Equal(ViewStates.Visible, remove.Visibility);
			Main.RunOnMainSync(() => remove.PerformClick());
			WaitFor(() => list.Adapter.Count == 1);
			// With Trees removed, Bushes is the only item left, at index 0.
			Assert.Equal("Bushes", ((FeatureViewModel)list.Adapter.GetRawItem(0)).Name);
		}

		[Fact]
		public void AccountLinkedThroughTheSignInPageIsListedAndUnlinkedThroughTheMenusDeleteItem() => AppProcess.Run(typeof(ScreenJobTests), nameof(LinkAccount));

		public static void LinkAccount()
		{
			LayerScreensTests.WatchLog();
			var app = LayerJobTests.OpenProject();
			// A fresh GUID makes the account id and token unique to this run.
			string id = "dbid-" + Guid.NewGuid().ToString("N");
			LocalDropbox.AddAccount("token-" + id, id, "Field Crew");

			// the account screen's add item opens the sign-in page
			Setting(2, typeof(DropboxAccountSettingsItemViewModel));
			LayerJobTests.Screen<AccountInfoViewModel>();
			var list = Find<MvxListView>(Activity.CurrentActivity.Window.DecorView);
			// No account is linked yet, so the list starts empty.
			Assert.Equal(0, list.Adapter.Count);
			// Menu item 1 is the add action that leads to the sign-in page.
			Main.RunOnMainSync(() => Activity.CurrentActivity.OptionsMenu.PerformIdentifierAction(1, 0));
			var signIn = LayerJobTests.Screen<OauthWebbrowserViewModel>();
			Assert.StartsWith("https://www.dropbox.com/oauth2/authorize", signIn.Url);
			// the web view follows the service's redirect after the user allowed access; the list, shown again,
			// asks the service for the account in the background
			signIn.Url = "http://localhost/#access_token=token-" + id + "&token_type=bearer&uid=42";
			// Polls on the main thread until the single row shows the account name and the
			// connected label, in that order.
			WaitOnMain(() => list.ChildCount == 1 && All<TextView>(list).Select(t => t.Text).SequenceEqual(new[] { "Field Crew", "Dropbox - " + ALRINOR.Zeno.ZenoMobile.Strings.CloudStorageAccountConnected }));
			// Reloads the settings file, so this checks the token that was stored rather than one
			// held in memory.
			Assert.Equal("token-" + id, ((DropBoxSettings)SettingsJobTests.Reloaded(((SystemSettingsManager)app.SystemSettings).File).Get(DropBoxSettings.Name)).Token);
			// A long click on the row's layout starts the action mode that the next assertion
			// expects.
			Main.RunOnMainSync(() => Find<LinearLayout>(list.GetChildAt(0)).PerformLongClick());
			LayerScreensTests.NoErrors("AccountInfoView");
			Assert.NotNull(ActionMode.Current);
			// the account marked for unlinking is shaded
			Assert.Equal(new Android.Graphics.Color(211, 211, 211), ((Android.Graphics.Drawables.ColorDrawable)Find<LinearLayout>(list.GetChildAt(0)).Background).Color);
			// Action-mode item 1 deletes the marked account; the client's token and the stored
			// token must then both be empty.
			Main.RunOnMainSync(() => ActionMode.Current.Menu.PerformIdentifierAction(1, 0));
			WaitFor(() => list.Adapter.Count == 0);
			Assert.True(string.IsNullOrEmpty(((ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient)ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient.Instance).Token));
			Assert.True(string.IsNullOrEmpty(((DropBoxSettings)SettingsJobTests.Reloaded(((SystemSettingsManager)app.SystemSettings).File).Get(DropBoxSettings.Name)).Token));
		}

		[Fact]
		public void PositionUsageIsChangedThroughItsDropDown() => AppProcess.Run(typeof(ScreenJobTests), nameof(PositionUsageDropDown));

		public static void PositionUsageDropDown()
		{
			LayerScreensTests.WatchLog();
			var app = LayerJobTests.OpenProject();
			// Group 1 holds the position setting, whose entry opens the usage dialog.
			Setting(1, typeof(PositionSettingsItemViewModel));
			View dialog = Dialog<PositionUsageTypeDialogView>();
			LayerScreensTests.NoErrors("PositionUsageTypeDialogView");
			var spinner = Find<MvxSpinner>(dialog);
			// The drop-down offers three usage types, with NewPosition preselected.
			Assert.Equal(3, spinner.Adapter.Count);
			Assert.Equal(PositionUsageType.NewPosition, ((TypeSelectionItem<PositionUsageType>)spinner.SelectedItem).Value);
			// Index 2 is expected to be VerifyPosition, as the check on the saved value below
			// shows.
			Main.RunOnMainSync(() => spinner.SetSelection(2));
			// The dialog's first button confirms the choice and writes it to the settings.
			Main.RunOnMainSync(() => All<Button>(dialog).First().PerformClick());
			// Reloads from the file, so the assertion checks the stored value.
			var saved = (PositionSettings)SettingsJobTests.Reloaded(((SystemSettingsManager)app.SystemSettings).File).Get(PositionSettings.Name);
			Assert.Equal(PositionUsageType.VerifyPosition, saved.PositionUsage);
		}
	}
}
