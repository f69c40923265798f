// Stand-in for the font-size markup extensions of siComun, the maker's common library, which is
// not in the repository. Written from the app's XAML, which uses them as
// FontSize="{i18n:LabelFontSizeResourceScaledExt}" and inside Style setters as
// <Setter Property="FontSize" Value="{i18n:ControlFontSizeResourceScaledExt}" />.
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace siComun.Services
{
    /// <summary>
    /// Gives a font size: a base size read from the application's resources under BaseKey, or
    /// DefaultSize when the key is missing, times the scale under "FontScale" (1.0 when missing).
    /// A resource counts when it is a number or text holding one (read with the invariant
    /// culture). The value is read once, when the markup is loaded.
    /// </summary>
    [AcceptEmptyServiceProvider]
    public abstract class FontSizeResourceScaledExt : IMarkupExtension<double>
    {
        public const string FontScaleKey = "FontScale";

        protected FontSizeResourceScaledExt(string baseKey, double defaultSize)
        {
            BaseKey = baseKey;
            DefaultSize = defaultSize;
        }

        public string BaseKey { get; }

        public double DefaultSize { get; }

        public double ProvideValue(IServiceProvider serviceProvider)
            => ReadResource(BaseKey, DefaultSize) * ReadResource(FontScaleKey, 1.0);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        private static double ReadResource(string key, double fallback)
        {
            var resources = Application.Current?.Resources;
            if (resources == null || !resources.TryGetValue(key, out var value)) return fallback;

            try
            {
                return value is IConvertible ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : fallback;
            }
            catch (FormatException)
            {
                return fallback;
            }
        }
    }

    /// <summary>Font size for labels: resource "LabelFontSize" (default 14) times "FontScale".</summary>
    public class LabelFontSizeResourceScaledExt : FontSizeResourceScaledExt
    {
        public LabelFontSizeResourceScaledExt() : base("LabelFontSize", 14) { }
    }

    /// <summary>Font size for input controls: resource "ControlFontSize" (default 16) times "FontScale".</summary>
    public class ControlFontSizeResourceScaledExt : FontSizeResourceScaledExt
    {
        public ControlFontSizeResourceScaledExt() : base("ControlFontSize", 16) { }
    }

    /// <summary>Font size for buttons: resource "ButtonFontSize" (default 16) times "FontScale".</summary>
    public class ButtonFontSizeResourceScaledExt : FontSizeResourceScaledExt
    {
        public ButtonFontSizeResourceScaledExt() : base("ButtonFontSize", 16) { }
    }
}
