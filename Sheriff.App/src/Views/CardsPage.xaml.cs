/*
 * Lists card summaries through the shared CardsSearch.Current instance, which the constructor
 * points at this page's view model. On each appearance the filter is reapplied on a worker thread,
 * but only when Current reports it needs refreshing. A tapped row is highlighted and opens
 * CardPage. Picks from the search handler open CardPage or RequestServicePage, depending on the
 * user.
 */
namespace Sheriff.Views;

using System.Diagnostics;

using ViewModels;

using static ViewModels.CardsSearch;

public partial class CardsPage
{
	private Label? _lastItem;

	public CardsPage()
	{
		InitializeComponent();

		Current.Search = ViewModel;
	}//CardsPage

	protected override async void OnAppearing()
	{
		base.OnAppearing();

		await Task.Run(() => { if (Current.NeedsRefreshing) Current.ApplyFilter(); });
	}//OnAppearing

	private void ListItem_Tapped(object sender, TappedEventArgs e)
	{
		try
		{
			if (sender is Label lbl)
			{
				// Only the last tapped label stays highlighted, because the previous one is
				// cleared first.
				if (_lastItem != null)
					_lastItem.BackgroundColor = Colors.Transparent;

				_lastItem = lbl;
				_lastItem.BackgroundColor = Color.FromArgb("#ffd07d");

				if (e.Parameter is Models.CardSummary selectedItem)
					this.Dispatcher.DispatchAsync(() => Shell.Current.GoToAsync($"{nameof(CardPage)}?id={selectedItem.ID}"));
			}//if
		}
		catch (Exception x)
		{
			Debug.Print(x.Message);
		}//catch
	}//ListItem_Tapped

	private async void ViewModel_Search(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"{nameof(CardsSearchPage)}");
	}//ViewModel_Search

	private void ViewModel_SourceUpdated(object sender, EventArgs e)
	{
	}//ViewModel_SourceUpdated

	private async void CardSearchHandler_ItemSelected(object sender, Controls.CardSearchHandler.ItemSelectedEventArgs e)
	{
		// Users whose IsCustomer is not false go to RequestServicePage instead. An item that is
		// not a CardSummary throws InvalidOperationException.
		if (Services.DataProvider.UserData.IsCustomer == false)
			await Shell.Current.GoToAsync($"{nameof(CardPage)}?id={(e.Item as Models.CardSummary ?? throw new InvalidOperationException()).ID}");
		else
			await Shell.Current.GoToAsync($"{nameof(RequestServicePage)}?id={(e.Item as Models.CardSummary ?? throw new InvalidOperationException()).ID}");
	}//CardSearchHandler_ItemSelected
}//class CardsPage
