/*
 * Two landed-cost document states: lcOpen = 0, which is the default, and lcClosed = 1, written as
 * their identifiers.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum LandedCostDocStatusEnum
    {

        [EnumMember(Value = "lcOpen")]
        [XmlEnum(Name = "lcOpen")]
        lcOpen,

        [EnumMember(Value = "lcClosed")]
        [XmlEnum(Name = "lcClosed")]
        lcClosed
    } //LandedCostDocStatusEnum
}
