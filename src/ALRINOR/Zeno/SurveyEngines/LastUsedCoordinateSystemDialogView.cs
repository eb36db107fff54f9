/*
 * Shows recently used coordinate systems in a popup-themed list activity built on
 * DataListViewBase. The constructor chooses the add and delete icons. OnCreate requests an action
 * bar, requires a view model of type LastUsedCoordinateSystemDialogViewModel and titles the bar.
 * The options menu gains an overflow submenu with one entry per add-data source, and each entry
 * runs that source's command.
 */
using System;
using System.Reflection;

using Android.App;
using Android.OS;
using Android.Views;
using Log4NetAdapter = log4net.LogManager;
using log4net;

using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity(Theme = "@style/ZenoTheme.ViewModelPopup")]
  public class LastUsedCoordinateSystemDialogView : DataListViewBase
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    /// <summary>
    /// Points the inherited add and delete icon fields at the platform's stock menu icons.
    /// </summary>
    public LastUsedCoordinateSystemDialogView ()
    {
      m_actionModeAddDataIcon = Android.Resource.Drawable.IcMenuAdd;
      m_actionModeDeleteDataIcon = Android.Resource.Drawable.IcMenuDelete;
    }

    override protected int Theme
    {
      get { return ThemeManager.ViewmModelPopUpTheme; }
    }
    
    /// <summary>
    /// Hides the base ViewModel with a typed copy that OnCreate assigns; it stays null if the cast
    /// fails.
    /// </summary>
    private LastUsedCoordinateSystemDialogViewModel ViewModel { get; set; }

    public override bool OnCreateOptionsMenu ( IMenu menu )
    {
      try
      {
        // Adds an untitled submenu with the add icon, which groups all add-data sources.
        ISubMenu androidMenu = menu.AddSubMenu ( Menu.None, Menu.None, 1, null ).SetIcon ( Resource.Drawable.addcontent_light );

        // ShowAsAction.Never keeps the submenu in the overflow menu rather than on the bar.
        androidMenu.Item.SetShowAsAction ( ShowAsAction.Never );

        // Each key becomes an entry title, and clicking it runs the paired command with a null
        // parameter, returning true to mark the click handled.
        foreach ( var sourceRef in ViewModel.AddDataSources )
          androidMenu.Add ( Menu.None, Menu.None, 1, sourceRef.Key ).SetOnMenuItemClickListener ( new MenuItemOnMenuItemClickListener ( item =>
          {
            sourceRef.Value.Execute ( null );

            return true;
          } ) );
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }      
      
      // The base menu is still built even if the submenu setup threw.
      return base.OnCreateOptionsMenu ( menu );
    }

    protected override void OnCreate ( Bundle bundle )
    {
      try
      {
        // Requested before base.OnCreate, since Android accepts window features only before
        // content is added.
        RequestWindowFeature ( WindowFeatures.ActionBar );

        base.OnCreate ( bundle );

        ViewModel = base.ViewModel as LastUsedCoordinateSystemDialogViewModel;
        // The thrown exception is caught and logged below, so the action bar setup after it is
        // skipped.
        if ( ViewModel == null ) 
          throw new NullReferenceException("ViewModel is not of type LastUsedCoordinateSystemDialogViewModel");

        ActionBar.SetDisplayShowHomeEnabled ( false );
        ActionBar.Title = Strings.CoordinateSystemDesc;
        ShowUpNavigation = false;
      }
      catch ( Exception e )
      {
        log.Error ( e );
      }
    }
  }
}
