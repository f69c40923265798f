using System;
using System.IO;
using System.Xml.Serialization;

namespace TelviTix
{
    /// <summary>
    /// Settings kept as XML through their public properties. Save encrypts the fields a derived
    /// class picks in Encrypt, writes, and decrypts them again; Load reads, decrypts and copies the
    /// values into this instance.
    /// </summary>
    [Serializable]
    public abstract class SettingsBase<T> : ISettings where T : class, new()
    {
        /// <summary>
        /// The file last loaded or saved; the parameterless Save writes there.
        /// </summary>
        [NonSerialized]
        protected string file;

        protected SettingsBase() { }
        protected SettingsBase(string file) => Load(file);
        protected SettingsBase(Stream stream) => Load(stream);

        /// <summary>
        /// Reads a T from XML as it is, without decrypting.
        /// </summary>
        public static T Create(Stream stream) => (T)new XmlSerializer(typeof(T)).Deserialize(stream);

        /// <summary>
        /// The per-user settings file of an application and database, under the local application
        /// data folder.
        /// </summary>
        public static string GetUsrDefaultFile(string title, string database) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), title, (string.IsNullOrEmpty(database) ? title : database) + ".xml");

        protected abstract void CopyFrom(T obj);

        protected virtual void Encrypt() { }
        protected virtual void Decrypt() { }

        protected string Encrypt(string value) => Tools.EncryptHex(value, typeof(T).FullName);
        protected string Decrypt(string value) => Tools.DecryptHex(value, typeof(T).FullName);

        public void Load(Stream stream)
        {
            var loaded = Create(stream) as SettingsBase<T>;
            loaded.Decrypt();
            CopyFrom(loaded as T);
        }

        public void Load(string file)
        {
            using (var stream = File.OpenRead(file))
                Load(stream);
            this.file = file;
        }

        public void Save(Stream stream)
        {
            Encrypt();
            try
            {
                new XmlSerializer(typeof(T)).Serialize(stream, this);
            }
            finally
            {
                Decrypt();
            }
        }

        public void Save(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            using (var stream = File.Create(file))
                Save(stream);
            this.file = file;
        }

        public virtual T Save()
        {
            Save(file);
            return this as T;
        }

        void ISettings.Save() => Save();
    }

    /// <summary>
    /// Settings that can be copied into a new instance.
    /// </summary>
    [Serializable]
    public abstract class BasicSettings<T> : SettingsBase<T>, ICloneable<T> where T : class, new()
    {
        protected BasicSettings() { }
        protected BasicSettings(string file) : base(file) { }
        protected BasicSettings(Stream stream) : base(stream) { }

        public T Clone()
        {
            var clone = new T();
            (clone as BasicSettings<T>).CopyFrom(this as T);
            return clone;
        }

        object ICloneable.Clone() => Clone();
    }

    /// <summary>
    /// The error a web service returns, read from XML; CreateException turns it into the exception
    /// that is thrown.
    /// </summary>
    [Serializable]
    public abstract class ExceptionResponse<T> : BasicSettings<T> where T : ExceptionResponse<T>, new()
    {
        public string Message { get; set; }
        public string MessageDetail { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionType { get; set; }
        public string StackTrace { get; set; }
        public T InnerException { get; set; }

        public virtual Exception CreateException() =>
            new ApplicationException(ExceptionMessage ?? MessageDetail ?? Message, InnerException?.CreateException());
    }

    /// <summary>
    /// Named values kept by an ISettingsManager.
    /// </summary>
    public abstract class SettingsManager
    {
        protected readonly ISettingsManager settingsManager;

        protected SettingsManager(ISettingsManager settingsManager) => this.settingsManager = settingsManager;

        protected T GetProperty<T>(string key) => settingsManager.GetSetting<T>(key);
        protected void SetProperty<T>(T value, string key) => settingsManager.SetSetting(key, value);
    }

    /// <summary>
    /// Marks the client that an application registers for its secured calls.
    /// </summary>
    public interface ISecuredApp
    {
    }
}
