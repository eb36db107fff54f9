/*
 * Edits an offset auto field the same way the accuracy editor works. The constructor lists the Y,
 * X and Z offset choices, defaults to X, loads a linear unit picker from the field, and then
 * selects the entry matching the field's stored OffsetType. Save writes the chosen offset type and
 * unit onto the base class's field and returns that field.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AutoFieldOffset : AutoFieldViewModelBase<AutoOffsetFieldClass>
    {
        public AutoFieldOffset(IField field)
            : base(field)
        {
            m_offsetTypes = new ObservableCollection<TypeSelectionItem<alrinorAutoOffsetFieldType>>();
            m_offsetTypes.Add(new TypeSelectionItem<alrinorAutoOffsetFieldType>(alrinorAutoOffsetFieldType.alrinorAutoOffsetY, AppUtilities.ToUIString(alrinorAutoOffsetFieldType.alrinorAutoOffsetY)));
            m_offsetTypes.Add(new TypeSelectionItem<alrinorAutoOffsetFieldType>(alrinorAutoOffsetFieldType.alrinorAutoOffsetX, AppUtilities.ToUIString(alrinorAutoOffsetFieldType.alrinorAutoOffsetX)));
            m_offsetTypes.Add(new TypeSelectionItem<alrinorAutoOffsetFieldType>(alrinorAutoOffsetFieldType.alrinorAutoOffsetZ, AppUtilities.ToUIString(alrinorAutoOffsetFieldType.alrinorAutoOffsetZ)));
            // Index 1 is X, since the list order is Y, X, Z; it stays selected only when the field
            // is not an IAutoOffsetField.
            SelectedType = m_offsetTypes[1];

            UnitTypeViewModel = new UnitSelectionViewModel(UnitSelectionViewModel.UnitType.Linear);
            UnitTypeViewModel.Load(Field);

            var autofield = cast<IAutoOffsetField>.obj(Field);
            if (autofield != null)
                SelectedType = m_offsetTypes.FirstOrDefault(item => item.Value == autofield.OffsetType);
        }

        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.Offset; }
        }

        public UnitSelectionViewModel UnitTypeViewModel { get; set; }

        private ObservableCollection<TypeSelectionItem<alrinorAutoOffsetFieldType>> m_offsetTypes;
        public ObservableCollection<TypeSelectionItem<alrinorAutoOffsetFieldType>> OffsetTypes
        {
            get { return m_offsetTypes; }
            set
            {
                m_offsetTypes = value;
                RaisePropertyChanged(() => OffsetTypes);
            }
        }

        private TypeSelectionItem<alrinorAutoOffsetFieldType> m_selectedType;
        public TypeSelectionItem<alrinorAutoOffsetFieldType> SelectedType
        {
            get { return m_selectedType; }
            set
            {
                m_selectedType = value;
                RaisePropertyChanged(() => SelectedType);
            }
        }
        
        public override IField Save()
        {
            ((IAutoOffsetField)AutoField).OffsetType = SelectedType.Value;
            // Field.Unit is replaced on every save, even when the user left the loaded unit
            // selected.
            Field.Unit = AppUtilities.GetScalarReferenceByType(new ScalarReferenceFactoryClass(), UnitTypeViewModel.SelectedUnit);
            return Field;
        }
    }
}
