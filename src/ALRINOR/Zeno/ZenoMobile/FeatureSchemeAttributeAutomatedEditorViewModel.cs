/*
 * Lets the user pick which automatically filled value (offset, accuracy, number, dates, shape
 * measures) a schema field holds, and edit the settings for that kind. The constructor builds the
 * offered kinds from the field and the geometry type, drops any kind whose child view model
 * rejects the field's data type, and selects a default. Child view models are created lazily and
 * cached per kind, so switching kinds and back reuses the same instance and its edits. Selecting a
 * kind swaps ActiveAutoFieldViewModel; Load reselects the kind matching the stored field, and Save
 * hands the result of the active child back as the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.ZenoMobile
{
  public class FeatureSchemeAttributeAutomatedEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
  {
    /// <summary>
    /// Cache of one child view model per kind, filled by GetAutoFieldViewModel; entries are never
    /// removed.
    /// </summary>
    private readonly Dictionary<AutoFieldUiType, IAutoFieldViewModel> m_autofieldDomainViewModels = new Dictionary<AutoFieldUiType, IAutoFieldViewModel>();
    private readonly List<TypeSelectionItem<AutoFieldUiType>> m_autoFieldTypes;
    private TypeSelectionItem<AutoFieldUiType> m_selectedAutoType;
    private IAutoFieldViewModel m_activeAutoFieldViewModel;
    /// <summary>
    /// Kept so Load can map the stored field back to a kind with the same geometry context used at
    /// construction.
    /// </summary>
    private alrinorGeometryType m_shapeType;

    public FeatureSchemeAttributeAutomatedEditorViewModel(IField field, alrinorGeometryType shapeType) : base(field)
    {
      this.m_shapeType = shapeType;
      // When the field already is an auto field, only its current kind is offered; otherwise the
      // list comes from the shape type.
      IAutoField feature = cast<IAutoField>.obj((object) field);
      this.m_autoFieldTypes = new List<TypeSelectionItem<AutoFieldUiType>>();
      List<AutoFieldUiType> autoFieldTypes = new List<AutoFieldUiType>();
      if (feature != null)
      {
        autoFieldTypes.Add(AppUtilities.GetUiType(feature, shapeType));
      }
      else
      {
        // A polygon, for example, yields ShapeArea, AutoNumber, ShapePerimeter, then CreationDate
        // and ModificationDate; any other geometry type throws here.
        switch (shapeType)
        {
          case alrinorGeometryType.alrinorGeometryPoint:
            autoFieldTypes.Add(AutoFieldUiType.Offset);
            autoFieldTypes.Add(AutoFieldUiType.Accuracy);
            autoFieldTypes.Add(AutoFieldUiType.AutoNumber);
            break;
          case alrinorGeometryType.alrinorGeometryPolyline:
            autoFieldTypes.Add(AutoFieldUiType.ShapeLength);
            autoFieldTypes.Add(AutoFieldUiType.AutoNumber);
            break;
          case alrinorGeometryType.alrinorGeometryPolygon:
            autoFieldTypes.Add(AutoFieldUiType.ShapeArea);
            autoFieldTypes.Add(AutoFieldUiType.AutoNumber);
            autoFieldTypes.Add(AutoFieldUiType.ShapePerimeter);
            break;
          default:
            throw new ArgumentOutOfRangeException(nameof (shapeType), (object) shapeType, (string) null);
        }
        autoFieldTypes.Add(AutoFieldUiType.CreationDate);
        autoFieldTypes.Add(AutoFieldUiType.ModificationDate);
      }
      if (field != null)
        autoFieldTypes.Where<AutoFieldUiType>((Func<AutoFieldUiType, bool>) (item => !this.GetAutoFieldViewModel(item).IsSupported(field.Type))).ToArray<AutoFieldUiType>().ForEach<AutoFieldUiType>((Action<AutoFieldUiType>) (item => autoFieldTypes.Remove(item)));
      this.m_autoFieldTypes.AddRange(autoFieldTypes.Select<AutoFieldUiType, TypeSelectionItem<AutoFieldUiType>>((Func<AutoFieldUiType, TypeSelectionItem<AutoFieldUiType>>) (item => new TypeSelectionItem<AutoFieldUiType>(item, AppUtilities.ToUIString(item)))));
      // CreationDate is preferred when it survived the filter, otherwise the first kind. An empty
      // list gives null, which the setter ignores, leaving no active child so Save returns false.
      this.SelectedAutoFieldType = this.AutoFieldTypes.FirstOrDefault<TypeSelectionItem<AutoFieldUiType>>((Func<TypeSelectionItem<AutoFieldUiType>, bool>) (item => item.Value == AutoFieldUiType.CreationDate)) ?? this.AutoFieldTypes.FirstOrDefault<TypeSelectionItem<AutoFieldUiType>>();
    }

    public List<TypeSelectionItem<AutoFieldUiType>> AutoFieldTypes => this.m_autoFieldTypes;

    public IAutoFieldViewModel ActiveAutoFieldViewModel
    {
      get => this.m_activeAutoFieldViewModel;
      set
      {
        this.m_activeAutoFieldViewModel = value;
        this.RaisePropertyChanged<IAutoFieldViewModel>((System.Linq.Expressions.Expression<Func<IAutoFieldViewModel>>) (() => this.ActiveAutoFieldViewModel));
      }
    }

    public TypeSelectionItem<AutoFieldUiType> SelectedAutoFieldType
    {
      get => this.m_selectedAutoType;
      set
      {
        // Null is ignored, so the previous kind and active child stay in place.
        if (value == null)
          return;
        this.m_selectedAutoType = value;
        // The active child is replaced before this property's change is raised, so a view reacting
        // to the selection already sees the matching child.
        this.ActiveAutoFieldViewModel = this.GetAutoFieldViewModel(value.Value);
        this.RaisePropertyChanged<TypeSelectionItem<AutoFieldUiType>>((System.Linq.Expressions.Expression<Func<TypeSelectionItem<AutoFieldUiType>>>) (() => this.SelectedAutoFieldType));
      }
    }

    /// <summary>
    /// The field is replaced by whatever the active child view model produces, so only the kind
    /// selected at save time is kept. Nothing is saved if no kind was ever selected.
    /// </summary>
    public override bool Save()
    {
      if (this.ActiveAutoFieldViewModel == null)
        return false;
      this.m_featureField = this.ActiveAutoFieldViewModel.Save();
      return true;
    }

    public override void Load()
    {
      IAutoField feature = cast<IAutoField>.obj((object) this.m_featureField);
      AutoFieldUiType typeToSelect = AppUtilities.GetUiType(feature, this.m_shapeType);
      // Falls back to the first offered kind when the stored kind is not in the list.
      this.SelectedAutoFieldType = this.AutoFieldTypes.FirstOrDefault<TypeSelectionItem<AutoFieldUiType>>((Func<TypeSelectionItem<AutoFieldUiType>, bool>) (item => item.Value == typeToSelect)) ?? this.AutoFieldTypes.FirstOrDefault<TypeSelectionItem<AutoFieldUiType>>();
    }

    /// <summary>
    /// Each child receives the field as it is at its first request; later changes to the field do
    /// not reach an already cached child. A kind outside the switch adds nothing, so the indexer
    /// below throws KeyNotFoundException.
    /// </summary>
    private IAutoFieldViewModel GetAutoFieldViewModel(AutoFieldUiType type)
    {
      if (!this.m_autofieldDomainViewModels.ContainsKey(type))
      {
        switch (type)
        {
          case AutoFieldUiType.Offset:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldOffset(this.m_featureField));
            break;
          case AutoFieldUiType.Accuracy:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldAccuracy(this.m_featureField));
            break;
          case AutoFieldUiType.AutoNumber:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldAutoNumber(this.m_featureField));
            break;
          case AutoFieldUiType.CreationDate:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldCreationDate(this.m_featureField));
            break;
          case AutoFieldUiType.ModificationDate:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldModificatonDate(this.m_featureField));
            break;
          case AutoFieldUiType.ShapeArea:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldShapeArea(this.m_featureField));
            break;
          case AutoFieldUiType.ShapeLength:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldShapeLength(this.m_featureField));
            break;
          case AutoFieldUiType.ShapePerimeter:
            this.m_autofieldDomainViewModels.Add(type, (IAutoFieldViewModel) new AutoFieldShapePerimeter(this.m_featureField));
            break;
        }
      }
      return this.m_autofieldDomainViewModels[type];
    }
  }
}
