/*
 * Code-behind of a page that shows one activity record. The shell's "id" query sets ID, which
 * forwards to the view model, and each appearance refreshes it. Tap handlers mostly navigate to
 * other shell routes that carry the activity id. Others download an attachment or the
 * service-order PDF into App.DataFolder and open it with the launcher, pick and upload a signed
 * PDF, or start the activity from a confirmed date and time plus the current location. The cts
 * field links starting an activity to leaving the page, so a pending location lookup is cancelled
 * on disappearing.
 */
using System;
using TelviTix;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using MauiControls;
using MauiTools;
using Sheriff.Client.Http;
using Sheriff.Models;
using Sheriff.Services;
using Sheriff.ViewModels;
using Page = Microsoft.Maui.Controls.Page;
using StringComparison = System.StringComparison;
using System.Threading;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
public partial class ActivityPage : ContentPage
{
    /// <summary>
    /// Null until an activity start begins; BeginActivity replaces it on each attempt, so it holds
    /// only the latest lookup's source.
    /// </summary>
    protected CancellationTokenSource cts;

    protected override void OnDisappearing()
    {
        // The null check covers leaving the page before any start, and an already cancelled source
        // is skipped.
        if (cts != null && !cts.IsCancellationRequested)
            cts.Cancel();
        base.OnDisappearing();

    }

    public ActivityPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Loads the record of the id the shell gave, as CallPage does, and shows it.
    /// </summary>
    protected override void OnAppearing()
    {
        ViewModel.Refresh();
        base.OnAppearing();
    }


    /// <summary>
    /// The shell sets this from the "id" query through QueryProperty; the value lives in the view
    /// model, which Refresh in OnAppearing then uses.
    /// </summary>
    public int ID
    {
        get => ViewModel.ID;
        set => ViewModel.ID = value;
    }

    /// <summary>
    /// The label's text is used unchanged as the target id, e.g. a label showing 42 opens
    /// CallPage?id=42.
    /// </summary>
    private async void CallID_Tapped(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"CallPage?id={(sender as Label).Text}");
    }

    private async void ContractID_Tapped(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"ContractPage?id={(sender as Label).Text}");
    }

    private async void InsID_Tapped(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"CardPage?id={(sender as Label).Text}");
    }

    /// <summary>
    /// Any failure here, including a denied download or an item without an ID, ends the handler
    /// with nothing shown, because the catch is empty.
    /// </summary>
    private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            var item = e.Item;
            switch (item)
            {
                case AttachmentSummary atch:
                    // If storage permission is refused, nothing is downloaded or opened.
                    if (!await UITools.RequestStorage(this))
                        break;
                    // The file name comes from the record, so it is resolved through
                    // CombineWithinFolder, which throws if the path would fall outside
                    // App.DataFolder.
                    var file = CombineWithinFolder(App.DataFolder, atch.FileName);

                    using (var stream = ViewModel.Download(atch))
                        stream.Save(file);
                    
                    await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(file) });
                    break;

                default:
                    // The route is the item's type name plus "Page". GetProperty gives null when
                    // there is no public ID property, and a null ID value also reaches the throw.
                    await Shell.Current.GoToAsync($"{e.Item.GetType().Name}Page?id={e.Item.GetType().GetProperty("ID")?.GetValue(e.Item) ?? throw new NotSupportedException()}");
                    break;
            }
        }
        catch { }
    }

    /// <summary>
    /// Resolves name against folder and rejects results outside it; a null or empty folder means
    /// the current directory. Example: folder /data with name a.pdf gives /data/a.pdf, while
    /// ../x.pdf gives /x.pdf, which lacks the prefix /data/ and throws.
    /// </summary>
    private static string CombineWithinFolder(string folder, string name)
    {
        var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        var full = Path.GetFullPath(Path.Combine(baseFull, name));
        // The trailing separator stops a sibling such as /data2 from passing the prefix test for
        // /data.
        var prefix = Path.EndsInDirectorySeparator(baseFull) ? baseFull : baseFull + Path.DirectorySeparatorChar;
        if (!full.StartsWith(prefix, StringComparison.Ordinal))
            throw new InvalidOperationException("El nombre del archivo no es válido.");
        return full;
    }


    private async void ViewModel_ScheduleService(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"ScheduleServicePage" + $"?id={ViewModel.ID}");
    }

    /// <summary>
    /// BeginActivity is async void and not awaited, so this handler returns while the start is
    /// still running.
    /// </summary>
    private async void ViewModel_StartActivity(object sender, EventArgs e)
    {
        var dateTimeResult = await GetDateTimePage.GetDateTime(this);
        BeginActivity(dateTimeResult);
	}

    private async void BeginActivity(GetDateTimeResult dateTimeResult)
    {
        try
        {
            StartActivity.IsBusy = true;

            // If the date is not confirmed, the alert goes through MainPage; a null MainPage
            // throws, and the general catch below then alerts on this page.
            if (dateTimeResult.IsSuccess) {
                // A fresh source per attempt, so OnDisappearing cancels only this lookup.
                cts = new CancellationTokenSource();

                var location = await UITools.GetCurrentLocation(this, App.Current.ServiceProvider, cts.Token);

                // A null location gives an alert instead of a save. SaveActivity runs on a worker
                // thread with the coordinates and the confirmed start date.
                if (null != location)
                    await Task.Run(() => ViewModel.SaveActivity(
                        location.Latitude, 
                        location.Longitude, 
                        location.Altitude, dateTimeResult.StartDate));
                else
                    await DisplayAlert(Title, "No se pudo iniciar la actividad.", "Aceptar");
            }
            else
                await (App.Current.MainPage?.DisplayAlert(Title, "No se inició la actividad porque no confirmó la fecha y hora de inicio.", "Aceptar") ?? throw new InvalidOperationException());
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            // Cancellation from leaving the page is caught above and shows nothing; any other
            // error is shown here.
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            StartActivity.IsBusy = false;
        }
    }

    private async void ViewModel_EndActivity(object sender, EventArgs e)
    {
        // callID is appended only when CallID has a value, e.g. ID 5 and CallID 9 give
        // EndActivityPage?id=5&callID=9, and without it EndActivityPage?id=5.
        await Shell.Current.GoToAsync($"EndActivityPage" +
            $"?id={ViewModel.ID}" +
            $"{(ViewModel.CallID.HasValue ? $"&callID={ViewModel.CallID}" : "")}");
    }

    private async void Details_Tapped(object sender, EventArgs e)
    {
        // objType carries the numeric value of the enum member, not its name.
        await Shell.Current.GoToAsync(
            $"DetailsPage" +
            $"?objType={(int)SourceType.Activity}" +
            $"&objectKey={ID}");
    }

    private async void Pdf_Tapped(object sender, EventArgs e)
    {
        // When CanUploadPdf is true the user is asked every time; otherwise an earlier choice is
        // kept and only null becomes false.
        if (ViewModel.CanUploadPdf)
            ViewModel.ShowEmployeeSignature = await DisplayAlert(Title, "¿Desea que aparezca la firma del técnico?", "Sí", "No");
        else
            ViewModel.ShowEmployeeSignature ??= false;
        
        try
        {
            PdfDownload.IsBusy = true;

            await MauiTools.UITools.RequestStorage(this);
            // The file name depends only on the activity id, so a later download for the same
            // activity overwrites the earlier file.
            var file = Path.Combine(App.DataFolder, $"OrdenDeServicio_Actividad{ViewModel.ID}.pdf");
            
            // Both the download and the file write run off the UI thread.
            await Task.Run(() => {
                using (var stream = ViewModel.GetPdf())
                    stream.Save(file);
            });

            await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(file) });
        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            PdfDownload.IsBusy = false;
        }
    }

    private async void AttachPdf_Tapped(object sender, System.EventArgs e)
    {
        try
        {
            PdfAttach.IsBusy = true;
            var activityData = ViewModel;
            
            // The answer is stored on the view model before AttachPdf runs on a worker thread.
            activityData.ShowEmployeeSignature = await DisplayAlert(Title, "¿Desea que aparezca la firma del técnico?", "Sí", "No");
            
            await Task.Run(ViewModel.AttachPdf);
        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            PdfAttach.IsBusy = false;
        }
    }

    private async void UploadPdf_Tapped(object sender, System.EventArgs e)
    {
        // Upload proceeds only after the user confirms the signatures are complete; declining
        // shows an alert and opens no picker.
        if (await DisplayAlert(Title, "¿Están completas las firmas?", "Sí", "No"))
        {
        

            try
            {
                var result = await FilePicker.PickAsync(new PickOptions()
                {
                    FileTypes = FilePickerFileType.Pdf,
                    PickerTitle = "Seleccione el documento Pdf"
                });

                // Null when the user cancels the picker.
                if (result != null)
                {
                    // A second check beyond the picker's filter; it ignores case, so ".PDF"
                    // passes.
                    if (result.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        PdfUpload.IsBusy = true;
                       
                        // The await sits inside the using, so the stream stays open until
                        // UploadPdf's task finishes.
                        using(var stream = await result.OpenReadAsync())
                            await Task.Run(() => ViewModel.UploadPdf(stream));
                    }
                    else
                        await DisplayAlert(Title, "El tipo del archivo es incorrecto.", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
            }
            finally
            {
                PdfUpload.IsBusy = false;
            }
        }
        else
            await DisplayAlert(Title, "Solo puede subir la orden de servicio cuando las firmas estén completas.", "Aceptar");
    }

    private async void SignDocument_Tapped(object sender, System.EventArgs e)
    {
        // The user is asked only while no choice is stored; the answer is persisted by activity id
        // before the signature page opens.
        if (ViewModel.ShowEmployeeSignature is null)
        {
            ViewModel.ShowEmployeeSignature = await DisplayAlert(Title, "¿Desea que aparezca la firma del técnico?", "Sí", "No");
            DataProvider.SetShowEmployeeSignature(ViewModel.ID, ViewModel.ShowEmployeeSignature);
        }

        await Shell.Current.GoToAsync($"CustomerSignaturePage" + $"?id={ViewModel.ID}");
    }

    private async void SendEmail_Tapped(object sender, System.EventArgs e)
    {
        // canAskForSignature is sent as the literal text true or false.
        await Shell.Current.GoToAsync(
            $"SendEmailPage" +
            $"?id={ViewModel.ID}" +
            $"&canAskForSignature={(ViewModel.CanUploadPdf ? "true" : "false")}");
    }

    private async void Partner_Tapped(object sender, System.EventArgs e)
    {
        await Shell.Current.GoToAsync($"AddPartnerPage" + $"?id={ViewModel.ID}");
    }

    private async void PrevActvty_Tapped(object sender, System.EventArgs e)
    {
        // Without a previous activity the tap does nothing; otherwise it opens this same page
        // route for that id.
        if (ViewModel.PrevActvty.HasValue)
            await Shell.Current.GoToAsync($"ActivityPage" + $"?id={ViewModel.PrevActvty}");
    }
   
    private async void DialNumber(object sender, EventArgs e)
    {
        if (sender is Label s)
        {
            try
            {
                // Any exception from opening the dialer is shown as an alert instead of escaping
                // the async void handler.
                PhoneDialer.Open(s.Text);
            }
            catch (Exception ex)
            {
                await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
            }
        }
    }

    private void ExecuteActivity_Clicked(object sender, EventArgs e)
    {
        ViewModel.ExecuteActivityCommand.Execute(null);
    }

    private async void Edit_Tapped(object sender, EventArgs e)
    {
        try
        {
            // The busy indicator shows only while the navigation task runs and is cleared in
            // finally even when navigation throws.
            Edit.IsBusy = true;
            await Shell.Current.GoToAsync($"ScheduleServicePage" + $"?id={ViewModel.ID}");
        }
        catch (Exception ex)
        {
            await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
        }
        finally
        {
            Edit.IsBusy = false;
        }
    }
}
