/*
 * Schedules a visit for an activity whose id and call id come as query parameters. When the view
 * model reports success, customers first see whom to contact. The page is then replaced by the
 * scheduled activity's page, or closed if no code came back. When no slot is found, the equipment
 * card's contact is shown.
 */
using Sheriff.ViewModels;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
[QueryProperty(nameof(CallID), "callId")]
public partial class ScheduleServicePage : ContentPage
{
   public ScheduleServicePage()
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
		get => ViewModel.ID;
		set => ViewModel.CallID = value;
   }

	private async void Cancel_Clicked(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync("..");
   }

	private async void ViewModel_Scheduled(object sender, ScheduleService.ScheduledEventArgs e)
	{
		try
		{
			if (Services.DataProvider.UserData.IsCustomer)
			{
				// A code of 0 or less falls back to this page's id; with code 0 and id 12,
				// activity 12's contact is shown.
				var contact = Services.DataProvider.GetActivityContact(e.ActivityCode > 0 ? e.ActivityCode : ViewModel.ID);
				await DisplayAlert(Title, "La actividad quedó coordinada.\nLa fecha y hora son tentativas y van a ser revisadas, si necesita cambiarlas favor comunicarse con " + contact.Name + " al número " + contact.Number, "Aceptar");
			}

			if (e.ActivityCode > 0)
				await Shell.Current.GoToAsync($"../{nameof(ActivityPage)}?id={e.ActivityCode}");
			else
				await Shell.Current.GoToAsync("..");
		}
		catch (Exception ex)
      {
			// Errors from the contact lookup or navigation end up here as an alert.
			await DisplayAlert(Title, TelviTix.ExceptionTools.ExtendedMessage(ex), "Aceptar");
      }

   }

	private async void ViewModel_NoSpaceFound(object sender, EventArgs e)
	{
		// InsID must be set; without it the handler throws before any contact lookup.
		if (ViewModel.InsID is not int insID)
			throw new InvalidOperationException();

		var contact = Services.DataProvider.GetEquipmentCardContact(insID);
		await DisplayAlert(Title, $"Por favor comuníquese con {contact.Name} al teléfono {contact.Number} para poder agendar la visita.", "Aceptar");
	}

	private async void ViewModel_CommandFailed(object sender, VmTools.UIMessageArgs e)
	{
		await DisplayAlert(Title, e.Message, "Aceptar");
   }
}
