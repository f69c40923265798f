/*
 * Holds an application title and database name as serializable settings. Values passed to the
 * constructor are validated and trimmed, while the file and stream constructors leave loading to
 * the base class. CopyFrom takes over both fields from another instance.
 */
using System;
using System.IO;
using TelviTix;

namespace DataAccess
{
    [Serializable]
    public class AppSettings : BasicSettings<AppSettings>
    {
        protected string title;
        protected string database;

        public string Title { get => title; set => title = value; }
        public string Database { get => database; set => database = value; }

        /// <summary>
        /// Title must hold non-whitespace text and is stored trimmed, so "  Sales " becomes
        /// "Sales"; an empty database passes, otherwise it may not contain characters that are
        /// invalid in file names.
        /// </summary>
        public AppSettings(string title, string database)
        {
            if (string.IsNullOrWhiteSpace(title))
                throw new ArgumentException("The application title cannot be empty.", nameof(title));
            database = database.Trim();
            if (!string.IsNullOrEmpty(database))
                if (database.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                    throw new ArgumentException("The database name contains invalid characters.");
            this.title = title.Trim();
            this.database = database;
        }
        public AppSettings()
        {
            title = null;
            database = null;
        }

        public AppSettings(string file) : base(file) { }
        public AppSettings(Stream stream) : base(stream) { }

        protected override void CopyFrom(AppSettings obj)
        {
            title = obj.Title;
            database = obj.Database;
        }
    }
}
