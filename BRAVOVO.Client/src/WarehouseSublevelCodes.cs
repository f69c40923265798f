/*
 * Exposes warehouse sublevel codes as a collection keyed by AbsEntry. Add, update, lookup and
 * delete are passed to the client's Bsl calls, and the base query selects four columns from OBSL.
 */
using DataAccess;
using Fl;
using static Fl.Class1;

namespace BRAVOVO.Client
{
	public class WarehouseSublevelCodes : BobCollection<WarehouseSublevelCode, int, WarehouseSublevelCodeParameters>
	{
		protected internal WarehouseSublevelCodes(INonTransactableSb1Client bravovo)
			: base(bravovo, BaseQuery)
		{
		}

		public override int Add(WarehouseSublevelCode bslData) => bravovo.BslAdd(bslData);
		public override void Update(WarehouseSublevelCode bslData) => bravovo.BslUpdate(bslData);
		public override WarehouseSublevelCode this[int absEntry] => bravovo.BslGet(absEntry).Resolve();

		public override void Remove(int absEntry)
		{
			// Deletion is supported for this collection and goes straight to BslDelete with the
			// same key the indexer uses.
			bravovo.BslDelete(absEntry);
		}

		protected internal static string BaseQuery = @"SELECT AbsEntry, FldAbs, SLCode, Descr FROM OBSL";
	}

	/// <summary>
	/// This parameters type declares no properties, so it offers no filter fields.
	/// </summary>
	public class WarehouseSublevelCodeParameters
	{
		public WarehouseSublevelCodeParameters()
		{
		}
	}
}
