/*
 * Wraps three contract types with display names in one static list. The one-argument constructor
 * reads the name by position, and instances compare and hash by ID only.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class ContractType
    {
        private static readonly IList<ContractType> contractTypes = new[]
        {
            new ContractType(BoContractTypes.ct_Customer, "Socio de negocios"),
            new ContractType(BoContractTypes.ct_ItemGroup, "Grupo de artículos"),
            new ContractType(BoContractTypes.ct_SerialNumber, "Número de serie")
        };

        public static IList<ContractType> ContractTypes => contractTypes;

        public ContractType() { }
        /// <summary>
        /// Uses the enum's integer value as the list index, so it must lie from 0 to 2. The list
        /// order must also match the enum's values for the right name to be returned.
        /// </summary>
        public ContractType(BoContractTypes contractType)
        {
            ID = contractType;
            Name = ContractTypes[(int)contractType].Name;
        }
        public ContractType(BoContractTypes contractType, string name)
        {
            ID = contractType;
            Name = name;
        }

        public BoContractTypes ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is ContractType cst) ? ID == cst.ID : false;
        public override int GetHashCode() => (int)ID;
    }
}
