/*
 * Closes the call whose id the shell passes and moves on to signing. On save it sets IsWorking,
 * builds PrvsTime, runs the view model's DoClose on a worker thread and replaces this page with
 * SignaturePage. It passes the activity code and whether the geolocation setting is manual.
 */
namespace Sheriff.Views;

using MauiControls;

using Microsoft.Maui.ApplicationModel;

using MauiTools;

using Sheriff.ViewModels;

[QueryProperty(nameof(ID), "id")]
public partial class CloseCallPage
{
	public CloseCallPage()
	{
		InitializeComponent();
	}//CloseCallPage

	/// <summary>
	/// Loads the record of the id the shell gave, as CallPage does, and shows it.
	/// </summary>
	protected override void OnAppearing()
	{
		ViewModel.Refresh();
		base.OnAppearing();
	}

	public int ID { get => this.ViewModel.ID; set => this.ViewModel.ID = value; }

	private async void Close_Clicked(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"..");
	}//Close_Clicked

	private async void ViewModel_Save(object sender, EventArgs e)
	{
		try
		{
			ViewModel.IsWorking = true;

		if (ViewModel != null &&
			ViewModel.ActivityInfo != null &&
			ViewModel.ActivityInfo.DateLocal.HasValue)
		{
			// Takes the day from PrvsDateLocal and the time from PrvsTimeLocal: a date at midnight
			// plus a 14:30 time-of-day gives that day at 14:30.
			ViewModel.ActivityInfo.PrvsTime =
					ViewModel.ActivityInfo.PrvsDateLocal.Date + ViewModel.ActivityInfo.PrvsTimeLocal.TimeOfDay;
		}//if

			var manual = AppSettings.Instance.GetGeoLocValue() == Settings.GeoLocValues.Manual;
			await Task.Run(() => ViewModel.DoClose());
			await Shell.Current.GoToAsync($"../{nameof(SignaturePage)}?id={((Models.Interfaces.IActivityCode)ViewModel).ActivityCode}&manual={manual}");
		}//try
		catch (Exception x)
		{
			await ((Page)this).DisplayAlert(this.Title, x.ExtendedMessage(), "Aceptar");
		}//catch
		finally 
		{
			this.ViewModel.IsWorking = false;
		}//finally
	}//ViewModel_Save
}//class CloseCallPage
