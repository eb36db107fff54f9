/*
 * Wraps a delegate as an Android menu-item click listener. OnMenuItemClick returns the delegate's
 * result, where true means handled. A null delegate is rejected at construction.
 */
using Android.Views;
using System;

namespace ALRINOR.Zeno.AppCore
{
  public class MenuItemOnMenuItemClickListener
    : Java.Lang.Object, IMenuItemOnMenuItemClickListener
  {
    private readonly Func<IMenuItem, bool> handler;

    public MenuItemOnMenuItemClickListener(Func<IMenuItem, bool> handler)
    {
      if (handler == null)
        throw new ArgumentNullException("handler");
      this.handler = handler;
    }

    public bool OnMenuItemClick(IMenuItem item)
    {
      return handler != null && handler(item);
    }
  }
}
