/*
 * Exposes activity records from OCLG as a collection keyed by integer activity code, passing add,
 * update and delete straight to client calls. Each single record is built as a new Contact from
 * the user-field data of Contact.TableName together with the code. Rows returned by the base
 * listing query are turned into records by reading their ClgCode and going through that same
 * lookup. ContactParameters lists filterable fields, most of them mapped by attribute to OCLG
 * column names.
 */
using BRAVOVO.Client.Models;
using System;

namespace BRAVOVO.Client
{
    public class Contacts : BobCollection<Contact, int, ContactParameters>
    {
        protected internal Contacts(INonTransactableSb1Client bravovo)
            : base(bravovo, BaseQuery)
        {
        }

        /// <summary>
        /// The integer returned by ClgAdd is passed back unchanged as the new record's key.
        /// </summary>
        public override int Add(Contact clgData)
            => bravovo.ClgAdd(clgData);

        public override void Update(Contact clgData)
            => bravovo.ClgUpdate(clgData);

        /// <summary>
        /// Every access creates a new Contact and calls UFsGet again, so two reads of the same code
        /// give two separate objects rather than one shared instance.
        /// </summary>
        public override Contact this[int activityCode]
            => new Contact(bravovo.UFsGet(Contact.TableName), bravovo, activityCode);

        /// <summary>
        /// Unlike business partners, activities can be removed; the code goes directly to ClgDelete
        /// with no check here.
        /// </summary>
        public override void Remove(int activityCode)
            => bravovo.ClgDelete(activityCode);

        /// <summary>
        /// Only the ClgCode column of the row is used, and the record is loaded again through the
        /// indexer, so the other selected columns are dropped. The cast unboxes, so the value must
        /// be a boxed int; null or a boxed long or short throws InvalidCastException. For a row
        /// with ClgCode 15, this returns this[15].
        /// </summary>
        protected override Contact Convert(System.Collections.Generic.Dictionary<string, object> row)
            => this[(int)row["ClgCode"]];

        /// <summary>
        /// DocType is selected twice, once under the alias DocTypeEx, so each row carries both
        /// names. As a static field that is not readonly, its value is read when each collection is
        /// constructed.
        /// </summary>
        protected internal static string BaseQuery = @"SELECT Action, ClgCode, CntctDate, CntctTime, CntctType, AddrName, AddrType, AtcEntry, SeriesNum, CardCode, city, Closed, CloseDate, CntctCode, country, Details, DocEntry, DocNum, DocType, DocType AS DocTypeEx, Duration, DurType, endDate, ENDTime, EndType, Fax, Friday, AttendUser, AttendEmpl, inactive, Interval, IsRemoved, Location, MaxOccur, Monday, Notes, parentId, parentType, personal, Tel, prevActvty, Priority, DayInMonth, DayOfWeek, Month, RecurPat, Week, Reminder, RemQty, RemType, SubOption, room, SlpCode, OprId, OprLine, Saturday, SeEndDat, SeStartDat, Recontact, BeginTime, State, status, street, CntctSbjct, Sunday, tentative, Thursday, Tuesday, Wednesday FROM OCLG";
    }

    public class ContactParameters {
        /// <summary>
        /// ActivityCode binds to ClgCode, and other properties whose attribute names a column bind
        /// to that column instead of their own name, for example ActivityDate to CntctDate.
        /// </summary>
        [DataAccess.QueryParameter("ClgCode", true)]
        public int? ActivityCode { get; set; }

        [DataAccess.QueryParameter("Action", DataAccess.QueryOperator.EqualTo)]
        public string Activity { get; set; }

        [DataAccess.QueryParameter("CntctDate", false)]
        public DateTime? ActivityDate { get; set; }

        [DataAccess.QueryParameter("CntctTime", false)]
        public int? ActivityTime { get; set; }

        [DataAccess.QueryParameter("CntctType", false)]
        public short? ActivityType { get; set; }

        [DataAccess.QueryParameter("CardCode", false)]
        public string CardCode { get; set; }

        [DataAccess.QueryParameter(DataAccess.QueryOperator.EqualTo)]
        public string Closed { get; set; }

        [DataAccess.QueryParameter("CntctCode", false)]
        public int? ContactPersonCode { get; set; }

        [DataAccess.QueryParameter("country", DataAccess.QueryOperator.EqualTo)]
        public string Country { get; set; }

        public string Details { get; set; }

        public decimal? Duration { get; set; }

        [DataAccess.QueryParameter("DurType", DataAccess.QueryOperator.EqualTo)]
        public string DurationType { get; set; }

        [DataAccess.QueryParameter("endDate", false)]
        public int? EndDuedate { get; set; }

        [DataAccess.QueryParameter("ENDTime", false)]
        public int? EndTime { get; set; }

        [DataAccess.QueryParameter("AttendUser", false)]
        public short? HandledBy { get; set; }

        [DataAccess.QueryParameter("AttendEmpl", false)]
        public int? HandledByEmployee { get; set; }

        [DataAccess.QueryParameter("inactive", DataAccess.QueryOperator.EqualTo)]
        public string Inactiveflag { get; set; }

        public string Notes { get; set; }

        [DataAccess.QueryParameter("parentId", false)]
        public int? ParentobjectId { get; set; }

        [DataAccess.QueryParameter("parentType", DataAccess.QueryOperator.EqualTo)]
        public string Parentobjecttype { get; set; }

        [DataAccess.QueryParameter("personal", DataAccess.QueryOperator.EqualTo)]
        public string Personalflag { get; set; }

        [DataAccess.QueryParameter(DataAccess.QueryOperator.EqualTo)]
        public string Priority { get; set; }

        [DataAccess.QueryParameter(DataAccess.QueryOperator.EqualTo)]
        public string Reminder { get; set; }

        [DataAccess.QueryParameter("RemQty", false)]
        public decimal? ReminderPeriod { get; set; }

        [DataAccess.QueryParameter("RemType", DataAccess.QueryOperator.EqualTo)]
        public string ReminderType { get; set; }

        [DataAccess.QueryParameter("SlpCode", false)]
        public int? SalesEmployee { get; set; }

        /// <summary>
        /// StartDate binds to the Recontact column and StartTime to BeginTime, so the start filters
        /// go through columns whose names differ from the properties.
        /// </summary>
        [DataAccess.QueryParameter("Recontact", false)]
        public DateTime? StartDate { get; set; }

        [DataAccess.QueryParameter("BeginTime", false)]
        public short? StartTime { get; set; }

        /// <summary>
        /// Status binds to the lowercase status column, as Country binds to country and
        /// Inactiveflag to inactive, matching the spelling in the base query.
        /// </summary>
        [DataAccess.QueryParameter("status", false)]
        public int? Status { get; set; }

        [DataAccess.QueryParameter("CntctSbjct", false)]
        public short? Subject { get; set; }

        [DataAccess.QueryParameter("tentative", DataAccess.QueryOperator.EqualTo)]
        public string Tentativeflag { get; set; }
    }
}
