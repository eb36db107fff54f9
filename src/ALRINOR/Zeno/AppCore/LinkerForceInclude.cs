/*
 * Holds methods that read or change members of Android views, an activity and widgets; the private
 * constructor calls IsFocused, Title and ProgressBar in that order.
 */
using Android.Widget;
using Android.Views;
using Android.App;

namespace ALRINOR.Zeno.AppCore
{
    internal class LinkerForceInclude
    {
        private bool m_isFocused;

        private LinkerForceInclude(View view)
        {
            m_isFocused = IsFocused(view);
            Title(null, "text");
            ProgressBar(view as ProgressBar);
        }      
        
        internal bool IsFocused(View view)
        {
            return view.IsFocused;
        }

        internal void Checked(Switch s)
        {
            // Flips the switch's current checked state.
            s.Checked = !s.Checked;
        }

        internal void Title(Activity t, string text)
        {
            t.Title = text;
        }

        internal void ProgressBar(ProgressBar bar)
        {
            bar.Max = bar.Max++;
            bar.Indeterminate = !bar.Indeterminate;
        }
    }
}
