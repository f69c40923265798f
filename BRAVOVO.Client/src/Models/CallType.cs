/*
 * Maps rows of the OSCT table to call types. They are loaded together as a read-only dictionary
 * keyed by CallTypeID, or singly through ItemQuery. Equality and hashing use CallTypeID only.
 */
using DataAccess;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRAVOVO.Client.Models
{
    public class CallType
    {
        protected internal static readonly string BaseQuery = @"SELECT callTypeID AS CallTypeID, Name, Descriptio AS Description FROM OSCT";
        protected internal static string ItemQuery(int id) => $"{BaseQuery} WHERE callTypeID = {id}";

        /// <summary>
        /// Runs a fresh query on every call; duplicate CallTypeID values in the table make
        /// ToDictionary throw.
        /// </summary>
        public static IReadOnlyDictionary<short, CallType> GetCallTypes(ISqlDataSource sqlDB) => new ReadOnlyDictionary<short, CallType>(
            sqlDB.ReadTable(BaseQuery).GetObjectList<CallType>().ToDictionary(item => item.CallTypeID));

        [QueryParameter(input: true)]
        public short CallTypeID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is CallType type) ? CallTypeID == type.CallTypeID : false;
        public override int GetHashCode() => CallTypeID;
    }
}
