/*
 * Holds a business document's header fields, lines, expenses, installments, user fields and
 * attachments as a serializable object that raises change notifications, and keeps dependent
 * fields in step through the client stored in bravovo. The property setters cascade into each
 * other. Setting CardCode fills the name, tax id, payment group, sales person, contact, addresses
 * and, when none is set, the currency. DocDate and DocCurrency recompute DocRate, which pushes the
 * rate into the lines. PaymentGroupCode and DocDate recompute the due date, while DocDate,
 * DocumentSubType and HandWritten reselect the numbering Series. Most side effects run only while
 * a client is attached, and Save, Duplicate, CopyTo, Close, Remove and GetCancellation all hand
 * the work to that client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using TelviTix;
using DataAccess;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Only DataMember members are serialized, so the client and the event subscribers are not
    /// carried; after deserialization the back-links and the user-field handler are rebuilt, and
    /// the client comes from BRAVOVO.
    /// </summary>
    [DataContract]
    public class Document: DataContractSerializable<Document>, INotifyPropertyChanged, ISupportsAttachments, ISupportsUserFields
    {
        /// <summary>
        /// The client used for every lookup and for persistence; it is not serialized. Setters
        /// check it before running lookups, while Save and the other document actions dereference
        /// it directly.
        /// </summary>
        protected INonTransactableSb1Client bravovo;

        /// <inheritdoc cref="Sb1Document.BillToDef" />
        [DataMember]
        protected string address;

        /// <inheritdoc cref="Sb1Document.ShipToDef" />
        [DataMember]
        protected string address2;

        /// <inheritdoc cref="Sb1Document.AuthorizationStatus" />
        [DataMember]
        protected DocumentAuthorizationStatusEnum authorizationStatus;       

        /// <inheritdoc cref="Sb1Document.ApplyTaxOnFirstInstallment" />
        [DataMember]
        protected BoYesNoEnum applyTaxOnFirstInstallment = BoYesNoEnum.tNO;
        
        /// <inheritdoc cref="Sb1Document.CardCode" />
        [DataMember]
        protected string cardCode;
        
        /// <inheritdoc cref="Sb1Document.CardName" />
        [DataMember]
        protected string cardName;
        
        /// <inheritdoc cref="Sb1Document.Comments" />
        [DataMember]
        protected string comments;
        
        /// <inheritdoc cref="Sb1Document.ContactPersonCode" />
        [DataMember]
        protected int contactPersonCode;
        
        /// <inheritdoc cref="Sb1Document.ControlAccount" />
        [DataMember]
        protected string controlAccount;
        
        /// <inheritdoc cref="Sb1Document.CancelStatus" />
        [DataMember]
        protected CancelStatusEnum cancelStatus = CancelStatusEnum.csNo;
        
        /// <inheritdoc cref="Sb1Document.CurrencyType" />
        [DataMember]
        protected CurrencyTypeEnum currencyType;
        
        /// <inheritdoc cref="Sb1Document.DiscountPercent" />
        [DataMember]
        protected decimal discountPercent;
        
        /// <inheritdoc cref="Sb1Document.DocCurrency" />
        [DataMember]
        protected string docCurrency;
        
        /// <inheritdoc cref="Sb1Document.DocDate" />
        [DataMember]
        protected DateTime? docDate;
        
        /// <inheritdoc cref="Sb1Document.DocDueDate" />
        [DataMember]
        protected DateTime? docDueDate;

        #region Drafts select input

        /// <inheritdoc cref="Sb1Document.DocEntry" />
        [DataMember]
        protected int docEntry;
        
        /// <inheritdoc cref="Sb1Document.DocNum" />
        [DataMember]
        protected int docNum;

        #endregion

        /// <inheritdoc cref="Sb1Document.DocType" />
        [DataMember]
        protected BoDocumentTypes docType;
        
        /// <inheritdoc cref="Sb1Document.DocumentSubType" />
        [DataMember]
        protected BoDocumentSubType documentSubType = BoDocumentSubType.bod_None;

        /// <inheritdoc cref="Sb1Document.DocumentsOwner" />
        [DataMember]
        protected int documentsOwner = -1;

        /// <inheritdoc cref="Sb1Document.DocumentStatus" />
        [DataMember]
        protected BoStatus documentStatus = BoStatus.bost_Open;
        
        /// <inheritdoc cref="Sb1Document.DocRate" />
        [DataMember]
        protected decimal docRate;
        
        /// <inheritdoc cref="Sb1Document.FederalTaxID" />
        [DataMember]
        protected string federalTaxID;

        /// <summary>
        /// <see cref="DocumentAdditionalExpenses" />
        /// </summary>
        [DataMember]
        protected DocumentAdditionalExpenses expenses = new DocumentAdditionalExpenses();

        /// <summary>
        /// <see cref="Installments" />
        /// </summary>
        [DataMember]
        protected Installments installments = new Installments();

        /// <summary>
        /// <see cref="DocumentLines" />
        /// </summary>
        [DataMember]
        protected DocumentLines lines = new DocumentLines();
        
        /// <inheritdoc cref="Sb1Document.HandWritten" />
        [DataMember]
        protected BoYesNoEnum handWritten;

        /// <inheritdoc cref="Sb1Document.IsDraft"/>
        [DataMember]
        protected bool isDraft = false;

        /// <inheritdoc cref="Sb1Document.JournalMemo" />
        [DataMember]
        protected string journalMemo;

        /// <inheritdoc cref="Sb1Document.NumAtCard" />
        [DataMember]
        protected string numAtCard;

        /// <inheritdoc cref="Sb1Document.ObjType" />
        [DataMember]
        protected BoObjectTypes objType;

        /// <inheritdoc cref="Sb1Document.PaymentGroupCode" />
        [DataMember]
        protected short paymentGroupCode = -1;

        /// <inheritdoc cref="Sb1Document.PaymentMethod" />
        [DataMember]
        protected string paymentMethod;

        /// <inheritdoc cref="Sb1Document.PayToCode" />
        [DataMember]
        protected string payToCode;

        /// <inheritdoc cref="Sb1Document.Printed" />
        [DataMember]
        protected PrintStatusEnum printed;

        /// <inheritdoc cref="Sb1Document.ReserveInvoice" />
        [DataMember]
        protected BoYesNoEnum reserveInvoice;

        /// <inheritdoc cref="Sb1Document.RoundingDiffAmount" />
        [DataMember]
        protected decimal roundingDiffAmount;

        /// <inheritdoc cref="Sb1Document.SalesPersonCode" />
        [DataMember]
        protected int salesPersonCode = -1;

        /// <inheritdoc cref="Sb1Document.Series" />
        [DataMember]
        protected short series;

        /// <inheritdoc cref="Sb1Document.ShipToCode" />
        [DataMember]
        protected string shipToCode;

        /// <inheritdoc cref="Sb1Document.TaxDate" />
        [DataMember]
        protected DateTime? taxDate;

        /// <inheritdoc cref="Sb1Document.TotalDiscount" />
        [DataMember]
        protected decimal totalDiscount;

        /// <summary>
        /// This field is not a DataMember itself; it is serialized through the UserFields property
        /// below.
        /// </summary>
        protected UserFields userFields = new UserFields();
        /// <inheritdoc cref="Sb1Document.UserFields" />
        [DataMember]
        public UserFields UserFields
        {
            get => userFields;
            // Replacing the set subscribes the new one, so a change to any user field is raised as
            // a document property change named after that field.
            protected set
            {
                userFields = value;
                userFields.PropertyChanged += UserFields_PropertyChanged;
            }
        }

        /// <inheritdoc cref="Sb1Document.AttachmentsGet()" />
        [DataMember]
        protected Attachments attachments = new Attachments();

        /// <summary>
        /// Links the line, expense and installment collections back to this document and forwards
        /// user-field changes. The client stays null, so the setters only store values and skip
        /// their lookups until BRAVOVO is assigned.
        /// </summary>
        public Document()
        {
            lines.Doc = this;
            expenses.Doc = this;
            installments.Doc = this;
            userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// Deserialization does not run the constructors, so the back-links and the user-field
        /// handler are set again here. bravovo is not serialized and stays null until BRAVOVO is assigned.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            lines.Doc = this;
            expenses.Doc = this;
            installments.Doc = this;
            userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// Stores the client and then replaces the empty user fields through the property setter,
        /// so the new set is also subscribed.
        /// </summary>
        public Document(INonTransactableSb1Client bravovo)
            : this()
        {
            this.bravovo = bravovo;

            // The definitions are requested from the client under "OINV" whatever objType the
            // document later gets.
            UserFields = new UserFields(bravovo.UFDataGetDef("OINV"));

        }

        /// <summary>
        /// Sets up a new document of the given type: its currency, its default dates, its numbering
        /// series and, for invoice types, one installment. The steps run in this order because the
        /// series lookup reads objType, docDate, documentSubType, handWritten and cancelStatus.
        /// </summary>
        public Document(INonTransactableSb1Client bravovo, BoObjectTypes objType)
            : this(bravovo)
        {
            // k is the percentage given to the single installment created at the end.
            int k = 100;
            this.objType = objType;
            // These two types are forced to the local currency through the CurrencyType setter.
            // That setter also sets DocCurrency to the client's local currency and, through it,
            // sets DocRate to 1.
            if (new[]
                {BoObjectTypes.oInventoryGenEntry, BoObjectTypes.oInventoryGenExit}.Contains(objType
                ))
                CurrencyType = CurrencyTypeEnum.Local;

            // Every type except purchase invoices starts dated today, with the tax date equal to
            // it. The fields are written directly, so none of the DocDate setter's rate, due-date
            // or series refreshes run here. Purchase invoices keep null dates, which makes the
            // series query accept any period.
            if (!(new[]
                {BoObjectTypes.oPurchaseInvoices}.Contains(objType)))
            {
                docDate = DateTime.Now.Date;
                taxDate = docDate;
            }

            // Picks the numbering series: -1 for a handwritten document, 0 without a client, and
            // otherwise a lookup. For a normal document the inner query reads DfltSeries for the
            // object code and subtype code. The outer query then keeps unlocked, non-cancellation
            // NNM1 rows whose Indicator matches the OFPR row whose date range contains docDate,
            // and orders by the second column so the default series comes first. A cancellation
            // takes the first unlocked series flagged IsForCncl. No matching row gives 0.
            Series = BoYesNoEnum.tYES != handWritten ? bravovo != null ? cancelStatus != CancelStatusEnum.csCancellation ? (short?) bravovo
                    .ReadScalar(string.Format(
                        @"SELECT TOP 1 Series, CASE WHEN Series = {0} THEN 0 ELSE 1 END FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{1}' AND DocSubType = '{2}' AND IsForCncl = 'N' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL) ORDER BY 2",
                        (short?) bravovo.ReadScalar(
                            string.Format(
                                @"SELECT DfltSeries FROM ONNM WHERE ObjectCode = '{0}' AND DocSubType = '{1}'",
                                (int) objType, subTypes[(int) documentSubType])), (int) objType,
                        subTypes[(int) documentSubType]), new[]
                    {
                        "@docDate"
                    }, new object[]
                    {
                        (object) docDate ?? DBNull.Value
                    }) ?? 0 : (short?) bravovo
                    .ReadScalar(string.Format(
                        @"SELECT TOP 1 Series FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{0}' AND DocSubType = '{1}' AND IsForCncl = 'Y' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL)",
                        (int) objType, subTypes[(int) documentSubType]), new[]
                    {
                        "@docDate"
                    }, new object[]
                    {
                        (object) docDate ?? DBNull.Value
                    }) ?? 0 : (short)0 : (short)-1;

            // Invoice and correction-invoice types start with one installment of 100 percent.
            if (new[]
                {
                    BoObjectTypes.oInvoices, BoObjectTypes.oPurchaseInvoices, BoObjectTypes.oCorrectionInvoice,
                    BoObjectTypes.oCorrectionInvoiceReversal, BoObjectTypes.oCorrectionPurchaseInvoice,
                    BoObjectTypes.oCorrectionPurchaseInvoiceReversal
                }.Contains(objType))
                Installments.Add(new Installment
                {
                    Percentage = k
                });
        }

        /// <summary>
        /// Rebuilds a document from stored values by writing the fields directly, so no setter
        /// lookups or notifications run and stored values such as the series and the rate are kept
        /// as given. It does not chain to the parameterless constructor, so it repeats the
        /// back-link and subscription steps itself. Lines, expenses and installments start empty.
        /// </summary>
        public Document(INonTransactableSb1Client bravovo, BoObjectTypes objType, bool isDraft, int docEntry, short series, int docNum, BoYesNoEnum handWritten, BoStatus documentStatus, BoDocumentSubType documentSubType, CancelStatusEnum cancelStatus, PrintStatusEnum printed, BoDocumentTypes docType, DocumentAuthorizationStatusEnum authorizationStatus, BoYesNoEnum reserveInvoice, DateTime? docDate, DateTime? taxDate, DateTime? docDueDate, string docCurrency, decimal docRate, string cardCode, string cardName, string federalTaxID, int contactPersonCode, string numAtCard, int salesPersonCode, int documentsOwner, BoYesNoEnum applyTaxOnFirstInstallment, string payToCode, string shipToCode, string address, string address2, short paymentGroupCode, string comments, UserFields userFields, Attachments attachments, decimal roundingDiffAmount, decimal discountPercent, string controlAccount, string journalMemo, string paymentMethod)
        {
            this.bravovo = bravovo;
            this.objType = objType;
            this.isDraft = isDraft;
            this.docEntry = docEntry;
            this.series = series;
            this.docNum = docNum;
            this.handWritten = handWritten;
            this.documentStatus = documentStatus;
            this.documentSubType = documentSubType;
            this.cancelStatus = cancelStatus;
            this.printed = printed;
            this.docType = docType;
            this.authorizationStatus = authorizationStatus;
            this.reserveInvoice = reserveInvoice;
            this.docDate = docDate;
            this.taxDate = taxDate;
            this.docDueDate = docDueDate;
            this.docCurrency = docCurrency;
            this.docRate = docRate;
            this.cardCode = cardCode;
            this.cardName = cardName;
            this.federalTaxID = federalTaxID;
            this.contactPersonCode = contactPersonCode;
            this.numAtCard = numAtCard;
            this.salesPersonCode = salesPersonCode;
            this.documentsOwner = documentsOwner;
            this.applyTaxOnFirstInstallment = applyTaxOnFirstInstallment;
            this.payToCode = payToCode;
            this.shipToCode = shipToCode;
            this.address = address;
            this.address2 = address2;
            this.paymentGroupCode = paymentGroupCode;
            this.comments = comments;
            // A null userFields or attachments argument keeps the empty instance created by the
            // field initializer, so neither reference becomes null here.
            if (userFields != null) this.userFields = userFields;
            if (attachments != null) this.attachments = attachments;
            this.roundingDiffAmount = roundingDiffAmount;
            this.discountPercent = discountPercent;
            this.controlAccount = controlAccount;
            this.journalMemo = journalMemo;
            this.paymentMethod = paymentMethod;
            lines.Doc = this;
            expenses.Doc = this;
            installments.Doc = this;
            // Subscribes whichever user-field set ended up stored, whether passed in or the
            // default one.
            this.userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// Attaches or replaces the client; assigning the client already held does nothing.
        /// </summary>
        protected internal INonTransactableSb1Client BRAVOVO
        {
            get => bravovo;
            set
            {
                if (value != bravovo)
                {
                    bravovo = value;
                    // Definitions are loaded only when the current user-field set is missing or
                    // empty, so values already carried by a deserialized or rebuilt document are
                    // kept. Assigning null changes the client but leaves the user fields as they
                    // are.
                    if (bravovo != null && (userFields?.Count ?? 0) == 0)
                        UserFields = new UserFields(bravovo.UFDataGetDef("OINV"));
                }
            }
        }

        /// <summary>
        /// Adds the document through the client, or updates it when it is already stored, and
        /// returns the type and key the client knows it by.
        /// </summary>
        public BobData Save()
        {
            // A positive docEntry means the document is already stored, so it is updated in place.
            // The returned key uses the drafts type when isDraft is set.
            if (docEntry > 0)
            {
                bravovo.DocUpdate(this);
                return new BobData(isDraft ? BoObjectTypes.oDrafts : objType, docEntry);
            }
            else
            {
                // A new document is added. The result's type decides isDraft, and its key becomes
                // docEntry, so a later Save updates instead of adding a second copy.
                var r = bravovo.DocAdd(this);

                isDraft = r.ObjectType == BoObjectTypes.oDrafts;
                docEntry = (int) r.ObjectKey;
                // For a draft, objType is read back from ODRF so that it keeps the real document
                // type while isDraft marks the draft; otherwise the type from the result is used.
                // The caller still receives the raw result, which carries the drafts type.
                objType = isDraft ? (BoObjectTypes) (int) bravovo.SapReadValue($@"SELECT CAST(ObjType as int) AS ObjType FROM ODRF WHERE DocEntry = {r.ObjectKey}") : r.ObjectType;

                return r;
            }
        }

        /// <summary>
        /// Converts a stored draft through the client's DocSaveDraftTo; calling it on a document
        /// that is not a draft throws InvalidOperationException.
        /// </summary>
        public BobData SaveDraftToDocument()
        {
            if (isDraft)
            {
                // The draft is saved first only when its authorization status is without or
                // rejected; in any other status it is converted as currently stored. With a
                // positive docEntry that Save is an update.
                if (new []{DocumentAuthorizationStatusEnum.dasWithout, DocumentAuthorizationStatusEnum.dasRejected}.Contains(authorizationStatus))
                    Save();

                return bravovo.DocSaveDraftTo(docEntry);
            }
            else throw new InvalidOperationException();
        }

        /// <summary>
        /// Asks the client for a copy of the stored document; a docEntry of 0 or below throws
        /// ArgumentException. The source is addressed as a draft when isDraft is set, and objType
        /// is passed so the copy keeps the real document type.
        /// </summary>
        public Document Duplicate()
        {
            if (docEntry <= 0)
                throw new ArgumentException();

            return bravovo.DocDuplicate(isDraft ? BoObjectTypes.oDrafts : objType, (int) docEntry, objType);
        }

        /// <summary>
        /// Requires a stored document, meaning a docEntry above 0, and throws ArgumentException
        /// otherwise; destination names the type the client creates.
        /// </summary>
        public Document CopyTo(BoObjectTypes destination, bool draft = false)
        {
            if (docEntry <= 0)
                throw new ArgumentException();

            // isDraft selects the source type passed, and draft is the flag sent with the copy.
            return bravovo.DocCopy(isDraft ? BoObjectTypes.oDrafts : objType, (int)docEntry, destination, draft);
        }

        /// <summary>
        /// Closes through the client using objType, even when isDraft is set.
        /// </summary>
        public void Close()
        {
            bravovo.DocClose(objType, (int) docEntry);
        }

        /// <summary>
        /// Deletes through the client, addressing the drafts type when isDraft is set and objType
        /// otherwise.
        /// </summary>
        public void Remove()
        {
            bravovo.DocDelete(isDraft ? BoObjectTypes.oDrafts : objType, (int) docEntry);
        }

        /// <summary>
        /// Asks the client to build the cancellation of the stored document and throws
        /// ArgumentException for a docEntry of 0 or below. Unlike Duplicate, it passes objType even
        /// when isDraft is set.
        /// </summary>
        public Document GetCancellation()
        {
            if (docEntry <= 0)
                throw new ArgumentException();

            return bravovo.DocGenerateCancellation(objType, (int) docEntry);
        }

        /// <inheritdoc cref="Sb1Document.ObjType" />
        public BoObjectTypes ObjType => objType;

        /// <inheritdoc cref="Sb1Document.IsDraft" />
        public bool IsDraft
        {
            // A plain setter without notification; the flag decides which type Save, Duplicate,
            // CopyTo and Remove pass to the client.
            get => isDraft;
            set => isDraft = value;
        }

        /// <inheritdoc cref="Sb1Document.CancelStatus" />
        public CancelStatusEnum CancelStatus => cancelStatus;

        /// <inheritdoc cref="Sb1Document.DocEntry" />
        public int DocEntry
        {
            // A plain setter without notification; a positive value makes Save update instead of
            // add.
            get => docEntry;
            set => docEntry = value;
        }

        /// <inheritdoc cref="Sb1Document.Series" />
        public short Series
        {
            get => series;
            set
            {
                if (value != series)
                {
                    series = value;
                    // Raised before HandWritten is adjusted, so listeners see the new series
                    // first.
                    NotifyPropertyChanged();
                    // -1 marks a handwritten document. Going through the HandWritten property
                    // raises its change, and that setter's own assignment of -1 to Series matches
                    // and stops there.
                    if (-1 == series)
                        HandWritten = BoYesNoEnum.tYES;
                    else
                    {
                        // The field is written directly because the HandWritten setter would rerun
                        // the series lookup and replace the series just chosen. For example,
                        // setting Series to 5 on a handwritten document stores 5, flips
                        // handWritten to tNO and raises HandWritten.
                        handWritten = BoYesNoEnum.tNO;
                        NotifyPropertyChanged(@"HandWritten");
                    }
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocNum" />
        public int DocNum
        {
            get => docNum;
            set
            {
                if (value != docNum)
                {
                    docNum = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.HandWritten" />
        public BoYesNoEnum HandWritten
        {
            get => handWritten;
            set
            {
                if (value != handWritten)
                {
                    handWritten = value;
                    NotifyPropertyChanged();
                    // When handWritten becomes tYES this yields -1, and the Series setter keeps
                    // HandWritten at tYES. For any other value a series is looked up, and the
                    // Series setter then writes handWritten through the field, so this setter is
                    // not entered again.
                    Series = BoYesNoEnum.tYES != handWritten ? bravovo != null ? cancelStatus != CancelStatusEnum.csCancellation ? (short?) bravovo
                            .ReadScalar(string.Format(
                                @"SELECT TOP 1 Series, CASE WHEN Series = {0} THEN 0 ELSE 1 END FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{1}' AND DocSubType = '{2}' AND IsForCncl = 'N' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL) ORDER BY 2",
                                (short?) bravovo.ReadScalar(
                                    string.Format(
                                        @"SELECT DfltSeries FROM ONNM WHERE ObjectCode = '{0}' AND DocSubType = '{1}'",
                                        (int) objType, subTypes[(int) documentSubType])), (int) objType,
                                subTypes[(int) documentSubType]), new[]
                            {
                                "@docDate"
                            }, new object[]
                            {
                                (object) docDate ?? DBNull.Value
                            }) ?? 0 : (short?) bravovo
                            .ReadScalar(string.Format(
                                @"SELECT TOP 1 Series FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{0}' AND DocSubType = '{1}' AND IsForCncl = 'Y' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL)",
                                (int) objType, subTypes[(int) documentSubType]), new[]
                            {
                                "@docDate"
                            }, new object[]
                            {
                                (object) docDate ?? DBNull.Value
                            }) ?? 0 : (short)0 : (short)-1;
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocumentStatus" />
        public BoStatus DocumentStatus
        {
            get => documentStatus;
            set => documentStatus = value;
        }

        /// <inheritdoc cref="Sb1Document.Printed" />
        public PrintStatusEnum Printed => printed;

        /// <inheritdoc cref="Sb1Document.ControlAccount" />
        public string ControlAccount
        {
            get => controlAccount;
            set
            {
                if (value != controlAccount)
                {
                    controlAccount = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocType" />
        public BoDocumentTypes DocType
        {
            get => docType;
            set
            {
                if (value != docType)
                {
                    docType = value;
                    NotifyPropertyChanged();
                    // Only with a client: switching to the service type clears ItemCode on every
                    // line, while switching to another type leaves the lines untouched.
                    if (bravovo != null)
                        if (BoDocumentTypes.dDocument_Service == docType)
                            foreach (DocumentLine line in lines)
                                line.ItemCode = null;
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.AuthorizationStatus" />
        public DocumentAuthorizationStatusEnum AuthorizationStatus
        {
            get => authorizationStatus;
            set
            {
                if (value != authorizationStatus)
                {
                    authorizationStatus = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.ReserveInvoice" />
        public BoYesNoEnum ReserveInvoice
        {
            get => reserveInvoice;
            set
            {
                if (value != reserveInvoice)
                {
                    reserveInvoice = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocDate" />
        public DateTime? DocDate
        {
            get => docDate;
            set
            {
                // The time of day is dropped before comparing, so assigning the same day with
                // another time is no change and triggers no lookups.
                value = value?.Date;
                if (value != docDate)
                {
                    // od keeps the old date for the rollback below.
                    var od = docDate;
                    docDate = value;
                    NotifyPropertyChanged();
                    if (bravovo != null)
                    {
                        try
                        {
                            // An empty currency gives rate 0 and the client's local currency gives
                            // 1. Any other currency asks RttGet for the rate on the new date, or
                            // on today when the date was cleared. DocRate's setter then pushes the
                            // rate into the lines.
                            DocRate = !string.IsNullOrEmpty(docCurrency) ?
                                bravovo.LocalCurrency != docCurrency ? bravovo.RttGet(docCurrency, docDate ?? DateTime.Now) : 1 : 0 ;
                        }
                        catch
                        {
                            // If the rate lookup throws, the date rolls back and listeners are
                            // told again before the exception propagates, so the due date, tax
                            // date and series are not moved to a date whose rate failed.
                            docDate = od;
                            NotifyPropertyChanged();
                            throw;
                        }
                        // Runs only with a client and only after the rate succeeded. The due date
                        // follows the new date from the payment group's terms, and TaxDate is set
                        // to the same day.
                        UpdateDueDate();
                        TaxDate = value;
                    }
                    // Runs with or without a client, because the series depends on the OFPR period
                    // containing the new date. Without a client it yields 0, or -1 when
                    // handwritten.
                    Series = BoYesNoEnum.tYES != handWritten ? bravovo != null ? cancelStatus != CancelStatusEnum.csCancellation ? (short?) bravovo
                            .ReadScalar(string.Format(
                                @"SELECT TOP 1 Series, CASE WHEN Series = {0} THEN 0 ELSE 1 END FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{1}' AND DocSubType = '{2}' AND IsForCncl = 'N' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL) ORDER BY 2",
                                (short?) bravovo.ReadScalar(
                                    string.Format(
                                        @"SELECT DfltSeries FROM ONNM WHERE ObjectCode = '{0}' AND DocSubType = '{1}'",
                                        (int) objType, subTypes[(int) documentSubType])), (int) objType,
                                subTypes[(int) documentSubType]), new[]
                            {
                                "@docDate"
                            }, new object[]
                            {
                                (object) docDate ?? DBNull.Value
                            }) ?? 0 : (short?) bravovo
                            .ReadScalar(string.Format(
                                @"SELECT TOP 1 Series FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{0}' AND DocSubType = '{1}' AND IsForCncl = 'Y' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL)",
                                (int) objType, subTypes[(int) documentSubType]), new[]
                            {
                                "@docDate"
                            }, new object[]
                            {
                                (object) docDate ?? DBNull.Value
                            }) ?? 0 : (short)0 : (short)-1;
                }
            }
        }

        /// <summary>
        /// Moves the due date to the document date plus the payment group's ExtraMonth and then
        /// ExtraDays, and assigns it through DocDueDate so listeners are told. A client is
        /// required. Because months are added before days, a group with one extra month and ten
        /// extra days moves the date forward one calendar month and then ten days. A null docDate
        /// gives a null due date.
        /// </summary>
        protected void UpdateDueDate()
        {
            // A paymentGroupCode of -1 is passed unchanged; -1 is both the field default and the
            // value CardCode assigns to a card without a group.
            var q = bravovo.ReadRow(@"SELECT ExtraMonth, ExtraDays FROM OCTG WHERE GroupNum = @paymentGroupCode",
                new[] {"@paymentGroupCode"}, new object[] {paymentGroupCode});
            DocDueDate = docDate?.AddMonths((short)q["ExtraMonth"]).AddDays((short)q["ExtraDays"]);
        }

        /// <inheritdoc cref="Sb1Document.TaxDate" />
        public DateTime? TaxDate
        {
            get => taxDate;
            set
            {
                // As with DocDate, the time part is dropped before the comparison; setting TaxDate
                // has no further effects.
                value = value?.Date;
                if (value != taxDate)
                {
                    taxDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocDueDate" />
        public DateTime? DocDueDate
        {
            get => docDueDate;
            set
            {
                // The time part is dropped before the comparison, so UpdateDueDate's result and
                // any assigned date are stored as whole days.
                value = value?.Date;
                if (value != docDueDate)
                {
                    docDueDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocumentSubType" />
        public BoDocumentSubType DocumentSubType
        {
            get => documentSubType;
            set
            {
                if (value != documentSubType)
                {
                    documentSubType = value;
                    NotifyPropertyChanged();
                    // The subtype chooses the DocSubType code through subTypes, so a new subtype
                    // reselects the series with the same rules as the constructor.
                    Series = BoYesNoEnum.tYES != handWritten ? bravovo != null ? cancelStatus != CancelStatusEnum.csCancellation ? (short?) bravovo
                            .ReadScalar(string.Format(
                                @"SELECT TOP 1 Series, CASE WHEN Series = {0} THEN 0 ELSE 1 END FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{1}' AND DocSubType = '{2}' AND IsForCncl = 'N' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL) ORDER BY 2",
                                (short?) bravovo.ReadScalar(
                                    string.Format(
                                        @"SELECT DfltSeries FROM ONNM WHERE ObjectCode = '{0}' AND DocSubType = '{1}'",
                                        (int) objType, subTypes[(int) documentSubType])), (int) objType,
                                subTypes[(int) documentSubType]), new[]
                            {
                                "@docDate"
                            }, new object[]
                            {
                                (object) docDate ?? DBNull.Value
                            }) ?? 0 : (short?) bravovo
                            .ReadScalar(string.Format(
                                @"SELECT TOP 1 Series FROM NNM1 WHERE Locked = 'N' AND ObjectCode = '{0}' AND DocSubType = '{1}' AND IsForCncl = 'Y' AND (Indicator = (SELECT X0.Indicator FROM OFPR AS X0 WHERE @docDate BETWEEN X0.F_RefDate AND X0.T_RefDate) OR @docDate IS NULL)",
                                (int) objType, subTypes[(int) documentSubType]), new[]
                            {
                                "@docDate"
                            }, new object[]
                            {
                                (object) docDate ?? DBNull.Value
                            }) ?? 0 : (short)0 : (short)-1;
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.CurrencyType" />
        public CurrencyTypeEnum CurrencyType
        {
            get => currencyType;
            set
            {
                // Also runs when the type is unchanged but no currency is set, so reassigning the
                // same type fills an empty DocCurrency.
                if (value != currencyType || string.IsNullOrEmpty(docCurrency))
                {
                    currencyType = value;
                    NotifyPropertyChanged();
                    if (bravovo != null)
                        switch (value)
                        {
                            case CurrencyTypeEnum.BP:
                            {
                                // For BP the currency comes from the card's OCRD row. An empty
                                // result or the code "##" falls back to the client's local
                                // currency.
                                var s = bravovo.ReadScalar(@"SELECT Currency FROM OCRD WHERE CardCode = @cardCode",
                                    new[] {"@cardCode"}, new object[] {cardCode})?.ToString();
                                if (string.IsNullOrEmpty(s) || s == "##")
                                    DocCurrency = bravovo.LocalCurrency;
                                else
                                    DocCurrency = s;
                                break;
                            }
                            case CurrencyTypeEnum.Local:
                                DocCurrency = bravovo.LocalCurrency;
                                break;
                            case CurrencyTypeEnum.System:
                                DocCurrency = bravovo.SystemCurrency;
                                break;
                            // Any other enum value throws, but only while a client is attached,
                            // and only after currencyType has already been stored and announced.
                            default:
                                throw new NotImplementedException();
                        }
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocCurrency" />
        public string DocCurrency
        {
            get => docCurrency;
            set
            {
                if (value != docCurrency)
                {
                    if (bravovo != null)
                    {
                        // With a client the code is checked against OCRN, so an unknown code
                        // becomes null and the document ends up with no currency and a rate of 0.
                        value = bravovo.ReadScalar(@"SELECT CurrCode FROM OCRN WHERE CurrCode = @currCode",
                            new[] {"@currCode"}, new object[] {value})?.ToString();
                        // These two inventory types reject anything but the local currency, and
                        // they do so before any field changes.
                        if (new[]
                            {BoObjectTypes.oInventoryGenEntry, BoObjectTypes.oInventoryGenExit}.Contains(objType
                            ) && value != bravovo.LocalCurrency)
                            throw new ApplicationException(
                                "Can't create Goods Receipt or Goods Issue with foreign or system currency.");
                        // ocur keeps the old code so it can be restored if the rate lookup throws.
                        var ocur = docCurrency;
                        docCurrency = value;
                        NotifyPropertyChanged();
                        try
                        {
                            // Uses the same rate rule as DocDate: 0 for no currency, 1 for the
                            // local currency, and RttGet on the document date or today otherwise.
                            DocRate = !string.IsNullOrEmpty(docCurrency) ? 
                                bravovo.LocalCurrency != docCurrency ? bravovo.RttGet(docCurrency, docDate ?? DateTime.Now) : 1 : 0;
                        }
                        catch
                        {
                            // On a failed rate lookup the previous currency is restored and
                            // announced before the exception propagates, leaving DocRate
                            // unchanged.
                            docCurrency = ocur;
                            NotifyPropertyChanged();
                            throw;
                        }
                        // Listeners of TotalDiscount are told to refresh after a successful
                        // currency change.
                        NotifyPropertyChanged(@"TotalDiscount");
                    }
                    else
                    {
                        // Without a client the code is stored unchecked and no rate is computed.
                        docCurrency = value;
                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocRate" />
        public decimal DocRate
        {
            get => docRate;
            set
            {
                // Assigning the same rate does nothing; without a client only the value and its
                // notification change.
                if (value != docRate)
                {
                    docRate = value;
                    NotifyPropertyChanged();

                    // Lines in the document currency receive the new rate through their Rate
                    // property. A line whose rate already matches, and every line in another
                    // currency, gets UpdateTotalDC called instead.
                    if (bravovo != null)
                        foreach (var l in Lines)
                            if (l.Currency == docCurrency)
                                if (l.Rate != docRate)
                                    l.Rate = docRate;
                                else
                                {
                                    l.UpdateTotalDC();
                                }
                            else
                            {
                                l.UpdateTotalDC();
                            }
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.CardCode" />
        public string CardCode
        {
            get => cardCode;
            set
            {
                // Null is stored as an empty string, so clearing the card with null or with ""
                // counts as the same value.
                if (value is null)
                    value = "";

                if (cardCode != value)
                {
                    cardCode = value;
                    NotifyPropertyChanged();
                    if (bravovo != null)
                    {
                        // Reads the card's name, LicTradNum, payment group and sales person (-1
                        // when null), the contact whose name matches the card's CntctPrsn (0 when
                        // none), the company's CmpnyAddrF and the default bill-to and ship-to
                        // codes. Two address blocks come from CRD1: each joins the non-null
                        // Street, ZipCode, City, County, State and Country, each followed by
                        // CHAR(13). A row with only Street and City gives Street, CR, City, CR.
                        var r = bravovo.ReadRow(
                            @"SELECT CardName, LicTradNum, ISNULL(GroupNum, -1) AS GroupNum, ISNULL(SlpCode, -1) AS SlpCode, ISNULL((SELECT CntctCode FROM OCPR T1 WHERE T1.CardCode = T0.CardCode AND T1.Name = T0.CntctPrsn), 0) AS CntctCode, (SELECT CmpnyAddrF FROM OADM) AS CmpnyAddrF, BillToDef, ShipToDef, (SELECT CASE WHEN Street IS NULL THEN '' ELSE Street + CHAR(13) END + CASE WHEN ZipCode IS NULL THEN '' ELSE ZipCode + CHAR(13) END + CASE WHEN City IS NULL THEN '' ELSE City + CHAR(13) END + CASE WHEN County IS NULL THEN '' ELSE County + CHAR(13) END + CASE WHEN [State] IS NULL THEN '' ELSE [State] + CHAR(13) END + CASE WHEN Country IS NULL THEN '' ELSE Country + CHAR(13) END FROM CRD1 T1 WHERE T1.AdresType = 'B' AND T1.CardCode = T0.CardCode AND T1.Address = T0.BillToDef) AS PayTo, (SELECT CASE WHEN Street IS NULL THEN '' ELSE Street + CHAR(13) END + CASE WHEN ZipCode IS NULL THEN '' ELSE ZipCode + CHAR(13) END + CASE WHEN City IS NULL THEN '' ELSE City + CHAR(13) END + CASE WHEN County IS NULL THEN '' ELSE County + CHAR(13) END + CASE WHEN [State] IS NULL THEN '' ELSE [State] + CHAR(13) END + CASE WHEN Country IS NULL THEN '' ELSE Country + CHAR(13) END FROM CRD1 T1 WHERE T1.AdresType = 'S' AND T1.CardCode = T0.CardCode AND T1.Address = T0.ShipToDef) AS ShipTo FROM OCRD T0 WHERE CardCode = @cardCode",
                            new[] {"@cardCode"}, new object[] {cardCode});
                        // Fields are set through their properties so each one raises its change;
                        // PaymentGroupCode also recomputes the due date. When no card row is
                        // found, r is null and the name, tax id, group, sales person and contact
                        // become null, null, -1, -1 and 0.
                        CardName = r?["CardName"]?.ToString();
                        FederalTaxID = r?["LicTradNum"]?.ToString();
                        // The fallback is boxed as a short, so the unboxing cast to short also
                        // succeeds when r is null.
                        PaymentGroupCode = (short) (r?["GroupNum"] ?? (short) -1);
                        SalesPersonCode = (int) (r?["SlpCode"] ?? -1);
                        ContactPersonCode = (int) (r?["CntctCode"] ?? 0);
                        // The currency is taken from the card only when the document has none, so
                        // a currency already chosen survives a change of card.
                        if (string.IsNullOrEmpty(DocCurrency))
                            CurrencyType = CurrencyTypeEnum.BP;
                        // For purchase types, Address2 receives the company's own address,
                        // PayToCode the card's default bill-to code and Address its pay-to block;
                        // ShipToCode is left alone.
                        if (new[]
                            {
                                BoObjectTypes.oPurchaseCreditNotes, BoObjectTypes.oPurchaseDeliveryNotes,
                                BoObjectTypes.oPurchaseDownPayments, BoObjectTypes.oPurchaseInvoices,
                                BoObjectTypes.oPurchaseOrders, BoObjectTypes.oPurchaseQuotations,
                                BoObjectTypes.oPurchaseRequest, BoObjectTypes.oPurchaseReturns,
                                BoObjectTypes.oPurchaseTaxInvoice
                            }.Contains(ObjType))
                        {
                            Address2 = r?["CmpnyAddrF"]?.ToString();
                            PayToCode = r?["BillToDef"]?.ToString();
                            Address = r?["PayTo"]?.ToString();
                        }
                        else if (new[]
                            {
                                BoObjectTypes.oCreditNotes, BoObjectTypes.oDeliveryNotes,
                                BoObjectTypes.oDownPayments, BoObjectTypes.oInvoices, BoObjectTypes.oOrders,
                                BoObjectTypes.oQuotations, BoObjectTypes.oReturns, BoObjectTypes.oSalesTaxInvoice
                            }.Contains(ObjType))
                        {
                            // For sales types, the card's ship-to code and block go to ShipToCode
                            // and Address2, and the bill-to code and block go to PayToCode and
                            // Address. Object types in neither list keep their address fields
                            // unchanged.
                            ShipToCode = r?["ShipToDef"]?.ToString();
                            Address2 = r?["ShipTo"]?.ToString();
                            PayToCode = r?["BillToDef"]?.ToString();
                            Address = r?["PayTo"]?.ToString();
                        }
                    }
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.CardName" />
        public string CardName
        {
            get => cardName;
            set
            {
                if (value != cardName)
                {
                    cardName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.FederalTaxID" />
        public string FederalTaxID
        {
            get => federalTaxID;
            set
            {
                if (value != federalTaxID)
                {
                    federalTaxID = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.ContactPersonCode" />
        public int ContactPersonCode
        {
            get => contactPersonCode;
            set
            {
                if (value != contactPersonCode)
                {
                    contactPersonCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.JournalMemo" />
        public string JournalMemo
        {
            get => journalMemo;
            set
            {
                if (value != journalMemo)
                {
                    journalMemo = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.NumAtCard" />
        public string NumAtCard
        {
            get => numAtCard;
            set
            {
                if (value != numAtCard)
                {
                    numAtCard = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.SalesPersonCode" />
        public int SalesPersonCode
        {
            get => salesPersonCode;
            set
            {
                if (value != salesPersonCode)
                {
                    salesPersonCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocumentsOwner" />
        public int DocumentsOwner
        {
            get => documentsOwner;
            set
            {
                if (value != documentsOwner)
                {
                    // Zero is stored as -1, the value that also serves as the default when no
                    // owner is set. For example, 0 becomes -1 and 7 stays 7.
                    documentsOwner = value == 0 ? -1 : value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.Comments" />
        public string Comments
        {
            get => comments;
            set
            {
                if (value != comments)
                {
                    comments = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.BillToDef" />
        public string Address
        {
            get => address;
            set
            {
                if (value != address)
                {
                    address = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.ShipToDef" />
        public string Address2
        {
            get => address2;
            set
            {
                if (value != address2)
                {
                    address2 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.BillToDef" />
        public string PayToCode
        {
            get => payToCode;
            set
            {
                if (value != payToCode)
                {
                    payToCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.ShipToDef" />
        public string ShipToCode
        {
            get => shipToCode;
            set
            {
                if (value != shipToCode)
                {
                    shipToCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.PaymentGroupCode" />
        public short PaymentGroupCode
        {
            get => paymentGroupCode;
            set
            {
                if (value != paymentGroupCode)
                {
                    paymentGroupCode = value;
                    NotifyPropertyChanged();
                    // With a client, the due date is recomputed from the new group's extra months
                    // and days.
                    if (bravovo != null)
                        UpdateDueDate();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.PaymentMethod" />
        public string PaymentMethod
        {
            get => paymentMethod;
            set
            {
                if (value != paymentMethod)
                {
                    paymentMethod = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocTotal" />
        public decimal SubTotal => lines.Sum(line => line.LineTotalDC);

        /// <inheritdoc cref="Sb1Document.DocTotal" />
        public decimal VatSum => Math.Round(lines.Sum(line => line.VatSum) + Expenses.Sum(line => line.TaxSum), 2, MidpointRounding.AwayFromZero);

        /// <inheritdoc cref="Sb1Document.DiscountPercent" />
        public decimal DiscountPercent
        {
            get => discountPercent;
            set
            {
                if (value != discountPercent)
                {
                    // The percent keeps six decimals, rounded away from zero; for example,
                    // 12.3456789 becomes 12.345679.
                    discountPercent = Math.Round(value, 6, MidpointRounding.AwayFromZero);
                    var q = SubTotal;
                    // After the percent is stored, totalDiscount is SubTotal minus the lines'
                    // PriceBefVAT summed and rounded to cents. With SubTotal 200 and lines summing
                    // to 180 it becomes 20. The field is written directly so the TotalDiscount
                    // setter does not derive the percent back from it.
                    totalDiscount = q - Math.Round(lines.Sum(line => line.PriceBefVAT), 2, MidpointRounding.AwayFromZero);
                    
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(@"TotalDiscount");
                    NotifyPropertyChanged(@"VatSum");
                    NotifyPropertyChanged(@"DocTotal");
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.TotalDiscount" />
        public decimal TotalDiscount
        {
            get => totalDiscount;
            set
            {
                // There is no change check: every assignment rounds to cents and recomputes the
                // percent. The percent field is written directly, because DiscountPercent's setter
                // would otherwise derive totalDiscount again.
                totalDiscount = Math.Round(value, 2, MidpointRounding.AwayFromZero);

                var q = SubTotal;
                // The percent is the discount's share of SubTotal, kept to six decimals; 25 on 200
                // gives 12.5, and 10 on 30 gives 33.333333. A zero SubTotal gives 0 instead of
                // dividing.
                discountPercent = q != 0 ? Math.Round(totalDiscount * 100 / q, 6, MidpointRounding.AwayFromZero) : 0;

                NotifyPropertyChanged();
                NotifyPropertyChanged(@"DiscountPercent");
                NotifyPropertyChanged(@"VatSum");
                NotifyPropertyChanged(@"DocTotal");
            }
        }

        /// <inheritdoc cref="DocumentAdditionalExpense.LineTotal" />
        public decimal TotalExpenses
        {
            // Summed from the expense lines on every read, without rounding; the result feeds
            // DocTotal.
            get => expenses.Sum(expense => expense.LineTotal);
        }

        public decimal RoundingDiffAmount
        {
            get => roundingDiffAmount;
            set
            {
                // Rounded to cents away from zero before comparing, so 0.125 is stored as 0.13 and
                // 0.121 as 0.12.
                value = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                if (value != roundingDiffAmount)
                {
                    roundingDiffAmount = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(@"DocTotal");
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.DocTotal" />
        public decimal DocTotal
        {
            // Recomputed on every read; VatSum is the line VAT plus the expense tax, rounded to
            // cents. For example, SubTotal 200, VatSum 38, expenses 10, rounding 0 and
            // TotalDiscount 20 give 228.
            get => SubTotal + VatSum + TotalExpenses + roundingDiffAmount
                - TotalDiscount;
            set
            {
                value = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                // The target is rounded and then compared with the computed total, so reassigning
                // the total already shown does nothing.
                if (value != DocTotal)
                {
                    var q = SubTotal;
                    if (0 != q)
                        discountPercent = Math.Round(100 - ((100 * (value - TotalExpenses - Math.Round(Expenses.Sum(line => line.TaxSum), 2, MidpointRounding.AwayFromZero) - roundingDiffAmount)) / (q + Math.Round(lines.Sum(line => line.TotalVAT), 2, MidpointRounding.AwayFromZero))), 6, MidpointRounding.AwayFromZero);
                    // The discount takes up whatever remains between the undiscounted sum and the
                    // target, with VatSum read after the percent changed. Continuing the example
                    // with VatSum 40: 200 + 40 + 0 + 0 - 216 gives 24.
                    totalDiscount = q + VatSum + TotalExpenses + roundingDiffAmount - value;

                    NotifyPropertyChanged(@"DiscountPercent");
                    NotifyPropertyChanged(@"TotalDiscount");
                    NotifyPropertyChanged(@"VatSum");
                    NotifyPropertyChanged(@"DocTotal");
                }
            }
        }

        /// <inheritdoc cref="Sb1Document.ApplyTaxOnFirstInstallment" />
        public BoYesNoEnum ApplyTaxOnFirstInstallment
        {
            get => applyTaxOnFirstInstallment;
            set
            {
                if (value != applyTaxOnFirstInstallment)
                {
                    applyTaxOnFirstInstallment = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <inheritdoc cref="Document.Lines" />
        public DocumentLines Lines => lines;

        /// <inheritdoc cref="Document.Expenses" />
        public DocumentAdditionalExpenses Expenses => expenses;

        /// <inheritdoc cref="Document.Installments" />
        public Installments Installments => installments;

        /// <inheritdoc cref="Sb1Document.AttachmentsGet()" />
        public Attachments Attachments => attachments;

        /// <summary>
        /// A serialized query text, kept with the document and not read elsewhere in this class.
        /// </summary>
        [DataMember]
        public string ArSqlQuery { get; set; }

        public string ResolveQuery(string query)
        {
            // Replaces each "$[OwnerCode]" token with the owner number, so an unset owner inserts
            // "-1". The query must not be null, since Replace is called on it.
            query = query.Replace("$[OwnerCode]", documentsOwner.ToString());
            return query;
        }

        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
        {
            // Re-raises a user field's change under that field's own name, so listeners bound to
            // the document see user fields as document properties.
            NotifyPropertyChanged(args.PropertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event LineChangedEventHandler<DocumentLine> LineChanged;

        /// <summary>
        /// Virtual so subclasses can intercept every change; protected internal so code in the same
        /// assembly can raise document changes.
        /// </summary>
        protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Protected internal so code in the same assembly can raise line changes on the document's
        /// LineChanged event.
        /// </summary>
        protected internal void OnLineChanged(LineChangedEventArgs<DocumentLine> args)
        {
            LineChanged?.Invoke(this, args);
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters call this without
        /// arguments; dependent properties are raised by passing their names explicitly.
        /// </summary>
        protected virtual void NotifyPropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Indexed by the integer value of documentSubType to get the DocSubType code used in every
        /// series query, so an entry's position is what ties it to a subtype.
        /// </summary>
        protected static readonly string[] subTypes = {@"--", @"IE", @"DN", @"IB", @"EB", @"DM", @"IX"};

        protected static readonly Dictionary<string, DocumentAuthorizationStatusEnum> autStatusEnum =
            new Dictionary<string, DocumentAuthorizationStatusEnum>
            {
                {@"-", DocumentAuthorizationStatusEnum.dasWithout},
                {@"W", DocumentAuthorizationStatusEnum.dasPending},
                {@"Y", DocumentAuthorizationStatusEnum.dasApproved},
                {@"N", DocumentAuthorizationStatusEnum.dasRejected},
                {@"P", DocumentAuthorizationStatusEnum.dasGenerated},
                {@"A", DocumentAuthorizationStatusEnum.dasGeneratedbyAuthorizer},
                {@"C", DocumentAuthorizationStatusEnum.dasCancelled}
            };
    }
}
