/*
 * Two landed-cost kinds numbered by order, asFixedCosts = 0, which is the default, and
 * asVariableCosts = 1, each written under its own identifier by both serializers.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum LCCostTypeEnum
    {

        [EnumMember(Value = "asFixedCosts")]
        [XmlEnum(Name = "asFixedCosts")]
        asFixedCosts,

        [EnumMember(Value = "asVariableCosts")]
        [XmlEnum(Name = "asVariableCosts")]
        asVariableCosts
    } //LCCostTypeEnum
}
