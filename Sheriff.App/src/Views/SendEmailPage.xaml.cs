/*
 * Page for sending an email about an activity. Its two navigation query parameters are passed
 * straight to the view model.
 */
using Plugin.FirebasePushNotifications;

using Sheriff.Client;
using Sheriff.Models;
using Sheriff.Services;

using MauiTools;

using Microsoft.Maui.Devices.Sensors;

using TelviTix;

using VmTools;

using DataAccess;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
[QueryProperty(nameof(CanAskForSignature), "canAskForSignature")]
public partial class SendEmailPage : ContentPage
{
    public SendEmailPage()
    {
        InitializeComponent();
    }

    public int ID
    {
        get => ViewModel.ActivityCode;
        set => ViewModel.ActivityCode = value;
    }

    public bool CanAskForSignature
    {
        get => ViewModel.CanAskForSignature;
        set => ViewModel.CanAskForSignature = value;
    }

    private async void Send_Click(object sender, EventArgs e)
    {
        try
        {
            ViewModel.IsWorking = true;
            // ViewModel.Send runs on a worker thread, so the UI stays responsive while IsWorking
            // shows progress.
            await Task.Run(ViewModel.Send);
            // The page navigates back only if Send finished without throwing. A failure keeps the
            // page open and shows an alert.
            await Shell.Current.GoToAsync("..");

        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            ViewModel.IsWorking = false;
        }
    }
}
