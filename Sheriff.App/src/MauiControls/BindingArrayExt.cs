using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MauiControls
{
    /// <summary>
    /// Joins bindings into a one-way bool binding that is true only when every bound value is the
    /// bool true (BooleanJoinConverter.And); null or any other value counts as false. Markup gives
    /// the bindings without a name, as in
    /// <c>IsVisible="{mct:BindingArrayExt {Binding CompanySelectionEnabled}}"</c> or
    /// <c>{mct:BindingArrayExt {Binding A}, {Binding B}}</c>.
    /// </summary>
    [ContentProperty(nameof(Binding))]
    [AcceptEmptyServiceProvider]
    public class BindingArrayExt : IMarkupExtension<BindingBase>
    {
        private readonly List<BindingBase> bindings = new List<BindingBase>();

        /// <summary>
        /// Adds a binding to the array; reading gives the last one added. The XAML parser sets
        /// this once for each unnamed binding in the markup, so each set adds rather than replaces.
        /// </summary>
        public BindingBase Binding
        {
            get => bindings.Count > 0 ? bindings[bindings.Count - 1] : null;
            set
            {
                if (value != null) bindings.Add(value);
            }
        }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var multiBinding = new MultiBinding
            {
                Mode = BindingMode.OneWay,
                Converter = BooleanJoinConverter.And,
            };

            foreach (var binding in bindings) multiBinding.Bindings.Add(binding);

            return multiBinding;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
