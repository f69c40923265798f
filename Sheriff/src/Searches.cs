using DataAccess;
using System;
using VmTools;

namespace Sheriff.ViewModels
{
    /// <summary>
    /// Search over a list whose rows have an ID; IDFrom and IDTo give the ID range.
    /// </summary>
    public abstract class IDSearch : SearchController
    {
        protected int? idFrom, idTo;

        public IDSearch() { }
        public IDSearch(IListController search) : base(search) { }

        [NonQueryParameter] public int? IDFrom { get => idFrom; set => SetProperty(ref idFrom, value, nameof(IDFrom), ParamsChanged); }
        [NonQueryParameter] public int? IDTo { get => idTo; set => SetProperty(ref idTo, value, nameof(IDTo), ParamsChanged); }
        [QueryParameter] public object[] ID => GetRangePropertyValue();
        /// <summary>
        /// The customer, which every list groups by: a grouping choice only, it never filters.
        /// </summary>
        [QueryParameter(true, "Cliente")] public string CardName => null;

        public override bool HasValues => IDFrom.HasValue || IDTo.HasValue;

        protected override void DeleteParams()
        {
            IDFrom = null;
            IDTo = null;
        }
    }

    /// <summary>
    /// The activities search; the page's list is set as Search, the home page makes its own.
    /// Scheduled start dates are compared by day.
    /// </summary>
    public class ActivitiesSearch : IDSearch
    {
        public static ActivitiesSearch Current { get; private set; } = new ActivitiesSearch();
        public static void ResetCurrent() => Current = new ActivitiesSearch();

        protected int? attendEmpl, status, departamento;
        protected DateTime? scheduledStartFrom, scheduledStartTo;
        protected bool? closed;

        public ActivitiesSearch() { }
        /// <summary>
        /// A search over its own flat list of the given activities.
        /// </summary>
        public ActivitiesSearch(Models.Activities activities) : base(new ObjectSourceController<Models.ActivitySummary>(activities, null, Services.DataProvider.DefaultPaging)) { }

        [QueryParameter] public int? AttendEmpl { get => attendEmpl; set => SetProperty(ref attendEmpl, value, nameof(AttendEmpl), ParamsChanged); }
        [QueryParameter] public int? Status { get => status; set => SetProperty(ref status, value, nameof(Status), ParamsChanged); }
        [QueryParameter] public int? Departamento { get => departamento; set => SetProperty(ref departamento, value, nameof(Departamento), ParamsChanged); }
        [QueryParameter] public bool? Closed { get => closed; set => SetProperty(ref closed, value, nameof(Closed), ParamsChanged); }
        [NonQueryParameter] public DateTime? ScheduledStartFrom { get => scheduledStartFrom; set => SetProperty(ref scheduledStartFrom, value?.Date, nameof(ScheduledStartFrom), ParamsChanged); }
        [NonQueryParameter] public DateTime? ScheduledStartTo { get => scheduledStartTo; set => SetProperty(ref scheduledStartTo, value?.Date, nameof(ScheduledStartTo), ParamsChanged); }
        [QueryParameter(nameof(ScheduledStart), "CAST({0} AS date)")] public object[] ScheduledStart => GetRangePropertyValue();

        public override bool HasValues => base.HasValues || AttendEmpl.HasValue || Status.HasValue || Departamento.HasValue || Closed.HasValue || ScheduledStartFrom.HasValue || ScheduledStartTo.HasValue;

        protected override void DeleteParams()
        {
            base.DeleteParams();
            AttendEmpl = null;
            Status = null;
            Departamento = null;
            Closed = null;
            ScheduledStartFrom = null;
            ScheduledStartTo = null;
        }
    }

    public class CallsSearch : IDSearch
    {
        public static CallsSearch Current { get; private set; } = new CallsSearch();
        public static void ResetCurrent() => Current = new CallsSearch();
    }

    public class CardsSearch : IDSearch
    {
        public static CardsSearch Current { get; private set; } = new CardsSearch();
        public static void ResetCurrent() => Current = new CardsSearch();
    }

    public class ContractsSearch : IDSearch
    {
        public static ContractsSearch Current { get; private set; } = new ContractsSearch();
        public static void ResetCurrent() => Current = new ContractsSearch();
    }

    /// <summary>
    /// Imported by the home page for the requests it makes of the user.
    /// </summary>
    public static class RequestManager
    {
    }
}
