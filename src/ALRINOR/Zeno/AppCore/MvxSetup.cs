/*
 * Configures MvvmCross for the Android app. It creates the application object and builds the
 * custom presenter, registering it as the IFragmentPresenter singleton. It also appends the app's
 * value converters and registers custom binding targets. BackgroundColorBinding, defined below, is
 * one of those targets and paints a bound color onto a view's background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using Android.Content;
using Android.Views;
using MvvmCross.Platform;
using ALRINOR.Zeno.Framework;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.UI;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Binding.Bindings.Target;

namespace ALRINOR.Zeno.AppCore
{
    public class MvxSetup : MvxAndroidSetup
    {
        public MvxSetup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new MvxApp();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var handlePresenter = new MvxAndroidViewPresenterEx();

            // The same instance that is returned is registered, so code resolving
            // IFragmentPresenter adds hosts to the presenter that really handles Show requests.
            Mvx.RegisterSingleton<IFragmentPresenter>(handlePresenter);

            return handlePresenter;
        }

        protected override IEnumerable<Type> ValueConverterHolders
        {
            get
            {
                // Copying the base list keeps the framework's default converters, with the app's
                // converters added after them.
                var converter = base.ValueConverterHolders.ToList();
                converter.Add(typeof(BoolToVisibilityValueConverter));
                converter.Add(typeof(ZenoVisibilityToVisibilityValueConverter));
                converter.Add(typeof(PathToImageValueConverter));
                converter.Add(typeof(NullableDateTimeValueConverter));
                converter.Add(typeof(DataTypeToKeyBoardFlagValueConverter));
                converter.Add(typeof(ConcatListItemsValueConverter));
                converter.Add(typeof(ValueToUIUnitValueConverter));
                converter.Add(typeof(FormatCoordinateValueConverter));
                converter.Add(typeof(SystemColorToAndroidColorValueConverter));
            
                return converter;
            }
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);

            // Each custom factory builds a new binding object per view for the named property.
            // This lets names such as BackgroundColor or TextResource be bound on any View.
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColor", view =>
            {
                return new BackgroundColorBinding(view);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<View>("TextResource", view =>
            {
                return new TextResourceBinding(view);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<View>("TextOnResource", view =>
            {
                return new TextOnResourceBinding(view);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<View>("TextOffResource", view =>
            {
                return new TextOffResourceBinding(view);
            }));

            registry.RegisterFactory(new MvxCustomBindingFactory<View>("HintResource", view =>
            {
                return new HintResourceBinding(view);
            }));

            // These map a property name on a view type to a binding class. For example, Value on
            // EditTextDecimal uses EditTextDecimalValueBinding, and IsFocused applies to every
            // View.
            registry.RegisterPropertyInfoBindingFactory(typeof(EditTextDecimalValueBinding), typeof(EditTextDecimal), "Value");
            registry.RegisterPropertyInfoBindingFactory(typeof(ValidatableEditTextDecimalValueBinding), typeof(ValidatableEditTextDecimal), "Value");
            registry.RegisterPropertyInfoBindingFactory(typeof(FocusChangedTargetBinding), typeof(View), "IsFocused");
            registry.RegisterPropertyInfoBindingFactory(typeof(NumberPickerTargetBinding), typeof(Android.Widget.NumberPicker), "Value");
            registry.RegisterPropertyInfoBindingFactory(typeof(ValidateableEditTextTargetBinding), typeof(ValidatableEditText), "Text");
        }
    }

    public class BackgroundColorBinding : MvxAndroidTargetBinding
    {
        private View m_view;
        private Android.Graphics.Color m_color;

        public BackgroundColorBinding(View view) : base(view)
        {
            m_view = view;
        }

        /// <summary>
        /// Left empty because SetValue is overridden and writes to the view itself.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
        }

        public override void SetValue(object value)
        {
            // The cast throws when the bound value is not an Android.Graphics.Color.
            m_color =  (Android.Graphics.Color)value;
            m_view.SetBackgroundColor(m_color);
        }

        public override Type TargetType
        {
            get { return typeof(Android.Graphics.Color); }
        }

        public override MvvmCross.Binding.MvxBindingMode DefaultMode
        {
            // Reports TwoWay as the default, though nothing in this class reads the color back
            // from the view.
            get { return MvvmCross.Binding.MvxBindingMode.TwoWay; }
        }
    }
}
