/*
 * Holds one Include overload for each of several Android widget types, two .NET interfaces and the
 * MvvmCross file plugin. Each body subscribes to an event or reads and writes a property, so those
 * members are referenced from code. If a method ran on a live object, its handler would act on it,
 * for example flipping Checked back whenever it changes.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Plugins.File.Droid;

namespace ALRINOR.Zeno.SurveyEngines.Platform.Android
{
	public class LinkingHelper
    {
        public void Include(Button button)
        {
            button.Click += (s, e) => button.Text = button.Text + "";
        }

        public void Include(RadioButton radioButton)
        {
            radioButton.CheckedChange += (sender, args) => radioButton.Checked = !radioButton.Checked;
        }

        public void Include(View view)
        {
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(TextView text)
        {
            text.TextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(System.Collections.Specialized.INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
            {
                var h = e.Action + "" + e.NewItems + e.NewStartingIndex + e.OldItems + e.OldStartingIndex;
            };
        }

        /// <summary>
        /// If this ran, the handler would execute the command with a null parameter whenever
        /// CanExecuteChanged fires and CanExecute(null) is true.
        /// </summary>
        public void Include(System.Windows.Input.ICommand command)
        {
            command.CanExecuteChanged += (s, e) =>
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            };
        }

        public void Include(Plugin filePlugin)
        {
            // Unlike the other overloads, this calls Load on the plugin directly instead of only
            // hooking an event.
            filePlugin.Load();
        }


    }
}
