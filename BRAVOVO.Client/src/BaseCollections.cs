/*
 * Keeps the lines of a journal entry in an observable collection that binds each line to its entry
 * and records the Line_ID of every stored line that is removed. It also supplies a generic base
 * for object collections that turn a parameter object into a WHERE filter, page the query through
 * the client and build each item from a row by reflection. LineChangedEventArgs carries a changed
 * line and the name of its property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DataAccess;
using TelviTix;

namespace BRAVOVO.Client
{
	#region JournalEntryLine

	[Serializable]
	public class JournalEntryLines : System.Collections.ObjectModel.ObservableCollection<JournalEntryLine>
	{
		/// <summary>
		/// Filled by OnCollectionChanged and ClearItems; entries are only ever appended here.
		/// </summary>
		protected List<int> deleted = new List<int>();
		/// <summary>
		/// Not serialized, so a deserialized collection has no entry until Jdt is assigned again.
		/// </summary>
		[NonSerialized]
		protected JournalEntry jdt = null;

		public JournalEntryLines()
		{ }
		/// <summary>
		/// An entry with JdtNum of zero or less starts empty; otherwise every JDT1 row of that
		/// TransID is added in Line_ID order. Jdt is set last, so the change handler is not yet
		/// hooked while loading and the setter then binds all loaded lines at once.
		/// </summary>
		protected internal JournalEntryLines(JournalEntry jdt)
		{
			if (jdt.JdtNum > 0)
				foreach (var line in jdt.BRAVOVO.SapReadTable("SELECT Account, Ref3Line, BaseSum, PayBlckRef, BPLID, BPLName, CheckAbs, ContraAct, ProfitCode, OcrCode2, OcrCode3, OcrCode4, OcrCode5, Credit, SYSCred, Debit, SYSDeb, DocArr, DocLine, DueDate, EquVatSum, ExTransId, FCCredit, FCCurrency, FCDebit, LicTradNum, GrossValue, LineMemo, PayBlock, Ordered, Project, Ref1, Ref2, ShortName, SYSBaseSum, SYSEquSum, SYSTVat, SYSVatSum, TaxCode, TaxDate, VatGroup, TaxPostAcc, TotalVat, VatAmount, VatDate, VatLine, VatRegNum, WTLiable, WTLine FROM JDT1 WHERE TransID = @transID ORDER BY Line_ID", new string[]{"@transID"}, new object[]{ jdt.JdtNum }))
					Add(new JournalEntryLine(jdt, line));
			Jdt = jdt;
		}

		/// <summary>
		/// Only a different entry is taken: it is stored, the change handler is hooked and every
		/// current line is pointed at it. Assigning the same entry again does nothing.
		/// </summary>
		protected internal JournalEntry Jdt { get { return jdt; } set { if (value != jdt) { jdt = value; CollectionChanged += OnCollectionChanged; foreach (JournalEntryLine j in this) j.Jdt = jdt; } } }
		protected virtual void OnCollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Added, moved or replaced lines are bound to the current entry. Removed lines with a
			// Line_ID of zero or more are recorded in deleted, so lines never stored (Line_ID -1)
			// leave no trace. A Reset from Clear carries no OldItems; ClearItems records those lines.
			if(new[]{System.Collections.Specialized.NotifyCollectionChangedAction.Add, System.Collections.Specialized.NotifyCollectionChangedAction.Move, System.Collections.Specialized.NotifyCollectionChangedAction.Replace}.Contains(e.Action))
				foreach (JournalEntryLine j in e.NewItems) j.Jdt = jdt;
			if(e.OldItems!=null && new[]{System.Collections.Specialized.NotifyCollectionChangedAction.Remove, System.Collections.Specialized.NotifyCollectionChangedAction.Replace, System.Collections.Specialized.NotifyCollectionChangedAction.Reset}.Contains(e.Action))
				foreach (JournalEntryLine j in e.OldItems) if (j.Line_ID>-1) deleted.Add(j.Line_ID);
		}

		/// <summary>
		/// Clear raises a Reset without OldItems, so stored lines are recorded here before the base
		/// empties the list.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (JournalEntryLine j in this) if (j.Line_ID>-1) deleted.Add(j.Line_ID);
			base.ClearItems();
		}

		/// <summary>
		/// Creates a blank line and adds it through the normal path so the change handler can bind
		/// it, then returns it for filling in.
		/// </summary>
		public virtual JournalEntryLine Add()
		{
			JournalEntryLine item = new JournalEntryLine();
			base.Add(item);
			return item;
		}

		/// <summary>
		/// Hides the base Add so callers get the added line back.
		/// </summary>
		public virtual new JournalEntryLine Add(JournalEntryLine item)
		{
			base.Add(item);
			return item;
		}
	}

	#endregion

	#region Bob Collection

	/// <summary>
	/// Derived classes supply add, update, lookup and remove by TKey; this base supplies querying
	/// with a TParam object.
	/// </summary>
	public abstract class BobCollection<TBob, TKey, TParam>
	{
		protected internal readonly INonTransactableSb1Client bravovo;
		protected internal string baseQuery;
		/// <summary>
		/// Looked up on the first Convert call and reused for every later row.
		/// </summary>
		protected ConstructorInfo constructor = null;

		# region Constructors

		protected internal BobCollection()
		{ }
		protected internal BobCollection(INonTransactableSb1Client bravovo, string baseQuery)
		{
			this.bravovo = bravovo;
			this.baseQuery = baseQuery;
		}
		#endregion

		#region Private and Protected Methods
		/// <summary>
		/// Runs as an iterator, so parsing happens only when enumeration starts. Parse in Inclusive
		/// mode yields the filter, parameter names and values and a default sort key, which fills
		/// paging.SortKey only when the caller left it empty.
		/// </summary>
		protected virtual IEnumerable<TBob> Query(string query, SqlPaging paging, TParam parameters)
		{
			ParameterParsing.Parse(parameters, ParameterParsing.Mode.Inclusive, out string filter, out List<string> names, out List<object> values, out string defaultSortKey);
			if (string.IsNullOrEmpty(paging.SortKey))
				paging.SortKey = defaultSortKey;
			foreach (var i in Query(query, paging, filter, names?.ToArray(), values?.ToArray()))
				yield return i;
		}
		/// <summary>
		/// A null filter leaves the query as is; otherwise " WHERE " and the filter are appended
		/// before paging, so the query must not already end in a WHERE clause. Each row goes
		/// through Convert.
		/// </summary>
		protected virtual IEnumerable<TBob> Query(string query, SqlPaging paging, string filter, string[] names, object[] values) => bravovo.ReadTable(paging.PaginateQuery(query + (filter == null ? "" : " WHERE " + filter)), names, values).Convert<Dictionary<string, object>, TBob>(Convert);

		/// <summary>
		/// TBob must declare a non-public instance constructor taking the client and the row
		/// dictionary; it is invoked with this collection's client for each row.
		/// </summary>
		protected virtual TBob Convert(Dictionary<string, object> row) => (TBob)(constructor ?? (constructor = typeof(TBob).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(INonTransactableSb1Client), typeof(Dictionary<string,object>) }, null))).Invoke(new object[] { bravovo, row });
		#endregion

		#region Abstract Methods
		public abstract TKey Add(TBob data);
		public abstract void Update(TBob data);
		public abstract TBob this[TKey id] { get; }
		public abstract void Remove(TKey id);
		#endregion

		#region Public Methods
		public virtual IEnumerable<TBob> Query(SqlPaging paging, TParam parameters) => Query(baseQuery, paging, parameters);
		#endregion
	}

	#endregion

	#region LineChangedEvent

	/// <summary>
	/// Setters are protected, so handlers can read but not change the source and property name.
	/// </summary>
	public class LineChangedEventArgs<T> : EventArgs
	{
		public LineChangedEventArgs(T source, string propertyName)
		{
			Source = source;
			PropertyName = propertyName;
		}

		public T Source { get; protected set; }

		public string PropertyName { get; protected set; }
	}

	#endregion
}
