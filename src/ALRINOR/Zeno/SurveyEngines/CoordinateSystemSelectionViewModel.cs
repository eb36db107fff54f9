/*
 * Lets the user browse a tree of spatial reference sets and pick one spatial reference, closing
 * the dialog when a leaf is chosen. The constructor creates the factory and calls Reset, which
 * loads the starting set. SelectCoordinateSystemItem either descends into a folder item or opens
 * the chosen name and reports it. m_spatialRefSet is the shared cursor: LoadSpatialReferences
 * rebuilds Items from it, GoToPrevious moves it to the parent, and OkVisibility shows the
 * back-bound Apply button only below the top level. A completed pick raises OnClosed with OK and
 * publishes a SpatialReferenceSelectedMessage through the MvvmCross messenger.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Reflection;

using log4net;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// The Apply command of this dialog means going back one level, not confirming; a selection is
    /// confirmed by picking a leaf item.
    /// </summary>
    class CoordinateSystemSelectionViewModel:MvxViewModel, IDialogViewModel, IDialogEvents
    {
        #region Member Variables

        public event DialogEvents.OnClosedEventHandler OnClosed;

        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        private string m_strMsg;

        private string m_strTitle;

        /// <summary>
        /// Bound to the Apply (back) button; it is Invisible at the top set and Visible once inside
        /// a sub-set.
        /// </summary>
        private ZenoVisibility m_eOkVisibility;

        private MvxCommand m_cmdOkBtnClicked = null;

        /// <summary>
        /// The current selection, set by a leaf pick or from outside; LoadSpatialReferences uses it
        /// to mark the matching item active.
        /// </summary>
        private ISpatialReference m_spatialRef;

        // CANCEL button 
        private MvxCommand m_cmdCancelBtnClicked = null;

        // set of spatial reference
        private ISpatialReferenceSet m_spatialRefSet;

        // spatial reference factory
        private ISpatialReferenceFactory m_spatialRefFactory;

        private MvxCommand<CoordinateSystemItem> m_cmdSelectItems;

        //for the selection of each item in the collection
        private MvxCommand<CoordinateSystemItem> m_cmdSelectCoordSys = null;

        //list of items to be displayed
        private ObservableCollection<CoordinateSystemItem> m_lstCoordSysItems;
        #endregion

        #region Public Methods

        /// <summary>
        /// Items must exist before Reset, because LoadSpatialReferences clears and fills this same
        /// collection; a factory failure is logged and leaves the list empty.
        /// </summary>
        public CoordinateSystemSelectionViewModel()
        {
            try
            {
                m_lstCoordSysItems = new ObservableCollection<CoordinateSystemItem>();

                // get Spatial reference factory object
                m_spatialRefFactory = new SpatialReferenceFactoryClass();

                Reset();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Call this function to go back to previous sub menu
        /// </summary>
        /// <returns>true if successful</returns>
        public bool GoToPrevious()
        {
            bool res = false;
            try
            {
                // Steps the cursor to the parent set. Example: root, then A, then B; from B the
                // cursor moves to A, A reloads, true is returned and the button stays visible
                // since A has a parent; from A it moves to the root and the button is hidden. From
                // a set with no parent the cursor becomes null, the list is not reloaded and false
                // is returned, as it is on later calls until Reset or a folder pick sets the
                // cursor again.
                if (m_spatialRefSet != null)
                {
                    m_spatialRefSet = m_spatialRefSet.ParentSet;
                    if (m_spatialRefSet != null)
                    {
                        res = true;
                        LoadSpatialReferences();
                    }
                    if (m_spatialRefSet == null || m_spatialRefSet.ParentSet == null)
                    {
                        OkVisibility = ZenoVisibility.Invisible;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return res;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the value of all the items in the list.
        /// </summary>
        public ObservableCollection<CoordinateSystemItem> Items
        {
            get
            {
                return m_lstCoordSysItems;
            }
            // Swaps the bound collection and notifies; LoadSpatialReferences then works on
            // whatever collection the field holds.
            set
            {
                m_lstCoordSysItems = value;
                base.RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Call this function to reload the coord systems from root set
        /// </summary>
        public void Reset()
        {
            try
            {
                // Replaces the cursor with the set the factory returns here, discarding any
                // navigation; m_spatialRef is kept and gets highlighted again when its set is
                // shown.
                m_spatialRefSet = m_spatialRefFactory.GetSpatialReferenceSet("");
                LoadSpatialReferences();
                Title = Strings.SelectCoordinateSystem;
                OkVisibility = ZenoVisibility.Invisible;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public ICommand SelectCoordinateSystem
        {
            get
            {
                // Per-item command taking the tapped CoordinateSystemItem; built once and cached.
                this.m_cmdSelectCoordSys = this.m_cmdSelectCoordSys ?? new MvxCommand<CoordinateSystemItem>(SelectCoordinateSystemItem);
                return this.m_cmdSelectCoordSys;
            }
        }

        /// <summary>
        /// Visibility trigger for OK button
        /// </summary>
        public ZenoVisibility OkVisibility
        {
            get
            {
                return m_eOkVisibility;
            }
            set
            {
                m_eOkVisibility = value;
                base.RaisePropertyChanged(()=>OkVisibility);
            }
        }

        /// <summary>
        /// Property for getting the currently selected spatial reference
        /// </summary>
        public ISpatialReference SpatialReference
        {
            get
            {
                return m_spatialRef;
            }
            set
            {
                // Setting this does not refresh Items; the active mark changes only on the next
                // LoadSpatialReferences.
                m_spatialRef = value;
            }
        }

        public string AcceptButtonText
        {
            get
            {
                // The accept slot is labelled as a previous/back button, matching Apply being
                // wired to OnBackButtonClicked.
                return Strings.PreviousButtonText;
            }
        }
        public string CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        #endregion

        #region Private functions
        /// <summary>
        /// Fill the ListView with spatial reference sets and spatial reference objects
        /// </summary>
        void LoadSpatialReferences()
        {
            try
            {
                // clear all children
                m_lstCoordSysItems.Clear();

                // get the enumerator object of spatial reference
                IEnumSpatialReferenceSet esrs = m_spatialRefSet.GetSubSets();
                ISpatialReferenceSet subSet = null;
                while ((subSet = esrs.Next()) != null)
                {
                    // if child
                    m_lstCoordSysItems.Add(new CoordinateSystemItem()
                    {
                        Name = subSet.Name,
                        Image = "Folder_General",
                        IsContainer = true,
                        Value = subSet,
                        RadioButtonVisibility = ZenoVisibility.Invisible,
                        IsButtonClickable = false,
                        IsButtonVisible = false
                    });
                }
                // Spatial references are listed only for sets that have a parent, so the top set
                // shows folders only; each item's Value is the IName, opened only when it is
                // picked.
                if (m_spatialRefSet.ParentSet != null)
                {
                    IEnumName spatialRefs = m_spatialRefSet.GetSpatialReferences();
                    IName spatialRefName = null;
                    while ((spatialRefName = spatialRefs.Next()) != null)
                    {
                        // if child
                        m_lstCoordSysItems.Add(new CoordinateSystemItem()
                        {
                            Name = spatialRefName.Name,
                            ImageVisibility = ZenoVisibility.Invisible,
                            Image = "Coordinate_System",
                            Value = spatialRefName,
                            IsButtonVisible = false,
                            IsButtonClickable = true,
                            PropertyImage = "Action_Accept_Light"
                        });

                    }
                    // Marks the first item, folder or reference, whose name equals the selected
                    // reference's name; later items with the same name stay unmarked.
                    if (m_spatialRef != null)
                    {
                        foreach (CoordinateSystemItem csi in m_lstCoordSysItems)
                        {
                            if (csi.Name == m_spatialRef.Name)
                            {
                                csi.IsActive = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region Event Handlers

        void SelectCoordinateSystemItem(CoordinateSystemItem itemCoordSys)
        {
            try
            {
                // A folder item moves the cursor down, titles the dialog with the folder name and
                // shows the back button.
                if (itemCoordSys.IsContainer)
                {
                    m_spatialRefSet = itemCoordSys.Value as ISpatialReferenceSet;
                    Title = itemCoordSys.Name;
                    LoadSpatialReferences();
                    OkVisibility = ZenoVisibility.Visible;
                }
                else
                {
                    // get the object
                    m_spatialRef = (itemCoordSys.Value as IName).Open() as ISpatialReference;

                    // The OK result and the message are both sent only when OnClosed has a
                    // subscriber; otherwise the dialog closes without publishing the selection.
                    if (this.OnClosed != null)
                    {
                        this.OnClosed(DialogViewResult.OK);
                        SpatialReferenceSelectedMessage msg = new SpatialReferenceSelectedMessage(this);
                        msg.SpatialReference = m_spatialRef;
                        Mvx.Resolve<IMvxMessenger>().Publish(msg);
                    }
                    Close(this);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// The result of GoToPrevious is ignored, so pressing back at the top leaves the dialog
        /// open.
        /// </summary>
        private void OnBackButtonClicked()
        {
            GoToPrevious();
        }

        /// <summary>
        /// Handles the Clicked event of the cancel button.
        /// Closes the dialog and reports DialogViewResult.Cancel
        /// </summary>
        private void OnCancelButtonClicked()
        {
            try
            {
                if (this.OnClosed != null)
                {
                    this.OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            Close(this);
        }

        #endregion Event Handlers

        #region IDialogViewModel Members

        public string Title 
        {
            get 
            {
                return (this.m_strTitle);
            }
            set
            {
                this.m_strTitle = value;
            }
        }

        public string Message
        { 
            get
            {
                return (this.m_strMsg);
            }
            set
            {
                this.m_strMsg = value;
            }
        }

        public ICommand Apply
        {
            get
            {
                this.m_cmdOkBtnClicked = this.m_cmdOkBtnClicked ?? new MvxCommand(OnBackButtonClicked);
                return this.m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                this.m_cmdCancelBtnClicked = this.m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return this.m_cmdCancelBtnClicked;
            }
        }

        #endregion IDialogViewModel Members
    }
}
