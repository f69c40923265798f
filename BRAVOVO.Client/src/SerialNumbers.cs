/*
 * Holds serial number items and passes an owning document, typed only as object, to each item.
 * Items get it when they are added, moved or replaced, and again when Doc changes to a different
 * value. Unlike the landed cost lines, the collection records no removals and subscribes to no
 * item property changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DataAccess;

namespace BRAVOVO.Client
{
    [Serializable]
    public class SerialNumbers : ObservableCollection<SerialNumberItem>
    {
        [NonSerialized]
        protected object doc = null;

        public SerialNumbers() : base()
        { }

        internal SerialNumbers(object doc)
        {
            this.doc = doc;
            CollectionChanged += OnCollectionChanged;
        }

        protected internal object Doc
        {
            get
            {
                return doc;
            }
            set
            {
                if (value != doc)
                {
                    doc = value;
                    // The handler is added without being removed first, so each change of Doc adds
                    // one more subscription, and the handler then runs once per subscription.
                    CollectionChanged += OnCollectionChanged;
                    foreach (var ch in this)
                        ch.Doc = doc;
                }
            }
        }

        protected virtual void OnCollectionChanged(object source, NotifyCollectionChangedEventArgs e)
        {
            if (new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
                foreach (SerialNumberItem doc in e.NewItems)
                    doc.Doc = this.doc;
        }

        public virtual SerialNumberItem Add()
        {
            var v = new SerialNumberItem();
            // Routed through Add(SerialNumberItem), so the change handler sets the new item's Doc.
            Add(v);
            return v;
        }

        public virtual SerialNumberItem Add(SerialNumberItem item)
        {
            base.Add(item);
            return item;
        }
    }
}
