/*
 * Abstract base for database connection settings: an AppSettings pair, a server, an
 * integrated-security flag and SQL credentials. Encrypt and Decrypt mirror each other over the
 * string fields and the nested title and database, and leave the flag untouched. Save falls back
 * to a default per-user file built from the app settings when no file is set, and CopyFrom lets an
 * instance take over another's values.
 */
using System;
using System.IO;
using TelviTix;

namespace DataAccess
{
    [Serializable]
    public abstract class DbConSettings<T> : SettingsBase<T> where T : class, new()
    {
        protected AppSettings appSettings;
        protected string server;
        protected bool integratedSecurity;
        protected string user, password;

        public AppSettings AppSettings { get => appSettings; set => appSettings = value; }
        public string Server { get => server; set => server = value; }
        public bool IntegratedSecurity { get => integratedSecurity; set => integratedSecurity = value; }
        public string User { get => user; set => user = value; }
        public string Password { get => password; set => password = value; }

        public static string GetUsrDefaultFile(AppSettings appSettings) => GetUsrDefaultFile(appSettings.Title, appSettings.Database);

        public DbConSettings()
        {
            appSettings = null;
            server = null;
            // Integrated security is the default, so no user or password is needed until one is
            // supplied.
            integratedSecurity = true;
            user = password = null;
        }
        public DbConSettings(string file) : base(file) { }
        public DbConSettings(Stream stream) : base(stream) { }
        public DbConSettings(AppSettings appSettings, string server) : this(appSettings, server, true, null, null) { }
        public DbConSettings(AppSettings appSettings, string server, bool integratedSecurity, string user, string password)
        {
            this.appSettings = appSettings?.Clone();
            this.server = server;
            this.integratedSecurity = integratedSecurity;
            this.user = user;
            this.password = password;
        }
        /// <summary>
        /// The database name serves as both title and database, and integrated security is chosen
        /// when no user is given: a user of "" or null gives true, while "sa" gives false.
        /// </summary>
        public DbConSettings(string database, string server, string user, string password) :
            this(new AppSettings(database, database), server, string.IsNullOrEmpty(user), user, password) { }

        /// <summary>
        /// Each field must be handled in both Encrypt and Decrypt, or a value written in one form
        /// would be read back in the other; a null appSettings is skipped.
        /// </summary>
        protected override void Encrypt()
        {
            if (appSettings != null)
            {
                appSettings.Title = Encrypt(appSettings.Title);
                appSettings.Database = Encrypt(appSettings.Database);
            }
            server = Encrypt(server);
            user = Encrypt(user);
            password = Encrypt(password);
        }
        protected override void Decrypt()
        {
            if (appSettings != null)
            {
                appSettings.Title = Decrypt(appSettings.Title);
                appSettings.Database = Decrypt(appSettings.Database);
            }
            server = Decrypt(server);
            user = Decrypt(user);
            password = Decrypt(password);
        }

        protected override void CopyFrom(T obj)
        {
            DbConSettings<T> settings = obj as DbConSettings<T>;

            appSettings = settings.AppSettings?.Clone();
            server = settings.Server;
            integratedSecurity = settings.IntegratedSecurity;
            user = settings.User;
            password = settings.Password;
        }

        public override T Save()
        {
            // A blank file name is replaced by the default derived from appSettings' title and
            // database, and the chosen name is kept in file for later saves.
            if (string.IsNullOrWhiteSpace(file))
                file = GetUsrDefaultFile(appSettings);
            Save(file);
            return this as T;
        }
    }
}
