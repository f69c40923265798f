using BRAVOVO.Client.DataContracts;
using DataAccess;

namespace Sheriff.Models
{
    /// <summary>
    /// The signed-in user with the company and authorizer the app works with. Role "C" is a
    /// customer; any other role is an employee.
    /// </summary>
    public class UserData : UserInfo
    {
        public UserData(UserInfo userInfo)
        {
            Id = userInfo.Id;
            CompanyDB = userInfo.CompanyDB;
            Role = userInfo.Role;
            Name = userInfo.Name;
            Email = userInfo.Email;
            MobilePhone = userInfo.MobilePhone;
            OtherPhone = userInfo.OtherPhone;
        }

        public int CompanyID { get; set; }
        public int Authorizer { get; set; }

        public bool IsCustomer => Role == "C";

        /// <summary>
        /// True when the employee's signature is stored.
        /// </summary>
        public bool HasSignature(ISqlDataSource sqlDB) => sqlDB.ReadScalar("SELECT CAST(CASE WHEN Signature IS NULL THEN 0 ELSE 1 END AS bit) FROM SheriffApp.dbo.Employees WHERE CompanyID = @companyID AND UserID = @userID",
            new[] { "@companyID", "@userID" }, new object[] { CompanyID, Id }) is bool result && result;
    }
}
