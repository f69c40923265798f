/*
 * Represents a journal entry header that is filled from a row read through the attached client and
 * written back through client calls. Constructors store the entry number and client, then call
 * Load(force, copy), which reads the header row and user field values and hands them to
 * Load(properties, …) to turn each column into a field. Copy reads another entry's values without
 * its identity fields, rebuilds the line list from the source's line IDs, and then resets the
 * number to 0 so that Save adds a new entry instead of updating one. Settable properties raise
 * PropertyChanged only when the value actually changes, and date setters drop the time of day.
 * User field changes are forwarded as property changes of the entry.
 */
using TelviTix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using static TelviTix.Tools;
using static BRAVOVO.Client.Models.BoObjectTypes;

namespace BRAVOVO.Client
{
	/// <summary>
	/// Journal entry header that supports data-contract serialization and change notification. The
	/// client in bravovo is not serialized, so after deserialization it must be attached again through
	/// BRAVOVO before anything is loaded or saved.
	/// </summary>
	[DataContract]
	public class JournalEntry : DataContractSerializable<JournalEntry>, INotifyPropertyChanged, Models.ISupportsUserFields
	{
		/// <summary>
		/// Maps the stored text codes of the TransType column to enum values; Load passes it to
		/// ConvertValue to fill originalJournal.
		/// </summary>
		static protected readonly Dictionary<string, Models.TransTypesEnum> transTypes = new Dictionary<string, Models.TransTypesEnum>
		{
			{ "-1", Models.TransTypesEnum.ttAllTransactions },
			{ "-2", Models.TransTypesEnum.ttOpeningBalance },
			{ "-3", Models.TransTypesEnum.ttClosingBalance },
			{ "13", Models.TransTypesEnum.ttARInvoice },
			{ "14", Models.TransTypesEnum.ttARCredItnote },
			{ "15", Models.TransTypesEnum.ttDelivery },
			{ "16", Models.TransTypesEnum.ttReturn },
			{ "18", Models.TransTypesEnum.ttAPInvoice },
			{ "19", Models.TransTypesEnum.ttAPCreditNote },
			{ "20", Models.TransTypesEnum.ttPurchaseDeliveryNote },
			{ "21", Models.TransTypesEnum.ttPurchaseReturn },
			{ "24", Models.TransTypesEnum.ttReceipt },
			{ "25", Models.TransTypesEnum.ttDeposit },
			{ "30", Models.TransTypesEnum.ttJournalEntry },
			{ "46", Models.TransTypesEnum.ttVendorPayment },
			{ "57", Models.TransTypesEnum.ttChequesForPayment },
			{ "58", Models.TransTypesEnum.ttStockList },
			{ "59", Models.TransTypesEnum.ttGeneralReceiptToStock },
			{ "60", Models.TransTypesEnum.ttGeneralReleaseFromStock },
			{ "67", Models.TransTypesEnum.ttTransferBetweenWarehouses },
			{ "68", Models.TransTypesEnum.ttWorkInstructions },
			{ "69", Models.TransTypesEnum.ttLandedCosts },
			{ "76", Models.TransTypesEnum.ttDeferredDeposit },
			{ "132", Models.TransTypesEnum.ttCorrectionInvoice },
			{ "162", Models.TransTypesEnum.ttInventoryValuation },
			{ "163", Models.TransTypesEnum.ttAPCorrectionInvoice },
			{ "164", Models.TransTypesEnum.ttAPCorrectionInvoiceReversal },
			{ "165", Models.TransTypesEnum.ttARCorrectionInvoice },
			{ "166", Models.TransTypesEnum.ttARCorrectionInvoiceReversal },
			{ "182", Models.TransTypesEnum.ttBoETransaction },
			{ "202", Models.TransTypesEnum.ttProductionOrder },
			{ "203", Models.TransTypesEnum.ttDownPayment },
			{ "204", Models.TransTypesEnum.ttPurchaseDownPayment },
			{ "321", Models.TransTypesEnum.ttInternalReconciliation }
		};
		/// <summary>
		/// Maps the letter codes of the OperatCode column to enum values for operationCode.
		/// </summary>
		static protected readonly Dictionary<string, Models.OperationCodeTypeEnum> operationCodes = new Dictionary<string, Models.OperationCodeTypeEnum>
		{
			{ "A", Models.OperationCodeTypeEnum.octSummaryInvoicesEntry },
			{ "B", Models.OperationCodeTypeEnum.octSummaryReceiptsEntry },
			{ "C", Models.OperationCodeTypeEnum.octInvoicewithSeveralVATRates },
			{ "D", Models.OperationCodeTypeEnum.octCorrectionInvoice },
			{ "E", Models.OperationCodeTypeEnum.octDueVATPendingInvoiceIssuance },
			{ "F", Models.OperationCodeTypeEnum.octExpensesIncurredbyTravelAgentforCustomers },
			{ "G", Models.OperationCodeTypeEnum.octSpecialRegulationforVATGroup },
			{ "H", Models.OperationCodeTypeEnum.octSpecialRegulationforGoldInvestment },
			{ "I", Models.OperationCodeTypeEnum.octReverseChargeProcedure },
			{ "J", Models.OperationCodeTypeEnum.octUnsummarizedReceipts },
			{ "K", Models.OperationCodeTypeEnum.octIdentificationofErrorTransactions },
			{ "X", Models.OperationCodeTypeEnum.octTransactionswithEntrepreneursIssuingReceiptsforAgriculturalCompensation },
			{ "N", Models.OperationCodeTypeEnum.octServiceInvoicingbyTravelAgenciesonBehalfofThirdParties },
			{ "R", Models.OperationCodeTypeEnum.octBusinessOfficeRental },
			{ "S", Models.OperationCodeTypeEnum.octSubsidies },
			{ "T", Models.OperationCodeTypeEnum.octIncomingPaymentsforIndustrialandIntellectualPropertyRights },
			{ "U", Models.OperationCodeTypeEnum.octInsuranceTransactions },
			{ "V", Models.OperationCodeTypeEnum.octPurchasesfromTravelAgencies },
			{ "W", Models.OperationCodeTypeEnum.octTransactionsSubjecttoProductionServiceandImportTaxesinCeutaandMelilla }
		};
		/// <summary>
		/// Shared Y/N lookup used for autoVAT, blockDunningLetter, deferredTax, stampTax and
		/// useAutoStorno.
		/// </summary>
		static protected readonly Dictionary<string, Models.BoYesNoEnum> yesNoEnum = new Dictionary<string, Models.BoYesNoEnum>
		{
			{ "Y", Models.BoYesNoEnum.tYES },
			{ "N", Models.BoYesNoEnum.tNO }
		};
		static protected readonly Dictionary<string, Models.ECDPostingTypeEnum> ecdPostingTypes = new Dictionary<string, Models.ECDPostingTypeEnum>
		{
			{ "N", Models.ECDPostingTypeEnum.ecdNormal },
			{ "E", Models.ECDPostingTypeEnum.ecdStatement }
		};
		static protected readonly Dictionary<string, Models.PrintStatusEnum> printStatuses = new Dictionary<string, Models.PrintStatusEnum>
		{
			{ "N", Models.PrintStatusEnum.psNo },
			{ "Y", Models.PrintStatusEnum.psYes }
		};

		/// <summary>
		/// While this is null, Load(force, copy) returns false without reading, and Lines returns
		/// null unless a list already exists.
		/// </summary>
		protected INonTransactableSb1Client bravovo;

		[DataMember]
		protected Models.BoYesNoEnum? autoVAT;
		[DataMember]
		protected string baseReference;
		[DataMember]
		protected int? blanketAgreementNumber;
		[DataMember]
		protected Models.BoYesNoEnum? blockDunningLetter;
		[DataMember]
		protected string certificationNumber;
		[DataMember]
		protected Models.BoYesNoEnum? deferredTax;
		[DataMember]
		protected string documentType;
		[DataMember]
		protected DateTime? dueDate;
		[DataMember]
		protected Models.ECDPostingTypeEnum? ecdPostingType;
		[DataMember]
		protected int? exposedTransNumber;
		[DataMember]
		protected string indicator;
		[DataMember]
		protected int jdtNum;
		[DataMember]
		protected JournalEntryLines lines;
		[DataMember]
		protected string memo;
		[DataMember]
		protected int number;
		[DataMember]
		protected Models.OperationCodeTypeEnum? operationCode;
		[DataMember]
		protected int? original;
		[DataMember]
		protected Models.TransTypesEnum? originalJournal;
		[DataMember]
		protected string pointOfIssueCode;
		[DataMember]
		protected Models.PrintStatusEnum? printed;
		/// <summary>
		/// Starts at 0 and is replaced only by a non-copy load, so a copy keeps 0.
		/// </summary>
		[DataMember]
		protected int? privateKeyVersion = 0;
		[DataMember]
		protected string projectCode;
		[DataMember]
		protected string reference;
		[DataMember]
		protected string reference2;
		[DataMember]
		protected string reference3;
		/// <summary>
		/// A new entry defaults to today's date with no time; any load overwrites it with the
		/// RefDate column.
		/// </summary>
		[DataMember]
		protected DateTime? referenceDate = DateTime.Now.Date;
		[DataMember]
		protected int? series;
		[DataMember]
		protected string signatureDigest;
		/// <summary>
		/// Not a data member, so it is empty after deserialization until the entry is loaded again
		/// without copying.
		/// </summary>
		protected string signatureInputMessage;
		[DataMember]
		protected Models.BoYesNoEnum? stampTax;
		[DataMember]
		protected DateTime? stornoDate;
		[DataMember]
		protected DateTime? taxDate;
		[DataMember]
		protected string transactionCode;
		[DataMember]
		protected Models.BoYesNoEnum? useAutoStorno;
		/// <summary>
		/// Serialized through the UserFields property, whose setter also subscribes to its change
		/// events.
		/// </summary>
		protected Models.UserFields userFields;
		[DataMember]
		protected DateTime? vatDate;

		/// <summary>
		/// Set only by Load(properties, …), to true for a plain load and false for a copy; while
		/// true, Load(force, copy) reads nothing unless forced. It is serialized, so a deserialized
		/// entry that was loaded will not reload when a client is attached again.
		/// </summary>
		[DataMember]
		protected bool loaded;

		/// <summary>
		/// Creates an empty entry with no client, so nothing is read.
		/// </summary>
		public JournalEntry() : base()
		{
		}

		/// <summary>
		/// Points the lines back at this header and subscribes to user field changes so that edits
		/// made after deserialization still reach this entry's listeners.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserializedMethod(StreamingContext context)
		{
			if (lines != null)
			{
				lines.Jdt = this;
			}

			if (userFields != null)
			{
				userFields.PropertyChanged += UserFields_PropertyChanged;
			}
		}

		/// <summary>
		/// Number 0 marks a new entry: the load then fetches only the OJDT user field definitions.
		/// </summary>
		public JournalEntry(INonTransactableSb1Client bravovo) : this(bravovo, 0) { }

		/// <summary>
		/// Loads straight away; for a positive number with no matching row, Load throws
		/// Sb1Exception.
		/// </summary>
		public JournalEntry(INonTransactableSb1Client bravovo, int jdtNum) : this()
		{
			this.jdtNum = jdtNum;
			this.bravovo = bravovo;
			Load(false, false);
		}

		/// <summary>
		/// Builds from a row that has already been read; no user fields are passed, so UserFields
		/// is not set here, and loaded becomes true.
		/// </summary>
		protected internal JournalEntry(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
		{
			this.bravovo = bravovo;
			Load(properties, null, false);
		}

		/// <summary>
		/// Sets only the number; with no client attached, nothing is read.
		/// </summary>
		protected internal JournalEntry(int jdtNum) : this() => this.jdtNum = jdtNum;

		/// <summary>
		/// Reads each value by column name, so a row missing any of these columns throws
		/// KeyNotFoundException. With copy true, the identity and issuance fields (base reference,
		/// agreement, certification, number, creator, transaction type, issue point, printed, key
		/// version, signature) are skipped, so a copy keeps its own values.
		/// </summary>
		protected void Load(Dictionary<string, object> properties, IEnumerable<Models.UserField> userFields, bool copy)
		{
			autoVAT = ConvertValue(properties["AutoVAT"], yesNoEnum);
			if (!copy) baseReference = ConvertValue<string>(properties["BaseRef"]);
			if (!copy) blanketAgreementNumber = ConvertValue<int?>(properties["AgrNo"]);
			blockDunningLetter = ConvertValue(properties["BlockDunn"], yesNoEnum);
			if (!copy) certificationNumber = ConvertValue<string>(properties["CertifNum"]);
			deferredTax = ConvertValue(properties["DeferedTax"], yesNoEnum);
			documentType = ConvertValue<string>(properties["DocType"]);
			dueDate = ConvertValue<DateTime?>(properties["DueDate"]);
			ecdPostingType = ConvertValue(properties["ECDPosTyp"], ecdPostingTypes);
			exposedTransNumber = ConvertValue<int?>(properties["ExTransId"]);
			indicator = ConvertValue<string>(properties["Indicator"]);
			// Unboxes directly, so the row must hold a boxed int here; jdtNum is then the source
			// number, which Copy resets afterwards.
			jdtNum = (int)properties["TransId"];
			memo = ConvertValue<string>(properties["Memo"]);
			if (!copy) number = (int)properties["Number"];
			operationCode = ConvertValue(properties["OperatCode"], operationCodes);
			if (!copy) original = ConvertValue<int?>(properties["CreatedBy"]);
			if (!copy) originalJournal = ConvertValue(properties["TransType"], transTypes);
			if (!copy) pointOfIssueCode = ConvertValue<string>(properties["PTICode"]);
			if (!copy) printed = ConvertValue(properties["Printed"], printStatuses);
			if (!copy) privateKeyVersion = ConvertValue<int?>(properties["KeyVersion"]);
			projectCode = ConvertValue<string>(properties["Project"]);
			reference = ConvertValue<string>(properties["Ref1"]);
			reference2 = ConvertValue<string>(properties["Ref2"]);
			reference3 = ConvertValue<string>(properties["Ref3"]);
			referenceDate = ConvertValue<DateTime?>(properties["RefDate"]);
			// The unbox needs a boxed short: a boxed short 12 becomes 12 and is widened to int?,
			// while a boxed int throws InvalidCastException.
			series = (short)properties["Series"];
			if (!copy) signatureDigest = ConvertValue<string>(properties["SignDigest"]);
			if (!copy) signatureInputMessage = ConvertValue<string>(properties["SignMsg"]);
			stampTax = ConvertValue(properties["StampTax"], yesNoEnum);
			stornoDate = ConvertValue<DateTime?>(properties["StornoDate"]);
			taxDate = ConvertValue<DateTime?>(properties["TaxDate"]);
			transactionCode = ConvertValue<string>(properties["TransCode"]);
			useAutoStorno = ConvertValue(properties["AutoStorno"], yesNoEnum);
			// A null collection leaves the existing user fields in place.
			if (userFields != null)
				UserFields = new Models.UserFields(userFields);
			vatDate = ConvertValue<DateTime?>(properties["VatDate"]);
			if (copy)
			{
				// Replaces any existing lines; the query uses jdtNum, which is still the source
				// number at this point, and each line is copied by its Line_ID in ascending order.
				lines = new JournalEntryLines { Jdt = this };
				foreach (var lineId in TelviTix.Tools.Convert(bravovo.SapReadTable($"SELECT Line_ID FROM JDT1 WHERE TransID = @transID ORDER BY Line_ID", new string[] { "@transID" }, new object[] { jdtNum }),
					item => (int)item.Values.First()
					)) lines.Add(new JournalEntryLine().Copy(this, lineId));
			}
			loaded = !copy;
		}

		/// <summary>
		/// Returns true whenever a read was attempted, including the definitions-only path for
		/// numbers of 0 or below, and false when already loaded without force or when no client is
		/// attached.
		/// </summary>
		protected bool Load(bool force, bool copy)
		{
			if ((!loaded || force) && bravovo != null)
			{
				if (jdtNum > 0)
				{
					// For number 57 the query is the base query filtered on TransId = 57; user
					// field values are read when copying or when the entry has none yet, otherwise
					// null is passed and the existing fields stay.
					var data = bravovo.SapReadRow(JournalEntries.BaseQuery + " WHERE TransId = @transId", new string[] { "@transId" }, new object[] { jdtNum });
					if (data == null)
						throw new Models.Sb1Exception(oJournalEntries, jdtNum, null, "No matching records found.", -2028);
					// User field values are read here when copying or when the entry has none yet.
					// Otherwise a plain load keeps the fields the entry already has.
					Load(data, copy || (userFields?.Count ?? 0) == 0 ? bravovo.UFDataRead("OJDT", new string[] { "TransId" }, new object[] { jdtNum }) : null, copy);
				}
				else if ((userFields?.Count ?? 0) == 0)
					UserFields = new Models.UserFields(bravovo.UFDataGetDef("OJDT"));
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Reads Lines, which creates the list when it is missing and a client is attached, then
		/// each line's UserFields and the header's, and returns this. If Lines is null, the foreach
		/// throws NullReferenceException.
		/// </summary>
		public override JournalEntry Resolve()
		{
			foreach (var line in Lines)
				_ = line.UserFields;
			_ = UserFields;
			return this;
		}

		/// <summary>
		/// Assigning a different client does not reload data; it only supplies the OJDT definitions
		/// when the entry has no user fields. Assigning the same client does nothing.
		/// </summary>
		protected internal INonTransactableSb1Client BRAVOVO
		{
			get => bravovo;
			set
			{
				if (value != bravovo)
				{
					bravovo = value;
					if (bravovo != null && (userFields?.Count ?? 0) == 0)
						UserFields = new Models.UserFields(bravovo.UFDataGetDef("OJDT"));
				}
			}
		}

		/// <summary>
		/// Throws InvalidOperationException when Load returns false, such as for an already loaded
		/// entry, since force is false. A new entry built with number 0 stays unloaded, so copying
		/// into it works. Resetting jdtNum to 0 makes a later Save call JdtAdd.
		/// </summary>
		public JournalEntry Copy(int jdtNum)
		{
			this.jdtNum = jdtNum;
			if (!Load(false, true)) throw new InvalidOperationException();
			this.jdtNum = 0;
			return this;
		}

		/// <summary>
		/// A positive number updates the entry and returns that same number; otherwise the result
		/// of JdtAdd is returned as it comes.
		/// </summary>
		public virtual int Save()
		{
			if (jdtNum > 0)
			{
				var tsb1 = bravovo;
				// While JdtUpdate runs, bravovo is null, so Load does nothing and Lines returns only a
				// list that already exists, never a new one.
				bravovo = null;
				try
				{
					tsb1.JdtUpdate(this);
				}
				finally
				{
					bravovo = tsb1;
				}
				return jdtNum;
			}
			else
				return bravovo.JdtAdd(this);
		}

		/// <summary>
		/// Only a saved entry with a positive number can be duplicated; the client builds and
		/// returns the new entry.
		/// </summary>
		public JournalEntry Duplicate()
		{
			if (jdtNum <= 0)
				throw new ArgumentException();
			return bravovo.JdtDuplicate(jdtNum);
		}

		/// <summary>
		/// Each settable property follows the same pattern: it assigns the value and raises
		/// PropertyChanged with the property's own name only when the value differs.
		/// </summary>
		public Models.BoYesNoEnum? AutoVAT
		{
			get => autoVAT;
			set
			{
				if (value != autoVAT)
				{
					autoVAT = value;
					NotifyPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Read-only values like this are set only by a non-copy load.
		/// </summary>
		public string BaseReference => baseReference;
		public int? BlanketAgreementNumber => blanketAgreementNumber;
		public Models.BoYesNoEnum? BlockDunningLetter
		{
			get => blockDunningLetter;
			set
			{
				if (value != blockDunningLetter)
				{
					blockDunningLetter = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string CertificationNumber => certificationNumber;
		public Models.BoYesNoEnum? DeferredTax
		{
			get => deferredTax;
			set
			{
				if (value != deferredTax)
				{
					deferredTax = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string DocumentType
		{
			get => documentType;
			set
			{
				if (value != documentType)
				{
					documentType = value;
					NotifyPropertyChanged();
				}
			}
		}
		public DateTime? DueDate
		{
			get => dueDate;
			set
			{
				// Drops the time so that only the day counts: a value of 3 PM on some day is
				// stored as midnight of that day, and setting another time on the same day raises
				// nothing.
				value = value?.Date;
				if (value != dueDate)
				{
					dueDate = value;
					NotifyPropertyChanged();
				}
			}
		}
		public Models.ECDPostingTypeEnum? ECDPostingType
		{
			get => ecdPostingType;
			set
			{
				if (value != ecdPostingType)
				{
					ecdPostingType = value;
					NotifyPropertyChanged();
				}
			}
		}
		public int? ExposedTransNumber
		{
			get => exposedTransNumber;
			set
			{
				if (value != exposedTransNumber)
				{
					exposedTransNumber = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string Indicator
		{
			get => indicator;
			set
			{
				if (value != indicator)
				{
					indicator = value;
					NotifyPropertyChanged();
				}
			}
		}
		public int JdtNum => jdtNum;
		/// <summary>
		/// Creates the list on first use, and only when a client is attached; without one it
		/// returns null.
		/// </summary>
		public JournalEntryLines Lines => lines ?? (lines = bravovo != null ? new JournalEntryLines(this) : null);
		public string Memo
		{
			get => memo;
			set
			{
				if (value != memo)
				{
					memo = value;
					NotifyPropertyChanged();
				}
			}
		}
		public int Number => number;
		public Models.OperationCodeTypeEnum? OperationCode
		{
			get => operationCode;
			set
			{
				if (value != operationCode)
				{
					operationCode = value;
					NotifyPropertyChanged();
				}
			}
		}
		public int? Original => original;
		public Models.TransTypesEnum? OriginalJournal => originalJournal;
		public string PointOfIssueCode => pointOfIssueCode;
		public Models.PrintStatusEnum? Printed => printed;
		public int? PrivateKeyVersion => privateKeyVersion;
		public string ProjectCode
		{
			get => projectCode;
			set
			{
				if (value != projectCode)
				{
					projectCode = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string Reference
		{
			get => reference;
			set
			{
				if (value != reference)
				{
					reference = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string Reference2
		{
			get => reference2;
			set
			{
				if (value != reference2)
				{
					reference2 = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string Reference3
		{
			get => reference3;
			set
			{
				if (value != reference3)
				{
					reference3 = value;
					NotifyPropertyChanged();
				}
			}
		}
		public DateTime? ReferenceDate
		{
			get => referenceDate;
			set
			{
				value = value?.Date;
				if (value != referenceDate)
				{
					referenceDate = value;
					NotifyPropertyChanged();
				}
			}
		}
		public int? Series
		{
			get => series;
			set
			{
				if (value != series)
				{
					series = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string SignatureDigest => signatureDigest;
		public string SignatureInputMessage => signatureInputMessage;
		public Models.BoYesNoEnum? StampTax
		{
			get => stampTax;
			set
			{
				if (value != stampTax)
				{
					stampTax = value;
					NotifyPropertyChanged();
				}
			}
		}
		public DateTime? StornoDate
		{
			get => stornoDate;
			set
			{
				value = value?.Date;
				if (value != stornoDate)
				{
					stornoDate = value;
					NotifyPropertyChanged();
				}
			}
		}
		public DateTime? TaxDate
		{
			get => taxDate;
			set
			{
				value = value?.Date;
				if (value != taxDate)
				{
					taxDate = value;
					NotifyPropertyChanged();
				}
			}
		}
		public string TransactionCode
		{
			get => transactionCode;
			set
			{
				if (value != transactionCode)
				{
					transactionCode = value;
					NotifyPropertyChanged();
				}
			}
		}
		public Models.BoYesNoEnum? UseAutoStorno
		{
			get => useAutoStorno;
			set
			{
				if (value != useAutoStorno)
				{
					useAutoStorno = value;
					NotifyPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Deserialization assigns through this setter as well; assigning null throws
		/// NullReferenceException at the subscription.
		/// </summary>
		[DataMember]
		public Models.UserFields UserFields
		{
			get => userFields;
			protected set
			{
				userFields = value;
				userFields.PropertyChanged += UserFields_PropertyChanged;
			}
		}
		public DateTime? VatDate
		{
			get => vatDate;
			set
			{
				value = value?.Date;
				if (value != vatDate)
				{
					vatDate = value;
					NotifyPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Passes on the user field's property name, so listeners see it as a property change on
		/// the entry.
		/// </summary>
		protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

		public event PropertyChangedEventHandler PropertyChanged;
		public event LineChangedEventHandler<JournalEntryLine> LineChanged;
		protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
		/// <summary>
		/// Protected internal so that other types in the assembly can raise line changes on their
		/// header.
		/// </summary>
		protected internal void OnLineChanged(LineChangedEventArgs<JournalEntryLine> args) => LineChanged?.Invoke(this, args);
		/// <summary>
		/// With no argument, the compiler fills in the calling property's name.
		/// </summary>
		protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
	}
}
