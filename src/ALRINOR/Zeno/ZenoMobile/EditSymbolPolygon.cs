/*
 * Lets the user edit a polygon layer's simple fill symbol through a list of setting rows for fill
 * color, outline color and outline width. The constructor casts the symbol to a fill symbol and
 * builds the rows. Selecting a row goes through ShowAttributePicker, which opens a color picker, a
 * number editor or the fill-style grid. Each editor writes its result straight into the shared
 * fill symbol from a close callback and then refreshes the affected row images. The style grid is
 * rebuilt on every opening, and a style outside the offered set is remembered in a static field so
 * it stays selectable.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static ALRINOR.Zeno.Framework.DialogEvents;
using SymbolSettingItemIDs = ALRINOR.Zeno.ZenoMobile.EditSymbologyBaseViewModel.SymbolSettingItemIDs;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// Class to Edit the Symbol of a Polygon Layer.
	/// </summary>
	public class EditSymbolPolygon : EditSymbolBase
	{
	    #region Members

	    /// <summary>
	    /// The simple fill symbol
	    /// </summary>
	    private ISimpleFillSymbol polygonSymbol;

	    /// <summary>
	    /// The m symbl picker dialog
	    /// </summary>
	    private SymbolPickerDialogViewModel m_symblPickerDialog;

	    /// <summary>
	    /// The fill style of a symbol that is not in the list of offered styles
	    /// </summary>
	    private static alrinorFillSymbolStyle? m_eUnknownPolygonStyle;

	    #endregion

	    #region Propertites

	    /// <summary>
	    /// constructor for EditSymbolPolygon, creates an object of this class.
	    /// </summary>
	    /// <param name="symbol">The symbol.</param>
	    /// <param name="layer">The layer.</param>
	    public EditSymbolPolygon(ISymbol symbol, ILayer layer) : base(symbol, layer)
		{
            // The cast throws if the symbol is not a simple fill symbol, so only polygon fill
            // symbols are accepted; the field must be set before the rows are built because
            // GenerateListItemsForSymbol reads it.
            polygonSymbol = (ISimpleFillSymbol) symbol;
            GenerateListItemsForSymbol();
		}

        /// <summary>
        /// Generates the list items for symbol.
        /// </summary>
        public override void GenerateListItemsForSymbol()
	    {
	        try
	        {
                var listItems = new List<SelectableListViewItem>();
	            
                // The symbol row is not added to the list; only its preview image is reused for
                // the color row below.
                var symbolItem = new SelectableListViewItem { ID = (int)SymbolSettingItemIDs.Symbol, Image = Symbol.GetImageName(true), Name = Strings.Symbol, Description = Strings.SymbolIcon };
                var widthItem = new SelectableListViewItem { ID = (int)SymbolSettingItemIDs.Size, Image = "text:" + polygonSymbol.Size.ToString(), Name = Strings.Size, Description = Strings.SymbolSize, Value = polygonSymbol.Size };
	            // Swatch images are "#" plus eight hex digits, so an ARGB of 0xFF0000FF becomes
	            // "#FF0000FF".
	            var colorItem = new SelectableListViewItem { ID = (int)SymbolSettingItemIDs.Color, Image = $"#{polygonSymbol.Color.ARGB:X8}", Name = Strings.Color, Description = Strings.SymbolColor };
                var oColorItem = new SelectableListViewItem { ID = (int)SymbolSettingItemIDs.OuterColor, Image = $"#{polygonSymbol.OutlineColor.ARGB:X8}", Name = Strings.BorderColor, Description = Strings.SymbolColor };

	            // Width rows show their number as a "text:" image, e.g. an outline width of 2
	            // gives "text:2", and also keep the number in Value.
	            var oWidthItem = new SelectableListViewItem { ID = (int) SymbolSettingItemIDs.OuterWidth, Image = "text:" + polygonSymbol.OutlineWidth.ToString(), Name = Strings.BorderSize, Description = Strings.SymbolWidth, Value = polygonSymbol.OutlineWidth };

                // The fill color row shows the whole symbol preview instead of a plain swatch.
                colorItem.Image = symbolItem.Image;
                
	            // Order matters: the fill color row ends up at index 0, which the number editor's
	            // close handler refreshes after a width change.
	            listItems.Add(colorItem);
	            listItems.Add(oColorItem);
	            listItems.Add(oWidthItem);

                Items = new ObservableCollection<SelectableListViewItem>(listItems);

	        }
	        catch (Exception ex)
	        {
	            // On failure the error is logged and Items keeps its previous collection.
	            Log.Error(ex);
	        }
	    }

	    /// <summary>
	    /// Handler for DataTemplate selection
	    /// </summary>
	    /// <param name="attribute">attribute selected</param>
	    public override void ShowAttributePicker(SelectableListViewItem attribute)
	    {
	        base.ShowAttributePicker(attribute);
	        try
	        {
	            //common click event handler for color picker
	            Action<IColor> onValueChanged = newClr =>
	            {
	                // CurrentAttribute is read when the picker reports a color, not when the
	                // lambda is created, so the fill color is set only for the Color row and the
	                // outline color for any other row.
	                if (CurrentAttribute.ID == (int) SymbolSettingItemIDs.Color)
	                    ((ISimpleFillSymbol) Symbol).Color = newClr;
	                else
                        ((ISimpleFillSymbol)Symbol).OutlineColor = newClr;
              };
 
                //Decide which editor should show
	            switch ((SymbolSettingItemIDs) attribute.ID)
	            {
	                // The Symbol ID has no row built in this class but is still routed to the
	                // style grid.
	                case SymbolSettingItemIDs.Symbol:
	                    ShowSymbolAttributePicker();
	                    break;
	                case SymbolSettingItemIDs.OuterColor:
	                    ShowColorAttributePicker(polygonSymbol.OutlineColor.ARGB, onValueChanged);
	                    break;
                    case SymbolSettingItemIDs.Color:
                        ShowColorAttributePicker(polygonSymbol.Color.ARGB, onValueChanged);
                        break;
                    // Size and outline width share one number editor; only the title, the message
                    // and the property written on close differ.
                    case SymbolSettingItemIDs.Size:
	                case SymbolSettingItemIDs.OuterWidth:
                        // Declared before the call so the close callback can read the editor
                        // through the captured variable once it has been assigned.
                        SymbolSizeEditorViewModel ssevm = null;
                        string strTitle = attribute.ID == (int)SymbolSettingItemIDs.Size ? Strings.Size : Strings.Width;
                        string strMessage = attribute.ID == (int)SymbolSettingItemIDs.Size ? Strings.SymbolSize : Strings.SymbolWidth;
                        //On closed handler, the method to be executed when the editor is closed.
                        ssevm = ShowNumberAttributePicker(strTitle, strMessage, (res) =>
	                    {
	                        try
	                        {
	                            double dblValue;
	                            // The editor's Value is its integer size, so the text always
	                            // parses to a whole number, e.g. 5 gives 5.0; on Cancel or a
	                            // failed parse nothing changes.
	                            if (res == DialogViewResult.OK && double.TryParse(ssevm.Value.ToString(), out dblValue))
	                            {
	                                if (attribute.ID == (int)SymbolSettingItemIDs.Size)
	                                    polygonSymbol.Size = dblValue;
	                                else
	                                    polygonSymbol.OutlineWidth = dblValue;
	                                // Sets the edited row's image to the new "text:" form, then
	                                // refreshes row 0, whose symbol preview depends on the width.
	                                UpdateSymbolOfAttribute(("text:" + dblValue.ToString()));
	                                UpdateSymbolOfAttribute(Items[0]);
	                                // Stores the new number on the row, matching how width rows
	                                // hold their value when built.
	                                CurrentAttribute.Value = dblValue;
	                            }
	                        }
	                        catch (Exception ex)
	                        {
	                            // Errors here are caught locally because this handler runs when
	                            // the editor closes, after ShowAttributePicker and its outer catch
	                            // have returned.
	                            Log.Error(ex);
	                        }
                        },30);
                        break;
	            }
	        }
	        catch (Exception ex)
	        {
	            Log.Error(ex);
	        }
	    }

	    /// <summary>
	    /// Shows the symbol attribute picker.
	    /// </summary>
	    public override void ShowSymbolAttributePicker()
	    {
	        try
	        {
	            // When custom selection values are present, the base picker handles them and the
	            // built-in fill style grid is skipped.
	            if (CustomSymbolSelectionValues != null && CustomSymbolSelectionValues.Count > 0)
	            {
	                base.ShowSymbolAttributePicker();
	                return;
	            }
	            // A new dialog is created on each opening, so the OnClosed handler below is
	            // attached exactly once per dialog.
	            m_symblPickerDialog = new SymbolPickerDialogViewModel();
                //These are the simple fillsymbols that are available to use
	            var symbolTypes = new[] {alrinorFillSymbolStyle.alrinorFillSymbolStyleSolid,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleL,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleDiagonalCross,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleForwardDiagonal,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleRectangleCross,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleR,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleBackwardDiagonal,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleRectangleStippling,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleZ,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleCross,
	                alrinorFillSymbolStyle.alrinorFillSymbolStylePictureFill,
	                alrinorFillSymbolStyle.alrinorFillSymbolStyleVerticalStipple};
	            // Each tile previews its style with the symbol's current fill color, outline color
	            // and outline width cast to int (2.7 becomes 2); the tile matching the current
	            // style starts selected.
	            foreach (var symbolType in symbolTypes)
	            {
	                m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper
	                {
	                    SymbolStyle = (int) symbolType,
	                    ShowableSymbol =
	                        symbolType.GetBitmapFromRectangleResource(polygonSymbol.Color, polygonSymbol.OutlineColor,
	                            (int) polygonSymbol.OutlineWidth),
	                    ShowBorder = true,
	                    IsSelected = polygonSymbol.Style == symbolType
	                });
	            }
	            // Because the field is static, a style recorded here is shared by all instances
	            // and keeps being offered as an extra tile on later openings, even after the
	            // symbol switches to a listed style.
	            if (!symbolTypes.Contains(polygonSymbol.Style))
	                m_eUnknownPolygonStyle = polygonSymbol.Style;
	            if (m_eUnknownPolygonStyle != null)
	            {
	                m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper
	                {
	                    SymbolStyle = (int) m_eUnknownPolygonStyle.Value,
	                    ShowableSymbol =
	                        m_eUnknownPolygonStyle.Value.GetBitmapFromRectangleResource(polygonSymbol.Color,
	                            polygonSymbol.OutlineColor, (int) polygonSymbol.OutlineWidth),
	                    ShowBorder = true,
	                    IsSelected = polygonSymbol.Style == m_eUnknownPolygonStyle
	                });
	            }
	            // The choice reaches this class only through OnClosed, so the handler is attached
	            // before the dialog is shown.
	            m_symblPickerDialog.OnClosed += SymbolAttribuePickerClosed;
	            MvxExtensions.ShowDialogViewModel(null, m_symblPickerDialog);
	        }
	        catch (Exception ex)
	        {
	            Log.Error(ex);
	        }
	    }

	    /// <summary>
	    /// Handler for closing of symbol selector
	    /// </summary>
	    /// <param name="result"></param>
	    private void SymbolAttribuePickerClosed(DialogViewResult result)
	    {
	        try
	        {
	            //Set the new symbol as the one selected in the dialog.
	            if (result == DialogViewResult.OK)
	            {
	                // ChosenSymbol is set when a tile is tapped, and its stored int is cast back
	                // to the style enum; if OK comes from the Apply command with no tile tapped,
	                // ChosenSymbol is null and the exception is logged below.
	                polygonSymbol.Style = (alrinorFillSymbolStyle) m_symblPickerDialog.ChosenSymbol.SymbolStyle;
	                // Writes the edited fill symbol back to the base Symbol property before the
	                // row is refreshed.
	                Symbol = (global::ALRINOR.Zeno.Map.ISymbol)polygonSymbol;
	                UpdateSymbolOfAttribute();
	            }
	        }
	        catch (Exception ex)
	        {
	            Log.Error(ex);
	        }
	    }

	    #endregion
	}
}
