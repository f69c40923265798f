using System;
using System.Runtime.Serialization;

namespace BRAVOVO.Client.DataContracts
{
    /// <summary>
    /// The signed-in user as the service knows them.
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string CompanyDB { get; set; }
        [DataMember] public string Role { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string MobilePhone { get; set; }
        [DataMember] public string OtherPhone { get; set; }
    }

    /// <summary>
    /// A password reset request (user only) or change (user, verification code and new password).
    /// </summary>
    [DataContract]
    public class PasswordData
    {
        public PasswordData() { }
        public PasswordData(string userName) => UserName = userName;
        public PasswordData(string userName, string veriCode, string newPassword) : this(userName)
        {
            VeriCode = veriCode;
            NewPassword = newPassword;
        }

        [DataMember] public string UserName { get; set; }
        [DataMember] public string VeriCode { get; set; }
        [DataMember] public string NewPassword { get; set; }
    }

    /// <summary>
    /// The terms an item's price is asked for.
    /// </summary>
    [DataContract]
    public class GetItemPrice
    {
        [DataMember] public string CardCode { get; set; }
        [DataMember] public int UomEntry { get; set; }
        [DataMember] public decimal Quantity { get; set; }
        [DataMember] public string Currency { get; set; }
        [DataMember] public DateTime RefDate { get; set; }
        [DataMember] public int ListNum { get; set; }
    }
}
