using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace MauiControls
{
    /// <summary>
    /// Joins the values of a MultiBinding into one bool. Or is true when any value is true, And
    /// only when all of them are. A value counts as true only when it is the bool true, so null,
    /// an unset value or anything else counts as false. With no values, Or gives false and And
    /// gives true.
    /// </summary>
    public class BooleanJoinConverter : IMultiValueConverter
    {
        public static BooleanJoinConverter Or { get; } = new BooleanJoinConverter(true);

        public static BooleanJoinConverter And { get; } = new BooleanJoinConverter(false);

        private readonly bool any;

        private BooleanJoinConverter(bool any) => this.any = any;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return !any;

            foreach (var value in values)
            {
                var isTrue = value is bool b && b;
                // Or stops at the first true, And at the first false.
                if (isTrue == any) return any;
            }

            return !any;
        }

        /// <summary>
        /// A joined bool can't be split back into its parts; null tells the binding to leave the
        /// sources as they are.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
    }
}
