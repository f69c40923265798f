/*
 * Holds one scheduling line of a service call, stored as a row of the SCL6 table. A line is filled
 * either from a row dictionary or by querying SCL6 through the parent ServiceCall's BRAVOVO
 * connection, and that query needs the parent's ServiceCallID and a line number of 0 or more.
 * Public setters normalize and compare values, then call NotifyPropertyChanged, which sets dirty
 * and forwards the change to ServiceCall.OnSchedulingChanged. User fields are read lazily, and
 * changes inside them are relayed the same way.
 */
using TelviTix;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace BRAVOVO.Client
{
	[DataContract]
	public class ServiceCallScheduling : INotifyPropertyChanged, ISupportsUserFields
	{
		[DataMember]
		protected decimal? actualDuration;
		[DataMember]
		protected string address2;
		[DataMember]
		protected string address3;
		[DataMember]
		protected string addressName;
		[DataMember]
		protected string addressText;
		[DataMember]
		protected string addressType;
		[DataMember]
		protected BoAddressType? addressTypeBS;
		[DataMember]
		protected string block;
		[DataMember]
		protected string city;
		[DataMember]
		protected string country;
		[DataMember]
		protected string county;
		/// <summary>
		/// tNO defaults mean a new line is not shown in the calendar, not closed, not unscheduled
		/// and has no reminder.
		/// </summary>
		[DataMember]
		protected BoYesNoEnum displayInCalendar = BoYesNoEnum.tNO;
		/// <summary>
		/// Together with du_Minuts below, a new line lasts 15 minutes by default.
		/// </summary>
		[DataMember]
		protected decimal duration = 15;
		[DataMember]
		protected BoDurations durationType = BoDurations.du_Minuts;
		[DataMember]
		protected DateTime? endDate;
		[DataMember]
		protected DateTime? endTime;
		[DataMember]
		protected string globalLocNum;
		[DataMember]
		protected int handledBy;
		[DataMember]
		protected BoYesNoEnum isClosed = BoYesNoEnum.tNO;
		[DataMember]
		protected BoYesNoEnum isUnscheduled = BoYesNoEnum.tNO;
		/// <summary>
		/// -1 marks a line with no stored row, so Load and the UserFields getter never query SCL6
		/// for it.
		/// </summary>
		[DataMember]
		protected short lineNum = -1;
		[DataMember]
		protected int? location;
		[DataMember]
		protected string remark;
		[DataMember]
		protected BoYesNoEnum reminder = BoYesNoEnum.tNO;
		[DataMember]
		protected DateTime? reminderDate;
		[DataMember]
		protected decimal? reminderPeriod;
		[DataMember]
		protected BoYesNoEnum? reminderSent;
		[DataMember]
		protected DateTime? reminderTime;
		[DataMember]
		protected BoDurations? reminderType;
		[DataMember]
		protected string room;
		/// <summary>
		/// These defaults are taken at construction: today's date without a time, and the current
		/// time adjusted by Sb1Tools.FixSAPTime, as the StartTime setter does.
		/// </summary>
		[DataMember]
		protected DateTime startDate = DateTime.Now.Date;
		[DataMember]
		protected DateTime startTime = Sb1Tools.FixSAPTime(DateTime.Now);
		[DataMember]
		protected string state;
		[DataMember]
		protected string street;
		[DataMember]
		protected string streetNo;
		[DataMember]
		protected string taxOffice;
		[DataMember]
		protected int? technician;
		/// <summary>
		/// This field is serialized through the UserFields property. Assign it only through that
		/// property, so the change handler gets attached.
		/// </summary>
		protected UserFields userFields;
		[DataMember]
		protected string zipCode;
		/// <summary>
		/// True once a stored row has been read. It stays false after a copy, so a later Load can
		/// still run.
		/// </summary>
		[DataMember]
		protected bool loaded;
        /// <summary>
        /// Set by every change notification, including user field changes. Load never sets it.
        /// </summary>
        [DataMember]
        protected bool dirty;

        /// <summary>
        /// These tables turn the single-letter codes in SCL6 columns into enum values during Load.
        /// </summary>
        protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum>
        {
		    { "Y", BoYesNoEnum.tYES },
		    { "N", BoYesNoEnum.tNO },
		};

        protected static readonly Dictionary<string, BoAddressType> boAddressTypes = new Dictionary<string, BoAddressType>
        {
		    { "S", BoAddressType.bo_ShipTo },
		    { "B", BoAddressType.bo_BillTo },
		};

        protected static readonly Dictionary<string, BoDurations> boDurations = new Dictionary<string, BoDurations>
        {
		    { "M", BoDurations.du_Minuts },
		    { "H", BoDurations.du_Hours },
		    { "D", BoDurations.du_Days },
		};

        /// <summary>
        /// The parent call supplies the connection and ServiceCallID for reads and receives change
        /// events. It is null for a detached line.
        /// </summary>
        protected ServiceCall scl;

        /// <summary>
        /// Each setter stores the value and notifies only when it differs from the current one, so
        /// assigning an equal value raises no event and leaves dirty unchanged.
        /// </summary>
        public decimal? ActualDuration { get { return actualDuration; }
			set { if (value != actualDuration) { actualDuration = value; NotifyPropertyChanged(); } } }
		public string Address2 { get { return address2; }
			set { if (value != address2) { address2 = value; NotifyPropertyChanged(); } } }
		public string Address3 { get { return address3; }
			set { if (value != address3) { address3 = value; NotifyPropertyChanged(); } } }
		public string AddressName { get { return addressName; }
			set { if (value != addressName) { addressName = value; NotifyPropertyChanged(); } } }
		public string AddressText { get { return addressText; }
			set { if (value != addressText) { addressText = value; NotifyPropertyChanged(); } } }
		public String AddressType { get { return addressType; }
			set { if (value != addressType) { addressType = value; NotifyPropertyChanged(); } } }
		public BoAddressType? AddressTypeBS { get { return addressTypeBS; }
			set { if (value != addressTypeBS) { addressTypeBS = value; NotifyPropertyChanged(); } } }
		public string Block { get { return block; }
			set { if (value != block) { block = value; NotifyPropertyChanged(); } } }
		public string City { get { return city; }
			set { if (value != city) { city = value; NotifyPropertyChanged(); } } }
		public string Country { get { return country; }
			set { if (value != country) { country = value; NotifyPropertyChanged(); } } }
		public string County { get { return county; }
			set { if (value != county) { county = value; NotifyPropertyChanged(); } } }
		public BoYesNoEnum DisplayInCalendar { get { return displayInCalendar; }
			set { if (value != displayInCalendar) { displayInCalendar = value; NotifyPropertyChanged(); } } }
		public decimal Duration { get { return duration; }
			set { if (value != duration) { duration = value; NotifyPropertyChanged(); } } }
		public BoDurations DurationType { get { return durationType; }
			set { if (value != durationType) { durationType = value; NotifyPropertyChanged(); } } }
		public DateTime? EndDate { get { return endDate; }
			// The time part is dropped before comparing. Setting 10:00 and then 15:30 on the same
			// day therefore counts as no change.
			set { value = value?.Date; if (value != endDate) { endDate = value; NotifyPropertyChanged(); } } }
		public DateTime? EndTime { get { return endTime; }
			// The value passes through Sb1Tools.FixSAPTime before the comparison, so the stored
			// value and the equality test both use the adjusted time.
			set { value = Sb1Tools.FixSAPTime(value); if (value != endTime) { endTime = value; NotifyPropertyChanged(); } } }
		public string GlobalLocNum { get { return globalLocNum; }
			set { if (value != globalLocNum) { globalLocNum = value; NotifyPropertyChanged(); } } }
		public int HandledBy { get { return handledBy; }
			set { if (value != handledBy) { handledBy = value; NotifyPropertyChanged(); } } }
		public BoYesNoEnum IsClosed { get { return isClosed; }
			set { if (value != isClosed) { isClosed = value; NotifyPropertyChanged(); } } }
		public BoYesNoEnum IsUnscheduled { get { return isUnscheduled; }
			set { if (value != isUnscheduled) { isUnscheduled = value; NotifyPropertyChanged(); } } }
		/// <summary>
		/// LineNum, ReminderDate, ReminderSent and ReminderTime have no setter. Their fields change
		/// only through Load, and for lineNum also through the constructors and Copy.
		/// </summary>
		public short LineNum { get { return lineNum; } }
		public int? Location { get { return location; }
			set { if (value != location) { location = value; NotifyPropertyChanged(); } } }
		public string Remark { get { return remark; }
			set { if (value != remark) { remark = value; NotifyPropertyChanged(); } } }
		public BoYesNoEnum Reminder { get { return reminder; }
			set { if (value != reminder) { reminder = value; NotifyPropertyChanged(); } } }
		public DateTime? ReminderDate { get { return reminderDate; } }
		public decimal? ReminderPeriod { get { return reminderPeriod; }
			set { if (value != reminderPeriod) { reminderPeriod = value; NotifyPropertyChanged(); } } }
		public BoYesNoEnum? ReminderSent { get { return reminderSent; } }
		public DateTime? ReminderTime { get { return reminderTime; } }
		public BoDurations? ReminderType { get { return reminderType; }
			set { if (value != reminderType) { reminderType = value; NotifyPropertyChanged(); } } }
		public string Room { get { return room; }
			set { if (value != room) { room = value; NotifyPropertyChanged(); } } }
		public DateTime StartDate { get { return startDate; }
			set { value = value.Date; if (value != startDate) { startDate = value; NotifyPropertyChanged(); } } }
		public DateTime StartTime { get { return startTime; }
			set { value = Sb1Tools.FixSAPTime(value); if (value != startTime) { startTime = value; NotifyPropertyChanged(); } } }
		public string State { get { return state; }
			set { if (value != state) { state = value; NotifyPropertyChanged(); } } }
		public string Street { get { return street; }
			set { if (value != street) { street = value; NotifyPropertyChanged(); } } }
		public string StreetNo { get { return streetNo; }
			set { if (value != streetNo) { streetNo = value; NotifyPropertyChanged(); } } }
		public string TaxOffice { get { return taxOffice; }
			set { if (value != taxOffice) { taxOffice = value; NotifyPropertyChanged(); } } }
		public int? Technician { get { return technician; }
			set { if (value != technician) { technician = value; NotifyPropertyChanged(); } } }
		[DataMember]
		public UserFields UserFields { get {
                // The first read creates the collection and assigns it through the setter, which
                // attaches the handler. A stored line with a connected parent reads its values
                // from SCL6, keyed by ServiceCallID and Line; any other line gets an empty
                // UserFields. The result is cached, so later reads make no query.
                return userFields ?? (UserFields = (lineNum > -1 && scl?.BRAVOVO != null ? new UserFields(scl.BRAVOVO.UFDataRead("SCL6", new string[] { "SrcvCallID", "Line" }, new object[] { scl.ServiceCallID, lineNum })) : new UserFields()));
            }
            // Each change inside the collection is relayed as a change of this line. Setting null
            // clears the cache, and the next read builds a new collection.
            protected set { userFields = value; if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged; }
		}
		public string ZipCode { get { return zipCode; }
			set { if (value != zipCode) { zipCode = value; NotifyPropertyChanged(); } } }

		protected internal ServiceCall Scl {
            get { return scl; }
            // Attaching a parent runs Load, which reads the row only if the line is not loaded yet
            // and the parent has an BRAVOVO connection.
            set { scl = value; Load(false, false); }
		}

		public ServiceCallScheduling() { }
        /// <summary>
        /// Event subscriptions are not serialized, so the user field handler is attached again
        /// after deserialization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context) { if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged; }

        /// <summary>
        /// The row is read at once when scl has a connection. Otherwise the line stays unloaded and
        /// is read when Scl is next set.
        /// </summary>
        public ServiceCallScheduling(ServiceCall scl, short lineNum)
		{
            this.scl = scl;
            this.lineNum = lineNum;
			Load(false, false);
		}

		/// <summary>
		/// Fills the line from a row that has already been read, so no query runs, and marks the
		/// line as loaded.
		/// </summary>
		protected internal ServiceCallScheduling(ServiceCall scl, Dictionary<string, object> properties)
		{
            this.scl = scl;
			Load(properties, null, false);
		}

        /// <summary>
        /// Sets only the line number. Nothing is read until Scl is assigned.
        /// </summary>
        protected internal ServiceCallScheduling(short lineNum) => this.lineNum = lineNum;

		/// <summary>
		/// Writes the fields directly and bypasses the setters, so no change event fires and dirty
		/// keeps its value. Every key must be present, because the Dictionary indexer throws
		/// KeyNotFoundException on a missing one. A null userFields keeps the current collection.
		/// </summary>
		protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
		{
			actualDuration = properties["ActualDur"].ConvertValue<decimal?>();
			address2 = properties["Address2"].ConvertValue<string>();
			address3 = properties["Address3"].ConvertValue<string>();
			addressName = properties["AddressId"].ConvertValue<string>();
			addressText = properties["Address"].ConvertValue<string>();
			addressType = properties["AddrType"].ConvertValue<string>();
			addressTypeBS = properties["AddrTypeBS"].ConvertValue<string, BoAddressType>(boAddressTypes);
			block = properties["Block"].ConvertValue<string>();
			city = properties["City"].ConvertValue<string>();
			country = properties["Country"].ConvertValue<string>();
			county = properties["County"].ConvertValue<string>();
			displayInCalendar = properties["DisplInCal"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
			duration = properties["Duration"].ConvertValue<decimal>();
			durationType = properties["DurType"].ConvertValue2<string, BoDurations>(boDurations);
			endDate = properties["EndDate"].ConvertValue<DateTime?>();
			// Times arrive as integers and are converted by Sb1Tools.IntTime2DateTime. RemTime is
			// read as short?, while EndTime and StartTime are read as int? and int.
			endTime = Sb1Tools.IntTime2DateTime(properties["EndTime"].ConvertValue<int?>());
			globalLocNum = properties["GlblLocNum"].ConvertValue<string>();
			handledBy = properties["HandledBy"].ConvertValue<int>();
			isClosed = properties["Close"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
			isUnscheduled = properties["Unsched"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
			// This is a direct unboxing cast, so Line must be a boxed short; any other boxed type
			// throws InvalidCastException.
			lineNum = (short)properties["Line"];
			location = properties["Location"].ConvertValue<int?>();
			remark = properties["Remark"].ConvertValue<string>();
			reminder = properties["Reminder"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
			reminderDate = properties["RemDate"].ConvertValue<DateTime?>();
			reminderPeriod = properties["RemQty"].ConvertValue<decimal?>();
			reminderSent = properties["RemSent"].ConvertValue<string, BoYesNoEnum>(yesNoEnum);
			reminderTime = Sb1Tools.IntTime2DateTime(properties["RemTime"].ConvertValue<short?>());
			reminderType = properties["RemType"].ConvertValue<string, BoDurations>(boDurations);
			room = properties["Room"].ConvertValue<string>();
			startDate = properties["StartDate"].ConvertValue<DateTime>();
			startTime = Sb1Tools.IntTime2DateTime(properties["StartTime"].ConvertValue<int>());
			state = properties["State"].ConvertValue<string>();
			street = properties["Street"].ConvertValue<string>();
			streetNo = properties["StreetNo"].ConvertValue<string>();
			taxOffice = properties["TaxOffice"].ConvertValue<string>();
			technician = properties["Technician"].ConvertValue<int?>();
			if (userFields != null) UserFields = new UserFields(userFields);
			zipCode = properties["ZipCode"].ConvertValue<string>();
			// A copy leaves loaded false, so the line can still run Load once it is attached
			// elsewhere.
			loaded = !copy;
		}

        /// <summary>
        /// Returns true only when the parent has an BRAVOVO connection and the line is unloaded or
        /// force is set; otherwise nothing is read.
        /// </summary>
        protected bool Load(bool force, bool copy)
		{
			// force re-reads a line that has already been loaded. The non-short-circuit | gives
			// the same result as ||.
			if ((!loaded | force) && scl?.BRAVOVO != null)
			{
	            if (lineNum > -1)
				{
		            // User field values are fetched here only for a copy. Otherwise the UserFields
		            // getter reads them on first use.
		            Dictionary<string, object> item = scl.BRAVOVO.SapReadRow("SELECT ActualDur, Address2, Address3, AddressId, Address, AddrType, AddrTypeBS, Block, City, Country, County, DisplInCal, Duration, DurType, EndDate, EndTime, GlblLocNum, HandledBy, [Close], Unsched, Line, Location, Remark, Reminder, RemDate, RemQty, RemSent, RemTime, RemType, Room, StartDate, StartTime, State, Street, StreetNo, TaxOffice, Technician, ZipCode FROM SCL6 WHERE SrcvCallID = @srcvCallID AND Line = @line", new string[] { "@srcvCallID", "@line" }, new object[] { scl.ServiceCallID, lineNum });
					Load(item, copy ? scl.BRAVOVO.UFDataRead("SCL6", new string[] { "SrcvCallID", "Line" }, new object[] { scl.ServiceCallID, lineNum }) : null, copy);
				}
				else
				{
                    // For a new line, SCL6 user field definitions are filled in only when none are
                    // held, so values that are already present are kept.
                    if ((userFields?.Count ?? 0) == 0) UserFields = new UserFields(scl.BRAVOVO.UFDataGetDef("SCL6"));
				}
				return true;
			}
			else return false;
		}

        /// <summary>
        /// Reads line lineNum of call scl into this instance, then detaches it as a new unsaved
        /// line. Throws InvalidOperationException when scl has no BRAVOVO connection or this instance
        /// is already loaded, so call it on a fresh instance.
        /// </summary>
        public ServiceCallScheduling Copy(ServiceCall scl, short lineNum)
		{
            this.scl = scl;
            this.lineNum = lineNum;
            // Load(false, true) reads both the row and the user field values, and leaves loaded
            // false.
            if (!Load(false, true)) throw new InvalidOperationException();
            // After detaching, setting Scl runs Load with lineNum -1. That call keeps the copied
            // user fields unless they are empty, in which case it replaces them with the
            // definitions.
            this.lineNum = -1;
            this.scl = null;
			return this;
		}

        /// <summary>
        /// The copy is shallow: the clone shares the UserFields instance, the parent and the event
        /// subscribers with the original. The user field handler also stays bound to the original.
        /// </summary>
        public ServiceCallScheduling Clone() => (ServiceCallScheduling)MemberwiseClone();

        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The CallerMemberName default supplies the setter's property name, for example "City".
        /// Relayed user field changes pass their own name instead.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
            dirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            scl?.OnSchedulingChanged(new LineChangedEventArgs<ServiceCallScheduling>(this, propertyName));
		}
	}
}
