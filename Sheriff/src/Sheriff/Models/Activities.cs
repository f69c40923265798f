/*
 * Builds the SQL for activity lists and calendar views, limited by the signed-in user's role.
 * ResolveQuery and both calendar methods build their SQL through CreateQuery, which adds the
 * caller's filter and, for customers, the e-mail parameter. ResolveQuery rebuilds and paginates
 * only when queryChanged is set.
 */
using DataAccess;
using TelviTix;
using Sheriff.Client.Models;
using Sheriff.Models;
using Sheriff.ViewModels;
using BRAVOVO.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sheriff.Models
{
    public class Activities : DataSource<ActivitySummary, int>
    {
        public Activities(ISqlDataSource bravovo) : base(bravovo, DbObjectBase<ActivitySummary, int>.FixOutputFields(Activity.BaseQuery, "T0.[{0}]"))
        {
        }

        /// <summary>
        /// When queryChanged is false, the query built earlier is returned as it is, pagination
        /// included.
        /// </summary>
        protected override QueryInfo ResolveQuery(string filter, bool paginate)
        {
            if (queryChanged)
            {
                CreateQuery(filter, baseQuery, ref query);

                if (paginate && Paging != null)
                {
                    // The primary key becomes the sort key only when none is set, and it stays on
                    // Paging for later calls.
                    if (string.IsNullOrEmpty(Paging.SortKey))
                        Paging.SortKey = pk;

                    query.Query = Paging.PaginateQuery(query.Query);
                }
            }

            return query;
        }

        protected virtual QueryInfo CreateQuery(string filter, string baseQuery)
        {
            QueryInfo result = null;

            CreateQuery(filter, baseQuery, ref result);

            return result;
        }

        protected virtual void CreateQuery(string filter, string baseQuery, ref QueryInfo query)
        {
            var userData = Services.DataProvider.UserData;

            query = new QueryInfo()
            {
                Query = userData.Role switch
                {
                    "C" => $"{baseQuery}{(filter?.Length > 0 ? $" {(filter.TrimStart().StartsWith("INNER JOIN") ? "" : "WHERE ")}{filter} AND CardCode IN (SELECT CardCode FROM OCPR AS X0 WHERE X0.E_MailL = @_email_ AND Active = 'Y' AND (NFeRcpn = 'Y' OR (NFeRcpn = 'N' AND NotResdSch = 'Y')))" : $" WHERE CardCode IN (SELECT CardCode FROM OCPR AS X0 WHERE X0.E_MailL = @_email_ AND Active = 'Y' AND (NFeRcpn = 'Y' OR (NFeRcpn = 'N' AND NotResdSch = 'Y')))")}",
                    "Employee" => $"{baseQuery}{(filter?.Length > 0 ? $" {(filter.TrimStart().StartsWith("INNER JOIN") ? "" : "WHERE ")}{filter}" : "")}",
                    _ => throw new ArgumentOutOfRangeException("Not expected role value.")
                },
                ParamNames = userData.IsCustomer ? paramNames.Add("@_email_") : paramNames,
                ParamValues = userData.IsCustomer ? ((object[])paramValues).Add((object)userData.Email) : (object[])paramValues
            };
        }

        /// <summary>
        /// Only the first column of each row is read, cast to DateTime.
        /// </summary>
        public IEnumerable<DateTime> GetDates() => sqlDataSource.ReadTable(CreateQuery(filter, CalendarEvent.CalendarQuery)).Select(item => (DateTime)item.Values.First());

        public IEnumerable<CalendarEvent> GetDate(DateTime selectedDate)
        {
            var query = CreateQuery(filter, CalendarEvent.DayQuery);

            // The day query is wrapped as a subquery so rows can be limited to one day;
            // selectedDate.Date drops the time part.
            return sqlDataSource.ReadTable($"SELECT * FROM ({query.Query}) AS MyTbl WHERE CAST(StartDate AS date) = @selectedDate ORDER BY StartDate", query.ParamNames.Add("@selectedDate"), ((object[])query.ParamValues).Add((object)selectedDate.Date)).GetObjectList<CalendarEvent>();
        }
    }
}
