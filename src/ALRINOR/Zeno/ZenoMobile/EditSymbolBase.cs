/*
 * Builds and drives the editors for one map symbol: a concrete editor exposes the symbol's
 * settings as a bindable list and opens pickers for each setting. CreateAppropriateSymbolEditor
 * picks the subclass from the symbol's interface, records the owning view model and fills the
 * list. The pickers are dialog view models whose OnClosed handlers change the symbol and then call
 * UpdateSymbolOfAttribute. That call pushes the symbol to the layer through the static
 * LayerViewModel, saves the project, publishes SymbologyChanged and refreshes the image of the
 * affected list item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using log4net;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Subclasses build Items in GenerateListItemsForSymbol and map each item ID to a picker in
    /// ShowAttributePicker; the base supplies the shared dialogs and the update path.
    /// </summary>
    public abstract class EditSymbolBase : MvxNotifyPropertyChanged
    {
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static ILog Log
        {
            get
            {
                return log;
            }
            set
            {
                EditSymbolBase.log = value;
            }
        }

        ObservableCollection<SelectableListViewItem> _items;
        /// <summary>
        /// Subclasses replace the whole collection rather than editing it, so the change
        /// notification in the setter is what makes a bound list show the new items.
        /// </summary>
        public ObservableCollection<SelectableListViewItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                this.RaisePropertyChanged(() => Items);
            }
        }

        private ILayer m_layer;

        ISymbol m_symbol;

        private IMvxMessenger m_messenger;

        private SelectableListViewItem m_attribute;

        /// <summary>
        /// Static, so every editor shares one value; each call to CreateAppropriateSymbolEditor
        /// overwrites it, and the latest owning view model receives all layer updates.
        /// </summary>
        public static EditSymbologyBaseViewModel LayerViewModel { get; set; }
        

        public ILayer Layer
        {
            get
            {
                return m_layer;
            }
            set
            {
                m_layer = value;
            }
        }

        public ISymbol Symbol
        {
            get
            {
                return m_symbol;
            }
            set
            {
                this.m_symbol = value;
            }
        }

        /// <summary>
        /// When this list holds at least one symbol, ShowSymbolAttributePicker offers these symbols
        /// in a grid instead of a subclass-specific choice.
        /// </summary>
        public List<ISymbol> CustomSymbolSelectionValues { get; set; }

        ColorPickerDialogViewModel m_clrPickerDialog;
        internal ColorPickerDialogViewModel ClrPickerDialog
        {
            get { return m_clrPickerDialog; }
            set { m_clrPickerDialog = value; }
        }

        public SelectableListViewItem CurrentAttribute
        {
            get
            {
                return m_attribute;
            }
            set
            {
                m_attribute = value;
            }
        }

        protected internal EditSymbolBase(ISymbol symbol, ILayer layer)
        {
            // The messenger must be registered in the MvvmCross container before any editor is
            // built, because UpdateSymbolOfAttribute publishes through it.
            m_messenger = Mvx.Resolve<IMvxMessenger>();
            this.Layer = layer;
            this.Symbol = symbol;
        }


        #region create symbol editor
        /// <summary>
        /// Creates the symbol.
        /// </summary>
        /// <returns>The symbol.</returns>
        /// <param name="symbol">Symbol.</param>
        public static EditSymbolBase CreateAppropriateSymbolEditor(EditSymbologyBaseViewModel esvm, ISymbol symbol, ILayer layer)
        {
            // Returns null for symbol types that match none of the checks below, and callers must
            // handle that; the hard cast to ComObjectRoot throws for any other object type.
            EditSymbolBase returnValue = null;
            LayerViewModel = esvm;

            // The checks run in order, so point and monochrome image symbols get the point editor,
            // then simple line symbols get the line editor, then simple fill symbols get the
            // polygon editor.
            if (((ComObjectRoot)symbol).TryCast<ISimplePointSymbol>() || ((ComObjectRoot)symbol).TryCast<IMonochromeImageSymbol>())
            {
                returnValue = new EditSymbolPoint(symbol, layer);
            }

            else if (((ComObjectRoot)symbol).TryCast<IMonochromeImageSymbol>())
            {
                returnValue = new EditSymbolPoint(symbol, layer);
            }
            else if (((ComObjectRoot)symbol).TryCast<ISimpleLineSymbol>())
            {
                returnValue = new EditSymbolLine(symbol, layer);
            }
            else if (((ComObjectRoot)symbol).TryCast<ISimpleFillSymbol>())
            {
                returnValue = new EditSymbolPolygon(symbol, layer);
            }

            if (returnValue != null)
            {
                // Runs after the constructor, so an editor that already filled Items in its
                // constructor rebuilds them here.
                returnValue.GenerateListItemsForSymbol();
            }

            return returnValue;
        }
        #endregion

        #region symbol setting
        public abstract void GenerateListItemsForSymbol();

        /// <summary>
        /// Shows the symbol setting.
        /// </summary>
        public virtual void ShowSymbolAttributePicker()
        {
            try 
			{
				//Symbol pattern
				if (CustomSymbolSelectionValues != null && CustomSymbolSelectionValues.Count > 0)
				{
					// SymbolStyle on each grid entry is set to the entry's index in
					// CustomSymbolSelectionValues, so the chosen entry maps straight back to a
					// list element.
					SymbolPickerDialogViewModel m_symblPickerDialog = new SymbolPickerDialogViewModel(3);

			        m_symblPickerDialog.OnClosed += new DialogEvents.OnClosedEventHandler(
						o =>
						{
							try
							{
								if (o == DialogViewResult.OK)
								{
									// For example, picking the third grid cell gives SymbolStyle
									// 2, and Symbol becomes the element at index 2 of the list.
									// The edit symbol is replaced instead of changed.
									Symbol = CustomSymbolSelectionValues[m_symblPickerDialog.ChosenSymbol.SymbolStyle];
									// Called with no arguments, so it takes the full update path:
									// layer, project save, message, and the image of
									// CurrentAttribute.
									UpdateSymbolOfAttribute();
								}
                            }
							catch(Exception exc)
							{
								Log.Error(exc);
							}
						});
					
			        for (int i = 0; i < CustomSymbolSelectionValues.Count; i++)
			        {
						m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
			                {
								SymbolStyle = i,
								ShowableSymbol = CustomSymbolSelectionValues[i].GetImage(false),
			                    IsSelected = false
			                });
			        }

			        ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, m_symblPickerDialog);
				}
			}
			catch(Exception exc)
			{
				log.Error(exc);
			}
        }

        public virtual void ShowAttributePicker(SelectableListViewItem attribute)
        {
            // Subclasses call this first so that CurrentAttribute names the item being edited,
            // which their dialog handlers read when the dialog closes.
            m_attribute = attribute;
        }

        /// <summary>
        /// updateSymbolAction applies the chosen colour to the symbol. If the caller passes its own
        /// close handler, that handler replaces the default one, and updateSymbolAction is then not
        /// called.
        /// </summary>
        internal virtual void ShowColorAttributePicker(int colorARGB, Action<IColor> updateSymbolAction, DialogEvents.OnClosedEventHandler SymbolColorDialogClosed = null)
        {
            try
            {
                ClrPickerDialog = new ColorPickerDialogViewModel();
                if (SymbolColorDialogClosed == null)
                {
                    m_clrPickerDialog.OnClosed +=
                        new DialogEvents.OnClosedEventHandler(o =>
                            {
                                try
                                {
                                    if (o == DialogViewResult.OK)
                                    {
                                        // The picked colour is copied into a new RGB colour object
                                        // through its ARGB integer, so the symbol never keeps a
                                        // reference to the dialog's colour.
                                        Color sysClr = Color.FromArgb(ClrPickerDialog.Color.ToArgb());
                                        IRgbColor clr = new RgbColorClass();
                                        clr.ARGB = sysClr.ToArgb();
                                        updateSymbolAction(clr);
                                        // The first call updates the layer and shows the colour as
                                        // an eight-digit hex swatch on CurrentAttribute, for
                                        // example opaque red 0xFFFF0000 gives "#FFFF0000".
                                        UpdateSymbolOfAttribute(string.Format("#{0:X8}", sysClr.ToArgb()));
										// The second call passes an item, so it skips the layer
										// update and only resets the image of the first list item
										// from the symbol's image name.
										UpdateSymbolOfAttribute(Items[0]);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Log.Error(exc);
                                }
                            }
                        );
                }
                else
                {
                    m_clrPickerDialog.OnClosed += new DialogEvents.OnClosedEventHandler(SymbolColorDialogClosed);
                }

                // Preselects the current colour before the dialog opens.
                ClrPickerDialog.Color = Color.FromArgb(colorARGB);
				m_symbol.InvalidateImage();
                ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, m_clrPickerDialog);
            }
            catch (Exception exc)
            {
                EditSymbolBase.Log.Error(exc);
            }
        }

        public void UpdateSymbolOfAttribute(string specialStringImage)
        {
            UpdateSymbolOfAttribute(null, specialStringImage);
        }

        /// <summary>
        /// With attr null, the symbol is pushed to the layer and saved, and the image goes on
        /// CurrentAttribute. With an item given, only that item's image changes. specialStringImage
        /// replaces the symbol image name, for example a "text:" label or a hex colour.
        /// </summary>
        public virtual void UpdateSymbolOfAttribute(SelectableListViewItem attr = null, string specialStringImage = null)
        {
            try
            {
                if (attr == null)
                {
                    UpdateSymbolOnLayer(Symbol);

                    // Save changes made
                    ((IZenoMobileApplication)ALRINOR.Zeno.Framework.ZenoApp.GetInstance()).Project.Save();

                    var mess = new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.SymbologyChanged);
                    m_messenger.Publish(mess);
                }

                // Falls back to CurrentAttribute, so a null attr needs ShowAttributePicker to have
                // run first.
                SelectableListViewItem att = (attr ?? CurrentAttribute);
                if (specialStringImage == null)
                {
                    att.Image = Symbol.GetImageName();
                }
                else
                {
                    att.Image = specialStringImage;
                }
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }

        /// <summary>
        /// Updates the symbol on layer.
        /// </summary>
        /// <param name="symbol">Symbol.</param>
        public void UpdateSymbolOnLayer(ISymbol symbol)
        {
            // Does nothing when no view model was recorded by the factory.
            if (LayerViewModel != null)
            {
                LayerViewModel.UpdateSymbolOnLayer(symbol);
            }
        }

        internal virtual SymbolSizeEditorViewModel ShowNumberAttributePicker(string strTitle, string strMessage, DialogEvents.OnClosedEventHandler handler, int nUpperLimit = 30)
        {
            try
            {
                // Uses 0 unless the current item holds a double, so items whose Value is another
                // type start the range check from 0.
                double curVal = CurrentAttribute?.Value != null && CurrentAttribute.Value is double ? (double)CurrentAttribute.Value : 0d;
                // MaxValue becomes the current value when that value is above the limit, for
                // example limit 30 and current 45 give MaxValue 45, so the existing value stays in
                // range.
                m_symbolSizeEditorDialog = new SymbolSizeEditorViewModel
                {
                    Title = strTitle,
                    Message = strMessage,
                    MaxValue = nUpperLimit < curVal ? (int)curVal : nUpperLimit
                };
                ((IDialogEvents)m_symbolSizeEditorDialog).OnClosed += handler;
				m_symbolSizeEditorDialog.Value = CurrentAttribute.Value;
                ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, (SymbolSizeEditorViewModel)m_symbolSizeEditorDialog);
				// The caller gets the dialog back so its close handler can read the entered Value.
				return (SymbolSizeEditorViewModel)m_symbolSizeEditorDialog;
            }
            catch (Exception exc)
            {
                Log.Error(exc);
				return null;
            }
        }

        /// <summary>
        /// Holds the most recent number dialog; each call replaces it.
        /// </summary>
        IValueModifierDialog m_symbolSizeEditorDialog;
        #endregion
    }
}
