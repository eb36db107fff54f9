/*
 * Bindable list item with an id, name, description, images, selection, lock, visibility and an
 * action button. Most setters store the value and raise PropertyChanged. ID, Value and
 * NotifyIsActiveChangedProperty never notify, and IsActive notifies only when
 * NotifyIsActiveChangedProperty is true. IsImageClickable and ShowProperties are aliases over
 * IsButtonClickable and ButtonClickCommand. The three subclasses at the end add no members.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Windows.Input;

namespace ALRINOR.Zeno.Framework
{
    public class SelectableListViewItem : MvxNotifyPropertyChanged, ISelectableItemViewModel
    {
        #region 字段
        private int m_nId;

        private bool m_bIsLocked;

        private string m_strName;

        private string m_strDesc;

        private bool m_bIsActive;

        /// <summary>
        /// Items and their buttons start visible and clickable, and every other flag starts false.
        /// The radio button starts Visible, the enum's zero value.
        /// </summary>
        private bool m_bIsVisible = true;

        private object m_objValue;

        private bool m_bIsSelected;

        private ICommand m_buttonClickCommand;

        /// <summary>
        /// Off by default, so IsActive changes are silent until a caller turns this on.
        /// </summary>
        private bool m_bNotifyIsActiveProperty;

        private ZenoVisibility m_radioButtonVisibility;

        private bool m_bIsButtonVisible = true;

        private bool m_isButtonClickable = true;

        private string m_strImg;

        private string m_strButtonImg;

        #endregion

        public SelectableListViewItem()
        {
            
        }

        /// <summary>
        /// Plain storage: changing ID does not notify bound views.
        /// </summary>
        public virtual Int32 ID
        {
            get { return m_nId; }
            set { m_nId = value; }
        }

        public virtual bool NotifyIsActiveChangedProperty
        {
            get { return m_bNotifyIsActiveProperty; }
            set { m_bNotifyIsActiveProperty = value; }
        }

        /// <summary>
        /// Setting this raises IsButtonClickable and then IsImageClickable. Setting
        /// IsButtonClickable directly raises only its own name, so views bound here miss that
        /// change.
        /// </summary>
        public virtual bool IsImageClickable
        {
            get { return IsButtonClickable; }
            set { 
                IsButtonClickable = value;
                RaisePropertyChanged(() => IsImageClickable);
            }
        }

        public virtual bool IsLocked
        {
            get { return m_bIsLocked; }
            set
            {
                m_bIsLocked = value;
                RaisePropertyChanged(() => IsLocked);
            }
        }

        /// <summary>
        /// Selection always notifies, unlike activation.
        /// </summary>
        public virtual bool IsSelected
        {
            get { return m_bIsSelected; }
            set
            {
                m_bIsSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public virtual bool IsVisible {

            get { return m_bIsVisible; }
            set
            {
                m_bIsVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Plain storage: changes to Value reach no bound view.
        /// </summary>
        public virtual object Value
        {
            get { return m_objValue; }
            set { m_objValue = value; }
        }



        /// <summary>
        /// A null assignment is stored as String.Empty, yet the getter returns null until the first
        /// set.
        /// </summary>
        public virtual string Image
        {
            get { return m_strImg; }
            set
            {
                m_strImg = value != null ? value : String.Empty;
                RaisePropertyChanged(() => Image);
            }
        }

        public virtual string ButtonImage
        {
            get { return m_strButtonImg; }
            set
            {
                m_strButtonImg = value;
                RaisePropertyChanged(() => ButtonImage);
            }
        }


        /// <summary>
        /// Alias of ButtonClickCommand; a set raises only ButtonClickCommand, never ShowProperties.
        /// </summary>
        public virtual ICommand ShowProperties
        {
            get { return ButtonClickCommand; }
            set { ButtonClickCommand = value; }
        }

        /// <summary>
        /// Not virtual, unlike most members, so subclasses cannot override it; IsButtonClickable is
        /// the same.
        /// </summary>
        public ZenoVisibility RadioButtonVisibility
        {
            get { return m_radioButtonVisibility; }
            set
            {
                m_radioButtonVisibility = value;
                RaisePropertyChanged(() => RadioButtonVisibility);
            }
        }
        public virtual ICommand ButtonClickCommand
        {
            get { return m_buttonClickCommand; }
            set { m_buttonClickCommand = value; 
                RaisePropertyChanged(() => ButtonClickCommand);
            }
        }

        /// <summary>
        /// Is model element material button enabled
        /// </summary>
        public bool IsButtonClickable
        {
            get { return m_isButtonClickable; }
            set { 
                m_isButtonClickable = value;
                RaisePropertyChanged(() => IsButtonClickable);
            }
        }


        public virtual bool IsButtonVisible
        {
            get { return m_bIsButtonVisible; }
            set
            {
                m_bIsButtonVisible = value;
                RaisePropertyChanged(() => IsButtonVisible);
            }
        }

        public virtual string Name
        {
            get {  return m_strName; }
            set
            {
                m_strName = value;
                RaisePropertyChanged(() => Name);
            }
          
        }

        public virtual string Description {

            get { return m_strDesc; }
            set
            {
                m_strDesc = value;
                RaisePropertyChanged(() => Description);
            }
         
        }


        /// <summary>
        /// Views hear this only if NotifyIsActiveChangedProperty was true before the set. For
        /// example, NotifyIsActiveChangedProperty = true followed by IsActive = true raises the
        /// notification, while under the default false the value changes silently.
        /// </summary>
        public virtual bool IsActive {
            get { return m_bIsActive; }
            set
            {
                m_bIsActive = value;
                if (m_bNotifyIsActiveProperty)
                {
                    RaisePropertyChanged(() => IsActive);
                }
            }
        
        }
    }


    /// <summary>
    /// CheckableListViewItem.
    /// </summary>
    public class CheckableListViewItem : SelectableListViewItem
    {
        public CheckableListViewItem() { 
        }
    }

    /// <summary>
    /// ActivatableListViewItem
    /// </summary>
    public class ActivatableListViewItem : SelectableListViewItem
    {
        public ActivatableListViewItem() { }
    }

    public class NavigableListViewItem : SelectableListViewItem {

        public NavigableListViewItem()
        {
        }
    }
}
