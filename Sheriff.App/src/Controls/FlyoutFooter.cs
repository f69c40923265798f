/*
 * Footer view whose Label text is held both in the inner label control and in a bindable property.
 * Setting either one updates the other.
 */
namespace Sheriff.Controls;

public partial class FlyoutFooter : ContentView
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(
        nameof(Label), typeof(string), typeof(FlyoutFooter), "",
        BindingMode.OneWay, null, (BindableObject bindable, object oldValue, object newValue) => ((FlyoutFooter)bindable).Label = (string)newValue);
    public FlyoutFooter()
    {
        InitializeComponent();
        // The change callback does not run for the default value, so the constructor copies that
        // default into the label here.
        Label = (string)GetValue(LabelProperty);
    }

    public string Label
    {
        get => label.Text;
        set
        {
            label.Text = value;
            // The change callback calls back into this setter. The loop stops because SetValue
            // fires no further change when the value is the same.
            SetValue(LabelProperty, value);
        }
    }
}
