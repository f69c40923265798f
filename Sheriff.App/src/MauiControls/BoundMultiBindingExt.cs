using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MauiControls
{
    /// <summary>
    /// Builds a one-way MultiBinding from bindings given by name in markup, for example
    /// <c>{mct:BoundMultiBindingExt Value1={Binding A}, Value2={Binding B}, StringFormat='{}{0} | {1}'}</c>
    /// or <c>{mct:BoundMultiBindingExt MultiConvert='{x:Static mct:BooleanJoinConverter.Or}', IListValues={Binding Flags}}</c>.
    /// The values reach MultiConvert in the order Value1, Value2, IListValues; bindings left
    /// unset are skipped.
    /// </summary>
    [RequireService(new[] { typeof(IXamlTypeResolver) })]
    public class BoundMultiBindingExt : IMarkupExtension<BindingBase>
    {
        public BindingBase Value1 { get; set; }

        public BindingBase Value2 { get; set; }

        /// <summary>
        /// A binding whose value, when it is a list (any IEnumerable but a string), gives each of
        /// its items to MultiConvert as a value of its own; any other value is passed as one value.
        /// The list is read again only when the bound property changes, not when items are added
        /// to or removed from it.
        /// </summary>
        public BindingBase IListValues { get; set; }

        /// <summary>
        /// The IMultiValueConverter that turns the values into one. Markup may also give it in
        /// quotes, as <c>MultiConvert='{x:Static mct:BooleanJoinConverter.Or}'</c>; the XAML parser
        /// hands a quoted value over as text, so that text is read here as an x:Static reference.
        /// </summary>
        public object MultiConvert { get; set; }

        /// <summary>
        /// The format for string.Format over the values (or over MultiConvert's result). A leading
        /// "{}", the XAML escape that lets a value start with a brace, is dropped: in quotes the
        /// parser keeps it.
        /// </summary>
        public string StringFormat { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var converter = GetConverter(serviceProvider);
            var format = StringFormat != null && StringFormat.StartsWith("{}", StringComparison.Ordinal)
                ? StringFormat.Substring(2)
                : StringFormat;
            var multiBinding = new MultiBinding
            {
                Mode = BindingMode.OneWay,
                StringFormat = format,
                Converter = converter,
            };

            if (Value1 != null) multiBinding.Bindings.Add(Value1);
            if (Value2 != null) multiBinding.Bindings.Add(Value2);
            if (IListValues != null)
            {
                multiBinding.Bindings.Add(IListValues);
                multiBinding.Converter = new ListSpreadingConverter(converter, converter == null ? format : null);
                // With no converter the spread values are formatted inside; MultiBinding would
                // format the whole array as one value.
                if (converter == null) multiBinding.StringFormat = null;
            }

            return multiBinding;
        }

        private IMultiValueConverter GetConverter(IServiceProvider serviceProvider)
        {
            switch (MultiConvert)
            {
                case null:
                    return null;
                case IMultiValueConverter converter:
                    return converter;
                case string text:
                    var match = Regex.Match(text, @"^\{\s*(?:x:)?Static\s+(?:Member\s*=\s*)?([^\s}]+)\s*\}$");
                    if (match.Success
                        && new StaticExtension { Member = match.Groups[1].Value }.ProvideValue(serviceProvider) is IMultiValueConverter found)
                    {
                        return found;
                    }

                    throw new XamlParseException($"MultiConvert '{text}' is not an x:Static reference to an IMultiValueConverter.");
                default:
                    throw new XamlParseException($"MultiConvert must be an IMultiValueConverter, not {MultiConvert.GetType()}.");
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        /// <summary>
        /// Opens the last value (the one IListValues gives) into its items before handing the
        /// values on to the inner converter. With no inner converter the values are formatted
        /// with the format, one argument each, or returned as an object array when there is none.
        /// A format asking for more values than there are gives BindableProperty.UnsetValue.
        /// </summary>
        private sealed class ListSpreadingConverter : IMultiValueConverter
        {
            private readonly IMultiValueConverter inner;
            private readonly string format;

            public ListSpreadingConverter(IMultiValueConverter inner, string format)
            {
                this.inner = inner;
                this.format = format;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                var spread = new List<object>();
                for (var i = 0; i < values.Length; i++)
                {
                    if (i == values.Length - 1 && values[i] is IEnumerable list && values[i] is not string)
                    {
                        foreach (var item in list) spread.Add(item);
                    }
                    else
                    {
                        spread.Add(values[i]);
                    }
                }

                var array = spread.ToArray();
                if (inner != null) return inner.Convert(array, targetType, parameter, culture);
                if (format == null) return array;

                try
                {
                    return string.Format(culture, format, array);
                }
                catch (FormatException)
                {
                    // The list gave fewer items than the format asks for (before the bindings
                    // resolve it is still null); the target then takes its fallback value.
                    return BindableProperty.UnsetValue;
                }
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
        }
    }
}
