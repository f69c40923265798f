using System;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Marketing documents, keyed by object type and entry; they are read one by one, not listed.
    /// </summary>
    public class Documents : BobCollection<Document, BobData, object>
    {
        protected internal Documents(INonTransactableSb1Client bravovo) : base(bravovo, null) { }

        public override BobData Add(Document docData) => bravovo.DocAdd(docData);
        public override void Update(Document docData) => bravovo.DocUpdate(docData);
        public override Document this[BobData id] => bravovo.DocGet(id).Resolve();
        public override void Remove(BobData id) => bravovo.DocDelete(id);
    }

    /// <summary>
    /// Stock transfers, keyed by object type and entry; they are read one by one, not listed.
    /// </summary>
    public class StockTransfers : BobCollection<StockTransfer, BobData, object>
    {
        protected internal StockTransfers(INonTransactableSb1Client bravovo) : base(bravovo, null) { }

        public override BobData Add(StockTransfer wtrData) => bravovo.WtrAdd(wtrData);
        public override void Update(StockTransfer wtrData) => bravovo.WtrUpdate(wtrData);
        public override StockTransfer this[BobData id] => bravovo.WtrGet(id).Resolve();
        public override void Remove(BobData id) => throw new NotSupportedException();
    }
}
