using BRAVOVO.Client.Models;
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

        public Sb1Client(string companyDB, string userName, string password = null) : base(BaseUri, companyDB, userName, password) { }

        #region Sheriff operations

        public void RegisterForNotification(string deviceID, string platform, string token) =>
            HttpPutObject("shf/notification", new DataContracts.NotificationRegistration { DeviceID = deviceID, Platform = platform, Token = token });
        public bool ToogleOnlineStatus(double latitude, double longitude, double? altitude) => throw new NotImplementedException();

        public void StartActivity(int activityCode, int callID, double latitude, double longitude, double? altitude, DateTime? startDate) => throw new NotImplementedException();
        public void EndActivity(int activityCode, string notes, double latitude, double longitude, double? altitude, bool requiringSpareParts, string internalSN,
            short? proSubType, DateTime endDate, decimal transportHours, string[] measuringEquipments, bool? billable, bool? closeCall) => throw new NotImplementedException();

        public int[] SchAvailableSpace(IEnumerable<int> employees, DateTime from, DateTime to, TimeSpan step, TimeSpan duration, out DateTime? rangeStart, int? ignoreActivity = null) => throw new NotImplementedException();
        public void Schedule(int activityCode, DateTime start, BoDurations durationType, decimal duration, int attendEmpl, int? cntctCode) => throw new NotImplementedException();
        public int CreateActivity(int callID, DateTime start, BoDurations durationType, decimal duration, int attendEmpl, int? cntctCode) => throw new NotImplementedException();
        public int AutoSchedule(int callID, int insID, BoDurations durationType, decimal duration, int? attendEmpl = null) => throw new NotImplementedException();
        public int AddRelatedActivity(int activityCode, int employeeId) => throw new NotImplementedException();

        public void SignOrdenDeServicio(int activityCode, Stream signature, int cntctCode, bool endDocument, bool showEmployeeSignature) => throw new NotImplementedException();
        public Stream GetOrdenDeServicioPdf(int activityCode, bool showEmployeeSignature) =>
            HttpGetStream($"shf/orden/{activityCode}/pdf?showEmployeeSignature={showEmployeeSignature}", TelviTix.DataFormat.Binary);
        public Stream GetOrdenDeServicioImg(int activityCode) => HttpGetStream($"shf/orden/{activityCode}/img", TelviTix.DataFormat.Binary);
        public void SendEmail(int activityCode, string email, string completeName, bool showEmployeeSignature) => throw new NotImplementedException();

        public int CreateCall(short callType, int insID, int cntctCode, BoSvcCallPriorities priority, string subject, string problemDescription, string instLction) => throw new NotImplementedException();
        public void CloseCall(int callID, string resolution, short ratingPoints, string comments) => throw new NotImplementedException();

        public int RegRequestAdd(Data.RegRequest request) => throw new NotImplementedException();
        public void RegRequestUpdate(Data.RegRequest request) => throw new NotImplementedException();
        public void RegRequestApprove(Data.RegRequest request) => throw new NotImplementedException();

        #endregion
    }
}
