using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Collections.Specialized;

namespace BRAVOVO.Client
{
	/// <summary>
	/// Derived from <seealso cref="System.Collections.ObjectModel.ObservableCollection{T}"/> to ensure added items contain a reference to the parent entity and deleted items are tracked.
	/// </summary>
	[Serializable]
	public class BPAddresses : ObservableCollection<BPAddress>
	{
		/// <summary>
		/// Represents the BusinessPartner entity that owns this BPAddresses.
		/// </summary>
		protected internal BusinessPartner Crd
		{
			get => crd;
			set
			{
				if (value != crd)
				{
					crd = value;
					// The handler is attached only when the owner changes, so a collection built
					// with the parameterless constructor tracks nothing until Crd is assigned.
					CollectionChanged += OnCollectionChanged;
					foreach (var item in this) item.Crd = crd;
				}
			}
		}

		/// <summary>
		/// OnCollectionChange event handler.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		protected virtual void OnCollectionChanged(object source, NotifyCollectionChangedEventArgs e)
		{
			// Added, moved or replaced items take the current owner.
			if (new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
				foreach (BPAddress item in e.NewItems) item.Crd = crd;
			if (e.OldItems != null && new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }.Contains(e.Action))
				foreach (BPAddress item in e.OldItems) if (item.RowNum > -1) deleted.Add(item.RowNum);
		}

		/// <summary>
		/// Records stored items as deleted before the collection is cleared.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (BPAddress item in this) if (item.RowNum > -1) deleted.Add(item.RowNum);
			base.ClearItems();
		}

		/// <summary>
		/// Add new item to the collection.
		/// </summary>
		/// <returns></returns>
		public virtual BPAddress Add()
		{
			BPAddress i = new BPAddress();
			base.Add(i);
			return i;
		}

		/// <summary>
		/// Add existing item to the collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public virtual new BPAddress Add(BPAddress item)
		{
			base.Add(item);
			return item;
		}

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		public BPAddresses()
		{
		}

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		/// <param name="crd">The BusinessPartner entity that owns this collection.</param>
		protected internal BPAddresses(BusinessPartner crd)
		{
			// With a null owner or empty CardCode nothing is read and the collection starts empty.
			if (!string.IsNullOrEmpty(crd?.CardCode))
			{
				var bpAddresses = crd.BRAVOVO.SapReadTable(@"SELECT Address, Address2, Address3, AdresType, Block, CardCode, Building, City, Country, County, LicTradNum, GlblLocNum, Ntnlty, LineNum, State, Street, StreetNo, TaxCode, TaxOffice, AddrType, ZipCode FROM CRD1 WHERE CardCode = @cardCode", new[] { "@cardCode" }, new object[] { crd.CardCode });
				foreach (var row in bpAddresses)
					base.Add(new BPAddress(crd, row));
			}
			// Set after loading so that rows read from CRD1 are added before the handler is
			// attached and never count as changes; setting the owner also stamps every loaded
			// address with it.
			Crd = crd;
		}

		/// <summary>
		/// Collection of deleted items.
		/// </summary>
		protected List<int> deleted = new List<int>();

		/// <summary>
		/// Refers to the BusinessPartner entity.
		/// </summary>
		[NonSerialized]
		protected BusinessPartner crd = null;
	}
}
