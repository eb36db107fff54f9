/*
 * Runs a page wizard that can nest child wizards. m_lstWizardInfo holds one entry per open wizard
 * with its parent index and current page index, and m_stkPageInfo records every page shown so
 * Previous can walk back. The constructor installs a NewProfileWizard, with this dialog and a
 * fresh profile as parameters, and shows its first page shortly afterwards. Next lets the current
 * page veto, then advances: it climbs to parent wizards when a child runs out or enters a page's
 * child wizard. When no page is left, the view model closes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    internal class WizardViewModel : MvxViewModel, IWizardDialog
    {
        #region Nested Types
        // Type to store the page reference in the stack
        private class PageInfo
        {
            /// <summary>
            /// Index into m_lstWizardInfo of the wizard that owns the page.
            /// </summary>
            public int nInfoIndex;
            public int nPageIndex;
            public IWizardPage  Page;

            public PageInfo()
            {
            }

            public PageInfo(int nInfo, int nPage, IWizardPage wp)
            {
                Page = wp;
                nInfoIndex = nInfo;
                nPageIndex = nPage;
            }
        }

        private class WizardInfo
        {
            public IWizard wiz;
            /// <summary>
            /// Starts at 0, the page a wizard opens on. GetNextPage raises it, and GetPreviousPage
            /// lowers or resyncs it.
            /// </summary>
            public int nCurrentPageIndex;
            /// <summary>
            /// -1 marks the root. GetNextPage stops climbing at a negative index and returns null.
            /// </summary>
            public int nParentInfoIndex = -1;

            private WizardInfo()
            {
            }

            public WizardInfo(IWizard wz)
            {
                wiz = wz;
            }

            public WizardInfo(int index, IWizard wz)
            {
                wiz = wz;
                nParentInfoIndex = index;
            }
        }
        #endregion

        #region Fields
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private String m_strTitle = Strings.NewRTKProfile;
        private IMvxCommand m_cmdRun;
        private Boolean m_bIsNextEnabled = false;
        private IWizard m_wizNewProfile = null;
        private IMvxCommand m_cmdCancel;
        private IMvxCommand m_cmdFinish;
        private IMvxCommand m_cmdGoToNext;
        private Boolean m_bIsPreviousEnabled = false;
        private Boolean m_bIsPreviousVisible = false;
        private IWizardPage m_wizPageCurrent = null;
        private IMvxCommand m_cmdGoToPrevious;
        /// <summary>
        /// The top entry is the page on screen. RunWizard pushes the root's first page as the
        /// bottom entry.
        /// </summary>
        private Stack<PageInfo> m_stkPageInfo = new Stack<PageInfo>();
        /// <summary>
        /// Entry 0 is the root wizard behind the Wizard property. Child wizards are appended behind
        /// their parents as they are entered.
        /// </summary>
        private List<WizardInfo> m_lstWizardInfo = new List<WizardInfo>();
        private String m_strNextBtnText = null;
        private String m_strPreviousBtnText = null;
        #endregion

        #region Constructor
        public WizardViewModel()
        {
            try
            {
                Wizard = new NewProfileWizard();
                // Pages find what they need in this array by type, as RadioRTKDetailsViewModel
                // does for the dialog and the profile.
                Wizard.Parameters = new object[]
                {
                    this as IWizardDialog,
                    GNSSMeasurementEngine.ProfileManager.CreateProfile()
                };
                PreviousViewText = PreviousButtonText;
                NextViewText = NextButtonText;
                // RunWizardAsync returns at its first await, so the constructor finishes before
                // the first page is shown.
                RunWizardAsync();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private async void RunWizardAsync()
        {
            // Awaiting the delay defers RunWizard until after construction. RunWizard catches and
            // logs its own exceptions, so none escape this async void method.
            await Task.Delay(100);
            RunWizard();
        }
        #endregion
        
        #region Properties
        public String Title
        {
            get { return m_strTitle; }
            set 
            { 
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public Boolean IsNextEnabled
        {
            get { return m_bIsNextEnabled; }
            set
            {
                m_bIsNextEnabled = value;
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }

        public Boolean IsPreviousEnabled
        {
            get { return m_bIsPreviousEnabled; }
            set
            {
                m_bIsPreviousEnabled = value;
                RaisePropertyChanged(() => IsPreviousEnabled);
            }
        }
        
        public Boolean IsPreviousVisible
        {
            get { return m_bIsPreviousEnabled; }
            set
            {
                m_bIsPreviousEnabled = value;
                RaisePropertyChanged(() => IsPreviousVisible);
            }
        }

        public String PreviousViewText
        {
            get { return m_strPreviousBtnText; }
            set
            {
                m_strPreviousBtnText = value;
                RaisePropertyChanged(() => PreviousViewText);
            }
        }

        public String NextViewText
        {
            get { return m_strNextBtnText; }
            set
            {
                m_strNextBtnText = value;
                RaisePropertyChanged(() => NextViewText);
            }
        }

        public IWizardPage CurrentWizardPage
        {
            get { return m_wizPageCurrent; }
            set
            {
                m_wizPageCurrent = value;
                RaisePropertyChanged(() => CurrentWizardPage);
            }
        }

        // Accessor for the Previous button text
        private String PreviousButtonText
        {
            get { return "< " + Strings.PreviousButtonText; }
        }

        // Accessor for the Next button text
        private String NextButtonText
        {
            get { return Strings.NextButtonText + " >"; }
        }
        #endregion

        #region Page Handling
        private PageInfo GetCurrentPage()
        {
            // An empty stack means RunWizard hasn't pushed the first page yet, and Next and
            // Previous then do nothing.
            if (m_stkPageInfo.Count == 0)
                return null;

            return m_stkPageInfo.Peek();
        }

        /// <summary>
        /// Advances the given wizard's page index as a side effect. Example: a root (index 0) with
        /// 3 pages is at page 1, and a child (index 1, parent 0) with 2 pages is at page 1.
        /// GetNextPage(1) finds the child on its last page and recurses to GetNextPage(0), which
        /// moves the root to page 2 and returns it. Had the root also been on its last page,
        /// recursion would reach -1 and return null.
        /// </summary>
        private PageInfo GetNextPage(int nInfoIndex)
        {
            if (nInfoIndex < 0)
                return null;

            if (m_lstWizardInfo[nInfoIndex].nCurrentPageIndex < m_lstWizardInfo[nInfoIndex].wiz.Pages.Count - 1)
            {
                // still pages left in this wizard
                m_lstWizardInfo[nInfoIndex].nCurrentPageIndex++;
                var wp = m_lstWizardInfo[nInfoIndex].wiz.Pages[m_lstWizardInfo[nInfoIndex].nCurrentPageIndex];
                return new PageInfo(nInfoIndex, m_lstWizardInfo[nInfoIndex].nCurrentPageIndex, wp);
            }
            else
            {
                // last page of this wizard, try back at parent wizard
                return GetNextPage(m_lstWizardInfo[nInfoIndex].nParentInfoIndex);
            }
        }

        private PageInfo GetPreviousPage()
        {
            // With one entry or none there is no earlier page, and nothing is popped.
            if (m_stkPageInfo.Count <= 1)
                return null;

            PageInfo pageInfo = m_stkPageInfo.Pop();
            if (pageInfo != null)
            {
                // The popped page's wizard moves back one page, never below 0.
                if (m_lstWizardInfo[pageInfo.nInfoIndex].nCurrentPageIndex > 0)
                    m_lstWizardInfo[pageInfo.nInfoIndex].nCurrentPageIndex--;
            }

            // When only one page is on the stack nothing is left to show, so the first page is
            // kept and callers stay put.
            if (m_stkPageInfo.Count == 0)
                return null;

            PageInfo newPageInfo = m_stkPageInfo.Peek();
            // Resyncs the wizard that owns the revealed page to that page. This matters when the
            // popped page belonged to another wizard.
            m_lstWizardInfo[newPageInfo.nInfoIndex].nCurrentPageIndex = newPageInfo.nPageIndex;
            return newPageInfo;
        }
        
        /// <summary>
        /// True only when every listed wizard is on its last page, and the loop stops at the first
        /// that isn't. Example: a root with 3 pages at index 2 and a child with 2 pages at index 0
        /// gives false.
        /// </summary>
        private Boolean IsFinishButtonActive()
        {
            Boolean bActive = true;

            int nCount = m_lstWizardInfo.Count;
            for (int i = 0; i < nCount && bActive == true; i++)
            {
                bActive = (m_lstWizardInfo[i].nCurrentPageIndex >= m_lstWizardInfo[i].wiz.Pages.Count - 1);
            }
            return bActive;
        }

        #endregion

        #region Commands

        private void CancelWizard()
        {
        }

        /// <summary>
        /// Pages also run this through IWizardDialog.Finish, as RadioRTKDetailsViewModel does after
        /// saving.
        /// </summary>
        private void FinishWizard()
        {
            base.Close(this);
        }

        private void GoToNextPage()
        {
            try
            {
                PageInfo pageInfo = GetCurrentPage();
                if (pageInfo == null)
                    return;

                // The page may veto leaving. RadioRTKDetailsViewModel returns false while it shows
                // its status dialog.
                if (m_wizPageCurrent.Deactivate(PageNavigationType.Next) == false)
                    return;

                PageInfo nextPageInfo = null;

                // Pages reached by stepping get the root's parameters, while the first page of a
                // child wizard gets the child's.
                object[] aParam = Wizard.Parameters;
                if (pageInfo.Page.HasWizard() == false)
                {
                    nextPageInfo = GetNextPage(pageInfo.nInfoIndex);
                }
                else
                {
                    IWizard wizNext = pageInfo.Page.Wizard;
                    // The child is appended with the current page's wizard as its parent, and it
                    // starts on page 0.
                    m_lstWizardInfo.Add(new WizardInfo(pageInfo.nInfoIndex, wizNext));
                    nextPageInfo = new PageInfo(m_lstWizardInfo.Count - 1, 0, m_lstWizardInfo[m_lstWizardInfo.Count - 1].wiz.Pages[0]);
                    aParam = wizNext.Parameters;
                }

                if (nextPageInfo == null)
                {
                    // No page is left in any wizard, so the wizard view model closes.
                    base.Close(this);
                    return;
                }

                // Parameters are assigned before Activate, so a page can rely on them when it
                // activates.
                CurrentWizardPage = nextPageInfo.Page;
                Title = m_wizPageCurrent.Title;
                m_wizPageCurrent.Parameters = aParam;
                m_wizPageCurrent.Activate();

                // push the active page on stack
                m_stkPageInfo.Push(nextPageInfo);
                DoShowViewModel(m_wizPageCurrent.GetType());

                // Activate cancel and Finish buttons
                IsPreviousVisible = true;
                // Once no wizard has pages left and the new page opens no child wizard, Next shows
                // OK when the root's Count is 1, or the finish text otherwise.
                if (m_wizPageCurrent.HasWizard() == false && IsFinishButtonActive() == true)
                {
                    if (Wizard.Count == 1)
                        NextViewText = Strings.Ok;
                    else
                        NextViewText = Strings.FinishButtonText;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void DoShowViewModel(Type type)
        {
            // No bundles and no requester are passed, so the view model is shown by type alone.
            base.ShowViewModel(type, (IMvxBundle)null, (IMvxBundle)null, (MvxRequestedBy)null);            
        }

        private void GoToPreviousPage()
        {
            try
            {
                PageInfo pageInfo = GetCurrentPage();
                if (pageInfo == null)
                    return;

                // Previous also lets the page veto, and RadioRTKDetailsViewModel always allows it.
                if (m_wizPageCurrent.Deactivate(PageNavigationType.Previous) == false)
                    return;

                PageInfo prevPageInfo = GetPreviousPage();
                if (prevPageInfo == null)
                    return;

                CurrentWizardPage = prevPageInfo.Page;
                Title = m_wizPageCurrent.Title;
                // Unlike Next, this path makes no Activate call; the revealed page only gets the
                // root's parameters again.
                m_wizPageCurrent.Parameters = Wizard.Parameters;
                DoShowViewModel(m_wizPageCurrent.GetType());

                // Modify wizard array
                if (pageInfo.nInfoIndex != prevPageInfo.nInfoIndex)
                {
                    // Backing out of the first page of the newest child wizard drops that child's
                    // entry. Entering it again with Next then adds a fresh entry starting at page
                    // 0.
                    if (pageInfo.nInfoIndex == m_lstWizardInfo.Count - 1 && pageInfo.nPageIndex == 0)
                    {
                        m_lstWizardInfo.RemoveAt(m_lstWizardInfo.Count - 1);
                    }
                }

                // After a step back at least one page lies ahead, so Next shows its normal text.
                // At the bottom of the stack Previous is hidden.
                IsNextEnabled = true;
                NextViewText = NextButtonText;
                if (m_stkPageInfo.Count == 1)
                {
                    IsPreviousVisible = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void RunWizard()
        {
            try
            {
                CurrentWizardPage = m_lstWizardInfo[0].wiz.Pages[0];
                IsPreviousVisible = false;
                // A root with one page and no child wizard shows OK or the finish text at once,
                // using the same Count rule as GoToNextPage.
                if (m_lstWizardInfo == null || m_lstWizardInfo[0].wiz.Pages.Count <= 1 && m_wizPageCurrent.HasWizard() == false)
                {
                    // only one page
                    if (Wizard.Count == 1)
                        NextViewText = Strings.Ok;
                    else
                        NextViewText = Strings.FinishButtonText;
                }
                else
                {
                    // Wizard has more than 1 page -> so do not show finish button until next page is shown
                    NextViewText = NextButtonText;
                }

                Title = Strings.RtkWizard;
                m_wizPageCurrent.Parameters = Wizard.Parameters;
                DoShowViewModel(m_wizPageCurrent.GetType());
                // The first page is pushed as (0, 0) after it is shown. It is never popped,
                // because GetPreviousPage keeps the last entry.
                m_stkPageInfo.Push(new PageInfo(0, 0, m_wizPageCurrent));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion

        #region Commands
        public IMvxCommand Cancel
        {
            // Each command is created on first read and cached, so bindings always get the same
            // instance.
            get { return m_cmdCancel = m_cmdCancel ?? new MvxCommand(CancelWizard); }
        }

        public IMvxCommand Finish
        {
            get { return m_cmdFinish = m_cmdFinish ?? new MvxCommand(FinishWizard); }
        }

        public IMvxCommand GoToNext
        {
            get { return m_cmdGoToNext = m_cmdGoToNext ?? new MvxCommand(GoToNextPage); }
        }

        public IMvxCommand GoToPrevious
        {
            get { return m_cmdGoToPrevious = m_cmdGoToPrevious ?? new MvxCommand(GoToPreviousPage); }
        }

        public IMvxCommand Run
        {
            get { return m_cmdRun = m_cmdRun ?? new MvxCommand(RunWizard); }
        }
        #endregion
        #region Parameterisation

        /// <summary>
        /// wizard to run
        /// </summary>
        public IWizard Wizard 
        {
            get
            {
                // Throws if the list is empty; the constructor fills it through the setter.
                return m_lstWizardInfo[0].wiz;
            }
            set
            {
                // Replacing the wizard drops every child-wizard entry too, while the page stack is
                // left as it is.
                m_lstWizardInfo.Clear();
                m_lstWizardInfo.Add(new WizardInfo(value));
            }

        }
        #endregion
    }
}
