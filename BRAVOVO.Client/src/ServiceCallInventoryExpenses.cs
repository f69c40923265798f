/*
 * Holds the inventory expense lines of one service call, loaded from SCL4 rows for a call with a
 * positive ID, and records in deleted the LineNum of lines dropped from it. Unlike the activities
 * list, a Replace records every old line, even the same object put back, and ClearItems records
 * lines whether or not an owning call is set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace BRAVOVO.Client
{
	[Serializable]
	public class ServiceCallInventoryExpenses : ObservableCollection<ServiceCallInventoryExpense>
	{
		protected List<Int32>			deleted = new List<Int32>();

		[NonSerialized]
		protected ServiceCall			scl = null;
		protected internal ServiceCall	Scl
		{
			get
			{
				return scl;
			}
			set
			{
				if (value != scl)
				{
					scl = value;
					CollectionChanged += OnCollectionChanged;

					foreach (var item in this)
						item.Scl = scl;
				}
			}
		}

		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
				foreach (ServiceCallInventoryExpense item in e.NewItems)
					item.Scl = scl;
			// This is a separate check from the one above, so a Replace both links the new items
			// and records the old ones.
			if (e.OldItems != null && new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }.Contains(e.Action))
				foreach (ServiceCallInventoryExpense item in e.OldItems)
					if (item.LineNum > -1)
						deleted.Add((Int32)item.LineNum);
		}

		/// <summary>
		/// Clear raises a Reset whose OldItems is null, which the handler skips, so lines are
		/// recorded here before the base class empties the list.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (var item in this)
				if (item.LineNum > -1)
					deleted.Add((Int32)item.LineNum);
			base.ClearItems();
		}

		public ServiceCallInventoryExpenses()
		{
		}

		protected internal ServiceCallInventoryExpenses(ServiceCall scl)
		{
			// OK for new Service Call
			if (scl.ServiceCallID > 0)
				foreach (Dictionary<string, object> row in scl.BRAVOVO.SapReadTable("SELECT DocAbs, DocNumber, DocPstDate, Object, Line, StckTrnDir FROM SCL4 WHERE SrcvCallID = @srcvCallID ORDER BY VisOrder", new string[] { "@srcvCallID" }, new object[] { scl.ServiceCallID }))
					Add(new ServiceCallInventoryExpense(scl, row));

			// Set after loading so that the setter's loop links each loaded row to the call.
			Scl = scl;
		}

		public virtual ServiceCallInventoryExpense Add()
		{
			var newItem = new ServiceCallInventoryExpense();
			base.Add(newItem);
			return newItem;
		}

		public virtual ServiceCallInventoryExpense Add(ServiceCallInventoryExpense item)
		{
			base.Add(item);
			return item;
		}
	}
}
