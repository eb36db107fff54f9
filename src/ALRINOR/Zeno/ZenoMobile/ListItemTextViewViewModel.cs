using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// List row holding display text and an associated value, with change notification for binding.
    /// </summary>
    public class ListItemTextViewViewModel : MvxViewModel
    {
        public ListItemTextViewViewModel(String text, String value)
        {
            m_text = text;
            m_value = value;
        }

        /// <summary>
        /// Gets or sets the m_isFocused.
        /// </summary>
        /// <value>
        /// The m_isFocused.
        /// </value>
        public bool IsFocused
        {
            get
            {
                return m_isFocused;
            }

            set
            {
                m_isFocused = value;
                RaisePropertyChanged(() => IsFocused);
            }
        }

        /// <summary>
        /// Gets or sets the m_testClick.
        /// </summary>
        /// <value>
        /// The m_testClick.
        /// </value>
        public ICommand TestClick
        {
            get
            {
                return m_testClick;
            }

            set
            {
                m_testClick = value;
                RaisePropertyChanged(() => TestClick);
            }
        }

        /// <summary>
        /// Gets or sets the m_text.
        /// </summary>
        /// <value>
        /// The m_text.
        /// </value>
        public string Text
        {
            get
            {
                return m_text;
            }

            set
            {
                m_text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Gets or sets the m_value.
        /// </summary>
        /// <value>
        /// The m_value.
        /// </value>
        public string Value
        {
            get
            {
                return m_value;
            }

            set
            {
                m_value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// Returns the display text so list controls that call ToString show it.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        bool m_isFocused;
        ICommand m_testClick;
        string m_text;
        string m_value;
    }
}
