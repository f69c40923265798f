namespace Sheriff.Views;

[QueryProperty("User", "user")]
[QueryProperty("Password", "password")]
public partial class LoginPage : ContentPage
{
   public LoginPage()
   {
      InitializeComponent();

      // No await since DispatchSync and DispachAsync use the App's dispatcher, not this page's
      Dispatcher.DispatchAsync(async () => { await App.Current.SetPushNotificationsAsync(false); });
   }

   /// <summary>
   /// Should never be used to navigate elsewhere. It is here because of a bug in Shell ShellNavigationState when navigating Back
   /// Navigating back is only possible if Shell.SearchHandler is defined
   /// </summary>
   protected override bool OnBackButtonPressed() => true;

   public string User
   {
      get => ViewModel.User;
      set => ViewModel.User = value;
   }

   public string Password
   {
      get => ViewModel.Password;
      set => ViewModel.Password = value;
   }

   protected override void OnAppearing()
   {
      base.OnAppearing();
      // Runs on every appearance, so returning to this page refreshes its data and update state.
      ViewModel.Refresh();
      ViewModel.TriggerUpdate();
   }

   private async void Login_Error(object sender, VmTools.UIMessageArgs e)
   {
      await DisplayAlert(Title, e.Message, "Aceptar");
   }

   private async void Login_Success(object sender, EventArgs e)
   {
      // A new AppShell replaces the root page before the absolute route, so the login page is not
      // left on the navigation stack.
      App.Current.MainPage = new AppShell();

      await Shell.Current.GoToAsync("///Main/StartPage");
   }

   private async void Login_InvalidCredentials(object sender, EventArgs e)
   {
      await DisplayAlert(Title, "Los credenciales son inválidos.", "Aceptar");
   }

   private async void Login_ForgotPwd(object sender, EventArgs e)
   {
      await Navigation.PushAsync(new PasswordResetPage((ViewModel.CompanyDB?.Length > 0 ? ViewModel.CompanyDB + @"\" : "") + ViewModel.User));
   }
}
