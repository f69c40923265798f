/*
 * Five landed-cost base document kinds numbered by order, 0 to 4, with identical data-contract and
 * XML text.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum LandedCostBaseDocumentTypeEnum
    {

        [EnumMember(Value = "asDefault")]
        [XmlEnum(Name = "asDefault")]
        asDefault,

        /// <summary>
        /// asEmpty, at 1, is a separate value from asDefault at 0, which unassigned fields hold.
        /// </summary>
        [EnumMember(Value = "asEmpty")]
        [XmlEnum(Name = "asEmpty")]
        asEmpty,

        [EnumMember(Value = "asGoodsReceiptPO")]
        [XmlEnum(Name = "asGoodsReceiptPO")]
        asGoodsReceiptPO,

        [EnumMember(Value = "asLandedCosts")]
        [XmlEnum(Name = "asLandedCosts")]
        asLandedCosts,

        [EnumMember(Value = "asPurchaseInvoice")]
        [XmlEnum(Name = "asPurchaseInvoice")]
        asPurchaseInvoice
    } //LandedCostBaseDocumentTypeEnum
}
