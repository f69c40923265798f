using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using TelviTix;
using static TelviTix.Tools;
using static DataAccess.DataTools;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
	/// <summary>
	/// Represents an address of a business partner: vendor, customer or lead.
	/// </summary>
	/// <remarks>
	/// Address is built exactly as in SAP SQL table CRD1, Billing addresses and Delivery addresses.
	/// </remarks>
	[DataContract]
	public class BPAddress : DataContractSerializable<BPAddress>, INotifyPropertyChanged, ISupportsUserFields
	{
		/// <summary>
		/// Maps CRD1 AdresType codes: S is ship-to, B is bill-to.
		/// </summary>
		protected static readonly Dictionary<string, BoAddressType> addressTypes = new Dictionary<string, BoAddressType>()
		{
			{ "S", BoAddressType.bo_ShipTo },
			{ "B", BoAddressType.bo_BillTo }
		};

		/// <summary>
		/// When set, the partner's BRAVOVO client and CardCode take precedence over any client argument
		/// and over bpCode.
		/// </summary>
		protected BusinessPartner crd;

		/// <summary>
		/// Default constructor. Required for object serialization.
		/// </summary>
		/// <remarks>The object is not fully initialized.</remarks>
		public BPAddress()
		{
			;
		}

		[OnDeserialized]
		protected void OnDeserializedMethod(StreamingContext context)
		{
			if (userFields != null)
				userFields.PropertyChanged += UserFields_PropertyChanged;
		}

		/// <summary>
		/// Create a new address object not bound to a B1 object.
		/// </summary>
		protected BPAddress(INonTransactableSb1Client bravovo)
		{
			// A new unbound address gets empty user fields built from the CRD1 definitions. rowNum
			// stays -1.
			UserFields = new UserFields(bravovo.UFDataGetDef("CRD1"));
		}

		/// <summary>
		/// Create a new address object not bound to a B1 object.
		/// </summary>
		/// <param name="bpCode">Business partner code.</param>
		/// <param name="rowNum">Address row number.</param>
		public BPAddress(INonTransactableSb1Client bravovo, string bpCode, int rowNum) : this()
		{
			this.bpCode = bpCode;
			this.rowNum = rowNum;

			// With copy false, Load does not read user fields, so they are read separately below.
			Load(false, false, bravovo);

			UserFields = new UserFields(bravovo.UFDataRead("CRD1", new[] { "CardCode", "LineNum" }, new object[] { bpCode, rowNum }));
		}

		/// <summary>
		/// Only the row number is stored. Nothing loads until Crd is assigned.
		/// </summary>
		protected internal BPAddress(int rowNum) : this()
		{
			this.rowNum = rowNum;
		}

		/// <summary>
		/// Create a new address object associated to a business partner object.
		/// </summary>
		/// <param name="crd">Business partner.</param>
		/// <param name="rowNum">Address row number.</param>
		public BPAddress(BusinessPartner crd, int rowNum) : this()
		{
			this.crd = crd;
			this.rowNum = rowNum;

			Load(false, false, null);
		}

		protected internal BPAddress(BusinessPartner crd, Dictionary<string, object> properties)
		{
			this.crd = crd;

			// CardCode and LineNum are cast, not converted, so the row must hold them as string
			// and int.
			Load(properties, null, false);
		}

		protected internal BusinessPartner Crd
		{
			get => crd; set
			{
				crd = value;
				// Not forced, so an address that is already loaded keeps its current values.
				Load(false, false, null);
			}
		}

		/// <summary>
		/// With copy true, bpCode and rowNum are kept and loaded stays false. A null userFields
		/// leaves the current user fields in place.
		/// </summary>
		protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
		{
			addressName = ConvertValue<string>(properties["Address"]);
			addressName2 = ConvertValue<string>(properties["Address2"]);
			addressName3 = ConvertValue<string>(properties["Address3"]);
			addressType = ConvertValue<string, BoAddressType>(properties["AdresType"], addressTypes); ;
			block = ConvertValue<string>(properties["Block"]);
			if (!copy)
				bpCode = (string)properties["CardCode"];
			buildingFloorRoom = ConvertValue<string>(properties["Building"]);
			city = ConvertValue<string>(properties["City"]);
			country = ConvertValue<string>(properties["Country"]);
			county = ConvertValue<string>(properties["County"]);
			federalTaxID = ConvertValue<string>(properties["LicTradNum"]);
			globalLocationNumber = ConvertValue<string>(properties["GlblLocNum"]);
			nationality = ConvertValue<string>(properties["Ntnlty"]);
			if (!copy)
				rowNum = (int)properties["LineNum"];
			state = ConvertValue<string>(properties["State"]);
			street = ConvertValue<string>(properties["Street"]);
			streetNo = ConvertValue<string>(properties["StreetNo"]);
			taxCode = ConvertValue<string>(properties["TaxCode"]);
			taxOffice = ConvertValue<string>(properties["TaxOffice"]);
			typeOfAddress = ConvertValue<string>(properties["AddrType"]);
			if (userFields != null)
				UserFields = new UserFields(userFields);
			zipCode = ConvertValue<string>(properties["ZipCode"]);

			// A copy is not tied to its source row, so a later unforced Load can still read.
			loaded = !copy;
		}

		protected bool Load(bool force, bool copy, INonTransactableSb1Client bravovo)
		{
			// | binds tighter than &&. The partner's client wins over the bravovo argument, and with
			// no client at all nothing loads.
			if (!loaded | force && (crd?.BRAVOVO ?? bravovo) != null)
			{
				// Without a valid row and partner code there is nothing to query. Instead, adopt
				// the partner's code and make sure user-field definitions exist.
				if (rowNum > -1 && !string.IsNullOrEmpty(crd?.CardCode ?? bpCode))
				{
					Dictionary<string, object> properties = (crd?.BRAVOVO ?? bravovo).SapReadRow(
						"SELECT Address, Address2, Address3, AdresType, Block, CardCode, Building, City, Country, County, LicTradNum, GlblLocNum, Ntnlty, LineNum, State, Street, StreetNo, TaxCode, TaxOffice, AddrType, ZipCode FROM CRD1 WHERE CardCode = @cardCode AND LineNum = @lineNum",
						new[] { "@cardCode", "@lineNum" }, new object[] { crd?.CardCode ?? bpCode, rowNum });

					// User fields are read here only when copying. Otherwise the constructor or
					// the lazy UserFields getter reads them.
					Load(properties, copy ? (crd?.BRAVOVO ?? bravovo).UFDataRead("CRD1", new[] { "CardCode", "LineNum" }, new object[] { crd?.CardCode ?? BPCode, rowNum }) : null, copy);
				}
				else
				{
					bpCode = crd?.CardCode ?? bpCode;

					if ((userFields?.Count ?? 0) == 0)
						UserFields = new UserFields((crd?.BRAVOVO ?? bravovo).UFDataGetDef("CRD1"));
				}

				// Returns true even when no row was queried.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shallow copy: crd, the UserFields instance and the PropertyChanged subscribers are
		/// shared with the original.
		/// </summary>
		public BPAddress Clone() => (BPAddress)MemberwiseClone();

		/// <summary>
		/// Copy an address from another business partner address.
		/// </summary>
		/// <param name="bravovo">BRAVOVO object.</param>
		/// <param name="bpCode">Business partner code.</param>
		/// <param name="rowNum">Address row number.</param>
		/// <returns>A copy of another address.</returns>
		public BPAddress Copy(INonTransactableSb1Client bravovo, string bpCode, int rowNum)
		{
			// The source key is set only for the read and then cleared, so the result is unbound
			// and RowNum can be assigned later. This works only while the address is not loaded.
			// Otherwise Load returns false and this throws.
			this.bpCode = bpCode;
			this.rowNum = rowNum;

			BusinessPartner owner = crd;
			crd = null;
			bool read;
			try
			{
				read = Load(false, true, bravovo);
			}
			finally
			{
				crd = owner;
			}

			if (!read)
				throw new InvalidOperationException();

			this.bpCode = null;
			this.rowNum = -1;

			return this;
		}

		/// <summary>
		/// Copy an address from another business partner address.
		/// </summary>
		/// <param name="crd">Business partner.</param>
		/// <param name="rowNum">Address row number.</param>
		/// <returns>A copy of another address.</returns>
		public BPAddress Copy(BusinessPartner crd, int rowNum)
		{
			// crd must not be null. Its client is passed to Load for the read.
			bpCode = crd.CardCode;
			this.rowNum = rowNum;

			BusinessPartner owner = this.crd;
			this.crd = null;
			bool read;
			try
			{
				read = Load(false, true, crd.BRAVOVO);
			}
			finally
			{
				this.crd = owner;
			}

			if (!read)
				throw new InvalidOperationException();

			bpCode = null;
			this.rowNum = -1;

			return this;
		}

		[DataMember]
		protected string addressName;

		/// <summary>
		/// Address name.
		/// </summary>
		public string AddressName { get => addressName; set { if (value != addressName) { addressName = value; NotifyPropertyChanged(nameof(AddressName)); } } }

		[DataMember]
		protected string addressName2;

		/// <summary>
		/// Address name 2.
		/// </summary>
		public string AddressName2 { get => addressName2; set { if (value != addressName2) { addressName2 = value; NotifyPropertyChanged(nameof(AddressName2)); } } }

		[DataMember]
		protected string addressName3;

		/// <summary>
		/// Address name 3.
		/// </summary>
		public string AddressName3 { get => addressName3; set { if (value != addressName3) { addressName3 = value; NotifyPropertyChanged(nameof(AddressName3)); } } }

		[DataMember]
		protected BoAddressType? addressType;

		/// <summary>
		/// Business partners address type.
		/// </summary>
		public BoAddressType? AddressType
		{
			get => addressType; set
			{
				if (value != addressType)
				{
					addressType = value;
					NotifyPropertyChanged(nameof(AddressType));
				}
			}
		}

		[DataMember]
		protected string block;

		/// <summary>
		/// Borough.
		/// </summary>
		public string Block
		{
			get => block; set
			{
				if (value != block)
				{
					block = value;
					NotifyPropertyChanged(nameof(Block));
				}
			}
		}

		[DataMember]
		protected string bpCode;

		/// <summary>
		/// Business partner code.
		/// </summary>
		public string BPCode => bpCode;

		[DataMember]
		protected string buildingFloorRoom;

		/// <summary>
		/// Building code.
		/// </summary>
		public string BuildingFloorRoom { get => buildingFloorRoom; set { if (value != buildingFloorRoom) { buildingFloorRoom = value; NotifyPropertyChanged(nameof(BuildingFloorRoom)); } } }

		[DataMember]
		protected string city;

		/// <summary>
		/// City.
		/// </summary>
		public string City { get => city; set { if (value != city) { city = value; NotifyPropertyChanged(nameof(City)); } } }

		[DataMember]
		protected string country;

		/// <summary>
		/// Country.
		/// </summary>
		public string Country { get => country; set { if (value != country) { country = value; NotifyPropertyChanged(nameof(Country)); } } }

		[DataMember]
		protected string county;

		/// <summary>
		/// County.
		/// </summary>
		public string County { get => county; set { if (value != county) { county = value; NotifyPropertyChanged(nameof(County)); } } }

		[DataMember]
		protected string federalTaxID;

		/// <summary>
		/// Federal tax ID.
		/// </summary>
		public string FederalTaxID { get => federalTaxID; set { if (value != federalTaxID) { federalTaxID = value; NotifyPropertyChanged(nameof(FederalTaxID)); } } }

		[DataMember]
		protected string globalLocationNumber;

		/// <summary>
		/// GLN Number.
		/// </summary>
		public string GlobalLocationNumber { get => globalLocationNumber; set { if (value != globalLocationNumber) { globalLocationNumber = value; NotifyPropertyChanged(nameof(GlobalLocationNumber)); } } }

		[DataMember]
		protected string nationality;

		/// <summary>
		/// Nationality.
		/// </summary>
		public string Nationality { get => nationality; set { if (value != nationality) { nationality = value; NotifyPropertyChanged(nameof(Nationality)); } } }

		[DataMember]
		protected int rowNum = -1;

		/// <summary>
		/// Row number.
		/// </summary>
		public int RowNum
		{
			// The row number can be set only once, while it is negative. The forced reload goes
			// through crd only, so without a partner nothing loads. Changing a non-negative row
			// throws InvalidOperationException.
			get => rowNum; protected internal set
			{
				if (value != rowNum)
				{
					if (rowNum < 0)
					{
						rowNum = value;
						Load(true, false, null);
					}
					else
						throw new InvalidOperationException();
				}
			}
		}

		[DataMember]
		protected string state;

		/// <summary>
		/// State.
		/// </summary>
		public string State { get => state; set { if (value != state) { state = value; NotifyPropertyChanged(nameof(State)); } } }

		[DataMember]
		protected string street;

		/// <summary>
		/// Street.
		/// </summary>
		public string Street { get => street; set { if (value != street) { street = value; NotifyPropertyChanged(nameof(Street)); } } }

		[DataMember]
		protected string streetNo;

		/// <summary>
		/// Street Number.
		/// </summary>
		public string StreetNo { get => streetNo; set { if (value != streetNo) { streetNo = value; NotifyPropertyChanged(nameof(StreetNo)); } } }

		[DataMember]
		protected string taxCode;

		/// <summary>
		/// Tax code.
		/// </summary>
		public string TaxCode { get => taxCode; set { if (value != taxCode) { taxCode = value; NotifyPropertyChanged(nameof(TaxCode)); } } }

		[DataMember]
		protected string taxOffice;

		/// <summary>
		/// Tax office.
		/// </summary>
		public string TaxOffice { get => taxOffice; set { if (value != taxOffice) { taxOffice = value; NotifyPropertyChanged(nameof(TaxOffice)); } } }

		[DataMember]
		protected string typeOfAddress;

		/// <summary>
		/// Type of address.
		/// </summary>
		public string TypeOfAddress { get => typeOfAddress; set { if (value != typeOfAddress) { typeOfAddress = value; NotifyPropertyChanged(nameof(TypeOfAddress)); } } }

		protected UserFields userFields;

		/// <summary>
		/// User-defined fields.
		/// </summary>
		[DataMember]
		public UserFields UserFields
		{
			get
			{
				// Lazy: when bound to a partner row, the user fields are read through crd.BRAVOVO.
				// Otherwise an empty set is used.
				if (userFields == null)
					UserFields = rowNum > -1 && !string.IsNullOrEmpty(crd?.CardCode) ? new UserFields(crd.BRAVOVO.UFDataRead("CRD1", new[] { "CardCode", "LineNum" }, new object[] { crd.CardCode, rowNum })) : new UserFields();

				return userFields;
			}
			protected set
			{
				userFields = value;

				// Subscribing here lets a user-field edit raise PropertyChanged on the address.
				if (userFields != null)
					userFields.PropertyChanged += UserFields_PropertyChanged;
			}
		}

		[DataMember]
		protected string zipCode;

		/// <summary>
		/// Zip.
		/// </summary>
		public string ZipCode { get => zipCode; set { if (value != zipCode) { zipCode = value; NotifyPropertyChanged(nameof(ZipCode)); } } }

		/// <summary>
		/// Forwards the user field's own name as the property name, which also marks the address
		/// dirty.
		/// </summary>
		protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

		/// <summary>
		/// Serialized, so a deserialized address does not reload unless forced.
		/// </summary>
		[DataMember]
		protected bool loaded;

		[DataMember]
		protected bool dirty;

		/// <summary>
		/// Fires when control value has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			// Set on every notification, including those forwarded from user fields, and never
			// cleared in this class.
			dirty = true;

			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			// The owning partner is told after the address's own listeners.
			crd?.OnAddressChanged(new LineChangedEventArgs<BPAddress>(this, propertyName));
		}
	}
}
