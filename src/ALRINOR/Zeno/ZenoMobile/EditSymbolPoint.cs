/*
 * Shows and edits the settings of a layer's point symbol on Android. The symbol can be a simple
 * point symbol drawn as circles or a monochrome image symbol. The list of settings items is built
 * from whichever kind was passed in, and picking an item opens a symbol, color or number picker
 * whose callbacks write the chosen value back into the symbol. The symbol picker can switch
 * between the circle styles and image symbols, which changes which of the two symbol fields is set
 * and adds or removes the two outline items at the end of Items. Image symbols are kept as PNG
 * files named by a base name, an underscore and a tick count, and SaveMonochromeImageToFile writes
 * a new file after each image, color or size change. The two static fields are shared by all
 * instances, so an image symbol that is not a known resource stays on offer in later pickers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using ALRINOR.Zeno.Framework;
using static ALRINOR.Zeno.Framework.DialogEvents;
using SymbolSettingItemIDs = ALRINOR.Zeno.ZenoMobile.EditSymbologyBaseViewModel.SymbolSettingItemIDs;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.ZenoMobile;
using ALRINOR.SystemUtilities;
using Android.Graphics;
using System.Linq;
using System.IO;
using Android.Provider;
using Path = System.IO.Path;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Edit symbol point
    /// </summary>
	public class EditSymbolPoint : EditSymbolBase
	{
        #region Private Variables
        /// <summary>
        /// Set when the edited symbol is a simple point symbol. Choosing an image style in the
        /// symbol picker sets it back to null.
        /// </summary>
        private ISimplePointSymbol pointSymbol;

        /// <summary>
        /// Set when the edited symbol is image-based. Choosing either circle style in the symbol
        /// picker clears it.
        /// </summary>
        private IMonochromeImageSymbol m_symbolMonochromeImage = null;

        /// <summary>
        /// Kept as a field because SymbolChooserDialog_OnClosed reads ChosenSymbol and
        /// SymbolsAvailable from it after the dialog closes.
        /// </summary>
        private SymbolPickerDialogViewModel m_symblPickerDialog;

        /// <summary>
        /// Static, so it is shared by all instances. It holds the first image symbol whose base
        /// file name is not a key of PointSymbolResourceList. Once set, it is offered as the last
        /// entry of every later picker.
        /// </summary>
        private static IMonochromeImageSymbol m_symUnknownPointSymbol = null;

        /// <summary>
        /// Preview of the unknown symbol, rendered with GetImage(false), and used as the picker
        /// entry's bitmap.
        /// </summary>
        private static Bitmap m_bmpUnknownPointSymbol;
        #endregion
        #region Constructors
        /// <summary>
        /// Only a simple point symbol or a monochrome image symbol fills the list here; for any
        /// other symbol both fields stay null and Items is left unset.
        /// </summary>
        public EditSymbolPoint(ISymbol symbol, ILayer layer) : base(symbol, layer)
        {
            if (((ComObjectRoot)symbol).TryCast<ISimplePointSymbol>())
            {
                pointSymbol = (ISimplePointSymbol)symbol;

                GenerateListItemsForSymbol();
            }
            else if (((ComObjectRoot)symbol).TryCast<IMonochromeImageSymbol>())
            {
                m_symbolMonochromeImage = (IMonochromeImageSymbol)symbol;

                GenerateListItemsForMonochromeSymbol();
            }
        }
        #endregion
        #region Generate Items
        /// <summary>
        /// Builds the three items in the order symbol, size, color. Items[0] is therefore always
        /// the preview item that the pickers refresh after an edit.
        /// </summary>
        private void GenerateListItemsForMonochromeSymbol()
        {
            try
            {
                List<SelectableListViewItem> attributeList = new System.Collections.Generic.List<SelectableListViewItem>();

                SelectableListViewItem symbol = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.Symbol, Image = Symbol.GetImageName(true), Name = Strings.Symbol, Description = Strings.SymbolIcon };
                SelectableListViewItem color = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.Color, Image = string.Format("#{0:X8}", m_symbolMonochromeImage.Color.ARGB), Name = Strings.Color, Description = Strings.SymbolColor };
                // Size is shown as 30 times Scale, rounded. For example, Scale 0.5 gives
                // "text:15", and the size picker divides by 30 again to store the scale.
                SelectableListViewItem size = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.Size, Image = "text:" + (Math.Round(30 * m_symbolMonochromeImage.Scale)).ToString(), Name = Strings.Size, Description = Strings.SymbolSize, Value = Math.Round(30 * m_symbolMonochromeImage.Scale) };
                attributeList.Add(symbol);
                attributeList.Add(size);
                attributeList.Add(color);

                // If any step throws, the error is only logged and Items keeps its earlier value.
                Items = new ObservableCollection<SelectableListViewItem>(attributeList);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Generate item for point symbols
        /// </summary>
		public override void GenerateListItemsForSymbol()
        {
            try
            {
                List<SelectableListViewItem> attributeList = new System.Collections.Generic.List<SelectableListViewItem>();

                SelectableListViewItem symbol = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.Symbol, Image = Symbol.GetImageName(true), Name = Strings.Symbol, Description = Strings.SymbolIcon };
                // The color image string is the ARGB value as eight hex digits. For example,
                // opaque red becomes "#FFFF0000".
                SelectableListViewItem color = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.Color, Image = string.Format("#{0:X8}", pointSymbol.Color.ARGB), Name = Strings.Color, Description = Strings.SymbolColor };
                SelectableListViewItem size = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.Size, Image = "text:" + (pointSymbol.Size.ToString()), Name = Strings.Size, Description = Strings.SymbolSize, Value = pointSymbol.Size };
                attributeList.Add(symbol);
                attributeList.Add(size);
                attributeList.Add(color);

                // Outline items are added only for the outlined style and are appended after the
                // three base items. SymbolChooserDialog_OnClosed relies on this when it treats a
                // count above three as meaning the outline items are present.
                if (pointSymbol.Style == alrinorPointSymbolStyle.alrinorPointSymbolStyleCirclesWithOutline)
                {
                    SelectableListViewItem outerColor = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.OuterColor, Image = string.Format("#{0:X8}", pointSymbol.OutlineColor.ARGB), Name = Strings.BorderColor, Description = Strings.SymbolColor };
                    // Border width is OutlineSize minus Size, and only the displayed text is
                    // clamped at zero. For example, Size 10 and OutlineSize 14 give 4, while
                    // OutlineSize 8 shows "text:0" but Value is -2.
                    SelectableListViewItem outerSize = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.OuterWidth, Image = "text:" + (Math.Max(0, pointSymbol.OutlineSize - pointSymbol.Size)).ToString(), Name = Strings.BorderSize, Description = Strings.SymbolSize, Value = pointSymbol.OutlineSize - pointSymbol.Size };
                    attributeList.Add(outerColor);
                    attributeList.Add(outerSize);
                }

                Items = new ObservableCollection<SelectableListViewItem>(attributeList);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        #endregion
        #region Pickers
        /// <summary>
        /// Show picker for specific item
        /// </summary>
		public override void ShowAttributePicker(SelectableListViewItem attribute)
        {
            // The base call runs first. The callbacks below read CurrentAttribute, not the
            // attribute parameter, when they run.
            base.ShowAttributePicker(attribute);
            try
            {
                // Only acts when Symbol is a simple point symbol. The Color item sets the fill
                // color and any other item sets the outline color, writing to both Symbol and
                // pointSymbol.
                Action<IColor> colorUpdateAction = new System.Action<IColor>(newClr =>
                {
                    if (trycast<ISimplePointSymbol>.obj(Symbol))
                    {
                        if (CurrentAttribute.ID == (int)SymbolSettingItemIDs.Color)
                        {
                            ((ISimplePointSymbol)Symbol).Color = newClr;
                            pointSymbol.Color = newClr;
                        }
                        else
                        {
                            ((ISimplePointSymbol)Symbol).OutlineColor = newClr;
                            pointSymbol.OutlineColor = newClr;
                        }
                    }
                });

                switch (attribute.ID)
                {
                    case (int)SymbolSettingItemIDs.Symbol:
                        this.ShowSymbolAttributePicker();
                        break;
                    case (int)SymbolSettingItemIDs.OuterColor:
                        this.ShowColorAttributePicker((int)pointSymbol.OutlineColor.ARGB, colorUpdateAction, null);
                        break;
                    case (int)SymbolSettingItemIDs.Color:
                        // The starting color comes from the point symbol when one exists,
                        // otherwise from the image symbol.
                        this.ShowColorAttributePicker(pointSymbol != null ? (int)pointSymbol.Color.ARGB : (int)m_symbolMonochromeImage.Color.ARGB, colorUpdateAction, o =>
                          {
                              try
                              {
                                  if (o == DialogViewResult.OK)
                                  {
                                      // On OK, the color chosen in the base class's color dialog
                                      // is turned into an ARGB integer and wrapped in a new
                                      // RgbColorClass.
                                      var drawingColor = System.Drawing.Color.FromArgb(ClrPickerDialog.Color.ToArgb());

                                      var rgbColor = new RgbColorClass() { ARGB = drawingColor.ToArgb() };
                                      colorUpdateAction(rgbColor);

                                      // For an image symbol, the PNG is written again so the
                                      // stored file follows the symbol's color.
                                      if (m_symbolMonochromeImage != null)
                                          SaveMonochromeImageToFile(m_symbolMonochromeImage, cast<ISymbol>.obj(m_symbolMonochromeImage).GetImage(true));

                                      // Refreshes the edited item's color swatch first, then the
                                      // symbol preview item at Items[0].
                                      this.UpdateSymbolOfAttribute(string.Format("#{0:X8}", drawingColor.ToArgb()));

                                      this.UpdateSymbolOfAttribute(Items[0]);
                                  }
                              }
                              catch (Exception ex)
                              {
                                  Log.Error(ex);
                              }
                          });
                        break;
                    case (int)SymbolSettingItemIDs.Size:
                    case (int)SymbolSettingItemIDs.Width:
                    case (int)SymbolSettingItemIDs.OuterWidth:
                        // Declared before the call so the callback can capture it and read the
                        // entered Value after the dialog closes.
                        SymbolSizeEditorViewModel ssevm = null;
                        // OuterWidth shares the Width title and description.
                        string title0 = attribute.ID == (int)SymbolSettingItemIDs.Size ? Strings.Size : Strings.Width;
                        string description0 = attribute.ID == (int)SymbolSettingItemIDs.Size ? Strings.SymbolSize : Strings.SymbolWidth;
                        ssevm = this.ShowNumberAttributePicker(title0, description0, res =>
                         {
                             try
                             {
                                 double result;
                                 // The value is parsed through its string form. Input that does
                                 // not parse is ignored, and nothing changes.
                                 if (res == DialogViewResult.OK && double.TryParse(ssevm.Value.ToString(), out result))
                                 {
                                     if (pointSymbol != null)
                                     {
                                         if (CurrentAttribute.ID == (int)SymbolSettingItemIDs.Size)
                                         {
                                             // The outline is set before Size because it reads the
                                             // old Size. With an outline, the border width is
                                             // kept: Size 10, OutlineSize 14, new size 20 gives
                                             // OutlineSize 24. Without an outline, it becomes the
                                             // new size plus 4.
                                             if (pointSymbol.Style == alrinorPointSymbolStyle.alrinorPointSymbolStyleCirclesWithOutline)
                                             {
                                                 pointSymbol.OutlineSize = result + (pointSymbol.OutlineSize - pointSymbol.Size);
                                             }
                                             else
                                             {
                                                 pointSymbol.OutlineSize = result + 4;
                                             }

                                             pointSymbol.Size = result;
                                         }
                                         else
                                         {
                                             // Width items set the outline to the current size
                                             // plus the width. For example, width 3 on size 10
                                             // gives OutlineSize 13.
                                             pointSymbol.OutlineSize = result + pointSymbol.Size;
                                         }
                                     }
                                     else if (m_symbolMonochromeImage != null)
                                     {
                                         // The inverse of the list's 30-times-Scale display. For
                                         // example, 15 becomes Scale 0.5, and the image file is
                                         // rewritten to match.
                                         m_symbolMonochromeImage.Scale = result / 30;
                                         SaveMonochromeImageToFile(m_symbolMonochromeImage, cast<ISymbol>.obj(m_symbolMonochromeImage).GetImage(true));
                                     }

                                     this.UpdateSymbolOfAttribute("text:" + result);

                                     this.UpdateSymbolOfAttribute(Items[0]);

                                     // Save user value
                                     CurrentAttribute.Value = result;
                                 }
                             }
                             catch (Exception ex)
                             {
                                 Log.Error(ex);
                             }
                         }, 50);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        /// <summary>
        /// Show symbol picker
        /// </summary>
		public override void ShowSymbolAttributePicker()
        {
            try
            {
                // When custom selection values are set, the base picker is used instead of the
                // circle and image list.
                if (CustomSymbolSelectionValues != null && CustomSymbolSelectionValues.Count > 0)
                {
                    base.ShowSymbolAttributePicker();
                    return;
                }

                // Opaque black, used for the outline of the plain circle preview and as the
                // outline of a newly created point symbol.
                IColor outlineColor = new RgbColorClass();
                cast<IRgbColor>.obj(outlineColor).SetARGB(System.Drawing.Color.Black.A, System.Drawing.Color.Black.R, System.Drawing.Color.Black.G, System.Drawing.Color.Black.B);

                // For an image symbol, a temporary point symbol is created with the image's color
                // and a size of Scale times 30, so the circle previews match it. Both symbol
                // fields are then set while the picker is open.
                if (pointSymbol == null)
                {
                    pointSymbol = new SimplePointSymbolClass();
                    if (m_symbolMonochromeImage != null)
                    {
                        pointSymbol.Color = m_symbolMonochromeImage.Color;
                        pointSymbol.Size = m_symbolMonochromeImage.Scale * 30;
                    }

                    pointSymbol.OutlineColor = outlineColor;
                }
                //0  - simple symbol /simple circles
                // simple symbol with outline/ circles with outer edge
                m_symblPickerDialog = new SymbolPickerDialogViewModel(3);
                m_symblPickerDialog.OnClosed += new OnClosedEventHandler(SymbolChooserDialog_OnClosed);
                // Plain circle entry, drawn on a 75 dp square with an inner size of Size and an
                // outer size of Size plus 4. Its SymbolStyle is the enum value that
                // SymbolChooserDialog_OnClosed casts back.
                m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
                {
                    SymbolStyle = (int)alrinorPointSymbolStyle.alrinorPointSymbolStyleCircles,
                    ShowableSymbol = SymbolExtensions.GetCircleBitmap((int)AppUtilities.PxToDp(75), (int)AppUtilities.PxToDp(75), pointSymbol.Color, outlineColor, (int)AppUtilities.PxToDp((int)pointSymbol.Size), (int)AppUtilities.PxToDp((int)pointSymbol.Size + 4)),
                    ShowBorder = true,
                    // Both normal point symbol and monochrome image symbol must not be null at the same time
                    IsSelected = m_symbolMonochromeImage == null && pointSymbol.Style == alrinorPointSymbolStyle.alrinorPointSymbolStyleCircles
                });
                // The outlined entry's preview always uses fixed 35 and 75 dp sizes, whatever the
                // current sizes are.
                m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
                {
                    SymbolStyle = (int)alrinorPointSymbolStyle.alrinorPointSymbolStyleCirclesWithOutline,
                    ShowableSymbol = SymbolExtensions.GetCircleBitmap((int)AppUtilities.PxToDp(75), (int)AppUtilities.PxToDp(75), pointSymbol.Color, pointSymbol.OutlineColor, (int)AppUtilities.PxToDp(35), (int)AppUtilities.PxToDp(75)),
                    ShowBorder = true,
                    // Both normal point symbol and monochrome image symbol must not be null at the same time
                    IsSelected = m_symbolMonochromeImage == null && pointSymbol.Style == alrinorPointSymbolStyle.alrinorPointSymbolStyleCirclesWithOutline
                });

                if (m_symbolMonochromeImage != null)
                {
                    // Base name is the file name before the first underscore with ".png" added.
                    // For example, ".../Symbols/flag_6381.png" gives "flag.png".
                    int iTemp = m_symbolMonochromeImage.Image.IndexOf(@"_");
                    string strImgNameToShow = Path.GetFileName(m_symbolMonochromeImage.Image.Remove(iTemp, m_symbolMonochromeImage.Image.Length - iTemp) + @".png");

                    // An image that is not a known resource is kept in the static fields so later
                    // pickers can still offer it.
                    if (!SymbolExtensions.PointSymbolResourceList.ContainsKey(strImgNameToShow))
                    {
                        m_symUnknownPointSymbol = m_symbolMonochromeImage;
                        m_bmpUnknownPointSymbol = cast<ISymbol>.obj(m_symUnknownPointSymbol).GetImage(false);
                    }
                }

                if (m_symUnknownPointSymbol != null)
                {
                    int iTemp = m_symUnknownPointSymbol.Image.IndexOf(@"_");
                    string strImgNameToShow = Path.GetFileName(m_symUnknownPointSymbol.Image.Remove(iTemp, m_symUnknownPointSymbol.Image.Length - iTemp) + @".png");

                    // Last one is unknown point symbol, which may from survery data.
                    m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
                    {
                        SymbolStyle = m_symblPickerDialog.SymbolsAvailable.Count,
                        ShowableSymbol = m_bmpUnknownPointSymbol,
                        ShowBorder = true,
                        IsSelected = m_symbolMonochromeImage != null && m_symbolMonochromeImage.Image.Contains(Path.GetFileNameWithoutExtension(strImgNameToShow))
                    });
                }

                // show point symbol picker
                MvxExtensions.ShowDialogViewModel(null, m_symblPickerDialog);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        #endregion
        #region Dialog Events
        private void SymbolChooserDialog_OnClosed(DialogViewResult result)
        {
            try
            {
                // Cancelling leaves the symbol and Items as they were.
                if (result == DialogViewResult.OK)
                {
                    // The chosen entry's SymbolStyle is read as the point style enum. Any value
                    // other than the two circle styles is handled as an image choice.
                    alrinorPointSymbolStyle temp = (alrinorPointSymbolStyle)m_symblPickerDialog.ChosenSymbol.SymbolStyle;

                    if (temp == alrinorPointSymbolStyle.alrinorPointSymbolStyleCircles)
                    {
                        // A count above three means the outline color and width items are the last
                        // two, so both are removed.
                        if (Items.Count > 3)
                        {
                            Items.RemoveAt(Items.Count - 1);
                            Items.RemoveAt(Items.Count - 1);
                        }

                        // Plain circles get an outline 2 larger than the size and a black outline
                        // color, and the image symbol is dropped.
                        pointSymbol.OutlineSize = pointSymbol.Size + 2;

                        pointSymbol.Style = temp;
                        pointSymbol.OutlineColor = new RgbColorClass() { Alpha = System.Drawing.Color.Black.A, Red = System.Drawing.Color.Black.R, Green = System.Drawing.Color.Black.G, Blue = System.Drawing.Color.Black.B };
                        Symbol = (global::ALRINOR.Zeno.Map.ISymbol)pointSymbol;

                        m_symbolMonochromeImage = null;
                    }
                    else if (temp == alrinorPointSymbolStyle.alrinorPointSymbolStyleCirclesWithOutline)
                    {
                        // A missing outline defaults to Size plus half of Size, truncated, so Size
                        // 10 gives 15. An outline still smaller than Size then has Size added, so
                        // 6 with Size 10 gives 16.
                        pointSymbol.OutlineSize = pointSymbol.OutlineSize < 1 ? pointSymbol.Size + (int)(pointSymbol.Size / 2) : pointSymbol.OutlineSize;
                        pointSymbol.OutlineSize = pointSymbol.OutlineSize < pointSymbol.Size ? pointSymbol.OutlineSize + pointSymbol.Size : pointSymbol.OutlineSize;

                        var outerColor = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.OuterColor, Image = string.Format("#{0:X8}", pointSymbol.OutlineColor.ARGB), Name = Strings.OuterColor, Description = Strings.SymbolColor };
                        var outerSize = new SelectableListViewItem() { ID = (int)SymbolSettingItemIDs.OuterWidth, Image = "text:" + (pointSymbol.OutlineSize - pointSymbol.Size).ToString(), Name = Strings.OuterSize, Description = Strings.SymbolSize, Value = pointSymbol.OutlineSize - pointSymbol.Size };

                        // The outline items are appended only if they are not already there, so
                        // choosing this style twice does not add them twice.
                        if (Items.Count < 4)
                        {
                            Items.Add(outerColor);
                            Items.Add(outerSize);
                        }

                        pointSymbol.Style = temp;
                        Symbol = (global::ALRINOR.Zeno.Map.ISymbol)pointSymbol;

                        m_symbolMonochromeImage = null;
                    }
                    else
                    {
                        if (Items.Count > 3)
                        {
                            Items.RemoveAt(Items.Count - 1);
                            Items.RemoveAt(Items.Count - 1);
                        }

                        // A new image symbol takes the point symbol's color. An existing one has
                        // its old file deleted before the new image is written.
                        if (m_symbolMonochromeImage == null)
                        {
                            m_symbolMonochromeImage = new MonochromeImageSymbolClass();
                            m_symbolMonochromeImage.Color = pointSymbol?.Color;
                        }
                        else if (!string.IsNullOrEmpty(m_symbolMonochromeImage.Image) && File.Exists(m_symbolMonochromeImage.Image))
                        {
                            File.Delete(m_symbolMonochromeImage.Image);
                        }

                        // Unkown point symbol from survey data
                        if (m_symUnknownPointSymbol != null && m_symblPickerDialog.ChosenSymbol.SymbolStyle == m_symblPickerDialog.SymbolsAvailable.Count - 1)
                        {
                            m_symbolMonochromeImage.Image = m_symUnknownPointSymbol.Image;
                        }
                        else
                        {
                            // Otherwise the chosen SymbolStyle minus 2 picks a resource key. For
                            // example, SymbolStyle 4 selects the third key.
                            m_symbolMonochromeImage.Image = SymbolExtensions.PointSymbolResourceList.Keys.ElementAt(m_symblPickerDialog.ChosenSymbol.SymbolStyle - 2);
                        }

                        // Writing the file also replaces Image with the new file's path.
                        SaveMonochromeImageToFile(m_symbolMonochromeImage, m_symblPickerDialog.ChosenSymbol.ShowableSymbol);

                        if (pointSymbol != null)
                        {
                            // Color and size carry over from the circle symbol. For example, Size
                            // 15 becomes Scale 0.5.
                            m_symbolMonochromeImage.Color = pointSymbol.Color;
                            m_symbolMonochromeImage.Scale = pointSymbol.Size / 30;
                        }

                        pointSymbol = null;
                        // The image symbol becomes the edited symbol and pointSymbol is cleared.
                        Symbol = (global::ALRINOR.Zeno.Map.ISymbol)m_symbolMonochromeImage;
                        
                    }

                    this.UpdateSymbolOfAttribute();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        #endregion
        #region Supplementary Methods
        /// <summary>
        /// Save symbol bitmap from system into files storage.
        /// </summary>
        /// <param name="symMonochromeImage">Image symbol to be save</param>
        /// <param name="bmp">The bitmap</param>
		public void SaveMonochromeImageToFile(IMonochromeImageSymbol symMonochromeImage, Bitmap bmp)
        {
            // Without an image path there is nothing to derive a name from, so nothing is written.
            if (symMonochromeImage == null || string.IsNullOrEmpty(symMonochromeImage.Image))
                return;

            // Each save deletes the previous file, because a new file with a different name
            // replaces it.
            if (File.Exists(symMonochromeImage.Image))
            {
                File.Delete(symMonochromeImage.Image);
            }

            // The resource key is the file name up to its first underscore plus the original
            // extension, so "flag_6381.png" becomes "flag.png". A name with no underscore, or one
            // that starts with an underscore, is used unchanged.
            string strSymNamePrefix = Path.GetFileName(symMonochromeImage.Image);
            int iPos = strSymNamePrefix.IndexOf(@"_");
            if (iPos > 0)
            {
                strSymNamePrefix = strSymNamePrefix.Remove(iPos) + Path.GetExtension(symMonochromeImage.Image);
            }

            // Adding the current tick count gives each save a new relative name under "Symbols",
            // for example "Symbols/flag_<ticks>.png".
            string fileName = string.Format("Symbols/{0}_{1}.png", Path.GetFileNameWithoutExtension(strSymNamePrefix), DateTime.Now.Ticks);

            // The returned path is stored back into Image, so the next save or symbol change finds
            // and deletes this file.
            symMonochromeImage.Image = SysUtil.GetImageFile(SymbolExtensions.PointSymbolResourceList[strSymNamePrefix], fileName, uint.MaxValue, (uint)symMonochromeImage.Color.ARGB, 0x00FFFFFF);
        }
        #endregion
    }
}
