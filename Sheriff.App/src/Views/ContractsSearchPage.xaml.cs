namespace Sheriff.Views;

using Sheriff.ViewModels;


public partial class ContractsSearchPage : ContentPage
{	
	public ContractsSearchPage()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Если установлено значение ID (от), то при фокусе на ID(до) скопировать в него значение из ID(от)
    /// </summary>
    private void NumericEntry_Focused(object sender, EventArgs e)
    {
        var Vm = ContractsSearch.Current;
        // Copies only into an empty upper bound; with From 5 and To 9 already set, nothing
        // changes.
        if (Vm.IDFrom != null && Vm.IDTo == null)
            Vm.IDTo = Vm.IDFrom;
    }


}
