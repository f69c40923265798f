// Stand-in for siComun's NegateValConverterExt, from the maker's common library, which is not in
// the repository. Written from the app's XAML, which uses it as
// Converter={x:Static i18n:NegateValConverterExt.Instance} on a bool binding.
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace siComun.Services
{
    /// <summary>
    /// Turns a bool into its opposite, both ways. A value that is not a bool (null included) gives
    /// true, the opposite of a missing false.
    /// </summary>
    public class NegateValConverterExt : IValueConverter
    {
        public static NegateValConverterExt Instance { get; } = new NegateValConverterExt();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => !(value is bool b && b);
    }
}
