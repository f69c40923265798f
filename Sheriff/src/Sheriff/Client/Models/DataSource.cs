using DataAccess;
using Sheriff.Services;
using TelviTix;

namespace Sheriff.Client.Models
{
    /// <summary>
    /// Rows of a base query, keyed by TId. Customers only get the rows of the business partners they
    /// are an active contact of.
    /// </summary>
    public class DataSource<T, TId> : ObjectSource<T, TId> where T : class
    {
        public DataSource(ISqlDataSource sqlDB, string baseQuery) : base(sqlDB, baseQuery) { }

        protected override QueryInfo ResolveQuery(string filter, bool paginate)
        {
            if (!DataProvider.UserData.IsCustomer)
                return base.ResolveQuery(filter, paginate);
            var result = base.ResolveQuery((filter?.Length > 0 ? filter + " AND " : "") +
                "CardCode IN (SELECT CardCode FROM OCPR AS X0 WHERE X0.E_MailL = @_email_ AND Active = 'Y' AND (NFeRcpn = 'Y' OR (NFeRcpn = 'N' AND NotResdSch = 'Y')))", paginate);
            result.ParamNames = result.ParamNames.Add("@_email_");
            result.ParamValues = result.ParamValues.Add(DataProvider.UserData.Email);
            return result;
        }
    }
}
