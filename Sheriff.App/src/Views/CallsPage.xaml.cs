/*
 * Lists service calls and connects the shared CallsSearch instance to this page's view model.
 * Tapping a row highlights it and opens its CallPage.
 */
using Sheriff.ViewModels;
using Sheriff.Models;
using System.Diagnostics;

namespace Sheriff.Views;

public partial class CallsPage : ContentPage
{
	Label? _lastItem;

	public CallsPage()
	{
		InitializeComponent();
		CallsSearch.Current.Search = ViewModel;
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();

		// Tarea para permitir que aparezca la ventana primero
		await Task.Run(() =>
		{
			// Filtering is applied only when CallsSearch flags it, so earlier results are kept
			// otherwise.
			if (CallsSearch.Current.NeedsRefreshing)
				CallsSearch.Current.ApplyFilter();
		});
	}

	private void ListItem_Tapped(object sender, TappedEventArgs e)
	{
		try
		{
			if (sender is Label itemFrame)
			{
				// Only one row stays highlighted, because the previous label is cleared before the
				// new one is colored.
				if (_lastItem != null)
					_lastItem.BackgroundColor = Colors.Transparent;

				_lastItem = itemFrame;
				_lastItem.BackgroundColor = Color.FromArgb("#ffd07d");

				object param = e.Parameter;
				if (param is CallSummary selectedItem)
					Dispatcher.DispatchAsync(() => Shell.Current.GoToAsync($"{nameof(CallPage)}?id={selectedItem.ID}"));
			}
		}
		catch (Exception ex)
		{
			System.Diagnostics.Debug.Print(ex.Message);
		}
	}

	private async void ViewModel_Search(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"{nameof(CallsSearchPage)}");
	}
}
