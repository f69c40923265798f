using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MauiControls
{
    /// <summary>
    /// Gives true when the bound value, as text, matches the regular expression in Like, as in
    /// <c>Converter={mct:IsLikeDataConverter Like='^[0-9]+$'}</c>. A null value, or a converter with
    /// no pattern, gives false. It is its own markup extension, so markup can make one in place.
    /// Inside a markup extension the XAML parser takes a backslash as an escape and drops it, so
    /// <c>Like='^\d+$'</c> arrives here as <c>^d+$</c>; write <c>Like='^\\d+$'</c> or <c>Like='^[0-9]+$'</c>.
    /// </summary>
    [AcceptEmptyServiceProvider]
    public class IsLikeDataConverter : IValueConverter, IMarkupExtension<IsLikeDataConverter>
    {
        public string Like { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            if (text == null || Like == null) return false;

            return Regex.IsMatch(text, Like, RegexOptions.CultureInvariant);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException("IsLikeDataConverter only converts one way.");

        public IsLikeDataConverter ProvideValue(IServiceProvider serviceProvider) => this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
