/*
 * Maps rows of the OSCS table to call statuses. They can be read all at once as a read-only
 * dictionary keyed by StatusID, or one at a time through ItemQuery.
 */
using DataAccess;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRAVOVO.Client.Models
{
    public class CallStatus
    {
        /// <summary>
        /// The CASE turns 'N' into 0 and 'Y' into 1; any other value yields NULL for Locked.
        /// </summary>
        protected internal static readonly string BaseQuery = @"SELECT statusID AS StatusID, Name, Descriptio AS Description, CAST(CASE Locked WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS Locked FROM OSCS";
        protected internal static string ItemQuery(int id) => $"{BaseQuery} WHERE statusID = {id}";

        /// <summary>
        /// Runs a fresh query on every call, and ToDictionary throws if two rows share a StatusID.
        /// </summary>
        public static IReadOnlyDictionary<short, CallStatus> GetCallStatuses(ISqlDataSource sqlDB) => new ReadOnlyDictionary<short, CallStatus>(
            sqlDB.ReadTable(BaseQuery).GetObjectList<CallStatus>().ToDictionary(item => item.StatusID));

        [QueryParameter(input: true)]
        public short StatusID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Locked { get; set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is CallStatus status) ? StatusID == status.StatusID : false;
        /// <summary>
        /// Hashing uses StatusID, matching Equals, so statuses with the same ID collide as intended
        /// in dictionaries.
        /// </summary>
        public override int GetHashCode() => StatusID;
    }
}
