using System;
using System.Reflection;
using Android.Views;
using ALRINOR.Zeno.AppCore;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A list screen with an add item in its action bar: the item shows AddButtonToolTip and runs MenuItemClickCommand.
    /// Without a command the item is left out.
    /// </summary>
    public class MvxAddableListActivityEx : ZenoActivity
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The text of the add item
        /// </summary>
        public virtual string AddButtonToolTip
        {
            get { return Strings.Add; }
        }

        /// <summary>
        /// Runs when the add item is pressed; returns true if it handled the press
        /// </summary>
        public Func<IMenuItem, bool> MenuItemClickCommand { get; set; }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            bool bResult = base.OnCreateOptionsMenu(menu);
            try
            {
                if (MenuItemClickCommand != null)
                {
                    IMenuItem item = menu.Add(0, 1, 1, AddButtonToolTip);
                    item.SetIcon(Resource.Drawable.action_add_dark).SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(menuItem =>
                        MenuItemClickCommand != null && MenuItemClickCommand(menuItem))).SetShowAsAction(ShowAsAction.Always);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return bResult;
        }
    }
}
