/*
 * A serializable document model with header fields, a line collection and user-defined fields,
 * raising change notifications as they are edited and delegating persistence to an injected
 * client. Editable header values go through setters that raise PropertyChanged only on a real
 * change, while server-assigned values such as DocEntry and DocNum are read-only. User-field
 * changes are forwarded as document property changes, and the lines keep a back-reference to this
 * document. Save, SaveDraftToDocument, Duplicate, Remove and Reverse all call the client, so one
 * must be assigned before they are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using TelviTix;
using System.Xml.Serialization;

namespace BRAVOVO.Client
{
  [DataContract()]
  public class StockTransfer : DataContractSerializable<StockTransfer>, INotifyPropertyChanged, BRAVOVO.Client.Models.ISupportsUserFields
	{
		#region BRAVOVO++ Members

		/// <summary>
		/// Client used by every persistence method; it is not a data member, so a deserialized
		/// instance has none until BRAVOVO is set.
		/// </summary>
		protected INonTransactableSb1Client bravovo;

		protected internal INonTransactableSb1Client BRAVOVO
		{
			get => bravovo;
			// On a real change, field definitions for "OWTR" are loaded only when the current
			// user-field collection is null or empty, so values already present are not replaced;
			// assigning null keeps the existing fields.
			set { if (value != bravovo) { bravovo = value; if (bravovo != null && (userFields?.Count ?? 0) == 0) UserFields = new Models.UserFields(bravovo.UFDataGetDef("OWTR")); } }
		}

		#endregion BRAVOVO++ Members

		#region Document Members
		#region Document Members - Declaration

		[DataMember()]
		protected string address;
		[DataMember()]
		protected string authorizationCode;
		[DataMember()]
		protected Models.StockTransferAuthorizationStatusEnum authorizationStatus;
		[DataMember()]
		protected string cardCode;
		[DataMember()]
		protected string cardName;
		[DataMember()]
		protected string comments;
		[DataMember()]
		protected int? contactPerson;
		[DataMember()]
		protected DateTime? creationDate;
		[DataMember()]
		protected DateTime? docDate;
		[DataMember()]
		protected int? docEntry;
		[DataMember()]
		protected int? docNum;
		/// <summary>
		/// Defaults to the stock transfer type; the two-argument constructor can override it, and
		/// Save overwrites it with the type the client returns on add.
		/// </summary>
		[DataMember()]
		protected Models.BoObjectTypes objType = Models.BoObjectTypes.oStockTransfer;
		[DataMember()]
		protected DateTime? dueDate;
		[DataMember()]
		protected int? financialPeriod;
		[DataMember()]
		protected string fromWarehouse;
		[DataMember()]
		protected string journalMemo;
		/// <summary>
		/// Created eagerly so Lines is never null on a constructed instance; the constructor links
		/// it back to this document.
		/// </summary>
		[DataMember()]
		protected StockTransferLines lines = new StockTransferLines();
		[DataMember()]
		protected short? priceList;
		[DataMember()]
		protected Models.BoYesNoEnum printed;
		[DataMember()]
		protected string reference1;
		[DataMember()]
		protected string reference2;
		[DataMember()]
		protected int? salesPersonCode;
		[DataMember()]
		protected short? series;
		[DataMember()]
		protected DateTime? taxDate;
		[DataMember()]
		protected string toWarehouse;
		[DataMember()]
		protected int? transNum;
		[DataMember()]
		protected DateTime? updateDate;

		#endregion Document Members - Declaration
		#region Document Members - Accessor

		/// <summary>
		/// These values come from the server, so only getters are exposed and they change only
		/// through constructors, deserialization or Save.
		/// </summary>
		public Models.StockTransferAuthorizationStatusEnum AuthorizationStatus => authorizationStatus;
		public DateTime? CreationDate => creationDate;
		public int? DocEntry => docEntry;
		public int? DocNum => docNum;
		public Models.BoObjectTypes ObjType => objType;
		public int? FinancialPeriod => financialPeriod;
		public StockTransferLines Lines => lines;
		public Models.BoYesNoEnum Printed => printed;
		public int? TransNum => transNum;
		public DateTime? UpdateDate => updateDate;

		#endregion Document Members - Accessor
		#region Document Members - Property
		#region Document Members - Property - Normal

		/// <summary>
		/// Each setter below compares first, so assigning the current value raises no event;
		/// strings compare by content.
		/// </summary>
		public string Address { get => address; set { if (value != address) { address = value; NotifyPropertyChanged(); } } }
		public string AuthorizationCode { get => authorizationCode; set { if (value != authorizationCode) { authorizationCode = value; NotifyPropertyChanged(); } } }
		public string CardCode { get => cardCode; set { if (value != cardCode) { cardCode = value; NotifyPropertyChanged(); } } }
		public string CardName { get => cardName; set { if (value != cardName) { cardName = value; NotifyPropertyChanged(); } } }
		public string Comments { get => comments; set { if (value != comments) { comments = value; NotifyPropertyChanged(); } } }
		public int? ContactPerson { get => contactPerson; set { if (value != contactPerson) { contactPerson = value; NotifyPropertyChanged(); } } }
		public DateTime? DocDate { get => docDate; set { if (value != docDate) { docDate = value; NotifyPropertyChanged(); } } }
		public DateTime? DueDate { get => dueDate; set { if (value != dueDate) { dueDate = value; NotifyPropertyChanged(); } } }
		public string FromWarehouse { get => fromWarehouse; set { if (value != fromWarehouse) { fromWarehouse = value; NotifyPropertyChanged(); } } }
		public string JournalMemo { get => journalMemo; set { if (value != journalMemo) { journalMemo = value; NotifyPropertyChanged(); } } }
		public short? PriceList { get => priceList; set { if (value != priceList) { priceList = value; NotifyPropertyChanged(); } } }
		public string Reference1 { get => reference1; set { if (value != reference1) { reference1 = value; NotifyPropertyChanged(); } } }
		public string Reference2 { get => reference2; set { if (value != reference2) { reference2 = value; NotifyPropertyChanged(); } } }
		public int? SalesPersonCode { get => salesPersonCode; set { if (value != salesPersonCode) { salesPersonCode = value; NotifyPropertyChanged(); } } }
		public short? Series { get => series; set { if (value != series) { series = value; NotifyPropertyChanged(); } } }
		public DateTime? TaxDate { get => taxDate; set { if (value != taxDate) { taxDate = value; NotifyPropertyChanged(); } } }
		public string ToWarehouse { get => toWarehouse; set { if (value != toWarehouse) { toWarehouse = value; NotifyPropertyChanged(); } } }

		#endregion Document Members - Property - Normal
		#region Document Members - Property - UserFields			

		protected Models.UserFields userFields = new Models.UserFields();

		[DataMember()]
		public Models.UserFields UserFields {
			get => userFields;
			// Setting a new collection subscribes the forwarding handler, so changes to user-field
			// values surface as document property changes.
			protected set { userFields = value; userFields.PropertyChanged += UserFields_PropertyChanged; }
		}

		#endregion Document Members - Property - UserFields
		#region Document Members - Property - Helper

		[DataMember()]
		public string ArSqlQuery { get; set; }

		public string ResolveQuery(string query)
		{
			// A null SalesPersonCode yields an empty string; with code 7, "WHERE SlpCode =
			// $[SlpCode]" becomes "WHERE SlpCode = 7". A null query throws.
			query = query.Replace("$[SlpCode]", SalesPersonCode.ToString());
			return query;
		}

		#endregion Document Members - Property - Helper
		#endregion Document Members - Property
		#region Document Members - Constructor

		public StockTransfer() {
			// Links the default line collection to this document and forwards user-field changes;
			// the overloads below build on this through this().
			lines.Doc = this; userFields.PropertyChanged += UserFields_PropertyChanged; }

		#region Constructor
		/// <summary>
		/// Runs after deserialization, which does not go through the constructor, so the
		/// back-reference and event subscription must be restored here.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserializedMethod(StreamingContext context)
		{
			lines.Doc = this;
			userFields.PropertyChanged += UserFields_PropertyChanged;
		}

		public StockTransfer(INonTransactableSb1Client bravovo) : this()
		{
			// Passing a null client throws here, because definitions are loaded at once.
			this.bravovo = bravovo; UserFields = new Models.UserFields(bravovo.UFDataGetDef("OWTR"));
		}

		public StockTransfer(INonTransactableSb1Client bravovo, Models.BoObjectTypes objType) : this(bravovo)
		{
			this.objType = objType;
		}

		/// <summary>
		/// Note that contactPerson is a plain int, so a document built here always has a contact
		/// person value, possibly 0.
		/// </summary>
		public StockTransfer(INonTransactableSb1Client bravovo, string address, string authorizationCode, Models.StockTransferAuthorizationStatusEnum authorizationStatus, string cardCode, string cardName, string comments, int contactPerson, DateTime? creationDate, DateTime? docDate, int? docEntry, int? docNum, Models.BoObjectTypes objType, DateTime? dueDate, int? financialPeriod, string fromWarehouse, string journalMemo, StockTransferLines lines, short? priceList, Models.BoYesNoEnum printed, string reference1, string reference2, int? salesPersonCode, short? series, DateTime? taxDate, string toWarehouse, int? transNum, DateTime? updateDate, Models.UserFields userFields) : this(bravovo)
		{
			this.bravovo = bravovo; this.address = address; this.authorizationCode = authorizationCode; this.authorizationStatus = authorizationStatus; this.cardCode = cardCode; this.cardName = cardName; this.comments = comments; this.contactPerson = contactPerson; this.creationDate = creationDate; this.docDate = docDate; this.docEntry = docEntry; this.docNum = docNum; this.objType = objType; this.dueDate = dueDate; this.financialPeriod = financialPeriod; this.fromWarehouse = fromWarehouse; this.journalMemo = journalMemo; this.lines = lines; this.priceList = priceList; this.printed = printed; this.reference1 = reference1; this.reference2 = reference2; this.salesPersonCode = salesPersonCode; this.series = series; this.taxDate = taxDate; this.toWarehouse = toWarehouse; this.transNum = transNum; this.updateDate = updateDate;

			// The parameter shadows the field. The definition-based user fields from this(bravovo) are
			// kept when null is passed. The lines passed in replace the default collection, so
			// they are pointed back at this document.
			if (userFields != null) this.userFields = userFields; lines.Doc = this; this.userFields.PropertyChanged += UserFields_PropertyChanged;
		}

		#endregion Constructor
		#endregion Document Members - Constructor
		#region Document Members - Method

		#region Document Members - Method - SAP

		public Models.BobData Save()
		{
			// A positive key means the document already exists and is updated; a null or 0 key
			// sends it to the client as a new document.
			if (docEntry.GetValueOrDefault() > 0)
			{

				// The client field is cleared while WtrUpdate receives this object, and the
				// finally block restores it even if the update throws.
				var bravovo = this.bravovo;
				this.bravovo = null;
				try { bravovo.WtrUpdate(this); }
				finally { this.bravovo = bravovo; }
				// The key is unchanged on update, so the result is built locally from the current
				// type and key.
				return new Models.BobData(objType, docEntry);
			}
			else
			{
				// After an add, the returned type and key are stored, so a second Save on the same
				// object takes the update branch.
				var bob = bravovo.WtrAdd(this);
				objType = bob.ObjectType;
				docEntry = (int)bob.ObjectKey;
				return bob;
			}
		}

		/// <summary>
		/// Only a draft can be converted; any other object type throws InvalidOperationException.
		/// </summary>
		public Models.BobData SaveDraftToDocument()
		{
			if (Client.Models.BoObjectTypes.oStockTransferDraft == objType)
			{
				// Drafts whose authorization status is without or rejected are saved first, so
				// pending edits reach the server before conversion; other statuses convert what is
				// already stored.
				if (new Client.Models.StockTransferAuthorizationStatusEnum[] { Client.Models.StockTransferAuthorizationStatusEnum.sasWithout, Client.Models.StockTransferAuthorizationStatusEnum.sasRejected }.Contains(authorizationStatus)) Save();
				// docEntry.Value throws if the draft has never been saved and has no key.
				return bravovo.DocSaveDraftTo(docEntry.Value);
			}
			throw new InvalidOperationException();
		}
		
		/// <summary>
		/// Returns a new instance produced by the client, identified by the current type and key.
		/// </summary>
		public StockTransfer Duplicate() => bravovo.WtrDuplicate(new Models.BobData(objType, docEntry));

		/// <summary>
		/// Deletes using the current type and key; the local object keeps its values afterwards.
		/// </summary>
		public void Remove() => bravovo.DocDelete(new Models.BobData(objType, docEntry));

		/// <summary>
		/// Requires a key; an unsaved document throws on docEntry.Value.
		/// </summary>
		public StockTransfer Reverse() => bravovo.WtrReverse(docEntry.Value);

		#endregion Document Members - Method - SAP

		#region Document Members - Method - Helper

		/// <summary>
		/// The forwarded name is the user field's own property name, so listeners see it as if it
		/// were a document property.
		/// </summary>
		protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);
		
		#endregion Document Members - Method - Helper
		#endregion Document Members - Method
		#endregion Document Members

		#region Event Stuff

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised only through OnLineChanged, which is protected internal so code in the same
		/// assembly can report line edits.
		/// </summary>
		public event LineChangedEventHandler<StockTransferLine> LineChanged;

		#region - OnSetChange -

		/// <summary>
		/// Virtual so subclasses can intercept every notification, including those forwarded from
		/// user fields.
		/// </summary>
		protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			PropertyChanged?.Invoke(this, args);
		}

		protected internal void OnLineChanged(LineChangedEventArgs<StockTransferLine> args)
		{
			LineChanged?.Invoke(this, args);
		}

		#endregion - OnSetChange -
		#region - NotifyPropertyChanged -

		/// <summary>
		/// CallerMemberName fills in the calling property, so a call inside the Address setter
		/// raises "Address".
		/// </summary>
		protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName  = "") => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));


		#endregion - NotifyPropertyChanged -

		#endregion Event Stuff

	}
}
