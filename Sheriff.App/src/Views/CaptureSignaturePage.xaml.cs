/*
 * Signature capture page. The id and cntctPrsnId query values go straight into the view model, and
 * the sign button is enabled only after a stroke. Sign_Clicked saves the pad as a PNG, then
 * navigates depending on whether a contact code is set.
 */
using TelviTix;
using Microsoft.Maui.Storage;
using Sheriff.ViewModels;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
[QueryProperty(nameof(CntctPrsnId), "cntctPrsnId")]
public partial class CaptureSignaturePage : ContentPage
{
    public int ID 
    { 
        get => ViewModel.ActivityCode;  
        set => ViewModel.ActivityCode = value; 
    }

    public int CntctPrsnId
    {
        get => ViewModel.CntctCode;
        set => ViewModel.CntctCode = value;
    }
    
    public CaptureSignaturePage()
	{
		InitializeComponent();
    }

    // Muestra la orden de servicio
    private async void Image_Tapped(object sender, EventArgs e)
    {
        // The ../ prefix pops this page before pushing the previewer, so going back skips the
        // signature pad.
        await Shell.Current.GoToAsync($"../{nameof(ActivityImgPreviewerPage)}?id={ID}");
    }

    private async void Sign_Clicked(object sender, EventArgs e)
    {
        try
        {
            ViewModel.IsWorking = true;
            // Obtiene el stream de la firma
            Stream? s = await Signature.GetImageStreamAsync(Maui.FreakyControls.SignatureImageFormat.Png, new()
            {
                BackgroundColor = Colors.White,
                Padding = 2,
                ShouldCrop = true,
                StrokeColor = Colors.Black,
                StrokeWidth = 2,
            });

            // La guarda
            var signature = s;
            // Saving runs off the UI thread; a null stream skips saving, but navigation still
            // happens.
            if (signature is not null)
                await Task.Run(() => ViewModel.Save(signature, true));

            // With a nonzero contact code, the activity's image is previewed next; with zero, the
            // profile page's signature state is refreshed and this page is popped.
            if (ViewModel.CntctCode != 0)
                await Shell.Current.GoToAsync($"../{nameof(ActivityImgPreviewerPage)}?id={ID}");
            else
            {
                UserProfilePage.Current?.UpdateHasSignature();
                await Shell.Current.GoToAsync("..");
            }
        }
        catch (Exception x)
        {
            await DisplayAlert(Title, x.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            // This runs on success and failure alike, so the busy flag never stays set.
            ViewModel.IsWorking = false;
        }
    }

    private void Signature_Cleared(object sender, EventArgs e)
    {
        btnSignature.IsEnabled = false;
    }

    private void Signature_StrokeCompleted(object sender, EventArgs e)
    {
        btnSignature.IsEnabled = true;
    }
}
