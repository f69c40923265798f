/*
 * Holds one customer equipment card as a serializable object. It is filled from a dictionary of
 * column values keyed by the names the card query returns, and each key is read once into its own
 * property.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelviTix;

namespace BRAVOVO.Client
{
    /// <summary>
    /// A customer equipment card (OINS), with the columns of CustomerEquipmentCards.BaseQuery.
    /// </summary>
    [DataContract]
    public class CustomerEquipmentCard : DataContractSerializable<CustomerEquipmentCard>
    {
        public CustomerEquipmentCard() { }

        /// <summary>
        /// Every key must be present in the dictionary. A missing one throws KeyNotFoundException
        /// instead of leaving the property at its default, so the query and these keys must change
        /// together.
        /// </summary>
        protected internal CustomerEquipmentCard(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
        {
            EquipmentCardNum = properties["insID"].ConvertValue<int>();
            CustomerCode = properties["customer"].ConvertValue<string>();
            CustomerName = properties["custmrName"].ConvertValue<string>();
            // The contact and the technician are read as int? so a card can hold neither.
            // EquipmentCardNum is a plain int and always gets a number.
            ContactEmployeeCode = properties["contactCod"].ConvertValue<int?>();
            ItemCode = properties["itemCode"].ConvertValue<string>();
            ItemDescription = properties["itemName"].ConvertValue<string>();
            ManufacturerSerialNum = properties["manufSN"].ConvertValue<string>();
            InternalSerialNum = properties["internalSN"].ConvertValue<string>();
            // The serial number's status is kept as the string the column gives, not mapped to an
            // enum.
            StatusOfSerialNumber = properties["status"].ConvertValue<string>();
            DefaultTechnician = properties["technician"].ConvertValue<int?>();
            InstallLocation = properties["instLction"].ConvertValue<string>();
        }

        [DataMember] public int EquipmentCardNum { get; set; }
        [DataMember] public string CustomerCode { get; set; }
        [DataMember] public string CustomerName { get; set; }
        [DataMember] public int? ContactEmployeeCode { get; set; }
        [DataMember] public string ItemCode { get; set; }
        [DataMember] public string ItemDescription { get; set; }
        [DataMember] public string ManufacturerSerialNum { get; set; }
        [DataMember] public string InternalSerialNum { get; set; }
        [DataMember] public string StatusOfSerialNumber { get; set; }
        [DataMember] public int? DefaultTechnician { get; set; }
        [DataMember] public string InstallLocation { get; set; }
    }
}
