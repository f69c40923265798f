namespace Sheriff.Views;

using Sheriff.ViewModels;


public partial class CardsSearchPage : ContentPage
{	
	public CardsSearchPage()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Если установлено значение ID (от), то при фокусе на ID(до) скопировать в него значение из ID(от)
    /// </summary>
    private void NumericEntry_Focused(object sender, EventArgs e)
    {
        var Vm = CardsSearch.Current;
        // Only an empty upper bound is filled, so an upper bound the user already typed stays
        // unchanged.
        if (Vm.IDFrom != null && Vm.IDTo == null)
            Vm.IDTo = Vm.IDFrom;
    }


}
