/*
 * Wraps a Button and an activity-indicator overlay in a Grid, so callers can bind a command, text,
 * font and colour to one control and show a spinner while IsBusy is true. Each public property
 * either forwards straight to InnerButton or is a BindableProperty whose change callback pushes
 * the new value into InnerButton. That way, values set from XAML bindings, which go through
 * SetValue rather than the CLR setters, still reach the inner button. Clicks on the inner button
 * are re-raised as this control's Clicked event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace MauiControls
{
    public partial class ButtonWithSpinner : Grid 
    {
        public event EventHandler Clicked;

        public ButtonWithSpinner()
        {
            InitializeComponent();
            // Re-raises the inner button's click with the inner button as the sender, so handlers
            // receive InnerButton rather than this Grid.
            InnerButton.Clicked += (_, args) => Clicked?.Invoke(_, args);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // IsEnabled is inherited and has no callback here, so this override is what keeps the
            // inner button's enabled state in step with the wrapper.
            if (propertyName == nameof(IsEnabled)) 
            {
                InnerButton.IsEnabled = IsEnabled;
            }
        }

        /// <summary>
        /// Command and CommandParameter live on InnerButton, not in this object's property store.
        /// The getter reads the inner button, and the BindableProperty below only forwards bound
        /// values through this setter.
        /// </summary>
        public ICommand Command 
        {
            get => InnerButton.Command;
            set => InnerButton.Command = value;
        }

        public object CommandParameter 
        {
            get => InnerButton.CommandParameter;
            set => InnerButton.CommandParameter = value;
        }

        /// <summary>
        /// When a binding sets the command, the callback casts the bindable back to this control
        /// and forwards the value through the CLR setter to InnerButton.
        /// </summary>
        public static readonly BindableProperty CommandProperty 
            = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ButtonWithSpinner), null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
            {
                var cb = bindable as ButtonWithSpinner;
                cb.Command = (ICommand)newVal;
            });

        public static readonly BindableProperty CommandParameterProperty
            = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ButtonWithSpinner), null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
            {
                var cb = bindable as ButtonWithSpinner;
                cb.CommandParameter = newVal;
            });

        public static readonly BindableProperty TextProperty =
           BindableProperty.Create(nameof(Text),
           typeof(string),
           typeof(ButtonWithSpinner),
           null,
           BindingMode.TwoWay,
           null,
           (bindable, oldVal, newVal) =>
           {
               var cb = bindable as ButtonWithSpinner;
               cb.OnTextChange((string)newVal);
           });

        /// <summary>
        /// Setting Text stores it, and the TextProperty callback then copies it to InnerButton,
        /// since BindableObject raises the callback only when the value actually changes.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private void OnTextChange(string value) => InnerButton.Text = value;

        public static readonly BindableProperty IsBusyProperty =
           BindableProperty.Create("IsBusy",
           typeof(bool),
           typeof(ButtonWithSpinner),
           false,
           BindingMode.TwoWay,
           null,
           (bindable, oldVal, newVal) => ((ButtonWithSpinner)bindable).OnIsBusy((bool)newVal));

        /// <summary>
        /// Runs from the IsBusy callback. On true, the overlay is made visible before fading in so
        /// that the fade can be seen. On false, it fades out first and is hidden only once the fade
        /// completes. IsRunning is set after the await, so the indicator starts or stops only when
        /// the animation ends.
        /// </summary>
        private async void OnIsBusy(bool value)
        {
            if (value)
            {
                InnerActivityView.IsVisible = true;
                await InnerActivityView.FadeTo(1);
            }
            else
            {
                await InnerActivityView.FadeTo(0);
                InnerActivityView.IsVisible = false;
            }

            InnerActivityIndicator.IsRunning = value;
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public static readonly BindableProperty CornerRadiusProperty
            = BindableProperty.Create(
                nameof(CornerRadius),
                typeof(int),
                typeof(ButtonWithSpinner),
                5,
                BindingMode.TwoWay,
                defaultValueCreator: CornerRadiusDefaultValueCreator,
                propertyChanged: CornerRadiusPropertyChanged);

        /// <summary>
        /// The setter writes both the bindable store and InnerButton. The change callback then
        /// calls back into this setter, which stops there because SetValue raises no change for an
        /// equal value.
        /// </summary>
        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set
            {
                SetValue(CornerRadiusProperty, value);
                InnerButton.CornerRadius = value;
            }
        }

        /// <summary>
        /// Supplies the initial value of 5, matching the default passed to Create.
        /// </summary>
        private int CornerRadiusDefaultValueCreator() => 5;

        private static object CornerRadiusDefaultValueCreator(BindableObject bindable) =>
            ((ButtonWithSpinner)bindable).CornerRadiusDefaultValueCreator();

        private static void CornerRadiusPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // The values arrive as boxed ints, so Equals compares them by value, and an unchanged
            // value needs no update.
            if (oldvalue.Equals(newvalue)) return;

            var control = (ButtonWithSpinner)bindable;

            var value = (int)newvalue;

            // -1 is treated as a request for the default. For example, binding CornerRadius to -1
            // makes this callback set 5, which is stored and applied to InnerButton.
            if (value == -1)
            {
                value = 5;
            }

            control.CornerRadius = value;
        }

        /// <summary>
        /// The -1d default is not what callers see, because the default value creator takes
        /// precedence and supplies a plain Button's font size instead.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(
                nameof(FontSize),
                typeof(double),
                typeof(ButtonWithSpinner),
                -1d,
                BindingMode.TwoWay,
                propertyChanged: OnFontSizeChanged,
                defaultValueCreator: FontSizeDefaultValueCreator);

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set
            {
                SetValue(FontSizeProperty, value);
                InnerButton.FontSize = value;
            }
        }

        private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Compares the unboxed doubles, so setting the same size again returns early without
            // touching the inner button.
            if ((double)newValue == (double)oldValue) return;

            var control = (ButtonWithSpinner)bindable;
            control.FontSize = (double)newValue;
        }

        /// <summary>
        /// Builds a throwaway Button only to read its FontSize, so this control starts at the same
        /// size as a standard button.
        /// </summary>
        private double FontSizeDefaultValueCreator() => new Button().FontSize;

        private static object FontSizeDefaultValueCreator(BindableObject bindable) =>
            ((ButtonWithSpinner)bindable).FontSizeDefaultValueCreator();

        /// <summary>
        /// Follows the same pattern as FontSize: the creator takes a plain Button's font family as
        /// the starting value.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty =
                BindableProperty.Create(
                    nameof(FontFamily),
                    typeof(string),
                    typeof(ButtonWithSpinner),
                    null,
                    BindingMode.TwoWay,
                    propertyChanged: OnFontFamilyChanged,
                    defaultValueCreator: FontFamilyDefaultValueCreator);

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set
            {
                SetValue(FontFamilyProperty, value);
                InnerButton.FontFamily = value;
            }
        }

        private static void OnFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // String == compares by content, so null to null, or an identical family name, returns
            // early.
            if ((string)newValue == (string)oldValue) return;

            var control = (ButtonWithSpinner)bindable;
            control.FontFamily = (string)newValue;
        }

        private string FontFamilyDefaultValueCreator() => new Button().FontFamily;

        private static object FontFamilyDefaultValueCreator(BindableObject bindable) =>
            ((ButtonWithSpinner)bindable).FontFamilyDefaultValueCreator();

        public static readonly BindableProperty TextColorProperty =
                BindableProperty.Create(
                    nameof(TextColor),
                    typeof(Color),
                    typeof(ButtonWithSpinner),
                    null,
                    BindingMode.TwoWay,
                    propertyChanged: OnTextColorPropertyChanged,
                    defaultValueCreator: TextColorDefaultValueCreator);
        /// <summary>
        /// Null is the declared default, but the creator below replaces it with a standard Button's
        /// TextColor.
        /// </summary>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set
            {
                SetValue(TextColorProperty, value);
                InnerButton.TextColor = value;
            }
        }

        private static void OnTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((Color)newValue == (Color)oldValue) return;    //If the value hasn't changed, no need to invoke event handler
            var control = (ButtonWithSpinner)bindable;
            control.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Creates a Button for each control instance, only to read its default TextColor.
        /// </summary>
        private Color TextColorDefaultValueCreator() => new Button().TextColor;

        private static object TextColorDefaultValueCreator(BindableObject bindable) =>
            ((ButtonWithSpinner)bindable).TextColorDefaultValueCreator();
    }
}
