// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): the work behind the
// Sheriff client's own operations, on the tables the app reads back.
using System.Collections.Generic;
using System.Linq;
using BRAVOVO.Client.DataContracts;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public partial class SheriffOperations
    {
        readonly SqlRunner runner;

        public SheriffOperations(SqlRunner runner) => this.runner = runner;

        /// <summary>
        /// A time of day as the ERP keeps it: HHMM.
        /// </summary>
        static short Time(System.DateTime time) => (short)(time.Hour * 100 + time.Minute);

        int CompanyID(UserInfo user) => (int)runner.ReadScalar("SELECT ID FROM SheriffApp.dbo.Companies WHERE [Name] = @company", new[] { "@company" }, new object[] { user.CompanyDB });

        /// <summary>
        /// The lines of the activity's service order, from the order, the activity, its call and
        /// equipment; the employee's signature is named only when it is shown.
        /// </summary>
        public IEnumerable<string> ServiceOrder(UserInfo user, int activityCode, bool showEmployeeSignature)
        {
            var order = runner.ReadRow("SELECT T0.Number, T0.Signature, T0.Signature2, T0.SignedDocument, T1.CardCode, T2.CardName, T1.Details, T1.Notes, " +
                "T3.firstName + ' ' + T3.lastName AS Technician, T4.FirstName + ' ' + T4.LastName AS Contact, T5.callID, T5.subject, T5.itemName, T5.manufSN, " +
                "dbo.SAPDateTime2DateTime(T6.U_FechaRealizado, T6.U_HoraRealizado) AS StartDate, dbo.SAPDateTime2DateTime(T6.U_FechaFRealizado, T6.U_HoraFRealizado) AS EndDate, " +
                "(SELECT X0.Signature FROM SheriffApp.dbo.Employees AS X0 WHERE X0.CompanyID = T0.CompanyID AND X0.UserID = T1.AttendEmpl) AS EmployeeSignature " +
                "FROM SheriffApp.dbo.OrdenDeServicio AS T0 INNER JOIN OCLG AS T1 ON T1.ClgCode = T0.ClgCode LEFT JOIN OCRD AS T2 ON T2.CardCode = T1.CardCode " +
                "LEFT JOIN OHEM AS T3 ON T3.empID = T1.AttendEmpl LEFT JOIN OCPR AS T4 ON T4.CntctCode = ISNULL(T0.CntctCode, T1.CntctCode) " +
                "LEFT JOIN OSCL AS T5 ON T5.callID = T1.parentId AND T1.parentType = '191' LEFT JOIN SCL5 AS T6 ON T6.SrvcCallId = T5.callID AND T6.ClgID = T1.ClgCode " +
                "WHERE T0.CompanyID = @companyID AND T0.ClgCode = @activityCode", new[] { "@companyID", "@activityCode" }, new object[] { CompanyID(user), activityCode })
                ?? throw new BRAVOVO.Client.Models.Sb1Exception("No se encontró la orden de servicio.", -2028);
            var lines = new List<string>
            {
                $"Orden de servicio OSD-{order["Number"]:0000}",
                $"Actividad: {activityCode}",
                $"Cliente: {order["CardCode"]} {order["CardName"]}",
                $"Contacto: {order["Contact"]}",
                $"Técnico: {order["Technician"]}",
                $"Llamada: {order["callID"]} {order["subject"]}",
                $"Equipo: {order["itemName"]}, serie {order["manufSN"]}",
                $"Inicio: {order["StartDate"]:g}",
                $"Fin: {order["EndDate"]:g}",
                $"Detalles: {order["Details"]}",
                "Notas:",
                $"Firma del cliente: {(order["Signature"] != null || order["Signature2"] != null ? "registrada" : "pendiente")}"
            };
            lines.InsertRange(lines.IndexOf("Notas:") + 1, (order["Notes"] as string ?? "").Split('\n').Select(line => "  " + line.TrimEnd('\r')));
            if (showEmployeeSignature)
                lines.Add($"Firma del técnico: {(order["EmployeeSignature"] != null ? "registrada" : "pendiente")}");
            return lines;
        }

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
