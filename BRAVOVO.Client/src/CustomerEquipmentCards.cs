/*
 * Exposes customer equipment cards as a collection keyed by an int card number. Add, update and
 * lookup are passed on to the client's Ins calls, and removal is refused. The base query selects a
 * fixed column list from OINS. The parameters class ties each filter property to one of those
 * columns through a QueryParameter attribute.
 */
using DataAccess;
using Fl;
using System;
using static Fl.Class1;

namespace BRAVOVO.Client
{
	public class CustomerEquipmentCards : BobCollection<CustomerEquipmentCard, int, CustomerEquipmentCardParameters>
	{
		/// <summary>
		/// The client and BaseQuery go to the base constructor. Because the constructor is
		/// protected internal, only code in this assembly or a derived type can create an instance.
		/// </summary>
		protected internal CustomerEquipmentCards(INonTransactableSb1Client bravovo)
			: base(bravovo, BaseQuery)
		{
		}

		/// <summary>
		/// The int that InsAdd returns is passed back as the key of the new card.
		/// </summary>
		public override int Add(CustomerEquipmentCard insData) => bravovo.InsAdd(insData);

		public override void Update(CustomerEquipmentCard insData) => bravovo.InsUpdate(insData);

		/// <summary>
		/// The indexer calls InsGet with the card number and returns whatever Resolve produces from
		/// that result.
		/// </summary>
		public override CustomerEquipmentCard this[int equipmentCardNum]
		=> bravovo.InsGet(equipmentCardNum).Resolve();

		/// <summary>
		/// Removal is not offered for equipment cards, so this always throws and makes no call to
		/// the client.
		/// </summary>
		public override void Remove(int equipmentCardNum)
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// BaseQuery is static and not readonly, and the constructor reads it each time an instance
		/// is built. Every column named in the QueryParameter attributes below appears in this
		/// select list.
		/// </summary>
		protected internal static string BaseQuery = @"SELECT AtcEntry, block, Building, city, contactCod, cntctPhone, country, county, customer, custmrName, technician, territory, delivery, dlvryDate, deliveryNo, directCsmr, drctCsmNam, insID, instLction, internalSN, invoice, invoiceNum, itemCode, itemName, manufSN, repByIns, replcIns, BPType, State, status, street, zip FROM OINS";
	}

	/// <summary>
	/// Each property names its column in its attribute. Country, BPType and status pass
	/// QueryOperator.StartsWith, and the others take the attribute's default operator.
	/// </summary>
	public class CustomerEquipmentCardParameters
	{
		[QueryParameter("contactCod")]
		public int? ContactEmployeeCode { get; set; }
		[QueryParameter("customer")]
		public string CustomerCode { get; set; }
		[QueryParameter("custmrName")]
		public string CustomerName { get; set; }
		[QueryParameter("country", QueryOperator.StartsWith)]
		public string CountryCode { get; set; }
		[QueryParameter("technician")]
		public int? DefaultTechnician { get; set; }
		[QueryParameter("delivery")]
		public int? DeliveryCode { get; set; }
		[QueryParameter("directCsmr")]
		public string DirectCustomerCode { get; set; }
		[QueryParameter("drctCsmNam")]
		public string DirectCustomerName { get; set; }
		/// <summary>
		/// EquipmentCardNum, on the insID column, is the only property whose attribute is given a
		/// boolean second argument.
		/// </summary>
		[QueryParameter("insID", true)]
		public int? EquipmentCardNum { get; set; }
		[QueryParameter("instLction")]
		public string InstallLocation { get; set; }
		[QueryParameter("internalSN")]
		public string InternalSerialNum { get; set; }
		[QueryParameter("invoice")]
		public int? InvoiceCode { get; set; }
		[QueryParameter("itemCode")]
		public string ItemCode { get; set; }
		[QueryParameter("itemName")]
		public string ItemDescription { get; set; }
		[QueryParameter("manufSN")]
		public string ManufacturerSerialNum { get; set; }
		[QueryParameter("repByIns")]
		public int? ReplacedBySN { get; set; }
		[QueryParameter("replcIns")]
		public int? ReplaceSN { get; set; }
		[QueryParameter("BPType", QueryOperator.StartsWith)]
		public string ServiceBPType { get; set; }
		[QueryParameter("status", QueryOperator.StartsWith)]
		public string StatusOfSerialNumber { get; set; }
	}
}
