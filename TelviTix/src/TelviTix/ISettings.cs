/*
 * Contracts for loading and saving settings through streams or files, and for keyed lookup.
 */
using System.IO;

namespace TelviTix
{
    public interface ISettings
    {
        void Load(Stream stream);
        void Load(string file);

        void Save(Stream stream);
        void Save(string file);
        void Save();
    }

    public interface ISettingsManager
    {
        T GetSetting<T>(string key);
        void SetSetting<T>(string key, T value);

        /// <summary>
        /// String indexer gives untyped access alongside the generic accessors.
        /// </summary>
        string this[string key] { get; set; }
    }
}
