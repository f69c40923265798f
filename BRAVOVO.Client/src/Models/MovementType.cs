/*
 * Three movement kinds numbered by order: Purchases = 0, which is the default, Sales = 1 and Draft
 * = 2, each written under its identifier.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum MovementType
    {

        [EnumMember(Value = "Purchases")]
        [XmlEnum(Name = "Purchases")]
        Purchases,

        [EnumMember(Value = "Sales")]
        [XmlEnum(Name = "Sales")]
        Sales,

        [EnumMember(Value = "Draft")]
        [XmlEnum(Name = "Draft")]
        Draft
    } //MovementType
}
