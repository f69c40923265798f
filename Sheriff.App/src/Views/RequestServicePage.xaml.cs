/*
 * Requests service for the record whose id and call type come as query parameters, reloading it
 * each time the page appears. Labels open the contract or card page. When the view model reports a
 * created call, this page is replaced by that call's page; a failure shows its message.
 */
using Sheriff.ViewModels;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
[QueryProperty(nameof(CallType), "callType")]
public partial class RequestServicePage : ContentPage
{
	public RequestServicePage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Loads the record of the id the shell gave, as CallPage does, and shows it.
	/// </summary>
	protected override void OnAppearing()
	{
		ViewModel.Refresh();
		base.OnAppearing();
	}

	public int ID
	{
		get => ViewModel.ID;
		set => ViewModel.ID = value;
	}

	public short CallType
	{
		get => ViewModel.CallType;
		set => ViewModel.CallType = value;
	}

	private async void ContractID_Tapped(object sender, EventArgs e)
	{
		// The contract id is the tapped label's own text.
		await Shell.Current.GoToAsync($"ContractPage?id={(sender as Label).Text}");
	}

	private async void ManufSN_Tapped(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync(nameof(CardPage) + $"?id={ViewModel.ID}");
	}

	private async void Close_Clicked(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync("..");
	}

	private async void ViewModel_Save(object sender, RequestService.CallCreatedEventArgs e)
	{
		// "../" pops this page and pushes the new call in one step, so back returns to the page
		// that opened the request.
		await Shell.Current.GoToAsync($"../{nameof(CallPage)}?id={e.CallID}");
   }

	private async void ViewModel_CreateCallFailed(object sender, VmTools.UIMessageArgs e)
	{
      await DisplayAlert(Title, e.Message, "Aceptar");
   }
}
