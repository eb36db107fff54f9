/*
 * Wraps one project as an item in a selectable list. The item shows the project's name and
 * creation date, an icon for its storage location and a loading flag. Selecting the item also sets
 * its active state.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ProjectItemViewModel : SelectableListViewItem
    {
        IProject m_project;
        bool m_isLoading;
        public ProjectItemViewModel()
        {
            IsButtonClickable = true;
            IsButtonVisible = true;
            RadioButtonVisibility = ZenoVisibility.Invisible;
            NotifyIsActiveChangedProperty = true;
        }

        public int ProjectImage
        {
            get
            {
                // Internal and ExternSD map to drawable resources, and any other storage type
                // yields -1. Reading this before a project is assigned throws.
                switch (m_project.StorageLocation)
                {
                    case StorageType.Internal: return Resource.Drawable.folder;
                    case StorageType.ExternSD: return Resource.Drawable.Projects;
                    default: return -1;
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return m_isLoading;
            }
            set
            {
                m_isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public new bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // The same value goes to IsActive and base.IsSelected, so selection and active
                // state stay equal when set through this property.
                base.IsSelected = IsActive = value;
            }
        }

        public IProject Project 
        {
            get
            {
                return m_project;
            }
            set
            {
                m_project = value;
                Name = m_project.Name;
                // The "g" format gives the general short date and time in the current culture, and
                // it replaces any description with the creation date.
                Description = m_project.CreationDate.ToString("g");
            }
        }
    }
}
