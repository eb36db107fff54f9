/*
 * Bindable item with a text and an icon; only IsSelected raises change notifications, while Text
 * and Icon are plain auto-properties.
 */
using MvvmCross.Core.ViewModels;


namespace ALRINOR.Zeno.AppCore
{
    public class SolutionTypeViewModel : MvxNotifyPropertyChanged
    {
        public string Text { get; set; }
        public string Icon { get; set; }
        private bool m_isSelected;
        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
