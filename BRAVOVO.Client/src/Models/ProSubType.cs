/*
 * Maps rows of the OPST table to subtypes. They are loaded together as a read-only dictionary
 * keyed by ProSubTypeID, or singly through ItemQuery. Equality and hashing use that ID alone.
 */
using DataAccess;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRAVOVO.Client.Models
{
    public class ProSubType
    {
        protected internal static readonly string BaseQuery = @"SELECT ProSubTyId AS ProSubTypeID, Name, Descriptio AS Description FROM OPST";
        protected internal static string ItemQuery(int id) => $"{BaseQuery} WHERE ProSubTyId = {id}";


        /// <summary>
        /// Runs a fresh query on every call, and two rows with the same ProSubTypeID make
        /// ToDictionary throw.
        /// </summary>
        public static IReadOnlyDictionary<short, ProSubType> GetProSubTypes(ISqlDataSource sqlDB) => new ReadOnlyDictionary<short, ProSubType>(
            sqlDB.ReadTable(BaseQuery).GetObjectList<ProSubType>().ToDictionary(item => item.ProSubTypeID));

        [QueryParameter(input: true)]
        public short ProSubTypeID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is ProSubType type) ? ProSubTypeID == type.ProSubTypeID : false;
        public override int GetHashCode() => ProSubTypeID;
    }
}
