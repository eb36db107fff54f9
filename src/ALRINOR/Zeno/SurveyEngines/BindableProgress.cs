/*
 * Wraps an indeterminate, non-cancelable ProgressDialog behind a Message and a Visible property.
 * Setting Visible to true creates and shows a new dialog with the current Message, and setting it
 * to false hides the dialog and releases it. A Message set while the dialog is showing does not
 * reach that dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace ALRINOR.Zeno.SurveyEngines
{
    class BindableProgress
    {
        private string m_strMsg = null;

        readonly Context m_context;
        ProgressDialog m_progressDlg;


        public BindableProgress(Context context)
        {
            m_context = context;
        }

        public string Message
        {
            get { return m_strMsg; }
            set { m_strMsg = value; }
        }
        public bool Visible
        {
            // Visibility is worked out from whether a dialog is currently held.
            get { return m_progressDlg != null; }
            set
            {
                // Setting the same value again does nothing, so a second true never stacks another
                // dialog.
                if (value == Visible)
                    return;

                if (value)
                {
                    m_progressDlg = new ProgressDialog(m_context);
                    m_progressDlg.SetMessage(m_strMsg);
                    m_progressDlg.Indeterminate = true;
                    m_progressDlg.SetCancelable(false);
                    m_progressDlg.Show();
                }
                else
                {
                    m_progressDlg.Hide();
                    m_progressDlg = null;
                }
            }
        }
    }
}
