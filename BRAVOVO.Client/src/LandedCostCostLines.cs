/*
 * Keeps an observable list of landed cost lines tied to one LandedCost document. Whenever lines
 * arrive through Add, Move or Replace, the collection subscribes to each line's PropertyChanged
 * and gives the line its own document. The document comes from the internal constructor or the Doc
 * setter, and only these two hook the CollectionChanged handler.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace BRAVOVO.Client
{
    /// <summary>
    /// An observable collection of LandedCostCostLine.
    /// </summary>

    [Serializable]
    public class LandedCostCostLines : System.Collections.ObjectModel.ObservableCollection<LandedCostCostLine>
    {
        protected List<int> deleted = new List<int>();

        /// <summary>
        /// The attribute keeps this reference out of binary serialization, so after deserializing
        /// it stays null until Doc is assigned.
        /// </summary>
        [NonSerialized]
        protected LandedCost doc = null;

        /// <summary>
        /// This constructor does not hook CollectionChanged, so lines added before Doc is set get
        /// no handler and no document.
        /// </summary>
        public LandedCostCostLines() {}

        internal LandedCostCostLines(LandedCost doc)
        {
            this.doc = doc;
            this.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnCollectionChanged);
        }

        protected internal LandedCost Doc
        {
            get
            {
                return this.doc;
            }
            set
            {
                // Assigning the same document again is a no-op because of the reference check.
                if (!ReferenceEquals(value, this.doc))
                {
                    this.doc = value;
                    this.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnCollectionChanged);
                    // Lines already in the list did not pass through OnCollectionChanged with this
                    // document, so each one is wired and given the document here.
                    foreach (LandedCostCostLine item in this)
                    {
                        item.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
                        item.Doc = this.doc;
                    }
                }
            }
        }

        protected virtual void OnCollectionChanged(object source, NotifyCollectionChangedEventArgs e)
        {
            // Only these actions carry NewItems that need wiring; removed lines are left as they
            // are.
            if (new NotifyCollectionChangedAction[]{
                    NotifyCollectionChangedAction.Add,
                    NotifyCollectionChangedAction.Move,
                    NotifyCollectionChangedAction.Replace
                }.Contains(e.Action))
            {
                foreach (LandedCostCostLine item in e.NewItems)
                {
                    item.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
                    item.Doc = this.doc;
                }
            }
        }

        /// <summary>
        /// Creates and Adds a new LandedCostCostLine.
        /// </summary>
        /// <returns>The new LandedCostCostLine.</returns>
        
        public virtual LandedCostCostLine Add()
        {
            var item = new LandedCostCostLine();
            // Going through this.Add raises CollectionChanged, which sets the new line's Doc when
            // a handler is hooked.
            this.Add(item);
            return item;
        }
        
        /// <summary>
        /// Adds an existing LandedCostCostLine.
        /// </summary>
        /// <param name="item">LandedCostCostLine to add.</param>
        /// <returns>The added item.</returns>

        public virtual LandedCostCostLine Add(LandedCostCostLine item)
        {
            base.Add(item);
            return item;
        }

        /// <summary>
        /// Empty virtual hook that subclasses can override; it runs for property changes on every
        /// wired line.
        /// </summary>
        protected virtual void OnPropertyChanged(object s, PropertyChangedEventArgs ev)
        {
        }
    }
}
