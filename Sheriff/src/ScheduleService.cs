/*
 * Edits the proposed time slot of a service activity, finds a technician with free time for it and
 * books it through the Bravovo client. Setting ID loads an existing activity from OCLG. Setting
 * CallID while ID is not positive only looks up the service call's installation in OSCL. The
 * proposed start, duration and unit are the stored state: end date and time are computed from
 * them, and setting an end works the duration and unit back out. CheckAvailable fills the matching
 * Available* values from a search, then either books at once through Schedule or leaves a
 * suggested slot for ScheduleCommand to book.
 */
using DataAccess;
using TelviTix;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using Sheriff.Client;
using Sheriff.Data;
using Sheriff.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using VmTools;

namespace Sheriff.ViewModels
{
    public class ScheduleService : SheriffVM
    {
        /// <summary>
        /// Shared by all instances; it picks one technician at random from those a search returns.
        /// </summary>
        private static readonly Random Random = new Random();

        protected bool dirty;
        /// <summary>
        /// Besides raising the change, this re-evaluates CheckAvailableCommand, because CanCheck
        /// for non-customers depends on Dirty.
        /// </summary>
        public bool Dirty { get => dirty; protected set => SetProperty(ref dirty, value, () => ((Command)CheckAvailableCommand).ChangeCanExecute()); }

        /// <summary>
        /// Reloads state from the database and runs whenever ID or CallID is assigned through its
        /// setter. With a positive ID it reads the activity row by ClgCode. Otherwise it only reads
        /// the installation for CallID, and the cast assumes that query yields an int.
        /// </summary>
        public void Refresh()
        {
            if (ID > 0)
            {
                // ISNULL turns a missing status, attendant or contact into 0, which the matching
                // setters then store as null. InsID comes from the parent service call only when
                // parentType is '191'; otherwise the subquery yields NULL.
                var call = Bravovo.SqlReadRow($@"SELECT ISNULL(Z0.status, 0) AS Status, dbo.SAPDateTime2DateTime(Z0.Recontact, Z0.BeginTime) AS ScheduledStart, dbo.SAPDateTime2DateTime(Z0.endDate, Z0.ENDTime) AS ScheduledEnd, ISNULL(AttendEmpl, 0) AS AttendEmpl, (SELECT X0.insID FROM OSCL AS X0 WHERE X0.callID = (CASE WHEN Z0.parentType = '191' THEN Z0.parentId ELSE NULL END)) AS InsID, ISNULL(CntctCode, 0) AS CntctCode FROM OCLG AS Z0 WHERE ClgCode = {ID}");
                Status = (int)call["Status"];
                ProposedStartDate = (DateTime)call["ScheduledStart"];
                ProposedStartTime = ((DateTime)call["ScheduledStart"]).TimeOfDay;
                AttendEmpl = (int)call["AttendEmpl"];

                // Customers always get a one-hour proposal from the stored start, and the stored
                // end is ignored.
                if (DataProvider.UserData.IsCustomer)
                {
                    ProposedDurationType = new ActivityDuration(BoDurations.du_Hours);
                    ProposedDuration = 1;
                }
                else
                { 
                    // The end's setters read the duration, so it starts at zero before the stored
                    // end is set.
                    ProposedDuration = 0;
                    // The date is set first and then the time, so the duration is rebuilt in two
                    // passes. Example: start on day D at 09:00, stored end on D+1 at 11:00. With
                    // duration 0 the end time reads 09:00, so the date setter sees one day and
                    // stores 1 day. The time setter then reads end date D+1, sees 1 day 2 hours
                    // and stores du_Days with about 1.083.
                    ProposedEndDate = (DateTime)call["ScheduledEnd"];
                    ProposedEndTime = ((DateTime)call["ScheduledEnd"]).TimeOfDay;
                }
                // Clears the flag raised by the start setters above, so a freshly loaded activity
                // does not count as edited.
                Dirty = false;

                if (!CanEdit && !DataProvider.UserData.IsCustomer)
                {
                    // Transfer's setter calls ChangeDirty, so in this branch Dirty ends up true
                    // again after the reset above.
                    Transfer = true;
                    PageTitle = "Tomar actividad";
                }

                CntctCode = (int)call["CntctCode"];
                // ForceCast is used here because InsID is NULL when the activity has no parent
                // call of the matching type.
                InsID = DataTools.ForceCast<int?>(call["InsID"]);
            }
            else
                InsID = (int)Bravovo.SqlReadValue($@"SELECT insID FROM OSCL WHERE callID = {CallID}");
        }

        protected int id;
        /// <summary>
        /// Each assignment reloads through Refresh, so Bravovo must be creatable before ID or
        /// CallID is set.
        /// </summary>
        public int ID { get => id; set => SetProperty(ref id, value, () => Refresh()); }
        protected int callId;
        /// <summary>
        /// Also runs Refresh, which reloads the whole activity instead if ID is already positive.
        /// </summary>
        public int CallID { get => callId; set => SetProperty(ref callId, value, () => Refresh()); }
        protected int? insID;
        public int? InsID { get => insID; set => SetProperty(ref insID, value); }
        protected int? status;
        /// <summary>
        /// Zero is stored as null, so CanCheck sees null instead of the 0 that ISNULL supplies.
        /// </summary>
        public int? Status { get => status; set => SetProperty(ref status, value == 0 ? null : value); }

        /// <summary>
        /// Called after the start date, start time and Transfer change.
        /// </summary>
        protected virtual void ChangeDirty() => Dirty = true;

        protected DateTime proposedStartDate;
        /// <summary>
        /// Only the date part is kept. The time of day lives in ProposedStartTime, and
        /// Tools.SetTime recombines the two.
        /// </summary>
        public DateTime ProposedStartDate { get => proposedStartDate; set => SetProperty(ref proposedStartDate, value.Date, ChangeDirty); }
        protected TimeSpan proposedStartTime;
        public TimeSpan ProposedStartTime { get => proposedStartTime; set => SetProperty(ref proposedStartTime, value, ChangeDirty); }
        protected decimal? proposedDuration;
        public decimal? ProposedDuration { get => proposedDuration; set => SetProperty(ref proposedDuration, value, ProposedDurationChanged); }
        /// <summary>
        /// Writes the dirty field directly, so no Dirty notification is raised; the explicit
        /// ChangeCanExecute keeps CheckAvailableCommand in step anyway. End date and time are
        /// announced because both are computed from the duration.
        /// </summary>
        protected void ProposedDurationChanged() { NotifyPropertyChanged(nameof(ProposedEndDate)); NotifyPropertyChanged(nameof(ProposedEndTime)); dirty = true; ((Command)CheckAvailableCommand).ChangeCanExecute(); }
        protected BoDurations proposedDurationType;

        /// <summary>
        /// The unit is stored as its BoDurations value, and each read wraps it in a new
        /// ActivityDuration.
        /// </summary>
        public ActivityDuration ProposedDurationType { get => new ActivityDuration(proposedDurationType); set => SetProperty(ref proposedDurationType, value.ID, ProposedDurationChanged); }
        /// <summary>
        /// Computed, not stored: it is the start plus the duration in the current unit. It throws
        /// InvalidOperationException when the duration is null, and NotImplementedException for a
        /// unit other than days, hours or minutes.
        /// </summary>
        public DateTime ProposedEndDate
        {
            get
            {
                switch (proposedDurationType)
                {
                    case BoDurations.du_Days: return Tools.SetTime(ProposedStartDate, ProposedStartTime).AddDays((double)proposedDuration.Value).Date;
                    case BoDurations.du_Hours: return Tools.SetTime(ProposedStartDate, ProposedStartTime).AddHours((double)proposedDuration.Value).Date;
                    case BoDurations.du_Minuts: return Tools.SetTime(ProposedStartDate, ProposedStartTime).AddMinutes((double)proposedDuration.Value).Date;
                    default: throw new NotImplementedException();
                }
            }
            set
            {
                // Combines the new date with the current end time, then expresses the span from
                // the start in the coarsest unit with a positive component. Example: 90 minutes
                // has Days 0 and Hours 1, giving du_Hours with 1.5. 45 minutes gives du_Minuts
                // with 45, and 1 day 6 hours gives du_Days with 1.25. A negative span has no
                // positive component and lands in minutes as a negative number.
                var ts = Tools.SetTime(value, ProposedEndTime) - Tools.SetTime(ProposedStartDate, ProposedStartTime);
                if (ts.Days > 0)
                {
                    // The fields are written directly, so ProposedDurationChanged and ChangeDirty
                    // do not run; only the two notifications below go out.
                    proposedDurationType = BoDurations.du_Days;
                    proposedDuration = (decimal)ts.TotalDays;
                }
                else if (ts.Hours > 0)
                {
                    proposedDurationType = BoDurations.du_Hours;
                    proposedDuration = (decimal)ts.TotalHours;
                }
                else
                {
                    proposedDurationType = BoDurations.du_Minuts;
                    proposedDuration = (decimal)ts.TotalMinutes;
                }

                NotifyPropertyChanged(nameof(ProposedDurationType));
                NotifyPropertyChanged(nameof(ProposedDuration));
            }
        }
        public TimeSpan ProposedEndTime
        {
            get
            {
                switch (proposedDurationType)
                {
                    case BoDurations.du_Days: return Tools.SetTime(ProposedStartDate, ProposedStartTime).AddDays((double)proposedDuration.Value).TimeOfDay;
                    case BoDurations.du_Hours: return Tools.SetTime(ProposedStartDate, ProposedStartTime).AddHours((double)proposedDuration.Value).TimeOfDay;
                    case BoDurations.du_Minuts: return Tools.SetTime(ProposedStartDate, ProposedStartTime).AddMinutes((double)proposedDuration.Value).TimeOfDay;
                    default: throw new NotImplementedException();
                }
            }
            set
            {
                // Reads ProposedEndDate from the old duration before replacing it, so the new time
                // is paired with the date that duration gave.
                var ts = Tools.SetTime(ProposedEndDate, value) - Tools.SetTime(ProposedStartDate, ProposedStartTime);
                if (ts.Days > 0)
                {
                    proposedDurationType = BoDurations.du_Days;
                    proposedDuration = (decimal)ts.TotalDays;
                }
                else if (ts.Hours > 0)
                {
                    proposedDurationType = BoDurations.du_Hours;
                    proposedDuration = (decimal)ts.TotalHours;
                }
                else
                {
                    proposedDurationType = BoDurations.du_Minuts;
                    proposedDuration = (decimal)ts.TotalMinutes;
                }
                NotifyPropertyChanged(nameof(ProposedDurationType));
                NotifyPropertyChanged(nameof(ProposedDuration));
            }
        }

        protected bool isConfirmed;
        /// <summary>
        /// Marks a suggested slot that still needs ScheduleCommand to book it, and re-evaluates
        /// that command.
        /// </summary>
        public bool IsConfirmed { get => isConfirmed; set => SetProperty(ref isConfirmed, value, () => ((Command)ScheduleCommand).ChangeCanExecute()); }

        protected DateTime availableStartDate;
        /// <summary>
        /// The Available* values mirror the proposed ones but hold what the search found and what
        /// Schedule books. Their setters never touch Dirty.
        /// </summary>
        public DateTime AvailableStartDate { get => availableStartDate; set => SetProperty(ref availableStartDate, value.Date); }
        protected TimeSpan availableStartTime;
        public TimeSpan AvailableStartTime { get => availableStartTime; set => SetProperty(ref availableStartTime, value); }
        protected decimal? availableDuration;
        public decimal? AvailableDuration { get => availableDuration; set => SetProperty(ref availableDuration, value); }
        protected BoDurations availableDurationType;
        public ActivityDuration AvailableDurationType { get => new ActivityDuration(availableDurationType); set => SetProperty(ref availableDurationType, value.ID); }
        /// <summary>
        /// Uses the same computation and reverse conversion as ProposedEndDate, applied to the
        /// available slot and without dirty tracking.
        /// </summary>
        public DateTime AvailableEndDate
        {
            get
            {
                switch (availableDurationType)
                {
                    case BoDurations.du_Days: return Tools.SetTime(AvailableStartDate, AvailableStartTime).AddDays((double)availableDuration.Value).Date;
                    case BoDurations.du_Hours: return Tools.SetTime(AvailableStartDate, AvailableStartTime).AddHours((double)availableDuration.Value).Date;
                    case BoDurations.du_Minuts: return Tools.SetTime(AvailableStartDate, AvailableStartTime).AddMinutes((double)availableDuration.Value).Date;
                    default: throw new NotImplementedException();
                }
            }
            set
            {
                var ts = Tools.SetTime(value, AvailableEndTime) - Tools.SetTime(AvailableStartDate, AvailableStartTime);
                if (ts.Days > 0)
                {
                    availableDurationType = BoDurations.du_Days;
                    availableDuration = (decimal)ts.TotalDays;
                }
                else if (ts.Hours > 0)
                {
                    availableDurationType = BoDurations.du_Hours;
                    availableDuration = (decimal)ts.TotalHours;
                }
                else
                {
                    availableDurationType = BoDurations.du_Minuts;
                    availableDuration = (decimal)ts.TotalMinutes;
                }

                NotifyPropertyChanged(nameof(AvailableDurationType));
                NotifyPropertyChanged(nameof(AvailableDuration));
            }
        }
        public TimeSpan AvailableEndTime
        {
            get
            {
                switch (availableDurationType)
                {
                    case BoDurations.du_Days: return Tools.SetTime(AvailableStartDate, AvailableStartTime).AddDays((double)availableDuration.Value).TimeOfDay;
                    case BoDurations.du_Hours: return Tools.SetTime(AvailableStartDate, AvailableStartTime).AddHours((double)availableDuration.Value).TimeOfDay;
                    case BoDurations.du_Minuts: return Tools.SetTime(AvailableStartDate, AvailableStartTime).AddMinutes((double)availableDuration.Value).TimeOfDay;
                    default: throw new NotImplementedException();
                }
            }
            set
            {
                var ts = Tools.SetTime(AvailableEndDate, value) - Tools.SetTime(AvailableStartDate, AvailableStartTime);
                if (ts.Days > 0)
                {
                    availableDurationType = BoDurations.du_Days;
                    availableDuration = (decimal)ts.TotalDays;
                }
                else if (ts.Hours > 0)
                {
                    availableDurationType = BoDurations.du_Hours;
                    availableDuration = (decimal)ts.TotalHours;
                }
                else
                {
                    availableDurationType = BoDurations.du_Minuts;
                    availableDuration = (decimal)ts.TotalMinutes;
                }
                NotifyPropertyChanged(nameof(AvailableDurationType));
                NotifyPropertyChanged(nameof(AvailableDuration));
            }
        }

        protected int? attendEmpl;
        /// <summary>
        /// Zero becomes null, and CanEdit is re-announced because it compares against this value.
        /// </summary>
        public int? AttendEmpl { get => attendEmpl; set => SetProperty(ref attendEmpl, value == 0 ? null : value, () => NotifyPropertyChanged(nameof(CanEdit))); }
        protected int? availableAttendEmpl;
        public int? AvailableAttendEmpl { get => availableAttendEmpl; set => SetProperty(ref availableAttendEmpl, value == 0 ? null : value); }

        protected int? cntctCode;
        public int? CntctCode { get => cntctCode; set => SetProperty(ref cntctCode, value == 0 ? null : value); }
        protected bool transfer;
        public bool Transfer { get => transfer; set => SetProperty(ref transfer, value, ChangeDirty); }

        /// <summary>
        /// A missing attendant counts as 0, so it matches only a user whose Id is 0.
        /// </summary>
        public bool CanEdit => !DataProvider.UserData.IsCustomer && DataProvider.UserData.Id == AttendEmpl.GetValueOrDefault();

        /// <summary>
        /// Requires a status other than -3 and a positive duration. A customer may check whenever
        /// Status is not 1, null included. Anyone else may check only when Status is 1 and the
        /// proposal has been edited.
        /// </summary>
        public bool CanCheck => Status != -3 && decimal.Zero < proposedDuration.GetValueOrDefault() && (DataProvider.UserData.IsCustomer ? Status != 1 : Status == 1 && Dirty);

        protected ICommand checkAvailableCommand;
        /// <summary>
        /// Created on first read. Dirty and ProposedDurationChanged re-evaluate it through a cast
        /// to Command, so it must stay a Command.
        /// </summary>
        public ICommand CheckAvailableCommand => checkAvailableCommand ?? (checkAvailableCommand = new Command(CheckAvailable, () => CanCheck));
        /// <summary>
        /// This is async void, so every failure is caught here and reported through CommandFailed,
        /// and the finally block always clears IsWorking.
        /// </summary>
        protected virtual async void CheckAvailable()
        {
            try
            {
                IsWorking = true;
                IsConfirmed = false;

                // Non-customers search only themselves, unless Transfer is set and they can edit;
                // then they search every technician of the installation except themselves.
                // Customers search all of the installation's technicians. insID.Value throws when
                // no installation was found, which ends in CommandFailed.
                IEnumerable<int> employees;
                if (!DataProvider.UserData.IsCustomer)
                    if (Transfer && CanEdit)
                        employees = Employee.TechniciansIDByInsID((ISqlDataSource)Bravovo, insID.Value).Except(new [] { DataProvider.UserData.Id });
                    else
                        employees = new[] { DataProvider.UserData.Id };
                else
                    employees = Employee.TechniciansIDByInsID((ISqlDataSource)Bravovo, insID.Value);

                // Checks the exact proposed window first, with a 30-minute TimeSpan and the
                // duration converted to a TimeSpan. The activity's own ID is passed only when
                // Status is 1, and null otherwise.
                int[] technicians = await Task.Run(() => Bravovo.SchAvailableSpace(employees, Tools.SetTime(ProposedStartDate , ProposedStartTime), Tools.SetTime(ProposedEndDate, ProposedEndTime), new TimeSpan(0, 30, 0), Sb1Tools.TimeSpanFromDuration(proposedDurationType, proposedDuration.Value), out var rangeStart, Status == 1 ? ID : (int?)null));

                if (technicians?.Length > 0)
                {
                    // Random.Next excludes its upper bound, so any index from 0 to Length-1 can be
                    // picked. The proposed slot fits, so it is copied unchanged and booked at
                    // once.
                    AvailableAttendEmpl = technicians[Random.Next(0, technicians.Length)];
                    AvailableStartDate = ProposedStartDate;
                    AvailableStartTime = ProposedStartTime;
                    AvailableDurationType = ProposedDurationType;
                    AvailableDuration = ProposedDuration;

                    int activityCode = await Schedule();

                    OnScheduled(this, new ScheduledEventArgs(activityCode));
                }
                else
                {
                    var searchStart = Tools.SetTime(ProposedStartDate, ProposedStartTime);
                    // Otherwise search seven days from the proposed start. Only the search runs in
                    // Task.Run; the properties are set back on the calling thread.
                    DateTime? rangeStart = null;
                    // Uses the same candidates and duration over a seven-day window; rangeStart
                    // receives where the free slot begins.
                    technicians = await Task.Run(() => Bravovo.SchAvailableSpace(employees, searchStart, searchStart.AddDays(7.0), new TimeSpan(0, 30, 0), Sb1Tools.TimeSpanFromDuration(proposedDurationType, proposedDuration.Value), out rangeStart, Status == 1 ? ID : (int?)null));
                    if (technicians?.Length > 0)
                    {
                        AvailableAttendEmpl = technicians[Random.Next(0, technicians.Length)];
                        AvailableStartDate = rangeStart.Value.Date;
                        AvailableStartTime = rangeStart.Value.TimeOfDay;
                        AvailableDurationType = ProposedDurationType;
                        AvailableDuration = ProposedDuration;
                        // Nothing is booked here. The slot found is only offered, and
                        // ScheduleCommand books it.
                        IsConfirmed = true;
                    }
                    else
                        OnNoSpaceFound(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                OnCommandFailed(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
            finally
            {
                IsWorking = false;
            }
        }

        public event EventHandler NoSpaceFound;
        protected virtual void OnNoSpaceFound(object sender, EventArgs e) => NoSpaceFound?.Invoke(sender, e);

        protected bool finishing;
        public bool Finishing { get => finishing; protected set => SetProperty(ref finishing, value); }

        protected ICommand scheduleCommand;
        public virtual ICommand ScheduleCommand => scheduleCommand ?? (scheduleCommand = new Command(OnSchedule, () => true));
        /// <summary>
        /// Books whatever the Available* values hold, with Finishing set while the booking runs.
        /// </summary>
        protected virtual async void OnSchedule()
        {
            try
            {
                Finishing = true;

                int activityCode = await Schedule();

                OnScheduled(this, new ScheduledEventArgs(activityCode));
            }
            catch (Exception ex)
            {
                OnCommandFailed(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
            finally
            {
                Finishing = false;
            }
        }
        public event EventHandler<ScheduledEventArgs> Scheduled;
        protected virtual void OnScheduled(object source, ScheduledEventArgs e) => Scheduled?.Invoke(source, e);

        /// <summary>
        /// Runs the booking off the calling thread. With a positive ID the existing activity is
        /// rescheduled and 0 is returned; otherwise a new activity is created for CallID and its
        /// code returned. Duration and attendant must already be set, because .Value throws on null
        /// and that exception surfaces at the caller's await.
        /// </summary>
        protected virtual async Task<int> Schedule() => await Task.Run(() =>
             {
                 int activityCode = 0;
                 if (ID > 0)
                     Bravovo.Schedule(ID, Tools.SetTime(availableStartDate, availableStartTime), availableDurationType, availableDuration.Value, availableAttendEmpl.Value, CntctCode);
                 else
                     activityCode = Bravovo.CreateActivity(CallID, Tools.SetTime(availableStartDate, availableStartTime), availableDurationType, availableDuration.Value, availableAttendEmpl.Value, CntctCode);
                 return activityCode;
             });

        #region Class ScheduledEventArgs
        /// <summary>
        /// Carries the code returned by Schedule, which is 0 when an existing activity was
        /// rescheduled.
        /// </summary>
        public class ScheduledEventArgs : EventArgs
        {
            public int ActivityCode { get; private set; }
            public ScheduledEventArgs(int activityCode)
            {
                ActivityCode = activityCode;
            }
        }
        #endregion

        public event EventHandler<UIMessageArgs> CommandFailed;
        protected virtual void OnCommandFailed(object sender, UIMessageArgs args) => CommandFailed?.Invoke(sender, args);
    }
}
