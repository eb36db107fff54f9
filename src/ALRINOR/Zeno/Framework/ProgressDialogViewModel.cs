/*
 * Bindable title and after-progress text for a progress dialog; each setter stores the value and
 * raises PropertyChanged.
 */
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// ProgressDialogViewModel
    /// </summary>
    public class ProgressDialogViewModel : MvxViewModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        private string m_strTitle;
        /// <summary>
        /// AfterProgressInfo
        /// </summary>
        private string m_strAfterProgressInfo;

        /// <summary>
        /// AfterProgressInfo
        /// </summary>
        public string AfterProgressInfo
        {
            get { return m_strAfterProgressInfo; }

            set
            {
                m_strAfterProgressInfo = value;
                // Raised on every set, even when the value is unchanged; the property name is
                // taken from the lambda.
                RaisePropertyChanged(() => AfterProgressInfo);
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return m_strTitle; }

            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }
    }
}
