/*
 * Adds user-defined columns, those prefixed "U_", to entity models on top of the standard values
 * held by the base class. GetFullQuery builds a SELECT that adds one column per user field to the
 * standard property names, and caches it per child type. Load splits a data row into plain values
 * and a UserFields collection that ends up with one entry per field definition. Changes inside
 * UserFields are passed on as this object's own PropertyChanged, and the handler is attached
 * whenever the collection is assigned or deserialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.IO;

using TelviTix;
using DataAccess;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public abstract class ChildWUserFields<TChild, TId> : DbObjectBase<TChild, TId>, ISupportsUserFields
                                                                                    where TChild : ChildWUserFields<TChild, TId>
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each TChild/TId pair
        /// gets its own cache. The key is TChild's name, so the first query built for a type is
        /// reused by every later call.
        /// </summary>
        private static readonly Dictionary<string, string> SQLQueries = new Dictionary<string, string>();

        [DataMember]
        protected Dictionary<string, Field> fields;       
        protected UserFields userFields;
        

        public static string GetFullQuery(string baseQuery, Dictionary<string, Field> fields, bool createSubQuery = false)
        {
            // Only the optional "SELECT * FROM (...) AS T0" wrapping is redone on each call.
            // baseQuery and fields are read only on the first call for a type, so later calls with
            // other values still get the cached column list. A memo field Notes becomes
            // "CAST(U_Notes AS nvarchar(MAX)) AS U_Notes"; a field of any other type becomes
            // "U_Notes".
            return string.Format(createSubQuery ? "SELECT * FROM ({0}) AS T0" : "{0}",
                SQLQueries.GetOrAdd(typeof(TChild).Name, s =>
                    FixOutputFields((baseQuery.StartsWith("SELECT ") ? baseQuery : GetBaseQuery(baseQuery)),
                        DoBase<TChild>.GetPropertyNames().Concat(fields.Select(f => 
                            f.Value.Type != BoFieldTypes.db_Memo ? "U_" + f.Key
                                                                 : string.Format("CAST({0} AS nvarchar(MAX)) AS {0}", "U_" + f.Key))), "{0}")));
        }

        /// <summary>
        /// Takes data and user fields that are already built, without parsing a row and without
        /// rebuilding the query.
        /// </summary>
        public ChildWUserFields(string query, Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields)
            : base(query, (Dictionary<string, object>)null)
        {
            this.data = data;
            this.UserFields = userFields;
            this.fields = fields;
        }

        /// <summary>
        /// fields must be assigned before Load, because Load throws when it gets a row while fields
        /// is null.
        /// </summary>
        public ChildWUserFields(string query, Dictionary<string, Field> fields, Dictionary<string, object> data)
            : base(query, (Dictionary<string, object>)null)
        {
            this.fields = fields;
            Load(data); 
            
            if (tableName != null && fields != null)        
                this.query = GetFullQuery(this.query, fields);
        }

        /// <summary>
        /// Passing null data makes Load do nothing, so InitializeData then supplies empty data and
        /// user fields built from the definitions.
        /// </summary>
        public ChildWUserFields(string query, Dictionary<string, Field> fields)
            : this(query, fields, null)
        {
            InitializeData();
        }

        protected virtual void InitializeData()
        {
            this.data = new Dictionary<string, object>();
            this.UserFields = new UserFields(this.fields);
        }

        protected override void OnDeserializedMethod_Internal(StreamingContext context)
        {
            base.OnDeserializedMethod_Internal(context);

            // Event subscriptions are not part of the serialized state, so the handler that passes
            // changes on is attached again once deserialization completes.
            if (this.userFields != null)
                this.userFields.PropertyChanged += new PropertyChangedEventHandler(this.UserFields_PropertyChanged);
        }

        [DataMember]
        [NonQueryParameter]
        public UserFields UserFields
        {
            get { return this.userFields; }

            protected set
            {
                this.userFields = value;
                if (this.userFields != null)
                    this.userFields.PropertyChanged += new PropertyChangedEventHandler(this.UserFields_PropertyChanged);
            }
        }

        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
        {
            this.NotifyPropertyChanged(args.PropertyName);
        }

        protected override void Load(Dictionary<string, object> dataRow)
        {
            // A null row leaves data and UserFields as they were.
            if (dataRow != null)
            {
                if (fields == null)
                    throw new NullReferenceException(new NullReferenceException().Message + " (fields)");

                this.data = new Dictionary<string, object>();
                var userfields = new Dictionary<string, UserField>();
                
                foreach (var i in dataRow)
                    if (i.Key.StartsWith("U_"))
                    {
                        var key = i.Key.Substring("U_".Length);
                        // A "U_" column with no matching definition makes the fields lookup throw
                        // KeyNotFoundException.
                        userfields.Add(key, new UserField(fields[key], i.Value));
                    }
                    else if (!DBNull.Value.Equals(i.Value)) // Ignore data Null
                        data.Add(i.Key, i.Value);
                
                // Every key added so far came from fields, so equal counts mean nothing is
                // missing. Otherwise each definition absent from the row gets an empty UserField;
                // for example, with fields A and B and only U_A in the row, an empty B is added.
                if (fields.Count != userfields.Count)
                {
                    foreach (var fieldName in fields.Select(fld => fld.Key).Except(userfields.Select(fld => fld.Key)))
                        userfields.Add(fieldName, new UserField(fields[fieldName]));
                }

                // Assigned through the property so that the change handler is subscribed.
                this.UserFields = new UserFields(userfields);
            }
        }

        protected override void TriggerUpdate()
        {
            base.TriggerUpdate();
            // After the base notifications, raises a change for each user field under its column
            // name, such as "U_Color".
            foreach (UserField item in this.UserFields)
                this.NotifyPropertyChanged("U_" + item.Field.Name);
        }

        protected virtual void TryUploadAttachmentFields(INonTransactableSb1Client bravovo)
        {
            string attachPath = null;

            foreach (var field in this.UserFields)
                if (field.Field.SubType == BoFldSubTypes.st_Link)
                    field.Value = bravovo.TryUploadAttachment((string)field.Value,
                                        attachPath ?? (attachPath = ((string)bravovo.SqlReadValue("SELECT AttachPath FROM OADP")).TrimEnd(Path.DirectorySeparatorChar)));
        }
    }
}
