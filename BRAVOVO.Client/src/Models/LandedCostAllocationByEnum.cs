/*
 * Six landed-cost allocation bases numbered by declaration order, 0 to 5, with
 * asCashValueBeforeCustoms as the default; both serializers write the identifier text.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum LandedCostAllocationByEnum
    {

        [EnumMember(Value = "asCashValueBeforeCustoms")]
        [XmlEnum(Name = "asCashValueBeforeCustoms")]
        asCashValueBeforeCustoms,

        [EnumMember(Value = "asCashValueAfterCustoms")]
        [XmlEnum(Name = "asCashValueAfterCustoms")]
        asCashValueAfterCustoms,

        [EnumMember(Value = "asQuantity")]
        [XmlEnum(Name = "asQuantity")]
        asQuantity,

        [EnumMember(Value = "asWeight")]
        [XmlEnum(Name = "asWeight")]
        asWeight,

        [EnumMember(Value = "asVolume")]
        [XmlEnum(Name = "asVolume")]
        asVolume,

        /// <summary>
        /// asEqual is 5, the last member; inserting a member above it would renumber it and would
        /// shift every stored integer after the insertion point.
        /// </summary>
        [EnumMember(Value = "asEqual")]
        [XmlEnum(Name = "asEqual")]
        asEqual
    } //LandedCostAllocationByEnum
}
