using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Sheriff.Client;
using Sheriff.ViewModels;
using TelviTix;
using TinyIoC;

namespace Sheriff.Tests
{
    /// <summary>
    /// The back-end stand-in over the data file, with the app's client registered as App does it
    /// and the settings kept in memory (the app's settings managers need a device).
    /// </summary>
    public class AppFixture : ErpServiceFixture
    {
        public AppFixture() : base("sheriff_app_test", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "data.sql")))
        {
            Client.Http.Sb1Client.BaseUri = BaseUri;
            TinyIoCContainer.Current.Register(typeof(ISheriffSb1Client), typeof(Client.Http.Sb1Client)).AsMultiInstance();
            TinyIoCContainer.Current.Register(typeof(ISettingsManager), typeof(MemorySettings)).AsSingleton();
        }

        /// <summary>
        /// Signs in through the login page's view model, as a user of the data file.
        /// </summary>
        public static async Task<Login> SignIn(string user, string password = "clave")
        {
            var login = new Login { CompanyDB = "SBODemo", User = user, Password = password };
            await login.SignIn();
            return login;
        }
    }

    public class MemorySettings : ISettingsManager
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public T GetSetting<T>(string key) => values.TryGetValue(key, out var value) ? (T)value : default;
        public void SetSetting<T>(string key, T value) => values[key] = value;
        public string this[string key] { get => GetSetting<string>(key); set => SetSetting(key, value); }
    }
}
