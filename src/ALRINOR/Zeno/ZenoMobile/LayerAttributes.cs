/*
 * Drives the screen that lists a layer's attribute fields. LayerAttributes picks a view-model type
 * from the layer's type and navigates with a bundle that carries the layer index string. The
 * chosen view model loads its table and builds one row per field, labelling each field's data
 * type. In edit mode rows toggle selection for multi-delete. Otherwise a tap opens the field
 * editor, and a drag reorders fields. Deletes and moves are written to the table and the project
 * is saved, with Items, IsEditModeEnabled and the reordering flag coordinating the callbacks.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.Content.Res;
using ALRINOR.Zeno.GeoDatabase;
using log4net;
using MvvmCross.Binding.Attributes;
using MvvmCross.Core.ViewModels;
using System.Drawing;
using ALRINOR.Zeno.Framework;
using Color = System.Drawing.Color;
using ColorInt = Android.Graphics.Color;
using Object = Java.Lang.Object;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class LayerAttributes
    {
        /// <summary>
        /// The index string is stored under LayerIndex. A layer type with no entry in the map shows
        /// nothing.
        /// </summary>
        public static void ShowLayerAttributesViewForLayer(ILayer layer, string indexs)
        {
            var bundle = new MvxBundle();
            bundle.Data.Add(LayerAttributesBaseViewModel.LayerIndex, indexs);
            // The map holds instances, but only their runtime type is used, to navigate.
            Dictionary<Type, LayerAttributesBaseViewModel> Map = MapLayerTypeToViewModel();
            // The returned type must equal one of the three interface keys exactly for a match.
            Type type = LayerSettingsFactory.GetLayerType(layer);
            if (Map.ContainsKey(type))
                MvxExtensions.ShowViewModel(Map[type].GetType(), bundle);
        }

        /// <summary>
        /// Each call returns a new dictionary with fresh view-model instances.
        /// </summary>
        internal static Dictionary<Type, LayerAttributesBaseViewModel> MapLayerTypeToViewModel()
        {
            return new Dictionary<Type, LayerAttributesBaseViewModel>
            {
                {
                    typeof (IFeatureLayer), new LayerAttributesFeatureViewModel()
                },
                {typeof (ICadLayer), new LayerAttributesCadViewModel()},
                {typeof (IVirtualCadLayer), new LayerAttributesVirtualCadViewModel()}
            };
        }
    }

    /// <summary>
    /// Row for a single field. It exposes selection, highlight colour and the delete and edit
    /// commands used by the list.
    /// </summary>
    public class LayerAttributeInfoViewModel : MvxViewModel, ISelectableItemViewModel, IReorderableItem
    {
        public IField Field { get; set; }
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private bool m_bIsButtonVisible = true;
        private System.Drawing.Color m_backColor;
        private System.Windows.Input.ICommand m_buttonClickCommand;
        private System.Windows.Input.ICommand m_deleteCommand;
        private string m_description;
        private bool m_isActive;
        private bool m_isButtonClickable = true;
        private string m_name;
        private bool m_IsReordering;
        private string m_layerIndexes;

        /// <summary>
        /// The display name is the alias, falling back to Name only when the alias is null.
        /// </summary>
        public LayerAttributeInfoViewModel(IField field, ITable table, int LayerIndex, int FieldIndex)
        {
            this.Field = field;
            this.FieldIndex = FieldIndex;
            Name = field.AliasName ?? field.Name;

            // The delete command removes the field only if the table still finds it by name, so
            // running it twice on the same field does nothing the second time.
            DeleteCommand = new MvxCommand(() =>
            {
                try
                {
                    if (table.FindField(field.Name) != null)
                    {
                        table.RemoveField(field);
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
            // The field's position is looked up by name at click time rather than taken from
            // FieldIndex, so it reflects the current table order.
            EditCommand = new MvxCommand(() =>
            {
                try
                {
                    AppUtilities.ShowViewModel(LayerIndexes, table.Fields.GetFieldIndex(field.Name), FeatureAttributeType.Invalid);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }

            });
        }

        /// <summary>
        /// DataType is another name for Description, and setting it raises change notices for both.
        /// </summary>
        public string DataType
        {
            get { return Description; }
            set
            {
                Description = value;
                RaisePropertyChanged(() => DataType);
            }
        }

        public ICommand DeleteCommand
        {
            get { return m_deleteCommand; }
            set
            {
                m_deleteCommand = value;
                RaisePropertyChanged(() => DeleteCommand);
            }
        }

        /// <summary>
        /// EditCommand shares its storage with ButtonClickCommand.
        /// </summary>
        public ICommand EditCommand
        {
            get { return ButtonClickCommand; }
            set
            {
                ButtonClickCommand = value;
                RaisePropertyChanged(() => EditCommand);
            }
        }

        public System.Drawing.Color BackColor
        {
            get { return m_backColor; }
            set
            {
                m_backColor = value;
                RaisePropertyChanged(() => BackColor);
            }
        }

        public ICommand ButtonClickCommand
        {
            get { return m_buttonClickCommand; }
            set
            {
                m_buttonClickCommand = value;
                RaisePropertyChanged(() => ButtonClickCommand);
            }
        }

        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public bool IsActive
        {
            get { return m_isActive; }
            set
            {
                m_isActive = value;
                RaisePropertyChanged(() => IsActive);
                // Selecting a row also paints it with a fixed highlight colour, and deselecting
                // makes it transparent.
                BackColor = m_isActive ? System.Drawing.Color.FromArgb(51, 181, 229) : System.Drawing.Color.Transparent;
            }
        }

        public bool IsButtonClickable
        {
            get { return m_isButtonClickable; }
            set
            {
                m_isButtonClickable = value;
                RaisePropertyChanged(() => IsButtonClickable);
            }
        }

        public bool IsButtonVisible
        {
            get { return m_bIsButtonVisible; }
            set
            {
                m_bIsButtonVisible = value;
                RaisePropertyChanged(() => IsButtonVisible);
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Always Gone; assignments are ignored.
        /// </summary>
        public ZenoVisibility RadioButtonVisibility
        {
            get { return ZenoVisibility.Gone; }
            set { }
        }

        public bool IsValidPosition { get; set; }

        public bool IsReordering
        {
            get { return m_IsReordering; }
            set
            {
                // Unchanged values raise no notification.
                if (value == m_IsReordering)
                    return;

                m_IsReordering = value;
                RaisePropertyChanged(() => IsReordering);
            }
        }

        public int FieldIndex { get; private set; }

        /// <summary>
        /// No change notification is raised here.
        /// </summary>
        public string LayerIndexes
        {
            get { return m_layerIndexes; }
            set { m_layerIndexes = value; }
        }

        /// <summary>
        /// Always false, so rows are never merged.
        /// </summary>
        public bool CanMerge(LayerAttributeInfoViewModel other)
        {
            return false;
        }
    }

    /// <summary>
    /// Shared logic for the per-layer-type attribute screens. InitFromBundle calls the subclass's
    /// Initialize before LoadAttributes, so Initialize must set AttributesTable, or loading throws
    /// and is only logged.
    /// </summary>
    internal abstract class LayerAttributesBaseViewModel : MvxViewModel, IReorderable
    {
        public const String LayerIndex = "LayerIndex";
        /// <summary>
        /// Bundle key whose value is parsed as a Boolean. When it is true, the add-attribute dialog
        /// opens right after loading.
        /// </summary>
        public const String OpenAttributeListView = "1";
      
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IMvxBundle m_bundle;
        private int m_LayerIndex;
        private string m_strLayerIndexes;
        public static log4net.ILog Log
        {
            get { return log; }
            set { log = value; }
        }
        public ICommand AddAttributeCommand
        {
            get { return m_cmdAddAttribute; }
            set
            {
                m_cmdAddAttribute = value;
                RaisePropertyChanged(() => AddAttributeCommand);
            }
        }
        public ICommand DeleteSelectedItems
        {
            get { return m_deleteSelectedItems; }
            set
            {
                m_deleteSelectedItems = value;
                RaisePropertyChanged(() => DeleteSelectedItems);
            }
        }
        public int LayerIndexValue
        {
            get { return m_LayerIndex; }
            set { m_LayerIndex = value; }
        }
        /// <summary>
        /// Turning edit mode off clears the selection on every row.
        /// </summary>
        public bool IsEditModeEnabled
        {
            get { return m_isEditModeEnabled; }
            set
            {
                m_isEditModeEnabled = value;
                if (!m_isEditModeEnabled)
                {
                    Items.ForEach(e => e.IsActive = false);
                }
                RaisePropertyChanged(() => IsEditModeEnabled);
            }
        }
        /// <summary>
        /// Delete is allowed only when there is more than one row and at least one would remain
        /// unselected. With 3 rows and 2 selected it is true, and with 3 rows and 3 selected it is
        /// false.
        /// </summary>
        public bool IsDeletePossible
        {
            get { return Items != null && Items.Count > 1 && Items.Count > SelectedItems.Count(); }
        }
        public ITable AttributesTable
        {
            get { return m_attributesTable; }
            set
            {
                m_attributesTable = value;
            }
        }

        public ObservableCollection<LayerAttributeInfoViewModel> Items
        {
            get { return m_listRow; }

            set
            {
                m_listRow = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public int SelectedItemsCount
        {
            get { return Items.Count(e => e.IsActive); }
        }

        /// <summary>
        /// Returns a list made at call time, so later selection changes do not alter an enumeration
        /// already under way.
        /// </summary>
        public IEnumerable<LayerAttributeInfoViewModel> SelectedItems
        {
            get { return Items?.Where(e => e.IsActive).ToList(); }
        }

        #region public methods

        public LayerAttributesBaseViewModel()
        {
            // The layer index is passed as a string. The dialog view model is built and
            // initialised here, then shown as a dialog.
            AddAttributeCommand = new MvxCommand(() =>
            {
                try
                {
                    var parameters = new MvxBundle();
                    parameters.Data.Add(FeatureSchemeAttributeEditorViewModel.LayerIndex, LayerIndexValue.ToString());
                    var viewmodel = new FeatureSchemeAttributeEditorViewModel();
                    viewmodel.Init(parameters);
                    this.ShowDialogViewModel(viewmodel);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            });

            // Asks for confirmation first. On OK each selected row's delete command runs, then
            // Refresh rebuilds the rows from the table and the project is saved. Other results
            // change nothing.
            DeleteSelectedItems = new MvxCommand(() =>
            {
                try
                {
                    var confirmationDialog = new ConfirmationDialogViewModel
                    {
                        Title = ZenoMobile.Strings.ConfirmDeleteAttributeTitle,
                        Message = ZenoMobile.Strings.ConfirmDeleteAttributeMessage,
                        AcceptButtonText = SurveyEngines.Strings.Yes,
                        CancelButtonText = SurveyEngines.Strings.No
                    };
                    MvxExtensions.ShowDialogViewModel(null, confirmationDialog);
                    confirmationDialog.OnClosed += result =>
                    {
                        try
                        {
                            if (result == DialogViewResult.OK)
                            {
                                foreach (var item in SelectedItems)
                                {
                                    item.DeleteCommand.Execute(null);
                                }
                                Refresh();
                                ((IZenoMobileApplication)ZenoApp.GetInstance()).Project.Save();
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error(e);
                        }
                    };
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            });
        }

        /// <summary>
        /// The bundle is kept for Refresh, and Items is replaced by an empty collection before
        /// reloading. A missing LayerIndex key throws here and is only logged, leaving the list
        /// empty.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                m_bundle = parameters;
                Items = new ObservableCollection<LayerAttributeInfoViewModel>();
                m_strLayerIndexes = parameters.Data[LayerIndex];
                Initialize(parameters);
                LoadAttributes(parameters);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        protected abstract void Initialize(IMvxBundle parameters);
        public abstract ITable GetLayerAttributesTable(ILayer layer);

        /// <summary>
        /// Builds one row per table field in table order, with FieldIndex equal to the loop
        /// position.
        /// </summary>
        protected virtual void LoadAttributes(IMvxBundle parameters)
        {
            try
            {
                var tableFields = AttributesTable.Fields;
                for (var i = 0; i < tableFields.NumFields; i++)
                {
                    var field = tableFields.GetField(i);
                    LayerAttributeInfoViewModel viewModel = new LayerAttributeInfoViewModel(field, AttributesTable, LayerIndexValue, i);
                    viewModel.LayerIndexes = m_strLayerIndexes;
                    // The label is chosen in a fixed order: special field kinds first, then the
                    // raw field type when there is no domain, then the kind of domain. For
                    // example, a plain field with a list domain gets AlrinorDomainList. If nothing
                    // matches, DataType stays null.
                    if (field.TryCast<IAutoField>())
                    {
                        viewModel.DataType = Strings.AlrinorFieldAutomated;
                    }
                    else if (field.TryCast<IColorField>())
                    {
                        viewModel.DataType = Strings.Color;
                    }
                    else if (field.TryCast<ISymbolField>())
                    {
                        viewModel.DataType = Strings.Symbol;
                    }
                    else if (field.Domain == null)
                    {
                        viewModel.DataType = AppUtilities.ToUIString(field.Type);
                    }
                    else if (field.Domain.TryCast<IContentDomain>())
                    {
                        viewModel.DataType = AppUtilities.ToUIString(((IContentDomain)field.Domain).Type);
                    }
                    else if (field.Domain.TryCast<INumericDomain>())
                    {
                        viewModel.DataType = Strings.AlrinorDomainNumeric;
                    }
                    else if (field.Domain.TryCast<IListDomain>())
                    {
                        viewModel.DataType = Strings.AlrinorDomainList;
                    }
                    else if (field.Domain.TryCast<IDateTimeDomain>())
                    {
                        viewModel.DataType = Strings.LeicadomainDateTime;
                    }
                    Items.Add(viewModel);
                }
                // Boolean.Parse throws on text other than true or false. The exception is logged
                // after all rows have already been added.
                if (parameters.Data.ContainsKey(OpenAttributeListView) && (Boolean.Parse(parameters.Data[OpenAttributeListView])))
                {
                    AddAttributeCommand.Execute(null);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Leaves edit mode first, which clears the old rows' selection, then rebuilds everything
        /// from the stored bundle.
        /// </summary>
        public void Refresh()
        {
            IsEditModeEnabled = false;
            InitFromBundle(m_bundle);
        }

        #endregion

        #region IReorderable

        /// <summary>
        /// In edit mode a tap toggles the matching row's selection. Otherwise, unless a reorder is
        /// in progress, it opens that row's field editor. Rows are matched by Name, so two rows
        /// with the same name make SingleOrDefault throw, which is caught and logged.
        /// </summary>
        public void Poke(object child)
        {
            try
            {

                var poked = child as LayerAttributeInfoViewModel;
                if (IsEditModeEnabled)
                {
                    var item = Items.SingleOrDefault(e => e.Name == poked.Name);
                    if (item != null)
                    {
                        item.IsActive = !item.IsActive;
                    }

                    // These computed properties have no setters, so their change notices are
                    // raised here after a toggle.
                    RaisePropertyChanged(() => SelectedItemsCount);
                    RaisePropertyChanged(() => SelectedItems);
                    RaisePropertyChanged(() => IsDeletePossible);
                }
                else if (!m_bIsReordering)
                {
                    var viewModel = Items.SingleOrDefault(l => l.Name == poked.Name);
                    if (viewModel == null)
                        return;

                    viewModel.EditCommand.Execute(null);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

        }

        /// <summary>
        /// Refuses a drag while more than one row is selected, and otherwise turns edit mode on.
        /// </summary>
        public bool CanStartReorder(object selectedItem)
        {
            if (SelectedItemsCount > 1)
                return false;

            IsEditModeEnabled = true;
            m_bIsReordering = false;
            return true;
        }

        /// <summary>
        /// Leaves edit mode, which clears selections, and remembers the dragged row for EndReorder.
        /// </summary>
        public void StartReorder(object selectedItem)
        {
            IsEditModeEnabled = false;
            m_bIsReordering = true;
            m_SelectedItem = (LayerAttributeInfoViewModel)selectedItem;
        }


        /// <summary>
        /// Every intermediate position is accepted.
        /// </summary>
        public bool TryReorder(object selectedItem, object itemBefore)
        {
            return true;
        }

        /// <summary>
        /// Dropping onto another row is never accepted.
        /// </summary>
        public bool CanAccept(object selectedItem, object otherItem)
        {
            return false;
        }

        public async Task<bool> Accept(object selectedItem, object otherItem)
        {
            return false;
        }

        /// <summary>
        /// Moves the dragged field in the table to that row's current index in Items, then saves
        /// the project. The reordering flag is reset in finally so taps work again even if the move
        /// fails.
        /// </summary>
        public void EndReorder()
        {
            try
            {
                if (m_SelectedItem != null)
                {
                    AttributesTable.MoveField(m_SelectedItem.Field.Name, Items.IndexOf(m_SelectedItem));

                    // Save Project
                    ((IZenoMobileApplication)ZenoApp.GetInstance()).Project.Save();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            finally
            {
                m_bIsReordering = false;
            }
        }
        #endregion

        #region Member declarations
        private ICommand m_cmdAddAttribute;
        private ICommand m_deleteSelectedItems;
        private ITable m_attributesTable;
        private bool m_isEditModeEnabled;
        /// <summary>
        /// True between StartReorder and EndReorder. While it is set, Poke does not open the field
        /// editor.
        /// </summary>
        private bool m_bIsReordering;
        /// <summary>
        /// Row passed to StartReorder.
        /// </summary>
        private LayerAttributeInfoViewModel m_SelectedItem;
        private ObservableCollection<LayerAttributeInfoViewModel> m_listRow; 
        #endregion
    }
}
