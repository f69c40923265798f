/*
 * Wraps four contract statuses with display names in one static list. The one-argument constructor
 * reads the name by position, and equality and hashing use ID alone.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class ContractStatus
    {
        private static readonly IList<ContractStatus> contractStatuses = new[]
        {
            new ContractStatus(BoSvcContractStatus.scs_Approved, "Autorizado"),
            new ContractStatus(BoSvcContractStatus.scs_Frozen, "Bloqueado"),
            new ContractStatus(BoSvcContractStatus.scs_Draft, "Borrador"),
            new ContractStatus(BoSvcContractStatus.scs_Terminated, "Cancelado")
        };

        public static IList<ContractStatus> ContractStatuses => contractStatuses;

        public ContractStatus() { }
        /// <summary>
        /// Uses the enum's integer value as the list index, so it must lie from 0 to 3. The list
        /// order must also follow the enum values, or a status receives another status's name.
        /// </summary>
        public ContractStatus(BoSvcContractStatus status)
        {
            ID = status;
            Name = ContractStatuses[(int)status].Name;
        }
        public ContractStatus(BoSvcContractStatus status, string name)
        {
            ID = status;
            Name = name;
        }

        public BoSvcContractStatus ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is ContractStatus csts) ? ID == csts.ID : false;
        public override int GetHashCode() => (int)ID;
    }
}
