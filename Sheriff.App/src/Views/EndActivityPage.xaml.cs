/*
 * Ends an activity whose id and call id come as query parameters. Saving first asks for the
 * current location, then stores it with the view model's data on a background thread. The save
 * pops this page and opens the image previewer for the same activity. A failed lookup or save is
 * shown in an alert, and leaving the page cancels a lookup still pending.
 */
namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
[QueryProperty(nameof(CallID), "callID")]
public partial class EndActivityPage : ContentPage
{
   /// <summary>
   /// Created anew for each save; OnDisappearing cancels it so a location lookup still running
   /// stops.
   /// </summary>
   protected CancellationTokenSource cts;
   protected bool loaded;

   protected override void OnDisappearing()
   {
      if (cts != null && !cts.IsCancellationRequested)
         cts.Cancel();

      base.OnDisappearing();
   }

   public EndActivityPage()
   {
      InitializeComponent();
   }

   public int ID
   {
      get => ViewModel.ID;
      set => ViewModel.ID = value;
   }

   public int CallID
   {
      // The view model's call id can be unset; the page then reports 0.
      get => ViewModel.CallID.GetValueOrDefault();
      set => ViewModel.CallID = value;
   }

   private async void Close_Clicked(object sender, EventArgs e)
   {
      await Shell.Current.GoToAsync("..");
   }

   private async void ViewModel_Save(object sender, EventArgs e)
   {
      try
      {
         EndActivity.IsBusy = true;

         cts = new();
         var location = await MauiTools.UITools.GetCurrentLocation(this, App.Current.ServiceProvider, cts.Token);
         if (null != location)
         {
            await Task.Run(() => ViewModel.Save(location.Latitude, location.Longitude, location.Altitude));

            // Pops this page before pushing the previewer, so going back from the previewer skips
            // the finished form.
            await Shell.Current.GoToAsync("..");
            await Shell.Current.GoToAsync(nameof(ActivityImgPreviewerPage) + $"?id={ViewModel.ID}");
         }
         else
            await DisplayAlert(Title, "No se pudo finalizar la actividad.", "Aceptar");
      }
      catch (Exception ex)
      {
         await DisplayAlert(Title, TelviTix.ExceptionTools.ExtendedMessage(ex), "Aceptar");
      }
      finally
      {
         EndActivity.IsBusy = false;
      }
   }

   private void ActivityNote_SelectedChanged(object sender, EventArgs e)
   {
      // Clearing the picker sets Notes to null rather than keeping the earlier text.
      ViewModel.Notes = (ActivityNote.SelectedItem as Data.ActivityNote)?.Text;
   }

   private void ActivityRemark_SelectedChanged(object sender, EventArgs e)
   {
      ViewModel.Remarks = (ActivityRemark.SelectedItem as Data.ActivityRemark)?.Text;
   }

   private async void ViewModel_SetMeasuringEquipments(object sender, EventArgs e)
   {
      // Gets this same view model, so equipment chosen there is saved with this activity.
      MeasuringEquipmentsPage measuringEquipments = new MeasuringEquipmentsPage(ViewModel);
      await Shell.Current.Navigation.PushAsync(measuringEquipments, true);
   }
}
