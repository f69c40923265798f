#pragma warning disable

namespace Sheriff.Views;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Views/AddPartnerPage.xaml")]
public partial class AddPartnerPage : global::Microsoft.Maui.Controls.ContentPage
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private global::Sheriff.ViewModels.AddPartner ViewModel;

    /// <summary>
    /// ViewModel is assigned only after the XAML loads, so it stays null until this method has run.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ViewModel")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private void InitializeComponent()
    {
        global::Microsoft.Maui.Controls.Xaml.Extensions.LoadFromXaml(this, typeof(global::Sheriff.Views.AddPartnerPage));
        ViewModel = global::Microsoft.Maui.Controls.NameScopeExtensions.FindByName<global::Sheriff.ViewModels.AddPartner>(this, "ViewModel");
    }
}
