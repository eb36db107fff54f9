/*
 * Builds the read-only information page for one map layer, chosen by its index in the navigation
 * bundle. InitFromBundle fills a list of title and description rows and, for feature layers only,
 * adds geometry type, feature count and the data extent. Any failure while building is logged and
 * swallowed, so the page shows whatever rows were added before the error and the extent labels
 * keep their defaults. The properties are plain bindable values raising change notifications when
 * set.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
  internal class LayerInfoViewModel : MvxViewModel
  {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    public const string PARAMETER_INDEX = "Index";
    /// <summary>
    /// Fixed point with six decimals, e.g. 12.3456789 becomes "12.345679"; the format is also
    /// written out literally where the extent is formatted.
    /// </summary>
    private const string c_strNumFormat = "F6";
    private ObservableCollection<TwoLineListViewItem> m_lstItems;
    /// <summary>
    /// Placeholders shown when the layer is not a feature layer or building failed before the
    /// extent was read.
    /// </summary>
    private string m_strExtTop = "North";
    private string m_strExtBottom = "South";
    private string m_strExtLeft = "West";
    private string m_strExtRight = "East";

    public LayerInfoViewModel()
    {
    }

    protected override void InitFromBundle(IMvxBundle parameters)
    {
      base.InitFromBundle(parameters);
      try
      {
        IMap map = ((IZenoMobileApplication) ZenoApp.GetInstance()).Map;
        // A missing or non-numeric "Index" throws before the list is created, so Items stays null
        // after the error is logged.
        int intIndex = int.Parse(parameters.Data["Index"]);
        ILayer layer = map.GetLayer(intIndex);
        this.m_lstItems = new ObservableCollection<TwoLineListViewItem>();
        this.m_lstItems.Add(new TwoLineListViewItem()
        {
          Title = Strings.AttributeDefinitionName,
          Description = layer.Name
        });
        this.m_lstItems.Add(new TwoLineListViewItem()
        {
          Title = Strings.Created,
          Description = DateTime.Now.ToLongDateString()
        });
        // Non-feature layers get only the name and date rows.
        if (trycast<IFeatureLayer>.obj((object) layer))
        {
          this.m_lstItems.Add(new TwoLineListViewItem()
          {
            Title = Strings.LastModified,
            Description = DateTime.Now.ToLongDateString()
          });
          IFeatureClass featureClass = cast<IFeatureLayer>.obj((object) layer).FeatureClass;
          this.m_lstItems.Add(new TwoLineListViewItem()
          {
            Title = Strings.GeometryType,
            Description = AppUtilities.GetGeometryTypeDisplayText(featureClass.ShapeType)
          });
          this.m_lstItems.Add(new TwoLineListViewItem()
          {
            Title = Strings.Features,
            Description = featureClass.GetNumberOfFeatures((IQueryFilter) null).ToString()
          });
          IEnvelope extent = cast<IGeoDataset>.obj(featureClass).Extent;
          // Top and bottom come from the upper and lower Y, left and right from the left and right
          // X, all formatted with six decimals.
          this.m_strExtTop = extent.UpperLeft.Y.ToString("F6");
          this.m_strExtBottom = extent.LowerLeft.Y.ToString("F6");
          this.m_strExtLeft = extent.UpperLeft.X.ToString("F6");
          // These writes go to the fields directly, so no property change notification is raised
          // from InitFromBundle.
          this.m_strExtRight = extent.UpperRight.X.ToString("F6");
        }
      }
      catch (System.Exception ex)
      {
        LayerInfoViewModel.log.Error((object) ex);
      }
    }

    public ObservableCollection<TwoLineListViewItem> Items
    {
      get => this.m_lstItems;
      set
      {
        this.m_lstItems = value;
        this.RaisePropertyChanged<ObservableCollection<TwoLineListViewItem>>((System.Linq.Expressions.Expression<System.Func<ObservableCollection<TwoLineListViewItem>>>) (() => this.Items));
      }
    }

    public string ExtentTop
    {
      get => this.m_strExtTop;
      set
      {
        this.m_strExtTop = value;
        this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.ExtentTop));
      }
    }

    public string ExtentBottom
    {
      get => this.m_strExtBottom;
      set
      {
        this.m_strExtBottom = value;
        this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.ExtentBottom));
      }
    }

    public string ExtentLeft
    {
      get => this.m_strExtLeft;
      set
      {
        this.m_strExtLeft = value;
        this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.ExtentLeft));
      }
    }

    public string ExtentRight
    {
      get => this.m_strExtRight;
      set
      {
        this.m_strExtRight = value;
        this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.ExtentRight));
      }
    }
  }
}
