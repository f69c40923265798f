// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): service calls, the
// employees' online status and registration requests.
using System;
using System.Linq;
using System.Security.Cryptography;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using Sheriff.Client.DataContracts;
using Sheriff.Data;

namespace ErpService
{
    public partial class SheriffOperations
    {

        /// <summary>
        /// A new open call of the customer of the equipment card, with the card's item and its
        /// active contract.
        /// </summary>
        public int CreateCall(UserInfo user, CallRequest call)
        {
            var now = DateTime.Now;
            var card = runner.ReadRow("SELECT T0.customer, T0.custmrName, T0.itemCode, T0.itemName, T0.manufSN, T0.internalSN, T0.street, T0.city, T0.State, T0.country, " +
                "(SELECT MAX(X0.ContractID) FROM CTR1 AS X0 INNER JOIN OCTR AS X1 ON X1.ContractID = X0.ContractID WHERE X0.InsID = T0.insID AND X1.[Status] = 'A' AND X0.EndDate >= @today) AS contractID " +
                "FROM OINS AS T0 WHERE T0.insID = @insID", new[] { "@insID", "@today" }, new object[] { call.InsID, now.Date }) ?? throw new Sb1Exception("No existe el equipo.", -2028);
            var values = card.Values.Concat(new object[] { call.Subject, call.CntctCode, call.InsID, "LMH"[(int)call.Priority].ToString(), call.CallType, now.Date, Time(now), call.ProblemDescription, call.InstLction }).ToArray();
            return (int)runner.ReadScalar("INSERT INTO OSCL (customer, custmrName, itemCode, itemName, manufSN, internalSN, Street, City, State, Country, contractID, subject, contctCode, insID, priority, callType, " +
                "createDate, createTime, descrption, AddrName, status) VALUES (@customer, @name, @itemCode, @itemName, @manufSN, @internalSN, @street, @city, @state, @country, @contractID, @subject, @cntctCode, @insID, " +
                "@priority, @callType, @today, @time, @description, @instLction, -3) RETURNING callID",
                new[] { "@customer", "@name", "@itemCode", "@itemName", "@manufSN", "@internalSN", "@street", "@city", "@state", "@country", "@contractID",
                    "@subject", "@cntctCode", "@insID", "@priority", "@callType", "@today", "@time", "@description", "@instLction" }, values);
        }

        public void CloseCall(UserInfo user, CallClose close)
        {
            var now = DateTime.Now;
            if (0 == runner.Execute("UPDATE OSCL SET status = -1, resolution = @resolution, closeDate = @today, closeTime = @time, U_Calificacion = @rating, U_ComentariosCierre = @comments WHERE callID = @callID",
                new[] { "@resolution", "@today", "@time", "@rating", "@comments", "@callID" }, new object[] { close.Resolution, now.Date, Time(now), close.RatingPoints, close.Comments, close.CallID }, 30))
                throw new Sb1Exception("No existe la llamada de servicio.", -2028);
        }

        /// <summary>
        /// Turns the employee's availability over and keeps where they are; the first time the
        /// employee turns online.
        /// </summary>
        public bool ToogleOnlineStatus(UserInfo user, GeoLocation location)
        {
            var values = new object[] { CompanyID(user), user.Id, user.Email, location.Latitude, location.Longitude, location.Altitude, DateTime.Now };
            var names = new[] { "@companyID", "@userID", "@user", "@latitude", "@longitude", "@altitude", "@now" };
            if (0 == runner.Execute("UPDATE SheriffApp.dbo.Employees SET Available = CASE WHEN Available = 1 THEN 0 ELSE 1 END, Latitude = @latitude, Longitude = @longitude, Altitude = @altitude, LocationDate = @now " +
                "WHERE CompanyID = @companyID AND UserID = @userID", names, values, 30))
                runner.Execute("INSERT INTO SheriffApp.dbo.Employees (CompanyID, UserID, [User], Available, Latitude, Longitude, Altitude, LocationDate) VALUES (@companyID, @userID, @user, 1, @latitude, @longitude, @altitude, @now)", names, values, 30);
            return (bool)runner.ReadScalar("SELECT Available FROM SheriffApp.dbo.Employees WHERE CompanyID = @companyID AND UserID = @userID", names, values);
        }

        public int RegRequestAdd(UserInfo user, RegRequest request)
        {
            request.ID = (int)runner.ReadScalar("INSERT INTO SheriffApp.dbo.RegRequests (CompanyID, [User], UserID, CustomerName, CustomerEmail, CustomerMobile, CustomerPhone1, CustomerPhone2, Position, Authorizer) " +
                "VALUES (@companyID, @user, @userID, @name, @email, @mobile, @phone1, @phone2, @position, @authorizer) RETURNING ID", RequestNames, RequestValues(user, request));
            SaveCardCodes(request);
            return request.ID;
        }

        public void RegRequestUpdate(UserInfo user, RegRequest request)
        {
            runner.Execute("UPDATE SheriffApp.dbo.RegRequests SET CustomerName = @name, CustomerEmail = @email, CustomerMobile = @mobile, CustomerPhone1 = @phone1, CustomerPhone2 = @phone2, " +
                "Position = @position, Authorizer = @authorizer WHERE ID = @id", RequestNames, RequestValues(user, request), 30);
            SaveCardCodes(request);
        }

        /// <summary>
        /// The customer becomes a contact person of each business partner of the request and a user
        /// of the app; the mail with the code to choose a password goes to the outbox, and the
        /// request is done.
        /// </summary>
        public void RegRequestApprove(UserInfo user, RegRequest request)
        {
            var names = request.CustomerName.Split(' ', 2);
            int? contact = null;
            foreach (var cardCode in request.BusinessPartners ?? Array.Empty<string>())
                contact ??= (int?)runner.ReadScalar("SELECT CntctCode FROM OCPR WHERE CardCode = @cardCode AND E_MailL = @email", new[] { "@cardCode", "@email" }, new object[] { cardCode, request.CustomerEmail }) ??
                    (int)runner.ReadScalar("INSERT INTO OCPR (CardCode, Name, FirstName, LastName, Position, Tel1, Tel2, Cellolar, E_MailL, Active, NFeRcpn, NotResdSch) " +
                        "VALUES (@cardCode, @name, @firstName, @lastName, @position, @phone1, @phone2, @mobile, @email, 'Y', 'Y', 'N') RETURNING CntctCode",
                        new[] { "@cardCode", "@name", "@firstName", "@lastName", "@position", "@phone1", "@phone2", "@mobile", "@email" },
                        new object[] { cardCode, request.CustomerName, names[0], names.ElementAtOrDefault(1), request.Position, request.CustomerPhone1, request.CustomerPhone2, request.CustomerMobile, request.CustomerEmail });
            var code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            runner.Execute("INSERT INTO SheriffApp.dbo.ServiceUsers (CompanyDB, UserName, Role, UserID, Name, Email, MobilePhone, OtherPhone, VeriCode) " +
                "VALUES (@company, @email, 'C', @contact, @name, @email, @mobile, @phone1, @code); " +
                "INSERT INTO SheriffApp.dbo.Outbox (Recipient, Subject, Body) VALUES (@email, 'Bienvenido a Sheriff', 'Su usuario es ' + @email + '. Código para elegir su contraseña: ' + @code); " +
                "DELETE FROM SheriffApp.dbo.RegRequestCardCode WHERE RegRequestID = @id; DELETE FROM SheriffApp.dbo.RegRequests WHERE ID = @id",
                new[] { "@company", "@email", "@contact", "@name", "@mobile", "@phone1", "@code", "@id" },
                new object[] { user.CompanyDB, request.CustomerEmail, contact ?? 0, request.CustomerName, request.CustomerMobile, request.CustomerPhone1, code, request.ID }, 30);
        }

        static readonly string[] RequestNames = { "@companyID", "@user", "@userID", "@name", "@email", "@mobile", "@phone1", "@phone2", "@position", "@authorizer", "@id" };

        object[] RequestValues(UserInfo user, RegRequest request) => new object[] { CompanyID(user), user.Email, user.Id, request.CustomerName, request.CustomerEmail, request.CustomerMobile,
            request.CustomerPhone1, request.CustomerPhone2, request.Position, request.Authorizer, request.ID };

        void SaveCardCodes(RegRequest request)
        {
            runner.Execute("DELETE FROM SheriffApp.dbo.RegRequestCardCode WHERE RegRequestID = @id", new[] { "@id" }, new object[] { request.ID }, 30);
            foreach (var cardCode in request.BusinessPartners ?? Array.Empty<string>())
                runner.Execute("INSERT INTO SheriffApp.dbo.RegRequestCardCode (RegRequestID, CardCode) VALUES (@id, @cardCode)", new[] { "@id", "@cardCode" }, new object[] { request.ID, cardCode }, 30);
        }
    }
}
