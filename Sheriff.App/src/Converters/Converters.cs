using System.Globalization;
using Sheriff.Models;

namespace Sheriff.Converters;

/// <summary>
/// True for a value that is there: not null, and not an empty or blank text.
/// </summary>
public class EmptyStringEnabler : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// A service call type's number as the call type itself, for pickers of call types.
/// </summary>
public class CallTypeConv : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is short id && Services.DataProvider.CallTypes.TryGetValue(id, out var callType) ? callType : null;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => (value as BRAVOVO.Client.Models.CallType)?.CallTypeID ?? (short)0;
}

/// <summary>
/// For a radio button of one ActivityCondition (the parameter): whether it is the bound condition,
/// or, for any other target, the condition's text. Checking it selects that condition.
/// </summary>
public class GlassConditionConv : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => targetType == typeof(bool)
        ? Equals(value, parameter)
        : parameter switch { ActivityCondition.Normal => "Normal", ActivityCondition.Bad => "Mala", _ => parameter?.ToString() };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? parameter : Binding.DoNothing;
}
