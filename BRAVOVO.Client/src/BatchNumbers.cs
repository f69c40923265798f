/*
 * Keeps a list of batch number items whose Doc follows the collection's own. Items get it on add,
 * move or replace through the change event, and all current items get it when Doc changes.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System;

namespace BRAVOVO.Client
{
    [Serializable]
    public class BatchNumbers : ObservableCollection<BatchNumberItem>
    {
        /// <summary>
        /// Not serialized, so after deserialization doc is null until Doc is set.
        /// </summary>
        [NonSerialized] protected object doc = null;
        public BatchNumbers() { }
        internal BatchNumbers(object doc)
        {
            this.doc = doc;
            // The parameterless constructor skips this subscription, and the Doc setter subscribes
            // instead.
            CollectionChanged += OnCollectionChanged;
        }

        protected internal object Doc
        {
            get { return doc; }
            set
            {
                if (value != doc)
                {
                    doc = value;
                    CollectionChanged += OnCollectionChanged;
                    foreach (var item in this)
                        item.Doc = doc;
                }
            }
        }

        protected virtual void OnCollectionChanged(object source, NotifyCollectionChangedEventArgs e)
        {
            // Remove and Reset leave items alone, so a removed item keeps its doc.
            if (new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
                foreach (BatchNumberItem item in e.NewItems)
                    item.Doc = doc;
        }

        public virtual BatchNumberItem Add()
        {
            var item = new BatchNumberItem();
            // Raises CollectionChanged through base.Add, so the new item receives doc when the
            // handler is subscribed.
            Add(item);
            return item;
        }

        public virtual BatchNumberItem Add(BatchNumberItem item)
        {
            base.Add(item);
            return item;
        }
    }
}
