// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): the work behind the
// Sheriff client's own operations, on the tables the app reads back.
using BRAVOVO.Client.DataContracts;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public class SheriffOperations
    {
        readonly SqlRunner runner;

        public SheriffOperations(SqlRunner runner) => this.runner = runner;

        int CompanyID(UserInfo user) => (int)runner.ReadScalar("SELECT ID FROM SheriffApp.dbo.Companies WHERE [Name] = @company", new[] { "@company" }, new object[] { user.CompanyDB });

        /// <summary>
        /// Keeps the device's latest push token for the user; an empty token stays as the sign that
        /// the device takes no more messages.
        /// </summary>
        public void RegisterForNotification(UserInfo user, NotificationRegistration registration) =>
            runner.Execute("DELETE FROM SheriffApp.dbo.PushDevices WHERE CompanyID = @companyID AND DeviceID = @deviceID; " +
                "INSERT INTO SheriffApp.dbo.PushDevices (CompanyID, UserID, DeviceID, Platform, Token, Updated) VALUES (@companyID, @userID, @deviceID, @platform, @token, GETDATE())",
                new[] { "@companyID", "@userID", "@deviceID", "@platform", "@token" },
                new object[] { CompanyID(user), user.Id, registration.DeviceID, registration.Platform, registration.Token ?? "" }, 30);
    }
}
