/*
 * Declares the ERP client surface the app works through. It adds account, notification, activity,
 * scheduling, service-order, service-call and registration-request operations to the
 * non-transactable client. Because it also inherits ISqlDataSource, the same object runs the raw
 * queries that the Data and Models classes build. Throughout, activities are named by activity
 * code, service calls by call ID and equipment cards by insID.
 */
using BRAVOVO.Client;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using DataAccess;
using System;
using System.Collections.Generic;
using System.IO;

namespace Sheriff.Client
{
    /// <summary>
    /// The ERP client with the Sheriff operations that the app calls.
    /// </summary>
    public interface ISheriffSb1Client : INonTransactableSb1Client, ISqlDataSource
    {
        UserInfo UserInfo { get; }
        string[] GetDatabases();
        void ResetPassword();
        void ChangePassword(string veriCode, string newPassword);

        void RegisterForNotification(string deviceID, string platform, string token);
        /// <summary>
        /// Takes the current position, like StartActivity and EndActivity, with altitude as the
        /// only nullable coordinate.
        /// </summary>
        bool ToogleOnlineStatus(double latitude, double longitude, double? altitude);

        void StartActivity(int activityCode, int callID, double latitude, double longitude, double? altitude, DateTime? startDate);
        void EndActivity(int activityCode, string notes, double latitude, double longitude, double? altitude, bool requiringSpareParts, string internalSN,
            short? proSubType, DateTime endDate, decimal transportHours, string[] measuringEquipments, bool? billable, bool? closeCall);

        /// <summary>
        /// Takes a group of employees, a from–to window walked in steps of the given length, and a
        /// visit duration. Besides the int array, it hands back a nullable range start through the
        /// out parameter. ignoreActivity is optional and defaults to null.
        /// </summary>
        int[] SchAvailableSpace(IEnumerable<int> employees, DateTime from, DateTime to, TimeSpan step, TimeSpan duration, out DateTime? rangeStart, int? ignoreActivity = null);
        void Schedule(int activityCode, DateTime start, BoDurations durationType, decimal duration, int attendEmpl, int? cntctCode);
        /// <summary>
        /// Unlike Schedule, which takes an existing activity code, this takes a call ID and returns
        /// an int.
        /// </summary>
        int CreateActivity(int callID, DateTime start, BoDurations durationType, decimal duration, int attendEmpl, int? cntctCode);
        /// <summary>
        /// attendEmpl is optional here and defaults to null, while Schedule and CreateActivity
        /// require it.
        /// </summary>
        int AutoSchedule(int callID, int insID, BoDurations durationType, decimal duration, int? attendEmpl = null);
        int AddRelatedActivity(int activityCode, int employeeId);

        /// <summary>
        /// showEmployeeSignature also appears on GetOrdenDeServicioPdf and SendEmail, so all three
        /// share the same signature option.
        /// </summary>
        void SignOrdenDeServicio(int activityCode, Stream signature, int cntctCode, bool endDocument, bool showEmployeeSignature);
        Stream GetOrdenDeServicioPdf(int activityCode, bool showEmployeeSignature);
        Stream GetOrdenDeServicioImg(int activityCode);
        void SendEmail(int activityCode, string email, string completeName, bool showEmployeeSignature);

        int CreateCall(short callType, int insID, int cntctCode, BoSvcCallPriorities priority, string subject, string problemDescription, string instLction);
        void CloseCall(int callID, string resolution, short ratingPoints, string comments);

        /// <summary>
        /// All three calls take the whole Data.RegRequest; only the add returns a value, an int.
        /// </summary>
        int RegRequestAdd(Data.RegRequest request);
        void RegRequestUpdate(Data.RegRequest request);
        void RegRequestApprove(Data.RegRequest request);
    }
}
