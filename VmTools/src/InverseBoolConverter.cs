using DataAccess;
using System;
using System.Globalization;

namespace VmTools
{
    /// <summary>
    /// Class InverseBoolConverter.
    /// </summary>
    public class InverseBoolConverter : IMauiValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.Object.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-bool input, including null, yields null rather than false. For example, true
            // becomes false, false becomes true, and a string becomes null.
            if (value is bool isTrue) return !isTrue;
            return null;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.Object.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so ConvertBack mirrors Convert and two-way bindings
            // round-trip.
            if (value is bool isTrue) return !isTrue;
            return null;
        }
    }
}
