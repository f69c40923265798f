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
}
