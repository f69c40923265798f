/*
 * Lists contract summaries through the shared ContractsSearch.Current instance, which the
 * constructor points at this page's view model. On appearance it reapplies the filter on a worker
 * thread when a refresh is needed. A tapped row is highlighted and opens ContractPage. The search
 * event opens ContractsSearchPage.
 */
namespace Sheriff.Views;

using Controls;

using Microsoft.Maui.ApplicationModel;

using Models;

using System;
using System.Diagnostics;

using ViewModels;

using static ViewModels.ContractsSearch;

public partial class ContractsPage
{
	private Label? _lastItem;

	public ContractsPage()
	{
		InitializeComponent();

		Current.Search = ViewModel;
	}//ContractsPage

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
				if (_lastItem != null)
					_lastItem.BackgroundColor = Colors.Transparent;

				_lastItem = lbl;
				_lastItem.BackgroundColor = Color.FromArgb("#ffd07d");

				if (e.Parameter is Models.ContractSummary selectedItem)
					this.Dispatcher.DispatchAsync(() => Shell.Current.GoToAsync($"{nameof(ContractPage)}?id={selectedItem.ID}"));
			}//if
		}
		catch (Exception x)
		{
			Debug.Print(x.Message);
		}//catch
	}//ListItem_Tapped

	private async void ViewModel_Search(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"{nameof(ContractsSearchPage)}");
	}//ViewModel_Search
}//class ContractsPage
