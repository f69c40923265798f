/*
 * Keeps the activity lines of one service call as an observable list, filling it from SCL5 rows
 * when the call already has a positive ID. Once Scl is set, collection events link each added item
 * to the owning call. The same events record in deleted the LineNum of any removed or replaced
 * line whose LineNum is above -1. ClearItems records lines itself, because the Reset raised by
 * Clear carries no old items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace BRAVOVO.Client
{
	[Serializable]
	public class ServiceCallActivities : ObservableCollection<ServiceCallActivity>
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
					// Events raised before this point, such as the Adds in the loading
					// constructor, reach no handler, so the loop below links the items already
					// present instead.
					CollectionChanged += OnCollectionChanged;

					foreach (var item in this)
						item.Scl = scl;
				}
			}
		}

		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
			{
				foreach (ServiceCallActivity item in e.NewItems)
					item.Scl = scl;
				if (e.Action == NotifyCollectionChangedAction.Replace && e.OldItems != null)
					foreach (ServiceCallActivity item in e.OldItems)
						if (item.LineNum > -1 && !e.NewItems.Contains(item))
							deleted.Add((Int32)item.LineNum);
			}
			else if (e.OldItems != null && new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }.Contains(e.Action))
				foreach (ServiceCallActivity item in e.OldItems)
					if (item.LineNum > -1)
						deleted.Add((Int32)item.LineNum);
		}

		protected override void ClearItems()
		{
			// Lines are recorded only once an owning call is set, which matches the handler, since
			// it is attached only when Scl first takes a new value.
			if (scl != null)
				foreach (ServiceCallActivity item in this)
					if (item.LineNum > -1)
						deleted.Add((Int32)item.LineNum);
			base.ClearItems();
		}

		public ServiceCallActivities()
		{
		}

		protected internal ServiceCallActivities(ServiceCall scl)
		{
			// OK for new Service Call
			if (scl.ServiceCallID > 0)
				foreach (Dictionary<string, object> row in scl.BRAVOVO.SapReadTable("SELECT ClgID, Line FROM SCL5 WHERE SrvcCallId = @srvcCallId ORDER BY VisOrder", new string[] { "@srvcCallId" }, new object[] { scl.ServiceCallID }))
					Add(new ServiceCallActivity(scl, row));

			Scl = scl;
		}

		public virtual ServiceCallActivity Add()
		{
			var newItem = new ServiceCallActivity();
			base.Add(newItem);
			return newItem;
		}

		public virtual ServiceCallActivity Add(ServiceCallActivity item)
		{
			base.Add(item);
			return item;
		}

		public virtual ServiceCallActivity Add(Int32 activityCode)
		{
			return Add(new ServiceCallActivity() { ActivityCode = activityCode });
		}
	}
}
