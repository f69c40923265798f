using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using TelviTix;
using static TelviTix.Tools;
using static DataAccess.DataTools;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
	/// <summary>
	/// Approval procedure request.
	/// </summary>
	[DataContract]
	public class ApprovalRequest : DataContractSerializable<BusinessPartner>
	{
		/// <summary>
		/// Maps the one-letter Status codes of OWDD to the status enum. Keep it the exact inverse
		/// of arValueFromStatuses, and add any new status to both maps.
		/// </summary>
		protected static readonly Dictionary<string, BoApprovalRequestStatusEnum> arStatuses = new Dictionary<string, BoApprovalRequestStatusEnum>
		{
			{ "W", BoApprovalRequestStatusEnum.arsPending },
			{ "Y", BoApprovalRequestStatusEnum.arsApproved },
			{ "N", BoApprovalRequestStatusEnum.arsNotApproved },
			{ "P", BoApprovalRequestStatusEnum.arsGenerated },
			{ "A", BoApprovalRequestStatusEnum.arsGeneratedByAuthorizer },
			{ "C", BoApprovalRequestStatusEnum.arsCancelled }
		};

		/// <summary>
		/// Inverse of arStatuses, used to turn a status back into its OWDD code.
		/// </summary>
		protected static readonly Dictionary<BoApprovalRequestStatusEnum, string> arValueFromStatuses = new Dictionary<BoApprovalRequestStatusEnum, string>
		{
			{ BoApprovalRequestStatusEnum.arsPending, "W" },
			{ BoApprovalRequestStatusEnum.arsApproved, "Y" },
			{ BoApprovalRequestStatusEnum.arsNotApproved, "N" },
			{ BoApprovalRequestStatusEnum.arsGenerated, "P" },
			{ BoApprovalRequestStatusEnum.arsGeneratedByAuthorizer, "A" },
			{ BoApprovalRequestStatusEnum.arsCancelled, "C" }
		};

		protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum>
		{
			{ "Y", BoYesNoEnum.tYES },
			{ "N", BoYesNoEnum.tNO }
		};

		protected INonTransactableSb1Client bravovo;

		internal INonTransactableSb1Client BRAVOVO { get => bravovo; set => bravovo = value; }

		[DataMember]
		protected int code;

		/// <summary>
		/// Approval procedure request code.
		/// </summary>
		public int Code
		{
			get => code;
			// The code can be set only once, while it is still below 1. Setting the same value
			// does nothing. Changing a positive code throws InvalidOperationException.
			protected set
			{
				if (code != value)
				{
					if (code < 1)
					{
						code = value;
						// Forced, so the row is read again even if the loaded flag is set.
						Load(true);
						NotifyPropertyChanged(nameof(Code));
					}
					else
						throw new InvalidOperationException();
				}
			}
		}

		[DataMember]
		protected string objectType;

		/// <summary>
		/// Document type.
		/// </summary>
		public string ObjectType => objectType;

		[DataMember]
		protected BoYesNoEnum? isDraft;

		/// <summary>
		/// Indicates whether document is draft.
		/// </summary>
		public BoYesNoEnum? IsDraft => isDraft;

		[DataMember]
		protected int? objectEntry;

		/// <summary>
		/// Transaction code reference for this request.
		/// </summary>
		public int? ObjectEntry => objectEntry;

		[DataMember]
		protected BoApprovalRequestStatusEnum? status;

		/// <summary>
		/// Approval request status.
		/// </summary>
		public BoApprovalRequestStatusEnum? Status => status;

		[DataMember]
		protected string remarks;

		/// <summary>
		/// No description available on B1 help center.
		/// </summary>
		public string Remarks => remarks;

		[DataMember]
		protected int? currentStage;

		/// <summary>
		/// Approval procedure current stage.
		/// </summary>
		public int? CurrentStage => currentStage;

		/// <summary>
		/// Request originator, who initiated the process.
		/// </summary>
		[DataMember]
		protected int? originatorID;

		/// <summary>
		/// Request originator, who initiated the process.
		/// </summary>
		public int? OriginatorID => originatorID;

		[DataMember]
		protected bool loaded;

		/// <summary>
		/// Used by serialization. No client is set, so Load never queries here.
		/// </summary>
		public ApprovalRequest()
		{
			;
		}

		/// <summary>
		/// Code 0 is not positive, so the request stays empty until Code is assigned.
		/// </summary>
		public ApprovalRequest(INonTransactableSb1Client bravovo) : this(bravovo, 0)
		{
			;
		}

		public ApprovalRequest(INonTransactableSb1Client bravovo, int code) : this()
		{
			this.code = code;
			this.bravovo = bravovo;

			Load(false);
		}

		/// <summary>
		/// Builds the request from a row already read. The dictionary indexer throws
		/// KeyNotFoundException if any of the seven OWDD columns is missing.
		/// </summary>
		protected internal ApprovalRequest(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
		{
			this.bravovo = bravovo;
			if (properties.TryGetValue("WddCode", out object wddCode))
				code = ConvertValue<int?>(wddCode) ?? 0;

			Load(properties);
		}

		protected void Load(Dictionary<string, object> properties)
		{
			objectType = ConvertValue<string>(properties["ObjType"]);
			isDraft = ConvertValue<string, BoYesNoEnum>(properties["IsDraft"], yesNoEnum);
			objectEntry = ConvertValue<int?>(properties["DocEntry"]);
			status = ConvertValue<string, BoApprovalRequestStatusEnum>(properties["Status"], arStatuses);
			remarks = ConvertValue<string>(properties["Remarks"]);
			currentStage = ConvertValue<int?>(properties["CurrStep"]);
			originatorID = ConvertValue<int?>(properties["OwnerID"]);
		}

		protected bool Load(bool force)
		{
			// | binds tighter than &&, so this reads (!loaded | force) && bravovo != null. Without a
			// client, nothing is ever loaded.
			if (!loaded | force && bravovo != null)
			{
				// A code below 1 skips the query but still returns true. True means a load was
				// attempted, not that data arrived.
				if (code > 0)
				{
					Dictionary<string, object> properties = bravovo.SapReadRow(
						"SELECT ObjType, IsDraft, DocEntry, Status, Remarks, CurrStep, OwnerID FROM OWDD WHERE WddCode = @wddCode",
						new[] { "@wddCode" }, new object[] { code });

					// A missing OWDD row is reported as Sb1Exception -2028 instead of leaving the
					// fields empty.
					if (properties == null)
						throw new Sb1Exception($"No matching records found. [OWDD-{code}]", -2028);

					Load(properties);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Decision to be applied on approval request.
		/// </summary>
		/// <param name="decision">New decision.</param>
		public void SetApprovalDecision(ApprovalRequestDecision decision)
			=> bravovo.WddSetDecision(code, decision);

		/// <summary>
		/// Decision to be applied on approval request.
		/// </summary>
		/// <param name="decision">New decision.</param>
		/// <param name="remarks">Additional comments for the decision.</param>
		/// <param name="userName">Employee domain login, required if user is not authorized to perform approvals for all doc types.</param>
		/// <param name="password">Used with UserName.</param>
		public void SetApprovalDecision(BoApprovalRequestDecisionEnum decision, string remarks, string userName, string password)
			=> bravovo.WddSetDecision(code, new ApprovalRequestDecision(decision, remarks, userName, password));

		/// <summary>
		/// Decision to be applied on approval request.
		/// </summary>
		/// <param name="decision">New decision.</param>
		/// <param name="remarks">Additional comments for the decision.</param>
		public void SetApprovalDecision(BoApprovalRequestDecisionEnum decision, string remarks)
			=> bravovo.WddSetDecision(code, new ApprovalRequestDecision(decision, remarks, null, null));

		/// <summary>
		/// Fires when a property value has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);

		protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

		/// <summary>
		/// Identity is the code alone, so two unsaved requests with code 0 compare equal.
		/// GetHashCode uses the same key.
		/// </summary>
		public override bool Equals(object obj)
		{
			ApprovalRequest other = obj as ApprovalRequest;
			return (object)other != null && other.Code == code;
		}

		public override int GetHashCode() => code;
	}

	/// <summary>
	/// Stores the approval request decision, required for approving/rejecting a document.
	/// </summary>
	[Serializable]
	public class ApprovalRequestDecision
	{
		/// <summary>
		/// Default constructor necessary for object serialization.
		/// </summary>
		public ApprovalRequestDecision()
		{
		}

		public ApprovalRequestDecision(BoApprovalRequestDecisionEnum decision, string remarks, string userName, string password)
		{
			Decision = decision;
			Remarks = remarks;
			UserName = userName;
			Password = password;
		}

		public ApprovalRequestDecision(BoApprovalRequestDecisionEnum decision, string remarks)
		{
			Decision = decision;
			Remarks = remarks;
		}

		/// <summary>
		/// Approval request decision.
		/// </summary>
		public BoApprovalRequestDecisionEnum Decision { get; set; }

		/// <summary>
		/// Remarks.
		/// </summary>
		/// <remarks>
		/// No description available on B1 help center.
		/// </remarks>
		public string Remarks { get; set; }

		/// <summary>
		/// User login name, same as in Domain.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Password.
		/// </summary>
		public string Password { get; set; }
	}
}
