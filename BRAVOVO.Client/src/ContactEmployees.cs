using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRAVOVO.Client
{
    using BRAVOVO.Client.Models;

    /// <summary>Collection of ContactEmployee objects</summary>
    /// <seealso cref="ObservableCollection{T}" />
    [Serializable]
    public class ContactEmployees : ObservableCollection<ContactEmployee>
    {
        /// <summary> internal list of deleted Employee IDs </summary>
        protected List<int> deleted = new List<int>();

        /// <summary> internal reference to the related BP </summary>
        [NonSerialized]
        protected BusinessPartner crd = null;

        protected internal BusinessPartner Crd
        {
            get => crd; set
            {
                if (value != crd)
                {
                    crd = value;
                    // Detaching before attaching keeps exactly one handler, so setting Crd more
                    // than once never runs OnCollectionChanged twice per change.
                    CollectionChanged -= OnCollectionChanged;
                    CollectionChanged += OnCollectionChanged;
                    // Already held items are pointed at the new partner too, not only those added
                    // later.
                    foreach (ContactEmployee ce in this)
                        ce.Crd = crd;
                }
            }
        }

        public ContactEmployees() { }

        protected internal ContactEmployees(BusinessPartner crd)
        {
            // With no card code there is nothing to read, so the list starts empty but is still
            // bound to crd below.
            if (!string.IsNullOrEmpty(crd?.CardCode))
            {
                var rows = crd.BRAVOVO.SapReadTable(@"SELECT Active, Address, CardCode, BirthCity, BirthDate, E_MailL, EmlGrpCode, Fax, FirstName, Gender, CntctCode, LastName, MiddleName, Cellolar, Name, Pager, Password, Tel1, Tel2, BirthPlace, Position, Profession, Notes1, Notes2, Title FROM OCPR WHERE CardCode = @cardCode",
                                                new string[] { "@cardCode" }, new object[] { crd.CardCode });
                // Rows are added through base.Add before the handler is attached, so loading
                // neither fires OnCollectionChanged nor marks anything deleted.
                foreach (Dictionary<string, object> row in rows)
                    base.Add(new ContactEmployee(crd, row));
            }
            // Set last so the handler is attached only after the initial rows are loaded.
            Crd = crd;
        }

        /// <summary>Handles the <see cref="ObservableCollection{E}.CollectionChanged"/> event</summary>
        /// <param name="sender">the sending object</param>
        /// <param name="e">a <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/></param>
        protected virtual void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Add, Move and Replace carry new items, which are pointed at this collection's
            // partner.
            if (new[] { System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                        System.Collections.Specialized.NotifyCollectionChangedAction.Move,
                        System.Collections.Specialized.NotifyCollectionChangedAction.Replace }.Contains(e.Action))
            {
                foreach (ContactEmployee ce in e.NewItems)
                    ce.Crd = crd;
            }
            if (e.OldItems != null && new[] { System.Collections.Specialized.NotifyCollectionChangedAction.Remove,
                                              System.Collections.Specialized.NotifyCollectionChangedAction.Replace,
                                              System.Collections.Specialized.NotifyCollectionChangedAction.Reset }.Contains(e.Action))
            {
                // Only stored employees (InternalCode above zero) are recorded as deleted; items
                // never saved are dropped without a trace. A Reset event normally carries no
                // OldItems, so Clear is recorded in ClearItems instead.
                foreach (ContactEmployee ce in e.OldItems)
                    if (ce.InternalCode > 0)
                        deleted.Add(ce.InternalCode);
            }
        }

        /// <summary>Records stored employees as deleted before the collection is cleared.</summary>
        protected override void ClearItems()
        {
            foreach (ContactEmployee ce in this)
                if (ce.InternalCode > 0)
                    deleted.Add(ce.InternalCode);
            base.ClearItems();
        }

        /// <summary>Adds a new item to the end of the collection.</summary>
        /// <returns>the newly added <see cref="ContactEmployee"/></returns>
        public virtual ContactEmployee Add()
        {
            // The new item gets its partner from the CollectionChanged handler once Crd has been
            // set.
            ContactEmployee item = new ContactEmployee();
            base.Add(item);
            return item;
        }

        /// <summary>Adds an item to the end of the collection.</summary>
        /// <param name="item">The item to add.</param>
        /// <returns>the added <see cref="ContactEmployee"/></returns>
        public virtual ContactEmployee Add(ContactEmployee item)
        {
            base.Add(item);
            return item;
        }
    }
}
