/*
 * Exposes OSLP sales persons as a BobCollection keyed by SlpCode, passing add, update, get and
 * delete to the client's Slp methods.
 */
using System.Runtime.CompilerServices;
using TelviTix;

namespace BRAVOVO.Client
{
    public class SalesPersons : BobCollection<SalesPerson, int, SalesPersonParameters>
    {
        protected internal SalesPersons(INonTransactableSb1Client bravovo) :
            base(bravovo, BaseQuery)
        {
        }

        public override int Add(SalesPerson slpData) => bravovo.SlpAdd(slpData);

        public override void Update(SalesPerson slpData) => bravovo.SlpUpdate(slpData);

        /// <summary>
        /// Resolve loads the user fields before the caller receives the object.
        /// </summary>
        public override SalesPerson this[int salesEmployeeCode] => bravovo.SlpGet(salesEmployeeCode).Resolve();

        public override void Remove(int salesEmployeeCode) => bravovo.SlpDelete(salesEmployeeCode);

        protected internal static string BaseQuery = "SELECT Active, Commission, EmpID, GroupCode, Locked, Memo, SlpCode, SlpName FROM OSLP";
    }
}
