using DataAccess;
using System;
using System.Collections.Generic;

namespace Sheriff.Models
{
    /// <summary>
    /// One row of the activities list, read from the columns of Activity.BaseQuery.
    /// </summary>
    public class ActivitySummary
    {
        public ActivitySummary() { }
        public ActivitySummary(Dictionary<string, object> data) => data.FillObject(this);

        [QueryParameter(true)]
        public int ID { get; set; }
        public int? Status { get; set; }
        public bool Closed { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public int? CallID { get; set; }
        public int? AttendEmpl { get; set; }
        public int Departamento { get; set; }
        public DateTime ScheduledStart { get; set; }
        public DateTime ScheduledEnd { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Details { get; set; }

        public override string ToString() => $"{ID}. {ScheduledStart:g} {CardName}" + (string.IsNullOrEmpty(Details) ? "" : ". " + Details);
    }

    /// <summary>
    /// One row of the service calls list, read from the columns of Call.BaseQuery.
    /// </summary>
    public class CallSummary
    {
        [QueryParameter(true)]
        public int ID { get; set; }
        public short Status { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public int InsID { get; set; }
        public string ItemName { get; set; }
        public DateTime CreateDate { get; set; }
        public string Subject { get; set; }

        public override string ToString() => $"{ID}. {CreateDate:d} {CardName}. {Subject}";
    }

    /// <summary>
    /// One row of the equipment cards list, read from the columns of Card.BaseQuery.
    /// </summary>
    public class CardSummary
    {
        [QueryParameter(true)]
        public int ID { get; set; }
        public int Status { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string ItemName { get; set; }
        public string ManufSN { get; set; }
        public string InternalSN { get; set; }
        public int? TipoTarjeta { get; set; }

        public override string ToString() => $"{ID}. {ItemName}, serie {ManufSN}. {CardName}";
    }

    /// <summary>
    /// One row of the service contracts list, read from the columns of Contract.BaseQuery.
    /// </summary>
    public class ContractSummary
    {
        [QueryParameter(true)]
        public int ID { get; set; }
        public int Status { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public override string ToString() => $"{ID}. {CardName}. {Description}";
    }
}
