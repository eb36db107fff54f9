/*
 * Two MvvmCross picker view models, one for date formats and one for units of measure, each list
 * an enum value paired with its UI string. Each constructor builds its option list and sets a
 * default selection, and the property setters raise change notifications so bound views refresh.
 * Load later moves the selection to match a field's domain or unit by searching whichever list the
 * view model holds. The constructor must therefore have built the list before Load is called.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Date format picker offering three formats; date with hours and minutes is the default.
    /// </summary>
    public class TimeFormatViewModel : MvxViewModel
    {
        #region c-tor
        public TimeFormatViewModel()
        {
            // The order of the Add calls below fixes each format's index, so reordering them
            // changes which format the constructor preselects.
            m_dateFormats = new ObservableCollection<TypeSelectionItem<alrinorDateDomainType>>();

            m_dateFormats.Add(new TypeSelectionItem<alrinorDateDomainType>(alrinorDateDomainType.alrinorTimeDomain,
              AppUtilities.ToUIString(alrinorDateDomainType.alrinorTimeDomain)));

            m_dateFormats.Add(new TypeSelectionItem<alrinorDateDomainType>(alrinorDateDomainType.alrinorDateDomain,
               AppUtilities.ToUIString(alrinorDateDomainType.alrinorDateDomain)));

            m_dateFormats.Add(new TypeSelectionItem<alrinorDateDomainType>(alrinorDateDomainType.alrinorDateTimeDomain,
             AppUtilities.ToUIString(alrinorDateDomainType.alrinorDateTimeDomain)));

            // Index 2 is the third entry added above, the date with hours and minutes.
            SelectedFormat = m_dateFormats[2];
        }
        #endregion

        #region Public Implementation
        /// <summary>
        /// Assigning a new collection does not reset SelectedFormat, which may then refer to an
        /// item that is not in the new list.
        /// </summary>
        public ObservableCollection<TypeSelectionItem<alrinorDateDomainType>> DateFormats
        {
            get
            {
                return m_dateFormats;
            }

            set
            {
                m_dateFormats = value;
                RaisePropertyChanged(() => DateFormats);
            }
        }

        /// <summary>
        /// The notification is raised on every assignment, even when the same item is assigned
        /// again.
        /// </summary>
        public TypeSelectionItem<alrinorDateDomainType> SelectedFormat
        {
            get
            {
                return m_selectedFormat;
            }

            set
            {
                m_selectedFormat = value;
                RaisePropertyChanged(() => SelectedFormat);
            }
        }

        /// <summary>
        /// A field without a date domain keeps the current selection; a domain type not in the list
        /// sets the selection to null.
        /// </summary>
        public void Load(IField field)
        {
            // A null field leaves the current selection unchanged.
            if (field != null)
            {
                // The result is null-checked below, so a field whose domain is not a date-time
                // domain leaves the selection as it was.
                var dateDomain = cast<IDateTimeDomain>.obj(field.Domain);
                if (dateDomain != null)
                {
                    // Matching is by enum value, not by item instance or display text, and the
                    // first matching item wins.
                    SelectedFormat = DateFormats.FirstOrDefault(item => item.Value == dateDomain.Type);
                }
            }
        }
        #endregion

        #region Private Members
        private ObservableCollection<TypeSelectionItem<alrinorDateDomainType>> m_dateFormats;
        private TypeSelectionItem<alrinorDateDomainType> m_selectedFormat;
        #endregion
    }

    /// <summary>
    /// Unit picker whose list is built from the UnitType flags, which may be combined.
    /// </summary>
    public class UnitSelectionViewModel : MvxViewModel
    {
        /// <summary>
        /// Each member occupies its own bit, so members combine with OR, for example Linear | Area
        /// gives 3 and Linear | Angle | Temperature gives 13.
        /// </summary>
        [System.Flags]
        public enum UnitType
        {
            Linear = 1,
            Area = 2,
            Angle = 4,
            Temperature = 8
        }

        #region c-tor
        /// <summary>
        /// Lists are added in flag order; for example Linear | Angle gives three length units then
        /// two angle units.
        /// </summary>
        public UnitSelectionViewModel(UnitType type)
        {
            // At least one of the four flags must be set, because with a type of 0 the list stays
            // empty and taking its first element at the end of the constructor throws.
            m_unitTypes = new List<TypeSelectionItem<alrinorScalarReferenceType>>();

            // Each block tests its own bit; for example, with a type of 5, 5 & 1 is 1, so length
            // units are added, while 5 & 2 is 0, so area units are skipped.
            if ((type & UnitType.Linear) == UnitType.Linear)
            {
                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitMeters,
                    AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitMeters)));

                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitUSSurveyFeet,
                 AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitUSSurveyFeet)));

                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitInternationalFeet,
                    AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitInternationalFeet)));
            }

            // The two area units follow any length units, so their indexes shift according to
            // which earlier flags are set.
            if ((type & UnitType.Area) == UnitType.Area)
            {
                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitSquareMeters,
                   AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitSquareMeters)));

                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitSquareFeet,
                   AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitSquareFeet)));
            }

            if ((type & UnitType.Angle) == UnitType.Angle)
            {
                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitDegrees,
                   AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitDegrees)));

                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorUnitDegrees,
                   AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorUnitDegrees)));
            }

            // Temperature contributes a single entry.
            if ((type & UnitType.Temperature) == UnitType.Temperature)
            {
                m_unitTypes.Add(new TypeSelectionItem<alrinorScalarReferenceType>(alrinorScalarReferenceType.alrinorTemperatureMetric,
                   AppUtilities.ToUIString(alrinorScalarReferenceType.alrinorTemperatureMetric)));
            }
            //add or remove more types as needed

            SelectedUnitItem = m_unitTypes[0];
        }
        #endregion

        #region Public Implementation
        /// <summary>
        /// This is a plain List, so bindings are not told when items are added to or removed from
        /// it; only assigning a whole new list raises the UnitTypes notification.
        /// </summary>
        public List<TypeSelectionItem<alrinorScalarReferenceType>> UnitTypes
        {
            get
            {
                return m_unitTypes;
            }

            set
            {
                m_unitTypes = value;
                RaisePropertyChanged(() => UnitTypes);
            }
        }

        /// <summary>
        /// This is the item the view binds to, while SelectedUnit below reads and writes the same
        /// backing field through its enum value.
        /// </summary>
        public TypeSelectionItem<alrinorScalarReferenceType> SelectedUnitItem
        {
            get
            {
                return m_selectedUnit;
            }

            set
            {
                m_selectedUnit = value;
                RaisePropertyChanged(() => SelectedUnitItem);
            }
        }

        /// <summary>
        /// Setter throws if the unit is not in the list built for this picker's types; getter
        /// throws if nothing is selected.
        /// </summary>
        public alrinorScalarReferenceType SelectedUnit
        {
            get
            {
                return m_selectedUnit.Value;
            }

            set
            {
                SelectedUnitItem = m_unitTypes.First(item => item.Value == value);
                RaisePropertyChanged(() => SelectedUnitItem);
            }
        }

        /// <summary>
        /// A null field, or one without a unit, keeps the current selection, which is the first
        /// entry after construction. A unit code that is not in this picker's list throws from the
        /// SelectedUnit setter.
        /// </summary>
        public void Load(IField field)
        {
            if (field != null && field.Unit != null)
            {
                // Assumes the field's unit code maps directly onto the enum values.
                SelectedUnit = (alrinorScalarReferenceType)field.Unit.Code;
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// The constructor builds this list, and it is replaced only through the UnitTypes setter.
        /// </summary>
        private List<TypeSelectionItem<alrinorScalarReferenceType>> m_unitTypes;
        /// <summary>
        /// This field is null only if it is set to null explicitly, because the constructor always
        /// assigns the first list entry.
        /// </summary>
        private TypeSelectionItem<alrinorScalarReferenceType> m_selectedUnit;
        #endregion
    }
}
