/*
 * Day choices for a recurrence, numbered by order from 0 to 9; the three group choices come before
 * the seven single days, and both serializers write the identifier text.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum RecurrenceDayOfWeekEnum
    {

        [EnumMember(Value = "rdowDay")]
        [XmlEnum(Name = "rdowDay")]
        rdowDay,

        [EnumMember(Value = "rdowWeekDay")]
        [XmlEnum(Name = "rdowWeekDay")]
        rdowWeekDay,

        [EnumMember(Value = "rdowWeekendDay")]
        [XmlEnum(Name = "rdowWeekendDay")]
        rdowWeekendDay,

        /// <summary>
        /// rdowSun is 3, so a System.DayOfWeek value (Sunday = 0) plus 3 gives the matching member;
        /// for example, Wednesday, 3, plus 3 is 6, which is rdowWed.
        /// </summary>
        [EnumMember(Value = "rdowSun")]
        [XmlEnum(Name = "rdowSun")]
        rdowSun,

        [EnumMember(Value = "rdowMon")]
        [XmlEnum(Name = "rdowMon")]
        rdowMon,

        [EnumMember(Value = "rdowTue")]
        [XmlEnum(Name = "rdowTue")]
        rdowTue,

        [EnumMember(Value = "rdowWed")]
        [XmlEnum(Name = "rdowWed")]
        rdowWed,

        [EnumMember(Value = "rdowThu")]
        [XmlEnum(Name = "rdowThu")]
        rdowThu,

        [EnumMember(Value = "rdowFri")]
        [XmlEnum(Name = "rdowFri")]
        rdowFri,

        [EnumMember(Value = "rdowSat")]
        [XmlEnum(Name = "rdowSat")]
        rdowSat
    } //RecurrenceDayOfWeekEnum
}
