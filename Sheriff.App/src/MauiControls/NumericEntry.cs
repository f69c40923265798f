using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MauiControls
{
    /// <summary>
    /// An Entry that keeps only the digits 0-9. Any other character typed, pasted or bound in is
    /// dropped, and the text is cut to MaxLength. MinLength does not stop typing; IsValid tells
    /// whether the text is at least MinLength digits long.
    /// </summary>
    public class NumericEntry : Entry
    {
        public NumericEntry()
        {
            Keyboard = Keyboard.Numeric;
            TextChanged += OnTextChanged;
        }

        public static readonly BindableProperty MinLengthProperty =
            BindableProperty.Create(
                nameof(MinLength),
                typeof(int),
                typeof(NumericEntry),
                0,
                propertyChanged: (bindable, oldVal, newVal) => ((NumericEntry)bindable).UpdateIsValid());

        public int MinLength
        {
            get => (int)GetValue(MinLengthProperty);
            set => SetValue(MinLengthProperty, value);
        }

        private static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly(
                nameof(IsValid),
                typeof(bool),
                typeof(NumericEntry),
                true);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// True when the text holds at least MinLength digits. With the default MinLength of 0 it
        /// is always true.
        /// </summary>
        public bool IsValid => (bool)GetValue(IsValidProperty);

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue ?? string.Empty;
            var digits = new string(text.Where(char.IsAsciiDigit).ToArray());
            if (MaxLength >= 0 && digits.Length > MaxLength) digits = digits.Substring(0, MaxLength);

            if (digits != text)
            {
                // Setting Text raises TextChanged again; the digits pass unchanged, so this
                // settles after one more round.
                Text = digits;
                return;
            }

            UpdateIsValid();
        }

        private void UpdateIsValid() => SetValue(IsValidPropertyKey, (Text?.Length ?? 0) >= MinLength);
    }
}
