/*
 * Holds a validation message and its visibility for binding; both properties raise change
 * notifications, and the message starts with Invisible visibility.
 */
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    public class ValidationMessageViewModel : MvxViewModel
    {

        private string m_message;

        /// <summary>
        /// Set independently of Message; assigning a message does not change the visibility.
        /// </summary>
        private ZenoVisibility m_visibility;

        public ValidationMessageViewModel()
            : base()
        {
            m_visibility = ZenoVisibility.Invisible;
        }

        public string Message
        {
            get
            {
                return m_message;
            }
            set
            {
                m_message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        public ZenoVisibility Visibility
        {
            get
            {
                return m_visibility;
            }
            set
            {
                m_visibility = value;
                RaisePropertyChanged(() => Visibility);
            }
        }       
    }
}
