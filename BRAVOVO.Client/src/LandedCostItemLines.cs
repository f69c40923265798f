/*
 * Keeps the item lines of a LandedCost linked to their document and records the line numbers of
 * lines taken out. Lines that are added, moved or replaced are subscribed to and given the owning
 * document. Lines that are removed, replaced or cleared have their LineNumber recorded in the
 * deleted list. The parameterless constructor wires no handler, so a collection made that way
 * starts tracking only once Doc is assigned a different value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DataAccess;

namespace BRAVOVO.Client
{
    [Serializable]
    public class LandedCostItemLines : ObservableCollection<LandedCostItemLine>
    {
        /// <summary>
        /// Holds the line numbers of removed lines; a line whose LineNumber is null or below zero
        /// is not recorded, so a number of 0 is kept but -1 is not.
        /// </summary>
        protected List<int> deleted = new List<int>();

        /// <summary>
        /// Not serialized, so a deserialized collection has no document until Doc is assigned.
        /// </summary>
        [NonSerialized]
        protected LandedCost doc = null;
        
        public LandedCostItemLines() : base()
        { }

        internal LandedCostItemLines(LandedCost doc)
        {
            this.doc = doc;
            CollectionChanged += OnCollectionChanged;
        }

        protected internal LandedCost Doc
        {
            get
            {
                return doc;
            }
            set
            {
                // Each change of Doc relinks the lines; handlers are removed before being added,
                // so each runs once however many assignments are made.
                if (value != doc)
                {
                    doc = value;
                    CollectionChanged -= OnCollectionChanged;
                    CollectionChanged += OnCollectionChanged;
                    foreach (var ch in this)
                    {
                        ch.PropertyChanged -= OnPropertyChanged;
                        ch.PropertyChanged += OnPropertyChanged;
                        ch.Doc = doc;
                    }
                }
            }
        }

        protected virtual void OnCollectionChanged(object source, NotifyCollectionChangedEventArgs e)
        {
            // Move also lists the moved line in NewItems, so that line is subscribed again;
            // Replace passes both checks, linking the new line and recording the old one.
            if (new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
                foreach (LandedCostItemLine doc in e.NewItems)
                {
                    doc.PropertyChanged += OnPropertyChanged;
                    doc.Doc = this.doc;
                }

            if ((e.OldItems != null) && new[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }.Contains(e.Action))
                foreach (LandedCostItemLine doc in e.OldItems)
                    if ((doc?.LineNumber ?? -1) > -1)
                        deleted.Add(doc.LineNumber.Value);
        }

        protected override void ClearItems()
        {
            // A Reset notification carries no old items, so every line is recorded here first; for
            // example, clearing lines numbered 0, 3 and null adds 0 and 3.
            foreach (var line in this)
                if ((line?.LineNumber ?? -1) > -1)
                    deleted.Add(line.LineNumber.Value);
            base.ClearItems();
        }

        public virtual LandedCostItemLine Add()
        {
            var v = new LandedCostItemLine();
            // Goes through Add(LandedCostItemLine), so the CollectionChanged handler links the new
            // line to the document.
            Add(v);
            return v;
        }

        public virtual LandedCostItemLine Add(LandedCostItemLine item)
        {
            base.Add(item);
            return item;
        }

        /// <summary>
        /// Empty hook run when a subscribed line raises PropertyChanged; subclasses can override
        /// it.
        /// </summary>
        protected virtual void OnPropertyChanged(object s, System.ComponentModel.PropertyChangedEventArgs ev)
        {}
    }
}
