/*
 * Dials the call's employees one at a time until the problem is solved, a visit is scheduled or
 * the user cancels. Each employee has IsValid and Done flags: only valid ones are picked, and Done
 * marks those already tried so the next untried one comes up. Solving leads to closing the service
 * call. Scheduling either opens the new activity or shows the equipment card contact.
 */
using Sheriff.Models;
using Sheriff.Services;
using Sheriff.ViewModels;
using TelviTix;

namespace Sheriff.Views;

[QueryProperty(nameof(ID), "id")]
public partial class CallSupportPage : ContentPage
{
	public CallSupportPage()
	{
		InitializeComponent();
	}

	public int ID
	{
		get => ViewModel.ID;
		set => ViewModel.ID = value;
	}

	private async void ViewModel_MakeCall(object sender, EventArgs e)
	{
		try
		{
			var call = ViewModel.Employees.FirstOrDefault(item => item.IsValid);
			if (call == null)
			{
				await DisplayAlert(Title, "No se encontraron números disponibles para marcar.", "Aceptar");
			}
			else
			{
				// If every employee is already Done, the user may clear all flags and start over;
				// declining stops here.
				if (ViewModel.Employees.Count(item => !item.Done) == 0)
				{
					if (await DisplayAlert(Title, "Ya marcó todos los números disponibles. ¿Desea volver a intentarlo?", "Sí", "No"))
					{
						foreach (var emp in ViewModel.Employees)
							emp.Done = false;
					}
					else
					{
						return;
					}
				}

				call = ViewModel.Employees.FirstOrDefault(item => item.IsValid && !item.Done);
				// The loop ends only when call is null. Solving, scheduling and cancelling set it
				// to null, while choosing to phone the next number keeps it and loops again.
				while (call != null)
				{
					if (!string.IsNullOrWhiteSpace(call.Number))
					{
						PhoneDialer.Open(call.Number);

						if (await DisplayAlert(Title, "¿Pudo resolver el problema con esta llamada telefónica?", "Sí", "No"))
						{
							call = null;
							await Shell.Current.GoToAsync($"../{nameof(CloseCallPage)}?id={ViewModel.ID}");
						}
						else
						{
							call.Done = true;
							call = ViewModel.Employees.FirstOrDefault(item => item.IsValid && !item.Done);
							var phoneCall = $"Marcarle a {call}";
							// Both strings are built before the sheet so the chosen text can be
							// compared; with no untried numbers left, only restarting and
							// scheduling are offered.
							var callAgain = $"Volver a marcar los números comenzando con {ViewModel.Employees.First(item => item.IsValid)}";

							var action = call == null ?
								await DisplayActionSheet("Se acabaron los números. ¿Qué desea hacer?", "Cancelar", null, callAgain, "Agendar una visita" ) :
								await DisplayActionSheet("¿Qué desea hacer?", "Cancelar", null, phoneCall, "Agendar una visita");

							if (action == callAgain)
							{
								foreach (var emp in ViewModel.Employees)
									emp.Done = false;
								call = ViewModel.Employees.FirstOrDefault(item => item.IsValid && !item.Done);
							}
							else if (action == "Agendar una visita")
							{
								call = null;
								int activityCode = ViewModel.Schedule(); ;
								if (activityCode <= 0)
								{
									PhoneNumber contact = DataProvider.GetEquipmentCardContact(ViewModel.InsID);
									await DisplayAlert(Title, $"Por favor comuníquese con {contact.Name} al teléfono {contact.Number} para poder agendar su visita.", "Aceptar");
								}
								else
								{
									PhoneNumber contact = DataProvider.GetActivityContact(activityCode);
									await DisplayAlert(Title, $"La actividad quedó coordinada.\nLa fecha y hora son tentativas y van a ser revisadas, si necesita cambiarlas favor comunicarse con {contact.Name} al número {contact.Number}", "Aceptar");
									await Shell.Current.GoToAsync($"../{nameof(ActivityPage)}?id={activityCode}");
								}
							}
							else if (action == "Cancelar")
							{
								call = null;
							}
						}
					}
					else
					{
						// A valid employee with no number is marked Done so the loop moves on to
						// the next one.
						await DisplayAlert(Title, $"{call.CompleteName} no tiene un número de teléfono registrado.", "Aceptar");
						call.Done = true;
						call = ViewModel.Employees.FirstOrDefault(item => item.IsValid && !item.Done);
					}
				}
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert(Title, ex.ExtendedMessage(), "Aceptar");
		}
	}
}
