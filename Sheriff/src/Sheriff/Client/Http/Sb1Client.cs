/*
 * Extends the base ERP HTTP client with the app's own operations under the shf/ routes. Each
 * method packs its arguments into one of the DataContracts types and sends it with HttpPutObject
 * or HttpPostObject, or reads a binary body with HttpGetStream. Methods returning an int or a bool
 * take that value from the response. Every instance reads the shared static BaseUri when it is
 * constructed.
 */
using BRAVOVO.Client.Models;
using Sheriff.Client.DataContracts;
using System.Linq;
using TelviTix;
using System;
using System.Collections.Generic;
using System.IO;

namespace Sheriff.Client.Http
{
    /// <summary>
    /// The ERP client over HTTP at BaseUri, signed in as companyDB\userName.
    /// </summary>
    public class Sb1Client : BRAVOVO.Client.Http.Sb1Client, ISheriffSb1Client
    {
        /// <summary>
        /// The back end's address, set from the app's settings before the first client is made.
        /// </summary>
        public static string BaseUri { get; set; }

        /// <summary>
        /// BaseUri is passed to the base constructor here, so a client keeps the address in force
        /// when it was made. The password defaults to null for clients that only ask for a code or
        /// the database list.
        /// </summary>
        public Sb1Client(string companyDB, string userName, string password = null) : base(BaseUri, companyDB, userName, password) { }

        #region Sheriff operations

        public void RegisterForNotification(string deviceID, string platform, string token) =>
            HttpPutObject("shf/notification", new NotificationRegistration { DeviceID = deviceID, Platform = platform, Token = token });
        /// <summary>
        /// Sends the position with PUT and returns the bool the back end answers with.
        /// </summary>
        public bool ToogleOnlineStatus(double latitude, double longitude, double? altitude) =>
            HttpPutObject<bool, GeoLocation>("shf/online", new GeoLocation { Latitude = latitude, Longitude = longitude, Altitude = altitude });

        /// <summary>
        /// StartDate is sent as null when the caller passes null. The position goes in the
        /// GeoLocation fields that ActivityStart inherits.
        /// </summary>
        public void StartActivity(int activityCode, int callID, double latitude, double longitude, double? altitude, DateTime? startDate) =>
            HttpPutObject("shf/activity/start", new ActivityStart { ActivityCode = activityCode, CallID = callID, Latitude = latitude, Longitude = longitude, Altitude = altitude, StartDate = startDate });
        /// <summary>
        /// Each argument maps to the ActivityEnd field of the same name. The nullable proSubType,
        /// altitude, billable and closeCall are sent as null when null.
        /// </summary>
        public void EndActivity(int activityCode, string notes, double latitude, double longitude, double? altitude, bool requiringSpareParts, string internalSN,
            short? proSubType, DateTime endDate, decimal transportHours, string[] measuringEquipments, bool? billable, bool? closeCall) =>
            HttpPutObject("shf/activity/end", new ActivityEnd
            {
                ActivityCode = activityCode, Notes = notes, Latitude = latitude, Longitude = longitude, Altitude = altitude, RequiringSpareParts = requiringSpareParts, InternalSN = internalSN,
                ProSubType = proSubType, EndDate = endDate, TransportHours = transportHours, MeasuringEquipments = measuringEquipments, Billable = billable, CloseCall = closeCall
            });

        public int[] SchAvailableSpace(IEnumerable<int> employees, DateTime from, DateTime to, TimeSpan step, TimeSpan duration, out DateTime? rangeStart, int? ignoreActivity = null)
        {
            // Employees is turned into an array so the request carries a fixed list. The first
            // free start comes back through rangeStart, and the free employees come back as the
            // result.
            var result = HttpPostObject<SpaceResult, SpaceRequest>("shf/schedule/space", new SpaceRequest { Employees = employees.ToArray(), From = from, To = to, Step = step, Duration = duration, IgnoreActivity = ignoreActivity });
            rangeStart = result.RangeStart;
            // A missing employee list becomes an empty array, so callers can test Length without a
            // null check.
            return result.Employees ?? Array.Empty<int>();
        }
        /// <summary>
        /// Schedule, CreateActivity, AutoSchedule and AddRelatedActivity all send an
        /// ActivitySchedule and fill only the fields their route needs. Unset int fields go as 0
        /// and unset nullable ones as null; for example, AddRelatedActivity sends just ActivityCode
        /// and AttendEmpl.
        /// </summary>
        public void Schedule(int activityCode, DateTime start, BoDurations durationType, decimal duration, int attendEmpl, int? cntctCode) =>
            HttpPutObject("shf/schedule", new ActivitySchedule { ActivityCode = activityCode, Start = start, DurationType = durationType, Duration = duration, AttendEmpl = attendEmpl, CntctCode = cntctCode });
        public int CreateActivity(int callID, DateTime start, BoDurations durationType, decimal duration, int attendEmpl, int? cntctCode) =>
            HttpPostObject<int, ActivitySchedule>("shf/schedule/activity", new ActivitySchedule { CallID = callID, Start = start, DurationType = durationType, Duration = duration, AttendEmpl = attendEmpl, CntctCode = cntctCode });
        /// <summary>
        /// No Start is set here, so it goes as DateTime's default value. The int the back end
        /// answers with is returned.
        /// </summary>
        public int AutoSchedule(int callID, int insID, BoDurations durationType, decimal duration, int? attendEmpl = null) =>
            HttpPostObject<int, ActivitySchedule>("shf/schedule/auto", new ActivitySchedule { CallID = callID, InsID = insID, DurationType = durationType, Duration = duration, AttendEmpl = attendEmpl });
        public int AddRelatedActivity(int activityCode, int employeeId) =>
            HttpPostObject<int, ActivitySchedule>("shf/schedule/partner", new ActivitySchedule { ActivityCode = activityCode, AttendEmpl = employeeId });

        /// <summary>
        /// The signature stream is turned into a byte array so it travels inside the OrderSignature
        /// body.
        /// </summary>
        public void SignOrdenDeServicio(int activityCode, Stream signature, int cntctCode, bool endDocument, bool showEmployeeSignature) =>
            HttpPutObject("shf/orden/sign", new OrderSignature { ActivityCode = activityCode, Signature = signature.ToArray(), CntctCode = cntctCode, EndDocument = endDocument, ShowEmployeeSignature = showEmployeeSignature });
        /// <summary>
        /// The flag is written into the query string through bool's ToString, as True or False. The
        /// PDF comes back as a binary stream.
        /// </summary>
        public Stream GetOrdenDeServicioPdf(int activityCode, bool showEmployeeSignature) =>
            HttpGetStream($"shf/orden/{activityCode}/pdf?showEmployeeSignature={showEmployeeSignature}", DataFormat.Binary);
        public Stream GetOrdenDeServicioImg(int activityCode) => HttpGetStream($"shf/orden/{activityCode}/img", DataFormat.Binary);
        /// <summary>
        /// HttpPostObject is used without a result type, so nothing is read back.
        /// </summary>
        public void SendEmail(int activityCode, string email, string completeName, bool showEmployeeSignature) =>
            HttpPostObject("shf/orden/email", new OrderEmail { ActivityCode = activityCode, Email = email, CompleteName = completeName, ShowEmployeeSignature = showEmployeeSignature });

        /// <summary>
        /// Returns the int the back end answers with for the new call.
        /// </summary>
        public int CreateCall(short callType, int insID, int cntctCode, BoSvcCallPriorities priority, string subject, string problemDescription, string instLction) =>
            HttpPostObject<int, CallRequest>("shf/call", new CallRequest { CallType = callType, InsID = insID, CntctCode = cntctCode, Priority = priority, Subject = subject, ProblemDescription = problemDescription, InstLction = instLction });
        public void CloseCall(int callID, string resolution, short ratingPoints, string comments) =>
            HttpPutObject("shf/call/close", new CallClose { CallID = callID, Resolution = resolution, RatingPoints = ratingPoints, Comments = comments });

        /// <summary>
        /// The same RegRequest is sent with POST to add it and with PUT to update or approve it.
        /// Only the route tells update from approve.
        /// </summary>
        public int RegRequestAdd(Data.RegRequest request) => HttpPostObject<int, Data.RegRequest>("shf/regrequest", request);
        public void RegRequestUpdate(Data.RegRequest request) => HttpPutObject("shf/regrequest", request);
        public void RegRequestApprove(Data.RegRequest request) => HttpPutObject("shf/regrequest/approve", request);

        #endregion
    }
}
