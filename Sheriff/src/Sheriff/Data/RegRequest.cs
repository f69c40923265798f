using DataAccess;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sheriff.Data
{
    public enum RegRequestStatusEnum { Requested, ForApproving }

    /// <summary>
    /// A registration request as the back end stores it (SheriffApp.dbo.RegRequests), with the codes
    /// of the business partners the customer is registered for.
    /// </summary>
    [DataContract]
    public class RegRequest
    {
        public RegRequest() { }
        public RegRequest(Dictionary<string, object> data) => data.FillObject(this);

        [DataMember] public int ID { get; set; }
        [DataMember] public int CompanyID { get; set; }
        [DataMember] public string User { get; set; }
        [DataMember] public int UserID { get; set; }
        [DataMember] public string CustomerName { get; set; }
        [DataMember] public string CustomerEmail { get; set; }
        [DataMember] public string CustomerMobile { get; set; }
        [DataMember] public string CustomerPhone1 { get; set; }
        [DataMember] public string CustomerPhone2 { get; set; }
        [DataMember] public string Position { get; set; }
        [DataMember] public int Authorizer { get; set; }
        [DataMember] public string[] BusinessPartners { get; set; }
    }
}
