/*
 * Loads one service call from OSCL through BaseQuery and exposes its columns as properties in the
 * base class's named property store, with derived values for the phone number, attachments and
 * related activities. Setters for Status, CallTypeID and CanManage re-evaluate
 * ContinueCallCommand, which is enabled only through CanContinueCall and raises the ContinueCall
 * event. Refresh reloads by ID and then updates bindings and the command, and CountActivities
 * queries SCL5 and OCLG directly by this call's ID.
 */
using DataAccess;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using Sheriff.Models;
using Sheriff.Services;
using System;
using System.Collections.Generic;
using VmTools;

namespace Sheriff.ViewModels {
    public class Call : ReadOnlyDboSheriffVM<Call, int> {
        public Call() : base(BaseQuery) {
            base.PageTitle = "Llamada de servicio";
        }
        /// <summary>
        /// Runs the parameterless constructor first so the query and title exist, then replaces the
        /// stored values with the given row.
        /// </summary>
        public Call(Dictionary<string, object> data) : this() {
            this.data = data;
        }
        public Call(int callID) : base(BaseQuery, callID) {
            base.PageTitle = "Llamada de Servicio";
        }

        /// <summary>
        /// Passes this call's ID and InsID with du_Hours and 1 to Bravovo.AutoSchedule and returns
        /// its result unchanged.
        /// </summary>
        public int Schedule() {
            return Bravovo.AutoSchedule(ID, InsID, BoDurations.du_Hours, 1, null);
        }

        #region Properties
        [QueryParameter(true)]
        public int ID { get { return GetProperty<int>("ID"); } set { SetProperty<int>(value, "ID"); } }
        /// <summary>
        /// Status takes part in CanContinueCall, so every change re-queries the command's enabled
        /// state.
        /// </summary>
        public short Status { get { return GetProperty<short>("Status"); } set { SetProperty<short>(value, "Status", () => UpdateContinueCall()); } }
        public string CardCode { get { return GetProperty<string>("CardCode"); } set { SetProperty<string>(value, "CardCode"); } }
        public string CardName { get { return GetProperty<string>("CardName"); } set { SetProperty<string>(value, "CardName"); } }
        /// <summary>
        /// A contact code of 0 is stored as null, and PhoneNumber is re-notified because it is
        /// derived from this code.
        /// </summary>
        public int? CntctCode { get { return GetProperty<int?>("CntctCode"); } set { SetProperty<int?>(value == 0 ? null : value, "CntctCode", () => NotifyPropertyChanged("PhoneNumber")); } }
        public string CntctName { get { return GetProperty<string>("CntctName"); } set { SetProperty<string>(value, "CntctName"); } }
        public int Departamento { get { return GetProperty<int>("Departamento"); } set { SetProperty<int>(value, "Departamento"); } }
        /// <summary>
        /// Looked up on every read, so it follows CntctCode without being stored.
        /// </summary>
        public string PhoneNumber { get { return DataProvider.GetContactPerson(CntctCode)?.Tel1; } }
        public short? CallTypeID { get { return GetProperty<short?>("CallTypeID"); } set { SetProperty<short?>(value, "CallTypeID", () => UpdateContinueCall()); } }
        public bool CanManage { get { return GetProperty<bool>("CanManage"); } set { SetProperty<bool>(value, "CanManage", () => UpdateContinueCall()); } }
        public BoSvcCallPriorities Priority { get { return GetProperty<BoSvcCallPriorities>("Priority"); } set { SetProperty<BoSvcCallPriorities>(value, "Priority"); } }
        public int? ContractID { get { return GetProperty<int?>("ContractID"); } set { SetProperty<int?>(value, "ContractID"); } }
        public DateTime CreateDate { get { return GetProperty<DateTime>("CreateDate"); } set { SetProperty<DateTime>(value, "CreateDate"); } }
        public DateTime? CloseDate { get { return GetProperty<DateTime?>("CloseDate"); } set { SetProperty<DateTime?>(value, "CloseDate"); } }
        public int InsID { get { return GetProperty<int>("InsID"); } set { SetProperty<int>(value, "InsID"); } }
        public string ItemName { get { return GetProperty<string>("ItemName"); } set { SetProperty<string>(value, "ItemName"); } }
        public string ManufSN { get { return GetProperty<string>("ManufSN"); } set { SetProperty<string>(value, "ManufSN"); } }
        public string InternalSN { get { return GetProperty<string>("InternalSN"); } set { SetProperty<string>(value, "InternalSN"); } }
        public string Subject { get { return GetProperty<string>("Subject"); } set { SetProperty<string>(value, "Subject"); } }
        public string Description { get { return GetProperty<string>("Description"); } set { SetProperty<string>(value, "Description"); } }
        public string Resolution { get { return GetProperty<string>("Resolution"); } set { SetProperty<string>(value, "Resolution"); } }
        public int AtcEntry { get { return GetProperty<int>("AtcEntry"); } set { SetProperty<int>(value, "AtcEntry"); } }
        /// <summary>
        /// Derived from AtcEntry on each read; BaseQuery maps a missing attachment entry to 0.
        /// </summary>
        [NonQueryParameter] public IEnumerable<AttachmentSummary> Attachments => DataProvider.GetAttachments(AtcEntry);
        #endregion

        /// <summary>
        /// Casts to VmTools.Command and reads the getter, so the command is created on first use if
        /// needed.
        /// </summary>
        protected virtual void UpdateContinueCall() {
            ((VmTools.Command)ContinueCallCommand).ChangeCanExecute();
        }

        public bool CanContinueCall {
            get {
                // Requires the customer flag on DataProvider.UserData, a Status other than -1 and
                // CanManage; BaseQuery sets CanManage false only when U_AG is 1.
                return DataProvider.UserData.IsCustomer && -1 != Status && CanManage;
            }
        }

        public event System.EventHandler ContinueCall;
        protected virtual void OnContinueCall(object sender, System.EventArgs e) {
            ContinueCall?.Invoke(sender, e);
        }

        protected System.Windows.Input.ICommand continueCallCommand;
        public System.Windows.Input.ICommand ContinueCallCommand {
            get {
                // Created once and cached; CanContinueCall is its can-execute check, re-evaluated
                // via UpdateContinueCall.
                return continueCallCommand ?? (continueCallCommand = new Command(() => OnContinueCall(this, EventArgs.Empty), () => CanContinueCall));
            }
        }
        public override Call Refresh() {
            // Reload comes first so the update trigger and the command check see the fresh values.
            Load(Bravovo, ID);
            TriggerUpdate();
            UpdateContinueCall();
            return this;
        }
        public Models.Activities Activities {
            get {
                // Returns null while ID is 0 or negative; otherwise builds a list filtered on
                // CallID.
                return ID <= 0 ? null : new Models.Activities(Bravovo) { Filter = $"CallID = {ID}" };
            }
        }
        public int CountActivities(bool? open) {
            // Null counts all linked activities, true only open ones (Closed = 'N') and false only
            // closed ones; e.g. open true and ID 42 add " AND T1.Closed = 'N' AND T0.SrvcCallId =
            // 42" to the join.
            return (int)Bravovo.SqlReadValue($"SELECT COUNT(*) FROM SCL5 AS T0 INNER JOIN OCLG AS T1 ON T1.ClgCode = T0.ClgID{(!open.HasValue ? "" : (open.Value ? " AND T1.Closed = 'N'" : " AND T1.Closed = 'Y'"))} AND T0.SrvcCallId = {ID}");
        }
        public int CountActivities() {
            return CountActivities(null);
        }

        public override string ToString() {
            // Gives e.g. "42. <call type name>. <ItemName>; ", leaving out the type part when
            // CallTypeID is null or 0.
            return $"{ID}. {(CallTypeID.GetValueOrDefault() != 0 ? DataProvider.CallTypes[CallTypeID.Value].Name + ". " : "")}{ItemName}; ";
        }

        /// <summary>
        /// Priority letters L, M and H become 0, 1 and 2; date and time columns are merged into
        /// single values; Departamento comes from the installed item or its item master, else 0;
        /// AtcEntry defaults to 0.
        /// </summary>
        protected internal static readonly string BaseQuery = "SELECT T0.* FROM (SELECT Y0.callID AS ID, Y0.[status] AS [Status], Y0.customer AS CardCode, Y0.custmrName AS CardName, Y0.contctCode AS CntctCode, (SELECT X0.FirstName + CASE WHEN ISNULL(X0.MiddleName, '') = '' THEN '' ELSE ' ' + X0.MiddleName END + CASE WHEN ISNULL(X0.LastName, '') = '' THEN '' ELSE + ' ' + X0.LastName END FROM OCPR AS X0 WHERE X0.CntctCode = Y0.contctCode) AS CntctName, Y0.callType AS CallTypeID, CASE Y0.[priority] WHEN 'L' THEN 0 WHEN 'M' THEN 1 WHEN 'H' THEN 2 END AS [Priority], Y0.contractID AS ContractID, dbo.SAPDateTime2DateTime(Y0.createDate, Y0.createTime) AS CreateDate, dbo.SAPDateTime2DateTime(Y0.closeDate, Y0.closeTime) AS CloseDate, Y0.insID AS InsID, Y0.itemName AS ItemName, Y0.manufSN AS ManufSN, Y0.internalSN AS InternalSN, ISNULL(CAST((SELECT ISNULL(X0.U_Departamento, X1.U_Departamento) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode WHERE X0.insID = Y0.insID) AS int), 0) AS Departamento, Y0.[subject] AS [Subject], Y0.descrption AS [Description], Y0.resolution AS Resolution, CAST(CASE WHEN U_AG = 1 THEN 0 ELSE 1 END AS bit) AS CanManage, ISNULL(AtcEntry, 0) AS AtcEntry FROM OSCL AS Y0) AS T0";
    }
}
