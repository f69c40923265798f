/*
 * Holds the server, database, license and user settings for a connection, exposed through plain
 * get/set properties over protected fields. Encrypt and Decrypt rewrite the eight string fields in
 * place through the base class's string helpers, leaving the server type, language and trusted
 * flag untouched. CopyFrom copies all ten fields from another instance. Instances are built from
 * explicit values, from defaults, or through the base class from a file or a stream.
 */
using TelviTix;
using System;
using System.IO;

namespace BRAVOVO.Client.Models
{
    [Serializable]
    public class Sb1ConSettings : SettingsBase<Sb1ConSettings>
    {
        protected string server;
        protected string companyDB;
        protected string dbUserName;
        protected string dbPassword;

        protected BoDataServerTypes dbServerType;
        protected BoSuppLangs language;

        protected string licenseServer;
        protected bool useTrusted;

        protected string sapUserName;
        protected string password;

        /// <summary>
        /// Replaces each string field with its encrypted form. A new string setting must be added
        /// here, in Decrypt and in CopyFrom, or it stays in the other form while the rest change.
        /// </summary>
        protected override void Encrypt()
        {
            server = Encrypt(server);
            companyDB = Encrypt(companyDB);
            dbUserName = Encrypt(dbUserName);
            dbPassword = Encrypt(dbPassword);

            licenseServer = Encrypt(licenseServer);

            sapUserName = Encrypt(sapUserName);
            password = Encrypt(password);
        }

        /// <summary>
        /// Undoes Encrypt field by field over the same eight strings. The two lists must match, or
        /// a field would be decrypted without having been encrypted.
        /// </summary>
        protected override void Decrypt()
        {
            server = Decrypt(server);
            companyDB = Decrypt(companyDB);
            dbUserName = Decrypt(dbUserName);
            dbPassword = Decrypt(dbPassword);

            licenseServer = Decrypt(licenseServer);

            sapUserName = Decrypt(sapUserName);
            password = Decrypt(password);
        }

        /// <summary>
        /// Copies every argument as given, with no checking for null or empty values.
        /// </summary>
        public Sb1ConSettings(string server, string companyDB, string dbUserName, string dbPassword,
            BoDataServerTypes dbServerType, BoSuppLangs language,
            string licenseServer, bool useTrusted,
            string sapUserName, string password)
        {
            this.server = server;
            this.companyDB = companyDB;
            this.dbUserName = dbUserName;
            this.dbPassword = dbPassword;

            this.dbServerType = dbServerType;
            this.language = language;

            this.licenseServer = licenseServer;
            this.useTrusted = useTrusted;

            this.sapUserName = sapUserName;
            this.password = password;
        }
        /// <summary>
        /// Sets every field to null, false or the enum default, the same state a new object would
        /// have without any assignments.
        /// </summary>
        public Sb1ConSettings()
        {
            this.server = null;
            this.companyDB = null;
            this.dbUserName = null;
            this.dbPassword = null;

            this.dbServerType = default(BoDataServerTypes);
            this.language = default(BoSuppLangs);

            this.licenseServer = null;
            this.useTrusted = false;

            this.sapUserName = null;
            this.password = null;
        }
        public Sb1ConSettings(string file) : base(file) { }
        public Sb1ConSettings(Stream stream) : base(stream) { }

        public string Server { get => server; set => server = value; }
        public string CompanyDB { get => companyDB; set => companyDB = value; }
        public string DBUserName { get => dbUserName; set => dbUserName = value; }
        public string DBPassword { get => dbPassword; set => dbPassword = value; }
        public BoDataServerTypes DBServerType { get => dbServerType; set => dbServerType = value; }
        public BoSuppLangs Language { get => language; set => language = value; }
        public string LicenseServer { get => licenseServer; set => licenseServer = value; }
        public bool UseTrusted { get => useTrusted; set => useTrusted = value; }
        public string SAPUserName { get => sapUserName; set => sapUserName = value; }
        public string Password { get => password; set => password = value; }
        /// <summary>
        /// Copies field values directly, so no encrypt or decrypt step runs and this instance takes
        /// whatever form obj's strings are in.
        /// </summary>
        protected override void CopyFrom(Sb1ConSettings obj)
        {
            server = obj.server;
            companyDB = obj.companyDB;
            dbUserName = obj.dbUserName;
            dbPassword = obj.dbPassword;

            dbServerType = obj.dbServerType;
            language = obj.language;

            licenseServer = obj.licenseServer;
            useTrusted = obj.useTrusted;

            sapUserName = obj.sapUserName;
            password = obj.password;
        }
    }
}
