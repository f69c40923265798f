using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using Xunit;

// The app's view models share static state (the signed-in user, the client's address), so tests run
// one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sheriff.Tests
{
    /// <summary>
    /// The back-end stand-in over the data file, and the app made by its own start on the phone
    /// stand-in, pointed at that back end.
    /// </summary>
    public class AppFixture : ErpServiceFixture
    {
        public readonly MauiApp App;

        public AppFixture() : this("sheriff_app_test") { }

        /// <summary>
        /// Over its own database; APP_TEST_DB adds a suffix to its name, so that runs beside each
        /// other keep apart.
        /// </summary>
        protected AppFixture(string database) : base(database + Environment.GetEnvironmentVariable("APP_TEST_DB"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "data.sql")))
        {
            Phone.Device.Install();
            Preferences.Set(nameof(AppSettings.BackEndUrl), BaseUri);
            App = MauiProgram.CreateMauiApp();
        }

        /// <summary>
        /// Points the app at this fixture's back end; the tests of one fixture after those of
        /// another sign in again.
        /// </summary>
        public AppFixture Use()
        {
            Client.Http.Sb1Client.BaseUri = BaseUri;
            return this;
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

    /// <summary>
    /// The app over a database of its own, for the tests that change data.
    /// </summary>
    public class OperationsFixture : AppFixture
    {
        public OperationsFixture() : base("sheriff_ops_test") { }
    }

    [CollectionDefinition("Operations")]
    public class OperationsCollection : ICollectionFixture<OperationsFixture> { }
}
