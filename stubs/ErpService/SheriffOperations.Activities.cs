// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): starting and ending
// an activity, and signing and sending its service order.
using System;
using System.Linq;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    public partial class SheriffOperations
    {
        /// <summary>
        /// The real start on the call's activity line (the given date, else now), the place on the
        /// activity's location row, and the activity's service order when it has none.
        /// </summary>
        public void StartActivity(UserInfo user, ActivityStart start)
        {
            var date = start.StartDate ?? DateTime.Now;
            if (0 == runner.Execute("UPDATE SCL5 SET U_FechaRealizado = @date, U_HoraRealizado = @time WHERE SrvcCallId = @callID AND ClgID = @activityCode",
                    new[] { "@date", "@time", "@callID", "@activityCode" }, new object[] { date.Date, Time(date), start.CallID, start.ActivityCode }, 30))
                throw new Sb1Exception("No se encontró la actividad en la llamada de servicio.", -2028);
            int companyID = CompanyID(user);
            SaveLocation(companyID, start.ActivityCode, "Start", start, date, null);
            CreateOrder(companyID, start.ActivityCode);
        }

        /// <summary>
        /// The real end on the call's activity line; the notes and status "Por firmar" on the
        /// activity; the internal serial on the call's equipment when it has none; the call's
        /// problem subtype; the place and whether to close the call on the location row; travel
        /// time, billing, spare parts and measuring equipments on the service order.
        /// </summary>
        public void EndActivity(UserInfo user, ActivityEnd end)
        {
            var callID = runner.ReadScalar("SELECT parentId FROM OCLG WHERE ClgCode = @activityCode AND parentType = '191'", new[] { "@activityCode" }, new object[] { end.ActivityCode })
                ?? throw new Sb1Exception("No se encontró la actividad de la llamada de servicio.", -2028);
            var names = new[] { "@activityCode", "@callID", "@date", "@time", "@notes", "@internalSN", "@proSubType" };
            var values = new object[] { end.ActivityCode, callID, end.EndDate.Date, Time(end.EndDate), end.Notes, end.InternalSN, end.ProSubType };
            runner.Execute("UPDATE SCL5 SET U_FechaFRealizado = @date, U_HoraFRealizado = @time WHERE SrvcCallId = @callID AND ClgID = @activityCode; " +
                "UPDATE OCLG SET Notes = @notes, status = 2 WHERE ClgCode = @activityCode", names, values, 30);
            if (!string.IsNullOrEmpty(end.InternalSN))
                runner.Execute("UPDATE OINS SET internalSN = @internalSN WHERE insID = (SELECT insID FROM OSCL WHERE callID = @callID) AND ISNULL(internalSN, '') = ''", names, values, 30);
            if (end.ProSubType != null)
                runner.Execute("UPDATE OSCL SET ProSubType = @proSubType WHERE callID = @callID", names, values, 30);
            int companyID = CompanyID(user);
            SaveLocation(companyID, end.ActivityCode, "End", end, end.EndDate, end.CloseCall);
            CreateOrder(companyID, end.ActivityCode);
            runner.Execute("UPDATE SheriffApp.dbo.OrdenDeServicio SET TransportHours = @transportHours, Billable = @billable, RequiringSpareParts = @requiringSpareParts, " +
                "MeasuringEquipments = @measuringEquipments WHERE CompanyID = @companyID AND ClgCode = @activityCode",
                new[] { "@transportHours", "@billable", "@requiringSpareParts", "@measuringEquipments", "@companyID", "@activityCode" },
                new object[] { end.TransportHours, end.Billable, end.RequiringSpareParts, string.Join("\n", end.MeasuringEquipments ?? Array.Empty<string>()), companyID, end.ActivityCode }, 30);
        }

        /// <summary>
        /// The customer's signature and contact on the order, with the attending employee's own
        /// signature when it is to be shown; with EndDocument, the signed order's PDF as well.
        /// </summary>
        public void SignOrdenDeServicio(UserInfo user, OrderSignature signature)
        {
            int companyID = CompanyID(user);
            var employeeSignature = signature.ShowEmployeeSignature
                ? runner.ReadScalar("SELECT T0.Signature FROM SheriffApp.dbo.Employees AS T0 INNER JOIN OCLG AS T1 ON T1.AttendEmpl = T0.UserID WHERE T0.CompanyID = @companyID AND T1.ClgCode = @activityCode",
                    new[] { "@companyID", "@activityCode" }, new object[] { companyID, signature.ActivityCode })
                : null;
            if (0 == runner.Execute("UPDATE SheriffApp.dbo.OrdenDeServicio SET Signature2 = @signature, CntctCode = @cntctCode, ShowEmployeeSignature = @show, Signature3 = @employeeSignature " +
                    "WHERE CompanyID = @companyID AND ClgCode = @activityCode",
                    new[] { "@signature", "@cntctCode", "@show", "@employeeSignature", "@companyID", "@activityCode" },
                    new object[] { signature.Signature, signature.CntctCode, signature.ShowEmployeeSignature, employeeSignature, companyID, signature.ActivityCode }, 30))
                throw new Sb1Exception("No se encontró la orden de servicio.", -2028);
            if (signature.EndDocument)
                runner.Execute("UPDATE SheriffApp.dbo.OrdenDeServicio SET SignedDocument = @document WHERE CompanyID = @companyID AND ClgCode = @activityCode",
                    new[] { "@document", "@companyID", "@activityCode" },
                    new object[] { ServiceOrderRenderer.Pdf(ServiceOrder(user, signature.ActivityCode, signature.ShowEmployeeSignature)), companyID, signature.ActivityCode }, 30);
        }

        /// <summary>
        /// Puts a message with the order's PDF attached in the outbox, the stand-in's mail.
        /// </summary>
        public void SendEmail(UserInfo user, OrderEmail email)
        {
            var pdf = ServiceOrderRenderer.Pdf(ServiceOrder(user, email.ActivityCode, email.ShowEmployeeSignature));
            var number = runner.ReadScalar("SELECT Number FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = @companyID AND ClgCode = @activityCode",
                new[] { "@companyID", "@activityCode" }, new object[] { CompanyID(user), email.ActivityCode });
            var order = $"OSD-{number:0000}";
            runner.Execute("INSERT INTO SheriffApp.dbo.Outbox (Recipient, Subject, Body, AttachmentName, Attachment) VALUES (@recipient, @subject, @body, @attachmentName, @attachment)",
                new[] { "@recipient", "@subject", "@body", "@attachmentName", "@attachment" },
                new object[] { email.Email, $"Orden de servicio {order}",
                    $"Estimado(a) {email.CompleteName}:\n\nLe enviamos adjunta la orden de servicio {order} de la actividad {email.ActivityCode}.\n\nSaludos cordiales.",
                    order + ".pdf", pdf }, 30);
        }


        /// <summary>
        /// Keeps where and when the activity started or ended (prefix "Start" or "End") on its
        /// location row, made when missing, and whether to close the call when that is given.
        /// </summary>
        void SaveLocation(int companyID, int activityCode, string prefix, GeoLocation location, DateTime date, bool? closeCall) =>
            runner.Execute(string.Format("IF EXISTS (SELECT * FROM SheriffApp.dbo.ActivityLocations WHERE CompanyID = @companyID AND ActivityID = @activityCode) BEGIN " +
                "UPDATE SheriffApp.dbo.ActivityLocations SET {0}Latitude = @latitude, {0}Longitude = @longitude, {0}Altitude = @altitude, {0}Date = @date, CloseCall = ISNULL(@closeCall, CloseCall) " +
                "WHERE CompanyID = @companyID AND ActivityID = @activityCode END ELSE " +
                "INSERT INTO SheriffApp.dbo.ActivityLocations (CompanyID, ActivityID, {0}Latitude, {0}Longitude, {0}Altitude, {0}Date, CloseCall) " +
                "VALUES (@companyID, @activityCode, @latitude, @longitude, @altitude, @date, @closeCall)", prefix),
                new[] { "@companyID", "@activityCode", "@latitude", "@longitude", "@altitude", "@date", "@closeCall" },
                new object[] { companyID, activityCode, location.Latitude, location.Longitude, location.Altitude, date, closeCall }, 30);

        /// <summary>
        /// Makes the activity's service order, with the company's next number, when it has none.
        /// </summary>
        void CreateOrder(int companyID, int activityCode) =>
            runner.Execute("IF NOT EXISTS (SELECT * FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = @companyID AND ClgCode = @activityCode) BEGIN " +
                "INSERT INTO SheriffApp.dbo.OrdenDeServicio (CompanyID, ClgCode, Number) SELECT @companyID, @activityCode, ISNULL(MAX(Number), 0) + 1 FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = @companyID " +
                "END", new[] { "@companyID", "@activityCode" }, new object[] { companyID, activityCode }, 30);
    }
}
