/*
 * Adapts a delegate to Android's View.IOnKeyListener. OnKey returns the delegate's result, and
 * true marks the key event as consumed.
 */
using System;
using Android.Views;
using Android.Runtime;

namespace ALRINOR.Zeno.AppCore
{
  public class OnKeyListener : Java.Lang.Object, View.IOnKeyListener
  {
    private Func<View, Keycode, KeyEvent, bool> m_action;
    public OnKeyListener(Func<View, Keycode, KeyEvent, bool> action)
    {
      m_action = action;
    }

    public bool OnKey(View v, [GeneratedEnum]Keycode keyCode, KeyEvent e)
    {
      return m_action(v, keyCode, e);
    }
  }
}
