/*
 * Keeps the child collections of documents and stock transfers tied to their owner. The generic
 * base calls Link when an item is inserted or replaced, and for every item when Doc changes. Each
 * concrete collection's Link writes the owner into the item's Doc. Setting Doc to the reference it
 * already holds does nothing.
 */
using System;
using System.Collections.ObjectModel;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Lines that belong to one document: every line added, and every line already there when Doc
    /// is set, is linked back to the document.
    /// </summary>
    [Serializable]
    public abstract class DocumentItems<TDoc, TItem> : ObservableCollection<TItem> where TDoc : class
    {
        /// <summary>
        /// The owner is left out when the collection is serialized, so Doc is null afterwards until
        /// it is set again. Setting it then relinks every item.
        /// </summary>
        [NonSerialized]
        protected TDoc doc = null;

        protected internal TDoc Doc
        {
            get => doc;
            set
            {
                // TDoc is a class, so this compares references. Setting null after a document
                // links every item to null.
                if (value != doc)
                {
                    doc = value;
                    foreach (var item in this)
                        Link(item);
                }
            }
        }

        protected abstract void Link(TItem item);

        /// <summary>
        /// Link runs after base.InsertItem, which already raised CollectionChanged, so handlers see
        /// the item before its Doc is set.
        /// </summary>
        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
            Link(item);
        }

        /// <summary>
        /// The new item is linked. The item it replaces, like items taken out by Remove or Clear,
        /// keeps its old Doc.
        /// </summary>
        protected override void SetItem(int index, TItem item)
        {
            base.SetItem(index, item);
            Link(item);
        }
    }

    [Serializable]
    public class DocumentLines : DocumentItems<Document, DocumentLine>
    {
        protected override void Link(DocumentLine item) => item.Doc = doc;
    }

    [Serializable]
    public class DocumentAdditionalExpenses : DocumentItems<Document, DocumentAdditionalExpense>
    {
        protected override void Link(DocumentAdditionalExpense item) => item.Doc = doc;
    }

    [Serializable]
    public class Installments : DocumentItems<Document, Installment>
    {
        protected override void Link(Installment item) => item.Doc = doc;
    }

    [Serializable]
    public class DocumentLineBinAllocations : DocumentItems<Document, DocumentLineBinAllocation>
    {
        protected override void Link(DocumentLineBinAllocation item) => item.Doc = doc;
    }

    [Serializable]
    public class StockTransferLines : DocumentItems<StockTransfer, StockTransferLine>
    {
        protected override void Link(StockTransferLine item) => item.Doc = doc;
    }

    [Serializable]
    public class StockTransferLineBinAllocations : DocumentItems<StockTransfer, StockTransferLineBinAllocation>
    {
        protected override void Link(StockTransferLineBinAllocation item) => item.Doc = doc;
    }
}
