/*
 * Lists inventory base document kinds without explicit numbers, so values run by order from
 * Default = 0 to InventoryTransferRequest = 5; EnumMember and XmlEnum both repeat the identifier,
 * so both serializers write the same text.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum InvBaseDocTypeEnum
    {

        [EnumMember(Value = "Default")]
        [XmlEnum(Name = "Default")]
        Default,

        /// <summary>
        /// Empty is 1, a value separate from Default, which is what an unassigned field holds.
        /// </summary>
        [EnumMember(Value = "Empty")]
        [XmlEnum(Name = "Empty")]
        Empty,

        [EnumMember(Value = "PurchaseDeliveryNotes")]
        [XmlEnum(Name = "PurchaseDeliveryNotes")]
        PurchaseDeliveryNotes,

        [EnumMember(Value = "InventoryGeneralEntry")]
        [XmlEnum(Name = "InventoryGeneralEntry")]
        InventoryGeneralEntry,

        [EnumMember(Value = "WarehouseTransfers")]
        [XmlEnum(Name = "WarehouseTransfers")]
        WarehouseTransfers,

        [EnumMember(Value = "InventoryTransferRequest")]
        [XmlEnum(Name = "InventoryTransferRequest")]
        InventoryTransferRequest
    } //InvBaseDocTypeEnum
}
