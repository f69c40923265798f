/*
 * Wraps one service-call activity row as a view model, reading its fields from the row that
 * BaseQuery returns and deciding from those fields and the signed-in user which actions are open.
 * ExecuteActivityCommand raises one of three events, depending on whether the user is a customer
 * and on the start and end dates. UploadPdf is the main write path: it closes the activity, stamps
 * the service-order number on the call, attaches the PDF and may close the call. It ends with
 * Refresh, which reloads the row and the signature flags that the Can* properties read.
 */
using Sheriff.Services;
using BRAVOVO.Client;
using DataAccess;
using TelviTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using VmTools;

namespace Sheriff.ViewModels
{
	/// <summary>
	/// Each property below reads and writes the column of the same name in BaseQuery's output
	/// through GetProperty and SetProperty, so a renamed property needs a matching alias in the
	/// query.
	/// </summary>
	public class Activity : ReadOnlyDboSheriffVM<Activity, int>, IImageSource {

		public Activity()
			: base(BaseQuery) {
			PageTitle = "Actividad";
		}
		/// <summary>
		/// Takes an already read row as this instance's data, after the parameterless constructor
		/// has set the title.
		/// </summary>
		public Activity(Dictionary<string, object> data)
			: this() {
			this.data = data;
		}
		public Activity(int activityCode)
			: base(BaseQuery, activityCode) {
			PageTitle = "Actividad";
		}

		/// <summary>
		/// Gives no image for an ID of zero or below.
		/// </summary>
		public virtual Stream GetImg() {
			return ID > 0 ? Bravovo.GetOrdenDeServicioImg(ID) : null;
		}

		/// <summary>
		/// Set only by Refresh, so it stays false until the first Refresh; CanAttchPdf reads it.
		/// </summary>
		protected bool hasSignature;
		protected ICommand executeActivityCommand;
		/// <summary>
		/// GetPdf reads .Value, so this must not be null when a PDF is requested; Refresh
		/// overwrites it with the stored setting.
		/// </summary>
		protected bool? showEmployeeSignature = true;

		public bool? ShowEmployeeSignature {
			get { return showEmployeeSignature; }
			set { showEmployeeSignature = value; }
		}

		public virtual Stream GetPdf() {
			return ID > 0 ? Bravovo.GetOrdenDeServicioPdf(ID, showEmployeeSignature.Value) : null;
		}

		/// <summary>
		/// Reloads the row and announces it, then the signature flags, then raises CanAttchPdf, which
		/// depends on hasSignature.
		/// </summary>
		public override Activity Refresh() {
			Load(Bravovo, ID);
			TriggerUpdate();
			UpdateExecuteActivity();
			showEmployeeSignature = DataProvider.GetShowEmployeeSignature(ID);
			hasSignature = DataProvider.GetHasSignature(ID);
			NotifyPropertyChanged("CanAttchPdf");
			return this;
		}
		/// <summary>
		/// A non-customer can act when the activity belongs to a call, is open, is assigned to them
		/// and lacks a start or an end date; a customer can act on an open activity with Status -2.
		/// For example, an open call activity attended by the user, with StartDate set and EndDate
		/// null, gives true, and OnExecuteActivity then raises EndActivity.
		/// </summary>
		public bool CanExecuteActivity {
			get { return (DataProvider.UserData.IsCustomer == false && (CallID ?? 0) != 0 && !Closed && AttendEmpl == DataProvider.UserData.Id && (!StartDate.HasValue || !EndDate.HasValue)) || (DataProvider.UserData.IsCustomer && !Closed && Status == -2); }
		}
		/// <summary>
		/// Called from the setters of Status, Closed, CallID, AttendEmpl, StartDate and EndDate,
		/// the inputs of CanExecuteActivity, so the command re-queries its state; the getter builds
		/// the command if needed.
		/// </summary>
		protected virtual void UpdateExecuteActivity() {
			((Command)ExecuteActivityCommand).ChangeCanExecute();
		}
		public ICommand ExecuteActivityCommand {
			// Created once on first read; CanExecuteActivity is evaluated each time the command is
			// queried.
			get { return executeActivityCommand ?? (executeActivityCommand = new Command(() => OnExecuteActivity(this, EventArgs.Empty), () => CanExecuteActivity)); }
		}

		public event EventHandler ScheduleService;
		protected virtual void OnScheduleService(object sender, EventArgs e) {
			ScheduleService?.Invoke(sender, e);
		}

		public event EventHandler EndActivity;
		protected virtual void OnEndActivity(object sender, EventArgs e) {
			EndActivity?.Invoke(sender, e);
		}

		public event EventHandler StartActivity;
		protected virtual void OnStartActivity(object sender, EventArgs e) {
			if (StartActivity != null)
				StartActivity(sender, e);
		}

		/// <summary>
		/// For a non-customer with both dates set, no event is raised.
		/// </summary>
		protected virtual void OnExecuteActivity(object sender, EventArgs e) {
			if (DataProvider.UserData.IsCustomer) OnScheduleService(sender, e);
			else {
				if (StartDate == null) OnStartActivity(sender, e);
				else if (EndDate == null) OnEndActivity(sender, e);
			}
		}

		/// <summary>
		/// Requires CallID to have a value. After the start is recorded, the row is reloaded, but
		/// only a StartDate change is announced.
		/// </summary>
		public virtual void SaveActivity(double latitude, double longitude, double? altitude, DateTime? startDate) {

			Bravovo.StartActivity(ID, CallID.Value, latitude, longitude, altitude, startDate);
			Load(Bravovo, ID);

			NotifyPropertyChanged("StartDate");
		}

		public void AttachPdf() {
			// The stream is disposed once the upload finishes or fails.
			using (var pdfStream = GetPdf()) {
				UploadPdf(pdfStream);
			}
		}

		public int CallActivities(bool? open) {
			// A null open counts every activity linked to the call, true counts only the open ones
			// (Closed = 'N') and false only the closed ones; a null CallID is queried as call 0.
			return (int)Sb1Tools.SqlReadValue(Bravovo, String.Format("SELECT COUNT(*) FROM SCL5 AS T0 INNER JOIN OCLG AS T1 ON T1.ClgCode = T0.ClgID{0} AND T0.SrvcCallId = {1}", !open.HasValue ? "" : (open.Value ? " AND T1.Closed = 'N'" : " AND T1.Closed = 'Y'"), CallID ?? 0));
		}

		public void UploadPdf(Stream stream) {
			// A missing or zero service-order number stops the method here, before anything is
			// changed.
			var orden = DataTools.ForceCast<int?>(SqlDataSourceTools.ReadScalar(Bravovo, String.Format("SELECT Number FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = {0} AND ClgCode = {1}", DataProvider.UserData.CompanyID, ID))) ?? 0;
			if (orden == 0) throw new ApplicationException("No se encontró el número de Orden de Servicio.");
			var contact = Bravovo.ClgGet(ID);
			// With no location row, or a null value, the call is not closed.
			var closeCall = DataTools.ForceCast<bool?>(SqlDataSourceTools.ReadScalar(Bravovo, String.Format("SELECT CloseCall FROM SheriffApp.dbo.ActivityLocations WHERE CompanyID = {0} AND ActivityID = {1}", DataProvider.UserData.CompanyID, ID))) ?? false;
			// These changes to the activity take effect only when contact.Save runs below,
			// together with the attachment.
			contact.Status = -3;
			contact.Closed = BRAVOVO.Client.Models.BoYesNoEnum.tYES;
			contact.CloseDate = (DateTime)SqlDataSourceTools.ReadScalar(Bravovo, "SELECT GETDATE()");
			var call = CallID == null ? null : Bravovo.SclGet(CallID.Value);
			if (call != null) {
				var activity = call.Activities.FirstOrDefault(a => a.ActivityCode == ID);
				// The number is padded to four digits: order 42 gives "OSD-0042", and 12345 gives
				// "OSD-12345". The call is saved even when no matching activity line is found.
				if (activity != null) activity.UserFields["OrdenDeServicio"].Value = "OSD-" + orden.ToString("0000");
				call.Save();
			}
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Falls back to the local application-data folder when the roaming one is not
			// writable.
			if (!TelviTix.Tools.HasWriteAccessToFolder(folder)) folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			// One file per activity, for example CLG_57.pdf for activity 57.
			var cacheFile = Path.Combine(folder, string.Format("CLG_{0}.pdf", ID));
			try {
				TelviTix.Tools.Save(stream, cacheFile);
				contact.Attachments.Add(new BRAVOVO.Client.Models.Attachment(cacheFile, string.Empty));
				contact.Save(Bravovo);
			} finally {
				// The temporary file is removed whether the attachment save succeeds or throws.
				File.Delete(cacheFile);
			}
			try {
				// The activity has already been saved as closed, so the open count covers only the
				// call's other activities; if any remain, this throws after the activity is
				// closed.
				if (call != null && closeCall) {
					if (CallActivities(true) > 0) throw new ApplicationException("No es posible cerrar la llamada de servicio porque tiene actividades abiertas.");
					// A null AG field counts as 0. Only then are the resolution text and Status -1
					// set; otherwise the call is saved unchanged.
					if ((short)(call.UserFields["AG"].Value ?? (short)0) == 0) {
						call.Resolution = string.Format("Resuelto con la actividad '{0}', Orden de Servicio 'OSD-{1:0000}'.", ID, orden);
						call.Status = -1;
					}
					call.Save();
				}
			} finally {
				// Runs even when closing the call throws, so the view reflects what was already
				// saved.
				Refresh();
			}
		}

		public bool CanAttchPdf {
			// AtcEntry is 0 when the row has no attachment entry (BaseQuery maps null to 0), so
			// this allows a first attachment only, by the assigned non-customer user, once a
			// signature exists.
			get { return AtcEntry <= 0 && hasSignature && CallID != null && !DataProvider.UserData.IsCustomer && DataProvider.UserData.Id == AttendEmpl; }
		}

		public bool CanUploadPdf {
			// Like CanAttchPdf, but it requires Status -3 or 2 instead of a signature.
			get { return AtcEntry <= 0 && new[] { -3, 2 }.Contains(Status ?? 0) && CallID != null && !DataProvider.UserData.IsCustomer && DataProvider.UserData.Id == AttendEmpl; }
		}

		public bool CanSendEmail {
			get { return HasPdf && !DataProvider.UserData.IsCustomer && DataProvider.UserData.Id == AttendEmpl; }
		}

		public bool HasPdf {
			// A null Status is treated as 0, so it gives false.
			get { return new[] { -3, 2 }.Contains(Status ?? 0) && CallID != null; }
		}

		public bool ClientePrivado {
			// Compared case-insensitively, so "n-pu-" and "N-PU-" prefixes both give false.
			get { return !CardCode.StartsWith("N-PU-", StringComparison.OrdinalIgnoreCase); }
		}

		public bool CanSign {
			// Convert.ToInt32 turns a null Status into 0, so only Status 2 passes.
			get { return Convert.ToInt32(Status) == 2 && CallID != null && !DataProvider.UserData.IsCustomer && DataProvider.UserData.Id == AttendEmpl; }
		}

		public bool CanEdit {
			get { return Status == 1 && !DataProvider.UserData.IsCustomer && !StartDate.HasValue; }
		}

		public bool CanAddPartner {
			// Only an activity with no PrevActvty qualifies; related activities that AddPartner
			// lists carry this activity's ID as PrevActvty, so they cannot add partners
			// themselves.
			get { return Status == 1 && !DataProvider.UserData.IsCustomer && DataProvider.UserData.Id == AttendEmpl && PrevActvty == null; }
		}

		[QueryParameter(true)]
		public int ID {
			get { return GetProperty<int>("ID"); }
			set { SetProperty<int>(value, "ID"); }
		}
		public int? Status {
			get { return GetProperty<int?>("Status"); }
			set { SetProperty<int?>(value, "Status", UpdateExecuteActivity); }
		}
		public bool Closed {
			get { return GetProperty<bool>("Closed"); }
			set { SetProperty<bool>(value, "Closed", UpdateExecuteActivity); }
		}
		public bool Inactive {
			get { return GetProperty<bool>("Inactive"); }
			set { SetProperty<bool>(value, "Inactive"); }
		}
		public string CardCode {
			get { return GetProperty<string>("CardCode"); }
			set { SetProperty<string>(value, "CardCode"); }
		}
		public string CardName {
			get { return GetProperty<string>("CardName"); }
			set { SetProperty<string>(value, "CardName"); }
		}
		public int? CntctCode {
			get { return GetProperty<int?>("CntctCode"); }
			// A contact code of 0 is stored as null; AttendEmpl below does the same.
			set { SetProperty<int?>(value == 0 ? null : value, "CntctCode"); }
		}
		public string CntctName {
			get { return GetProperty<string>("CntctName"); }
			set { SetProperty<string>(value, "CntctName"); }
		}
		public int Departamento {
			get { return GetProperty<int>("Departamento"); }
			set { SetProperty<int>(value, "Departamento"); }
		}
		public string Phone1 {
			get { return GetProperty<string>("Phone1"); }
			set { SetProperty<string>(value, "Phone1"); }
		}
		public string Phone2 {
			get { return GetProperty<string>("Phone2"); }
			set { SetProperty<string>(value, "Phone2"); }
		}
		public BRAVOVO.Client.Models.BoActivities Action {
			get { return GetProperty<BRAVOVO.Client.Models.BoActivities>("Action"); }
			set { SetProperty<BRAVOVO.Client.Models.BoActivities>(value, "Action"); }
		}
		public BRAVOVO.Client.Models.BoMsgPriorities Priority {
			get { return GetProperty<BRAVOVO.Client.Models.BoMsgPriorities>("Priority"); }
			set { SetProperty<BRAVOVO.Client.Models.BoMsgPriorities>(value, "Priority"); }
		}
		public int? CallID {
			get { return GetProperty<int?>("CallID"); }
			set { SetProperty<int?>(value, "CallID", UpdateExecuteActivity); }
		}
		public short? CallTypeID {
			get { return GetProperty<short?>("CallTypeID"); }
			set { SetProperty<short?>(value, "CallTypeID"); }
		}
		public int? ContractID {
			get { return GetProperty<int?>("ContractID"); }
			set { SetProperty<int?>(value, "ContractID"); }
		}
		public int? AttendEmpl {
			get { return GetProperty<int?>("AttendEmpl"); }
			set { SetProperty<int?>(value == 0 ? null : value, "AttendEmpl", UpdateExecuteActivity); }
		}
		public int? InsID {
			get { return GetProperty<int?>("InsID"); }
			set { SetProperty<int?>(value, "InsID"); }
		}
		public DateTime ScheduledStart {
			get { return GetProperty<DateTime>("ScheduledStart"); }
			set { SetProperty<DateTime>(value, "ScheduledStart"); }
		}
		public DateTime ScheduledEnd {
			get { return GetProperty<DateTime>("ScheduledEnd"); }
			set { SetProperty<DateTime>(value, "ScheduledEnd"); }
		}
		public DateTime? StartDate {
			get { return GetProperty<DateTime?>("StartDate"); }
			set { SetProperty<DateTime?>(value, "StartDate", UpdateExecuteActivity); }
		}
		public DateTime? EndDate {
			get { return GetProperty<DateTime?>("EndDate"); }
			set { SetProperty<DateTime?>(value, "EndDate", UpdateExecuteActivity); }
		}
		public string Details {
			get { return GetProperty<string>("Details"); }
			set { SetProperty<string>(value, "Details"); }
		}
		public string Notes {
			get { return GetProperty<string>("Notes"); }
			set { SetProperty<string>(value, "Notes"); }
		}
		public int? PrevActvty {
			get { return GetProperty<int?>("PrevActvty"); }
			set { SetProperty<int?>(value, "PrevActvty"); }
		}
		public int AtcEntry {
			get { return GetProperty<int>("AtcEntry"); }
			set { SetProperty<int>(value, "AtcEntry"); }
		}
		[NonQueryParameter]
		public IEnumerable<Models.AttachmentSummary> Attachments => DataProvider.GetAttachments(AtcEntry);

		public override string ToString() {
			// An ID of 57 with empty Details and attendant 3 formats as "57. " plus the start in
			// short date-and-time form, then ". " and that employee; non-empty Details replace the
			// employee part.
			return String.Format("{0}. {1:g}{2}", ID, ScheduledStart, String.IsNullOrEmpty(Details) ? ((AttendEmpl ?? 0) == 0 ? "" : String.Format(". {0}", DataProvider.AllEmployees[AttendEmpl.Value])) : ". " + Details);
		}

		/// <summary>
		/// The outer T0 wrapper lets callers append WHERE clauses on the output aliases, as
		/// AddPartner does. Action letters C, M, T, N, E and P map to 0 to 5, and Y/N map to bits.
		/// CallID is set only for parentType '191'. Departamento comes from the installed item or
		/// its item master, then from the attending employee's department, and defaults to 0.
		/// </summary>
		protected internal static readonly string BaseQuery = "SELECT T0.* FROM (SELECT ID, Y0.[Status], Closed, Inactive, CardCode, CardName, CntctCode, CntctName, Phone1, Phone2, CASE [Action] WHEN 'C' THEN 0 WHEN 'M' THEN 1 WHEN 'T' THEN 2 WHEN 'N' THEN 3 WHEN 'E' THEN 4 WHEN 'P' THEN 5 END AS [Action], CAST(Y0.[Priority] AS int) AS [Priority], Y0.CallID, Y2.contractID AS ContractID, AttendEmpl, Y2.insID AS InsID, Y2.callType AS CallTypeID, ISNULL(ISNULL(CAST((SELECT ISNULL(X0.U_Departamento, X1.U_Departamento) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode WHERE X0.insID = Y2.insID) AS int), (SELECT CAST(X0.FldValue AS int) FROM UFD1 AS X0 INNER JOIN OUDP AS X1 ON X1.[Name] = X0.Descr AND X0.TableID = 'OINS' AND X0.FieldID = (SELECT W0.FieldID FROM CUFD AS W0 WHERE W0.AliasID = 'Departamento' AND W0.TableID = 'OINS') INNER JOIN OHEM AS X2 ON X1.Code = X2.dept WHERE X2.empID = AttendEmpl)), 0) AS Departamento, ScheduledStart, ScheduledEnd, (SELECT dbo.SAPDateTime2DateTime(X0.U_FechaRealizado, X0.U_HoraRealizado) FROM SCL5 AS X0 WHERE X0.SrvcCallId = Y0.CallID AND X0.ClgID = Y0.ID) AS StartDate, (SELECT dbo.SAPDateTime2DateTime(X0.U_FechaFRealizado, X0.U_HoraFRealizado) FROM SCL5 AS X0 WHERE X0.SrvcCallId = Y0.CallID AND X0.ClgID = Y0.ID) AS EndDate, Details, Notes, PrevActvty, ParentType, Y0.AtcEntry FROM (SELECT Z0.ClgCode AS ID, Z0.[status] AS [Status], CAST(CASE Z0.Closed WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS Closed, CAST(CASE Z0.inactive WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS Inactive, Z0.CardCode, Y1.CardName, Z0.CntctCode, (SELECT X0.FirstName + CASE WHEN ISNULL(X0.MiddleName, '') = '' THEN '' ELSE ' ' + X0.MiddleName END + CASE WHEN ISNULL(X0.LastName, '') = '' THEN '' ELSE + ' ' + X0.LastName END FROM OCPR AS X0 WHERE X0.CntctCode = Z0.CntctCode) AS CntctName, Z0.Tel AS Phone1, CASE WHEN Z0.Tel != Y1.Phone1 THEN Y1.Phone1 ELSE Y1.Phone2 END AS Phone2, Z0.[Action], Z0.[Priority], CASE WHEN Z0.parentType = '191' THEN Z0.parentId ELSE NULL END AS CallID, Z0.AttendEmpl, dbo.SAPDateTime2DateTime(Z0.Recontact, Z0.BeginTime) AS ScheduledStart, dbo.SAPDateTime2DateTime(Z0.endDate, Z0.ENDTime) AS ScheduledEnd, Z0.Details, Z0.Notes, Z0.prevActvty AS PrevActvty, Z0.parentType AS ParentType, ISNULL(Z0.AtcEntry, 0) AS AtcEntry FROM OCLG AS Z0 LEFT JOIN OCRD AS Y1 ON Y1.CardCode = Z0.CardCode) AS Y0 LEFT JOIN OSCL AS Y2 ON Y0.CallID = Y2.callID) AS T0";
	}
}
