using BRAVOVO.Client.Models;
using System;
using System.Runtime.Serialization;

namespace Sheriff.Client.DataContracts
{
    /// <summary>
    /// The push token of a device, empty when the device no longer takes messages.
    /// </summary>
    [DataContract]
    public class NotificationRegistration
    {
        [DataMember] public string DeviceID { get; set; }
        [DataMember] public string Platform { get; set; }
        [DataMember] public string Token { get; set; }
    }

    /// <summary>
    /// Where the phone is.
    /// </summary>
    [DataContract]
    public class GeoLocation
    {
        [DataMember] public double Latitude { get; set; }
        [DataMember] public double Longitude { get; set; }
        [DataMember] public double? Altitude { get; set; }
    }

    [DataContract]
    public class ActivityStart : GeoLocation
    {
        [DataMember] public int ActivityCode { get; set; }
        [DataMember] public int CallID { get; set; }
        [DataMember] public DateTime? StartDate { get; set; }
    }

    [DataContract]
    public class ActivityEnd : GeoLocation
    {
        [DataMember] public int ActivityCode { get; set; }
        [DataMember] public string Notes { get; set; }
        [DataMember] public bool RequiringSpareParts { get; set; }
        [DataMember] public string InternalSN { get; set; }
        [DataMember] public short? ProSubType { get; set; }
        [DataMember] public DateTime EndDate { get; set; }
        [DataMember] public decimal TransportHours { get; set; }
        [DataMember] public string[] MeasuringEquipments { get; set; }
        [DataMember] public bool? Billable { get; set; }
        [DataMember] public bool? CloseCall { get; set; }
    }

    /// <summary>
    /// The employees to look among for a free slot of Duration between From and To, trying starts
    /// Step apart; IgnoreActivity is the activity being moved.
    /// </summary>
    [DataContract]
    public class SpaceRequest
    {
        [DataMember] public int[] Employees { get; set; }
        [DataMember] public DateTime From { get; set; }
        [DataMember] public DateTime To { get; set; }
        [DataMember] public TimeSpan Step { get; set; }
        [DataMember] public TimeSpan Duration { get; set; }
        [DataMember] public int? IgnoreActivity { get; set; }
    }

    /// <summary>
    /// The employees free at RangeStart, the first start found; none and no start when there is no
    /// free slot.
    /// </summary>
    [DataContract]
    public class SpaceResult
    {
        [DataMember] public int[] Employees { get; set; }
        [DataMember] public DateTime? RangeStart { get; set; }
    }

    /// <summary>
    /// An activity's time and people: to schedule an activity, create one for a call, find a time
    /// for a call's equipment, or add a colleague to an activity.
    /// </summary>
    [DataContract]
    public class ActivitySchedule
    {
        [DataMember] public int ActivityCode { get; set; }
        [DataMember] public int CallID { get; set; }
        [DataMember] public int InsID { get; set; }
        [DataMember] public DateTime Start { get; set; }
        [DataMember] public BoDurations DurationType { get; set; }
        [DataMember] public decimal Duration { get; set; }
        [DataMember] public int? AttendEmpl { get; set; }
        [DataMember] public int? CntctCode { get; set; }
    }

    [DataContract]
    public class OrderSignature
    {
        [DataMember] public int ActivityCode { get; set; }
        [DataMember] public byte[] Signature { get; set; }
        [DataMember] public int CntctCode { get; set; }
        [DataMember] public bool EndDocument { get; set; }
        [DataMember] public bool ShowEmployeeSignature { get; set; }
    }

    [DataContract]
    public class OrderEmail
    {
        [DataMember] public int ActivityCode { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string CompleteName { get; set; }
        [DataMember] public bool ShowEmployeeSignature { get; set; }
    }

    [DataContract]
    public class CallRequest
    {
        [DataMember] public short CallType { get; set; }
        [DataMember] public int InsID { get; set; }
        [DataMember] public int CntctCode { get; set; }
        [DataMember] public BoSvcCallPriorities Priority { get; set; }
        [DataMember] public string Subject { get; set; }
        [DataMember] public string ProblemDescription { get; set; }
        [DataMember] public string InstLction { get; set; }
    }

    [DataContract]
    public class CallClose
    {
        [DataMember] public int CallID { get; set; }
        [DataMember] public string Resolution { get; set; }
        [DataMember] public short RatingPoints { get; set; }
        [DataMember] public string Comments { get; set; }
    }
}
