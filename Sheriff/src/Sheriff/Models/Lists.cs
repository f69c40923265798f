/*
 * Binds the calls, cards, contracts and registration-request lists to DataSource, so customers
 * only see rows of their own business partners. Each base query must therefore yield a CardCode
 * column, because DataSource adds its customer filter on CardCode.
 */
using DataAccess;
using Sheriff.Client.Models;
using Sheriff.ViewModels;

namespace Sheriff.Models
{
    public class Calls : DataSource<CallSummary, int>
    {
        public Calls(ISqlDataSource bravovo) : base(bravovo, DbObjectBase<CallSummary, int>.FixOutputFields(Call.BaseQuery)) { }
    }

    public class Cards : DataSource<CardSummary, int>
    {
        public Cards(ISqlDataSource bravovo) : base(bravovo, DbObjectBase<CardSummary, int>.FixOutputFields(Card.BaseQuery)) { }
    }

    public class Contracts : DataSource<ContractSummary, int>
    {
        public Contracts(ISqlDataSource bravovo) : base(bravovo, DbObjectBase<ContractSummary, int>.FixOutputFields(Contract.BaseQuery)) { }
    }

    public class RegRequests : DataSource<RegRequest, int>
    {
        public RegRequests(ISqlDataSource bravovo) : base(bravovo, RegRequest.Query) { }
    }
}
