/*
 * Edits the settings of an accuracy auto field. The constructor builds the 1D, 2D and 3D choices,
 * picks 2D, loads a linear unit picker from the field, and then selects the choice that matches
 * the field's stored accuracy type. Bound views read AccuracyTypes, SelectedFormat and
 * UnitTypeViewModel. Save copies the chosen type and unit back onto the same IField object the
 * base class holds.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AutoFieldAccuracy : AutoFieldViewModelBase<AutoAccuracyFieldClass>
    {
        public AutoFieldAccuracy(IField field)
            : base(field)
        {
            m_accuracyFormats = new ObservableCollection<TypeSelectionItem<alrinorAutoAccuracyFieldType>>();
            m_accuracyFormats.Add(new TypeSelectionItem<alrinorAutoAccuracyFieldType>(alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType1D, AppUtilities.ToUIString(alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType1D)));
            m_accuracyFormats.Add(new TypeSelectionItem<alrinorAutoAccuracyFieldType>(alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D, AppUtilities.ToUIString(alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D)));
            m_accuracyFormats.Add(new TypeSelectionItem<alrinorAutoAccuracyFieldType>(alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType3D, AppUtilities.ToUIString(alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType3D)));
            // Index 1 is the 2D entry, which stays selected only when the field cannot be read as
            // IAutoAccuracyField.
            SelectedFormat = m_accuracyFormats[1];

            UnitTypeViewModel = new UnitSelectionViewModel(UnitSelectionViewModel.UnitType.Linear);
            // Load runs after the base constructor has set Field, so it reads either the passed-in
            // auto field or the freshly created instance.
            UnitTypeViewModel.Load(Field);

            var autofield = cast<IAutoAccuracyField>.obj(Field);
            // FirstOrDefault gives null when the stored type is none of the three entries, and
            // Save reads SelectedFormat.Value without a check.
            if(autofield != null)
                SelectedFormat = m_accuracyFormats.FirstOrDefault(item => item.Value == autofield.AccuracyType);
        }

        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.Accuracy; }
        }

        public UnitSelectionViewModel UnitTypeViewModel { get; set; }

        private ObservableCollection<TypeSelectionItem<alrinorAutoAccuracyFieldType>> m_accuracyFormats;
        public ObservableCollection<TypeSelectionItem<alrinorAutoAccuracyFieldType>> AccuracyTypes
        {
            get { return m_accuracyFormats; }
            set
            {
                m_accuracyFormats = value;
                RaisePropertyChanged(() => AccuracyTypes);
            }
        }

        private TypeSelectionItem<alrinorAutoAccuracyFieldType> m_selectedFormat;
        public TypeSelectionItem<alrinorAutoAccuracyFieldType> SelectedFormat
        {
            get { return m_selectedFormat; }
            set
            {
                m_selectedFormat = value;
                RaisePropertyChanged(() => SelectedFormat);
            }
        }
        
        public override IField Save()
        {
            ((IAutoAccuracyField)AutoField).AccuracyType = SelectedFormat.Value;
            // A new ScalarReferenceFactoryClass is made on each save to turn the picker's selected
            // unit into the field's Unit, replacing whatever unit was there.
            Field.Unit = AppUtilities.GetScalarReferenceByType(new ScalarReferenceFactoryClass(), UnitTypeViewModel.SelectedUnit);            
            return Field;
        }
    }
}
