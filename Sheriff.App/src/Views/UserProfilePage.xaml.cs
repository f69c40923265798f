/*
 * Profile page that shows the user's photo and signature state. A new photo can be taken with the
 * camera and saved through the view model. The static Current points to the most recently
 * constructed instance, so other code can ask it to refresh the signature state.
 */
using TelviTix;

using Microsoft.Maui.Devices;

using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Sheriff.Views;

public partial class UserProfilePage : ContentPage
{
    /// <summary>
    /// This is overwritten by each new instance and is never cleared.
    /// </summary>
    public static UserProfilePage Current { get; protected set; }

    public UserProfilePage()
    {
        InitializeComponent();
        Current = this;
    }

    public void UpdateHasSignature()
        => ViewModel.UpdateHasSignature();

    protected override void OnAppearing()
    {
        base.OnAppearing();

        ViewModel.UpdateHasSignature();

        if (ViewModel.PhotoPath is not null)
        {
            // The stream factory reads ViewModel.Photo each time the image source is opened.
            PhotoImage.Source = ImageSource.FromStream(() => ViewModel.Photo);
            PhotoImage.HeightRequest = 200;
            PhotoImage.WidthRequest = 200;
        }
        else
        {
            // The camera icon is shown when no photo path is stored.
            PhotoImage.Source = "camera.png";
        }
    }

    private async void Image_Tapped(object sender, EventArgs e)
    {
        try
        {
            // Nothing happens when no camera is available or photo capture is not supported.
            if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
            {
                var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    AllowCropping = true,
                    CompressionQuality = 50,
                    PhotoSize = PhotoSize.Small,
                });


                // TakePhotoAsync gives null when the capture is cancelled, which leaves the
                // current image unchanged.
                if (photo is not null)
                {
                    // On iOS the rotated stream is used, so the saved image keeps its upright
                    // orientation.
                    var stream = DeviceInfo.Platform == DevicePlatform.iOS ? photo.GetStreamWithImageRotatedForExternalStorage() : photo.GetStream();

                    ViewModel.SavePhoto(stream);

                    PhotoImage.Source = ImageSource.FromStream(() => ViewModel.Photo);
                    PhotoImage.HeightRequest = 200;
                    PhotoImage.WidthRequest = 200;
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
    }

    private async void Signature_Click(object sender, EventArgs e)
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
