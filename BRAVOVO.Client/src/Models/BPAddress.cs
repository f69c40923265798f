/*
 * Models a row of the CRD1 address table with user fields, handing a shared query and field set to
 * the base class, and supports cloning.
 */
using System;
using System.Collections.Generic;
using DataAccess;
using TelviTix;
namespace BRAVOVO.Client.Models
{
    public partial class BPAddress : ChildWUserFields<BPAddress, Int32>, ICloneable<BPAddress>
    {
        public const string TableName = "CRD1";
        /// <summary>
        /// Built once from the fields of the first constructor call, then reused by every later
        /// instance.
        /// </summary>
        protected static string Query;
        protected static Dictionary<string, Field> Fields;
        public BPAddress(Dictionary<string, Field> fields, Dictionary<string, object> dataRow)
            : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, dataRow) { }

        public BPAddress(Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields)
            : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, data, userFields) { }

        public BPAddress(Dictionary<string, Field> fields)
            : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields) { }
        /// <summary>
        /// Copies the data dictionary and clones user fields if present, but shares the fields map.
        /// </summary>
        public BPAddress Clone() => new BPAddress(fields, new Dictionary<string, object>(data), userFields?.Clone());
        object ICloneable.Clone() => Clone();
    }
}
