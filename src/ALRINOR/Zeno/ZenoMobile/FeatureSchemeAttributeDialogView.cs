/*
 * Dialog views for defining feature scheme attributes: a base dialog inflates a shared editor
 * frame and nests a per-type editor layout inside it, and each subclass differs only in the layout
 * and title it passes. The dialog cannot be cancelled by the back key or an outside touch, so it
 * closes only when its view model raises OnClosed. The automated-field editor also fills a
 * placeholder frame with a layout chosen from the active auto field's UI type, and rebuilds it
 * whenever ActiveAutoFieldViewModel changes.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureSchemeAttributeBaseDialog : ZenoDialog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Protected so a subclass can return the same dialog that the base built.
        /// </summary>
        protected Dialog m_dialog;
        private int m_viewToInflate;
        private string m_title;
        /// <summary>
        /// Root of the shared editor layout; subclasses look up their own views in it, so it is set
        /// only after the base OnCreateDialog has run.
        /// </summary>
        protected View m_view;

        /// <summary>
        /// The layout resource is nested into the shared frame, and the title becomes the dialog
        /// title.
        /// </summary>
        public FeatureSchemeAttributeBaseDialog(int viewToInfalte, string title)
        {
            m_viewToInflate = viewToInfalte;
            m_title = title;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // Created before the try so a dialog is still returned when the setup below fails and
            // is logged.
            m_dialog = new Dialog(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);

            try
            {
                // The binding context has to exist before any BindingInflate call below.
                EnsureBindingContextSet(savedState);

                // The shared frame is inflated first; the type-specific layout is then attached
                // into its View frame, both bound to the same view model.
                m_view = (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.FeatureSchemeAttributeBaseEditor, null);
                FrameLayout viewFrameLayout = m_view.FindViewById<FrameLayout>(Resource.Id.View);
                (this.BindingContext as MvxAndroidBindingContext).BindingInflate(m_viewToInflate, viewFrameLayout, true);

                m_dialog.SetTitle(m_title);
                m_dialog.SetContentView(m_view);
                m_dialog.SetCancelable(false);
                m_dialog.SetCanceledOnTouchOutside(false);
                // The listener returns true for the back key, consuming it so the dialog stays
                // open; other keys are passed on.
                m_dialog.SetOnKeyListener(new DialogOnKeyListener((keycode) => { return keycode == Keycode.Back; }));

                // Sizes the dialog window to its content instead of the platform default.
                m_dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

                ((FeatureSchemeAttributeBaseDialogViewModel)ViewModel).OnClosed += (result) =>
                    {
                        try
                        {
                            m_dialog.Dismiss();
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                    };
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return m_dialog;
        }
    }

    public class FeatureSchemeAttributeDateTimeEditorView : FeatureSchemeAttributeBaseDialog
    {
        public FeatureSchemeAttributeDateTimeEditorView()
            : base(Resource.Layout.FeatureSchemeAttributeDateTimeEditor, Strings.AttributeDefineDateTimeField)
        {
        }
    }

    public class FeatureSchemeAttributeListEditorView : FeatureSchemeAttributeBaseDialog
    {
        public FeatureSchemeAttributeListEditorView()
            : base(Resource.Layout.FeatureSchemeAttributeListEditor, Strings.AttributeDefineListField)
        {
        }
    }

    public class FeatureSchemeAttributeNumberEditorView : FeatureSchemeAttributeBaseDialog
    {
        public FeatureSchemeAttributeNumberEditorView()
            : base(Resource.Layout.FeatureSchemeAttributeNumberEditor, Strings.AttributeDefineNumberField)
        {
        }

        /// <summary>
        /// Declared inside FeatureSchemeAttributeNumberEditorView, so it is referred to as a nested
        /// type of that class.
        /// </summary>
        public class FeatureSchemeAttributeImageEditorView : FeatureSchemeAttributeBaseDialog
        {
            public FeatureSchemeAttributeImageEditorView()
                : base(Resource.Layout.FeatureSchemeAttributeImageEditor, Strings.AttributeDefineImageField)
            {
            }
        }
    }

    public class FeatureSchemeAttributeTextEditorView : FeatureSchemeAttributeBaseDialog
    {
        public FeatureSchemeAttributeTextEditorView()
            : base(Resource.Layout.FeatureSchemeAttributeTextEditor, Strings.AttributeDefineTextField)
        {
        }
    }

    public class FeatureSchemeAttributeAutomatedEditorView : FeatureSchemeAttributeBaseDialog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null when the bound view model is not the automated editor's type.
        /// </summary>
        public FeatureSchemeAttributeAutomatedEditorViewModel ViewModel =>
            base.ViewModel as FeatureSchemeAttributeAutomatedEditorViewModel;

        private View m_placeholderView;
        /// <summary>
        /// Frame inside the shared editor layout that holds the active auto field's template.
        /// </summary>
        private MvxFrameControl m_placeHolderFrame;

        public FeatureSchemeAttributeAutomatedEditorView()
            :base(Resource.Layout.FeatureSchemeAttributeAutomatedEditor, Strings.AttributeDefineAutomatedField)
        {
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            try
            {
                // The base return value is not kept because m_dialog already refers to the same
                // dialog; if the base setup failed, m_view is null and the lookup below throws and
                // is logged.
                base.OnCreateDialog(savedState);

                m_placeHolderFrame      = m_view.FindViewById<MvxFrameControl>(Resource.Id.PlaceHolderView);
                // Filled once up front so the current auto field shows before any property change
                // arrives.
                RefreshPlaceHolder();

                ViewModel.PropertyChanged += (sender, args) =>
                    {
                        try
                        {
                            switch (args.PropertyName)
                            {
                                // Only a change of the active auto field rebuilds the placeholder;
                                // other properties are ignored.
                                case nameof(ViewModel.ActiveAutoFieldViewModel):
                                    RefreshPlaceHolder();
                                    break;

                                default:
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                    };
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return m_dialog;
        }

        /// <summary>
        /// Removes the previous template before inflating the new one, so the frame holds a single
        /// field layout, then requests a layout pass so the dialog can resize. A null
        /// ActiveAutoFieldViewModel makes this throw.
        /// </summary>
        private void RefreshPlaceHolder()
        {
            m_placeHolderFrame.RemoveAllViews();
            m_placeHolderFrame.BindingInflate(GetTemplateId(ViewModel.ActiveAutoFieldViewModel), m_placeHolderFrame, true).RequestLayout();
        }

        /// <summary>
        /// Maps an auto field's UI type to its layout; ShapeLength and ShapePerimeter share one
        /// layout, and any other type throws ArgumentOutOfRangeException, which the callers catch
        /// and log.
        /// </summary>
        private int GetTemplateId(IAutoFieldViewModel viewModel)
        {
            switch (viewModel.Type)
            {
                case AutoFieldUiType.Offset:
                    return Resource.Layout.AutomatedAttributeOffsetView;

                case AutoFieldUiType.Accuracy:
                    return Resource.Layout.AutomatedAttributeAccuracyView;

                case AutoFieldUiType.AutoNumber:
                    return Resource.Layout.AutomatedAttributeAutoNumberView;

                case AutoFieldUiType.ModificationDate:
                    return Resource.Layout.AutomatedAttributeEditDateView;

                case AutoFieldUiType.CreationDate:
                    return Resource.Layout.AutomatedAttributeCreateDateView;

                case AutoFieldUiType.ShapeArea:
                    return Resource.Layout.AutomatedAttributeShapeAreaView;

                case AutoFieldUiType.ShapeLength:
                case AutoFieldUiType.ShapePerimeter:
                    return Resource.Layout.AutomatedAttributeShapeLengthAndPerimeterView;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
