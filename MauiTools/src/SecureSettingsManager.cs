/*
 * Stores typed settings in MAUI Preferences as XML from DataContractSerialization, passed through
 * EncryptHex; reads undo both steps and return default on failure.
 */
using TelviTix;
using System.Diagnostics;
using Microsoft.Maui.Storage;

namespace MauiTools
{
    public class SecureSettingsManager : ISettingsManager
    {
        /// <summary>
        /// The same constant is given to EncryptHex on write and DecryptHex on read.
        /// </summary>
        private const string _pwd = "<settings-encryption-password>";

        public T? GetSetting<T>(string key)
        {
            string? encryptedValue = null;
            try
            {
                // If reading or decrypting throws, the value stays null and default is returned.
                encryptedValue = Tools.DecryptHex(Preferences.Get(key, null), _pwd);
            }
            catch
            {
            }
            if (encryptedValue is null) return default;
            try
            {
                return DataContractSerialization.DeserializeFromText<T>(encryptedValue);
            }
            catch (Exception ex)
            {
                // A deserialization error is only printed to debug output, so the caller gets
                // default.
                Debug.Print(ExceptionTools.ExtendedMessage(ex));
            }
            return default;
        }

        public void SetSetting<T>(string key, T value)
            => Preferences.Set(key, Tools.EncryptHex(DataContractSerialization.Serialize(DataFormat.Xml, value), _pwd));

        public string? this[string key]
        {
            get
                => GetSetting<string>(key);
            set
                => SetSetting<string>(key, value);
        }

    }
}
