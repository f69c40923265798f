/*
 * Two-way value conversion contract, taking a target type, an extra parameter and a culture.
 */
using System;
using System.Globalization;

namespace DataAccess {
	public interface IMauiValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}
}
