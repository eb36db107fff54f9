/*
 * Base for the auto field editors. It holds one IAutoField and the same object viewed as IField,
 * which subclasses reach through AutoField and Field, and it leaves Type and Save to them.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public abstract class AutoFieldViewModelBase<T> : MvxViewModel, IAutoFieldViewModel
    {
        #region members

        protected IField m_Field;
        protected IAutoField m_AutoField;
        AutoFieldUiType m_type;

        #endregion

        public abstract AutoFieldUiType Type { get; }
        public abstract IField Save();

        public AutoFieldViewModelBase(IField fld)
        {
            // A field that is already an auto field is edited in place, so a subclass's Save
            // changes the caller's object.
            if ((m_AutoField = cast<IAutoField>.obj(fld)) != null)
            {
                m_Field = (IField)m_AutoField;
                return;
            }

            // Otherwise a new T is created, which needs T to have a public parameterless
            // constructor, and only the data type is copied over from fld.
            m_AutoField = cast<IAutoField>.obj(Activator.CreateInstance<T>());
            m_Field = (IField)m_AutoField;

            if (fld != null)
            {
                m_Field.Type = fld.Type;
            }
        }

        private OkCancelMenubarViewModel m_okCancelMenubarViewModel;
        public OkCancelMenubarViewModel OkCancelMenubarViewModel
        {
            get { return m_okCancelMenubarViewModel; }
            set
            {
                m_okCancelMenubarViewModel = value;
                RaisePropertyChanged(() => OkCancelMenubarViewModel);
            }
        }
        
        protected IField Field
        {
            get { return m_Field; }
        }

        protected IAutoField AutoField
        {
            get { return m_AutoField; }
        }
        
        public bool IsSupported(alrinorFieldType field)
        {
            // This cast holds because m_Field and m_AutoField always refer to the same object.
            var af = (IAutoField)Field;
            return af.SupportsDataType(field);
        }
    }
}
