/*
 * Recurrence patterns numbered by order from rpNone = 0 to rpAnnually = 4, with identical
 * data-contract and XML text.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum RecurrencePatternEnum
    {

        /// <summary>
        /// rpNone is 0, so an unassigned pattern means no recurrence.
        /// </summary>
        [EnumMember(Value = "rpNone")]
        [XmlEnum(Name = "rpNone")]
        rpNone,

        [EnumMember(Value = "rpDaily")]
        [XmlEnum(Name = "rpDaily")]
        rpDaily,

        [EnumMember(Value = "rpWeekly")]
        [XmlEnum(Name = "rpWeekly")]
        rpWeekly,

        [EnumMember(Value = "rpMonthly")]
        [XmlEnum(Name = "rpMonthly")]
        rpMonthly,

        [EnumMember(Value = "rpAnnually")]
        [XmlEnum(Name = "rpAnnually")]
        rpAnnually
    } //RecurrencePatternEnum
}
