using System;
using System.Reflection;
using Android.Views;
using ALRINOR.Zeno.AppCore;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A list screen with an add item in its action bar: the item shows AddButtonToolTip and runs MenuItemClickCommand.
    /// Without a command a press on the item goes to OnOptionsItemSelected.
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

        /// <summary>
        /// The add item, once the options menu is created
        /// </summary>
        public IMenuItem MenuItem { get; private set; }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            bool bResult = base.OnCreateOptionsMenu(menu);
            try
            {
                MenuItem = menu.Add(0, 1, 1, AddButtonToolTip);
                MenuItem.SetIcon(Resource.Drawable.action_add_dark).SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(menuItem =>
                    MenuItemClickCommand != null && MenuItemClickCommand(menuItem))).SetShowAsAction(ShowAsAction.Always);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return bResult;
        }
    }
}
