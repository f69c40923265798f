/*
 * Shows one equipment card built from Card.BaseQuery and lets the current user open a service call
 * for it. The contact code is looked up by the card's customer code and the user's email, both at
 * construction by card number and on each Refresh, and it drives the displayed phone number. The
 * create-call command stays disabled until the card id, call type, card name, subject and
 * description are present. CreateCall sends these through Bravovo and reports the new call id
 * through CallCreated; when the command fails, CreateCallFailed is raised instead.
 */
using TelviTix;
using Sheriff.Client;
using Sheriff.Models;
using Sheriff.Services;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VmTools;
using static Sheriff.Services.DataProvider;
using DataAccess;

namespace Sheriff.ViewModels {
	public class RequestService : ReadOnlyDboSheriffVM<RequestService, int> {
		public RequestService() : base(DbObjectBase<RequestService, int>.FixOutputFields(Card.BaseQuery, "T0.[{0}]")) {
			PageTitle = "Solicitar servicio técnico";
		}

		public RequestService(int equipmentCardNum) : base(DbObjectBase<RequestService, int>.FixOutputFields(Card.BaseQuery, "T0.[{0}]"), equipmentCardNum) {
			// The lookup reads CardCode, so it depends on the row the base constructor loaded for
			// equipmentCardNum.
			CntctCode = (int)Bravovo.SqlReadValue("SELECT TOP 1 CntctCode FROM OCPR WHERE CardCode = @cardCode AND E_MailL = @email", new[] { "@cardCode", "@email" }, new object[] { CardCode, DataProvider.UserData.Email });
			PageTitle = "Solicitar servicio técnico";
		}

		/// <summary>
		/// The lookup is repeated after the base reload so CntctCode follows the reloaded CardCode.
		/// </summary>
		public override RequestService Refresh() {
			base.Refresh();
			CntctCode = (int)Bravovo.SqlReadValue("SELECT TOP 1 CntctCode FROM OCPR WHERE CardCode = @cardCode AND E_MailL = @email", new[] { "@cardCode", "@email" }, new object[] { CardCode, DataProvider.UserData.Email });
			return this;
		}


		[QueryParameter(true)] public int ID { get => GetProperty<int>(); set => SetProperty(value, onChanged: UpdateCreateCall); }
		public string CardCode { get => GetProperty<string>(); set => SetProperty(value); }
		public string CardName { get => GetProperty<string>(); set => SetProperty(value, onChanged: UpdateCreateCall); }
		/// <summary>
		/// A contact code of 0 is stored as null, and every change also refreshes PhoneNumber.
		/// </summary>
		public int? CntctCode { get => GetProperty<int?>(); set => SetProperty(value != 0 ? value : default, onChanged: () => NotifyPropertyChanged(nameof(PhoneNumber))); }
		/// <summary>
		/// Resolved on each read from the current contact code, and null when no contact is
		/// returned.
		/// </summary>
		[NonQueryParameter] public string PhoneNumber => GetContactPerson(CntctCode)?.Tel1;
		public string ItemCode { get => GetProperty<string>(); set => SetProperty(value); }
		public string ItemName { get => GetProperty<string>(); set => SetProperty(value); }
		public string ManufSN { get => GetProperty<string>(); set => SetProperty(value); }
		public string InternalSN { get => GetProperty<string>(); set => SetProperty(value); }
		public int? ContractID { get => GetProperty<int?>(); set => SetProperty(value); }
		public WarrantyStatusEnum? WarrantyStatus { get => GetProperty<WarrantyStatusEnum?>(); set => SetProperty(value); }
		public DateTime? StartDate { get => GetProperty<DateTime?>(); set => SetProperty(value); }
		public DateTime? EndDate { get => GetProperty<DateTime?>(); set => SetProperty(value); }
		public string InstLction { get => GetProperty<string>(); set => SetProperty(value, onChanged: UpdateCreateCall); }

		/// <summary>
		/// These call fields exist only in the view and are kept in plain fields. Every one except
		/// Priority re-checks the create command when it changes.
		/// </summary>
		[NonQueryParameter] public short CallType { get => callType; set => SetProperty(ref callType, value, onChanged: UpdateCreateCall); }
		[NonQueryParameter] public string Subject { get => subject; set => SetProperty(ref subject, value, onChanged: UpdateCreateCall); }
		[NonQueryParameter] public BoSvcCallPriorities Priority { get => priority; set => SetProperty(ref priority, value); }
		[NonQueryParameter] public string ProblemDescription { get => problemDescription; set => SetProperty(ref problemDescription, value, onChanged: UpdateCreateCall); }

		protected short callType;
		protected string subject;
		protected BoSvcCallPriorities priority;
		protected string problemDescription;


		protected ICommand createCallCommand;
		/// <summary>
		/// The card id must be positive and the call type nonzero, and card name, subject and
		/// description must all be non-empty strings.
		/// </summary>
		[NonQueryParameter]
		public ICommand CreateCallCommand { get => createCallCommand ?? (createCallCommand = new Command(OnCreateCall, () => ID > 0 && CallType != 0 && CardName?.Length > 0 && Subject?.Length > 0 && ProblemDescription?.Length > 0)); }
		protected virtual void UpdateCreateCall() => ((Command)CreateCallCommand).ChangeCanExecute();

		/// <summary>
		/// IsWorking is cleared even when Bravovo.CreateCall throws, and the exception then reaches
		/// the caller. On success, CallCreated fires before the id is returned.
		/// </summary>
		public virtual async Task<int> CreateCall() {
			try {
				IsWorking = true;
				var callID = await Task.Run(() => Bravovo.CreateCall(CallType, ID, (int)CntctCode, Priority, Subject, ProblemDescription, InstLction));
				OnCallCreated(this, new CallCreatedEventArgs(callID));
				return callID;
			} finally {
				IsWorking = false;
			}
		}

		/// <summary>
		/// Because this handler is async void, it catches every failure from CreateCall itself and
		/// raises CreateCallFailed with the extended message.
		/// </summary>
		protected virtual async void OnCreateCall() {
			try {
				await CreateCall();
			} catch(Exception ex) {
				OnCreateCallFailed(this, new UIMessageArgs(false, ex.ExtendedMessage()));
			}
		}

		public event EventHandler<CallCreatedEventArgs> CallCreated;
		protected virtual void OnCallCreated(object sender, CallCreatedEventArgs e) {
			CallCreated?.Invoke(sender, e);
		}

		/// <summary>
		/// Carries the call id returned by Bravovo.CreateCall.
		/// </summary>
		public class CallCreatedEventArgs: EventArgs {
			public CallCreatedEventArgs(int callID) {
				CallID = callID;
			}

			public int CallID { get; }
		};

		public event EventHandler<UIMessageArgs> CreateCallFailed;
		protected virtual void OnCreateCallFailed(object sender, UIMessageArgs args) {
			CreateCallFailed?.Invoke(sender, args);
		}
	}
}
