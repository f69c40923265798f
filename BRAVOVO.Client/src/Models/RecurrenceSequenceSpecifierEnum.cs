/*
 * Ordinal positions for a recurrence, numbered by order from 0 to 4 and written as their
 * identifiers by both serializers.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum RecurrenceSequenceSpecifierEnum
    {

        [EnumMember(Value = "rssFirst")]
        [XmlEnum(Name = "rssFirst")]
        rssFirst,

        [EnumMember(Value = "rssSecond")]
        [XmlEnum(Name = "rssSecond")]
        rssSecond,

        [EnumMember(Value = "rssThird")]
        [XmlEnum(Name = "rssThird")]
        rssThird,

        [EnumMember(Value = "rssFourth")]
        [XmlEnum(Name = "rssFourth")]
        rssFourth,

        /// <summary>
        /// rssLast is 4, one past rssFourth, so the value equals the ordinal minus one only for the
        /// first four members.
        /// </summary>
        [EnumMember(Value = "rssLast")]
        [XmlEnum(Name = "rssLast")]
        rssLast
    } //RecurrenceSequenceSpecifierEnum
}
