/*
 * Resets a user's password; the user name comes from a query parameter or the constructor. The
 * handlers turn view-model events into alerts. On success the main page becomes a fresh shell at
 * the start page.
 */
namespace Sheriff.Views;

[QueryProperty("User", "user")]
public partial class PasswordResetPage : ContentPage
{
	public PasswordResetPage()
	{
		InitializeComponent();
	}

	public string User
	{
		get => ViewModel.User;
		set => ViewModel.User = value;
	}

	public PasswordResetPage(string user)
	{
      InitializeComponent();
		ViewModel.User = user;
   }

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Cleared on each appearance, so typed secrets and an old code never show again after
		// returning here.
		ViewModel.Password = "";
		ViewModel.ConfirmPassword = "";
		ViewModel.VeriCode = "";
   }

	private async void PasswordReset_Error(object sender, VmTools.UIMessageArgs e)
	{
		await DisplayAlert(Title, e.Message, "Aceptar");
   }

	private async void PasswordReset_InvalidVeriCode(object sender, EventArgs e)
	{
      await DisplayAlert(Title, "El código de verificación es inválido", "Aceptar");
   }

	private async void PasswordReset_Success(object sender, EventArgs e)
	{
      await DisplayAlert(Title, "El cambio de contraseña se realizó exitosamente.", "Aceptar");

		// Set before navigating so that Shell.Current is the new shell the route is resolved in.
		App.Current.MainPage = new AppShell();

      await Shell.Current.GoToAsync("///Main/StartPage");
   }

	private async void PasswordReset_VeriCodeSent(object sender, EventArgs e)
	{
      await DisplayAlert(Title, "Por favor revise la bandeja de entrada de su correo.", "Aceptar");
   }

	private async void PasswordReset_WeakPassword(object sender, EventArgs e)
	{
      await DisplayAlert(Title, "La contraseña no cumple con las reglas de complejidad.", "Aceptar");
   }

	private async void Exit_Clicked(object sender, EventArgs e)
	{
		// Pops the navigation stack, matching how the login page pushes this page rather than
		// routing to it.
		await Navigation.PopAsync(true);
   }
}
