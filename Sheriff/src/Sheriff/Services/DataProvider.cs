/*
 * Serves as the app-wide entry point for session data, cached lookup tables and single-purpose SQL
 * reads and writes. Bravovo is fetched from Login on every access, and Login is created lazily.
 * The static constructor calls Refresh, which starts a new Login, builds UserData from that
 * session and clears the lookup caches. Each cache is a dictionary loaded on first read, plus a
 * list built from that dictionary's values, so a refresh must clear both. The queries below use
 * UserData.CompanyID and UserData.Id, so they follow whatever session the last Refresh set up.
 */
using DataAccess;
using Sheriff.Client;
using Sheriff.Data;
using Sheriff.Models;
using Sheriff.ViewModels;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sheriff.Services
{
    public static class DataProvider
    {

        #region Summary objects

        static Login login;

        internal static ISheriffSb1Client Bravovo { get => Login.GetBravovo(); }

        /// <summary>
        /// The first read after start-up or after Refresh creates a Login; later reads return the
        /// same instance until Refresh clears the field.
        /// </summary>
        public static Login Login { get => login = login ?? new Login(); }

        #endregion Sumary objects


        #region UserInfo

        /// <summary>
        /// Only Refresh assigns this, and the static constructor calls Refresh before any member
        /// can be read, so it is set whenever other code sees it.
        /// </summary>
        public static UserData UserData { get; private set; }

        public static void RegisterForNotification(string deviceID, string platform, string token)
        {
            Bravovo.RegisterForNotification(deviceID, platform, token);
        }

        #endregion UserInfo

        #region Data cache

        static IReadOnlyDictionary<int, Employee> allEmployees;
        /// <summary>
        /// Loaded from Bravovo on first read and kept until Refresh sets the field back to null;
        /// the other lookup dictionaries below follow the same pattern.
        /// </summary>
        public static IReadOnlyDictionary<int, Employee> AllEmployees { get => allEmployees = allEmployees ?? Employee.GetEmployees(Bravovo); }

        static IReadOnlyDictionary<int, ActivityRemark> activityRemarks;
        public static IReadOnlyDictionary<int, ActivityRemark> ActivityRemarks { get => activityRemarks = activityRemarks ?? ActivityRemark.GetActivityRemarks(Bravovo); }
        static IList<ActivityRemark> activityRemarksList;
        /// <summary>
        /// Built from ActivityRemarks, so reading the list first also loads the dictionary; the
        /// other list properties work the same way.
        /// </summary>
        public static IList<ActivityRemark> ActivityRemarksList { get => activityRemarksList = activityRemarksList ?? ActivityRemarks.Values.ToArray(); }

        static IReadOnlyDictionary<int, ActivityNote> activityNotes;
        public static IReadOnlyDictionary<int, ActivityNote> ActivityNotes { get => activityNotes = activityNotes ?? ActivityNote.GetActivityNotes(Bravovo); }
        static IList<ActivityNote> activityNotesList;
        public static IList<ActivityNote> ActivityNotesList { get => activityNotesList = activityNotesList ?? ActivityNotes.Values.ToArray(); }


        static IList<Employee> allEmployeesList;
        public static IList<Employee> AllEmployeesList { get => allEmployeesList = allEmployeesList ?? AllEmployees.Values.ToArray(); }

        /// <summary>
        /// Filtered anew on every read, whereas ActiveTechniciansList keeps the first result until
        /// Refresh.
        /// </summary>
        public static IEnumerable<Employee> ActiveTechnicians { get => AllEmployeesList.Where(e => e.Active && e.Position == 7); }
        static IList<Employee> activeTechniciansList;
        public static IList<Employee> ActiveTechniciansList { get => activeTechniciansList = activeTechniciansList ?? ActiveTechnicians.ToArray(); }

        public static IEnumerable<Employee> DeptTechnicians
        {
            get
            {
                // The user's own employee record supplies the department, so this throws when
                // UserData.Id is not a key in AllEmployees. Like ActiveTechnicians, the result is
                // not cached.
                var dept = AllEmployees[UserData.Id].Dept;
                return AllEmployeesList.Where(e => e.Active && e.Position == 7 && e.Dept == dept);
            }
        }


        static IReadOnlyDictionary<int, ActivityStatus> activityStatuses;
        public static IReadOnlyDictionary<int, ActivityStatus> ActivityStatuses { get => activityStatuses = activityStatuses ?? ActivityStatus.GetActivityStatuses(Bravovo); }
        static IList<ActivityStatus> activityStatusesList;
        public static IList<ActivityStatus> ActivityStatusesList { get => activityStatusesList = activityStatusesList ?? ActivityStatuses.Values.ToArray(); }


        static IReadOnlyDictionary<int, Departamento> departamentos;
        public static IReadOnlyDictionary<int, Departamento> Departamentos { get => departamentos = departamentos ?? Departamento.GetDepartamentos(Bravovo); }
        static IList<Departamento> departamentosList;
        public static IList<Departamento> DepartamentosList { get => departamentosList = departamentosList ?? Departamentos.Values.ToArray(); }


        static IReadOnlyDictionary<short, CallStatus> callStatuses;
        public static IReadOnlyDictionary<short, CallStatus> CallStatuses { get => callStatuses = callStatuses ?? CallStatus.GetCallStatuses(Bravovo); }
        static IList<CallStatus> callStatusesList;
        public static IList<CallStatus> CallStatusesList { get => callStatusesList = callStatusesList ?? CallStatuses.Values.ToArray(); }


        static IReadOnlyDictionary<short, CallType> callTypes;
        public static IReadOnlyDictionary<short, CallType> CallTypes { get => callTypes = callTypes ?? CallType.GetCallTypes(Bravovo); }
        static IList<CallType> callTypesList;
        public static IList<CallType> CallTypesList { get => callTypesList = callTypesList ?? CallTypes.Values.ToArray(); }

        public static IList<CallType> CallTypeCustomerChoices
        {
            // A new list is built on each read, holding the CallTypes entries with keys 1 and 2;
            // reading it throws if either key is absent.
            get =>
                new List<CallType>(2)
                {
                    CallTypes[1],
                    CallTypes[2],
                };
        }


        static IReadOnlyDictionary<short, ProSubType> proSubTypes;
        public static IReadOnlyDictionary<short, ProSubType> ProSubTypes { get => proSubTypes = proSubTypes ?? ProSubType.GetProSubTypes(Bravovo); }
        static IList<ProSubType> proSubTypesList;
        public static IList<ProSubType> ProSubTypesList { get => proSubTypesList = proSubTypesList ?? ProSubTypes.Values.ToArray(); }

        #endregion Data cache


        #region Miscelaneous

        static SqlPaging defaultPaging;

        /// <summary>
        /// Callers get the result of Clone, not the stored instance that Refresh creates.
        /// </summary>
        public static SqlPaging DefaultPaging => defaultPaging.Clone();

        #endregion Miscelaneous


        /// <summary>
        /// Runs once, before the first use of any member. If Refresh throws here, the type fails to
        /// initialize and every later access to DataProvider throws.
        /// </summary>
        static DataProvider()
        {
            Refresh();
        }

        public static void Refresh()
        {
            // Clearing login makes the next Bravovo access build a new Login. Because Bravovo is read just
            // below, the user info comes from that new session.
            login = null;

            var userInfo = Bravovo.UserInfo;
            // ISNULL turns a missing employee row or a null manager into 0. The company name is
            // passed as a parameter and matched against SheriffApp.dbo.Companies.
            var data = Bravovo.SqlReadRow($"SELECT ISNULL((SELECT manager FROM OHEM WHERE empID = {userInfo.Id}), 0) AS Manager, " +
                                       "(SELECT ID FROM SheriffApp.dbo.Companies WHERE [Name] = @companyName) AS CompanyID", new[] { "@companyName" }, new object[] { userInfo.CompanyDB });
            // Users with role "C" or "S" get -1 as Authorizer, and everyone else gets the manager
            // read above.
            UserData = new UserData(userInfo) { Authorizer = new[] { "C", "S" }.Contains(userInfo.Role) ? -1 : (int)data["Manager"], CompanyID = (int)data["CompanyID"] };

            // Clearing the dictionaries makes the next read of each one load again through the new
            // session.
            allEmployees = null;
            activityStatuses = null;
            activityRemarks = null;
            activityNotes = null;
            proSubTypes = null;
            callStatuses = null;
            callTypes = null;

            // The lists are snapshots of the dictionaries' values, so they are cleared too;
            // otherwise they would keep data from the old session.
            allEmployeesList = null;
            activeTechniciansList = null;
            activityStatusesList = null;
            activityRemarksList = null;
            activityNotesList = null;
            proSubTypesList = null;
            callStatusesList = null;
            callTypesList = null;

            // Each refresh starts with a fresh default: pages of 500 rows, at most 2000.
            defaultPaging = new SqlPaging() { MaxPageSize = 2000, PageSize = 500 };

            // The factory reads Bravovo on every call, so view models follow the current Login after
            // later refreshes.
            SheriffVM.Sb1Factory = () => Bravovo;
        }

        /// <summary>
        /// Returns null when no row matches or the column is NULL, since "as bool?" yields null for
        /// anything that is not a bool.
        /// </summary>
        public static bool? GetShowEmployeeSignature(int activityCode) => Bravovo.ReadScalar($"SELECT ShowEmployeeSignature FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = {UserData.CompanyID} AND ClgCode = {activityCode}") as bool?;

        /// <summary>
        /// True only when the scalar is a bool with value true; a missing row gives false.
        /// </summary>
        public static bool GetHasSignature(int activityCode) => Bravovo.ReadScalar($"SELECT CAST(CASE WHEN Signature2 IS NOT NULL OR Signature3 IS NOT NULL OR Signature4 IS NOT NULL THEN 1 ELSE 0 END AS bit) FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = {UserData.CompanyID} AND ClgCode = {activityCode}") is bool result && result;

        /// <summary>
        /// Maps null to NULL, true to 1 and false to 0, so false becomes "SET ShowEmployeeSignature
        /// = 0".
        /// </summary>
        public static void SetShowEmployeeSignature(int activityCode, bool? value) => Bravovo.Execute($"UPDATE SheriffApp.dbo.OrdenDeServicio SET ShowEmployeeSignature = {(!value.HasValue ? "NULL" : (value.Value ? "1" : "0"))} WHERE CompanyID = {UserData.CompanyID} AND ClgCode = {activityCode}");

        /// <summary>
        /// Picks an active employee with position 3 in the department of the activity's attending
        /// employee. The name joins first, middle and last names and skips empty parts, so first
        /// "A", middle "" and last "B" gives "A B". The number is the office phone, or the mobile
        /// when the office phone is empty, or the company Phone1 from OADM when both are empty.
        /// </summary>
        public static PhoneNumber GetActivityContact(int activityCode) => DataTools.GetObject<PhoneNumber>(Bravovo.SqlReadRow($"SELECT TOP 1 CompleteName AS [Name], CASE WHEN ISNULL(OfficeTel, '') = '' THEN (SELECT Phone1 FROM OADM) ELSE OfficeTel END AS Number " +
                                                                                                       "FROM (SELECT TOP 1 firstName + CASE WHEN ISNULL(middleName, '') = '' THEN '' ELSE ' ' + middleName END + CASE WHEN ISNULL(lastName, '') = '' THEN '' ELSE + ' ' + lastName END AS CompleteName, " +
                                                                                                                             "CASE WHEN ISNULL(officeTel, '') = '' THEN mobile ELSE officeTel END AS OfficeTel " +
                                                                                                                     "FROM OHEM WHERE Active = 'Y' AND position = 3/*Ejecutiva*/ AND dept = (SELECT X0.dept FROM OHEM AS X0 " +
                                                                                                                                                                                           $"INNER JOIN OCLG AS X1 ON X1.AttendEmpl = X0.empID WHERE X1.ClgCode = {activityCode})) AS T0"));

        /// <summary>
        /// Works like GetActivityContact, but finds the department through the equipment card.
        /// U_Departamento on OINS is used, or the item's U_Departamento when it is null; that value
        /// is looked up in UFD1 under the OINS field whose alias is 'Departamento', and the
        /// description found there is matched against OUDP names. When no row comes back, or
        /// GetObject returns null, the fixed-name row with OADM Phone1 is used instead.
        /// </summary>
        public static PhoneNumber GetEquipmentCardContact(int insID) => (Bravovo.SqlReadRow($"SELECT TOP 1 CompleteName AS [Name], CASE WHEN ISNULL(OfficeTel, '') = '' THEN (SELECT Phone1 FROM OADM) ELSE OfficeTel END AS Number " +
                                                                                                             "FROM (SELECT TOP 1 firstName + CASE WHEN ISNULL(middleName, '') = '' THEN '' ELSE ' ' + middleName END + CASE WHEN ISNULL(lastName, '') = '' THEN '' ELSE + ' ' + lastName END AS CompleteName, " +
                                                                                                                                   "CASE WHEN ISNULL(officeTel, '') = '' THEN mobile ELSE officeTel END AS OfficeTel " +
                                                                                                                           "FROM OHEM WHERE Active = 'Y' AND position = 3/*Ejecutiva*/ " +
                                                                                                                                      "AND dept = (SELECT T1.Code FROM UFD1 AS T0 INNER JOIN OUDP AS T1 " +
                                                                                                                                                                   "ON T1.[Name] = T0.Descr " +
                                                                                                                                                                 "WHERE TableID = 'OINS' " +
                                                                                                                                                                       "AND T0.FieldID = (SELECT X0.FieldID FROM CUFD AS X0 WHERE X0.AliasID = 'Departamento' AND X0.TableID = 'OINS') " +
                                                                                                                                                                       "AND T0.FldValue = (SELECT ISNULL(X0.U_Departamento, X1.U_Departamento) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode " +
                                                                                                                                                                                                                                                              $"WHERE X0.insID = {insID}))) AS T0") is { } record ? DataAccess.DataTools.GetObject<PhoneNumber>(record) : null) ??
                                                                                                                                                 DataAccess.DataTools.GetObject<PhoneNumber>(Bravovo.SqlReadRow("SELECT 'FENREREX' AS [Name], Phone1 AS Number FROM OADM"));

        public static IList<ContactPerson> GetContactPersons(string cardCode)
        {
            // A null or empty card code returns an empty array without querying.
            if (!string.IsNullOrEmpty(cardCode))
            {
                var contactPersons = Bravovo.SqlReadTable($"{ContactPerson.BaseQuery} WHERE CardCode = @cardCode", new[] { "@cardCode" }, new object[] { cardCode }).GetObjectList<ContactPerson>().ToList();

                return contactPersons;
            }

            return Array.Empty<ContactPerson>();
        }

        /// <summary>
        /// A null or zero code returns null without querying.
        /// </summary>
        public static ContactPerson GetContactPerson(int? cntctCode) => (cntctCode ?? 0) != 0 ? DataTools.GetObject<ContactPerson>(Bravovo.SqlReadRow(ContactPerson.ItemQuery((int)cntctCode))) : null;

        /// <summary>
        /// A null or zero entry returns an empty array without querying; GetContractItems below
        /// treats its ID the same way.
        /// </summary>
        public static IEnumerable<AttachmentSummary> GetAttachments(int? atcEntry) => (atcEntry ?? 0) == 0 ? Array.Empty<AttachmentSummary>() : Bravovo.SqlReadTable(AttachmentSummary.ItemQuery((int)atcEntry)).GetObjectList<AttachmentSummary>();

        public static IEnumerable<ContractItem> GetContractItems(int? contractID) => (contractID ?? 0) == 0 ? Array.Empty<ContractItem>() : Bravovo.SqlReadTable(ContractItem.ContractQuery((int)contractID)).GetObjectList<ContractItem>();

        /// <summary>
        /// Only the first column of each row is used, converted with ToString.
        /// </summary>
        public static IEnumerable<MeasuringEquipment> GetMeasuringEquipments() => Bravovo.SqlReadTable(@"SELECT [Name] FROM [@EQME]").Select(item => new MeasuringEquipment() { Description = item.Values.First().ToString() });

        public static IEnumerable<SparePart> GetSpareParts()
        {
            // Customers always get an empty result, and the database is not queried.
            if (UserData.IsCustomer)
                return Array.Empty<SparePart>();

            // Unions batch stock (OBBQ/OBTN) with serial stock (OSBQ/OSRN) per bin, keeping only
            // nonzero quantities. The batch unit price is Balance divided by Quantity minus
            // QuantOut, or 0 when that difference is 0, which avoids dividing by zero. Employee is
            // filled only for bins whose SL3Code starts with "EMP", and each ManagedBy value nulls
            // either SerialNumber or LotNumber.
            var query = @"SELECT ItemCode, ItemName, ManagedBy, OnHandQty AS Quantity, OnHandQty * CalcPrice AS StockValue, WhsCode, WhsName, BinCode, Descr, Employee, 
                                CASE WHEN 10000044 = ManagedBy THEN NULL ELSE MnfSerial END AS SerialNumber,
                                CASE WHEN 10000045 = ManagedBy THEN NULL ELSE DistNumber END AS LotNumber
                          FROM  (
SELECT T0.ItemCode, T3.ItemName, 10000044 AS ManagedBy, T0.WhsCode, T4.WhsName, T1.BinCode, T1.Descr, CASE WHEN T1.SL3Code LIKE 'EMP%' THEN T1.SL3Code END AS Employee, T2.MnfSerial, T2.LotNumber, T2.DistNumber, T0.OnHandQty, 
       CAST(CASE WHEN 0 = T2.Quantity - T2.QuantOut THEN 0 ELSE T2.Balance / (T2.Quantity - T2.QuantOut) END AS numeric(19,6)) AS CalcPrice 
  FROM OBBQ AS T0 INNER JOIN OBIN AS T1 ON T1.AbsEntry = T0.BinAbs INNER JOIN OBTN AS T2 ON T2.AbsEntry = T0.SnBMDAbs INNER JOIN OITM AS T3 ON T3.ItemCode = T0.ItemCode INNER JOIN OWHS AS T4 ON T4.WhsCode = T0.WhsCode
 WHERE T0.OnHandQty != 0
UNION ALL
SELECT T0.ItemCode, T3.ItemName, 10000045 AS ManagedBy, T0.WhsCode, T4.WhsName, T1.BinCode, T1.Descr, CASE WHEN T1.SL3Code LIKE 'EMP%' THEN T1.SL3Code END AS Employee, T2.MnfSerial, T2.LotNumber, T2.DistNumber, T0.OnHandQty, T2.Balance AS CalcPrice
  FROM OSBQ AS T0 INNER JOIN OBIN AS T1 ON T1.AbsEntry = T0.BinAbs INNER JOIN OSRN AS T2 ON T2.AbsEntry = T0.SnBMDAbs INNER JOIN OITM AS T3 ON T3.ItemCode = T0.ItemCode INNER JOIN OWHS AS T4 ON T4.WhsCode = T0.WhsCode
 WHERE T0.OnHandQty != 0
) AS MyTbl
";
                                  // Keeps only rows whose bin Employee equals the user's
                                  // U_BinCode, so rows with a null Employee never appear.
                                  query += $" WHERE Employee = (SELECT U_BinCode FROM OHEM WHERE empID = {UserData.Id})";

            return Bravovo.SqlReadTable(query).GetObjectList<SparePart>();
        }

        /// <summary>
        /// Customers are never online, and no query is run for them.
        /// </summary>
        internal static bool IsOnline(this UserData userData, ISqlDataSource sqlDB) => !userData.IsCustomer && IsOnline(sqlDB, userData.CompanyID, userData.Id);
        public static bool IsOnline(this UserData userData) => IsOnline(userData, Bravovo);

        /// <summary>
        /// Pairs the current session's CompanyID with the given employee's ID.
        /// </summary>
        internal static bool IsOnline(this Employee employee, ISqlDataSource sqlDB) => IsOnline(sqlDB, UserData.CompanyID, employee.ID);
        /// <summary>
        /// A null scalar, such as when no Employees row matches, is read as false.
        /// </summary>
        internal static bool IsOnline(this ISqlDataSource sqlDB, int companyID, int employeeId) => (bool)(sqlDB.ReadScalar($"SELECT Available FROM SheriffApp.dbo.Employees AS T0 WHERE T0.CompanyID = {companyID} AND T0.UserID = {employeeId}") ?? (object)false);
    }
}
