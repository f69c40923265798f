/*
 * Exposes landed costs as a BobCollection keyed by int and hands lookup, add and update to the
 * client's Ipf methods, while removal throws. LandedCostParameters has no members, so it provides
 * no filters.
 */
using System;
using DataAccess;

namespace BRAVOVO.Client
{
    public class LandedCosts : BobCollection<LandedCost, int, LandedCostParameters>
    {
        protected internal static string BaseQuery = "";

        protected internal LandedCosts(INonTransactableSb1Client bravovo) : base(bravovo, BaseQuery) { }

        public override LandedCost this[int id]
        {
            get
            {
                // Unlike the journal entry indexer, the client result is returned directly without
                // a Resolve call.
                return bravovo.IpfGet(id);
            }
        }

        public override int Add(LandedCost data)
        {
            return bravovo.IpfAdd(data);
        }

        public override void Remove(int id)
        {
            throw new NotSupportedException();
        }

        public override void Update(LandedCost data)
        {
            bravovo.IpfUpdate(data);
        }
    }
    public class LandedCostParameters
    { }
}
