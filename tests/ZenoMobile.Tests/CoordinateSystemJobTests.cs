using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.ZenoMobile;
using Android.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;
using static ZenoMobile.Tests.LayerJobTests;
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;

namespace ZenoMobile.Tests
{
	/// <summary>The coordinate-system jobs inside the started app, on the catalogue its start installs.</summary>
	public class CoordinateSystemJobTests
	{
		/// <summary>The coordinate-system page as a caller opens it, for the given system and no transformation.</summary>
		internal static SpatialReferenceViewModel Page(ISpatialReference spatialReference)
		{
			var bundle = new MvxBundle();
			bundle.Data[SpatialReferenceViewModel.Param_SpatialReference] = new SpatialReferenceFactoryClass().SaveSpatialReferenceToString(spatialReference);
			bundle.Data[SpatialReferenceViewModel.Param_DatumTransformation] = "";
			MvxExtensions.ShowViewModel<SpatialReferenceViewModel>(bundle);
			return Screen<SpatialReferenceViewModel>();
		}

		/// <summary>The content of the screen on top.</summary>
		internal static View Shown => Activity.CurrentActivity.Window.DecorView;

		/// <summary>The list of the screen or dialog.</summary>
		static ListView List(View view) => AttributeScreensTests.Find<MvxListView>(view);

		static void Click(View view) => EditorJobTests.OnMain(() => view.PerformClick());

		/// <summary>Taps the OK button of the screen or dialog.</summary>
		internal static void Ok(View view) => Click(AttributeScreensTests.Find<Button>(view.FindViewById(ALRINOR.Zeno.SurveyEngines.Resource.Id.rlDialogButtonHolder)));

		/// <summary>Chooses the system on the coordinate-system page on top from the catalogue, as the user does: a tap on the page's
		/// system row, the recent systems' catalogue entry, a tap on each row of the path; returns the page's content.</summary>
		internal static View ChooseFromCatalogue(SpatialReferenceViewModel page, params string[] path)
		{
			View screen = Shown;
			LayerScreensTests.TapRow(List(screen), page.SpatialReference.Name);
			Screen<LastUsedCoordinateSystemDialogViewModel>().AddDataSources[Strings.PredefinedCoordinateSystems].Execute(null);
			ListView catalogue = List(AttributeScreensTests.Dialog<CoordinateSystemSelectionView>());
			foreach (string name in path)
				LayerScreensTests.TapRow(catalogue, name);
			LayerScreensTests.Row(List(screen), path.Last());
			return screen;
		}

		/// <summary>Waits for the page's result, published when it closes.</summary>
		static object[] Result(Action close)
		{
			object[] result = null;
			var done = new ManualResetEventSlim();
			MvxSubscriptionToken token = Mvx.Resolve<IMvxMessenger>().Subscribe<MvxNotificationMessage>(m =>
			{
				if (m.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
				{
					result = (object[])m.Parameters;
					done.Set();
				}
			});
			close();
			Assert.True(done.Wait(10000));
			return result;
		}

		[Fact]
		public void SystemChosenFromTheCatalogueIsThePagesResultAndItsInfoListsItsProjection() => AppProcess.Run(typeof(CoordinateSystemJobTests), nameof(ChooseBody));

		public static void ChooseBody()
		{
			OpenProject();
			var page = Page(CoordUtil.GetGeographicCoordinateSystemForWGS84());
			View screen = ChooseFromCatalogue(page, "UTM", "WGS 84 North", "WGS 84 / UTM zone 32N");

			// the system row's info button: its zone, hemisphere, central meridian and scale
			Click(AttributeScreensTests.Find<ImageButton>(LayerScreensTests.Row(List(screen), "WGS 84 / UTM zone 32N")));
			string info = string.Join("\n", AttributeScreensTests.All<TextView>(AttributeScreensTests.Dialog<CoordinateSystemInfoView>()).Select(t => t.Text));
			foreach (string line in new[] { $"{Strings.InfoZoneNumber}: 32", $"{Strings.InfoHemisphere}: {Strings.InfoHemisphereNorth}",
				$"{Strings.InfoCentralMeridian}: {9.0.ToString("F6")}", $"{Strings.InfoScale}: {0.9996.ToString("F6")}" })
				Assert.Contains(line, info);

			object[] result = Result(() => Ok(screen));
			Assert.Equal(DialogViewResult.OK, result[0]);
			Assert.Equal("WGS 84 / UTM zone 32N", ((ISpatialReference)result[1]).Name);
		}
	
		[Fact]
		public void BursaWolfTransformationCreatedAndChosenOnThePageIsTheOneTheNewProjectKeepsAndAMissingGridFileIsRefused() => AppProcess.Run(typeof(CoordinateSystemJobTests), nameof(TransformationBody));

		public static void TransformationBody()
		{
			OpenProject();
			// the new-project screen as the drawer opens it; its coordinate-system row, ED50 from the catalogue
			var bundle = new MvxBundle();
			bundle.Data.Add(ProjectAddEditViewModelBase.BundlePrameters.AutoActivate, true.ToString());
			new Android.App.Instrumentation().RunOnMainSync(() => MvxExtensions.ShowViewModel<ProjectAddViewModel>(bundle));
			var add = Screen<ProjectAddViewModel>();
			add.SelectCoordinateSystem.Execute(null);
			var page = Screen<SpatialReferenceViewModel>();
			View screen = ChooseFromCatalogue(page, "Geographic", "ED50");
			ISpatialReference ed50 = page.SpatialReference;
			Assert.Equal("ED50", ed50.Name);
			LayerScreensTests.TapRow(List(screen), Strings.Transformation);
			var list = Screen<DatumTransformationSelectionViewModel>();
			View listScreen = Shown;
			ListView transformations = List(listScreen);

			// the list's Create item opens the editor, which tells the direction of its parameters; the user types into its fields and presses OK
			new Android.App.Instrumentation().RunOnMainSync(() => Android.App.Activity.CurrentActivity.OptionsMenu.PerformIdentifierAction(1, 0));
			var edit = Dialog<DatumTransformationEditViewModel>();
			var dialog = AttributeScreensTests.Dialog<DatumTransformationEditView>();
			Assert.Contains(AttributeScreensTests.All<TextView>(dialog), t => t.Text == $"(WGS84 to {ed50.Datum.Name})");
			void Type(int id, string text) => EditorJobTests.OnMain(() => dialog.FindViewById<Android.Widget.EditText>(id).Text = text);
			string error = null;
			edit.OnError += message => error = message;
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etTransName, "ED50 grid");
			EditorJobTests.OnMain(() => AttributeScreensTests.Find<Android.Widget.CheckBox>(dialog).Checked = true);
			Ok(dialog);
			Assert.Equal(ALRINOR.Zeno.SurveyEngines.Strings.MsgEnterCscsFile, error);
			Assert.DoesNotContain(list.Items, i => i.Name == "ED50 grid");

			// without the grid, as a Bursa-Wolf shift; a wrong character typed first is not taken
			EditorJobTests.OnMain(() => AttributeScreensTests.Find<Android.Widget.CheckBox>(dialog).Checked = false);
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etTransName, "ED50 site");
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etXtrans, "x");
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etXtrans, "-87");
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etYtrans, "-98");
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etZtrans, "-121");
			Ok(dialog);

			// another one picked by a tap on its row, then the new one again, edited from its row's button
			LayerScreensTests.TapRow(transformations, "ED50 to WGS 84 (23)");
			Assert.True(AttributeScreensTests.Find<RadioButton>(LayerScreensTests.Row(transformations, "ED50 to WGS 84 (23)")).Checked);
			LayerScreensTests.TapRow(transformations, "ED50 site");
			Click(AttributeScreensTests.Find<ImageButton>(LayerScreensTests.Row(transformations, "ED50 site")));
			dialog = AttributeScreensTests.Dialog<DatumTransformationEditView>();
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etZtrans, "-120");
			Ok(dialog);

			// applied on the list, then on the page: the new project keeps it, with its parameters
			Ok(listScreen);
			AppProcess.WaitFor(() => page.DatumTransformation?.Name == "ED50 site");
			Result(() => Ok(screen));
			add.ProjectName = "Site";
			add.AcceptCommand.Execute(null);
			var app = (IZenoMobileApplication)ZenoApp.GetInstance();
			Assert.Equal("Site", app.Project.Name);
			var stored = new Project(app.Project.GetPath(ProjectPathType.Root), null);
			Assert.Equal("ED50", stored.SpatialReference.Name);
			Assert.Equal("ED50 site", stored.DatumTransformation.Name);
			((IBursaWolfTransformation)stored.DatumTransformation).GetParameters(out double dx, out double dy, out double dz, out _, out _, out _, out _);
			Assert.Equal((-87.0, -98.0, -120.0), (dx, dy, dz));
		}

		[Fact]
		public void ShiftTypedInFeetIsKeptInMetersWhenOkIsPressedAgainAfterAMissingGridFile() => AppProcess.Run(typeof(CoordinateSystemJobTests), nameof(FeetTransformationBody));

		public static void FeetTransformationBody()
		{
			OpenProject();
			((UnitSettings)ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name)).UnitOfLength = new ScalarReferenceFactoryClass().GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitInternationalFeet);
			var page = Page(CoordUtil.GetGeographicCoordinateSystemForWGS84());
			View screen = ChooseFromCatalogue(page, "Geographic", "ED50");
			LayerScreensTests.TapRow(List(screen), Strings.Transformation);
			Screen<DatumTransformationSelectionViewModel>();
			new Android.App.Instrumentation().RunOnMainSync(() => Android.App.Activity.CurrentActivity.OptionsMenu.PerformIdentifierAction(1, 0));
			var edit = Dialog<DatumTransformationEditViewModel>();
			var dialog = AttributeScreensTests.Dialog<DatumTransformationEditView>();
			void Type(int id, string text) => EditorJobTests.OnMain(() => dialog.FindViewById<Android.Widget.EditText>(id).Text = text);
			string error = null;
			edit.OnError += message => error = message;
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etTransName, "ED50 feet");
			Type(ALRINOR.Zeno.SurveyEngines.Resource.Id.etXtrans, "100");
			// OK with the grid on and no grid file is refused; the user turns the grid off and presses OK again
			EditorJobTests.OnMain(() => AttributeScreensTests.Find<Android.Widget.CheckBox>(dialog).Checked = true);
			Ok(dialog);
			Assert.Equal(ALRINOR.Zeno.SurveyEngines.Strings.MsgEnterCscsFile, error);
			EditorJobTests.OnMain(() => AttributeScreensTests.Find<Android.Widget.CheckBox>(dialog).Checked = false);
			Ok(dialog);
			((IBursaWolfTransformation)edit.DatumTransformation).GetParameters(out double dx, out _, out _, out _, out _, out _, out _);
			Assert.Equal(30.48, dx, 6);
		}
	
		[Fact]
		public void GeoidChosenForTheSystemIsNoneThePredefinedModelOrAModelFile() => AppProcess.Run(typeof(CoordinateSystemJobTests), nameof(GeoidBody));

		public static void GeoidBody()
		{
			OpenProject();
			var page = Page(new SpatialReferenceFactoryClass().GetSpatialReferenceSet("UTM/WGS 84 North").GetSpatialReferenceByName("WGS 84 / UTM zone 32N"));
			ListView rows = List(Shown);
			// the geoid row's button opens the choice, where the option is tapped
			View Choose(string option)
			{
				Click(AttributeScreensTests.Find<ImageButton>(LayerScreensTests.Row(rows, Strings.GeoidModel)));
				View geoid = AttributeScreensTests.Dialog<GeoidSelectionView>();
				Click(AttributeScreensTests.All<RadioButton>(geoid).Single(r => r.Text == option));
				return geoid;
			}

			Ok(Choose(Strings.PredefinedGeoid));
			Assert.NotNull(page.SpatialReference.Datum.Geoid.GeoidModel);
			LayerScreensTests.Row(rows, Strings.GeoidModel, Strings.PredefinedGeoid);

			Ok(Choose(Strings.None));
			Assert.Null(page.SpatialReference.Datum.Geoid);
			LayerScreensTests.Row(rows, Strings.GeoidModel, Strings.None);

			// a model file in the geoid folder (a 2 x 2 grid in the GTX layout of the .gem models), picked from its list
			Directory.CreateDirectory(CoordUtil.GetGeoidModelPath());
			using (var w = new BinaryWriter(File.Create(CoordUtil.GetGeoidModelPath() + "Site.gem")))
			{
				void Big(byte[] b) { Array.Reverse(b); w.Write(b); }
				foreach (double d in new[] { 45.0, 5.0, 5.0, 5.0 })
					Big(BitConverter.GetBytes(d));
				Big(BitConverter.GetBytes(2));
				Big(BitConverter.GetBytes(2));
				foreach (float n in new[] { 40f, 42f, 44f, 46f })
					Big(BitConverter.GetBytes(n));
			}
			// the file option opens the list of files
			View custom = Choose(Strings.GeoidFile);
			var files = Dialog<SelectionListDialogViewModel>();
			files.SelectedItem = files.Items.Single(i => i.Name == "Site.gem");
			files.Apply.Execute(null);
			Ok(custom);
			Assert.Equal(CoordUtil.GetGeoidModelPath() + "Site.gem", page.SpatialReference.Datum.Geoid.GeoidModel.Dataset);
		}
	
		internal const string Dataset = @"<?xml version=""1.0"" encoding=""utf-8""?>
<CrdSys><Set name=""Site"">
<GeographicCoordinateSystem name=""Site ED50"" code=""0"" xyUnit=""502"" zUnit=""101"" primeMeridian=""0""><Datum name=""European Datum 1950"" code=""6230""><Ellipsoid name=""International 1924"" code=""7022"" a=""6378388.0"" f=""0.003367003367003367""/></Datum></GeographicCoordinateSystem>
<BursaWolfTransformation name=""Site ED50 to WGS 84"" code=""0"" direction=""1"" heightKind=""1"" dx=""-87"" dy=""-98"" dz=""-121"" rx=""0"" ry=""0"" rz=""0"" ppm=""0""><Datum name=""World Geodetic System 1984 ensemble"" code=""6326"" role=""1""><Ellipsoid name=""WGS 84"" code=""7030"" a=""6378137.0"" f=""0.0033528106647474805""/></Datum><Datum name=""European Datum 1950"" code=""6230"" role=""2""><Ellipsoid name=""International 1924"" code=""7022"" a=""6378388.0"" f=""0.003367003367003367""/></Datum></BursaWolfTransformation>
</Set></CrdSys>";

		[Fact]
		public void DatasetPickedFromTheDownloadsJoinsTheRecentSystemsOnceWithItsTransformation() => AppProcess.Run(typeof(CoordinateSystemJobTests), nameof(ImportDatasetBody));

		public static void ImportDatasetBody()
		{
			OpenProject();
			string downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
			Directory.CreateDirectory(downloads);
			// the dataset with a hundred further systems of the site
			string gcs = Dataset.Split('\n')[2];
			File.WriteAllText(Path.Combine(downloads, "Site.dat"), Dataset.Replace("</Set>", string.Concat(Enumerable.Range(1, 100).Select(n => gcs.Replace("Site ED50", "Site ED50 " + n) + "\n")) + "</Set>"));

			var page = Page(CoordUtil.GetGeographicCoordinateSystemForWGS84());
			page.ItemClicked.Execute(page.Items[0]);
			var recent = Screen<LastUsedCoordinateSystemDialogViewModel>();
			// the import publishes its message once, when done
			int published = 0;
			var imported = new CountdownEvent(1);
			MvxSubscriptionToken token = Mvx.Resolve<IMvxMessenger>().Subscribe<TRFSETDatImportedMessage>(_ => { Interlocked.Increment(ref published); if (!imported.IsSet) imported.Signal(); });
			recent.AddDataSources[ALRINOR.Zeno.AppCore.Strings.DownloadFolder].Execute(null);
			var list = Screen<DataListViewModel>();
			DataListViewModelBase.DataItem file = null;
			Assert.True(SpinWait.SpinUntil(() => (file = list.Items.ToList().FirstOrDefault(i => i.Name.StartsWith("Site"))) != null, 10000));
			list.SelectDataSource.Execute(file);
			Assert.True(imported.Wait(30000));
			// the recent systems list, loaded again on each announcement and as it shows again, lists each system once
			int listed = 0;
			AppProcess.WaitFor(() =>
			{
				int before = recent.Items.Count;
				Thread.Sleep(1000);
				new Android.App.Instrumentation().WaitForIdleSync();
				return before >= 102 && (listed = recent.Items.Count) == before;
			});
			Assert.Equal(102, listed);
			Assert.Equal(102, recent.Items.Select(i => i.Name).Distinct().Count());
			Assert.Equal(1, published);

			var factory = new SpatialReferenceFactoryClass();
			ISpatialReference site = factory.GetSpatialReferenceSet("").GetSpatialReferenceByName("Site ED50");
			Assert.NotNull(site);
			IEnumDatumTransformation transformations = factory.GetDatumTransformationSet(site.Datum).GetDatumTransformations();
			IDatumTransformation t;
			while ((t = transformations.Next()) != null && t.Name != "Site ED50 to WGS 84") { }
			Assert.NotNull(t);
		}
	}
}
