using System;
using System.Collections.Generic;
using DataAccess;
using TelviTix;
using BRAVOVO.Client.Models;

using INonTS = BRAVOVO.Client.INonTransactableSb1Client;

namespace BRAVOVO.Client.Models
{
	/// <summary>
	/// Represents an activity
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public class Contact: BobWUsrFldsNAtch<Contact, int>, ICloneable<Contact>, System.ICloneable
	{
		/// <summary>
		/// The name of the underlying table
		/// </summary>
		public const string TableName = "OCLG";


		/// <summary>
		/// The cached query
		/// </summary>
		protected static string Query;

		/// <summary>
		/// Fixed (at least for while the object is not modified by some other way) version of the object's fields
		/// </summary>
		protected static Dictionary<string, Field> Fields;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fields">The fields definitions</param>
		/// <param name="dataRow">The data that contrucs the base object</param>
		/// <param name="attachments">The attachments</param>
		public Contact(Dictionary<string, Field> fields, Dictionary<string, object> dataRow, Attachments attachments)
			: base(Query = Query ?? GetFullQuery(TableName, fields, true), fields, dataRow, attachments)
		{ }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fields">The fields definitions</param>
		/// <param name="data">The data that contrucs the base object</param>
		/// <param name="userFields">User fields</param>
		/// <param name="attachments">The attachments</param>
		public Contact(Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields,
			Attachments attachments)
			: base(Query = Query ?? GetFullQuery(TableName, fields, true), fields, data, userFields, attachments)
		{ }

		/// <summary>
		/// Load data from the database
		/// </summary>
		/// <param name="fields">The fields definitions</param>
		/// <param name="sqlDB">An sql db</param>
		/// <param name="activityCode">Code of the activity to be loaded</param>
		public Contact(Dictionary<string, Field> fields, ISqlDataSource sqlDB, int activityCode)
			: base(Query = Query ?? GetFullQuery(TableName, fields, true), fields, sqlDB, activityCode)
		{ }
		
		/// <summary>
		/// Construct an empty object
		/// </summary>
		/// <param name="fields">The fields definitions</param>
		public Contact(Dictionary<string, Field> fields)
			: base(Query = Query ?? GetFullQuery(TableName, fields, true), fields)
		{ }

		#region Properties
		/// <summary>
		/// Activity
		/// </summary>
		[QueryParameter("CASE Action WHEN 'C' THEN 0/*cn_Conversation*/ WHEN 'M' THEN 1/*cn_Meeting*/ WHEN 'T' THEN 2/*cn_Task*/ WHEN 'N' THEN 3/*cn_Other*/ WHEN 'E' THEN 4/*cn_Note*/ WHEN 'P' THEN 5/*cn_Campaign*/ END")]
		public BoActivities? Activity
		{
			// The query turns the one-letter Action code into the enum number through CASE; a code
			// outside C, M, T, N, E, P reads as null.
			get => GetProperty<BoActivities?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// ActivityCode, read only
		/// </summary>
		[QueryParameter("ClgCode", true)]
		public int? ActivityCode => GetProperty<int?>();

		/// <summary>
		/// ActivityDate
		/// </summary>
		[QueryParameter("CntctDate")]
		public DateTime? ActivityDate
		{
			get => GetProperty<DateTime?>();
			// Only the date part is stored; a time of day set here is dropped, so 14:30 on a given
			// day reads back as midnight of that day.
			set => SetProperty(value?.Date);
		}

		/// <summary>
		/// ActivityTime
		/// </summary>
		[QueryParameter("CntctTime")]
		public TimeSpan? ActivityTime
		{
			// The column holds the time as an integer, and Sb1Tools converts it to and from a
			// TimeSpan; a null column gives whatever IntTime2TimeSpan returns for null.
			get => Sb1Tools.IntTime2TimeSpan(GetProperty<int?>());
			// Stored through TimeSpan2IntTime, so any part of the value the integer format cannot
			// hold is not kept.
			set => SetProperty(Sb1Tools.TimeSpan2IntTime(value));
		}

		/// <summary>
		/// ActivityType, creating new type is not supported
		/// </summary>
		[QueryParameter("CntctType")]
		public short? ActivityType
		{
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// AddressName
		/// </summary>
		[QueryParameter("AddrName")]
		public string AddressName
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// AddressType
		/// </summary>
		[QueryParameter("CASE AddrType WHEN 'S' THEN 0/*bo_ShipTo*/ WHEN 'B' THEN 1/*bo_BillTo*/ END")]
		public BoAddressType? AddressType
		{
			// Only S and B are mapped by the query; any other AddrType reads as null.
			get => GetProperty<BoAddressType?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// ATC Entry
		/// </summary>
		public int? AtcEntry => GetProperty<int?>();

		/// <summary>
		/// Belonged serie number. Read only
		/// </summary>
		[QueryParameter("SeriesNum")]
		public int? BelongedSeriesNum => GetProperty<int?>();

		/// <summary>
		/// BPCode
		/// </summary>
		public string CardCode
		{
			// With no QueryParameter attribute, this property relies on the base class mapping for
			// properties that have none.
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// City
		/// </summary>
		[QueryParameter("city")]
		public string City
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Closed
		/// </summary>
		[Sb1BoolQueryParam]
		public BoYesNoEnum? Closed
		{
			// Sb1BoolQueryParam maps the column to BoYesNoEnum; the weekday, reminder and flag
			// properties use the same attribute.
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// CloseDate
		/// </summary>
		public DateTime? CloseDate
		{
			get => GetProperty<DateTime?>();
			// Truncated to the date like the other date properties; combine it with a time
			// property to carry a time of day.
			set => SetProperty((DateTime?)value?.Date);
		}

		/// <summary>
		/// CntctCode
		/// </summary>
		[QueryParameter("CntctCode")]
		public int? ContactPersonCode
		{
			get => GetProperty<int?>();
			// Zero is stored as null, so assigning 0 clears the contact person link, and reading
			// it back gives null rather than 0.
			set => SetProperty(value == 0 ? null : value);
		}

		/// <summary>
		/// Country
		/// </summary>
		[QueryParameter("country")]
		public string Country
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Details
		/// </summary>
		public string Details
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// DocEntry
		/// </summary>
		public string DocEntry
		{
			get => GetProperty<string>();
			// Held as a string even though the name reads like a number.
			set => SetProperty(value);
		}

		/// <summary>
		/// DocNum, read only
		/// </summary>
		public string DocNum => GetProperty<string>();

		/// <summary>
		/// DocType
		/// </summary>
		public string DocType
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Duration
		/// </summary>
		public decimal? Duration
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// DurationType
		/// </summary>
		[QueryParameter("CASE DurType WHEN 'M' THEN 0/*du_Minuts*/ WHEN 'H' THEN 1/*du_Hours*/ WHEN 'D' THEN 2/*du_Days*/ END")]
		public BoDurations? DurationType
		{
			// The query maps M, H and D to 0, 1 and 2; another DurType code reads as null.
			get => GetProperty<BoDurations?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern: NeverEnd/DateFinished/OccurrenceCount
		/// </summary>
		[QueryParameter("endDate")]
		public DateTime? EndDuedate
		{
			get => GetProperty<DateTime?>();
			// The time of day is dropped before storing; the recurrence end is kept as a date
			// only.
			set => SetProperty((DateTime?)value?.Date);
		}

		/// <summary>
		/// EndTime
		/// </summary>
		[QueryParameter("ENDTime")]
		public TimeSpan? EndTime
		{
			// The same integer time conversion as ActivityTime, read from the ENDTime column.
			get => Sb1Tools.IntTime2TimeSpan(GetProperty<int?>());
			set => SetProperty(Sb1Tools.TimeSpan2IntTime(value));
		}

		/// <summary>
		/// EndType
		/// </summary>
		[QueryParameter(null, "CASE EndType WHEN 'N' THEN 0/*etNoEndDate*/ WHEN 'C' THEN 1/*etByCounter*/ WHEN 'D' THEN 2 /*etByDate*/ END")]
		public EndTypeEnum? EndType
		{
			// Read through the CASE in the attribute's second argument; N, C and D give 0, 1 and
			// 2, anything else null.
			get => GetProperty<EndTypeEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Fax
		/// </summary>
		public string Fax
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Friday
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? Friday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// HandledBy
		/// </summary>
		[QueryParameter("AttendUser")]
		public short? HandledBy
		{
			// The column holds the user as a short, while HandledByEmployee holds an employee as
			// an int.
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// HandledByEmployee
		/// </summary>
		[QueryParameter("AttendEmpl")]
		public int? HandledByEmployee
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// InactiveFlag
		/// </summary>
		[Sb1BoolQueryParam("inactive")]
		public BoYesNoEnum? Inactiveflag
		{
			// The attribute names the column explicitly as "inactive" because it differs from the
			// property name.
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}
		
		/// <summary>
		/// Occurrece Interval
		/// </summary>
		public int? Interval
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// IsRemoved, read only
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? IsRemoved => GetProperty<BoYesNoEnum?>();

		/// <summary>
		/// Location
		/// </summary>
		public short? Location
		{
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern: NeverEnd/DateFinished/OccurrenceCount
		/// </summary>
		[QueryParameter("MaxOccur")]
		public int? MaxOccurrence
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Monday
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? Monday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Notes
		/// </summary>
		public string Notes
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// ParentID, read only
		/// </summary>
		[QueryParameter("parentId")]
		public int? ParentobjectId => GetProperty<int?>();

		/// <summary>
		/// ParentType, read only
		/// </summary>
		[QueryParameter("parentType")]
		public string Parentobjecttype => GetProperty<string>();

		/// <summary>
		/// PersonalFlag
		/// </summary>
		[Sb1BoolQueryParam("personal")]
		public BoYesNoEnum? Personalflag
		{
			// The attribute names the column explicitly as "personal".
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Phone
		/// </summary>
		[QueryParameter("Tel")]
		public string Phone
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// PreviousActivity
		/// </summary>
		[QueryParameter("prevActvty")]
		public int? PreviousActivity
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Priority
		/// </summary>
		[QueryParameter("CASE Priority WHEN '0' THEN 0/*pr_Low*/ WHEN '1' THEN 1/*pr_Normal*/ WHEN '2' THEN 2/*pr_High*/ END")]
		public BoMsgPriorities? Priority
		{
			// The query maps the character codes '0', '1' and '2' to the enum numbers; another
			// value reads as null.
			get => GetProperty<BoMsgPriorities?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern: No Fixed: NeverEnd/DateFinished/OccurrenceCount
		/// </summary>
		[QueryParameter("DayInMonth", false)]
		public int? RecurrenceDayInMonth
		{
			// The false argument to QueryParameter sets this mapping apart from the plain
			// single-argument ones.
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern: NeverEnd/DateFinished/OccurrenceCount
		/// </summary>
		[QueryParameter("DayOfWeek", false)]
		public RecurrenceDayOfWeekEnum? RecurrenceDayOfWeek
		{
			// The false argument to QueryParameter sets this mapping apart from the plain
			// single-argument ones.
			get => GetProperty<RecurrenceDayOfWeekEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern: AfterLastDayOfTheMonthAndSoOn
		/// </summary>
		[QueryParameter("Month")]
		public int? RecurrenceMonth
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern
		/// </summary>
		[QueryParameter("CASE RecurPat WHEN 'N' THEN 0/*rpNone*/ WHEN 'D' THEN 1/*rpDaily*/ WHEN 'W' THEN 2/*rpWeekly*/ WHEN 'M' THEN 3/*rpMonthly*/ WHEN 'A' THEN 4/*rpAnnually*/ END")]
		public RecurrencePatternEnum? RecurrencePattern
		{
			// The query maps N, D, W, M and A to 0 through 4; another RecurPat code reads as null.
			get => GetProperty<RecurrencePatternEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern
		/// </summary>
		[QueryParameter("Week - 1")]
		public RecurrenceSequenceSpecifierEnum? RecurrenceSequenceSpecifier
		{
			// Read as "Week - 1", so the stored week number is one more than the enum value: a
			// stored 1 reads as 0.
			get => GetProperty<RecurrenceSequenceSpecifierEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Reminder
		/// </summary>
		[Sb1BoolQueryParam]
		public BoYesNoEnum? Reminder
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// ReminderPeriod
		/// </summary>
		[QueryParameter("RemQty")]
		public decimal? ReminderPeriod
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// ReminderType
		/// </summary>
		[QueryParameter("CASE RemType WHEN 'M' THEN 0/*du_Minuts*/ WHEN 'H' THEN 1/*du_Hours*/ WHEN 'D' THEN 2/*du_Days*/ END")]
		public BoDurations? ReminderType
		{
			// Uses the same M, H, D mapping as DurationType, applied to RemType.
			get => GetProperty<BoDurations?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Recurrence Pattern: No Fixed: NeverEnd/DateFinished/OccurrenceCount
		/// </summary>
		[QueryParameter("CASE SubOption WHEN '1' THEN 0/*roByDate*/ WHEN '2' THEN 1/*roByWeekDay*/ END")]
		public RepeatOptionEnum? RepeatOption
		{
			// The query maps SubOption '1' and '2' to 0 and 1; another value reads as null.
			get => GetProperty<RepeatOptionEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Room
		/// </summary>
		[QueryParameter("room")]
		public string Room
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// SalesEmployee
		/// </summary>
		[QueryParameter("SlpCode")]
		public int? SalesEmployee
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// SalesOpportunityId
		/// </summary>
		[QueryParameter("OprId")]
		public int? SalesOpportunityId
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// SalesOpportunityLine
		/// </summary>
		[QueryParameter("OprLine")]
		public short? SalesOpportunityLine
		{
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Saturday
		/// </summary>
		[Sb1BoolQueryParam]
		public BoYesNoEnum? Saturday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// EndDate
		/// </summary>
		[QueryParameter("SeEndDat")]
		public DateTime? SeriesEndDate
		{
			get => GetProperty<DateTime?>();
			// The time of day is dropped before storing; SeriesStartDate has no setter and is only
			// read back from the SeStartDat column.
			set => SetProperty((DateTime?)value?.Date);
		}

		/// <summary>
		/// StartDate
		/// </summary>
		[QueryParameter("SeStartDat")]
		public DateTime? SeriesStartDate => GetProperty<DateTime?>();

		/// <summary>
		/// StartDate
		/// </summary>
		[QueryParameter("Recontact")]
		public DateTime? StartDate
		{
			get => GetProperty<DateTime?>();
			// Mapped to the Recontact column, not to a column named after the property; the time
			// of day goes to StartTime and is dropped here.
			set => SetProperty((DateTime?)value?.Date);
		}

		/// <summary>
		/// StartTime
		/// </summary>
		[QueryParameter("BeginTime")]
		public TimeSpan? StartTime
		{
			// The same integer time conversion as ActivityTime, read from the BeginTime column.
			get => Sb1Tools.IntTime2TimeSpan(GetProperty<int?>());
			set => SetProperty(Sb1Tools.TimeSpan2IntTime(value));
		}

		/// <summary>
		/// State
		/// </summary>
		public string State
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Status
		/// </summary>
		[QueryParameter("status")]
		public int? Status
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Street
		/// </summary>
		[QueryParameter("street")]
		public string Street
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Subject
		/// </summary>
		[QueryParameter("CntctSbjct")]
		public short? Subject
		{
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Sunday
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? Sunday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// TentativeFlag
		/// </summary>
		[Sb1BoolQueryParam("tentative")]
		public BoYesNoEnum? Tentativeflag
		{
			// The attribute names the column explicitly as "tentative".
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Thursday
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? Thursday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Tuesday
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? Tuesday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Wednesday
		/// </summary>
        [Sb1BoolQueryParam]
		public BoYesNoEnum? Wednesday
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		#endregion

		#region ICloneable implementation
		/// <summary>
		/// Make a copy of the object
		/// </summary>
		/// <returns></returns>
		public virtual Contact Clone() => new Contact(fields, new Dictionary<string, object>{
			{ "Activity", Activity },
			{ "ActivityDate", ActivityDate },
			{ "ActivityTime", Sb1Tools.TimeSpan2IntTime(ActivityTime) },
			{ "ActivityType", ActivityType },
			{ "AddressName", AddressName },
			{ "AddressType", AddressType },
			{ "CardCode", CardCode },
			{ "City", City },
			{ "Closed", Closed },
			{ "CloseDate", CloseDate },
			{ "ContactPersonCode", ContactPersonCode },
			{ "Country", Country },
			{ "Details", Details },
			{ "DocEntry", DocEntry },
			{ "DocType", DocType },
			{ "Duration", Duration },
			{ "DurationType", DurationType },
			{ "EndDuedate", EndDuedate },
			{ "EndTime", Sb1Tools.TimeSpan2IntTime(EndTime) },
			{ "EndType", EndType },
			{ "Fax", Fax },
			{ "Friday", Friday },
			{ "HandledBy", HandledBy },
			{ "HandledByEmployee", HandledByEmployee },
			{ "Inactiveflag", Inactiveflag },
			{ "Interval", Interval },
			{ "Location", Location },
			{ "MaxOccurrence", MaxOccurrence },
			{ "Monday", Monday },
			{ "Notes", Notes },
			{ "Personalflag", Personalflag },
			{ "Phone", Phone },
			{ "PreviousActivity", PreviousActivity },
			{ "Priority", Priority },
			{ "RecurrenceDayInMonth", RecurrenceDayInMonth },
			{ "RecurrenceDayOfWeek", RecurrenceDayOfWeek },
			{ "RecurrenceMonth", RecurrenceMonth },
			{ "RecurrencePattern", RecurrencePattern },
			{ "RecurrenceSequenceSpecifier", RecurrenceSequenceSpecifier },
			{ "Reminder", Reminder },
			{ "ReminderPeriod", ReminderPeriod },
			{ "ReminderType", ReminderType },
			{ "RepeatOption", RepeatOption },
			{ "Room", Room },
			{ "SalesEmployee", SalesEmployee },
			{ "SalesOpportunityId", SalesOpportunityId },
			{ "SalesOpportunityLine", SalesOpportunityLine },
			{ "Saturday", Saturday },
			{ "SeriesEndDate", SeriesEndDate },
			{ "StartDate", StartDate },
			{ "StartTime", Sb1Tools.TimeSpan2IntTime(StartTime) },
			{ "State", State },
			{ "Status", Status },
			{ "Street", Street },
			{ "Subject", Subject },
			{ "Sunday", Sunday },
			{ "Tentativeflag", Tentativeflag },
			{ "Thursday", Thursday },
			{ "Tuesday", Tuesday },
			{ "Wednesday", Wednesday }
		}, userFields.Clone(), attachments.Clone());

		/// <summary>
		/// Dereference and call Clone()
		/// </summary>
		object System.ICloneable.Clone() => Clone();
		#endregion

		/// <summary>
		/// Add a new object in the database
		/// </summary>
		/// <param name="bravovo">The ISB1 client</param>
		/// <returns>The newly generated code</returns>
		public override int Add(INonTS bravovo) => bravovo.ClgAdd(this);

		/// <summary>
		/// Update database
		/// </summary>
		/// <param name="bravovo">The ISB1 client</param>
		/// <returns>Return ActivityCode field</returns>
		public override int Update(INonTS bravovo)
		{
			// Returns ActivityCode after the update instead of a value from ClgUpdate; .Value
			// throws InvalidOperationException when the code is null, as on an object built empty
			// or cloned and never added.
			bravovo.ClgUpdate(this);
			return ActivityCode.Value;
		}

		/// <summary>
		/// Delete the object
		/// </summary>
		/// <param name="bravovo">The ISB1 client</param>
		public virtual void Delete(INonTS bravovo) => bravovo.ClgDelete(ActivityCode ?? throw new ArgumentNullException(nameof(ActivityCode)));
	}
}
