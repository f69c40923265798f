/*
 * Maps a registration request status to the Spanish title of its group, and maps the title back,
 * for MAUI bindings.
 */
using DataAccess;
using Sheriff.Data;
using System;
using System.Globalization;

namespace Sheriff.Converters
{
    /// <summary>
    /// Shows a registration request's status as the title of its group.
    /// </summary>
    public class RegRequestStatusConverter : IMauiValueConverter
    {
        /// <summary>
        /// Any other value, including null, gives null. The titles must match ConvertBack's
        /// exactly, or ConvertBack turns a group title into null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            RegRequestStatusEnum.Requested => "Solicitadas",
            RegRequestStatusEnum.ForApproving => "Por aprobar",
            _ => null
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            "Solicitadas" => RegRequestStatusEnum.Requested,
            "Por aprobar" => RegRequestStatusEnum.ForApproving,
            _ => null
        };
    }
}
