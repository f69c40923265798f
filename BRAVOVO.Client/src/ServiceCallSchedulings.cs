/*
 * Holds a service call's scheduling lines as an observable collection and loads saved rows from
 * SCL6 when the call already has an ID. Assigning Scl hooks the change handler and gives every
 * current item the parent call, so later additions get it too. Line numbers of saved items that
 * are removed or cleared collect in deleted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BRAVOVO.Client
{
	[System.Serializable]
	public class ServiceCallSchedulings : ObservableCollection<ServiceCallScheduling>
	{
		
		/// <summary>
		/// Line numbers of saved items (LineNum above -1) taken out of the collection.
		/// </summary>
		protected List<int> deleted = new List<int>();
		
		/// <summary>
		/// Not serialized, so it stays null after deserialization until Scl is set again.
		/// </summary>
		[System.NonSerialized]
		protected ServiceCall scl = null;
		protected internal ServiceCall Scl {
			get { return scl; } set { if (value != scl) { scl = value; CollectionChanged += OnCollectionChanged; foreach (ServiceCallScheduling itm in this) itm.Scl = scl; } }
		}
		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// Replace matches this first test, so the else branch records only Remove, or Reset
			// when it carries old items.
			if (new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
				foreach (ServiceCallScheduling itm in e.NewItems) itm.Scl = scl; else
			if (e.OldItems != null && new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }.Contains(e.Action))
				foreach (ServiceCallScheduling itm in e.OldItems) if (itm.LineNum > -1) deleted.Add((int)itm.LineNum);
		}
		protected override void ClearItems() {
			// Reset carries no old items, so saved lines are recorded before clearing.
			foreach (ServiceCallScheduling itm in this) if (itm.LineNum > -1) deleted.Add((int)itm.LineNum);
			base.ClearItems();
		}
		
		
		public ServiceCallSchedulings() {
		}
		protected internal ServiceCallSchedulings(ServiceCall scl) {
			// Rows are added before Scl is set, so the handler is not yet attached; the Scl
			// assignment then sets the parent on all of them. An ID of 0 leaves the collection
			// empty.
			if (scl.ServiceCallID > 0)
				foreach (Dictionary<string, object> dcSCL in scl.BRAVOVO.SapReadTable(@"SELECT ActualDur, Address2, AddressId, Address, AddrType, AddrTypeBS, Block, Country, County, DisplInCal, Duration, DurType, EndDate, EndTime, GlblLocNum, HandledBy, [Close], Unsched, Line, Location, Remark, Reminder, RemDate, RemQty, RemSent, RemTime, RemType, Room, StartDate, StartTime, State, Street, StreetNo, TaxOffice, Technician, ZipCode FROM SCL6 WHERE SrcvCallID = @srcvCallID"
					, new string[] { @"@srcvCallID" }, new object[] { scl.ServiceCallID }))
					Add(new ServiceCallScheduling(scl, dcSCL));
			Scl = scl;
		}
		/// <summary>
		/// The new item gets its parent from the change handler once Scl is set.
		/// </summary>
		public virtual ServiceCallScheduling Add() {
			ServiceCallScheduling newItem = new ServiceCallScheduling();
			//Adding new items within this collection and forcing type in order to control constructions from outside of the assembly
			base.Add((ServiceCallScheduling)newItem);
			return (ServiceCallScheduling)newItem;
		}
		public virtual ServiceCallScheduling Add(ServiceCallScheduling item) {
			//Adding existing child without changing values
			base.Add(item);
			return item;
		}
	}
}
