using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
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
	public class AttributeScreensTests
	{
		static IZenoMobileApplication App => (IZenoMobileApplication)ZenoApp.GetInstance();

		// the screen the app opens next, once its start on the main thread has run
		static T Screen<T>(T previous = null) where T : Activity
		{
			WaitFor(() => Activity.CurrentActivity is T shown && shown != previous);
			new Instrumentation().RunOnMainSync(() => { });
			return (T)Activity.CurrentActivity;
		}

		// the content of the dialog the app shows over the top screen
		internal static View Dialog<T>() where T : MvxDialogFragment
		{
			Func<T> shown = () => Activity.CurrentActivity.FragmentManager.Fragments.OfType<T>().LastOrDefault(f => f.Dialog?.IsShowing == true);
			WaitFor(() => shown() != null);
			return shown().Dialog.Window.DecorView;
		}

		static IEnumerable<View> Children(ViewGroup group) => Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt);

		internal static IEnumerable<T> All<T>(View view) where T : View =>
			(view is T found ? new[] { found } : new T[0]).Concat(view is ViewGroup group ? Children(group).SelectMany(All<T>) : new T[0]);

		internal static T Find<T>(View view) where T : View => All<T>(view).FirstOrDefault();

		// a point layer with a field of each attribute kind and one feature, added to the open project's map
		static IFeatureObject AddPlots(out int layerIndex)
		{
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPoint;
			geoDef.SpatialReference = App.Project.SpatialReference;
			IFields fields = new FieldsClass();
			IField Add(IField field, string name, alrinorFieldType type, IDomain domain = null)
			{
				field.Name = name;
				field.Type = type;
				field.Domain = domain;
				fields.AddField(field);
				return field;
			}
			IContentDomain photo = new ContentDomainClass();
			photo.Type = alrinorContentDomainType.alrinorContentTypeImage;
			IListDomain kinds = new ListDomainClass(), uses = new ListDomainClass();
			kinds.AddItem("O", "Oak");
			kinds.AddItem("A", "Ash");
			uses.Type = alrinorListDomainType.alrinorListDomainMultiSelect;
			uses.AddItem("T", "Timber");
			uses.AddItem("F", "Fruit");
			Add(new FieldClass(), "Name", alrinorFieldType.alrinorFieldTypeString);
			Add(new FieldClass(), "Height", alrinorFieldType.alrinorFieldTypeDouble);
			Add(new FieldClass(), "Photo", alrinorFieldType.alrinorFieldTypeString, (IDomain)photo);
			Add(new FieldClass(), "Kind", alrinorFieldType.alrinorFieldTypeString, (IDomain)kinds);
			Add(new FieldClass(), "Uses", alrinorFieldType.alrinorFieldTypeString, (IDomain)uses);
			Add(new FieldClass(), "Seen", alrinorFieldType.alrinorFieldTypeDate);
			Add((IField)new SymbolFieldClass(), "Mark", alrinorFieldType.alrinorFieldTypeInteger);
			Add((IField)new ColorFieldClass(), "Colour", alrinorFieldType.alrinorFieldTypeInteger);
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(App.Project.GetPath(ProjectPathType.Root), null);
			IFeatureClass plots = workspace.CreateFeatureClass("Plots", geoDef, fields);
			var pt = new PointClass();
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, 8.5, 47.0);
			IFeatureObject plot = plots.CreateFeature();
			plot.Shape = pt;
			plot.SetValue(plot.Table.Fields.GetFieldIndex("Name"), "North");
			// its photo, in the project's pictures
			plot.SetValue(plot.Table.Fields.GetFieldIndex("Photo"), "north.jpg");
			System.IO.Directory.CreateDirectory(App.Project.GetPath(ProjectPathType.Images));
			System.IO.File.WriteAllBytes(App.Project.GetPath(ProjectPathType.Images) + "north.jpg", new byte[24]);
			plot.Save();
			var layer = (ILayer)new ShapefileLayerClass();
			((IFeatureLayer)layer).FeatureClass = plots;
			layer.Name = "Plots";
			App.Map.AddLayer(layer);
			layerIndex = App.Map.NumLayers - 1;
			return plot;
		}

		// the system's picture chooser the photo row opens; the test takes the photo with the camera it offers
		[Activity(Name = Intent.ActionChooser)]
		public class PictureChooser : Activity
		{
		}

		[Fact]
		public void APhotoTakenForAFeatureOfANewLayerIsStoredInItsPicture() => AppProcess.Run(typeof(AttributeScreensTests), nameof(TakePhoto));

		public static void TakePhoto()
		{
			LayerJobTests.OpenProject();
			var instrumentation = new Instrumentation();
			// a point layer made by the program, with its Picture field, and a tree in it
			LayerJobTests.CreateLayer("Trees", (int)alrinorGeometryType.alrinorGeometryPoint);
			var trees = (IFeatureLayer)Enumerable.Range(0, App.Map.NumLayers).Select(App.Map.GetLayer).Single(l => l.Name == "Trees");
			var map = EditorJobTests.ShowMap(App);
			IPoint at = map.ToMapPoint(300, 400);
			IFeatureObject tree = EditorJobTests.AddFeature(App, trees, at.X, at.Y);

			// the tree's attributes from its ring menu; a tap on the empty photo opens the chooser
			var editor = (Editor)App.Editor;
			EditorJobTests.OnMain(() => editor.ActivateFeature(tree, at, false));
			EditorJobTests.Until(() => editor.ActiveFeatures.Any());
			EditorJobTests.Tap(300, 400);
			EditorJobTests.Until(() => EditorJobTests.OverTheMap<ContextMenuView>(App).Any());
			EditorJobTests.OnMain(() => EditorJobTests.OverTheMap<ContextMenuView>(App).Single().MenuItems.Single(i => i.Text == Strings.MenuEditAttributes).OnClick());
			var attributes = LayerJobTests.Screen<EditAttributesViewModel>();
			EditAttributesView edit = Screen<EditAttributesView>();
			MvxFrameControl photo = All<MvxFrameControl>(edit.Window.DecorView).Single(row => row.DataContext is ImageAttributeViewModel);
			instrumentation.RunOnMainSync(() => photo.FindViewById<ImageView>(Resource.Id.attributeImage).PerformClick());

			// the camera it offers writes the photo where the app asks and answers OK
			PictureChooser chooser = Screen<PictureChooser>();
			var camera = (Intent)((IParcelable[])chooser.Intent.Extras.Get(Intent.ExtraInitialIntents)).Single();
			string taken = ((Android.Net.Uri)camera.GetParcelableExtra(MediaStore.ExtraOutput)).Path;
			System.IO.File.WriteAllBytes(taken, new byte[24]);
			instrumentation.RunOnMainSync(() =>
			{
				chooser.SetResult(Result.Ok);
				chooser.Finish();
			});
			Screen<EditAttributesView>();
			Assert.Equal(System.IO.Path.GetFileName(taken), ((ImageAttributeViewModel)photo.DataContext).ImageName);

			// OK stores the photo's file name in the tree's Picture column of the .dbf and closes the screen
			SensorJobTests.Press(edit.Window.DecorView, attributes.AcceptCancelMenubarViewModel.AcceptButtonText);
			byte[] dbf = System.IO.File.ReadAllBytes(System.IO.Path.Combine(App.Project.GetPath(ProjectPathType.Root), "Trees.dbf"));
			string stored = null;
			// the first record's columns follow the header and its deletion mark, in the order of the field descriptors
			for (int field = 32, column = BitConverter.ToInt16(dbf, 8) + 1; dbf[field] != 0x0D && stored == null; column += dbf[field + 16], field += 32)
				if (System.Text.Encoding.ASCII.GetString(dbf, field, 11).TrimEnd('\0') == "Picture")
					stored = System.Text.Encoding.ASCII.GetString(dbf, column, dbf[field + 16]).Trim();
			Assert.Equal(System.IO.Path.GetFileName(taken), stored);
			WaitFor(() => edit.IsFinishing);
		}

		[Fact]
		public void AttributeScreensFromTheMapAndTheLayerShowARowForEachAttributeKind() => AppProcess.Run(typeof(AttributeScreensTests), nameof(OpenAttributeScreens));

		public static void OpenAttributeScreens()
		{
			// past the licence gate: open the default project as the project list does
			App.Project = ((IProjectManagement)App).Projects.First();
			IFeatureObject plot = AddPlots(out int layerIndex);
			var instrumentation = new Instrumentation();
			var kinds = new[] { typeof(TextAttributeViewModel), typeof(NumberAttributeViewModel), typeof(ImageAttributeViewModel), typeof(ListAttributeViewModel),
				typeof(ListAttributeViewModel), typeof(DateTimeAttributeViewModel), typeof(SymbolAttributeViewModel), typeof(ColorAttributeViewModel) };

			// the plot's attributes, as its ring menu on the map opens them: one bound row per field, each from its kind's template
			var map = EditorJobTests.ShowMap(App);
			var editor = (Editor)App.Editor;
			EditorJobTests.OnMain(() => editor.ActivateFeature(plot, (IPoint)plot.Shape, false));
			EditorJobTests.Until(() => editor.ActiveFeatures.Any());
			int x, y;
			map.FromMapPoint((IPoint)plot.Shape, out x, out y);
			EditorJobTests.Tap(x, y);
			EditorJobTests.Until(() => EditorJobTests.OverTheMap<ContextMenuView>(App).Any());
			EditorJobTests.OnMain(() => EditorJobTests.OverTheMap<ContextMenuView>(App).Single().MenuItems.Single(i => i.Text == Strings.MenuEditAttributes).OnClick());
			EditAttributesView edit = Screen<EditAttributesView>();
			List<MvxFrameControl> rows = null;
			instrumentation.RunOnMainSync(() => rows = Children(edit.FindViewById<LinearLayout>(Resource.Id.ListContainer)).Cast<MvxFrameControl>().ToList());
			Assert.Equal(kinds, rows.Select(row => row.DataContext.GetType()));
			Assert.All(rows, row => Assert.NotNull(row.FindViewById<ImageButton>(Resource.Id.settingsButton)));
			Assert.NotNull(rows[2].FindViewById<ImageView>(Resource.Id.attributeImage).Bitmap);
			// a list's button opens its choices: a tap on one kind takes it, the uses ticked are taken with OK; each row then shows its values
			foreach (var (row, chosen) in new[] { (rows[3], new[] { "Ash" }), (rows[4], new[] { "Timber", "Fruit" }) })
			{
				instrumentation.RunOnMainSync(() => Find<Button>(row).PerformClick());
				View choices = Dialog<ALRINOR.Zeno.SurveyEngines.MultipleSelectionListDialogView>();
				instrumentation.RunOnMainSync(() =>
				{
					foreach (CompoundButton choice in All<CompoundButton>(choices).Where(c => chosen.Contains(c.Text)))
						choice.PerformClick();
					All<Button>(choices).FirstOrDefault(b => !(b is CompoundButton))?.PerformClick();
				});
				instrumentation.WaitForIdleSync();
				Assert.Equal(chosen, All<TextView>(Find<MvxLinearLayout>(row)).Select(t => t.Text));
			}
			instrumentation.RunOnMainSync(() => edit.Finish());

			// the layer's attribute schema, as the layer settings open it: a row per field
			LayerAttributes.ShowLayerAttributesViewForLayer(App.Map.GetLayer(layerIndex), layerIndex.ToString());
			LayerAttributesFeatureView schema = Screen<LayerAttributesFeatureView>();
			instrumentation.RunOnMainSync(() => Assert.Equal(plot.Table.Fields.NumFields, Find<DraggableListView>(schema.Window.DecorView).ChildCount));

			// adding an automatic attribute: the type list, its definition screen and its settings dialog
			var types = new[] { FeatureAttributeType.Text, FeatureAttributeType.Number, FeatureAttributeType.Photo, FeatureAttributeType.DateTime, FeatureAttributeType.List, FeatureAttributeType.Auto };
			((LayerAttributesBaseViewModel)schema.DataContext).AddAttributeCommand.Execute(null);
			var typeList = Find<MvxListView>(Dialog<FeatureSchemeAttributeEditorView>());
			instrumentation.RunOnMainSync(() => Assert.Equal(types.Length, typeList.ChildCount));
			int auto = Array.IndexOf(types, FeatureAttributeType.Auto);
			instrumentation.RunOnMainSync(() => typeList.PerformItemClick(typeList.GetChildAt(auto), auto, 0));
			FeatureSchemeAttributeBaseView definition = Screen<FeatureSchemeAttributeBaseView>();
			Assert.Equal(FeatureAttributeType.Auto, definition.ViewModel.SelectedDataType.Value);
			instrumentation.RunOnMainSync(() => Find<Button>(definition.Window.DecorView).PerformClick());
			View settings = Dialog<FeatureSchemeAttributeBaseDialog>();
			Assert.Equal(1, settings.FindViewById<FrameLayout>(Resource.Id.View).ChildCount);
			// each automatic kind a point layer offers shows its own settings in the placeholder
			var automated = (FeatureSchemeAttributeAutomatedEditorViewModel)definition.ViewModel.GetConfigurationDialog();
			var placeHolder = settings.FindViewById<MvxFrameControl>(Resource.Id.PlaceHolderView);
			foreach (var kind in automated.AutoFieldTypes)
			{
				instrumentation.RunOnMainSync(() => automated.SelectedAutoFieldType = kind);
				Assert.Equal(1, placeHolder.ChildCount);
				// a date kind offers its formats
				if (kind.Value == AutoFieldUiType.CreationDate || kind.Value == AutoFieldUiType.ModificationDate)
					Assert.True(Find<MvxSpinner>(placeHolder).Adapter.Count > 0);
			}
			// a creation date accepted in the dialog and on the definition screen joins the layer's fields
			instrumentation.RunOnMainSync(() =>
			{
				automated.SelectedAutoFieldType = automated.AutoFieldTypes.Single(kind => kind.Value == AutoFieldUiType.CreationDate);
				All<Button>(settings).First().PerformClick();
				definition.ViewModel.AliasName = definition.ViewModel.DatabaseName = "No";
				definition.ViewModel.IsHeritable = true;
				All<Button>(definition.Window.DecorView).Reverse().Skip(1).First().PerformClick();
			});
			Screen<LayerAttributesFeatureView>();
			IFields schemaFields = plot.Table.Fields;
			IField created = schemaFields.GetField(schemaFields.GetFieldIndex("No"));
			Assert.Equal(alrinorObjectModificationEvent.alrinorOnObjectCreated, cast<IAutoDateField>.obj(created).EventType);
			Assert.True(cast<IField2>.obj(created).IsHeritable());
		}
	}
}
