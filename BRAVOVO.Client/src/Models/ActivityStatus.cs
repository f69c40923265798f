/*
 * Maps rows of the OCLA table to activity status objects and loads them all into a read-only
 * lookup keyed by status ID.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using System.Collections.ObjectModel;
namespace BRAVOVO.Client.Models
{
    public class ActivityStatus
    {
        /// <summary>
        /// Locked is stored as 'N' or 'Y' and converted to a bit; any other value yields NULL.
        /// </summary>
        protected internal static readonly string BaseQuery = "SELECT statusID AS StatusID, name AS Name, descriptio AS Description, CAST(CASE Locked WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS Locked FROM OCLA";
        protected internal static string ItemQuery(int id) => BaseQuery + string.Format(" WHERE statusID = {0}", id);
        [QueryParameter(true)]
        public int StatusID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// Runs the base query, builds one object per row and keys them by StatusID; a repeated ID
        /// makes ToDictionary throw.
        /// </summary>
        public static IReadOnlyDictionary<int, ActivityStatus> GetActivityStatuses(ISqlDataSource sqlDB) => new ReadOnlyDictionary<int, ActivityStatus>(DataTools.GetObjectList<ActivityStatus>(SqlDataSourceTools.ReadTable(sqlDB, BaseQuery)).ToDictionary(item => item.StatusID));
        public override string ToString() => Name;
        public override bool Equals(object obj)
        {
            ActivityStatus other = obj as ActivityStatus;
            return other != null && StatusID == other.StatusID;
        }
        public override int GetHashCode() => StatusID;
    }
}
