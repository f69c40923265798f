using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace Sheriff.Tests
{
    /// <summary>
    /// The back-end stand-in over the data file, and the app made by its own start on the phone
    /// stand-in, pointed at that back end.
    /// </summary>
    public class AppFixture : ErpServiceFixture
    {
        public readonly MauiApp App;

        public AppFixture() : base(Environment.GetEnvironmentVariable("APP_TEST_DB") ?? "sheriff_app_test", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "data.sql")))
        {
            Phone.Device.Install();
            Preferences.Set(nameof(AppSettings.BackEndUrl), BaseUri);
            App = MauiProgram.CreateMauiApp();
        }

        /// <summary>
        /// Signs in through the login page's view model, as a user of the data file.
        /// </summary>
        public static async Task<ViewModels.Login> SignIn(string user, string password = "clave")
        {
            var login = new ViewModels.Login { CompanyDB = "SBODemo", User = user, Password = password };
            await login.SignIn();
            return login;
        }
    }
}
