using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BRAVOVO.Client.Models;
using TelviTix;


namespace BRAVOVO.Client
{
    /// <summary>
    /// SAP Business One Journal entry SAPbobsCOM.Journal.Lines representation, created by SAP SQL 
    /// </summary>
    [DataContract]
    public class JournalEntryLine : INotifyPropertyChanged
    {
        /// <summary>
        /// Journal entry <see cref="JournalEntry"/> instance, in which the instance is located.
        /// </summary>
        protected JournalEntry jdt;

        /// <summary>
        /// Account_Code (from OACT).
        /// </summary>
        [DataMember]
        protected string accountCode;

        /// <summary>
        /// Ref3Line.
        /// </summary>
        [DataMember]
        protected string additionalReference;

        /// <summary>
        /// Basic sum (in card currency BASECAD for transactions in foreign currencies).
        /// </summary>
        [DataMember]
        protected decimal? baseSum;

        /// <summary>
        /// PayBlckRef.
        /// </summary>
        [DataMember]
        protected int? blockReason;



        /// <summary>
        /// Branch ID (in BPLID).
        /// </summary>
        [DataMember]
        protected int? bplID;

        /// <summary>
        /// Branch Name (in BPLName).
        /// </summary>
        [DataMember]
        protected string bplName;



        /// <summary>
        /// CheckAbs.
        /// </summary>
        [DataMember]
        protected int? checkAbs;

        /// <summary>
        /// Offsetting G/L account.
        /// </summary>
        [DataMember]
        protected string contraAccount;

        /// <summary>
        /// G/L Account Code (usually the same as Account).
        /// </summary>
        [DataMember]
        protected string controlAccount;

        /// <summary>
        /// ProfitCode.
        /// </summary>
        [DataMember]
        protected string costingCode;

        /// <summary>
        /// OcrCode2.
        /// </summary>
        [DataMember]
        protected string costingCode2;

        /// <summary>
        /// OcrCode3.
        /// </summary>
        [DataMember]
        protected string costingCode3;

        /// <summary>
        /// OcrCode4.
        /// </summary>
        [DataMember]
        protected string costingCode4;

        /// <summary>
        /// OcrCode5.
        /// </summary>
        [DataMember]
        protected string costingCode5;


        /// <summary>
        /// Credit amount. For transactions in foreign currencies, contains the amount in the local currency. 
        /// The value is updated based on the <c>SYSCred</c> rate.
        /// </summary>
        [DataMember]
        protected decimal? credit;

        /// <summary>
        /// Credit amount in local currency.
        /// </summary>
        [DataMember]
        protected decimal? creditSys;



        /// <summary>
        /// Debit amount. For transactions in foreign currencies, contains the amount in the local currency. 
        /// The value is updated based on the <c>SYSDebit</c> rate.
        /// </summary>
        [DataMember]
        protected decimal? debit;

        /// <summary>
        ///  Debit amount in local currency.
        /// </summary>
        [DataMember]
        protected decimal? debitSys;

        /// <summary>
        /// Stores whether the instance has local changes to the data.
        /// </summary>
        [DataMember]
        protected bool dirty;

        /// <summary>
        /// Document array (in DocArr).
        /// </summary>
        [DataMember]
        protected short? documentArray;

        /// <summary>
        /// Document line (in DocLine).
        /// </summary>
        [DataMember]
        protected int? documentLine;

        /// <summary>
        /// The due date of the transaction (for Debit/Credit lines).
        /// </summary>
        [DataMember]
        protected DateTime? dueDate;





        /// <summary>
        /// Line equalization tax amount (in EquVatSum).
        /// </summary>
        [DataMember]
        protected decimal? equalizationTaxAmount;

        /// <summary>
        /// ExTransId.
        /// </summary>
        [DataMember]
        protected int? exposedTransNumber;








        /// <summary>
        /// FC Credit.
        /// </summary>
        [DataMember]
        protected decimal? fcCredit;

        /// <summary>
        /// FC Currency.
        /// </summary>
        [DataMember]
        protected string fcCurrency;

        /// <summary>
        /// FC Debit.
        /// </summary>
        [DataMember]
        protected decimal? fcDebit;

        /// <summary>
        /// LicTradNum.
        /// </summary>
        [DataMember]
        protected string federalTaxID;

        /// <summary>
        /// GrossValue.
        /// </summary>
        [DataMember]
        protected decimal? grossValue;


        /// <summary>
        /// Line_ID in database.
        /// </summary>
        [DataMember]
        protected int line_ID = -1;

        /// <summary>
        /// Line memo (in LineMemo).
        /// </summary>
        [DataMember]
        protected string lineMemo;






        /// <summary>
        /// Payment block (in PayBlock).
        /// </summary>
        [DataMember]
        protected BoYesNoEnum? paymentBlock;

        /// <summary>
        /// Payment ordered (in Ordered).
        /// </summary>
        [DataMember]
        protected BoYesNoEnum? paymentOrdered;







        /// <summary>
        /// The Project code (in Project).
        /// </summary>
        [DataMember]
        protected string projectCode;

        /// <summary>
        /// Reference1 (in Ref1).
        /// </summary>
        [DataMember]
        protected string reference1;

        /// <summary>
        /// Reference2 (in Ref2).
        /// </summary>
        [DataMember]
        protected string reference2;







        /// <summary>
        /// BP's Name (in ShortName).
        /// </summary>
        [DataMember]
        protected string shortName;


        /// <summary>
        /// Basic sum in system currency (in SYSBaseSum).
        /// </summary>
        [DataMember]
        protected decimal? systemBaseAmount;

        /// <summary>
        /// SYSEquSum.
        /// </summary>
        [DataMember]
        protected decimal? systemEqualizationTaxAmount;

        /// <summary>
        /// SYSTVat.
        /// </summary>
        [DataMember]
        protected decimal? systemTotalTax;

        /// <summary>
        /// System VAT amount (in SYSVatSum).
        /// </summary>
        [DataMember]
        protected decimal? systemVatAmount;


        /// <summary>
        /// Tax code (in TaxCode, from OSTC).
        /// </summary>
        [DataMember]
        protected string taxCode;

        /// <summary>
        /// Tax Date (in TaxDate).
        /// </summary>
        [DataMember]
        protected DateTime? taxDate;

        /// <summary>
        /// Tax Group (in VatGroup).
        /// </summary>
        [DataMember]
        protected string taxGroup;

        /// <summary>
        /// Tax Post Account (in TaxPostAcc).
        /// </summary>
        [DataMember]
        protected BoTaxPostAccEnum? taxPostAccount;

        /// <summary>
        /// TotalVat.
        /// </summary>
        [DataMember]
        protected decimal? totalTax;

        /// <summary>
        /// User field set of this instance.
        /// </summary>
        protected UserFields userFields;







        /// <summary>
        /// VAT amount (in VatAmount).
        /// </summary>
        [DataMember]
        protected decimal? vatAmount;

        /// <summary>
        /// VAT Date (in VatDate).
        /// </summary>
        [DataMember]
        protected DateTime? vatDate;

        /// <summary>
        /// VatLine.
        /// </summary>
        [DataMember]
        protected BoYesNoEnum? vatLine;

        /// <summary>
        /// VatRegNum.
        /// </summary>
        [DataMember]
        protected string vatRegNum;

        /// <summary>
        /// WTLiable.
        /// </summary>
        [DataMember]
        protected BoYesNoEnum? wtLiable;

        /// <summary>
        /// WTRow.
        /// </summary>
        [DataMember]
        protected BoYesNoEnum? wtRow;




        /// <summary>
        /// Whether the instance is loaded fully from database.
        /// </summary>
        [DataMember]
        protected bool loaded;







        /// <summary>
        /// Tax post account value mappings loaded from 
        /// <see href="https://help.sap.com/doc/7565871776b847368365435b384cf3b3/10.0/en-US/SAP_ExternalRelease_SDK_API/SAPbobsCOM~TaxPostAccEnum~EN.html">SAP help</see>.
        /// </summary>
        protected static readonly Dictionary<string, BoTaxPostAccEnum> taxPostAccounts = new Dictionary<string, BoTaxPostAccEnum> {
            { "N", BoTaxPostAccEnum.tpa_Default },
            { "P", BoTaxPostAccEnum.tpa_SalesTaxAccount },
            { "R", BoTaxPostAccEnum.tpa_PurchaseTaxAccount }
        };

        /// <summary>
        /// YESNO string value mappings loaded from 
        /// <see href="https://help.sap.com/doc/7565871776b847368365435b384cf3b3/10.0/en-US/SAP_ExternalRelease_SDK_API/SAPbobsCOM~BoYesNoEnum~EN.html">SAP help</see>.
        /// </summary>
        protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum> {
            { "Y", BoYesNoEnum.tYES },
            { "N", BoYesNoEnum.tNO }
        };






        /// <summary>
        /// Standard parameterless constructor, to be used with (de)serialization.
        /// </summary>
        public JournalEntryLine() { }

        /// <summary>
        /// Deserialization callback, hooks up UserFields change notifications.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            // Event subscriptions are not part of the serialized data. Attaching the forwarding
            // handler here makes user field edits raise PropertyChanged on this line again after
            // deserialization.
            if (userFields != null)
                userFields.PropertyChanged += UserFields_PropertyChanged;
        }



        /// <summary>
        /// Database constructor.
        /// </summary>
        /// <param name="jdt">Journal entry <see cref="JournalEntry"/> instance, in which the instance is located.</param>
        /// <param name="line_ID">Line_ID in database.</param>
        public JournalEntryLine(JournalEntry jdt, int line_ID)
        {
            // The journal entry must be assigned before Load, because Load reads the connection
            // and JdtNum from it. With a null entry or connection, Load does nothing and the
            // fields stay at their defaults.
            this.jdt = jdt;
            this.line_ID = line_ID;
            Load(false, false);
        }

        /// <summary>
        /// Right object constructor.
        /// </summary>
        /// <param name="line_ID">Line_ID in database.</param>
        protected internal JournalEntryLine(int line_ID)
        {
            // No journal entry is known here, so nothing is loaded. The line stays marked as not
            // loaded, and assigning Jdt later performs the load.
            this.line_ID = line_ID;
        }

        /// <summary>
        /// Data constructor.
        /// </summary>
        /// <param name="jdt">Journal entry <see cref="JournalEntry"/> instance, in which the instance is located.</param>
        /// <param name="properties">Property list from database.</param>
        protected internal JournalEntryLine(JournalEntry jdt, Dictionary<string, object> properties)
        {
            this.jdt = jdt;
            // Loading from supplied properties marks the line as loaded, so a later Jdt assignment
            // does not query the row again. User fields are left to the lazy getter.
            this.Load(properties, null, false);
        }

        /// <summary>
        /// Journal entry <see cref="JournalEntry"/> instance, in which the instance is located.
        /// </summary>
        protected internal JournalEntry Jdt
        {
            get { return jdt; }
            set
            {
                jdt = value;
                // Reassigning the entry reloads only a line that is not loaded yet. A loaded line
                // keeps its values, and a new line gets user field definitions when it has none.
                Load(false, false);
            }
        }

        /// <summary>
        /// Loads data from database.
        /// </summary>
        /// <param name="properties">Property list from database.</param>
        /// <param name="userFields">Set of User Fields for this instance.</param>
        /// <param name="copy">Whether this should be considered a copy.</param>
        protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
        {
            // Every key read here must appear in the SELECT in Load(bool, bool). The dictionary
            // indexer throws KeyNotFoundException for a missing column. This method writes fields
            // directly, so it raises no change notifications and leaves dirty untouched.
            accountCode = properties["Account"].ConvertValue<string>();
            // The control account is not read from its own column. It always starts equal to the
            // account code and is only changed afterwards through ControlAccount.
            controlAccount = accountCode;
            additionalReference = properties["Ref3Line"].ConvertValue<string>();
            baseSum = properties["BaseSum"].ConvertValue<decimal?>();
            blockReason = properties["PayBlckRef"].ConvertValue<int?>();
            this.bplID = properties["BPLID"].ConvertValue<int?>();
            // When copying, BPLName, CheckAbs, DocArr, DocLine, EquVatSum, Ordered, SYSEquSum,
            // SYSTVat, TotalVat and VatRegNum are not taken over. Those fields keep whatever this
            // instance already held, which is the default on a freshly constructed line.
            if (!copy)
            {
                this.bplName = properties["BPLName"].ConvertValue<string>();
                // CheckAbs is converted as a non-nullable int, unlike the other numeric fields.
                checkAbs = properties["CheckAbs"].ConvertValue<int>();
            }
            contraAccount = properties["ContraAct"].ConvertValue<string>();
            costingCode = properties["ProfitCode"].ConvertValue<string>();
            costingCode2 = properties["OcrCode2"].ConvertValue<string>();
            costingCode3 = properties["OcrCode3"].ConvertValue<string>();
            costingCode4 = properties["OcrCode4"].ConvertValue<string>();
            costingCode5 = properties["OcrCode5"].ConvertValue<string>();
            credit = properties["Credit"].ConvertValue<decimal?>();
            creditSys = properties["SYSCred"].ConvertValue<decimal?>();
            debit = properties["Debit"].ConvertValue<decimal?>();
            debitSys = properties["SYSDeb"].ConvertValue<decimal?>();
            if (!copy)
            {
                documentArray = properties["DocArr"].ConvertValue<short?>();
                documentLine = properties["DocLine"].ConvertValue<int?>();
            }
            dueDate = properties["DueDate"].ConvertValue<DateTime?>();
            if (!copy)
                equalizationTaxAmount = properties["EquVatSum"].ConvertValue<decimal?>();
            exposedTransNumber = properties["ExTransId"].ConvertValue<int?>();
            fcCredit = properties["FCCredit"].ConvertValue<decimal?>();
            fcCurrency = properties["FCCurrency"].ConvertValue<string>();
            fcDebit = properties["FCDebit"].ConvertValue<decimal?>();
            federalTaxID = properties["LicTradNum"].ConvertValue<string>();
            grossValue = properties["GrossValue"].ConvertValue<decimal?>();
            lineMemo = properties["LineMemo"].ConvertValue<string>();
            // Stored Y/N codes are translated through the yesNoEnum table rather than parsed by
            // name.
            paymentBlock = properties["PayBlock"].ConvertValue(yesNoEnum);
            if (!copy)
                paymentOrdered = properties["Ordered"].ConvertValue(yesNoEnum);
            projectCode = properties["Project"].ConvertValue<string>();
            reference1 = properties["Ref1"].ConvertValue<string>();
            reference2 = properties["Ref2"].ConvertValue<string>();
            shortName = properties["ShortName"].ConvertValue<string>();
            systemBaseAmount = properties["SYSBaseSum"].ConvertValue<decimal?>();
            if (!copy)
            {
                systemEqualizationTaxAmount = properties["SYSEquSum"].ConvertValue<decimal?>();
                systemTotalTax = properties["SYSTVat"].ConvertValue<decimal?>();
            }
            systemVatAmount = properties["SYSVatSum"].ConvertValue<decimal?>();
            this.taxCode = properties["TaxCode"].ConvertValue<string>();
            this.taxDate = properties["TaxDate"].ConvertValue<DateTime?>();
            taxGroup = properties["VatGroup"].ConvertValue<string>();
            // Stored codes N, P and R are mapped through taxPostAccounts to the enum values.
            this.taxPostAccount = properties["TaxPostAcc"].ConvertValue(taxPostAccounts);
            if (!copy)
                totalTax = properties["TotalVat"].ConvertValue<decimal?>();
            // A user field set is passed only when copying. On a normal load it is null and the
            // existing set is kept, so the line's user fields are read lazily by the UserFields
            // getter.
            if (userFields != null)
                UserFields = new UserFields(userFields);
            vatAmount = properties["VatAmount"].ConvertValue<decimal?>();
            vatDate = properties["VatDate"].ConvertValue<DateTime?>();
            vatLine = properties["VatLine"].ConvertValue(yesNoEnum);
            if (!copy)
                vatRegNum = properties["VatRegNum"].ConvertValue<string>();
            wtLiable = properties["WTLiable"].ConvertValue(yesNoEnum);
            wtRow = properties["WTLine"].ConvertValue(yesNoEnum);
            // A copy stays marked as not loaded. When the detached copy is later given a journal
            // entry, Load(false, false) runs again; with Line_ID still -1 it only fills user field
            // definitions when the set is empty, so the copied values are kept.
            loaded = !copy;
        }

        /// <summary>
        /// Loads data from database.
        /// </summary>
        /// <param name="force">Whether to load data even if the object claims to have all necessary data.</param>
        /// <param name="copy">Whether the loading is being done in the context of copying.</param>
        protected bool Load(bool force, bool copy)
        {
            // This returns false without touching the database when the line is already loaded and
            // force is false, or when there is no journal entry or no connection. Copy relies on
            // that false result to detect failure.
            if ((!loaded || force) && jdt?.BRAVOVO != null)
            {
                // A Line_ID of -1 marks a line that does not exist in JDT1 yet. It is the field's
                // initial value and the value Copy leaves behind.
                if (line_ID > -1)
                {
                    // Line_ID and TransId are bound as parameters rather than concatenated into
                    // the text. The column list must stay in step with the keys read in
                    // Load(properties, userFields, copy).
                    string query = "SELECT Account, Ref3Line, BaseSum, PayBlckRef, BPLID, BPLName, CheckAbs, ContraAct, " +
                        "ProfitCode, OcrCode2, OcrCode3, OcrCode4, OcrCode5, Credit, SYSCred, Debit, SYSDeb, DocArr, DocLine, DueDate, EquVatSum, ExTransId, FCCredit, FCCurrency, FCDebit, LicTradNum, " +
                        "GrossValue, LineMemo, PayBlock, Ordered, Project, Ref1, Ref2, ShortName, SYSBaseSum, SYSEquSum, SYSTVat, SYSVatSum, TaxCode, TaxDate, " +
                        "VatGroup, TaxPostAcc, TotalVat, VatAmount, VatDate, VatLine, VatRegNum, WTLiable, WTLine " +
                        "FROM JDT1 AS T0 WHERE T0.Line_ID = @line_ID AND T0.TransId = @transId";
                    var r = jdt.BRAVOVO.SapReadRow(query, new[] { "@line_ID", "@transId" }, new object[] { line_ID, jdt.JdtNum });
                    // User fields are fetched together with the row only in the copy case, because
                    // the copy is detached afterwards and could no longer read them lazily.
                    Load(r, copy ? jdt.BRAVOVO.UFDataRead("JDT1", new[] { "TransId", "Line_ID" }, new object[] { jdt.JdtNum, line_ID }) : null, copy);
                }
                else
                {
                    // For a new line, only the user field definitions are loaded, and only when no
                    // fields exist yet. This keeps values already set, for example the ones
                    // carried over by Copy.
                    if ((userFields?.Count ?? 0) == 0)
                        UserFields = new UserFields(jdt.BRAVOVO.UFDataGetDef("JDT1"));
                }
                // True is returned for new lines as well, even though no row was read.
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Copies data for this entry from an original entry and resets all properties to initial values.
        /// </summary>
        /// <param name="jdt">Journal entry to copy from.</param>
        /// <param name="line_ID">Line_ID of the line to copy.</param>
        public JournalEntryLine Copy(JournalEntry jdt, int line_ID)
        {
            // Journal entry and Line_ID are set only temporarily so Load can query the source row.
            // They are cleared afterwards, which makes this instance an unsaved line with Line_ID
            // -1.
            this.jdt = jdt;
            this.line_ID = line_ID;
            // Load is called without force, so Copy throws on an instance that is already loaded,
            // or when the entry or its connection is missing. In that case jdt and Line_ID remain
            // set to the source values.
            if (!Load(false, true))
                throw new InvalidOperationException();
            this.line_ID = -1;
            this.jdt = null;
            return this;
        }


        /// <summary>
        /// Clones a line but without the journal entry reference.
        /// </summary>
        /// <returns>Shallow copy of the line currently referenced (<see cref="MemberwiseClone"/>).</returns>
        public JournalEntryLine Clone() => (JournalEntryLine)MemberwiseClone();








        /// <summary>
        /// Account_Code (from OACT)
        /// </summary>
        public string AccountCode
        {
            get => accountCode;
            set
            {
                // Notification and the dirty flag happen only on an actual change, so assigning
                // the same value leaves the line clean. String comparison here is by value, and
                // for the nullable setters below null differs from 0.
                if (value != accountCode)
                {
                    accountCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Ref3Line
        /// </summary>
        public string AdditionalReference
        {
            get => additionalReference;
            set
            {
                if (value != additionalReference)
                {
                    additionalReference = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Basic sum (in card currency BASECAD for transactions in foreign currencies)
        /// </summary>
        public decimal? BaseSum
        {
            get => baseSum;
            set
            {
                if (value != baseSum)
                {
                    baseSum = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// PayBlckRef
        /// </summary>
        public int? BlockReason
        {
            get => blockReason;
            set
            {
                if (value != blockReason)
                {
                    blockReason = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Branch ID (in BPLID)
        /// </summary>
        public int? BPLID
        {
            get => bplID;
            set
            {
                if (value != bplID)
                {
                    bplID = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Branch Name (in BPLName)
        /// </summary>
        public string BPLName
        {
            // No setter exists; the branch name is set only by a non-copy load.
            get => bplName;
        }

        /// <summary>
        /// CheckAbs
        /// </summary>
        public int? CheckAbs
        {
            // No setter exists; CheckAbs is set only by a non-copy load.
            get => checkAbs;
        }

        /// <summary>
        /// Offsetting G/L account
        /// </summary>
        public string ContraAccount
        {
            get => contraAccount;
            set
            {
                if (value != contraAccount)
                {
                    contraAccount = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// G/L Account Code (usually the same as Account)
        /// </summary>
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

        /// <summary>
        /// Costing Code (in ProfitCode)
        /// </summary>
        public string CostingCode
        {
            get => costingCode;
            set
            {
                if (value != costingCode)
                {
                    costingCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Costing Code 2 (in OcrCode2)
        /// </summary>
        public string CostingCode2
        {
            get => costingCode2;
            set
            {
                if (value != costingCode2)
                {
                    costingCode2 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Costing Code 3 (in OcrCode3)
        /// </summary>
        public string CostingCode3
        {
            get => costingCode3;
            set
            {
                if (value != costingCode3)
                {
                    costingCode3 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Costing Code 4 (in OcrCode4)
        /// </summary>
        public string CostingCode4
        {
            get => costingCode4;
            set
            {
                if (value != costingCode4)
                {
                    costingCode4 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Costing Code 5 (in OcrCode5)
        /// </summary>
        public string CostingCode5
        {
            get => costingCode5;
            set
            {
                if (value != costingCode5)
                {
                    costingCode5 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Credit amount. For transactions in foreign currencies, contains the amount in the local currency. 
        /// The value is updated based on the <c>SYSCred</c> rate.
        /// </summary>
        public decimal? Credit
        {
            get => credit;
            set
            {
                if (value != credit)
                {
                    credit = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Credit amount in local currency.
        /// </summary>
        public decimal? CreditSys
        {
            get => creditSys;
            set
            {
                if (value != creditSys)
                {
                    creditSys = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Debit amount. For transactions in foreign currencies, contains the amount in the local currency. 
        /// The value is updated based on the <c>SYSDebit</c> rate.
        /// </summary>
        public decimal? Debit
        {
            get => debit;
            set
            {
                if (value != debit)
                {
                    debit = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        ///  Debit amount in local currency.
        /// </summary>
        public decimal? DebitSys
        {
            get => debitSys;
            set
            {
                if (value != debitSys)
                {
                    debitSys = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Document array (in DocArr)
        /// </summary>
        public int? DocumentArray => documentArray;

        /// <summary>
        /// Document line (in DocLine)
        /// </summary>
        public int? DocumentLine => documentLine;

        /// <summary>
        /// The due date of the transaction (for Debit/Credit lines)
        /// </summary>
        public DateTime? DueDate
        {
            get => dueDate;
            set
            {
                // The time of day is dropped before comparing, so setting the stored date again
                // with a different time raises no change and does not mark the line dirty.
                value = value?.Date;
                if (dueDate != value)
                {
                    dueDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Line equalization tax amount (in EquVatSum)
        /// </summary>
        public decimal? EqualizationTaxAmount => equalizationTaxAmount;

        /// <summary>
        /// ExTransId
        /// </summary>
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





        /// <summary>
        /// FC Credit
        /// </summary>
        public decimal? FCCredit
        {
            get => fcCredit;
            set
            {
                if (value != fcCredit)
                {
                    fcCredit = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// FC Currency
        /// </summary>
        public string FCCurrency
        {
            get => fcCurrency; 
            set
            {
                if (value != fcCurrency)
                {
                    fcCurrency = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// FC Debit
        /// </summary>
        public decimal? FCDebit
        {
            get => fcDebit; 
            set
            {
                if (value != fcDebit)
                {
                    fcDebit = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// LicTradNum
        /// </summary>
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

        /// <summary>
        /// GrossValue
        /// </summary>
        public decimal? GrossValue
        {
            get => grossValue; 
            set
            {
                if (value != grossValue)
                {
                    grossValue = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Line_ID in database.
        /// </summary>
        public int Line_ID 
        { 
            get => line_ID;
            protected internal set
            {
                if (line_ID != value)
                {
                    // Line_ID can change only away from a negative value, which is how a new line
                    // receives its database ID. Any later change throws InvalidOperationException,
                    // and assigning the current value does nothing.
                    if (line_ID < 0)
                    {
                        line_ID = value;
                        // The forced reload overwrites local edits with the stored row and does
                        // not reset dirty. Without a journal entry and connection, nothing is
                        // loaded and the line stays marked as not loaded.
                        Load(true, false);
                    }
                    else
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Line memo (in LineMemo)
        /// </summary>
        public string LineMemo
        {
            get => lineMemo;
            set
            {
                if (value != lineMemo)
                {
                    lineMemo = value;
                    NotifyPropertyChanged();
                }
            }
        }






        /// <summary>
        /// Payment block (in PayBlock)
        /// </summary>
        public BoYesNoEnum? PaymentBlock
        {
            get => paymentBlock;
            set
            {
                if (value != paymentBlock)
                {
                    paymentBlock = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Payment ordered (in Ordered)
        /// </summary>
        public BoYesNoEnum? PaymentOrdered
        {
            get => paymentOrdered; 
            set
            {
                if (value != paymentOrdered)
                {
                    paymentOrdered = value;
                    NotifyPropertyChanged();
                }
            }
        }






        /// <summary>
        /// The Project code (in Project)
        /// </summary>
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

        /// <summary>
        /// Reference1 (in Ref1)
        /// </summary>
        public string Reference1
        {
            get => reference1; 
            set
            {
                if (value != reference1)
                {
                    reference1 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reference2 (in Ref2)
        /// </summary>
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






        /// <summary>
        /// BP's Name (in ShortName)
        /// </summary>
        public string ShortName
        {
            get => shortName; 
            set
            {
                if (value != shortName)
                {
                    shortName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Basic sum in system currency (in SYSBaseSum)
        /// </summary>
        public decimal? SystemBaseAmount
        {
            get => systemBaseAmount; 
            set
            {
                if (value != systemBaseAmount)
                {
                    systemBaseAmount = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// SYSEquSum
        /// </summary>
        public decimal? SystemEqualizationTaxAmount => systemEqualizationTaxAmount;

        /// <summary>
        /// SYSTVat
        /// </summary>
        public decimal? SystemTotalTax => systemTotalTax; 

        /// <summary>
        /// System VAT amount (in SYSVatSum)
        /// </summary>
        public decimal? SystemVatAmount
        {
            get => systemVatAmount; 
            set
            {
                if (value != systemVatAmount)
                {
                    systemVatAmount = value;
                    NotifyPropertyChanged();
                }
            }
        }






        /// <summary>
        /// Tax code (in TaxCode, from OSTC)
        /// </summary>
        public string TaxCode
        {
            get => taxCode; 
            set
            {
                if (value != taxCode)
                {
                    taxCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Tax Date (in TaxDate)
        /// </summary>
        public DateTime? TaxDate
        {
            get => taxDate; 
            set
            {
                // The time part is removed before comparing, as in DueDate.
                value = value?.Date;
                if (taxDate != value)
                {
                    taxDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Tax Group (in VatGroup)
        /// </summary>
        public string TaxGroup
        {
            get => taxGroup; 
            set
            {
                if (value != taxGroup)
                {
                    taxGroup = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Tax Post Account (in TaxPostAcc)
        /// </summary>
        public BoTaxPostAccEnum? TaxPostAccount
        {
            get => taxPostAccount;
            set
            {
                if (value != taxPostAccount)
                {
                    taxPostAccount = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// User field set for this instance.
        /// </summary>
        [DataMember]
        public UserFields UserFields
        {
            get
            {
                // The line's own database row is read on first access only when it has a Line_ID
                // and the entry has a connection; otherwise an empty set is created. The result is
                // assigned through the property so the change handler is attached. Because this
                // property is the serialized member, serializing an instance also reaches this
                // getter and can trigger that read.
                return userFields ?? (UserFields = (line_ID > -1 && jdt?.BRAVOVO != null) ? new UserFields(jdt.BRAVOVO.UFDataRead("JDT1", new[] { "TransId", "Line_ID" }, new object[] { jdt.JdtNum, line_ID })) : new UserFields());
            }
            protected set
            {
                userFields = value;
                // The value must not be null, since the handler is attached without a check.
                // Assigning a set does not itself raise PropertyChanged or set dirty.
                userFields.PropertyChanged += UserFields_PropertyChanged;
            }
        }

        /// <summary>
        /// TotalVat
        /// </summary>
        public decimal? TotalTax
        {
            get => totalTax; 
            set
            {
                if (value != totalTax)
                {
                    totalTax = value;
                    NotifyPropertyChanged();
                }
            }
        }







        /// <summary>
        /// VAT amount (in VatAmount)
        /// </summary>
        public decimal? VatAmount
        {
            get => vatAmount; 
            set
            {
                if (value != vatAmount)
                {
                    vatAmount = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// VAT Date (in VatDate)
        /// </summary>
        public DateTime? VatDate
        {
            get => vatDate; 
            set
            {
                // The time part is removed before comparing, as in DueDate.
                value = value?.Date;
                if (vatDate != value)
                {
                    vatDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// VatLine
        /// </summary>
        public BoYesNoEnum? VatLine
        {
            get => vatLine; 
            set
            {
                if (value != vatLine)
                {
                    vatLine = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// VatRegNum
        /// </summary>
        public string VATRegNum
        {
            get => vatRegNum; 
            set
            {
                if (value != vatRegNum)
                {
                    vatRegNum = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// WTLiable
        /// </summary>
        public BoYesNoEnum? WTLiable
        {
            get => wtLiable; 
            set
            {
                if (value != wtLiable)
                {
                    wtLiable = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// WTRow
        /// </summary>
        public BoYesNoEnum? WTRow
        {
            get => wtRow; 
            set
            {
                if (value != wtRow)
                {
                    wtRow = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Handler for event on property changes in <see cref="UserFields"/>.
        /// </summary>
        /// <param name="source">Sender of event.</param>
        /// <param name="args">Event args.</param>
        /// <remarks>Transfers the event by delegating another one with the same arguments.</remarks>
        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

        /// <summary>
        /// Event raised when properties are changed in a <c>JournalEntry</c> line.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handler called when properties are changed to signal the event of
        /// change and mark the data as dirty.
        /// </summary>
        /// <param name="propertyName">Name of the property thas has changed.</param>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Dirty is set before any handler runs, so listeners already observe the line as
            // changed. The line's own subscribers are notified first, then the journal entry
            // through OnLineChanged when the line belongs to one. User field changes arrive here
            // too, under the user field's property name.
            dirty = true;
            // The null-conditional invoke means nothing is raised when there are no subscribers,
            // but dirty is still set.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // A detached line, such as one returned by Copy, notifies only its own subscribers.
            jdt?.OnLineChanged(new LineChangedEventArgs<JournalEntryLine>(this, propertyName));
        }

    }
}
