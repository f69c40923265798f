/*
 * Holds the calendar's event row model and the shared base for calendar view models. DayQuery
 * produces one row per activity, with its actual or scheduled times, its call, item, contract and
 * employee details, and CalendarQuery returns only the distinct days that have activities;
 * CalendarEvent turns a row into display text. CalendarBase keeps the shown month, year and
 * selected date, raises MonthChanged or SelectedDateChanged through the setters' change callbacks,
 * and routes a picked event through EventSelectedCommand to the EventSelected event. Subclasses
 * supply Populate to load the data for the current state.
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
    /// <summary>
    /// Property names match DayQuery's column aliases, and the display properties below are
    /// computed from them on each read.
    /// </summary>
    public class CalendarEvent {
        public int ID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime ScheduledStart { get; set; }
        public DateTime ScheduledEnd { get; set; }
        public string CardName { get; set; }
        public bool Started { get; set; }
        /// <summary>
        /// Counts only whole days, hours and minutes, so seconds are lost and a zero span gives an
        /// empty string.
        /// </summary>
        public string Duration {
            get {
                var r = "";
                // Uses the actual span when an end is known, otherwise the scheduled span; e.g. no
                // EndDate with a 09:00 to 11:30 schedule gives 2 hours 30 minutes, shown as "2
                // horas, 30 minutos", and 1 day 0 hours 15 minutes gives "1 días, 15 minutos".
                var ts = EndDate.HasValue ? EndDate.Value - StartDate : ScheduledEnd - ScheduledStart;
                if(ts.Days != 0) r = string.Format("{0} días", ts.Days);
                if(ts.Hours != 0) r += (r.Length > 0 ? ", " : "") + string.Format("{0} horas", ts.Hours);
                if(ts.Minutes != 0) r += (r.Length > 0 ? ", " : "") + string.Format("{0} minutos", ts.Minutes);
                return r;
            }
        }
        public int? Status { get; set; }
        public string StatusName {
            get {
                // Checks run in order: Started wins, then a known Status is looked up in
                // DataProvider.ActivityStatuses, and only without a status is the current time
                // compared with StartDate. Rows from DayQuery always carry a Status because of its
                // ISNULL fallback.
                return Started ? "En curso" : Status.HasValue ? DataProvider.ActivityStatuses[Status.Value].Name : DateTime.Now >= StartDate ? "Iniciado" : "No iniciado";
            }
        }
        public string ItemName { get; set; }
        public string ManufSN { get; set; }
        public int? ContractID { get; set; }
        public int? CallID { get; set; }
        public short? CallTypeID { get; set; }
        public string CallDescription { get; set; }
        public int? AttendEmpl { get; set; }
        public string AttendEmplName { get; set; }
        public string WarrantyStatus { get; set; }
        public string Details { get; set; }
        public string Comentarios { get; set; }

        public string Content {
            // Each part is added only when its source value is present: equipment needs a
            // non-empty ManufSN, call type and assignee need non-zero IDs, and the
            // contract-warranty line is always added even when WarrantyStatus is empty.
            get { return StatusName + (ManufSN?.Length > 0 ? ", Equipo: " + ItemName + ", serie " + ManufSN : "") + (ContractID.HasValue ? $", Contrato: {ContractID}" : "") +
                    (CallID.HasValue ? $", Llamada ID: {CallID}{(string.IsNullOrEmpty(CallDescription) ? "" : "\nDescripción: " + CallDescription)}{(CallTypeID.GetValueOrDefault() != 0 ? $"\nTipo de Llamada: {DataProvider.CallTypes[CallTypeID.Value]}" : "")}" : "") +
                    $"\nContrato-Garantia: {WarrantyStatus}" +
                    (AttendEmpl.GetValueOrDefault() != 0 ? $"\nAsignado a: {DataProvider.AllEmployees[AttendEmpl.Value]}" : "") +
                    (string.IsNullOrEmpty(Comentarios) ? "" : "\nComentarios del equipo: " + Comentarios); }
        }

        public override string ToString() {
            // A non-empty Details wins; otherwise the card name is followed by AttendEmplName,
            // with a comma separator only when AttendEmpl is positive.
            return string.IsNullOrEmpty(Details) ? CardName + (AttendEmpl.GetValueOrDefault() > 0 ? ", " : "") + AttendEmplName : Details;
        }

        /// <summary>
        /// Builds each activity row from nested subqueries. Started is 1 only when an actual start
        /// exists without an actual end. StartDate falls back to ScheduledStart, and EndDate is
        /// ScheduledEnd when nothing has started. Details and CallDescription are cut to 100
        /// characters. Status defaults to -3 when the activity is closed and to 1 otherwise.
        /// Departamento comes from the installed item or its item master, then from the employee's
        /// department, else 0. WarrantyStatus is 'No tiene' without a contract, otherwise the
        /// service type plus the periodicity.
        /// </summary>
        protected internal static readonly string DayQuery = "SELECT ID, CAST(CASE WHEN StartDate IS NOT NULL AND EndDate IS NULL THEN 1 ELSE 0 END AS bit) AS [Started], ISNULL(StartDate, ScheduledStart) StartDate, CASE WHEN StartDate IS NULL THEN ScheduledEnd ELSE EndDate END AS EndDate, CardName, Departamento, ScheduledStart, ScheduledEnd, ContractID, CallID, InsID, CallTypeID, ItemName, ManufSN, AttendEmpl, AttendEmplName, LEFT(CAST(Details AS nvarchar(MAX)), 100) AS Details, LEFT(CAST(CallDescription AS nvarchar(MAX)), 100) AS CallDescription, (SELECT U_Comentarios FROM OINS AS X0 WHERE X0.insID = T0.InsID) AS Comentarios, ISNULL([Status], CASE WHEN 1 = Closed THEN -3/*Concluido*/ ELSE 1/*Coordinado*/ END) AS [Status], CASE WHEN T0.ContractID IS NULL THEN 'No tiene' ELSE (SELECT CASE OCTR.SrvcType WHEN 'R' THEN 'Contrato' ELSE 'Garantia' END + ' - ' + CASE CTR1.U_Periodicidad WHEN 1 THEN 'Mensual' WHEN 2 THEN 'Bimestral' WHEN 3 THEN 'Trimestral' WHEN 4 THEN 'Cuatrimestral' WHEN 6 THEN 'Semestral' WHEN 12 THEN 'Anual' ELSE 'Otro' END FROM OCTR, CTR1 WHERE CTR1.ContractID = OCTR.contractID AND CTR1.InsID = T0.InsID AND OCTR.contractID = T0.ContractID) END AS WarrantyStatus FROM (SELECT ID, Y0.[Status], Closed, CardCode, CardName, Y0.CallID, Y2.callType AS CallTypeID, Y2.descrption AS CallDescription, Y2.contractID AS ContractID, Y2.itemName AS ItemName, Y2.manufSN AS ManufSN, AttendEmpl, AttendEmplName, Y2.insID AS InsID, ISNULL(ISNULL(CAST((SELECT ISNULL(X0.U_Departamento, X1.U_Departamento) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode WHERE X0.insID = Y2.insID) AS int), (SELECT CAST(X0.FldValue AS int) FROM UFD1 AS X0 INNER JOIN OUDP AS X1 ON X1.[Name] = X0.Descr AND X0.TableID = 'OINS' AND X0.FieldID = (SELECT Y0.FieldID FROM CUFD AS Y0 WHERE Y0.AliasID = 'Departamento' AND Y0.TableID = 'OINS') INNER JOIN OHEM AS X2 ON X1.Code = X2.dept WHERE X2.empID = AttendEmpl)), 0) AS Departamento, ScheduledStart, ScheduledEnd, (SELECT dbo.SAPDateTime2DateTime(X0.U_FechaRealizado, X0.U_HoraRealizado) FROM SCL5 AS X0 WHERE X0.SrvcCallId = Y0.CallID AND X0.ClgID = Y0.ID) AS StartDate, (SELECT dbo.SAPDateTime2DateTime(X0.U_FechaFRealizado, X0.U_HoraFRealizado) FROM SCL5 AS X0 WHERE X0.SrvcCallId = Y0.CallID AND X0.ClgID = Y0.ID) AS EndDate, Details, Notes, PrevActvty, ParentType FROM (SELECT Z0.ClgCode AS ID, Z0.[status] AS [Status], CAST(CASE Z0.Closed WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS Closed, Z1.CardCode, Z1.CardName, CASE WHEN Z0.parentType = '191' THEN Z0.parentId ELSE NULL END AS CallID, Z0.AttendEmpl, (SELECT firstName + CASE WHEN ISNULL(middleName, '') = '' THEN '' ELSE ' ' + middleName END + CASE WHEN ISNULL(lastName, '') = '' THEN '' ELSE + ' ' + lastName END FROM OHEM AS X0 WHERE X0. empID = Z0.AttendEmpl) AS AttendEmplName, dbo.SAPDateTime2DateTime(Z0.Recontact, Z0.BeginTime) AS ScheduledStart, dbo.SAPDateTime2DateTime(Z0.endDate, Z0.ENDTime) AS ScheduledEnd, Z0.Details, Z0.Notes, Z0.prevActvty AS PrevActvty, Z0.parentType AS ParentType FROM OCLG AS Z0 LEFT JOIN OCRD AS Z1 ON Z1.CardCode = Z0.CardCode) AS Y0 LEFT JOIN OSCL AS Y2 ON Y0.CallID = Y2.callID) AS T0";
        /// <summary>
        /// Uses the same inner derivation as DayQuery but returns only the distinct dates of
        /// ISNULL(StartDate, ScheduledStart), so two activities on one day yield that date once.
        /// </summary>
        protected internal static readonly string CalendarQuery = "SELECT DISTINCT CAST(ISNULL(StartDate, ScheduledStart) AS date) StartDate FROM (SELECT ID, Y0.[Status], Closed, CardCode, CardName, Y0.CallID, Y2.contractID AS ContractID, Y2.insID AS InsID, Y2.callType AS CallTypeID, AttendEmpl, ISNULL(ISNULL(CAST((SELECT ISNULL(X0.U_Departamento, X1.U_Departamento) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode WHERE X0.insID = Y2.insID) AS int), (SELECT CAST(X0.FldValue AS int) FROM UFD1 AS X0 INNER JOIN OUDP AS X1 ON X1.[Name] = X0.Descr AND X0.TableID = 'OINS' AND X0.FieldID = (SELECT Y0.FieldID FROM CUFD AS Y0 WHERE Y0.AliasID = 'Departamento' AND Y0.TableID = 'OINS') INNER JOIN OHEM AS X2 ON X1.Code = X2.dept WHERE X2.empID = AttendEmpl)), 0) AS Departamento, ScheduledStart, ScheduledEnd, (SELECT dbo.SAPDateTime2DateTime(X0.U_FechaRealizado, X0.U_HoraRealizado) FROM SCL5 AS X0 WHERE X0.SrvcCallId = Y0.CallID AND X0.ClgID = Y0.ID) AS StartDate, (SELECT dbo.SAPDateTime2DateTime(X0.U_FechaFRealizado, X0.U_HoraFRealizado) FROM SCL5 AS X0 WHERE X0.SrvcCallId = Y0.CallID AND X0.ClgID = Y0.ID) AS EndDate, Details, Notes, PrevActvty, ParentType FROM (SELECT Z0.ClgCode AS ID, Z0.[status] AS [Status], CAST(CASE Z0.Closed WHEN 'N' THEN 0 WHEN 'Y' THEN 1 END AS bit) AS Closed, Z1.CardCode, Z1.CardName, CASE WHEN Z0.parentType = '191' THEN Z0.parentId ELSE NULL END AS CallID, Z0.AttendEmpl, dbo.SAPDateTime2DateTime(Z0.Recontact, Z0.BeginTime) AS ScheduledStart, dbo.SAPDateTime2DateTime(Z0.endDate, Z0.ENDTime) AS ScheduledEnd, Z0.Details, Z0.Notes, Z0.prevActvty AS PrevActvty, Z0.parentType AS ParentType FROM OCLG AS Z0 LEFT JOIN OCRD AS Z1 ON Z1.CardCode = Z0.CardCode) AS Y0 LEFT JOIN OSCL AS Y2 ON Y0.CallID = Y2.callID) AS T0";
    }

    /// <summary>
    /// Calendar state starts on today's month, year and date; a derived class fills the view by
    /// implementing Populate.
    /// </summary>
    public abstract class CalendarBase : SheriffVM {
        public event System.EventHandler MonthChanged;
        protected void OnMonthChanged(object sender, System.EventArgs e) {
            MonthChanged?.Invoke(sender, e);
        }

        protected int month = System.DateTime.Today.Month;
        protected int year = System.DateTime.Today.Year;
        protected System.DateTime? selectedDate = System.DateTime.Today;
        public int Month {
            get => month;
            // The change callback raises MonthChanged, so listeners reload whether the month or
            // the year changes.
            set => SetProperty(ref month, value, "Month", () => OnMonthChanged(this, new System.EventArgs()));
        }

        public int Year {
            get => year;
            set => SetProperty(ref year, value, "Year", () => OnMonthChanged(this, new System.EventArgs()));
        }
        public System.DateTime? SelectedDate {
            get => selectedDate;
            set => SetProperty(ref selectedDate, value, "SelectedDate", () => OnSelectedDateChanged(this, new System.EventArgs()));
        }

        public event System.EventHandler SelectedDateChanged;
        /// <summary>
        /// Virtual so derived calendars can react to a new day before or instead of notifying
        /// subscribers.
        /// </summary>
        protected virtual void OnSelectedDateChanged(object sender, System.EventArgs e) {
            SelectedDateChanged?.Invoke(sender, e);
        }

        protected System.Windows.Input.ICommand todayCommand;
        public System.Windows.Input.ICommand TodayCommand {
            get {
                // Created once and cached so bindings keep the same command. Year is set before
                // Month and SelectedDate last, so switching to today can raise MonthChanged twice
                // before SelectedDateChanged.
                return todayCommand ?? (todayCommand = new Command(() => {
                    var date = System.DateTime.Today;
                    Year = date.Year;
                    Month = date.Month;
                    SelectedDate = date.Date;
                }));
            }
        }

        /// <summary>
        /// Carries the clicked item untyped, so handlers cast it to the calendar's own event type.
        /// </summary>
        public class EventSelectedEventArgs : System.EventArgs {
            public EventSelectedEventArgs(object selectedEvent) {
                this.Item = selectedEvent;
            }
            public object Item { get; protected set; }
        }
        protected System.Windows.Input.ICommand eventSelectedCommand;
        public System.Windows.Input.ICommand EventSelectedCommand {
            get {
                // The command parameter becomes the event argument's Item, and this view model is
                // the event sender.
                return eventSelectedCommand ?? (eventSelectedCommand = new Command((item) => ExecuteEventSelectedCommand(item)));
            }
        }
        public event System.EventHandler<EventSelectedEventArgs> EventSelected;
        protected void OnEventSelected(object source, EventSelectedEventArgs args) {
            EventSelected?.Invoke(source, args);
        }
        protected void ExecuteEventSelectedCommand(object item) {
            OnEventSelected(this, new EventSelectedEventArgs(item));
        }

        /// <summary>
        /// Called by derived calendars to load events for the current Month, Year and SelectedDate.
        /// </summary>
        public abstract void Populate();
    }

}
