#pragma warning disable

namespace Sheriff.Views;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Views/CalendarPage.xaml")]
public partial class CalendarPage : global::Microsoft.Maui.Controls.ContentPage
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private global::Sheriff.ViewModels.Calendar ViewModel;

    /// <summary>
    /// The lookup depends on an element named "ViewModel" in the markup; renaming it there leaves
    /// this field null.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ViewModel")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private void InitializeComponent()
    {
        global::Microsoft.Maui.Controls.Xaml.Extensions.LoadFromXaml(this, typeof(global::Sheriff.Views.CalendarPage));
        ViewModel = global::Microsoft.Maui.Controls.NameScopeExtensions.FindByName<global::Sheriff.ViewModels.Calendar>(this, "ViewModel");
    }
}
