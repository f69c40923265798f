/*
 * Holds a service contract's lines, keeps each line's Ctr pointing at the parent, and puts the
 * LineNum of stored lines that are removed, replaced or cleared into deleted. The constructor that
 * takes a contract reads its CTR1 rows only when ContractID is positive. It then sets Ctr, which
 * assigns the parent to the loaded lines and starts handling later changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace BRAVOVO.Client
{
	[Serializable]
	public class ServiceContractLines: ObservableCollection<ServiceContractLine>
	{
		/// <summary>
		/// Lines whose LineNum is -1 or less are never recorded here.
		/// </summary>
		protected List<int> deleted = new List<int>();
		[NonSerialized]
		protected ServiceContract ctr = null;

		protected internal ServiceContract Ctr
		{
			get => ctr;
			set
			{
				// Lines added before Ctr is first set, as in the constructor, get their parent
				// from the loop below, not from the handler.
				if (value != ctr)
				{
					ctr = value;
					CollectionChanged += OnCollectionChanged;
					foreach (var line in this)
						line.Ctr = ctr;
				}
			}
		}

		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Added, moved or replaced lines take the current ctr, which is null until Ctr has
			// been set.
			if (new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Move, NotifyCollectionChangedAction.Replace }.Contains(e.Action))
			{
				foreach (ServiceContractLine line in e.NewItems)
					line.Ctr = ctr;
			}
			if (e.OldItems != null && new[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }.Contains(e.Action))
			{
				// Reset normally carries no OldItems, so deletions from a Clear are recorded in
				// ClearItems instead.
				foreach (ServiceContractLine line in e.OldItems)
					if (line.LineNum > -1)
						deleted.Add(line.LineNum);
			}
		}

		protected override void ClearItems()
		{
			foreach (var line in this)
				if (line.LineNum > -1)
					deleted.Add(line.LineNum);
			base.ClearItems();
		}

		public ServiceContractLines() { }

		protected internal ServiceContractLines(ServiceContract ctr)
		{
			if (ctr.ContractID > 0)
			{
				string queryForLines = "SELECT EndDate, InternalSN, ItemCode, ItemGroup, ItmGrpName, ItemName, Line, ManufSN, StartDate, TermDate " +
					"FROM CTR1 WHERE ContractID = @contractID";

				foreach (var row in ctr.BRAVOVO.SapReadTable(queryForLines, new[] {"@contractID"}, new object[] { ctr.ContractID }))
					Add(new ServiceContractLine(ctr, row));
			}

			Ctr = ctr;
		}

		/// <summary>Creates a <see cref="ServiceContractLine"/> instance with its <see cref="ServiceContractLine.Ctr"/> assigned to this parent <see cref="ServiceContract"/> instance</summary>
		public virtual ServiceContractLine Add()
		{
			// The new line gets its Ctr through OnCollectionChanged, so only once Ctr has been
			// set.
			var item = new ServiceContractLine();
			base.Add(item);
			return item;
		}

		/// <summary>Assigns <see cref="ServiceContractLine.Ctr"/> to this parent <see cref="ServiceContract"/> for tracking purposes</summary>
		/// <returns>Returns the <paramref name="item"/> for chaining</returns>
		public virtual ServiceContractLine Add(ServiceContractLine item)
		{
			base.Add(item);
			return item;
		}
	}
}
