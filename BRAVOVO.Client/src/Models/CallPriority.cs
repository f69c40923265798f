/*
 * Wraps the three call priority values with display names held in one static list. Instances
 * compare and hash by ID alone, so two instances with the same priority are equal whatever their
 * Name.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class CallPriority
    {
        private static readonly IList<CallPriority> callPriorites = new[]
        {
            new CallPriority(BoSvcCallPriorities.scp_Low, "Bajo"),
            new CallPriority(BoSvcCallPriorities.scp_Medium, "Medio"),
            new CallPriority(BoSvcCallPriorities.scp_High, "Alto")
        };

        public static IList<CallPriority> CallPriorites => callPriorites;

        public CallPriority() { }
        /// <summary>
        /// Takes the name from the list at the position equal to the enum's integer value. That
        /// value must therefore lie from 0 to 2, or the indexer throws.
        /// </summary>
        public CallPriority(BoSvcCallPriorities priority)
        {
            ID = priority;
            Name = CallPriorites[(int)priority].Name;
        }
        public CallPriority(BoSvcCallPriorities priority, string name)
        {
            ID = priority;
            Name = name;
        }

        public BoSvcCallPriorities ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is CallPriority csp) ? ID == csp.ID : false;
        public override int GetHashCode() => (int)ID;
    }
}
