using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    /// <summary>
    /// Column values of one row of a business object, keyed by column name.
    /// </summary>
    public class BobChildDataRow
    {
        public Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();
    }
}
