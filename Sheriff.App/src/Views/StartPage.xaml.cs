/*
 * Start page that loads status when it appears and sends taps to other shell sections or to detail
 * pages. Before opening the activities section, QueryActivities resets the shared search and fills
 * in new criteria that depend on who the user is. Changing the online status first gets a device
 * location, using a token that is cancelled when the page disappears. The last tapped label is
 * kept so that its highlight can be cleared on the next tap.
 */
using System.Diagnostics;
using MauiTools;
using MauiControls;
using Plugin.FirebasePushNotifications;

using Sheriff.Services;
using Sheriff.ViewModels;

using VmTools;

using DataAccess;

using static Sheriff.ViewModels.RequestManager;
using Sheriff.Models;
using TelviTix;
using Microsoft.Maui.Devices.Sensors;

namespace Sheriff.Views;

public partial class StartPage : ContentPage
{
    public StartPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        // The view model's status loads on a worker thread before the base appearing logic runs.
        await Task.Run(ViewModel.LoadStatus);
        base.OnAppearing();
    }

    private void QueryActivities(object sender, EventArgs e)
    {
        var userData = DataProvider.UserData;
        // The old search parameters are cleared first, so criteria from an earlier query do not
        // carry over.
        ActivitiesSearch.Current.DeleteParamsCommand.Execute();
        if (!userData.IsCustomer)
        {
            const int motorista = 7;
            // An employee whose position is 7 sees only activities where they are the attending
            // employee and whose Status is 1. Other employees see activities for their department.
            if (motorista == DataProvider.AllEmployees[userData.Id]?.Position)
            {
                ActivitiesSearch.Current.AttendEmpl = userData.Id;
                ActivitiesSearch.Current.Status = 1;
            }
            else
            {
                ActivitiesSearch.Current.Departamento = DataProvider.AllEmployees[userData.Id].Departamento;
            }
        }
        else
        {
            // A customer sees open activities scheduled to start at the current time, as both
            // range bounds are set to now.
            ActivitiesSearch.Current.ScheduledStartFrom = DateTime.Now;
            ActivitiesSearch.Current.ScheduledStartTo = DateTime.Now;
            ActivitiesSearch.Current.Closed = false;
        }
        AppShell.Current.Activities.Activate();
    }

    private void QueryCalls(object sender, EventArgs e) => AppShell.Current.Calls.Activate();

    /// <summary>
    /// A customer asks for service on one of the equipment cards, so both open the cards.
    /// </summary>
    private void QueryCards(object sender, EventArgs e) => AppShell.Current.Cards.Activate();

    private void QueryContracts(object sender, EventArgs e) => AppShell.Current.Contracts.Activate();

    /// <summary>
    /// This token source is created anew for each location request. It is cancelled in
    /// OnDisappearing so that a pending lookup stops.
    /// </summary>
    protected CancellationTokenSource cts;

    protected override void OnDisappearing()
    {
        if (cts is not null && !cts.IsCancellationRequested)
            cts.Cancel();

        base.OnDisappearing();
    }

    private Label _lastItem;
    private void ListItem_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            if (sender is Label item)
            {
                if (_lastItem is not null)
                    _lastItem.BackgroundColor = Colors.Transparent;

                (_lastItem = item).BackgroundColor = Color.FromArgb("#ffd07d");

                object param = e.Parameter;

                if (param is ActivitySummary activity)
                {
                    // A customer tapping an activity with status 2 goes to signature capture.
                    // Every other case opens the activity page. A null status is treated as 0.
                    if (DataProvider.UserData.IsCustomer && new[] { 2 }.Contains(activity.Status ?? 0))
                        Dispatcher.DispatchAsync(() => Shell.Current.GoToAsync($"{nameof(CaptureSignaturePage)}?id={activity.ID}"));
                    else
                        Dispatcher.DispatchAsync(() => Shell.Current.GoToAsync($"{nameof(ActivityPage)}?id={activity.ID}"));
                }
            }
        }
        catch(Exception Ex)
        {
            Debug.Print(Ex.Message);
        }
    }

    private async void ViewModel_UpdateOnlineStatus(object sender, EventArgs e)
    {
        try
        {
            OnlineStatus.IsBusy = true;

            cts = new CancellationTokenSource();
            // A null location leads to the alert below, and the online status is not changed.
            var location = await UITools.GetCurrentLocation(this, App.Current.ServiceProvider, cts.Token);
            if (location is not null)
            {
                await Task.Run(() => ViewModel.ToggleOnlineStatus(location.Latitude, location.Longitude, location.Altitude));
            }
            else
            {
                await DisplayAlert(Title, "No se pudo cambiar su estado.", "Aceptar");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            OnlineStatus.IsBusy = false;
        }
    }

    private void Options_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        (e.Item as MenuOption).Command.Execute();
    }

    private async void MissingSignature_Tapped(object sender, EventArgs e)
    {
        try
        {
            await Shell.Current.GoToAsync(nameof(CaptureSignaturePage));
        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
    }
}
