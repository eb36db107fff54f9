using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.UIControls.Platform.Android;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using Xunit;
using static ZenoMobile.Tests.AppProcess;
using Resource = ALRINOR.Zeno.ZenoMobile.Resource;
using Strings = ALRINOR.Zeno.ZenoMobile.Strings;

namespace ZenoMobile.Tests
{
	/// <summary>The project list and its archive list open from their layouts as the app shows them.</summary>
	public class ProjectScreensTests
	{
		static IZenoMobileApplication App => (IZenoMobileApplication)ZenoApp.GetInstance();
		static IProjectManagement Projects => (IProjectManagement)ZenoApp.GetInstance();
		static readonly Instrumentation main = new Instrumentation();

		// the screen on top once its views are laid out
		internal static T Top<T>(T previous = null) where T : Activity
		{
			WaitFor(() => Activity.CurrentActivity is T shown && shown != previous);
			main.WaitForIdleSync();
			return (T)Activity.CurrentActivity;
		}

		// the dialog fragment of the top screen for a view model, once it made its dialog
		internal static MvxDialogFragment Shown<T>()
		{
			System.Func<MvxDialogFragment> shown = () => Activity.CurrentActivity.FragmentManager.Fragments.OfType<MvxDialogFragment>().LastOrDefault(f => f.ViewModel is T);
			WaitFor(() => shown()?.Dialog != null);
			main.WaitForIdleSync();
			return shown();
		}

		static IEnumerable<View> Descendants(View view) =>
			new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Descendants(group.GetChildAt(i))) : Enumerable.Empty<View>());

		internal static void Show<T>(IMvxBundle bundle = null) where T : IMvxViewModel => main.RunOnMainSync(() => MvxExtensions.ShowViewModel<T>(bundle));

		// the row of a list in the view that shows a text starting with the one given, once listed
		internal static View Row(View view, string text)
		{
			System.Func<View, bool> shows = row => AttributeScreensTests.All<TextView>(row).Any(t => t.Text != null && t.Text.StartsWith(text));
			View found = null;
			WaitOnMain(() => (found = AttributeScreensTests.All<AdapterView>(view).SelectMany(list => Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt)).FirstOrDefault(shows)) != null);
			return found;
		}

		// that row tapped, or pressed long
		internal static void TapRow(View view, string text, bool longPress = false)
		{
			View row = Row(view, text);
			LayerScreensTests.Tap((AdapterView)row.Parent, row, longPress);
		}

		[Fact]
		public void ProjectListRefusesANewerProjectAndListsTheArchivesOfTheDownloadFolder() => AppProcess.Run(typeof(ProjectScreensTests), nameof(OpenScreens));

		public static void OpenScreens()
		{
			IProject active = Projects.Projects.First();
			App.Project = active;
			IProject newer = Projects.CreateProject("Newer", StorageType.Internal, active.SpatialReference, null);
			newer.StorageSystem.Execute("UPDATE GDB_Version SET Minor = ?", GDB_Version.MINOR_VERSION + 1);
			string downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
			Directory.CreateDirectory(Path.Combine(downloads, "Archives"));
			File.WriteAllBytes(Path.Combine(downloads, "Site.zip"), new byte[0]);

			// the project list, one row per project from its item template
			Show<ProjectManagementViewModel>();
			var list = Top<ProjectManagementView>();
			var projects = list.FindViewById<MvxListView>(Resource.Id.project_listview);
			var model = (ProjectManagementViewModel)list.DataContext;
			Assert.Equal(new[] { active.Name, newer.Name }.OrderBy(n => n), Enumerable.Range(0, projects.ChildCount).Select(i => Descendants(projects.GetChildAt(i)).OfType<TextView>().First(t => !(t is Button)).Text).OrderBy(n => n));
			// a tap on the newer project: refused with a message, the open project stays
			int position = model.Projects.IndexOf(model.Projects.Single(item => item.Project == newer));
			main.RunOnMainSync(() => projects.PerformItemClick(projects.GetChildAt(position), position, position));
			Assert.Equal(Strings.ProjectVersionMismatchMsg, ((ConfirmationDialogViewModel)Shown<ConfirmationDialogViewModel>().ViewModel).Message);
			Assert.Same(active, App.Project);
			Assert.False(newer.IsOpen());

			// the add item: where from, in the dialog's frame; the download folder lists the archive and the folder by their templates
			main.RunOnMainSync(() => list.MenuItemClickCommand(null));
			Dialog sources = Shown<ProjectManagementSelectSourceViewModel>().Dialog;
			var frame = sources.FindViewById<RelativeLayout>(Resource.Id.DialogCustomFrame);
			var sourceList = Descendants(frame).OfType<DataTemplateListView>().Single();
			int download = sourceList.ItemsSource.Cast<SelectableListViewItem>().ToList().FindIndex(item => item.Name == Strings.DownloadFolder);
			Assert.Equal(sourceList.ItemsSource.Cast<object>().Count(), sourceList.ChildCount);
			main.RunOnMainSync(() => sourceList.PerformItemClick(sourceList.GetChildAt(download), download, download));
			var archives = Top<ProjectArchiveDataListView>();
			var rows = Descendants(archives.Window.DecorView).OfType<MvxListView>().Single();
			Assert.IsType<ProjectArchiveDataListView.ProjectAchriveAdapter>(rows.Adapter);
			WaitOnMain(() => rows.ChildCount == 2);
			var templates = Enumerable.Range(0, rows.ChildCount).Select(i => ((MvxListItemView)rows.GetChildAt(i)).TemplateId).ToList();
			Assert.Contains(Resource.Layout.project_archive_data_directory_item, templates);
			Assert.Contains(Resource.Layout.project_archive_data_item, templates);
			// the empty archive is no project: its row says so and is off
			View site = null;
			WaitFor(() => AttributeScreensTests.All<TextView>(site = Row(archives.Window.DecorView, "Site")).Any(t => t.Text == Strings.ProjectItemNoZenoProject));
			Assert.False(AttributeScreensTests.Find<LinearLayout>(site).Enabled);
		}
	}
}
