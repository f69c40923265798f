/*
 * Represents a project record built from a field map plus a data row, raw data with user fields, a
 * code to load from a data source, or nothing. Its properties read and write the base class's
 * store by name. Add, Update and Delete pass the object or its code to the client given and return
 * or check Code.
 */
using System.Collections.Generic;
using DataAccess;
using System;
using System.Runtime.Serialization;
using TelviTix;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public class Project : BobWUserFields<Project, string>, ICloneable<Project>
    {
        public const string TableName = "OPRJ";

        protected static string Query;
        protected static Dictionary<string, Field> Fields;

        /// <summary>
        /// The first constructor call builds Query from the field map it receives and caches it in
        /// the static. Later instances reuse that string even when they are given a different field
        /// map.
        /// </summary>
        public Project(Dictionary<string, Field> fields, Dictionary<string, dynamic> dataRow) : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, dataRow) { }
        public Project(Dictionary<string, Field> fields, Dictionary<string, dynamic> data, UserFields userFields) : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, data, userFields) { }
        public Project(Dictionary<string, Field> fields, ISqlDataSource sqlDB, string code) : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, sqlDB, code) { }
        public Project(Dictionary<string, Field> fields) : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields) { }

        /// <summary>
        /// Active is read through a CASE on the Active column that maps 'N' to 0 and 'Y' to 1.
        /// </summary>
        [Sb1BoolQueryParam(nameof(Active))]
        public BoYesNoEnum? Active
        {
            get { return GetProperty<BoYesNoEnum?>(); }
            set { SetProperty(value); }
        }
        [QueryParameter("PrjCode", true)]
        public string Code
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }
        [QueryParameter("PrjName")]
        public string Name
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }
        public DateTime? ValidFrom
        {
            get { return GetProperty<DateTime?>(); }
            // Only the date part is stored, so a value with a time of 14:30 is kept at midnight of
            // the same day; null stays null.
            set { SetProperty(value?.Date); }
        }
        public DateTime? ValidTo
        {
            get { return GetProperty<DateTime?>(); }
            // Trimmed the same way as ValidFrom, keeping both bounds at whole days.
            set { SetProperty(value?.Date); }
        }

        //ICloneable INTERFACE METHODS IMPLEMENTATIONS
        public virtual Project Clone() => new Project(fields, data: new Dictionary<string, dynamic>{
            { nameof(Name), Name },
            { nameof(Active), Active },
			{ nameof(ValidFrom), ValidFrom },
            { nameof(ValidTo), ValidTo }
        }, userFields: userFields.Clone());
        /// <summary>
        /// Forwards to the typed Clone. That copy carries Name, Active, both dates and cloned user
        /// fields, but no Code.
        /// </summary>
        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Returns Code as read after the client call has run.
        /// </summary>
        public override string Add(INonTransactableSb1Client bravovo)
        {
            bravovo.PrjAdd(this);
            return Code;
        }
        /// <summary>
        /// Like Add, it returns Code read after the client update.
        /// </summary>
        public override string Update(INonTransactableSb1Client bravovo)
        {
            bravovo.PrjUpdate(this);
            return Code;
        }
        /// <summary>
        /// A null or empty Code throws ArgumentNullException before the client is called.
        /// </summary>
        public virtual void Delete(INonTransactableSb1Client bravovo) => bravovo.PrjDelete(!string.IsNullOrEmpty(Code) ? Code : throw new ArgumentNullException(nameof(Code)));
    }
}
