/*
 * Shows one service call chosen by the id query parameter and routes the user from it to
 * contracts, equipment cards, attachments, details and follow-up pages. The ID property passes
 * straight through to the view model. Each time the page appears it refreshes the view model and,
 * when allowed, opens the continue-call menu, which offers closing the call, phone support or
 * scheduling a visit. Exceptions in the async handlers are shown in an alert.
 */
using Sheriff.ViewModels;
using Sheriff.Models;
using MauiTools;
using TelviTix;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Sheriff.Services;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
public partial class CallPage : ContentPage
{
	public CallPage()
	{
		InitializeComponent();
	}

	public int ID
	{
		get => ViewModel.ID;
		set => ViewModel.ID = value;
	}

	protected override async void OnAppearing()
	{
		// The refresh runs before the CanContinueCall check so the check reads freshly loaded
		// state.
		ViewModel.Refresh();

		if (ViewModel.CanContinueCall)
			await ContinueCall();

		base.OnAppearing();
	}

	private async void ContractID_Tapped(object sender, EventArgs e)
	{
		// The tapped label's text is passed as the contract id unchanged, so the label must show
		// the raw id.
		await Shell.Current.GoToAsync($"{nameof(ContractPage)}?id={((Label)sender).Text}");
	}

	private async void InsID_Tapped(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"{nameof(CardPage)}?id={((Label)sender).Text}");
	}

	private async void ListView_ItemTapped(object? sender, ItemTappedEventArgs e)
	{
		try
		{
			if (e.Item is AttachmentSummary atch)
			{
				// Nothing is saved or opened without storage permission; the download stream is
				// disposed once written to App.DataFolder, before the saved copy is launched.
				if (await MauiTools.UITools.RequestStorage(this))
				{
					var file = System.IO.Path.Combine(App.DataFolder, atch.FileName);
					using (var stream = ViewModel.Download(atch))
					{
						TelviTix.Tools.Save(stream, file);
					}
					var opRequest = new OpenFileRequest()
					{
						File = new ReadOnlyFile(file),
					};

					await Launcher.OpenAsync(opRequest);
				}
			}
			else
			{
				// Any other item opens the page named after its runtime type plus "Page", so a Foo
				// item goes to FooPage with its ID; an item lacking an ID property throws
				// NotSupportedException, which ends up in the alert below.
				await Shell.Current.GoToAsync($"{e.Item.GetType().Name}Page?id={e.Item.GetType().GetProperty("ID")?.GetValue(e.Item) ?? throw new NotSupportedException()}");
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
		}

	}

	protected virtual async Task ContinueCall()
	{
		try
		{
			var count = await Task.Run(ViewModel.CountActivities);

			// When activities exist, closing is listed first; otherwise scheduling (type 1) or
			// phone resolution leads. Type 1 calls get two options, all others three.
			var action = await (ViewModel.CallTypeID == 1 ?
				DisplayActionSheet("¿Qué desea hacer?", "Cancelar", null, count > 0 ? "Cerrar esta llamada de servicio" : "Agendar la visita", count > 0 ? "Agendar la visita" : "Cerrar esta llamada de servicio") :
				DisplayActionSheet("¿Qué desea hacer?", "Cancelar", null, count > 0 ? "Cerrar esta llamada de servicio" : "Resolver por llamada telefónica", count > 0 ? "Resolver por llamada telefónica" : "Agendar una visita", count > 0 ? "Agendar una visita" : "Cerrar esta llamada de servicio"));

			if (action != "Cancelar")
			{
				switch (action)
				{
					case "Resolver por llamada telefónica":
						await Shell.Current.GoToAsync($"{nameof(CallSupportPage)}?id={ViewModel.ID}");
						break;

					case "Cerrar esta llamada de servicio":
						// Closing is checked again with the true flag, and any count above zero
						// blocks it.
						count = await Task.Run(() => ViewModel.CountActivities(true));
						if (count > 0)
							await DisplayAlert(Title, "No es posible cerrar esta llamada de servicio porque tiene actividades abiertas.", "Aceptar");
						else
							await Shell.Current.GoToAsync($"{nameof(CloseCallPage)}?id={ViewModel.ID}");
						break;

					case "Agendar una visita":
					case "Agendar la visita":
						if (await DisplayAlert(Title, "¿Confirma que desea que se haga una visita lo antes posible?", "Sí", "No"))
						{
							// A positive id means an activity was created, so its contact is shown
							// before moving up one level to it; zero or less falls back to the
							// equipment card contact.
							var actId = ViewModel.Schedule();
							if (actId > 0)
							{
								PhoneNumber contact = DataProvider.GetActivityContact(actId);
								await DisplayAlert(Title, $"La actividad quedó coordinada.\nLa fecha y hora son tentativas y van a ser revisadas, si necesita cambiarlas favor comunicarse con {contact.Name} al número {contact.Number}", "Aceptar");
								await Shell.Current.GoToAsync($"../{nameof(ActivityPage)}?id={actId}");
							}
							else
							{
								PhoneNumber contact = DataProvider.GetEquipmentCardContact(ViewModel.InsID);
								await DisplayAlert(Title, $"Por favor comuníquese con {contact.Name} al teléfono {contact.Number} para poder agendar su visita.", "Aceptar");
							}
						}
						else
						{
							// Declining the confirmation shows the same menu again instead of
							// leaving.
							await ContinueCall();
						}
						break;
				}

				ViewModel.Refresh();
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
		}
	}

	private async void ViewModel_ContinueCall(object sender, EventArgs e)
	{
		await ContinueCall();
	}

	private async void Details_Tapped(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"{nameof(DetailsPage)}?objType={191}&objectKey={ID}");
	}

	private async void DialNumber(object sender, EventArgs e)
	{
		if (sender is Label lbl)
		{
			try
			{
				PhoneDialer.Open(lbl.Text);
			}
			catch (Exception ex)
			{
				await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
			}
		}
	}
}
