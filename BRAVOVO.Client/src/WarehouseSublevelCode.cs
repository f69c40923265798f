/*
 * Turns one row of sublevel codes into a serializable object, reading AbsEntry, FldAbs, SLCode and
 * Descr by exact key. A row lacking any of these makes the indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelviTix;

namespace BRAVOVO.Client
{
    /// <summary>
    /// A code of one sublevel of a warehouse's bin locations (OBSL).
    /// </summary>
    [DataContract]
    public class WarehouseSublevelCode : DataContractSerializable<WarehouseSublevelCode>
    {
        public WarehouseSublevelCode() { }

        protected internal WarehouseSublevelCode(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
        {
            AbsEntry = properties["AbsEntry"].ConvertValue<int>();
            // FieldAbsEntry comes from the FldAbs column, a separate key from the row's own
            // AbsEntry.
            FieldAbsEntry = properties["FldAbs"].ConvertValue<int>();
            Code = properties["SLCode"].ConvertValue<string>();
            Description = properties["Descr"].ConvertValue<string>();
        }

        [DataMember] public int AbsEntry { get; set; }
        [DataMember] public int FieldAbsEntry { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public string Description { get; set; }
    }
}
