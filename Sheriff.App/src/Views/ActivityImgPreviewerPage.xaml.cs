using Microsoft.Maui.Storage;
using Sheriff.ViewModels;
using VmTools;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
public partial class ActivityImgPreviewerPage : ContentPage
{
    protected int id;
    private bool fromStream;

    public ActivityImgPreviewerPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (fromStream) return;

        // Unless a stream was given, the image is loaded anew on every appearance, so a freshly saved signature is reflected.
        await Dispatcher.DispatchAsync(()
            => { imageViewer.Source = ImageSource.FromStream(() => new Activity { ID = id }.GetImg()); });
    }

    public int ID
    { 
        get => id;  
        // The title is set only when the ID changes, so the default ID of zero leaves it unset.
        set { if (value != id) { Title = "Orden de Servicio"; id = value; } } 
    }
    
    public ActivityImgPreviewerPage(Stream image) : this()
	{
        fromStream = true;
        imageViewer.Source = ImageSource.FromStream(() => image);
    }
}
