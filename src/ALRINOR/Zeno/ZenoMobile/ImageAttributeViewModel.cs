/*
 * Edits an image attribute whose stored value is a file name inside the project's images folder.
 * Setting ImageName marks the attribute dirty, re-validates and raises change for both the name
 * and the derived ImagePath, so bound previews follow. DeleteCurrentImage removes the file, clears
 * the name, writes the cleared value straight back to the row and saves it.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.UIControls;
using MvvmCross.Core.ViewModels;
using System;
using System.IO;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ImageAttributeViewModel : AttributeViewModel
    {
        public string ImageName
        {
            get => m_imageName;
            set
            {
                m_bDirty = true;
                m_imageName = value;
                Validate();
                RaisePropertyChanged(() => ImageName);
                // ImagePath has no setter of its own, so its change is raised here whenever the
                // name changes.
                RaisePropertyChanged(() => ImagePath);
            }
        }

        public string ImagePath
        {
            // Blank or whitespace names give null; otherwise the images folder path and the name
            // are joined as they are, with no separator added, so the result is a valid path only
            // if the folder path ends with one.
            get => string.IsNullOrWhiteSpace(ImageName)
                ? null
                : Project.GetPath(ProjectPathType.Images) + ImageName;
        }

        public IProject Project
        {
            get => m_project;
            set
            {
                m_project = value;
                RaisePropertyChanged(() => Project);
            }
        }

        public string HintText
        {
            // The hint appears only for a required field whose name is null or empty.
            get => !string.IsNullOrEmpty(ImageName) || !Field.IsRequired()
                ? ""
                : ALRINOR.Zeno.ZenoMobile.Strings.RequiredValueHintText;
        }

        public string ValidationMessage
        {
            get => m_validationMessage;
            set
            {
                m_validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        public System.Drawing.Point PreviewResolution
        {
            get => m_previewResolution;
        }

        public System.Windows.Input.ICommand SelectItems
        {
            get => m_selectItems;
            set
            {
                m_selectItems = value;
                RaisePropertyChanged(() => SelectItems);
            }
        }

        public System.Windows.Input.ICommand TakePicture
        {
            get => m_takePicture;
            set
            {
                m_takePicture = value;
                RaisePropertyChanged(() => TakePicture);
            }
        }

        public ImageAttributeViewModel()
        {
        }

        public ImageAttributeViewModel(IField field, IRow feature, int columnIndex) : base(field, feature, columnIndex)
        {
            // The project comes from the application singleton, which must be an
            // IZenoMobileApplication or this cast throws.
            var zenoApp = (IZenoMobileApplication)ZenoApp.GetInstance();
            Project = zenoApp.Project;
        }

        protected override void Init()
        {
            Validators.Add(new AttributeValidator(Field));
        }

        public void DeleteCurrentImage()
        {
            try
            {
                // With no image set ImagePath is null and File.Exists returns false, so only the
                // row update runs.
                if (File.Exists(ImagePath))
                {
                    File.Delete(ImagePath);
                }
                ImageName = null;
                // Writes the now-null name through Value to this view model's column and saves, so
                // the row no longer names the deleted file; an exception at any step is logged and
                // the remaining steps are skipped.
                m_featureRow.SetValue(m_columnIndex, Value);
                m_featureRow.Save();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public override bool Validate()
        {
            if (trycast<IAutoField>.obj(Field))
                return IsValid = true;
            // All stops at the first failing validator, so ValidationMessage holds that
            // validator's message; on success the message is cleared.
            IsValid = Validators.All(item =>
            {
                if (item.Validate(ImageName))
                    return true;
                ValidationMessage = item.Message;
                return false;
            });
            if (IsValid)
                ValidationMessage = null;
            return IsValid;
        }

        protected override object Value
        {
            get => ImageName;
            // Any non-string value, including null, is stored as an empty string, which HintText
            // and ImagePath treat like no image.
            set => ImageName = value is string ? (string)value : "";
        }

        private System.Windows.Input.ICommand m_selectItems;
        private System.Windows.Input.ICommand m_takePicture;

        /// <summary>
        /// One static 350 by 200 point is shared by all instances and has no setter.
        /// </summary>
        private readonly static System.Drawing.Point m_previewResolution = new System.Drawing.Point(350, 200);

        private IProject m_project;
        private string m_imageName;
        private string m_validationMessage;
    }
}
