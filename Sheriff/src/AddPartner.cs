/*
 * Lets the assigned user add other technicians to an activity. Setting ID loads the activity's
 * scheduled window and announces Employees and RelatedActivities. Employees then lists the
 * department technicians that the scheduling call returns for that window. Adding creates a
 * related activity in the background and raises EmployeeAdded. Related activities, those whose
 * PrevActvty is this ID, can be opened or deleted through commands, and failures are reported
 * through events instead of being thrown.
 */
using DataAccess;
using TelviTix;
using Sheriff.Data;
using Sheriff.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VmTools;
using BRAVOVO.Client;

namespace Sheriff.ViewModels {
	public class AddPartner : SheriffVM {

		public class OpenRelatedActivityArgs : EventArgs {
			public OpenRelatedActivityArgs(int relatedActivityID) {
				RelatedActivityID = relatedActivityID;
			}
			public int RelatedActivityID { get; protected set; }
		}

		public event EventHandler<OpenRelatedActivityArgs> OpenRelatedActivity;
		protected virtual void OnOpenRelatedActivity(object sender, OpenRelatedActivityArgs args) {
			if (OpenRelatedActivity != null)
				OpenRelatedActivity(sender, args);
		}

		public event EventHandler<UIMessageArgs> DeleteRelatedActivityFailed;
		protected virtual void OnDeleteRelatedActivityFailed(object sender, UIMessageArgs args) {
			if (DeleteRelatedActivityFailed != null)
				DeleteRelatedActivityFailed(sender, args);
		}

		public AddPartner() {
			PageTitle = "Agregar colaborador";
		}
		public AddPartner(int activityId) : this() {
			ID = activityId;
		}

		protected int id;
		protected int? partnerId;
		protected ICommand addEmployeeCommand;
		protected ICommand openRelatedActivityCommand;
		protected ICommand deleteRelatedActivityCommand;

		public IList<Employee> Employees {
			get {
				// Returns an empty list while no activity is loaded.
				if (id == 0 || ScheduledStart == null || ScheduledEnd == null) return new List<Employee>();
				DateTime? min;
				// The whole window length is passed as the span, so a 09:00–11:00 activity asks
				// with two hours; the out value min is not used.
				var res = Bravovo.SchAvailableSpace(DataProvider.DeptTechnicians.Select(e => e.ID), ScheduledStart.Value, ScheduledEnd.Value, TimeSpan.Zero, ScheduledEnd.Value - ScheduledStart.Value, out min);
				return res.Select(e => DataProvider.AllEmployees[e]).ToList();
			}
		}
		public int ID {
			get { return id; }
			set { SetProperty(ref id, value, "ID", IDChanged); }
		}
		/// <summary>
		/// An ID of zero or below clears the window. Both lists are announced either way, since
		/// each is recomputed on read.
		/// </summary>
		protected virtual void IDChanged() {
			if (id > 0) {
				var data = Sb1Tools.SqlReadRow(Bravovo, string.Format("SELECT dbo.SAPDateTime2DateTime(Z0.Recontact, Z0.BeginTime) AS ScheduledStart, dbo.SAPDateTime2DateTime(Z0.endDate, Z0.ENDTime) AS ScheduledEnd FROM OCLG AS Z0 WHERE ClgCode = {0}", id));
				ScheduledStart = (DateTime)data["ScheduledStart"];
				ScheduledEnd = (DateTime)data["ScheduledEnd"];
			} else {
				ScheduledStart = null;
				ScheduledEnd = null;
			}
			NotifyPropertyChanged("RelatedActivities");
			NotifyPropertyChanged("Employees");
		}
		public DateTime? ScheduledStart { get; protected set; }
		public DateTime? ScheduledEnd { get; protected set; }
		public int? PartnerId {
			get { return partnerId; }
			// The add command is enabled only for a positive partner ID, so every change
			// re-queries it.
			set { SetProperty(ref partnerId, value, "PartnerId", () => ((Command)AddEmployeeCommand).ChangeCanExecute()); }
		}
		public IEnumerable<Models.ActivitySummary> RelatedActivities {
			// Runs a new query on each read and lists activities created from this one (PrevActvty
			// = ID), leaving out those attended by the current user.
			get { return (ID == 0 ? new Models.ActivitySummary[0] : Sb1Tools.SapReadTable(Bravovo, string.Format("{0} WHERE PrevActvty = {1} AND AttendEmpl != {2}", DbObjectBase<Models.ActivitySummary, int>.FixOutputFields(Activity.BaseQuery, new string[] { "ID", "AttendEmpl" }, "T0.[{0}]"), ID, DataProvider.UserData.Id)).Select(item => new Models.ActivitySummary(item)));  }
		}

		/// <summary>
		/// IsWorking is reset even when the call throws; EmployeeAdded is raised only on success,
		/// and the result of AddRelatedActivity is returned.
		/// </summary>
		public async Task<int> AddEmployee(int employeeId) {
			IsWorking = true;
			int ret;
			try {
				ret = await Task.Run(() => Bravovo.AddRelatedActivity(ID, employeeId));
			} finally {
				IsWorking = false;
			}
			OnEmployeeAdded(this, EventArgs.Empty);
			return ret;
		}
		public virtual ICommand AddEmployeeCommand {
			get { return addEmployeeCommand ?? (addEmployeeCommand = new Command(OnAddEmployee, () => (PartnerId ?? 0) > 0)); }
		}
		/// <summary>
		/// Any failure, including a null partnerId, is passed to AddEmployeeFailed with its
		/// extended message.
		/// </summary>
		protected virtual async void OnAddEmployee() {
			try {
				await AddEmployee(partnerId.Value);
			} catch (Exception ex) {
				OnAddEmployeeFailed(this, new UIMessageArgs(false, TelviTix.ExceptionTools.ExtendedMessage(ex)));
			}
		}

		public virtual ICommand OpenRelatedActivityCommand {
			get { return openRelatedActivityCommand ?? (openRelatedActivityCommand = new Command<Models.ActivitySummary>(OnOpenRelatedActivity, (activity) => true)); }
		}
		protected virtual void OnOpenRelatedActivity(Models.ActivitySummary activity) {
			OnOpenRelatedActivity(this, new OpenRelatedActivityArgs(activity.ID));
		}

		public virtual ICommand DeleteRelatedActivityCommand {
			get { return deleteRelatedActivityCommand ?? (deleteRelatedActivityCommand = new Command<Models.ActivitySummary>(OnDeleteRelatedActivity, (activity) => true)); }
		}
		/// <summary>
		/// The delete and both change notifications run on a worker thread; a failure goes to
		/// DeleteRelatedActivityFailed.
		/// </summary>
		protected virtual async void OnDeleteRelatedActivity(Models.ActivitySummary activity) {
			try {
				await Task.Run(() => {
					Bravovo.ClgDelete(activity.ID);
					NotifyPropertyChanged("RelatedActivities");
					NotifyPropertyChanged("Employees");
				});
			} catch (Exception ex) {
				OnDeleteRelatedActivityFailed(this, new UIMessageArgs(false, TelviTix.ExceptionTools.ExtendedMessage(ex)));
			}
		}

		public event EventHandler EmployeeAdded;
		protected virtual void OnEmployeeAdded(object sender, EventArgs e) {
			if (EmployeeAdded != null)
				EmployeeAdded(sender, e);
		}

		public event EventHandler<UIMessageArgs> AddEmployeeFailed;
		protected virtual void OnAddEmployeeFailed(object sender, UIMessageArgs args) {
			if (AddEmployeeFailed != null)
				AddEmployeeFailed(sender, args);
		}
	}
}
