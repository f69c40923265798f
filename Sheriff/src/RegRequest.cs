/*
 * Holds one contact registration request and lets staff look up an existing contact by email,
 * search customer accounts, save the request and approve it. The email setter enables the contact
 * lookup only while the request is unsaved. That lookup fills the contact fields and replaces the
 * linked accounts. Saving and approving send the row data plus the linked account codes through
 * the Bravovo client, while loading reads the row and then its linked accounts by id. The
 * Searching and Approving flags, the error events and the ItemsFound and Approved events report
 * the asynchronous work to the view.
 */
using DataAccess;
using TelviTix;
using Sheriff.Client;
using Sheriff.Converters;
using Sheriff.Data;
using Sheriff.Models;
using Sheriff.Services;
using BRAVOVO.Client;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VmTools;

namespace Sheriff.ViewModels {
	/// <summary>
	/// View model for one contact registration request; a new instance is filled by staff and saved
	/// through the BRAVOVO client, an existing one is loaded by id with its linked customer accounts.
	/// </summary>
	public class RegRequest : DboSheriffVM<RegRequest, int> {
		protected internal const string TableName = "SheriffApp.dbo.RegRequests";
		/// <summary>
		/// OwnerName joins first, middle and last name, adding a space only before parts that are
		/// not empty; for example first "Ana", middle empty and last "Ruiz" give "Ana Ruiz". The
		/// inner join keeps only requests whose UserID matches an OHEM empID, and Status is a
		/// constant 0 column.
		/// </summary>
		protected internal static readonly string Query = $"SELECT T0.* FROM (SELECT X0.*, firstName + CASE WHEN ISNULL(middleName, '') = '' THEN '' ELSE ' ' + middleName END + CASE WHEN ISNULL(lastName, '') = '' THEN '' ELSE + ' ' + lastName END AS OwnerName, 0 AS Status FROM {TableName} AS X0 INNER JOIN OHEM AS X1 ON X1.empID = X0.UserID) AS T0";

		/// <summary>
		/// A new request takes the current user as owner and authorizer, and it starts with an
		/// empty account list so the BusinessPartners setter hooks up change tracking.
		/// </summary>
		public RegRequest(): base(TableName, Query) {
			Title = "Registrar usuario";
			UserID = DataProvider.UserData.Id;
			OwnerName = DataProvider.UserData.Name;
			Authorizer = DataProvider.UserData.Authorizer;
			BusinessPartners = new ObservableCollection<BusinessPartner>();
		}

		/// <summary>
		/// Title reads CustomerName as the base constructor left it. Dirty is cleared last so the
		/// freshly loaded request starts out unchanged.
		/// </summary>
		public RegRequest(ISqlDataSource sqlDB, int id): base(TableName, Query, sqlDB, id) {
			Title = $"Solicitud para {CustomerName}";
			LoadBP(sqlDB, id);
			Dirty = false;
		}

		public string CustomerName { get => GetProperty<string>(); set => SetProperty(value?.Trim()); }
		/// <summary>
		/// The contact lookup is enabled only for an unsaved request (ID 0) with a valid email; on
		/// a saved request it stays disabled whatever is typed.
		/// </summary>
		public string CustomerEmail { get => GetProperty<string>(); set => SetProperty(value?.Trim(), () => UpdateSearchUser(ID == 0 && CustomerEmail.IsValidEMail())); }
		public string CustomerMobile { get => GetProperty<string>(); set => SetProperty(value?.Trim()); }
		public string CustomerPhone1 { get => GetProperty<string>(); set => SetProperty(value?.Trim()); }
		public string CustomerPhone2 { get => GetProperty<string>(); set => SetProperty(value?.Trim()); }
		public string Position { get => GetProperty<string>(); set => SetProperty(value?.Trim()); }
		public int Authorizer { get => GetProperty<int>(); set => SetProperty<int>(value); }
		public string OwnerName { get => GetProperty<string>(); protected set => SetProperty(value); }
		[NonQueryParameter] public bool IsOwner { get => DataProvider.UserData.Id == UserID; }
		/// <summary>
		/// A request with no authorizer (0) counts as authorizable by anyone.
		/// </summary>
		[NonQueryParameter] public bool IsAuthorizer { get => DataProvider.UserData.Id == Authorizer || Authorizer == 0; }
		[QueryParameter(typeof(RegRequestStatusConverter))]
		public RegRequestStatusEnum? Status {
			// When the user is both owner and authorizer, the owner check wins and the value is
			// Requested; when the user is neither, it is null. The empty setter discards any value
			// written while loading.
			get => IsOwner ? RegRequestStatusEnum.Requested : IsAuthorizer ? RegRequestStatusEnum.ForApproving : (RegRequestStatusEnum?)null;
			protected set { }
		}

		/// <summary>
		/// Every collection assigned through the setter gets a handler that marks the request Dirty
		/// on any add, remove or clear.
		/// </summary>
		protected ObservableCollection<BusinessPartner> businessPartners;
		/// <summary>
		/// Filled only by OnSearch; it is not part of the saved data.
		/// </summary>
		[NonQueryParameter] public ObservableCollection<BusinessPartner> BPSearchResults { get; } = new ObservableCollection<BusinessPartner>();
		[NonQueryParameter] public ObservableCollection<BusinessPartner> BusinessPartners {
			get => businessPartners;

			protected set {
				if (value != businessPartners) {
					businessPartners = value;
					businessPartners.CollectionChanged += (sender, e) => Dirty = true;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Company, user email and user id are stamped from the passed user data before the row is
		/// sent. If RegRequestAdd throws, ID and Dirty keep their previous values.
		/// </summary>
		protected override void Create(ISqlDataSource sqlDB, UserData userData) {
			CompanyID = userData.CompanyID;
			User = userData.Email;
			UserID = userData.Id;
			// The id comes back from the BRAVOVO call, and only the account codes are sent along with
			// the row data.
			ID = DataProvider.Bravovo.RegRequestAdd(new Sheriff.Data.RegRequest(data) { BusinessPartners = BusinessPartners.Select(bp => bp.CardCode).ToArray() });
			Dirty = false;
		}

		/// <summary>
		/// Sends the current row and the complete list of account codes, not just the changes.
		/// </summary>
		protected override void Update(ISqlDataSource sqlDB, UserData userData) {
			Bravovo.RegRequestUpdate(new Sheriff.Data.RegRequest(data) { BusinessPartners = BusinessPartners.Select(bp => bp.CardCode).ToArray() });
		}

		protected override void OnSave() {
			base.OnSave();
			// A saved request that still has no authorizer (0) is reloaded from the data source
			// right after saving.
			if (ID > 0 && Authorizer == 0)
				Refresh();
		}


		/// <summary>
		/// Follows the same steps as the loading constructor, so a reload also replaces the account
		/// list and ends unchanged.
		/// </summary>
		protected override RegRequest Load(ISqlDataSource sqlDB, int id) {
			base.Load(sqlDB, id);
			Title = $"Solicitud para {CustomerName}";
			LoadBP(sqlDB, id);
			Dirty = false;
			return this;
		}

		protected virtual void LoadBP(ISqlDataSource sqlDB, int id) {
			var tableName = "SheriffApp.dbo.RegRequestCardCode";
			// Reads the full account rows whose codes are linked to this request. The codes are
			// compared under the stated collation, which is case-insensitive, and the integer id
			// is written directly into the text.
			var query = $"{BusinessPartner.BaseQuery} WHERE CardCode COLLATE SQL_Latin1_General_CP850_CI_AS IN (SELECT X0.CardCode FROM {tableName} AS X0 WHERE X0.RegRequestID = {id})";
			var items = sqlDB.ReadTable(query);
			// Assigning a new collection attaches a fresh Dirty handler through the setter.
			BusinessPartners = new ObservableCollection<BusinessPartner>(items.Select(data => new BusinessPartner(data)));
		}

		/// <summary>
		/// Sends the same payload shape as saving. The parameterless overload uses Bravovo, and
		/// OnApprove runs it on a worker thread.
		/// </summary>
		public virtual void ApproveRequest(ISheriffSb1Client bravovo) => bravovo.RegRequestApprove(new Sheriff.Data.RegRequest(data) { BusinessPartners = BusinessPartners.Select(bp => bp.CardCode).ToArray() });
		public virtual void ApproveRequest() => ApproveRequest(Bravovo);


		/// <summary>
		/// The caller must not be a customer, and the request must be new or owned by the caller.
		/// The email must be valid, and name, position and mobile must not be blank; the two phones
		/// are optional. For example, a staff user editing another user's saved request with ID 5
		/// fails.
		/// </summary>
		protected override bool Validate() => !DataProvider.UserData.IsCustomer && (ID <= 0 || UserID == DataProvider.UserData.Id) && CustomerEmail.IsValidEMail() && !string.IsNullOrWhiteSpace(CustomerName) && !string.IsNullOrWhiteSpace(Position) && !string.IsNullOrWhiteSpace(CustomerMobile);

		/// <summary>
		/// Approval needs a saved request with no unsaved edits, a non-customer user, and either a
		/// match with the authorizer or no authorizer at all. Any edit therefore disables approval
		/// until the request is saved.
		/// </summary>
		[NonQueryParameter]
		public bool CanApprove { get => ID > 0 && !Dirty && !DataProvider.UserData.IsCustomer && (Authorizer == DataProvider.UserData.Id || Authorizer == 0); }

		protected ICommand approveCommand;

		[NonQueryParameter]
		public ICommand ApproveCommand { get => approveCommand ?? (approveCommand = new Command(OnApprove, () => CanApprove)); }
		/// <summary>
		/// The command caches CanApprove, so it must be told to re-query whenever ID, Dirty or
		/// Authorizer may have changed.
		/// </summary>
		protected virtual void UpdateApprove() => ((Command)ApproveCommand).ChangeCanExecute();


		/// <summary>
		/// Chained here so the approve button is re-evaluated together with the save button.
		/// </summary>
		protected override void UpdateSave() {
			base.UpdateSave();
			UpdateApprove();
		}


		protected bool approving;
		[NonQueryParameter]
		public bool Approving { get => approving; set => SetProperty(ref approving, value); }

		/// <summary>
		/// Approved fires only after the remote call succeeds. Failures go to OnError with the
		/// extended message, and Approving is reset on every path.
		/// </summary>
		protected virtual async void OnApprove() {
			try {
				Approving = true;
				await Task.Run(ApproveRequest);
				OnApproved(this, EventArgs.Empty);
			} catch(Exception ex) {
				OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
			} finally {
				Approving = false;
			}
		}
		public event EventHandler Approved;
		protected virtual void OnApproved(object sender, EventArgs e) {
			Approved?.Invoke(sender, e);
		}

		#region Search BP
		public override string ToString() => CustomerName + " <" + CustomerEmail + ">";

		protected string bpSearchText;
		/// <summary>
		/// The text is trimmed, and the search is enabled only while it is not empty.
		/// </summary>
		[NonQueryParameter]
		public string BPSearchText { get => bpSearchText; set => SetProperty(ref bpSearchText, value?.Trim(), () => UpdateSearch(!string.IsNullOrEmpty(BPSearchText))); }

		protected bool canSearch = false;
		[NonQueryParameter]
		public bool CanSearch { get => canSearch; }

		protected ICommand searchCommand;
		[NonQueryParameter]
		public ICommand SearchCommand { get => searchCommand ?? (searchCommand = new Command(OnSearch, () => CanSearch)); }

		/// <summary>
		/// ChangeCanExecute is raised only when the flag actually flips; UpdateSearchUser below
		/// works the same way.
		/// </summary>
		protected virtual void UpdateSearch(bool canSearch) {
			if (canSearch != this.canSearch) {
				this.canSearch = canSearch;
				((Command)SearchCommand).ChangeCanExecute();
			}
		}

		protected bool searching;
		[NonQueryParameter]
		public bool Searching { get => searching; protected set => SetProperty(ref searching, value); }

		protected virtual async void OnSearch() {
			try {
				Searching = true;
				var items = await Task.Run(() => {
					// Matches customer accounts (CardType 'C') whose tax number or code equals the
					// text exactly, or whose name contains it. The contains pattern wraps the
					// escaped text in % and uses '!', the same escape character the LIKE clause
					// declares.
					return Bravovo.SqlReadTable(BusinessPartner.BaseQuery + " WHERE 'C' = CardType AND (LicTradNum = @bpSearchText OR CardCode = @bpSearchText OR CardName LIKE @bpEscapedText ESCAPE '!')", new [] { "@bpSearchText", "@bpEscapedText" }, new object[] { bpSearchText, "%"+bpSearchText.Escape('!')+"%"}).Select(item => new BusinessPartner(item)).ToList();
				});

				// The results collection is changed after the await, on the calling thread.
				BPSearchResults.Clear();
				foreach (var businessPartner in items) {
					BPSearchResults.Add(businessPartner);
				}
				// The search stays disabled after it finishes until BPSearchText changes again.
				UpdateSearch(false);
				OnItemsFound(this, EventArgs.Empty);
			} catch(Exception ex) {
				OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
			} finally {
				Searching = false;
			}
		}

		public event EventHandler ItemsFound;
		protected virtual void OnItemsFound(object sender, EventArgs e) {
			ItemsFound?.Invoke(sender, e);
		}
		#endregion Search BP

		#region Search User

		protected virtual async void OnSearchUser() {
			try {
				// Takes a single contact with this email. Because the later query treats these
				// columns as 'Y'/'N', descending order prefers contacts marked 'Y' in NFeRcpn and
				// then in Active.
				var user = await Task.Run(() => Bravovo.SqlReadRow(ContactPerson.BaseQuery + " WHERE CntctCode = (SELECT TOP 1 X0.CntctCode FROM OCPR AS X0 WHERE X0.E_MailL = @email ORDER BY NFeRcpn DESC, Active DESC)", new[] { "@email" }, new object[] { CustomerEmail }).GetObject<ContactPerson>());
				if (user != null) {
					CustomerName = user.FirstName;
					CustomerMobile = user.Cellolar;
					CustomerPhone1 = user.Tel1;
					CustomerPhone2 = user.Tel2;
					Position = user.Position;
					// When the chosen contact has both flags set, only accounts where a contact
					// with this email is active and either has NFeRcpn 'Y' or has NFeRcpn 'N' with
					// NotResdSch 'Y' are kept. Otherwise every account linked to a contact with
					// this email is kept.
					var results = user.NFeRcpn && user.Active ? await Task.Run(() => Bravovo.SqlReadTable(BusinessPartner.BaseQuery + " WHERE CardCode IN (SELECT CardCode FROM OCPR AS X0 WHERE X0.E_MailL = @_email_ AND Active = 'Y' AND (NFeRcpn = 'Y' OR (NFeRcpn = 'N' AND NotResdSch = 'Y')))", new[] { "@_email_" }, new object[] { CustomerEmail }).Select(item => new BusinessPartner(item))) :
																   await Task.Run(() => Bravovo.SqlReadTable(BusinessPartner.BaseQuery + " WHERE CardCode IN (SELECT CardCode FROM OCPR AS X0 WHERE X0.E_MailL = @_email_)", new[] { "@_email_" }, new object[] { CustomerEmail }).Select(item => new BusinessPartner(item)));

					// Clearing and adding fire CollectionChanged, which sets Dirty, so Dirty is
					// reset after the list is rebuilt.
					BusinessPartners.Clear();
					foreach (var bp in results)
						BusinessPartners.Add(bp);

					Dirty = false;
				} else {
					CustomerName = null;
					CustomerMobile = null;
					CustomerPhone1 = null;
					CustomerPhone2 = null;
					Position = null;

					BusinessPartners.Clear();
				}
				UpdateSearch(false);
			} catch(Exception ex) {
				OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
			}
		}

		protected bool canSearchUser = false;
		[NonQueryParameter]
		public bool CanSearchUser { get => canSearchUser; }

		protected ICommand searchUserCommand;
		[NonQueryParameter]
		public ICommand SearchUserCommand { get => searchUserCommand ?? (searchUserCommand = new Command(OnSearchUser, () => CanSearchUser)); }

		protected virtual void UpdateSearchUser(bool canSearchUser) {
			if (canSearchUser != this.canSearchUser) {
				this.canSearchUser = canSearchUser;
				((Command)SearchUserCommand).ChangeCanExecute();
			}
		}
		#endregion Search User
	}
}
