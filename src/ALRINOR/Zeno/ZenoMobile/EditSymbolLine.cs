/*
 * Edits a simple line symbol: it lists colour, width, border colour and border width as items and
 * routes each item to a colour, number or pattern dialog. Width and border width are stored on the
 * symbol as Width and OutlineWidth, with the border shown as their difference, so the width
 * handlers keep that difference consistent. The pattern picker offers six fixed patterns plus any
 * non-listed pattern it has met, unless the base class has custom symbols to offer. Every
 * confirmed change ends in UpdateSymbolOfAttribute, which pushes the symbol to the layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using SymbolSettingItemIDs = ALRINOR.Zeno.ZenoMobile.EditSymbologyBaseViewModel.SymbolSettingItemIDs;


namespace ALRINOR.Zeno.ZenoMobile
{
    public class EditSymbolLine : EditSymbolBase
    {
        /// <summary>
        /// Typed view of the same object held in Symbol; the handlers change it and then hand
        /// Symbol to the layer.
        /// </summary>
        ISimpleLineSymbol lineSymbol;

        public EditSymbolLine(ISymbol symbol, ILayer layer) : base(symbol, layer)
        {
            lineSymbol = (ISimpleLineSymbol)symbol;
            // Needs lineSymbol set first because the item images read its colours and widths.
            GenerateListItemsForSymbol();
        }

        /// <summary>
        /// Each item stores its SymbolSettingItemIDs value as ID, and ShowAttributePicker switches
        /// on that ID to pick the dialog.
        /// </summary>
        public override void GenerateListItemsForSymbol()
        {
            try
            {
                List<SelectableListViewItem> lstSettingsItems = new List<SelectableListViewItem>();
                SelectableListViewItem itemSetting = new SelectableListViewItem()
                {
                    ID = (int)SymbolSettingItemIDs.Symbol,
                    Image = this.Symbol.GetImageName(),
                    Name = Strings.Symbol,
                    Description = Strings.SymbolIcon
                };
				SelectableListViewItem itemSizeSetting = new SelectableListViewItem()
                {
                    ID = (int)SymbolSettingItemIDs.Size,
                    Image = "text:" + lineSymbol.Size.ToString(),
                    Name = Strings.Size,
                    Description = Strings.SymbolSize,
                    Value = lineSymbol.Size
                };
                SelectableListViewItem itemSettingItemOuterColor = new SelectableListViewItem()
                {
                    ID = (int)SymbolSettingItemIDs.Color,
                    Image = string.Format("#{0:X8}", lineSymbol.Color.ARGB),
                    Name = Strings.Color,
                    Description = Strings.SymbolColor
                };
				SelectableListViewItem itemSettingItemWidth = new SelectableListViewItem()
                {
                    ID = (int)SymbolSettingItemIDs.Width,
                                Image = "text:" + lineSymbol.Width.ToString(),
                    Name = Strings.Width,
                    Description = Strings.SymbolWidth,
                    Value = lineSymbol.Width
                };
                SelectableListViewItem itemSettingItemInnerColor = new SelectableListViewItem()
                {
                    ID = (int)SymbolSettingItemIDs.OuterColor,
                    Image = string.Format("#{0:X8}", lineSymbol.OutlineColor.ARGB),
                    Name = Strings.BorderColor,
                    Description = Strings.SymbolColor
                };
				// The border is shown as OutlineWidth minus Width, clamped at 0 for display only;
				// for example Width 2 and OutlineWidth 5 show "text:3" with Value 3.
				SelectableListViewItem itemSettingItemOuterWidth = new SelectableListViewItem()
                {
                    ID = (int)SymbolSettingItemIDs.OuterWidth,
                                                            Image = "text:" + Math.Max(0d, lineSymbol.OutlineWidth - lineSymbol.Width).ToString(),
                    Name = Strings.BorderSize,
                    Description = Strings.SymbolWidth,
                    Value = lineSymbol.OutlineWidth - lineSymbol.Width
                };
                //symbol data & color
                itemSettingItemOuterColor.Image = itemSetting.Image;
				// The order added here sets the indexes, so Items[0] is the colour item that the
				// dialog handlers refresh after each change.
				lstSettingsItems.Add(itemSettingItemOuterColor);
				lstSettingsItems.Add(itemSettingItemWidth);
				//color
				lstSettingsItems.Add(itemSettingItemInnerColor);
				//outline
				lstSettingsItems.Add(itemSettingItemOuterWidth);

                Items = new ObservableCollection<SelectableListViewItem>(lstSettingsItems);
            }
            catch(Exception exc)
            {
                EditSymbolBase.Log.Error(exc);
            }
        }

        public override void ShowAttributePicker(SelectableListViewItem attribute)
        {
            base.ShowAttributePicker(attribute);

            try
            {
                // Decides on close, from CurrentAttribute, whether the colour goes to Color or
                // OutlineColor, so one action serves both colour items.
                Action<IColor> updateColorAction = (newClr) =>
                    {
                        if(CurrentAttribute.ID == (int)SymbolSettingItemIDs.Color)
                            ((ISimpleLineSymbol)this.Symbol).Color = newClr;
                        else
                            ((ISimpleLineSymbol)this.Symbol).OutlineColor = newClr;
                    };
                
                switch ((SymbolSettingItemIDs)attribute.ID)
                {
                    case SymbolSettingItemIDs.Symbol:
                        this.ShowSymbolAttributePicker();
                        break;
                    case SymbolSettingItemIDs.OuterColor:
                        this.ShowColorAttributePicker(this.lineSymbol.OutlineColor.ARGB, updateColorAction);
                        break;
                    case SymbolSettingItemIDs.Color:
                        this.ShowColorAttributePicker(this.lineSymbol.Color.ARGB, updateColorAction);
                        break;
                    case SymbolSettingItemIDs.Size:
                    case SymbolSettingItemIDs.Width:
				    case SymbolSettingItemIDs.OuterWidth:
                        // The close lambda captures ssevm, which is assigned only when
                        // ShowNumberAttributePicker returns; the dialog closes later, so the
                        // lambda reads the returned dialog.
                        SymbolSizeEditorViewModel ssevm = null;
						// OuterWidth uses the width title and message.
						string title = (SymbolSettingItemIDs)attribute.ID == SymbolSettingItemIDs.Size ? Strings.Size : Strings.Width;
						string message = (SymbolSettingItemIDs)attribute.ID == SymbolSettingItemIDs.Size ? Strings.SymbolSize : Strings.SymbolWidth;
                        ssevm = this.ShowNumberAttributePicker(title, message,
                            res =>
                            {
                                try
                                {
                                    double sizeValue;
                                    // The dialog Value is parsed through its string form, so any
                                    // value type whose text is a number is accepted, and anything
                                    // else leaves the symbol unchanged.
                                    if (res == DialogViewResult.OK
                                        && double.TryParse(ssevm.Value.ToString(), out sizeValue))
                                    {
                                        switch (CurrentAttribute.ID)
                                        {
                                            case (int)SymbolSettingItemIDs.Size:
                                                this.lineSymbol.Size = sizeValue;
                                                break;
                                            case (int)SymbolSettingItemIDs.Width:
                                                // OutlineWidth is computed before Width changes so
                                                // the old border is kept; for example Width 2,
                                                // OutlineWidth 5 and a new width of 4 give
                                                // OutlineWidth 7 and Width 4.
                                                this.lineSymbol.OutlineWidth = sizeValue + (lineSymbol.OutlineWidth - lineSymbol.Width);
                                                this.lineSymbol.Width = sizeValue;
                                                break;
                                            default:
                                                // Reached for OuterWidth: the entered border is
                                                // added to the current width, for example Width 4
                                                // and border 2 give OutlineWidth 6.
                                                this.lineSymbol.OutlineWidth = sizeValue + this.lineSymbol.Width;
                                                break;
                                        }
                                        // Shows the new number on the edited item, then refreshes
                                        // the preview on the first item, which depends on the
                                        // widths.
                                        UpdateSymbolOfAttribute("text:" + sizeValue.ToString());
										UpdateSymbolOfAttribute(Items[0]);
                                        // Stored so the next number dialog opens with this value.
                                        CurrentAttribute.Value = sizeValue;
                                    }
                                }
                                catch(Exception exc)
                                {
                                    EditSymbolBase.Log.Error(exc);
                                }
                            });
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                EditSymbolBase.Log.Error(exc);
            }
        }

        /// <summary>
        /// Kept in a field because SymbolAttributePickerClosed reads the chosen cell from it after
        /// the dialog closes.
        /// </summary>
        SymbolPickerDialogViewModel m_symblPickerDialog;
        /// <summary>
        /// Static, so a non-listed pattern seen by any line editor stays in the grid of every later
        /// pattern picker in the process.
        /// </summary>
        static uint? unknownLinePattern = null;

        public override void ShowSymbolAttributePicker()
        {
            try
            {
				//Symbol pattern
				if (CustomSymbolSelectionValues != null && CustomSymbolSelectionValues.Count > 0)
				{
					// Custom symbols take priority, so the fixed pattern grid is built only when
					// none were supplied.
					base.ShowSymbolAttributePicker();
					return;
				}

				m_symblPickerDialog = new SymbolPickerDialogViewModel(3);
                
                // Each value is cast to int unchanged bit for bit and used both as SymbolStyle and
                // as the pattern later written back to the symbol.
                uint[] symbologyDataValues = new uint[] { 0xffffffff, 0xfe3ffe3f, 0xaaaaaaaa, 0xfebffebf, 0xfd5ffd5f, 0xfaaffaaf };
                foreach (var symDataVal in symbologyDataValues)
                {
                    int symDataInt = (int)symDataVal;
                    // Each preview is drawn with the symbol's current colours and widths, and the
                    // cell matching the current pattern starts selected.
                    m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
                    {
                        SymbolStyle = symDataInt,
                        ShowableSymbol = symDataInt.GetBitmapFromLinePattern( lineSymbol.Color, lineSymbol.OutlineColor, lineSymbol.Width, lineSymbol.OutlineWidth),
			            ShowBorder = true,
			            IsSelected = (lineSymbol.Pattern == symDataInt)
                    });
                }

                //If the pattern doesn't belong to the known types, be tolerant and show the unknown symbol
                if (symbologyDataValues.Contains((uint)lineSymbol.Pattern) == false)
                {                    
                    // Remembers a pattern that is not among the six so the user can still pick it
                    // again.
                    unknownLinePattern = (uint)lineSymbol.Pattern;
                }

                if (unknownLinePattern != null)
                {
                    // The extra cell comes last, after the six fixed patterns.
                    m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
                    {
                        SymbolStyle = (int)unknownLinePattern,
                        ShowableSymbol = ((int)unknownLinePattern).GetBitmapFromLinePattern(lineSymbol.Color, lineSymbol.OutlineColor, lineSymbol.Width, lineSymbol.OutlineWidth),
			            ShowBorder = true,
			            IsSelected = (lineSymbol.Pattern == unknownLinePattern)
                    });
                }

                m_symblPickerDialog.OnClosed += new DialogEvents.OnClosedEventHandler(this.SymbolAttributePickerClosed);

                ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, m_symblPickerDialog);
            }
            catch (Exception exc)
            {
                EditSymbolBase.Log.Error(exc);
            }
        }

        private void SymbolAttributePickerClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
					// SymbolStyle holds the raw pattern value, so it is written to the symbol
					// directly.
					this.lineSymbol.Pattern = m_symblPickerDialog.ChosenSymbol.SymbolStyle;
					// Assigns the same symbol back to Symbol before the update, which hands Symbol
					// to the layer.
					this.Symbol = (global::ALRINOR.Zeno.Map.ISymbol)lineSymbol;
					UpdateSymbolOfAttribute();
                }
            }
            catch (Exception exc)
            {
                EditSymbolBase.Log.Error(exc);

            }
        }
    }
}
