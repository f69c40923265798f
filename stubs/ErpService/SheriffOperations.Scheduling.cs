// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): free time of the
// employees and scheduling activities.
using System;
using System.Collections.Generic;
using System.Linq;
using BRAVOVO.Client;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public partial class SheriffOperations
    {
        /// <summary>
        /// Tries the starts From, From + Step... (only From when Step is zero) while the slot ends
        /// by To; the first start where some of the employees have no open activity overlapping the
        /// slot gives those employees. IgnoreActivity (the activity being moved) does not count.
        /// </summary>
        public SpaceResult SchAvailableSpace(UserInfo user, SpaceRequest request)
        {
            var busy = runner.ReadTable("SELECT AttendEmpl, dbo.SAPDateTime2DateTime(Recontact, BeginTime) AS StartDate, dbo.SAPDateTime2DateTime(endDate, ENDTime) AS EndDate FROM OCLG " +
                "WHERE Closed = 'N' AND ClgCode != @ignore AND dbo.SAPDateTime2DateTime(Recontact, BeginTime) < @to AND dbo.SAPDateTime2DateTime(endDate, ENDTime) > @from",
                new[] { "@ignore", "@from", "@to" }, new object[] { request.IgnoreActivity ?? 0, request.From, request.To })
                .Select(row => (Employee: row["AttendEmpl"] as int?, Start: (DateTime)row["StartDate"], End: (DateTime)row["EndDate"])).ToList();
            var employees = (request.Employees ?? Array.Empty<int>()).Distinct().ToArray();
            for (var start = request.From; start + request.Duration <= request.To; start += request.Step)
            {
                var free = employees.Where(e => !busy.Any(b => b.Employee == e && b.Start < start + request.Duration && b.End > start)).ToArray();
                if (free.Length > 0)
                    return new SpaceResult { Employees = free, RangeStart = start };
                if (request.Step <= TimeSpan.Zero)
                    break;
            }
            return new SpaceResult { Employees = Array.Empty<int>() };
        }

        /// <summary>
        /// Moves the activity to the time and employee given and marks it "Coordinado"; the contact
        /// changes only when one is given.
        /// </summary>
        public void Schedule(UserInfo user, ActivitySchedule schedule)
        {
            var columns = Times(schedule);
            columns["AttendEmpl"] = schedule.AttendEmpl;
            columns["status"] = 1;
            if (schedule.CntctCode != null)
                columns["CntctCode"] = schedule.CntctCode;
            if (runner.Execute($"UPDATE OCLG SET {string.Join(", ", columns.Keys.Select((c, i) => $"{c} = @p{i}"))} WHERE ClgCode = @code",
                columns.Keys.Select((c, i) => "@p" + i).Append("@code").ToArray(), columns.Values.Append(schedule.ActivityCode).ToArray(), 30) == 0)
                throw new Sb1Exception("No se encontró la actividad.", -2028);
        }

        /// <summary>
        /// A "Coordinado" meeting of the call's customer and contact (unless one is given) about
        /// the call's subject, at the time given, with its line on the call.
        /// </summary>
        public int CreateActivity(UserInfo user, ActivitySchedule schedule)
        {
            var call = runner.ReadRow("SELECT customer, contctCode, subject FROM OSCL WHERE callID = @callID", new[] { "@callID" }, new object[] { schedule.CallID })
                ?? throw new Sb1Exception("No se encontró la llamada de servicio.", -2028);
            var columns = Times(schedule);
            columns["CardCode"] = call["customer"];
            columns["CntctCode"] = schedule.CntctCode ?? call["contctCode"];
            columns["Tel"] = runner.ReadScalar("SELECT Tel1 FROM OCPR WHERE CntctCode = @code", new[] { "@code" }, new object[] { columns["CntctCode"] });
            columns["AttendEmpl"] = schedule.AttendEmpl;
            columns["status"] = 1;
            columns["parentType"] = "191";
            columns["parentId"] = schedule.CallID;
            columns["Details"] = call["subject"];
            return AddActivity(columns);
        }

        /// <summary>
        /// Books the call with the first free technician of the card's department (or AttendEmpl
        /// when given), at the first free start from the next full hour on, in half-hour steps over
        /// seven days; 0 when nobody is free.
        /// </summary>
        public int AutoSchedule(UserInfo user, ActivitySchedule schedule)
        {
            var employees = schedule.AttendEmpl is int employee ? new[] { employee } : Sheriff.Data.Employee.TechniciansIDByInsID(runner, schedule.InsID).ToArray();
            var from = DateTime.Today.AddHours(DateTime.Now.Hour + 1);
            var space = SchAvailableSpace(user, new SpaceRequest
            {
                Employees = employees, From = from, To = from.AddDays(7), Step = TimeSpan.FromMinutes(30),
                Duration = Sb1Tools.TimeSpanFromDuration(schedule.DurationType, schedule.Duration),
            });
            if (space.RangeStart == null)
                return 0;
            return CreateActivity(user, new ActivitySchedule
            {
                CallID = schedule.CallID, Start = space.RangeStart.Value, DurationType = schedule.DurationType, Duration = schedule.Duration, AttendEmpl = space.Employees[0],
            });
        }

        /// <summary>
        /// A copy of the activity (customer, contact, call, times, details) for the colleague
        /// AttendEmpl, following it (prevActvty), with its own line on the call.
        /// </summary>
        public int AddRelatedActivity(UserInfo user, ActivitySchedule schedule)
        {
            var columns = runner.ReadRow("SELECT CardCode, CntctCode, Tel, Priority, status, parentType, parentId, Recontact, BeginTime, endDate, ENDTime, Duration, DurType, Details FROM OCLG WHERE ClgCode = @code",
                new[] { "@code" }, new object[] { schedule.ActivityCode }) ?? throw new Sb1Exception("No se encontró la actividad.", -2028);
            columns["AttendEmpl"] = schedule.AttendEmpl;
            columns["prevActvty"] = schedule.ActivityCode;
            return AddActivity(columns);
        }


        /// <summary>
        /// The OCLG columns of the schedule's start, end and duration.
        /// </summary>
        static Dictionary<string, object> Times(ActivitySchedule schedule)
        {
            var end = schedule.Start + Sb1Tools.TimeSpanFromDuration(schedule.DurationType, schedule.Duration);
            return new Dictionary<string, object>
            {
                { "Recontact", schedule.Start.Date }, { "BeginTime", Time(schedule.Start) }, { "endDate", end.Date }, { "ENDTime", Time(end) },
                { "Duration", schedule.Duration }, { "DurType", schedule.DurationType switch { BoDurations.du_Minuts => "M", BoDurations.du_Days => "D", _ => "H" } },
            };
        }

        /// <summary>
        /// Inserts a meeting activity with the columns given (AttendEmpl among them) and, when it
        /// belongs to a call, the call's next SCL5 line for it; returns its code.
        /// </summary>
        int AddActivity(Dictionary<string, object> columns)
        {
            columns["Action"] = "M";
            columns["CntctDate"] = DateTime.Today;
            columns["CntctTime"] = Time(DateTime.Now);
            var names = columns.Keys.Select((c, i) => "@p" + i).ToArray();
            int code = (int)runner.ReadScalar($"INSERT INTO OCLG ({string.Join(", ", columns.Keys)}) VALUES ({string.Join(", ", names)}) RETURNING ClgCode", names, columns.Values.ToArray());
            if ((string)columns["parentType"] == "191")
                runner.Execute("INSERT INTO SCL5 (SrvcCallId, Line, ClgID, VisOrder) SELECT @callID, ISNULL(MAX(Line), -1) + 1, @code, ISNULL(MAX(VisOrder), -1) + 1 FROM SCL5 WHERE SrvcCallId = @callID",
                    new[] { "@callID", "@code" }, new object[] { columns["parentId"], code }, 30);
            return code;
        }
    }
}
