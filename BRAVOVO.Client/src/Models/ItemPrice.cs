/*
 * Holds a price and a discount in a currency, with all three properties marked for data-contract
 * serialization.
 */
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public class ItemPrice
    {
        [DataMember]
        public string Currency { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        [DataMember]
        public decimal Discount { get; set; }
    }
}
