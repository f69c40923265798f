/*
 * Stores typed settings in MAUI Preferences as plain XML text from DataContractSerialization;
 * reads return default when the key is absent or the text fails to deserialize.
 */
using System.Diagnostics;
using TelviTix;
using Microsoft.Maui.Storage;

namespace MauiTools
{
    public class SettingsManager : ISettingsManager
    {
        public T? GetSetting<T>(string key)
        {
            string? serializedValue = Preferences.Get(key, null);
            if (serializedValue is null) return default;
            try
            {
                return DataContractSerialization.DeserializeFromText<T>(serializedValue);
            }
            catch (Exception ex)
            {
                // The error is only printed to debug output, so a bad value looks the same as a
                // missing one.
                Debug.Print(ExceptionTools.ExtendedMessage(ex));
            }
            return default;
        }

        public void SetSetting<T>(string key, T value)
            => Preferences.Set(key, DataContractSerialization.Serialize(DataFormat.Xml, value));

        /// <summary>
        /// String shortcut that routes through GetSetting and SetSetting, so strings are serialized
        /// like any other type.
        /// </summary>
        public string? this[string key]
        {
            get
                => GetSetting<string>(key);
            set
                => SetSetting<string>(key, value);
        }

    }
}
