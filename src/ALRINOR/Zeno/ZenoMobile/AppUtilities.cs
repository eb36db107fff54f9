/*
 * Holds static helpers for the Android mobile client. Path constants and folder lookups build
 * locations under the app data folder. Android UI helpers draw small bitmaps, convert between dp
 * and px, and prompt the user to turn on location access. Map helpers find, order and insert
 * feature layers by geometry type. A second group maps geodatabase fields and domains to attribute
 * view models, attribute types, convertible types and localized display strings. GetHeader reads a
 * cloud file's header from a partial download on a background task. CreateCleanedProject copies a
 * project's feature layers into a new project and realigns the stored object ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.IoC;
using Shape = ALRINOR.Zeno.Geometry.IGeometry;
using Path = System.IO.Path;

namespace ALRINOR.Zeno.ZenoMobile
{
  internal static class AppUtilities
  {
    #region constants

    /// <summary>
    /// Folder names relative to the root path. All of them end in a slash except MAP_CACHE_FOLDER,
    /// so MAP_CACHE_PATH and GetMapCacheFolder return a path with no trailing separator, and
    /// callers must add one before appending a file name.
    /// </summary>
    public const string HELP_FOLDER = "Help/";
    public const string ARCHIVE_FOLDER = "Archive/";
    public const string SETTINGS_FOLDER = "Settings/";
    public const string MAP_CACHE_FOLDER = "Map/Cache";

    public const string SETTINGS_FILE = "ZenoMobileSettings.cfg";

    /// <summary>
    /// Relative to SysUtil.ApplicationDataFolder. The trailing slash lets the combined constants
    /// below be formed by plain string concatenation.
    /// </summary>
    public const string ZENO_ROOT_PATH = "Alrinor Geosystems/Zeno/";
    /// <summary>
    /// Character class of backslash, slash, colon, asterisk, question mark, double quote, angle
    /// brackets and pipe. The trailing plus makes one match cover a whole run of such characters,
    /// so a replace turns each run into a single replacement.
    /// </summary>
    public const string REGEX_INVALID_FILENAME_CHARS = @"[\\/:*?""<>|]+";
    

    /// <summary>
    /// Compile-time concatenations of the root path and a folder name, so a change to
    /// ZENO_ROOT_PATH moves all of them together.
    /// </summary>
    public const string ARCHIVE_PATH = ZENO_ROOT_PATH + ARCHIVE_FOLDER;
    public const string SETTINGS_PATH = ZENO_ROOT_PATH + SETTINGS_FOLDER;
    public const string HELP_PATH = ZENO_ROOT_PATH + HELP_FOLDER;
    public const string MAP_CACHE_PATH = ZENO_ROOT_PATH + MAP_CACHE_FOLDER;

    /// <summary>
    /// A static field rather than a const, because it is computed by a method call. It is evaluated
    /// once, when the class is first initialized, so later changes to the download folder are not
    /// reflected here.
    /// </summary>
    public static string DROPBOX_FOLDER = GetDownloadFolder() + "Dropbox/";

    /// <summary>
    /// Read from the string resources once, at static initialization, and not re-read afterwards.
    /// </summary>
    public static string NOTIFY_TITLE_GNSS = Strings.SetCatGNSS;
    public static string NOTIFY_TITLE_RTK = Strings.SetRealtime;
    /// <summary>
    /// Notification ids. Each kind of notification has its own value, so posting one does not
    /// replace another kind.
    /// </summary>
    public const int ProjectUploadNotificationId = 10001;
    public const int ProjectResumeNotificationId = 10002;
    public const int LayerUploadNotificationId = 10003;
    public const int LayerResumeNotificationId = 10004;
    public const int ProjectUploadProgressNotificationId = 10007;
    public const int ExternalStorageMountingMessageId = 10008;
    public const int ExternalStorageMemoryLowId = 10009;
    public const int InternalStorageMemoryLowId = 10010;
    public const int LicenseNotificationId = 10012;
    public const int CompassAccuracyNotificationId = 10013;

    /// <summary>
    /// Four-digit year, month and day, an underscore, then 24-hour hours, minutes and seconds.
    /// CreateCleanedProject appends this timestamp to the source project name to make the copy's
    /// name distinct.
    /// </summary>
    public const string ExportFileExtensionDateFormat = "yyyyMMdd_HHmmss";
    public const string EXPORT_KML = "KML";
    public const string EXPORT_ASCII = "ASCII";
    public const string EXPORT_SHAPE = "Shapefile";

    /// <summary>
    /// Restricts the project name.
    /// </summary>
    public const int PROJECT_MAX_LENGTH = 20;
    /// <summary>
    /// Same character set as REGEX_INVALID_FILENAME_CHARS, written with extra escaping and without
    /// the plus, so each forbidden character is one match.
    /// </summary>
    public const string PROJECT_NAME_REGEX = "[\\\\/:\\*\\?\"<>\\|]";

    /// <summary>
    /// Logger named after the declaring type, resolved through reflection while static fields are
    /// initialized.
    /// </summary>
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    #endregion

    #region static functions

    /// <summary>
    /// Maps the two known sensor types to fixed display names. Every other sensor type yields the
    /// localized Unknown string.
    /// </summary>
    public static string GetAntennanName(GNSSSensorType eSensorType)
    {
      string strAntenna = Strings.Unknown;
      switch (eSensorType)
      {
        case GNSSSensorType.GG02plus:
          strAntenna = "GG02 Plus";
          break;
        case GNSSSensorType.GG03:
          strAntenna = "GG03";
          break;
      }
      return strAntenna;
    }

    public static void AskUserToSwichOnGPS(Context context)
    {
      // Android dialogs must be built and shown on the UI thread, so the whole dialog setup is
      // posted to the main thread dispatcher. This makes the method callable from background GNSS
      // code.
      MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
          () =>
          {
            AlertDialog.Builder builder0 = new AlertDialog.Builder(context);
            builder0.SetTitle(ALRINOR.Zeno.SurveyEngines.Strings.GNSS);
            builder0.SetIcon(ALRINOR.Zeno.AppCore.Resource.Drawable.ic_action_warning);
            builder0.SetMessage(ALRINOR.Zeno.SurveyEngines.Strings.SwitchOnLocAccess);
            // The negative button has an empty handler, so choosing No only closes the dialog.
            builder0.SetNegativeButton(ALRINOR.Zeno.SurveyEngines.Strings.No, delegate (object sender, DialogClickEventArgs eventargs) { });
            builder0.SetPositiveButton(ALRINOR.Zeno.SurveyEngines.Strings.Yes, delegate (object sender, DialogClickEventArgs eventargs)
            {
              // Opens the system location-source settings screen, where the user can enable
              // location; the app is not told the outcome.
              var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
              context.StartActivity(intent);
            });
            AlertDialog builder = builder0.Create();
            builder.Show();
          });
    }

    /// <summary>
    /// Returns an image name for a layer's list icon. The default name applies when no branch
    /// matches, and also when an exception is logged before any branch assigned a value.
    /// </summary>
    public static string GetLayerSymbolImage(ILayer layer)
    {
      string strLayerIcon = "About";

      try
      {
        ISymbol symbol = null;
        // Branch order matters: an object that casts to several layer interfaces takes the first
        // matching branch. For example, IVirtualCadLayer is tested before ICadLayer.
        if (trycast<IFeatureLayer>.obj(layer))
        {
          symbol = ((IFeatureLayer)layer).Symbol;
          // GetImageName(false) is tried first; a null result falls back to GetImageName(true).
          strLayerIcon = symbol.GetImageName(false);
          if (strLayerIcon == null)
            strLayerIcon = symbol.GetImageName(true);
        }
        else if (trycast<IOpenStreetMapLayer>.obj(layer))
          strLayerIcon = "Layer_Osm";
        else if (trycast<ICadDrawingLayer>.obj(layer))
          strLayerIcon = "Layer_Cad";
        else if (trycast<IVirtualCadLayer>.obj(layer))
        {
          symbol = ((IVirtualCadLayer)layer).Symbol;
          strLayerIcon = symbol.GetImageName(false);
        }
        else if (trycast<ICadLayer>.obj(layer))
        {
          symbol = ((ICadLayer)layer).Symbol;
          strLayerIcon = symbol.GetImageName(false);
        }
        else if (trycast<IWebMapServiceLayer>.obj(layer) || trycast<IWebMapLayer>.obj(layer))
        {
          // A web map layer with one specific name gets its own icon; all other web map layers
          // share the generic one.
          if (layer.Name == "Hexagon Imagery Program")
            strLayerIcon = "Layer_Hexagon";
          else
            strLayerIcon = "Layer_Wms";
        }

        // Covers the CAD branches, which call GetImageName(false) only. If that gave null and a
        // symbol was found, the true variant is used instead.
        if (strLayerIcon == null && symbol != null)
          strLayerIcon = symbol.GetImageName(true);
      }
      catch (Exception exp)
      {
        log.Error(null,exp);
      }

      return strLayerIcon;
    }

    /// <summary>
    /// Returns a square filled with one ARGB color, sized 40 dp; at density 2.0 that is 80 by 80
    /// px.
    /// </summary>
    public static Bitmap GetColorImage(int nARGB)
    {
      // Preloaded fallback: if creating or drawing the bitmap throws, the swallowed exception
      // leaves the app icon as the result.
      Bitmap img = SysUtil.GetImage(Resource.Drawable.icon);
      try
      {
        int nWidth = (int)(40 * Resources.System.DisplayMetrics.Density);
        int nHeight = (int)(40 * Resources.System.DisplayMetrics.Density);
        img = Bitmap.CreateBitmap(nWidth, nHeight, Bitmap.Config.Argb8888);
        Canvas canvas = new Canvas(img);
        Paint paint = new Paint();
        paint.SetStyle(Paint.Style.Fill);
        // The int is taken as packed ARGB, so the alpha byte controls the fill's transparency.
        paint.Color = new Android.Graphics.Color(nARGB);
        Rect rect = new Rect(0, 0, nWidth, nHeight);
        canvas.DrawRect(rect, paint);
      }
      catch { }

      return img;
    }

    /// <summary>
    /// Draws text centred on a bitmap. The bitmap is a fixed 40 by 40 px, but the text size scales
    /// with density (15 times density px), so the same text fills more of the bitmap on denser
    /// screens.
    /// </summary>
    public static Bitmap GetBitmapFromText(String text)
    {
      float scale = Application.Context.Resources.DisplayMetrics.Density;
      Bitmap bitMap = Bitmap.CreateBitmap(40, 40, Bitmap.Config.Argb8888);

      Canvas canvas = new Canvas(bitMap);

      Paint paint = new Paint(PaintFlags.AntiAlias);
      paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
      paint.Color = Android.Graphics.Color.Black;
      paint.TextSize = (int)(15 * scale);
      paint.SetShadowLayer(1f, 0f, 1f, Android.Graphics.Color.White);

      Rect bounds = new Rect();
      paint.GetTextBounds(text, 0, text.Length, bounds);

      // Horizontal centring: (40 - text width) / 2. DrawText takes the baseline as y, so adding
      // half the text height to half the bitmap height moves the glyphs down until they sit
      // vertically centred.
      int x = (bitMap.Width - bounds.Width()) / 2;
      int y = (bitMap.Height + bounds.Height()) / 2;

      canvas.DrawText(text, x, y, paint);
      return bitMap;
    }

    /// <summary>
    /// Truncates toward zero. At density 1.5, 10 dp gives 15 px and 3 dp gives 4 px, not 4.5 px.
    /// </summary>
    public static int DpToPx(int dp)
    {
      return (int)(dp * Resources.System.DisplayMetrics.Density);
    }

    /// <summary>
    /// The inverse of DpToPx, also truncating, so a round trip can lose a unit. At density 1.5, 4
    /// px gives 2 dp, which converts back to 3 px.
    /// </summary>
    public static int PxToDp(int px)
    {
      return (int)(px / Resources.System.DisplayMetrics.Density);
    }

    /// <summary>
    /// Gets the feature layer overlay that can be null
    /// </summary>
    public static IFeatureLayer GetFeatureLayer(int layerIndex)
    {
      IFeatureLayer layer = null;
      // Null when there is no mobile application instance or the index is past the end. The result
      // is also null when the layer at that index does not cast to IFeatureLayer.
      ILayer currentLayer = GetLayer(layerIndex);

      if (currentLayer != null && ((ComObjectRoot)currentLayer).TryCast<IFeatureLayer>())
        layer = (IFeatureLayer)currentLayer;

      return layer;
    }

    public static ILayer GetLayer(int layerIndex)
    {
      IZenoMobileApplication app = ZenoApp.GetInstance() as IZenoMobileApplication;

      // Only the upper bound is checked here. Callers pass a non-negative index.
      if (app != null && app.Map.NumLayers > layerIndex)
        return app.Map.GetLayer(layerIndex);
      else
        return null;
    }

    /// <summary>
    /// The folder getters concatenate strings without checking that the folders exist.
    /// </summary>
    public static string GetZenoFolder()
    {
      return SysUtil.ApplicationDataFolder + ZENO_ROOT_PATH;
    }

    public static string GetHelpFolder()
    {
      return SysUtil.ApplicationDataFolder + HELP_PATH;
    }

    public static string GetMapCacheFolder()
    {
      return SysUtil.ApplicationDataFolder + MAP_CACHE_PATH;
    }

    /// <summary>
    /// Gets the download folder. ATTENTION: DO NOT USE INCOMING FILES HERE AT UPDATING THUS APP MAY BE CRASHED AT RESTARTING APP!!!
    /// </summary>
    public static string GetDownloadFolder()
    {
      return Zeno.AppCore.AppUtilities.GetDownloadFolder();
    }

    /// <summary>
    /// Gets the cache folder that is similar to the downloads folder but does not require small device storage capacity.
    /// </summary>
    public static string GetCacheFolder()
    {
      // Uses the map activity's app-private cache directory. If there is no map activity, or it is
      // not a Context, the download folder is used instead.
      var context = ((IZenoMobileApp)ZenoApp.GetInstance()).MapActivity as Context;
      if (context == null)
        return GetDownloadFolder();

      // Adds the separator because CacheDir.AbsolutePath has none, keeping this consistent with
      // the other folder getters that end in a slash.
      return context.CacheDir.AbsolutePath + Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// Determines whether a feature is finalizable or not.
    /// </summary>
    /// <param name="shp">The shp.</param>
    public static bool IsFeatureFinalizable(Shape shp)
    {
      bool isFinalizable = true;

      try
      {
        // A null shape is treated as unknown geometry, so it takes the non-point path below with
        // zero points and ends up not finalizable.
        var eGeomType = shp == null ? ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryUnknown : shp.GeometryType;
        // Points are always finalizable. Any other geometry needs a point collection with enough
        // vertices.
        if (eGeomType != ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPoint)
        {
          var ptSet = cast<ALRINOR.Zeno.Geometry.IPointCollection>.obj(shp);
          var numPoints = ptSet == null ? 0 : ptSet.NumPoints;
          // Thresholds: a polyline with two or fewer points, or a polygon with fewer than three
          // points, is not finalizable at first. Other non-point types fail only when they have
          // zero points.
          if (numPoints == 0
            || (eGeomType == ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolyline && numPoints <= 2)
            || (eGeomType == ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolygon && numPoints < 3))
          {
            isFinalizable = false;

            // disable also in case of duplicated line
            if (eGeomType == ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolyline)
            {
              var ptFirst = ptSet.get_Point(0);
              var ptSecond = ptSet.get_Point(1);
              isFinalizable = ptFirst != ptSecond && (ptFirst.X != ptSecond.X
                || ptFirst.Y != ptSecond.Y || ptFirst.Z != ptSecond.Z);
            }
          }
        }
      }
      catch { }

      return isFinalizable;
    }

    /// <summary>
    /// Search the first layer placement for each shape types
    /// </summary>
    public static int[,] GetFeatureLayerPositions(IMap map)
    {
      int[,] arrLayerPos = new int[3, 2] { { -1, -1 }, { -1, -1 }, { -1, -1 } };

      try
      {
        for (int i = 0; i < map.NumLayers; i++)
        {
          var ftLayer = cast<IFeatureLayer>.obj(map.GetLayer(i));
          if (ftLayer != null)
          {
            var nTypeIndex = -1;
            switch (ftLayer.FeatureClass.ShapeType)
            {
              case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPoint: nTypeIndex = 0; break;
              case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolyline: nTypeIndex = 1; break;
              case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolygon: nTypeIndex = 2; break;
            }
            if (nTypeIndex >= 0)
            {
              // The last index is overwritten on every match. The first index is set only once,
              // when it is still -1.
              arrLayerPos[nTypeIndex, 1] = i;
              if (arrLayerPos[nTypeIndex, 0] < 0)
                arrLayerPos[nTypeIndex, 0] = i;
            }
          }
        }
      }
      catch (Exception exp)
      {
        // If the scan throws, the positions found so far are returned. Types not yet reached keep
        // -1.
        log.Error(exp);
      }

      return arrLayerPos;
    }

    /// <summary>
    /// Returns the index just after the last layer of the same type. If there is none, the method
    /// falls back to the first index of the next simpler type. With {0,1},{-1,-1},{-1,-1}, a
    /// polyline goes to index 0 and so does a polygon. With {0,1},{2,2},{3,3}, a polygon goes to
    /// index 4. The result -1 means no placement was found; other geometry types always get -1.
    /// </summary>
    public static int GetFeatureLayerInsertIndex(ALRINOR.Zeno.Geometry.alrinorGeometryType eShapeType, int[,] arrLayerPos)
    {
      var nIndex = -1;

      switch (eShapeType)
      {
        case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPoint:
          nIndex = arrLayerPos[0, 1] < 0 ? -1 : arrLayerPos[0, 1] + 1;
          break;
        case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolyline:
          nIndex = arrLayerPos[1, 1] < 0 ? -1 : arrLayerPos[1, 1] + 1;
          if (nIndex < 0)
            nIndex = arrLayerPos[0, 0];
          break;
        case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolygon:
          nIndex = arrLayerPos[2, 1] < 0 ? -1 : arrLayerPos[2, 1] + 1;
          if (nIndex < 0)
            nIndex = arrLayerPos[1, 0];
          if (nIndex < 0)
            nIndex = arrLayerPos[0, 0];
          break;
      }

      return nIndex;
    }

    public static void InsertLayer(IFeatureLayer layer, IMap map)
    {
      // Positions are read fresh from the map, so they reflect the current layer order at
      // insertion time.
      int[,] arrLayerPos = GetFeatureLayerPositions(map);
      int nPos = GetFeatureLayerInsertIndex(layer.FeatureClass.ShapeType, arrLayerPos);

      // An index of -1, or one equal to NumLayers (the new group goes last), is out of range for
      // InsertLayer, so the layer is appended with AddLayer instead.
      if (nPos >= 0 && nPos < map.NumLayers)
        map.InsertLayer(nPos, cast<ILayer>.obj(layer));
      else
        map.AddLayer(cast<ILayer>.obj(layer));
    }

    /// <summary>
    /// Returns the map index of the first feature layer whose feature class is Equal to the
    /// argument. Returns -1 when nothing matches or there is no mobile application instance.
    /// </summary>
    public static int GetFeatureClassIndex(IFeatureClass feature)
    {
      IZenoMobileApplication app = ZenoApp.GetInstance() as IZenoMobileApplication;

      if (app != null)
      {
        for (int i = 0; i < app.Map.NumLayers; i++)
        {
          var layer = app.Map.GetLayer(i);
          if (((ComObjectRoot)layer).TryCast<IFeatureLayer>() && ((IFeatureLayer)layer).FeatureClass.Equals(feature))
            return i;
        }
      }

      return -1;
    }

    public static string GetGeometryTypeDisplayText(ALRINOR.Zeno.Geometry.alrinorGeometryType eGeometryType)
    {
      // Only point, polyline and polygon have display names. Every other geometry type shows as
      // Unknown.
      string strTypeName = Strings.Unknown;
      switch (eGeometryType)
      {
        case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPoint:
          strTypeName = Strings.Point;
          break;
        case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolyline:
          strTypeName = Strings.Polyline;
          break;
        case ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolygon:
          strTypeName = Strings.Polygon;
          break;
      }
      return strTypeName;
    }

    /// <summary>
    /// Picks the attribute editor view model for a field. Interface casts on the field come first,
    /// then the domain, then the raw field type. Null means the field gets no editor. That happens
    /// for document, URL, video and audio content, for blobs, for domains of other kinds, and for
    /// unknown field types, which are logged.
    /// </summary>
    public static AttributeViewModel GetAttributeViewModel(IField field, IRow feature, int tableIndex)
    {
      log.Debug(string.Format("field:{0} unit is null:{1}", field.Name, field.Unit == null));
      // Color and symbol fields are tested before the domain, so their own view models win even if
      // a domain is set.
      if (((ComObjectRoot)field).TryCast<IColorField>())
      {
        return new ColorAttributeViewModel(field, feature, tableIndex);
      }
      if (((ComObjectRoot)field).TryCast<ISymbolField>())
      {
        return new SymbolAttributeViewModel(field, feature, tableIndex);
      }
      if (field.Domain != null)
      {
        if (((ComObjectRoot)field.Domain).TryCast<IListDomain>())
        {
          return new ListAttributeViewModel(field, feature, tableIndex);
        }
        if (((ComObjectRoot)field.Domain).TryCast<INumericDomain>())
        {
          return new NumberAttributeViewModel(field, feature, tableIndex);
        }
        if (((ComObjectRoot)field.Domain).TryCast<IContentDomain>())
        {
          // Image content gets a photo editor. Any content type not listed falls back to plain
          // text.
          switch ((cast<IContentDomain>.obj(field.Domain)).Type)
          {
            case alrinorContentDomainType.alrinorContentTypeDocument:
            case alrinorContentDomainType.alrinorContentTypeUrl:
            case alrinorContentDomainType.alrinorContentTypeVideo:
            case alrinorContentDomainType.alrinorContentTypeAudio:
              return null;

            case alrinorContentDomainType.alrinorContentTypeImage:
              return new ImageAttributeViewModel(field, feature, tableIndex);
            default:
              return new TextAttributeViewModel(field, feature, tableIndex);
          }
        }
        if (((ComObjectRoot)field.Domain).TryCast<IDateTimeDomain>())
        {
          return new DateTimeAttributeViewModel(field, feature, tableIndex);
        }
        if (((ComObjectRoot)field.Domain).TryCast<ISymbolDomain>())
        {
          return new SymbolAttributeViewModel(field, feature, tableIndex);
        }
      }
      else
      {
        try
        {
          // Without a domain, all five numeric storage types share NumberAttributeViewModel.
          switch (field.Type)
          {
            case alrinorFieldType.alrinorFieldTypeDouble:
            case alrinorFieldType.alrinorFieldTypeFloat:
              return new NumberAttributeViewModel(field, feature, tableIndex);

            case alrinorFieldType.alrinorFieldTypeShort:
            case alrinorFieldType.alrinorFieldTypeLong:
            case alrinorFieldType.alrinorFieldTypeInteger:
              return new NumberAttributeViewModel(field, feature, tableIndex);

            case alrinorFieldType.alrinorFieldTypeString:
              return new TextAttributeViewModel(field, feature, tableIndex);

            case alrinorFieldType.alrinorFieldTypeDate:
              return new DateTimeAttributeViewModel(field,feature,tableIndex);

            case alrinorFieldType.alrinorFieldTypeBlob:
              break;

            default:
              // Thrown only to reach the catch below, which logs it. The method then returns null,
              // so callers never see the exception.
              throw new ArgumentOutOfRangeException();
          }
        }
        catch (Exception ex)
        {
          log.Error(ex);
        }
      }

      return null;
    }

    /// <summary>
    /// The same selection order as GetAttributeViewModel, with two differences: auto fields are
    /// recognised, and unsupported combinations throw ArgumentOutOfRangeException instead of
    /// returning null. Document, URL, video and audio content map to Invalid instead of throwing.
    /// </summary>
    public static FeatureAttributeType GetFeatureAttributeType(this IField field)
    {
      if (((ComObjectRoot)field).TryCast<IColorField>())
      {
        return FeatureAttributeType.Color;
      }
      if (((ComObjectRoot)field).TryCast<ISymbolField>())
      {
        return FeatureAttributeType.Symbol;
      }
      if (((ComObjectRoot)field).TryCast<IAutoField>())
      {
        return FeatureAttributeType.Auto;
      }
      if (field.Domain != null)
      {
        // Uses the domain's Type enum, not interface casts as GetAttributeViewModel does. A domain
        // type not listed here, such as a symbol domain, throws.
        switch (field.Domain.Type)
        {
          case alrinorDomainType.alrinorDomainTypeList:
            return FeatureAttributeType.List;
          case alrinorDomainType.alrinorDomainTypeNumeric:
            return FeatureAttributeType.Number;
          case alrinorDomainType.alrinorDomainTypeDateTime:
            return FeatureAttributeType.DateTime;
          case alrinorDomainType.alrinorDomainTypeContent:
            var contentDomain = cast<IContentDomain>.obj(field.Domain);
            switch (contentDomain.Type)
            {
              case alrinorContentDomainType.alrinorContentTypeDocument:
              case alrinorContentDomainType.alrinorContentTypeUrl:
              case alrinorContentDomainType.alrinorContentTypeVideo:
              case alrinorContentDomainType.alrinorContentTypeAudio:
                return FeatureAttributeType.Invalid;
              case alrinorContentDomainType.alrinorContentTypeImage:
                return FeatureAttributeType.Photo;
              default:
                throw new ArgumentOutOfRangeException();
            }
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      switch (field.Type)
      {
        case alrinorFieldType.alrinorFieldTypeDouble:
        case alrinorFieldType.alrinorFieldTypeInteger:
        case alrinorFieldType.alrinorFieldTypeLong:
        case alrinorFieldType.alrinorFieldTypeShort:
        case alrinorFieldType.alrinorFieldTypeFloat:
          return FeatureAttributeType.Number;
        case alrinorFieldType.alrinorFieldTypeString:
          return FeatureAttributeType.Text;
        case alrinorFieldType.alrinorFieldTypeDate:
          return FeatureAttributeType.DateTime;
        case alrinorFieldType.alrinorFieldTypeBlob:
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// All bundle values are strings, so the index and the enum are passed through ToString. The
    /// layer index string goes under the key LayerIndex. NavigationMode ClearStack is passed to the
    /// target view model with the other values.
    /// </summary>
    public static void ShowViewModel(string featureClassIndexs,
      int fieldIndex = -1,
      FeatureAttributeType type = FeatureAttributeType.Invalid)
    {
      var bundle = new MvxBundle();
      bundle.Data.Add("LayerIndex", featureClassIndexs);
      bundle.Data.Add("FieldIndex", fieldIndex.ToString());
      bundle.Data.Add("ATTRIBUTE_TYPE", type.ToString());
      bundle.Data.Add("NavigationMode", "ClearStack");
      Framework.MvxExtensions.ShowViewModel<FeatureSchemeAttributeBaseViewModel>(bundle);
    }

    /// <summary>
    /// Returns the attribute types an existing type may be switched to, always including the type
    /// itself. Text and Number may also become DateTime or Auto, and DateTime may become Auto. Any
    /// other type returns only itself.
    /// </summary>
    public static IEnumerable<FeatureAttributeType> GetSupportedTypes(FeatureAttributeType eType)
    {
      List<FeatureAttributeType> lstTypes = new List<FeatureAttributeType>();
      switch (eType)
      {
        case FeatureAttributeType.Text:
          lstTypes.AddRange(new[] { FeatureAttributeType.Text, FeatureAttributeType.DateTime, FeatureAttributeType.Auto });
          break;
        case FeatureAttributeType.Number:
          lstTypes.AddRange(new[] { FeatureAttributeType.Number, FeatureAttributeType.DateTime, FeatureAttributeType.Auto });
          break;
        case FeatureAttributeType.DateTime:
          lstTypes.AddRange(new[] { FeatureAttributeType.DateTime, FeatureAttributeType.Auto });
          break;
        default:
          lstTypes.Add(eType);
          break;
      }

      return lstTypes;
    }

    /// <summary>
    /// Builds the attribute types a field can be converted to, in three stages: the field's own
    /// auto, color or symbol interface; then its domain; then, only if nothing was added yet, its
    /// raw field type. For example, a string field with no domain and no special interface gives
    /// Text, Photo, List, DateTime, Auto.
    /// </summary>
    public static IEnumerable<FeatureAttributeType> GetConvertableTypes(IField featureField)
    {
      List<FeatureAttributeType> lstTypes = new List<FeatureAttributeType>();
      if (trycast<IAutoField>.obj(featureField))
      {
        var field = cast<IAutoField>.obj(featureField);
        lstTypes.Add(FeatureAttributeType.Auto);
        switch (field.Type)
        {
          case alrinorAutoFieldType.alrinorAutoFieldShapeLength:
          case alrinorAutoFieldType.alrinorAutoFieldShapeArea:
          case alrinorAutoFieldType.alrinorAutoFieldAccuracy:
          case alrinorAutoFieldType.alrinorAutoFieldAutoNumber:
          case alrinorAutoFieldType.alrinorAutoFieldOffset:
            { lstTypes.Add(FeatureAttributeType.Number); }
            break;
          case alrinorAutoFieldType.alrinorAutoFieldDate:
            lstTypes.Add(FeatureAttributeType.DateTime);
            // A date auto field always offers DateTime. It also offers Text or Number when the
            // field supports string or floating-point storage.
            if (field.SupportsDataType(alrinorFieldType.alrinorFieldTypeString))
              lstTypes.Add(FeatureAttributeType.Text);
            if (field.SupportsDataType(alrinorFieldType.alrinorFieldTypeDouble)
              || field.SupportsDataType(alrinorFieldType.alrinorFieldTypeFloat))
              lstTypes.Add(FeatureAttributeType.Number);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      else if (trycast<IColorField>.obj(featureField))
      {
        var field = cast<IColorField>.obj(featureField);
        lstTypes.Add(FeatureAttributeType.Color);
      }
      else if (trycast<ISymbolField>.obj(featureField))
      {
        var field = cast<ISymbolField>.obj(featureField);
        lstTypes.Add(FeatureAttributeType.Symbol);
      }

      // Domain results are added on top of any interface results, which is why duplicates are
      // removed before returning.
      if (featureField.Domain != null)
      {
        if (featureField.Domain.Type == alrinorDomainType.alrinorDomainTypeContent)
          lstTypes.AddRange(new[] { FeatureAttributeType.Text, FeatureAttributeType.Photo });
        else if (featureField.Domain.Type == alrinorDomainType.alrinorDomainTypeDateTime)
        {
          switch (featureField.Type)
          {
            case alrinorFieldType.alrinorFieldTypeDate:
              lstTypes.Add(FeatureAttributeType.DateTime);
              break;
            case alrinorFieldType.alrinorFieldTypeString:
              lstTypes.AddRange(new[] { FeatureAttributeType.Text, FeatureAttributeType.DateTime });
              break;
            case alrinorFieldType.alrinorFieldTypeDouble:
            case alrinorFieldType.alrinorFieldTypeFloat:
              lstTypes.AddRange(new[] { FeatureAttributeType.Number, FeatureAttributeType.DateTime });
              break;
          }
          // Auto is added for every date-time domain, whatever the storage type.
          lstTypes.Add(FeatureAttributeType.Auto);
        }
        else if (featureField.Domain.Type == alrinorDomainType.alrinorDomainTypeNumeric)
        {
          lstTypes.Add(FeatureAttributeType.Text);
          lstTypes.Add(FeatureAttributeType.List);
        }
      }
      // The field-type fallback runs only when the earlier stages added nothing. A blob field, or
      // a type not listed here, returns an empty array.
      if (lstTypes.Count == 0)
      {
        switch (featureField.Type)
        {
          case alrinorFieldType.alrinorFieldTypeBlob:
            break;
          case alrinorFieldType.alrinorFieldTypeInteger:
          case alrinorFieldType.alrinorFieldTypeShort:
          case alrinorFieldType.alrinorFieldTypeLong:
            lstTypes.AddRange(new[] { FeatureAttributeType.Number, FeatureAttributeType.Auto });
            break;
          case alrinorFieldType.alrinorFieldTypeDouble:
          case alrinorFieldType.alrinorFieldTypeFloat:
            lstTypes.AddRange(new[] { FeatureAttributeType.Number, FeatureAttributeType.DateTime, FeatureAttributeType.Auto });
            break;
          case alrinorFieldType.alrinorFieldTypeString:
            lstTypes.AddRange(new[] { FeatureAttributeType.Text, FeatureAttributeType.Photo, FeatureAttributeType.List, FeatureAttributeType.DateTime, FeatureAttributeType.Auto });
            break;
          case alrinorFieldType.alrinorFieldTypeDate:
            lstTypes.Add(FeatureAttributeType.DateTime);
            break;
        }
      }

      return lstTypes.Distinct().ToArray();
    }

    /// <summary>
    /// The ToUIString overloads map enums to localized display strings. Most return the literal
    /// "not defined" for unlisted values, but the offset and accuracy overloads throw
    /// ArgumentOutOfRangeException and the date-domain overload returns null.
    /// </summary>
    public static string ToUIString(this alrinorContentDomainType type)
    {
      switch (type)
      {
        case alrinorContentDomainType.alrinorContentTypeUrl:
          return Strings.AlrinorContentTypeUrl;
        case alrinorContentDomainType.alrinorContentTypeImage:
          return Strings.AlrinorContentTypeImage;
        case alrinorContentDomainType.alrinorContentTypeVideo:
          return Strings.AlrinorContentTypeVideo;
        case alrinorContentDomainType.alrinorContentTypeAudio:
          return Strings.AlrinorContentTypeAudio;
        case alrinorContentDomainType.alrinorContentTypeDocument:
          return Strings.AlrinorContentTypeDocument;
        default:
          return "not defined";
      }
    }

    public static string ToUIString(this alrinorScalarReferenceType type)
    {
      switch (type)
      {
        case alrinorScalarReferenceType.alrinorUnitMeters:
          return Strings.AlrinorUnitMeters;
        case alrinorScalarReferenceType.alrinorUnitUSSurveyFeet:
          return Strings.AlrinorUnitUSSurveyFeet;
        case alrinorScalarReferenceType.alrinorUnitInternationalFeet:
          return Strings.AlrinorUnitInternationalFeet;
        case alrinorScalarReferenceType.alrinorUnitRadians:
          return Strings.AlrinorUnitRadians;
        case alrinorScalarReferenceType.alrinorUnitSquareFeet:
          return Strings.AlrinorUnitSquareFeet;
        case alrinorScalarReferenceType.alrinorUnitSquareMeters:
          return Strings.AlrinorUnitSquareMeters;
        case alrinorScalarReferenceType.alrinorUnitDegrees:
          return Strings.AlrinorUnitDegrees;
        case alrinorScalarReferenceType.alrinorUnitGrads:
          return Strings.AlrinorUnitGrads;
        default:
          return "not defined";
      }
    }

    public static string ToUIString(this alrinorAutoOffsetFieldType eType)
    {
      switch (eType)
      {
        case alrinorAutoOffsetFieldType.alrinorAutoOffsetX:
          return Strings.AlrinorOffsetFieldTypeX;
        case alrinorAutoOffsetFieldType.alrinorAutoOffsetY:
          return Strings.AlrinorOffsetFieldTypeY;
        case alrinorAutoOffsetFieldType.alrinorAutoOffsetZ:
          return Strings.AlrinorOffsetFieldTypeZ;
        default:
          throw new ArgumentOutOfRangeException("offset", eType, null);
      }
    }

    public static string ToUIString(this alrinorAutoAccuracyFieldType accuracy)
    {
      switch (accuracy)
      {
        case alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType1D:
          return Strings.AlrinorAccuracyFieldType1D;
        case alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D:
          return Strings.AlrinorAccuracyFieldType2D;
        case alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType3D:
          return Strings.AlrinorAccuracyFieldType3D;
        default:
          throw new ArgumentOutOfRangeException("accuracy", accuracy, null);
      }
    }

    public static string ToUIString(this AutoFieldUiType type)
    {
      switch (type)
      {
        case AutoFieldUiType.Offset:
          return Strings.AutoFieldOffset;
        case AutoFieldUiType.Accuracy:
          return Strings.AutoFieldAccuracy;
        case AutoFieldUiType.AutoNumber:
          return Strings.AutoFieldAutoNumber;
        case AutoFieldUiType.ModificationDate:
          return Strings.AutoFieldModificationDate;
        case AutoFieldUiType.CreationDate:
          return Strings.AutoFieldCreationDate;
        case AutoFieldUiType.ShapeArea:
          return Strings.AutoFieldShapeArea;
        case AutoFieldUiType.ShapeLength:
          return Strings.AutoFieldShapeLength;
        case AutoFieldUiType.ShapePerimeter:
          return Strings.AutoFieldShapePerimeter;
        default:
          return "not defined";
      }
    }

    /// <summary>
    /// Returns a sample of the current local time rather than a fixed label: short date, short
    /// time, or short date plus short time, formatted for the current culture.
    /// </summary>
    public static String ToUIString(this alrinorDateDomainType type)
    {
      switch (type)
      {
        case alrinorDateDomainType.alrinorDateDomain:
          return DateTime.Now.ToString("d");
        case alrinorDateDomainType.alrinorTimeDomain:
          return DateTime.Now.ToString("t");
        case alrinorDateDomainType.alrinorDateTimeDomain:
          return DateTime.Now.ToString("g");
      }
      return null;
    }
    /// <summary>
    /// All five numeric storage types share one label, so this display text cannot tell them apart.
    /// </summary>
    public static string ToUIString(this alrinorFieldType type)
    {
      switch (type)
      {
        case alrinorFieldType.alrinorFieldTypeDouble:
        case alrinorFieldType.alrinorFieldTypeInteger:
        case alrinorFieldType.alrinorFieldTypeLong:
        case alrinorFieldType.alrinorFieldTypeFloat:
        case alrinorFieldType.alrinorFieldTypeShort:
          return Strings.AlrinorDomainNumeric;
        case alrinorFieldType.alrinorFieldTypeString:
          return Strings.AlrinorFieldTypeString;
        case alrinorFieldType.alrinorFieldTypeDate:
          return Strings.AlrinorFieldTypeDate;
        case alrinorFieldType.alrinorFieldTypeBlob:
          return Strings.AlrinorFieldTypeBlob;
        default:
          return "not defined";
      }
    }
    
    public static String ToUIString(this FeatureAttributeType type)
    {
      switch (type)
      {
        case FeatureAttributeType.Text:
          return Strings.AlrinorFieldTypeString;
        case FeatureAttributeType.Number:
        case FeatureAttributeType.Float:
        case FeatureAttributeType.Integer:
          return Strings.AlrinorDomainNumeric;
        case FeatureAttributeType.DateTime:
          return Strings.LeicadomainDateTime;
        case FeatureAttributeType.Photo:
          return Strings.AlrinorContentTypeImage;
        case FeatureAttributeType.Video:
          return Strings.AlrinorContentTypeVideo;
        case FeatureAttributeType.List:
          return Strings.AlrinorDomainList;
        case FeatureAttributeType.Color:
          return Strings.Color;
        case FeatureAttributeType.Symbol:
          return Strings.Symbol;
        case FeatureAttributeType.Auto:
          return Strings.AlrinorFieldAutomated;
        default:
          return "not defined";
      }
    }

    public static string ToUiString(this StorageType type)
    {
      switch (type)
      {
        case StorageType.Internal:
          return Strings.StorageTypeInternal;
        case StorageType.ExternSD:
          return Strings.StorageTypeSdCard;
        default:
          return "not defined";
      }
    }

    /// <summary>
    /// Converts to UI string.
    /// </summary>
    public static String ToUIString(this PositionUsageType type)
    {
      switch (type)
      {
        case PositionUsageType.NewPosition:
          return Strings.PosUsageOptionNewPoint;
        case PositionUsageType.ResetPosition:
          return Strings.PosUsageOptionReset;
        case PositionUsageType.VerifyPosition:
          return Strings.PosUsageOptionVerify;
        case PositionUsageType.ImprovePosition:
          return Strings.PosUsageOptionImprove;
        default:
          return "not defined";
      }
    }

    /// <summary>
    /// Allowed only when the source type is numeric or String. For example, String can merge only
    /// into String, and any type can merge into itself.
    /// </summary>
    public static bool CanMergeInto(this alrinorFieldType type, alrinorFieldType other)
    {
      // Merging is allowed only toward a field type whose enum value is not lower than this one
      // and not beyond String. This depends on the numeric order of alrinorFieldType.
      const int maxIndex = (int)alrinorFieldType.alrinorFieldTypeString;

      switch (type)
      {
        case alrinorFieldType.alrinorFieldTypeDouble:
        case alrinorFieldType.alrinorFieldTypeInteger:
        case alrinorFieldType.alrinorFieldTypeLong:
        case alrinorFieldType.alrinorFieldTypeFloat:
        case alrinorFieldType.alrinorFieldTypeShort:
        case alrinorFieldType.alrinorFieldTypeString:
          var index = (int)other;
          return index >= (int)type && !(index > maxIndex);
        default:
          return false;
      }
    }

    /// <summary>
    /// Forwards the typed enum as an int to the factory's own lookup, so callers can pass
    /// alrinorScalarReferenceType directly.
    /// </summary>
    public static IScalarReference GetScalarReferenceByType(this IScalarReferenceFactory factory,
      alrinorScalarReferenceType type)
    {
      return factory.GetScalarReferenceByType((int)type);
    }

    /// <summary>
    /// Runs on a new Task and returns at once, so handler is called later on a transfer callback
    /// thread, not on the caller's thread. The file is downloaded into a fresh subfolder of the
    /// cache folder named after the current tick count. Its header is read with
    /// CompressionEngine.ReadHeader, and handler receives the file and the header, or null.
    /// </summary>
    public static void GetHeader<T>(this IFile file, EventHandler<T> handler)
      where T : class 
    {
      var task = new System.Threading.Tasks.Task(() =>
      {
        // Using the tick count gives each call its own temporary folder, which is deleted
        // recursively after a header read attempt.
        var tmpFolderName = GetCacheFolder() + DateTime.Now.Ticks + "/";

        var fileTransfer = file.TransferClientAdapter.Download(file.Directory, tmpFolderName, 
          new CloudStorage.FileNameTransferFilter(file.FullName));
        if (fileTransfer is IFileTransferEvents)
        {
          (fileTransfer as IFileTransferEvents).OnTransferProgress += delegate(FileTransferEventArgs eventargs)
          {
            // Once more than 200 bytes have arrived, the transfer is paused and the header is read
            // from the partial file. The transfer is then stopped, so large files need not
            // download completely.
            if (((FileTransferProgressEventArgs)eventargs).BytesRead > 200L)
            {
              try
              {
                eventargs.FileTransfer.Pause();

                if (File.Exists(tmpFolderName + file.FullName))
                {
                  log.Debug(tmpFolderName + file.FullName);
                  var fs = new FileStream(tmpFolderName + file.FullName, FileMode.Open, FileAccess.Read);
                  var header = CompressionEngine.ReadHeader<T>(fs);
                  fs.Close();
                  handler(file, header);
                }
                else
                {
                  // If the partial file is not on disk at that point, handler is called with a
                  // null header.
                  handler(file, null);
                }
                  
                eventargs.FileTransfer.Stop();
              }
              catch (Exception exp)
              {
                log.Error(exp);
              }
              finally
              {
                // Runs after every progress event above the byte threshold, whether the read
                // succeeded or failed.
                if (Directory.Exists(tmpFolderName))
                  Directory.Delete(tmpFolderName, true);
              }
            }
          };

          (fileTransfer as IFileTransferEvents).OnTransferDone += delegate(FileTransferEventArgs eventargs)
          {
            try
            {
              // For files that complete before the threshold event, the header is read from the
              // first downloaded path. If reading fails, handler is called with null after
              // logging.
              var doneEventArgs = (eventargs as FileTransferDoneEventArgs);
              if(File.Exists(doneEventArgs.FilePaths.First().Value))
              {
                var header = CompressionEngine.ReadHeader<T>(
                  new FileStream(doneEventArgs.FilePaths.First().Value, FileMode.Open, FileAccess.Read));
                handler(file, header);
                eventargs.FileTransfer.Stop();
              }
            }
            catch (Exception exp)
            {
              log.Error(exp);
              handler(file, null);
            }
            finally
            {
              if (Directory.Exists(tmpFolderName))
                Directory.Delete(tmpFolderName, true);
            }
          };
        }
        // The event handlers are attached before Start so that no early progress or completion
        // event is missed. If the transfer does not expose IFileTransferEvents, it runs with no
        // handler attached.
        fileTransfer.Start();
      });
      task.Start();
    }

    /// <summary>
    /// Maps an auto field to a UI category. A null field defaults to CreationDate. Shape length is
    /// shown as perimeter on polygons and as length on other shapes. Date fields show
    /// ModificationDate for any change event and CreationDate otherwise. An unlisted auto field
    /// type throws.
    /// </summary>
    public static AutoFieldUiType GetUiType(this IAutoField autoField, ALRINOR.Zeno.Geometry.alrinorGeometryType shapeType)
    {
      AutoFieldUiType type = AutoFieldUiType.CreationDate;
      if (autoField != null)
      {
        switch (autoField.Type)
        {
          case alrinorAutoFieldType.alrinorAutoFieldOffset:
            {
              type = AutoFieldUiType.Offset;
              break;
            }
          case alrinorAutoFieldType.alrinorAutoFieldAccuracy:
            {
              type = AutoFieldUiType.Accuracy;
              break;
            }
          case alrinorAutoFieldType.alrinorAutoFieldShapeLength:
            {
              if (shapeType == ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolygon)
              {
                type = AutoFieldUiType.ShapePerimeter;
              }
              else
              {
                type = AutoFieldUiType.ShapeLength;
              }
              break;
            }
          case alrinorAutoFieldType.alrinorAutoFieldShapeArea:
            {
              type = AutoFieldUiType.ShapeArea;
              break;
            }
          case alrinorAutoFieldType.alrinorAutoFieldDate:
            {
              type = AutoFieldUiType.CreationDate;
              switch (autoField.EventType)
              {
                case alrinorObjectModificationEvent.alrinorOnObjectCreated:
                  {
                    type = AutoFieldUiType.CreationDate;
                    break;
                  }
                case alrinorObjectModificationEvent.alrinorOnObjectChanged:
                case alrinorObjectModificationEvent.alrinorOnAttributesChanged:
                case alrinorObjectModificationEvent.alrinorOnGeometryChanged:
                  {
                    type = AutoFieldUiType.ModificationDate;
                    break;
                  }
                default:
                  break;
              }
              break;
            }
          case alrinorAutoFieldType.alrinorAutoFieldAutoNumber:
            {
              type = AutoFieldUiType.AutoNumber;
              break;
            }
          default: { throw new ArgumentOutOfRangeException(); }
        }
      }

      return type;
    }

    /// <summary>
    /// Creates the cleaned project clone from an existing project. This cleaned new project will have same style and props like the existing project.
    /// </summary>
    /// <param name="basedOnProject">The based on project.</param>
    /// <param name="location">The location.</param>
    /// <param name="layerNames">The layer names. Default: Null -> the whole content will be cloned.</param>
    /// <param name="progressTransaction">The progress transaction.</param>
    public static IProject CreateCleanedProject(IProject basedOnProject, StorageType location, IEnumerable<string> layerNames = null, IProgressTransaction progressTransaction = null)
    {
      Project projectCopy = null;
      try
      {
        if (progressTransaction != null)
          progressTransaction.ThrowIfCancellationRequested(); ;

        var iProjectService = (IProjectManagement)ZenoApp.GetInstance();
        // The copy's name is the source name plus a timestamp in ExportFileExtensionDateFormat. It
        // is created in a WGS84 geographic system, with the source project passed as the last
        // argument.
        projectCopy = iProjectService.CreateProject(basedOnProject.Name + DateTime.Now.ToString(AppUtilities.ExportFileExtensionDateFormat),
          location, 
          CoordUtil.GetGeographicCoordinateSystemForWGS84(),
          null, 
          basedOnProject) as Project;

        if(projectCopy == null)
          return null;
        
        SQLite.Net.SQLiteConnection sPDB = null;
        // If the source has this system database file, it overwrites the copy's file. The copy's
        // storage connection is kept so the id table can be corrected after the features are
        // copied.
        string strGDB = basedOnProject.GetPath(ProjectPathType.Root) + @"gdb.zmsys";

        if (File.Exists(strGDB))
        {
          File.Copy(strGDB, projectCopy.GetPath(ProjectPathType.Root) + @"gdb.zmsys", true);
          sPDB = projectCopy.StorageSystem;
        }
        (projectCopy).Open();

        // Only feature layers are copied, and only those whose names are in layerNames when a list
        // is given. A null list copies all of them.
        ILayer[] layers = basedOnProject.Layers.Where((layer) => ((ComObjectRoot)layer).TryCast<ALRINOR.Zeno.Map.IFeatureLayer>()
        && (layerNames == null || layerNames.Contains(layer.Name))).ToArray();
        // The total feature count across all selected layers is the denominator for the percentage
        // progress reported per copied feature.
        int nAmount = layers.Sum((item) => ((IFeatureLayer)item).FeatureClass.GetNumberOfFeatures(null));
        float nFeatureCounter = 0;
        
        foreach (IFeatureLayer ftLayerOrig in layers)
        {
          if (progressTransaction != null)
          {
            progressTransaction.Description = cast<ILayer>.obj(ftLayerOrig).Name;
            progressTransaction.ThrowIfCancellationRequested();
          }
          // Matches the new layer by name, so the copy is expected to contain a layer with each
          // selected source layer's name.
          IFeatureClass ftClassNew = ((IFeatureLayer)projectCopy.Layers.FirstOrDefault(item => item.Name == cast<ILayer>.obj(ftLayerOrig).Name)).FeatureClass;
          IFeatureObject ftFeatureCopy;
          IFields fields = ((ITable)ftClassNew).Fields;
          ITable table = (global::ALRINOR.Zeno.GeoDatabase.ITable)ftClassNew;
          for (int i = 0; i < fields.NumFields; i++)
          {
            IField field = fields.GetField(i);
            // Each auto field in the new class is replaced by a plain FieldClass with the same
            // type, domain and length, so the value-copy loop below writes into ordinary fields.
            if (cast<IAutoField>.obj(field) != null)
            {
              IField newField = new FieldClass();
              newField.Type = field.Type;
              newField.Domain = field.Domain;
              newField.Length = field.Length;
              table.UpdateField(i, newField);
            }
          }
          var list = new List<KeyValuePair<long, long>>();
          try
          {
            long sum = 0;
            
            var ftCursor = ftLayerOrig.FeatureClass.Search(null, false); // select all
            while ((ftFeatureCopy = ftCursor.NextFeature()) != null)
            {
              if (progressTransaction != null)
              {
                progressTransaction.ThrowIfCancellationRequested();
              }
              IFeatureObject ftFeatureNew = ftClassNew.CreateFeature();
              ftFeatureNew.Shape = ftFeatureCopy.Shape;
              {
                var numFields = fields.NumFields;
              for (int j = 0; j < numFields; ++j)
              {
                // Values are copied by position, using the new class's field count. This assumes
                // the source and new field lists are in the same order.
                ftFeatureNew.SetValue(j, ftFeatureCopy.GetValue(j));
              }
              }
              ftFeatureNew.Save();

              // New ids are dense, while source ids can have gaps. Whenever the gap between source
              // and new id grows, the new gap and the source id where it starts are recorded. For
              // source ids 1,2,5,6,9 copied to 1,2,3,4,5, the list becomes (2,5) and (4,9).
              var newDifference = ftFeatureCopy.ObjId - ftFeatureNew.ObjId;
              if (newDifference > sum)
              {
                sum = newDifference;
                list.Add(new KeyValuePair<long, long>(newDifference, ftFeatureCopy.ObjId));
              }

              if (progressTransaction != null)
                progressTransaction.Report(++nFeatureCounter / nAmount * 100f);
            }
            if(sPDB != null)
            {
              string strTable = typeof(GDB_FVToSP).Name;
              string strFeatureClassName = ((ALRINOR.Zeno.GeoDatabase.IDataset)ftLayerOrig.FeatureClass).Name;
              GDB_FeatureClass pFeatureClass = sPDB.Table<GDB_FeatureClass>().Where(x => x.Name == strFeatureClassName).FirstOrDefault();

              if (pFeatureClass != null)
              {
                // Each recorded gap is subtracted from FOID over the range from its start id up to
                // the next start id, and the last range has no upper bound. With (2,5),(4,9), ids
                // 5 and 6 become 3 and 4, and 9 becomes 5, matching the new ids.
                for (int i = 0; i < list.Count; i++)
                { 
                  var sqlqueryText = String.Format("UPDATE {0} SET FOID=FOID-{1} WHERE FCID={2} AND FOID>={3}",
                    strTable, list[i].Key, pFeatureClass.Id, list[i].Value);
                  if (i < list.Count - 1)
                    sqlqueryText += String.Format(" AND FOID<{0}", list[i + 1].Value);
                  sPDB.CreateCommand(sqlqueryText).ExecuteNonQuery();
                }
              }
            }
          }
          catch (Exception)
          {
            ((ALRINOR.Zeno.GeoDatabase.IDataset)ftClassNew).Close();
             throw;
          }
        }

        (projectCopy).Close();

        return projectCopy;
      }
      catch (Exception exp)
      {
        // The outer handler deletes the partly built project before logging and rethrowing, so a
        // failed or cancelled call leaves no copy behind.
        if (projectCopy != null)
          projectCopy.Delete();

        log.Error(exp);
        throw;
      }
    }

    /// <summary>
    /// Returns existing file paths referenced by image and video content fields, scanning every
    /// feature in the layer. The same file appears once per reference, so the list can contain
    /// duplicates.
    /// </summary>
    public static List<string> GetContentDomainPaths(IFeatureLayer layer, IProject project)
    {
      var paths = new List<string>();
      var cursor = layer.FeatureClass.Search(null, false);
      var table = (ITable)layer.FeatureClass;
      var indices = new List<int>();
      for (int i = 0; i < table.Fields.NumFields; i++)
      {
        var field = table.Fields.GetField(i);
        if (field.Domain != null
          && ((ComObjectRoot)field.Domain).TryCast<IContentDomain>())
        {
          // Only image and video content fields are collected. Other content types have no project
          // folder here.
          if ((cast<IContentDomain>.obj(field.Domain)).Type == alrinorContentDomainType.alrinorContentTypeImage
            || (cast<IContentDomain>.obj(field.Domain)).Type == alrinorContentDomainType.alrinorContentTypeVideo)
          {
            indices.Add(i);
          }
        }
      }

      IFeatureObject feature;
      while ((feature = cursor.NextFeature()) != null)
      {
        foreach (var index in indices)
        {
          var field = table.Fields.GetField(index);
          string path = "";
          switch ((cast<IContentDomain>.obj(field.Domain)).Type)
          {
            case alrinorContentDomainType.alrinorContentTypeImage:
              path = project.GetPath(ProjectPathType.Images);
              break;
            case alrinorContentDomainType.alrinorContentTypeVideo:
              path = project.GetPath(ProjectPathType.Videos);
              break;
            default:
              continue;
          }
          // Each stored value is a file name relative to the images or videos folder. Empty or
          // whitespace values, and names whose file does not exist, are skipped.
          var fileName = (string)feature.GetValue(index);
          if (!string.IsNullOrWhiteSpace(fileName))
          {
            path += fileName;
            if (File.Exists(path))
              paths.Add(path);
          }
        }
      }
      return paths;
    }

    public static List<CompressionEngine.CompressionDirectory> GetContentDomainCompressDirectories(
      IFeatureLayer layer, IProject project, string folderPrefix = "")
    {
      var dirs = new List<CompressionEngine.CompressionDirectory>();
      // Groups the found files by their containing directory, giving one compression entry per
      // directory.
      var groups = GetContentDomainPaths(layer, project).GroupBy(Path.GetDirectoryName);
      int length = project.GetPath(ProjectPathType.Root).Length;
      foreach (var group in groups)
      {
        
        // Drops the root path minus its last character. For a root of length 8 and the directory
        // "/data/p/Images", this leaves "/Images", so the relative key keeps its leading separator
        // before folderPrefix is prepended.
        dirs.Add(new CompressionEngine.CompressionDirectory(folderPrefix + group.Key.Remove(0, (length - 1))/*make it relative*/, group.ToArray()));
      }
      return dirs;
    }
    #endregion
  }
}
