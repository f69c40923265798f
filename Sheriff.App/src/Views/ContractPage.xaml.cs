/*
 * Shows one contract chosen by the shell's "id" query value, which is written into the view model
 * before OnAppearing refreshes it. A tapped contract item opens its card. An attachment is
 * downloaded to the app data folder and opened by the system. Any other item, or the details link,
 * navigates by shell route.
 */
namespace Sheriff.Views;

using Microsoft.Maui.ApplicationModel;

using MauiTools;

using Models;

using Sheriff.ViewModels;

[QueryProperty(nameof(ID), "id")]
public partial class ContractPage
{
    public ContractPage()
    {
        InitializeComponent();
    }//ContractPage

    /// <summary>
    /// Loads the record of the id the shell gave, as CallPage does, and shows it.
    /// </summary>
    protected override void OnAppearing()
    {
        ViewModel.Refresh();
        base.OnAppearing();
    }

    public int ID { get => this.ViewModel.ID; set => this.ViewModel.ID = value; }

    private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            // Contract items are checked first, so they open CardPage by InsID instead of falling
            // through to the reflection route below.
            if (e.Item is ContractItem item)
                await Shell.Current.GoToAsync($"{nameof(CardPage)}?id={item.InsID}");
            else if (e.Item is Models.AttachmentSummary atch)
            {
                if (await UITools.RequestStorage(this))
                {
                    var file = AttachmentPath(atch.FileName);

                    // The stream is disposed before the launcher runs, so the file is fully
                    // written and closed when it is opened.
                    using (Stream stream = ViewModel.Download(atch))
                    {
                        stream.Save(file);
                    }//using

                    await Launcher.OpenAsync(new OpenFileRequest() { File = new ReadOnlyFile(file) });
                }//if
            }
            else
                await Shell.Current.GoToAsync($"{e.Item.GetType().Name}Page" +
                    $"?id={e.Item.GetType().GetProperty("ID")?.GetValue(e.Item) ?? throw new NotSupportedException()}");
        }
        catch (Exception x)
        {
            await DisplayAlert(Title, x.ExtendedMessage(), "Aceptar");
        }//catch
    }//ListView_ItemTapped

    /// <summary>
    /// Refuses a name whose full path falls outside the data folder. The separator added to the
    /// prefix keeps a sibling path such as /data2/x from passing for /data.
    /// </summary>
    private static string AttachmentPath(string fileName)
    {
        var folder = Path.GetFullPath(string.IsNullOrEmpty(App.DataFolder) ? "." : App.DataFolder);
        var file = Path.GetFullPath(Path.Combine(folder, fileName));
        var prefix = Path.EndsInDirectorySeparator(folder) ? folder : folder + Path.DirectorySeparatorChar;

        if (!file.StartsWith(prefix, StringComparison.Ordinal))
            throw new InvalidOperationException("Nombre de archivo no válido.");

        return file;
    }//AttachmentPath

    private async void Details_Tapped(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"DetailsPage?objType={(int)BaseObjTypes.EREN0}&objectKey={ID}");
    }//Details_Tapped
}//ContractPage
