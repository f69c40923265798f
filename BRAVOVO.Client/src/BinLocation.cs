/*
 * Turns rows of the bin-location query into BinLocation objects and sends add, update, read and
 * delete by AbsEntry to the client's Bin calls. BinLocationParameters carries a warehouse filter
 * that the attribute ties to the WhsCode column.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelviTix;

namespace BRAVOVO.Client
{
    /// <summary>
    /// A bin location of a warehouse (OBIN).
    /// </summary>
    [DataContract]
    public class BinLocation : DataContractSerializable<BinLocation>
    {
        public BinLocation() { }

        /// <summary>
        /// Each key must match a column that BinLocations.BaseQuery selects. A row without one of
        /// them makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        protected internal BinLocation(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
        {
            AbsEntry = properties["AbsEntry"].ConvertValue<int>();
            BinCode = properties["BinCode"].ConvertValue<string>();
            Warehouse = properties["WhsCode"].ConvertValue<string>();
        }

        [DataMember] public int AbsEntry { get; set; }
        [DataMember] public string BinCode { get; set; }
        [DataMember] public string Warehouse { get; set; }
    }

    public class BinLocations : BobCollection<BinLocation, int, BinLocationParameters>
    {
        protected internal BinLocations(INonTransactableSb1Client bravovo) : base(bravovo, BaseQuery) { }

        public override int Add(BinLocation binData) => bravovo.BinAdd(binData);
        public override void Update(BinLocation binData) => bravovo.BinUpdate(binData);
        /// <summary>
        /// Each read asks the client again; nothing is cached here.
        /// </summary>
        public override BinLocation this[int absEntry] => bravovo.BinGet(absEntry);
        public override void Remove(int absEntry) => bravovo.BinDelete(absEntry);

        /// <summary>
        /// Selects exactly the three columns the BinLocation constructor reads, so a new property
        /// needs its column added here as well.
        /// </summary>
        protected internal static string BaseQuery = "SELECT AbsEntry, BinCode, WhsCode FROM OBIN";
    }

    public class BinLocationParameters
    {
        [DataAccess.QueryParameter("WhsCode")]
        public string Warehouse { get; set; }
    }
}
