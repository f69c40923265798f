/*
 * Receives an id from Shell navigation and stores it in the view model's ID, then reacts to
 * view-model outcomes: back navigation on success, an alert on failure, or navigation to
 * ActivityPage for a related activity.
 */
namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
public partial class AddPartnerPage : ContentPage
{
	public AddPartnerPage()
	{
		this.InitializeComponent();
	}


	public int ID
	{
		get => this.ViewModel.ID;
		set => this.ViewModel.ID = value;
	}



    async void ViewModel_EmployeeAdded(object sender, EventArgs e)
    {
        // The ".." route pops back to the previous page.
        await Shell.Current.GoToAsync("..");
    }
    async void ViewModel_AddEmployeeFailed(object sender, VmTools.UIMessageArgs e)
    {
		await DisplayAlert(Title, e.Message, "Aceptar");
    }

    async void ViewModel_OpenRelatedActivity(object sender, ViewModels.AddPartner.OpenRelatedActivityArgs e)
    {
        try
        {
            await Shell.Current.GoToAsync($"ActivityPage" +
            $"?id={e.RelatedActivityID}");
        }
        catch 
        {
        
        }
        
    }
}
