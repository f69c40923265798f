/*
 * Holds the row types that detail and list pages read, together with the SQL that fills them.
 * ContactPerson, AttachmentSummary and ContractItem build their own queries, taking an int key
 * from the caller. The other classes are plain holders with no query.
 */
using DataAccess;
using System;
using System.Windows.Input;

namespace Sheriff.Models
{
    /// <summary>
    /// A contact person of a business partner (OCPR).
    /// </summary>
    public class ContactPerson
    {
        /// <summary>
        /// Wraps OCPR in a derived table so that callers can filter on the aliases, such as ID, and
        /// on the bit columns. NFeRcpn and Active become bit 1 for 'Y' and 0 for anything else.
        /// </summary>
        public static readonly string BaseQuery = "SELECT T0.* FROM (SELECT CntctCode AS ID, CardCode, FirstName, LastName, Title, Position, E_MailL, Tel1, Tel2, Cellolar, " +
            "CAST(CASE NFeRcpn WHEN 'Y' THEN 1 ELSE 0 END AS bit) AS NFeRcpn, CAST(CASE Active WHEN 'Y' THEN 1 ELSE 0 END AS bit) AS Active FROM OCPR) AS T0";

        /// <summary>
        /// Works only because BaseQuery is a derived table, so ID is a column of T0. The key is
        /// written into the text, not passed as a parameter: 12 gives "... WHERE ID = 12".
        /// </summary>
        public static string ItemQuery(int cntctCode) => $"{BaseQuery} WHERE ID = {cntctCode}";

        [QueryParameter(true)]
        public int ID { get; set; }
        public string CardCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Position { get; set; }
        public string E_MailL { get; set; }
        public string Tel1 { get; set; }
        public string Tel2 { get; set; }
        public string Cellolar { get; set; }
        public bool NFeRcpn { get; set; }
        public bool Active { get; set; }

        /// <summary>
        /// With LastName null the result is the first name alone. With both names null, " " trims
        /// to an empty string.
        /// </summary>
        public override string ToString() => $"{FirstName} {LastName}".Trim();
    }

    /// <summary>
    /// A file attached to an ERP object (ATC1), with the path the back end keeps it under.
    /// </summary>
    public class AttachmentSummary
    {
        /// <summary>
        /// The extension is added with a dot only when it is not empty: "report" and "pdf" give
        /// "report.pdf", and with an empty extension just "report". FullPath puts trgtPath and one
        /// backslash in front of that name. AbsEntry is written into the text.
        /// </summary>
        public static string ItemQuery(int atcEntry) => "SELECT Line, FileName + CASE WHEN ISNULL(FileExt, '') = '' THEN '' ELSE '.' + FileExt END AS FileName, " +
            $"trgtPath + '\\' + FileName + CASE WHEN ISNULL(FileExt, '') = '' THEN '' ELSE '.' + FileExt END AS FullPath, [Date] FROM ATC1 WHERE AbsEntry = {atcEntry} ORDER BY Line";

        public int Line { get; set; }
        public string FileName { get; set; }
        public string FullPath { get; set; }
        public DateTime? Date { get; set; }

        public override string ToString() => FileName;
    }

    /// <summary>
    /// An equipment card covered by a service contract (CTR1).
    /// </summary>
    public class ContractItem
    {
        /// <summary>
        /// Returns the contract's CTR1 rows in Line order. contractID is written into the text as
        /// digits.
        /// </summary>
        public static string ContractQuery(int contractID) => "SELECT InsID, ItemCode, ItemName, ManufSN, InternalSN, StartDate, EndDate, TermDate FROM CTR1 " +
            $"WHERE ContractID = {contractID} ORDER BY Line";

        public int InsID { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ManufSN { get; set; }
        public string InternalSN { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? TermDate { get; set; }

        /// <summary>
        /// "serie" stays in the output text as shown to the user, for example "Pump, serie 123".
        /// </summary>
        public override string ToString() => $"{ItemName}, serie {ManufSN}";
    }

    public class PhoneNumber
    {
        public string Name { get; set; }
        public string Number { get; set; }

        public override string ToString() => $"{Name}: {Number}";
    }

    public class MeasuringEquipment
    {
        public string Description { get; set; }
        public bool Selected { get; set; }

        public override string ToString() => Description;
    }

    public class MenuOption
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public ICommand Command { get; set; }
    }

    public class GetDateTimeResult
    {
        public bool IsSuccess { get; set; }
        public DateTime StartDate { get; set; }
    }

    /// <summary>
    /// When a visit took place: the date and time picked apart (local) and joined (PrvsTime).
    /// </summary>
    public class ActivityInfo
    {
        public DateTime? DateLocal { get; set; }
        public DateTime PrvsDateLocal { get; set; }
        public DateTime PrvsTimeLocal { get; set; }
        public DateTime PrvsTime { get; set; }
    }
}
