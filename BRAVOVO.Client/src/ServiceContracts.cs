using System;

namespace BRAVOVO.Client
{
	public class ServiceContracts: BobCollection<ServiceContract, int, ServiceContractParameters>
	{
		/// <summary>
		/// Column list for OCTR rows. Filters from ServiceContractParameters match these column
		/// names.
		/// </summary>
		protected internal static string BaseQuery = "SELECT AtcEntry, CntctCode, ContractID, CntrcTmplt, CntrcType, CstmrCode, CstmrName, " +
			"Descriptio, duration, EndDate, FriEnabled, FriEnd, FriStart, InclHldays, InclWork, InclParts, InclTravel, MonEnabled, MonEnd, MonStart, " +
			"Owner, Remarks2, RemindVal, RemindUnit, Renewal, ResponsVal, ResponsUnt, ResponseV, ResponseU, SatEnabled, SatEnd, SatStart, BPType, SrvcType, " +
			"StartDate, Status, SunEnabled, SunEnd, SunStrart, Remarks1, TermDate, ThuEnabled, ThuEnd, ThuStart, TueEnabled, TueEnd, TueStart, WedEnabled, WedEnd, WedStart " +
			"FROM OCTR";

		protected internal ServiceContracts(INonTransactableSb1Client bravovo) : base(bravovo, BaseQuery) { }

		/// <summary>Adds the ServiceContract to the underlying collection and data context/store</summary>
		/// <param name="ctrData">The record to add</param>
		/// <returns>The contractID for the added ServiceContract.</returns>
		public override int Add(ServiceContract ctrData) => bravovo.CtrAdd(ctrData);

		/// <summary>Updates the ServiceContract in the underlying data store</summary>
		/// <param name="ctrData">The ServiceContract to be saved.</param>
		public override void Update(ServiceContract ctrData) => bravovo.CtrUpdate(ctrData);

		public override ServiceContract this[int contractID]
		{
			// Each access reads the contract from the store again, so callers get no cached copy.
			get => bravovo.CtrGet(contractID).Resolve();
		}

		/// <summary>
		/// Removing contracts by ID is not offered and always throws.
		/// </summary>
		public override void Remove(int contractID) => throw new NotSupportedException();
	}
}
