/*
 * Keeps the solution lines of a service call as an observable list, stamping each item with its
 * owning call and recording the line numbers of removed items that already had one. The
 * constructor loads stored lines when the call ID is positive, then sets Scl, which subscribes the
 * change handler and stamps every loaded item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace BRAVOVO.Client {
	[Serializable]
	public class ServiceCallSolutions : ObservableCollection<ServiceCallSolution> {
		/// <summary>
		/// Line numbers of removed, replaced or cleared items whose LineNum is above -1.
		/// </summary>
		protected List<int> deleted = new List<int>();

		[NonSerialized]
		protected ServiceCall scl = null;
		protected internal ServiceCall Scl {
			get {
				return scl;
			}
			set {
				if (value != scl) {
					scl = value;
					this.CollectionChanged += OnCollectionChanged;
					// Items added before the handler was subscribed were never stamped, so this
					// loop gives them the new call.
					foreach (ServiceCallSolution s in this)
						s.Scl = scl;
				}
			}
		}

		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action)) {
				foreach (ServiceCallSolution s in e.NewItems)
					s.Scl = scl;
			}
			// Clear raises Reset without OldItems, which is why ClearItems records line numbers
			// itself before clearing.
			if (e.OldItems != null && new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }.Contains(e.Action)) {
				foreach (ServiceCallSolution s in e.OldItems)
					if (s.LineNum > -1)
						deleted.Add((int)s.LineNum);
			}
		}

		protected override void ClearItems() {
			foreach (ServiceCallSolution s in this)
				if (s.LineNum > -1)
					deleted.Add((int)s.LineNum);
			base.ClearItems();
		}

		public virtual ServiceCallSolution Add() {
			ServiceCallSolution solution = new ServiceCallSolution();
			base.Add(solution);
			return solution;
		}
		public virtual ServiceCallSolution Add(ServiceCallSolution item) {
			base.Add(item);
			return item;
		}

		public virtual ServiceCallSolution Add(int solutionID) {
			ServiceCallSolution solution = new ServiceCallSolution()
			{
				SolutionID = solutionID
			};
			return this.Add(solution);
		}

		public ServiceCallSolutions() { }

		protected internal ServiceCallSolutions(ServiceCall scl) {
			// Calls with an ID of zero or less start empty, since they have no stored rows.
			if (scl.ServiceCallID > 0)
				foreach (Dictionary<string, Object> dr in scl.BRAVOVO.SapReadTable("SELECT line, solutionID FROM SCL1 WHERE srvcCallID = @srvcCallID ORDER BY VisOredr", new string[] { "@srvcCallID" }, new Object[] { scl.ServiceCallID }))
					this.Add(new ServiceCallSolution(scl, dr));
			// Set last so the loaded rows skip the handler and are stamped by the setter's loop
			// instead.
			Scl = scl;
		}
	}
}
