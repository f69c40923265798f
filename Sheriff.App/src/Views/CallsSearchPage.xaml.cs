/*
 * Search page whose focus handler fills an empty upper ID bound from the lower bound in the shared
 * CallsSearch.Current state.
 */
using Microsoft.Maui.Controls.Xaml;
using Sheriff.ViewModels;

namespace Sheriff.Views;

[XamlCompilation(XamlCompilationOptions.Skip)]
public partial class CallsSearchPage : ContentPage
{
    public CallsSearchPage()
    {
        InitializeComponent();
    }

    private void NumericEntry_Focused(object sender, EventArgs e)
    {
        var calls = CallsSearch.Current;
        // Only when IDFrom is set and IDTo is empty: IDFrom 42 gives IDTo 42, and an IDTo already
        // set is kept.
        if (calls.IDFrom != null && calls.IDTo == null)
            calls.IDTo = calls.IDFrom;
    }
}
