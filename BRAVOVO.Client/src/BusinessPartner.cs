/*
 * Holds one business partner record as an object that can be serialized and that reports its
 * changes, talking to the record store through an INonTransactableSb1Client. A constructor given a
 * card code reads the row with SapReadRow, and Load maps each column into a field, turning
 * single-letter codes into enums through the static maps; a constructor given a row that was
 * already read skips that query. Each settable property raises PropertyChanged only when its value
 * really changes, and changes to user fields are passed on the same way. Addresses, contact
 * employees and user fields are built lazily on first read, which needs the client. Add, Update,
 * Duplicate and Remove hand the object or its card code to the client, while Copy fills an
 * instance that is not yet loaded from another record and then clears the code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

using TelviTix;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
  /// <summary>
  /// Only [DataMember] members are serialized, so the client handle is dropped and user fields
  /// travel through the UserFields property; that getter therefore runs during serialization and
  /// may build the collection at that point. The serializer creates instances without running
  /// constructors or field initializers, which is why OnDeserializedMethod re-links the child
  /// collections afterwards.
  /// </summary>
  [DataContract]
  public class BusinessPartner : DataContractSerializable<BusinessPartner>, INotifyPropertyChanged, ISupportsAttachments, ISupportsUserFields
  {
    #region Internal Variables
    /// <summary>
    /// Not a data member, so it is null after deserialization until the BRAVOVO property is assigned.
    /// Add, Update, Duplicate and Remove all call through it.
    /// </summary>
    protected INonTransactableSb1Client bravovo;

    /// <summary>
    /// BoYesNoEnum? flags are nullable, so a field can hold no value at all, which is distinct from
    /// tNO; Load fills them through the yesNoEnum map.
    /// </summary>
    [DataMember]
    protected BoYesNoEnum? acceptsEndorsedChecks;
    [DataMember]
    protected BoYesNoEnum? accrualCriteria;
    [DataMember]
    protected string additionalID;
    [DataMember]
    protected string address;
    /// <summary>
    /// Stays null until the Addresses getter builds it or Load rebuilds it on the copy path; after
    /// deserialization OnDeserializedMethod points its Crd back at this instance.
    /// </summary>
    [DataMember]
    protected BPAddresses addresses;
    [DataMember]
    protected BoYesNoEnum? affiliate;
    [DataMember]
    protected string aliasName;
    /// <summary>
    /// The initializer runs only for instances made by a constructor. Load replaces it with the
    /// collection that AtcGet returns for the row's AtcEntry, and a deserialized instance gets the
    /// serialized collection instead.
    /// </summary>
    [DataMember]
    protected Attachments attachments = new Attachments();
    [DataMember]
    protected AutomaticPostingEnum? automaticPosting;
    [DataMember]
    protected short? avarageLate;
    [DataMember]
    protected BoYesNoEnum? backOrder;
    [DataMember]
    protected string bankChargesAllocationCode;
    [DataMember]
    protected string bankCountry;
    [DataMember]
    protected string billofExchangeonCollection;
    [DataMember]
    protected string billToBuildingFloorRoom;
    [DataMember]
    protected string billtoDefault;
    [DataMember]
    protected string billToState;
    [DataMember]
    protected string block;
    [DataMember]
    protected BoYesNoEnum? blockDunning;
    [DataMember]
    protected BoYesNoEnum? bookkeepingCertified;
    [DataMember]
    protected string businessType;
    [DataMember]
    protected int? campaignNumber;
    /// <summary>
    /// This is the key for every query the class runs (main row, user fields, address lines,
    /// contact lines) and for Duplicate and Remove. A null or empty code sends Load into its
    /// new-object branch.
    /// </summary>
    [DataMember]
    protected string cardCode;
    [DataMember]
    protected string cardForeignName;
    [DataMember]
    protected string cardName;
    [DataMember]
    protected BoCardTypes? cardType;
    [DataMember]
    protected string cellular;
    [DataMember]
    protected string certificateNumber;
    [DataMember]
    protected string channelBP;
    [DataMember]
    protected string city;
    [DataMember]
    protected BoYesNoEnum? collectionAuthorization;
    [DataMember]
    protected short? commissionGroupCode;
    [DataMember]
    protected decimal? commissionPercent;
    [DataMember]
    protected BoCardCompanyTypes? companyPrivate;
    [DataMember]
    protected string companyRegistrationNumber;
    /// <summary>
    /// Built lazily by the ContactEmployees getter or rebuilt by Load when copying; like addresses,
    /// its Crd is reset after deserialization.
    /// </summary>
    [DataMember]
    protected ContactEmployees contactEmployees;
    [DataMember]
    protected string contactPerson;
    [DataMember]
    protected string country;
    [DataMember]
    protected string county;
    [DataMember]
    protected short? creditCardCode;
    [DataMember]
    protected DateTime? creditCardExpiration;
    [DataMember]
    protected string creditCardNum;
    [DataMember]
    protected decimal? creditLimit;
    [DataMember]
    protected string currency;
    /// <summary>
    /// This is one of seven stored figures that Load leaves untouched when copying. Each of them is
    /// exposed only through a getter-only property, so outside code cannot change it.
    /// </summary>
    [DataMember]
    protected decimal? currentAccountBalance;
    [DataMember]
    protected string customerBillofExchangDisc;
    [DataMember]
    protected string customerBillofExchangPres;
    [DataMember]
    protected string debitorAccount;
    [DataMember]
    protected BoYesNoEnum? deductibleAtSource;
    [DataMember]
    protected string deductionOffice;
    [DataMember]
    protected decimal? deductionPercent;
    [DataMember]
    protected DateTime? deductionValidUntil;
    [DataMember]
    protected string defaultAccount;
    [DataMember]
    protected string defaultBankCode;
    [DataMember]
    protected int? defaultBlanketAgreementNumber;
    [DataMember]
    protected string defaultBranch;
    [DataMember]
    protected int? defaultTechnician;
    [DataMember]
    protected BoYesNoEnum? deferredTax;
    [DataMember]
    protected DiscountGroupBaseObjectEnum? discountBaseObject;
    [DataMember]
    protected decimal? discountPercent;
    [DataMember]
    protected DiscountGroupRelationsEnum? discountRelations;
    [DataMember]
    protected string downPaymentClearAct;
    [DataMember]
    protected string downPaymentInterimAccount;
    /// <summary>
    /// Dunning date and level are also among the seven figures that are skipped on copy and have no
    /// setter.
    /// </summary>
    [DataMember]
    protected DateTime? dunningDate;
    [DataMember]
    protected int? dunningLevel;
    [DataMember]
    protected string dunningTerm;
    [DataMember]
    protected DiscountGroupRelationsEnum? effectiveDiscount;
    [DataMember]
    protected string emailAddress;
    [DataMember]
    protected BoYesNoEnum? endorsableChecksFromBP;
    [DataMember]
    protected DateTime? exemptionValidityDateFrom;
    [DataMember]
    protected DateTime? exemptionValidityDateTo;
    [DataMember]
    protected string exemptNum;
    [DataMember]
    protected string fatherCard;
    [DataMember]
    protected BoFatherCardTypes? fatherType;
    [DataMember]
    protected string fax;
    [DataMember]
    protected string federalTaxID;
    [DataMember]
    protected string feeAccount;
    [DataMember]
    protected string freeText;
    [DataMember]
    protected BoYesNoEnum? frozen;
    [DataMember]
    protected DateTime? frozenFrom;
    [DataMember]
    protected string frozenRemarks;
    [DataMember]
    protected DateTime? frozenTo;
    [DataMember]
    protected string globalLocationNumber;
    [DataMember]
    protected short? groupCode;
    [DataMember]
    protected BoYesNoEnum? hierarchicalDeduction;
    /// <summary>
    /// The house bank fields are copied like any other field, except houseBankIBAN, which is
    /// skipped when copying.
    /// </summary>
    [DataMember]
    protected string houseBank;
    [DataMember]
    protected string houseBankAccount;
    [DataMember]
    protected string houseBankBranch;
    [DataMember]
    protected string houseBankCountry;
    [DataMember]
    protected string houseBankIBAN;
    [DataMember]
    protected string iban;
    [DataMember]
    protected string indicator;
    [DataMember]
    protected int? industry;
    [DataMember]
    protected string industryType;
    [DataMember]
    protected string instructionKey;
    [DataMember]
    protected string interestAccount;
    [DataMember]
    protected decimal? intrestRatePercent;
    [DataMember]
    protected int? languageCode;
    [DataMember]
    protected string linkedBusinessPartner;
    [DataMember]
    protected string mailAddress;
    [DataMember]
    protected string mailCity;
    [DataMember]
    protected string mailCountry;
    [DataMember]
    protected string mailCounty;
    [DataMember]
    protected string mailZipCode;
    [DataMember]
    protected decimal? maxAmountOfExemption;
    [DataMember]
    protected decimal? maxCommitment;
    [DataMember]
    protected decimal? minIntrest;
    [DataMember]
    protected string nationalInsuranceNum;
    [DataMember]
    protected BoYesNoEnum? noDiscounts;
    [DataMember]
    protected string notes;
    [DataMember]
    protected decimal? openDeliveryNotesBalance;
    [DataMember]
    protected int? openOpportunities;
    [DataMember]
    protected decimal? openOrdersBalance;
    [DataMember]
    protected string otherReceivablePayable;
    [DataMember]
    protected int? ownerCode;
    [DataMember]
    protected string ownerIDNumber;
    [DataMember]
    protected string pager;
    [DataMember]
    protected BoYesNoEnum? partialDelivery;
    [DataMember]
    protected string password;
    [DataMember]
    protected BoYesNoEnum? paymentBlock;
    [DataMember]
    protected int? paymentBlockDescription;
    [DataMember]
    protected short? payTermsGrpCode;
    [DataMember]
    protected string peymentMethodCode;
    [DataMember]
    protected string phone1;
    [DataMember]
    protected string phone2;
    [DataMember]
    protected string picture;
    [DataMember]
    protected string planningGroup;
    [DataMember]
    protected short? priceListNum;
    [DataMember]
    protected int? priority;
    [DataMember]
    protected string profession;
    [DataMember]
    protected string projectCode;
    [DataMember]
    protected string rateDiffAccount;
    [DataMember]
    protected string referenceDetails;
    [DataMember]
    protected string representativeName;
    [DataMember]
    protected int? salesPersonCode;
    /// <summary>
    /// Unlike most fields it is not nullable, and Load fills it with a direct unboxing cast, so the
    /// Series column has to arrive as a boxed short.
    /// </summary>
    [DataMember]
    protected short series;
    [DataMember]
    protected int? shippingType;
    [DataMember]
    protected string shipToBuildingFloorRoom;
    [DataMember]
    protected string shipToDefault;
    [DataMember]
    protected BoYesNoEnum? singlePayment;
    [DataMember]
    protected string taxExemptionLetterNum;
    [DataMember]
    protected int? territory;
    [DataMember]
    protected TypeOfOperationEnum? typeOfOperation;
    [DataMember]
    protected string unpaidBillofExchange;
    /// <summary>
    /// Not a data member itself: the UserFields property carries it through serialization, and that
    /// property's setter hooks up the change forwarding.
    /// </summary>
    protected UserFields userFields;
    [DataMember]
    protected BoYesNoEnum? valid;
    [DataMember]
    protected DateTime? validFrom;
    [DataMember]
    protected string validRemarks;
    [DataMember]
    protected DateTime? validTo;
    [DataMember]
    protected string vatGroup;
    [DataMember]
    protected string vatIDNum;
    [DataMember]
    protected BoVatStatus? vatLiable;
    [DataMember]
    protected string vatRegistrationNumber;
    [DataMember]
    protected string website;
    [DataMember]
    protected string zipCode;

    /// <summary>
    /// Load sets this to true for a normal load and to false for a copy. Because it is serialized,
    /// a deserialized object keeps the flag, so Load without force does not read it again; a new
    /// object without a card code also stays unloaded.
    /// </summary>
    [DataMember]
    protected bool loaded;

    /// <summary>
    /// Maps the CardType column to BoCardTypes. The same letter means something different in other
    /// maps ("C" is cCustomer here but cCompany in cardCompanyTypes), so each column must be paired
    /// with its own map.
    /// </summary>
    protected static readonly Dictionary<string, Models.BoCardTypes> cardTypes = new Dictionary<string, Models.BoCardTypes>
    {
       {"C", BoCardTypes.cCustomer}
      ,{"S", BoCardTypes.cSupplier}
      ,{"L", BoCardTypes.cLid}
    };

    /// <summary>
    /// Maps the CmpPrivate column; here "I" selects cPrivate and "G" selects cGovernment.
    /// </summary>
    protected static readonly Dictionary<string, Models.BoCardCompanyTypes> cardCompanyTypes = new Dictionary<string, Models.BoCardCompanyTypes>
    {
       {"C", BoCardCompanyTypes.cCompany }
      ,{"I", BoCardCompanyTypes.cPrivate }
      ,{"G", BoCardCompanyTypes.cGovernment }
    };

    /// <summary>
    /// Maps the FatherType column; only the two letters listed have a translation here.
    /// </summary>
    protected static readonly Dictionary<string,Models.BoFatherCardTypes> fatherCardTypes = new Dictionary<string, Models.BoFatherCardTypes>
    {
       {"P", BoFatherCardTypes.cPayments_sum },
       {"D", BoFatherCardTypes.cDelivery_sum }
    };

    /// <summary>
    /// Maps the AutoPost column, where "B" stands for interest and fee together and "N" for no
    /// automatic posting.
    /// </summary>
    protected static readonly Dictionary<string, AutomaticPostingEnum> automaticPostings = new Dictionary<string, AutomaticPostingEnum>
    {
       {"N", AutomaticPostingEnum.apNo },
       {"B", AutomaticPostingEnum.apInterestAndFee },
       {"I", AutomaticPostingEnum.apInterestOnly },
       {"F", AutomaticPostingEnum.apFeeOnly }
    };

    /// <summary>
    /// Keyed by short rather than string because the DscntObjct column is numeric, which is why
    /// Load calls ConvertValue&lt;short, ...&gt; for it; a stored -1 selects dgboNone.
    /// </summary>
    protected static readonly Dictionary<short, DiscountGroupBaseObjectEnum> discountGroupBO = new Dictionary<short, DiscountGroupBaseObjectEnum>
    {
       {-1,DiscountGroupBaseObjectEnum.dgboNone },
       {52,DiscountGroupBaseObjectEnum.dgboItemGroups },
       {8,DiscountGroupBaseObjectEnum.dgboItemProperties },
       {43,DiscountGroupBaseObjectEnum.dgboManufacturer },
       {4,DiscountGroupBaseObjectEnum.dgboItems },
    };

    /// <summary>
    /// Shared by two columns: DscntRel fills discountRelations and DiscRel fills effectiveDiscount,
    /// and both are translated through these five letters.
    /// </summary>
    protected static readonly Dictionary<string, Models.DiscountGroupRelationsEnum> discountGroupRel = new Dictionary<string, DiscountGroupRelationsEnum>
    {
       {"L",DiscountGroupRelationsEnum.dgrLowestDiscount },
       {"H",DiscountGroupRelationsEnum.dgrHighestDiscount },
       {"A",DiscountGroupRelationsEnum.dgrAverageDiscount },
       {"S",DiscountGroupRelationsEnum.dgrDiscountTotals },
       {"M",DiscountGroupRelationsEnum.dgrMultipliedDiscount },
    };

    /// <summary>
    /// Maps the TypeOfOp column to one of the three operation kinds.
    /// </summary>
    protected static readonly Dictionary<string, TypeOfOperationEnum> typeOfOperations = new Dictionary<string, TypeOfOperationEnum>
    {
       {"P",TypeOfOperationEnum.tooProfessionalServices },
       {"R",TypeOfOperationEnum.tooRentingAssets },
       {"O",TypeOfOperationEnum.tooOthers },
    };

    /// <summary>
    /// Maps the VatStatus column. Here "N" means vExempted and "Y" means vLiable, not the tNO and
    /// tYES of yesNoEnum, so the two maps must not be swapped.
    /// </summary>
    protected static readonly Dictionary<string, BoVatStatus> vatStatuses = new Dictionary<string, BoVatStatus>
    {
       {"N",BoVatStatus.vExempted },
       {"Y",BoVatStatus.vLiable },
       {"E",BoVatStatus.vEC },
    };

    /// <summary>
    /// Used for every BoYesNoEnum? column, including the columns named in lower case, frozenFor and
    /// validFor.
    /// </summary>
    protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum>
    {
        {"Y",BoYesNoEnum.tYES }
       ,{"N",BoYesNoEnum.tNO }
    };


    #endregion

    #region Properties
    /// <summary>
    /// Leaves bravovo null and reads nothing, so the object stays unloaded until a client is set
    /// and data is supplied. The card-code constructor chains through here before it sets its own
    /// fields.
    /// </summary>
    public BusinessPartner()
    {
    }

    /// <summary>
    /// The serializer calls this after it has filled the fields. It points the Crd back-reference
    /// of each child collection at this instance and reconnects user-field forwarding. The client
    /// stays null until BRAVOVO is assigned, so the lazy getters cannot load anything before that.
    /// </summary>
    [OnDeserialized]
    protected void OnDeserializedMethod(StreamingContext context)
    {
      // The null checks are needed because a partner serialized before its addresses or contacts
      // were ever read carries no collection.
      if (addresses != null) addresses.Crd = this;
      if (contactEmployees != null) contactEmployees.Crd = this;
      // Reconnects the handler, so that edits to user fields show up as PropertyChanged on this
      // partner.
      if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged;
    }

    /// <summary>
    /// Creates an empty partner bound to the client. With a null card code, Load takes its
    /// new-object branch and fills UserFields with the OCRD definition defaults, and the object
    /// stays unloaded, so Copy can still be used on it.
    /// </summary>
    public BusinessPartner(INonTransactableSb1Client bravovo)
      : this(bravovo: bravovo, cardCode: null)
    {
    }

    /// <summary>
    /// Used when the row has already been read elsewhere, so no query runs for the main record. The
    /// client must be non-null because Load calls AtcGet on it. The dictionary must contain every
    /// column Load reads, because its indexer throws KeyNotFoundException on a missing key. User
    /// fields are left to the lazy getter.
    /// </summary>
    protected internal BusinessPartner(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
    {
      this.bravovo = bravovo;
      // With copy false the stored balances are taken from the row and the object is marked
      // loaded.
      Load(properties: properties, userFields: null, copy: false);
    }

    /// <summary>
    /// Reads the record for cardCode right away. An unknown code makes Load throw Sb1Exception;
    /// with a null client Load does nothing and the fields keep their defaults.
    /// </summary>
    public BusinessPartner(INonTransactableSb1Client bravovo, string cardCode)
      : this()
    {
      // The code and the client must be in place before Load, which checks both of them.
      this.cardCode = cardCode;
      this.bravovo = bravovo;
      Load();
    }

    /// <summary>
    /// Copies one row into the fields. With copy false, the seven account figures come from the row
    /// and loaded becomes true. With copy true, those figures keep their current values, addresses
    /// and contacts are rebuilt as copies of the source record's lines, and loaded stays false.
    /// User fields are replaced only when a collection is passed in.
    /// </summary>
    protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
    {

      // Letter columns go through the matching static map, and the result is assigned to a
      // nullable enum field.
      this.acceptsEndorsedChecks = Tools.ConvertValue<string, BoYesNoEnum>(properties["EdrsToBP"], yesNoEnum);
      this.accrualCriteria = Tools.ConvertValue<string, BoYesNoEnum>(properties["AccCritria"], yesNoEnum);
      this.additionalID = Tools.ConvertValue<string>(properties["AddID"]);
      this.address = Tools.ConvertValue<string>(properties["Address"]);
      this.affiliate = Tools.ConvertValue<string, BoYesNoEnum>(properties["Affiliate"], yesNoEnum);
      this.aliasName = Tools.ConvertValue<string>(properties["AliasName"]);
      // Attachments are fetched from the client by the row's AtcEntry, on the copy path too, and
      // replace the collection the field initializer created.
      this.attachments = this.bravovo.AtcGet(Tools.ConvertValue<int>(properties["AtcEntry"]));
      this.automaticPosting = Tools.ConvertValue<string, AutomaticPostingEnum>(properties["AutoPost"], automaticPostings);
      // The column is converted to short and widened implicitly into the short? field.
      this.avarageLate = Tools.ConvertValue<short>(properties["AvrageLate"]);
      this.backOrder = Tools.ConvertValue<string, BoYesNoEnum>(properties["BackOrder"], yesNoEnum);
      this.bankChargesAllocationCode = Tools.ConvertValue<string>(properties["BCACode"]);
      this.bankCountry = Tools.ConvertValue<string>(properties["BankCountr"]);
      this.billofExchangeonCollection = Tools.ConvertValue<string>(properties["BoEOnClct"]);
      this.billToBuildingFloorRoom = Tools.ConvertValue<string>(properties["Building"]);
      this.billtoDefault = Tools.ConvertValue<string>(properties["BillToDef"]);
      this.billToState = Tools.ConvertValue<string>(properties["State1"]);
      this.block = Tools.ConvertValue<string>(properties["Block"]);
      this.blockDunning = Tools.ConvertValue<string, BoYesNoEnum>(properties["BlockDunn"], yesNoEnum);
      this.bookkeepingCertified = Tools.ConvertValue<string, BoYesNoEnum>(properties["CertBKeep"], yesNoEnum);
      this.businessType = Tools.ConvertValue<string>(properties["Business"]);
      this.campaignNumber = Tools.ConvertValue<int?>(properties["CpnNo"]);
      // A plain cast rather than ConvertValue, so the value must be a string or null. On the copy
      // path this is the source code, which the address and contact queries below rely on before
      // Copy clears it.
      this.cardCode = (string)properties["CardCode"];
      this.cardForeignName = Tools.ConvertValue<string>(properties["CardFName"]);
      this.cardName = Tools.ConvertValue<string>(properties["CardName"]);
      // The letter is looked up in cardTypes; for example "S" becomes cSupplier.
      this.cardType = Tools.ConvertValue<string, BoCardTypes>(properties["CardType"], cardTypes);
      this.cellular = Tools.ConvertValue<string>(properties["Cellular"]);
      this.certificateNumber = Tools.ConvertValue<string>(properties["CrtfcateNO"]);
      this.channelBP = Tools.ConvertValue<string>(properties["ChannlBP"]);
      this.city = Tools.ConvertValue<string>(properties["City"]);
      this.collectionAuthorization = Tools.ConvertValue<string, BoYesNoEnum>(properties["CollecAuth"], yesNoEnum);
      this.commissionGroupCode = Tools.ConvertValue<short?>(properties["CommGrCode"]);
      this.commissionPercent = Tools.ConvertValue<decimal?>(properties["Commission"]);
      // The same letter "C" that means customer for CardType becomes cCompany through this map.
      this.companyPrivate = Tools.ConvertValue<string, BoCardCompanyTypes>(properties["CmpPrivate"], cardCompanyTypes);
      this.companyRegistrationNumber = Tools.ConvertValue<string>(properties["RegNum"]);
      this.contactPerson = Tools.ConvertValue<string>(properties["CntctPrsn"]);
      this.country = Tools.ConvertValue<string>(properties["Country"]);
      this.county = Tools.ConvertValue<string>(properties["County"]);
      this.creditCardCode = Tools.ConvertValue<short?>(properties["CreditCard"]);
      this.creditCardExpiration = Tools.ConvertValue<DateTime?>(properties["CardValid"]);
      this.creditCardNum = Tools.ConvertValue<string>(properties["CrCardNum"]);
      this.creditLimit = Tools.ConvertValue<decimal?>(properties["CreditLine"]);
      this.currency = Tools.ConvertValue<string>(properties["Currency"]);
      // Balance belongs to the stored record, so on the copy path it is not read and the field
      // keeps whatever it held.
      if (!copy)
        this.currentAccountBalance = Tools.ConvertValue<decimal?>(properties["Balance"]);
      this.customerBillofExchangDisc = Tools.ConvertValue<string>(properties["BoEDiscnt"]);
      this.customerBillofExchangPres = Tools.ConvertValue<string>(properties["BoEPrsnt"]);
      this.debitorAccount = Tools.ConvertValue<string>(properties["DebPayAcct"]);
      this.deductibleAtSource = Tools.ConvertValue<string, BoYesNoEnum>(properties["DdctStatus"], yesNoEnum);
      this.deductionOffice = Tools.ConvertValue<string>(properties["DdctOffice"]);
      this.deductionPercent = Tools.ConvertValue<decimal?>(properties["DdctPrcnt"]);
      this.deductionValidUntil = Tools.ConvertValue<DateTime?>(properties["ValidUntil"]);
      this.defaultAccount = Tools.ConvertValue<string>(properties["DflAccount"]);
      this.defaultBankCode = Tools.ConvertValue<string>(properties["BankCode"]);
      this.defaultBlanketAgreementNumber = Tools.ConvertValue<int?>(properties["DflAgrmnt"]);
      this.defaultBranch = Tools.ConvertValue<string>(properties["DflBranch"]);
      this.defaultTechnician = Tools.ConvertValue<int?>(properties["DfTcnician"]);
      this.deferredTax = Tools.ConvertValue<string, BoYesNoEnum>(properties["DeferrTax"], yesNoEnum);
      // This is the only lookup with a numeric key: ConvertValue<short, ...> against
      // discountGroupBO, so a stored -1 yields dgboNone.
      this.discountBaseObject = Tools.ConvertValue<short, DiscountGroupBaseObjectEnum>(properties["DscntObjct"], discountGroupBO);
      this.discountPercent = Tools.ConvertValue<decimal?>(properties["Discount"]);
      this.discountRelations = Tools.ConvertValue<string, DiscountGroupRelationsEnum>(properties["DscntRel"], discountGroupRel);
      this.downPaymentClearAct = Tools.ConvertValue<string>(properties["DpmClear"]);
      this.downPaymentInterimAccount = Tools.ConvertValue<string>(properties["DpmIntAct"]);
      // Dunning date and level belong to the source record and are skipped on copy, like the
      // balance.
      if (!copy)
        this.dunningDate = Tools.ConvertValue<DateTime?>(properties["DunnDate"]);
      if (!copy)
        this.dunningLevel = Tools.ConvertValue<int?>(properties["DunnLevel"]);
      this.dunningTerm = Tools.ConvertValue<string>(properties["DunTerm"]);
      // DiscRel is translated through the same map as DscntRel above but fills a different field.
      this.effectiveDiscount = Tools.ConvertValue<string, DiscountGroupRelationsEnum>(properties["DiscRel"], discountGroupRel);
      this.emailAddress = Tools.ConvertValue<string>(properties["E_Mail"]);
      this.endorsableChecksFromBP = Tools.ConvertValue<string, BoYesNoEnum>(properties["EdrsFromBP"], yesNoEnum);
      this.exemptionValidityDateFrom = Tools.ConvertValue<DateTime?>(properties["FromDate"]);
      this.exemptionValidityDateTo = Tools.ConvertValue<DateTime?>(properties["ToDate"]);
      this.exemptNum = Tools.ConvertValue<string>(properties["ExemptNo"]);
      this.fatherCard = Tools.ConvertValue<string>(properties["FatherCard"]);
      this.fatherType = Tools.ConvertValue<string, BoFatherCardTypes>(properties["FatherType"], fatherCardTypes);
      this.fax = Tools.ConvertValue<string>(properties["Fax"]);
      this.federalTaxID = Tools.ConvertValue<string>(properties["LicTradNum"]);
      this.feeAccount = Tools.ConvertValue<string>(properties["FeeAcc"]);
      this.freeText = Tools.ConvertValue<string>(properties["Free_Text"]);
      // The column for the frozen flag is named frozenFor, in lower case, and the map is the usual
      // Y/N one.
      this.frozen = Tools.ConvertValue<string, BoYesNoEnum>(properties["frozenFor"], yesNoEnum);
      this.frozenFrom = Tools.ConvertValue<DateTime?>(properties["frozenFrom"]);
      this.frozenRemarks = Tools.ConvertValue<string>(properties["FrozenComm"]);
      this.frozenTo = Tools.ConvertValue<DateTime?>(properties["frozenTo"]);
      this.globalLocationNumber = Tools.ConvertValue<string>(properties["GlblLocNum"]);
      this.groupCode = Tools.ConvertValue<short?>(properties["GroupCode"]);
      this.hierarchicalDeduction = Tools.ConvertValue<string, BoYesNoEnum>(properties["HierchDdct"], yesNoEnum);
      this.houseBank = Tools.ConvertValue<string>(properties["HouseBank"]);
      this.houseBankAccount = Tools.ConvertValue<string>(properties["HousBnkAct"]);
      this.houseBankBranch = Tools.ConvertValue<string>(properties["HousBnkBrn"]);
      this.houseBankCountry = Tools.ConvertValue<string>(properties["HousBnkCry"]);
      // The house bank IBAN is skipped on copy, while the partner's own IBAN on the next line is
      // copied.
      if (!copy)
        this.houseBankIBAN = Tools.ConvertValue<string>(properties["HsBnkIban"]);
      this.iban = Tools.ConvertValue<string>(properties["IBAN"]);
      this.indicator = Tools.ConvertValue<string>(properties["Indicator"]);
      this.industry = Tools.ConvertValue<int?>(properties["IndustryC"]);
      this.industryType = Tools.ConvertValue<string>(properties["Industry"]);
      this.instructionKey = Tools.ConvertValue<string>(properties["InstrucKey"]);
      this.interestAccount = Tools.ConvertValue<string>(properties["IntrAcc"]);
      this.intrestRatePercent = Tools.ConvertValue<decimal?>(properties["IntrstRate"]);
      this.languageCode = Tools.ConvertValue<int?>(properties["LangCode"]);
      this.linkedBusinessPartner = Tools.ConvertValue<string>(properties["ConnBP"]);
      this.mailAddress = Tools.ConvertValue<string>(properties["MailAddres"]);
      this.mailCity = Tools.ConvertValue<string>(properties["MailCity"]);
      this.mailCountry = Tools.ConvertValue<string>(properties["MailCountr"]);
      this.mailCounty = Tools.ConvertValue<string>(properties["MailCounty"]);
      this.mailZipCode = Tools.ConvertValue<string>(properties["MailZipCod"]);
      this.maxAmountOfExemption = Tools.ConvertValue<decimal?>(properties["MaxAmount"]);
      this.maxCommitment = Tools.ConvertValue<decimal?>(properties["DebtLine"]);
      this.minIntrest = Tools.ConvertValue<decimal?>(properties["MinIntrst"]);
      this.nationalInsuranceNum = Tools.ConvertValue<string>(properties["NINum"]);
      this.noDiscounts = Tools.ConvertValue<string, BoYesNoEnum>(properties["NoDiscount"], yesNoEnum);
      this.notes = Tools.ConvertValue<string>(properties["Notes"]);
      // The open delivery-note balance, the opportunity count and the order balance are skipped on
      // copy, in the same way as the balance above.
      if (!copy)
        this.openDeliveryNotesBalance = Tools.ConvertValue<decimal?>(properties["DNotesBal"]);
      if (!copy)
        this.openOpportunities = Tools.ConvertValue<int?>(properties["OprCount"]);
      if (!copy)
        this.openOrdersBalance = Tools.ConvertValue<decimal?>(properties["OrderBalFC"]);
      this.otherReceivablePayable = Tools.ConvertValue<string>(properties["OtrCtlAcct"]);
      this.ownerCode = Tools.ConvertValue<int?>(properties["OwnerCode"]);
      this.ownerIDNumber = Tools.ConvertValue<string>(properties["OwnerIdNum"]);
      this.pager = Tools.ConvertValue<string>(properties["Pager"]);
      this.partialDelivery = Tools.ConvertValue<string, BoYesNoEnum>(properties["PartDelivr"], yesNoEnum);
      this.password = Tools.ConvertValue<string>(properties["Password"]);
      this.paymentBlock = Tools.ConvertValue<string, BoYesNoEnum>(properties["PaymBlock"], yesNoEnum);
      this.paymentBlockDescription = Tools.ConvertValue<int?>(properties["PyBlckDesc"]);
      this.payTermsGrpCode = Tools.ConvertValue<short?>(properties["GroupNum"]);
      this.peymentMethodCode = Tools.ConvertValue<string>(properties["PymCode"]);
      this.phone1 = Tools.ConvertValue<string>(properties["Phone1"]);
      this.phone2 = Tools.ConvertValue<string>(properties["Phone2"]);
      this.picture = Tools.ConvertValue<string>(properties["Picture"]);
      this.planningGroup = Tools.ConvertValue<string>(properties["PlngGroup"]);
      this.priceListNum = Tools.ConvertValue<short?>(properties["ListNum"]);
      this.priority = Tools.ConvertValue<int?>(properties["Priority"]);
      this.profession = Tools.ConvertValue<string>(properties["Profession"]);
      this.projectCode = Tools.ConvertValue<string>(properties["ProjectCod"]);
      this.rateDiffAccount = Tools.ConvertValue<string>(properties["RateDifAct"]);
      this.referenceDetails = Tools.ConvertValue<string>(properties["RefDetails"]);
      this.representativeName = Tools.ConvertValue<string>(properties["RepName"]);
      this.salesPersonCode = Tools.ConvertValue<int?>(properties["SlpCode"]);
      // This is an unboxing cast: a null value throws NullReferenceException, and a number boxed
      // as another type such as int throws InvalidCastException.
      this.series = (short)properties["Series"];
      this.shippingType = Tools.ConvertValue<int?>(properties["ShipType"]);
      this.shipToBuildingFloorRoom = Tools.ConvertValue<string>(properties["MailBuildi"]);
      this.shipToDefault = Tools.ConvertValue<string>(properties["ShipToDef"]);
      this.singlePayment = Tools.ConvertValue<string, BoYesNoEnum>(properties["SinglePaym"], yesNoEnum);
      this.taxExemptionLetterNum = Tools.ConvertValue<string>(properties["LetterNum"]);
      this.territory = Tools.ConvertValue<int?>(properties["Territory"]);
      this.typeOfOperation = Tools.ConvertValue<string, TypeOfOperationEnum>(properties["TypeOfOp"], typeOfOperations);
      this.unpaidBillofExchange = Tools.ConvertValue<string>(properties["UnpaidBoE"]);
      // Replaced only when a collection is given, and the setter subscribes to it. A normal load
      // passes null, so any existing collection is kept.
      if (userFields != null) this.UserFields = new UserFields(userFields);
      this.valid = Tools.ConvertValue<string, BoYesNoEnum>(properties["validFor"], yesNoEnum);
      this.validFrom = Tools.ConvertValue<DateTime?>(properties["validFrom"]);
      this.validRemarks = Tools.ConvertValue<string>(properties["validComm"]);
      this.validTo = Tools.ConvertValue<DateTime?>(properties["validTo"]);
      this.vatGroup = Tools.ConvertValue<string>(properties["ECVatGroup"]);
      this.vatIDNum = Tools.ConvertValue<string>(properties["VatIDNum"]);
      this.vatLiable = Tools.ConvertValue<string, BoVatStatus>(properties["VatStatus"], vatStatuses);
      this.vatRegistrationNumber = Tools.ConvertValue<string>(properties["VATRegNum"]);
      this.website = Tools.ConvertValue<string>(properties["IntrntSite"]);
      this.zipCode = Tools.ConvertValue<string>(properties["ZipCode"]);

      // Copy path: a fresh collection linked to this object replaces any existing one, and each
      // address line found in CRD1 for cardCode, which still holds the source code, is copied into
      // it.
      if (copy)
      {
        addresses = new BPAddresses() { Crd = this };
        // The first value of each result row is cast to int as the line number; an empty result
        // leaves an empty collection.
        foreach (var line in Tools.Convert(bravovo.SapReadTable("SELECT LineNum FROM CRD1 WHERE CardCode = @cardCode", new string[] { "@cardCode" }, new object[] { cardCode }), item => (int)item.Values.First()))
          addresses.Add(new BPAddress().Copy(this, line));
      }

      if (copy)
      {
        // Contacts are copied in the order given by the ORDER BY Name clause, so the new
        // collection follows name order.
        contactEmployees = new ContactEmployees() { Crd = this };
        foreach (var line in Tools.Convert(bravovo.SapReadTable("SELECT CntctCode FROM OCPR WHERE CardCode = @cardCode ORDER BY Name", new string[] { "@cardCode" }, new object[] { cardCode }), item => (int)item.Values.First()))
          contactEmployees.Add(new ContactEmployee().Copy(this, line));
      }

      // A copy stays unloaded, so a later Load without force reads again with whatever card code
      // is set at that time.
      loaded = !copy;
    }

    /// <summary>
    /// Loads object data from BRAVOVO into object properties. Ignored if already loaded and Load is not forced.
    /// </summary>
    /// <param name="force">Reloads even if the object is already loaded.</param>
    protected bool Load(bool force = false, bool copy = false)
    {
      // The method skips when the object is already loaded unless forced, and it always skips when
      // no client is set. The false result is how Copy notices that nothing happened.
      if ((!loaded || force) && bravovo != null)
      {
        // A non-empty code is read from the store; an empty or null code means the object is
        // treated as new.
        if (!string.IsNullOrEmpty(cardCode))
        {
          // BaseQuery supplies the column list, and the code is passed as the @cardCode parameter
          // rather than being placed into the SQL text.
          Dictionary<string, object> properties = bravovo.SapReadRow(BusinessPartners.BaseQuery + " WHERE CardCode = @cardCode", new string[] { "@cardCode" }, new object[] { cardCode });

          // When no row matches, Sb1Exception is thrown with the object type and the code, so the
          // caller can see which record was missing.
          if (properties == null)
            throw new Sb1Exception(BoObjectTypes.oBusinessPartners, cardCode, null, "No matching records found.", -2028);

          // User fields are read here only for a copy, so the copy carries the source's values. A
          // normal load leaves them to the lazy UserFields getter.
          Load(properties: properties, userFields: copy ? bravovo.UFDataRead("OCRD", new string[] { "CardCode" }, new string[] { cardCode }) : null, copy: copy);
        }
        else
        {
          // Brand new object, assign defaults.
          if ((userFields?.Count ?? 0) == 0) UserFields = new UserFields(bravovo.UFDataGetDef("OCRD"));
        }
        // Returns true for the new-object branch as well, and that branch does not set loaded, so
        // a later call runs it again; it fills defaults only while no user fields exist.
        return true;
      }
      // Nothing was done: either the object was already loaded without force, or there was no
      // client.
      return false;
    }

    /// <summary>
    /// Assigning a client reconnects a deserialized or client-less object, after which the lazy
    /// getters and Add, Update, Duplicate and Remove can reach it. The setter acts only when the
    /// reference changes.
    /// </summary>
    protected internal INonTransactableSb1Client BRAVOVO
    {
      get => bravovo;
      set
      {
        if (value != bravovo)
        {
          bravovo = value;
          // Definition defaults are applied only when no user fields exist or the collection is
          // empty, so values the object already holds are not overwritten.
          if (bravovo != null && (userFields?.Count ?? 0) == 0) UserFields = new UserFields(bravovo.UFDataGetDef("OCRD"));
        }
      }
    }

    /// <summary>
    /// Forces every lazy part to be built: reading Addresses and ContactEmployees creates them, and
    /// reading each line's UserFields loads those. It needs a client or collections that are
    /// already built, because a null Addresses or ContactEmployees would make the foreach throw.
    /// </summary>
    public override BusinessPartner Resolve()
    {
      foreach (var line in Addresses)
        _ = line.UserFields;

      foreach (var line in ContactEmployees)
        _ = line.UserFields;

      // The partner's own user fields come last; with no card code this gives the default or empty
      // collection.
      _ = UserFields;
      return this;
    }

    /// <summary>
    /// Turns a fresh, unloaded instance into a copy of record cardCode. For example, new
    /// BusinessPartner(client).Copy("C001") reads C001 and its user fields, copies its addresses
    /// and contacts, then clears the code. On an instance that is already loaded, Load returns
    /// false and this throws InvalidOperationException.
    /// </summary>
    public BusinessPartner Copy(string cardCode)
    {
      // Written to the field rather than the property, so no PropertyChanged is raised; Load needs
      // the code to find the source row.
      this.cardCode = cardCode;
      // Load is not forced here, so the object must not be loaded yet. An unknown code throws
      // Sb1Exception from inside Load instead.
      if (!Load(copy: true)) throw new InvalidOperationException();
      // Cleared once the copy is done, so the object no longer refers to the source record's code.
      this.cardCode = null;
      return this;
    }

    /// <summary>
    /// Hands the whole object to the client. With no client, for example after deserialization and
    /// before BRAVOVO is set, the call throws NullReferenceException.
    /// </summary>
    public void Add() => bravovo.CrdAdd(this);

    /// <summary>
    /// CrdUpdate runs while the bravovo field is null. During the call the lazy getters cannot reach
    /// the client: Addresses and ContactEmployees yield only collections that already exist, and
    /// UserFields falls back to an empty collection if none was built. The client is put back after
    /// CrdUpdate returns, whether it completes or throws.
    /// </summary>
    public void Update()
    {
      // avoid recursion on bravovo property.
      var value = bravovo;

      bravovo = null;
      try
      {
        // Uses the saved local rather than the field, because the field is null for the length of
        // this call.
        value.CrdUpdate(this);
      }
      finally
      {
        bravovo = value;
      }
    }

    /// <summary>
    /// Asks the client for a duplicate of the stored record. Only the code is passed, so edits on
    /// this object that were not saved play no part.
    /// </summary>
    public BusinessPartner Duplicate()
    {
      // A partner that was never saved has no code to duplicate from, so a null or empty code is
      // rejected before any call to the client.
      if (string.IsNullOrEmpty(cardCode)) throw new ArgumentException();
      return bravovo.CrdDuplicate(cardCode);
    }
    /// <summary>
    /// Deletes by code alone. The code is passed on without any check, so the client gets null if
    /// the partner was never saved.
    /// </summary>
    public void Remove() => bravovo.CrdDelete(cardCode);

    /// <summary>
    /// A fixed object type, the same value Load puts into its Sb1Exception.
    /// </summary>
    public Models.BoObjectTypes ObjType => BoObjectTypes.oBusinessPartners;

    /// <summary>
    /// Pattern used by every settable property: the field is assigned and PropertyChanged is raised
    /// only when the new value differs, so setting the current value again is silent. For nullable
    /// enums, null and a value compare as unequal, so clearing a value raises the event.
    /// </summary>
    public BoYesNoEnum? AcceptsEndorsedChecks
    {
      get => acceptsEndorsedChecks;
      set
      {
        if (value != acceptsEndorsedChecks)
        {
          acceptsEndorsedChecks = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? AccrualCriteria
    {
      get => accrualCriteria;
      set
      {
        if (value != accrualCriteria)
        {
          accrualCriteria = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Strings are compared with !=, which is ordinal and case-sensitive, so changing "ab" to "AB"
    /// counts as a change here, unlike CardCode.
    /// </summary>
    public string AdditionalID
    {
      get => additionalID;
      set
      {
        if (value != additionalID)
        {
          additionalID = value;
          NotifyPropertyChanged();
        }
      }
    }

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

    /// <summary>
    /// Built on first read from this partner when a client exists. Without a client, null is
    /// returned and nothing is cached, so a read after BRAVOVO is set builds it.
    /// </summary>
    public BPAddresses Addresses => addresses ?? (addresses = bravovo != null ? new BPAddresses(this) : null);

    public BoYesNoEnum? Affiliate
    {
      get => affiliate;
      set
      {
        if (value != affiliate)
        {
          affiliate = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string AliasName
    {
      get => aliasName;
      set
      {
        if (value != aliasName)
        {
          aliasName = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Load fills this from the AutoPost letters; setting an enum value directly bypasses the map.
    /// </summary>
    public AutomaticPostingEnum? AutomaticPosting
    {
      get => automaticPosting;
      set
      {
        if (value != automaticPosting)
        {
          automaticPosting = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// A short? value; Load converts the AvrageLate column to short before storing it.
    /// </summary>
    public short? AvarageLate
    {
      get => avarageLate;
      set
      {
        if (value != avarageLate)
        {
          avarageLate = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? BackOrder
    {
      get => backOrder;
      set
      {
        if (value != backOrder)
        {
          backOrder = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BankChargesAllocationCode
    {
      get => bankChargesAllocationCode;
      set
      {
        if (value != bankChargesAllocationCode)
        {
          bankChargesAllocationCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BankCountry
    {
      get => bankCountry;
      set
      {
        if (value != bankCountry)
        {
          bankCountry = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BillofExchangeonCollection
    {
      get => billofExchangeonCollection;
      set
      {
        if (value != billofExchangeonCollection)
        {
          billofExchangeonCollection = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BillToBuildingFloorRoom
    {
      get => billToBuildingFloorRoom;
      set
      {
        if (value != billToBuildingFloorRoom)
        {
          billToBuildingFloorRoom = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BilltoDefault
    {
      get => billtoDefault;
      set
      {
        if (value != billtoDefault)
        {
          billtoDefault = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BillToState
    {
      get => billToState;
      set
      {
        if (value != billToState)
        {
          billToState = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Block
    {
      get => block;
      set
      {
        if (value != block)
        {
          block = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? BlockDunning
    {
      get => blockDunning;
      set
      {
        if (value != blockDunning)
        {
          blockDunning = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? BookkeepingCertified
    {
      get => bookkeepingCertified;
      set
      {
        if (value != bookkeepingCertified)
        {
          bookkeepingCertified = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string BusinessType
    {
      get => businessType;
      set
      {
        if (value != businessType)
        {
          businessType = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? CampaignNumber
    {
      get => campaignNumber;
      set
      {
        if (value != campaignNumber)
        {
          campaignNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Compared case-insensitively: with "c001" stored, setting "C001" changes nothing, raises no
    /// event and keeps the stored casing. Null and empty still differ, because
    /// null?.ToLowerInvariant() gives null and "" stays "".
    /// </summary>
    public string CardCode
    {
      get => cardCode;
      set
      {
        if (cardCode?.ToLowerInvariant() != value?.ToLowerInvariant())
        {
          cardCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string CardForeignName
    {
      get => cardForeignName;
      set
      {
        if (value != cardForeignName)
        {
          cardForeignName = value;
          NotifyPropertyChanged();
        }
      }
    }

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

    /// <summary>
    /// For example, a stored "L" arrives here as cLid through cardTypes.
    /// </summary>
    public BoCardTypes? CardType
    {
      get => cardType;
      set
      {
        if (value != cardType)
        {
          cardType = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Cellular
    {
      get => cellular;
      set
      {
        if (value != cellular)
        {
          cellular = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string CertificateNumber
    {
      get => certificateNumber;
      set
      {
        if (value != certificateNumber)
        {
          certificateNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string ChannelBP
    {
      get => channelBP;
      set
      {
        if (value != channelBP)
        {
          channelBP = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string City
    {
      get => city;
      set
      {
        if (value != city)
        {
          city = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? CollectionAuthorization
    {
      get => collectionAuthorization;
      set
      {
        if (value != collectionAuthorization)
        {
          collectionAuthorization = value;
          NotifyPropertyChanged();
        }
      }
    }

    public short? CommissionGroupCode
    {
      get => commissionGroupCode;
      set
      {
        if (value != commissionGroupCode)
        {
          commissionGroupCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Decimal equality ignores trailing zeros: with 5.0 stored, setting 5.00 raises nothing and
    /// keeps the old scale.
    /// </summary>
    public decimal? CommissionPercent
    {
      get => commissionPercent;
      set
      {
        if (value != commissionPercent)
        {
          commissionPercent = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Filled from CmpPrivate through cardCompanyTypes, not through the CardType map.
    /// </summary>
    public BoCardCompanyTypes? CompanyPrivate
    {
      get => companyPrivate;
      set
      {
        if (value != companyPrivate)
        {
          companyPrivate = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string CompanyRegistrationNumber
    {
      get => companyRegistrationNumber;
      set
      {
        if (value != companyRegistrationNumber)
        {
          companyRegistrationNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Same lazy rule as Addresses: built from this partner only when a client exists, otherwise
    /// null is returned and nothing is cached.
    /// </summary>
    public ContactEmployees ContactEmployees => contactEmployees ?? (contactEmployees = bravovo != null ? new ContactEmployees(this) : null);

    public string ContactPerson
    {
      get => contactPerson;
      set
      {
        if (value != contactPerson)
        {
          contactPerson = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Country
    {
      get => country;
      set
      {
        if (value != country)
        {
          country = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string County
    {
      get => county;
      set
      {
        if (value != county)
        {
          county = value;
          NotifyPropertyChanged();
        }
      }
    }

    public short? CreditCardCode
    {
      get => creditCardCode;
      set
      {
        if (value != creditCardCode)
        {
          creditCardCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The time part is dropped before comparing, so a value at 14:30 is stored as midnight of that
    /// day, and setting another time on the same day raises nothing.
    /// </summary>
    public DateTime? CreditCardExpiration
    {
      get => creditCardExpiration;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != creditCardExpiration)
        {
          creditCardExpiration = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string CreditCardNum
    {
      get => creditCardNum;
      set
      {
        if (value != creditCardNum)
        {
          creditCardNum = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// A decimal? value; clearing it to null counts as a change and raises the event.
    /// </summary>
    public decimal? CreditLimit
    {
      get => creditLimit;
      set
      {
        if (value != creditLimit)
        {
          creditLimit = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Currency
    {
      get => currency;
      set
      {
        if (value != currency)
        {
          currency = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Getter only: the value comes from Load and is left as it is on a copy.
    /// </summary>
    public decimal? CurrentAccountBalance => currentAccountBalance;

    public string CustomerBillofExchangDisc
    {
      get => customerBillofExchangDisc;
      set
      {
        if (value != customerBillofExchangDisc)
        {
          customerBillofExchangDisc = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string CustomerBillofExchangPres
    {
      get => customerBillofExchangPres;
      set
      {
        if (value != customerBillofExchangPres)
        {
          customerBillofExchangPres = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DebitorAccount
    {
      get => debitorAccount;
      set
      {
        if (value != debitorAccount)
        {
          debitorAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? DeductibleAtSource
    {
      get => deductibleAtSource;
      set
      {
        if (value != deductibleAtSource)
        {
          deductibleAtSource = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DeductionOffice
    {
      get => deductionOffice;
      set
      {
        if (value != deductionOffice)
        {
          deductionOffice = value;
          NotifyPropertyChanged();
        }
      }
    }

    public decimal? DeductionPercent
    {
      get => deductionPercent;
      set
      {
        if (value != deductionPercent)
        {
          deductionPercent = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date like every other DateTime? setter here, before the comparison.
    /// </summary>
    public DateTime? DeductionValidUntil
    {
      get => deductionValidUntil;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != deductionValidUntil)
        {
          deductionValidUntil = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DefaultAccount
    {
      get => defaultAccount;
      set
      {
        if (value != defaultAccount)
        {
          defaultAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DefaultBankCode
    {
      get => defaultBankCode;
      set
      {
        if (value != defaultBankCode)
        {
          defaultBankCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? DefaultBlanketAgreementNumber
    {
      get => defaultBlanketAgreementNumber;
      set
      {
        if (value != defaultBlanketAgreementNumber)
        {
          defaultBlanketAgreementNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DefaultBranch
    {
      get => defaultBranch;
      set
      {
        if (value != defaultBranch)
        {
          defaultBranch = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? DefaultTechnician
    {
      get => defaultTechnician;
      set
      {
        if (value != defaultTechnician)
        {
          defaultTechnician = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? DeferredTax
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

    /// <summary>
    /// Holds the value from discountGroupBO; only the five listed codes have a translation.
    /// </summary>
    public DiscountGroupBaseObjectEnum? DiscountBaseObject
    {
      get => discountBaseObject;
      set
      {
        if (value != discountBaseObject)
        {
          discountBaseObject = value;
          NotifyPropertyChanged();
        }
      }
    }

    public decimal? DiscountPercent
    {
      get => discountPercent;
      set
      {
        if (value != discountPercent)
        {
          discountPercent = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Shares the discountGroupRel map with EffectiveDiscount, but the two are filled from
    /// different columns.
    /// </summary>
    public DiscountGroupRelationsEnum? DiscountRelations
    {
      get => discountRelations;
      set
      {
        if (value != discountRelations)
        {
          discountRelations = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DownPaymentClearAct
    {
      get => downPaymentClearAct;
      set
      {
        if (value != downPaymentClearAct)
        {
          downPaymentClearAct = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string DownPaymentInterimAccount
    {
      get => downPaymentInterimAccount;
      set
      {
        if (value != downPaymentInterimAccount)
        {
          downPaymentInterimAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Getter only, since the dunning date is kept by the stored record and skipped on copy.
    /// </summary>
    public DateTime? DunningDate => dunningDate;

    /// <summary>
    /// Getter only, and also skipped on copy.
    /// </summary>
    public int? DunningLevel => dunningLevel;

    public string DunningTerm
    {
      get => dunningTerm;
      set
      {
        if (value != dunningTerm)
        {
          dunningTerm = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Filled from the DiscRel column through discountGroupRel.
    /// </summary>
    public DiscountGroupRelationsEnum? EffectiveDiscount
    {
      get => effectiveDiscount;
      set
      {
        if (value != effectiveDiscount)
        {
          effectiveDiscount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string EmailAddress
    {
      get => emailAddress;
      set
      {
        if (value != emailAddress)
        {
          emailAddress = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? EndorsableChecksFromBP
    {
      get => endorsableChecksFromBP;
      set
      {
        if (value != endorsableChecksFromBP)
        {
          endorsableChecksFromBP = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date on its own; this setter does not compare it with
    /// ExemptionValidityDateTo.
    /// </summary>
    public DateTime? ExemptionValidityDateFrom
    {
      get => exemptionValidityDateFrom;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != exemptionValidityDateFrom)
        {
          exemptionValidityDateFrom = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date on its own, in the same way as the From value.
    /// </summary>
    public DateTime? ExemptionValidityDateTo
    {
      get => exemptionValidityDateTo;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != exemptionValidityDateTo)
        {
          exemptionValidityDateTo = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string ExemptNum
    {
      get => exemptNum;
      set
      {
        if (value != exemptNum)
        {
          exemptNum = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string FatherCard
    {
      get => fatherCard;
      set
      {
        if (value != fatherCard)
        {
          fatherCard = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoFatherCardTypes? FatherType
    {
      get => fatherType;
      set
      {
        if (value != fatherType)
        {
          fatherType = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Fax
    {
      get => fax;
      set
      {
        if (value != fax)
        {
          fax = value;
          NotifyPropertyChanged();
        }
      }
    }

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

    public string FeeAccount
    {
      get => feeAccount;
      set
      {
        if (value != feeAccount)
        {
          feeAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string FreeText
    {
      get => freeText;
      set
      {
        if (value != freeText)
        {
          freeText = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Filled from the lower-case frozenFor column through yesNoEnum.
    /// </summary>
    public BoYesNoEnum? Frozen
    {
      get => frozen;
      set
      {
        if (value != frozen)
        {
          frozen = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date before comparison, so only a change of day raises the event.
    /// </summary>
    public DateTime? FrozenFrom
    {
      get => frozenFrom;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != frozenFrom)
        {
          frozenFrom = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string FrozenRemarks
    {
      get => frozenRemarks;
      set
      {
        if (value != frozenRemarks)
        {
          frozenRemarks = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date; the setter does not check it against FrozenFrom.
    /// </summary>
    public DateTime? FrozenTo
    {
      get => frozenTo;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != frozenTo)
        {
          frozenTo = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string GlobalLocationNumber
    {
      get => globalLocationNumber;
      set
      {
        if (value != globalLocationNumber)
        {
          globalLocationNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    public short? GroupCode
    {
      get => groupCode;
      set
      {
        if (value != groupCode)
        {
          groupCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? HierarchicalDeduction
    {
      get => hierarchicalDeduction;
      set
      {
        if (value != hierarchicalDeduction)
        {
          hierarchicalDeduction = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string HouseBank
    {
      get => houseBank;
      set
      {
        if (value != houseBank)
        {
          houseBank = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string HouseBankAccount
    {
      get => houseBankAccount;
      set
      {
        if (value != houseBankAccount)
        {
          houseBankAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string HouseBankBranch
    {
      get => houseBankBranch;
      set
      {
        if (value != houseBankBranch)
        {
          houseBankBranch = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string HouseBankCountry
    {
      get => houseBankCountry;
      set
      {
        if (value != houseBankCountry)
        {
          houseBankCountry = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Getter only; it is one of the fields skipped on copy, while IBAN below is settable and
    /// copied.
    /// </summary>
    public string HouseBankIBAN => houseBankIBAN;

    public string IBAN
    {
      get => iban;
      set
      {
        if (value != iban)
        {
          iban = value;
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

    public int? Industry
    {
      get => industry;
      set
      {
        if (value != industry)
        {
          industry = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string IndustryType
    {
      get => industryType;
      set
      {
        if (value != industryType)
        {
          industryType = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string InstructionKey
    {
      get => instructionKey;
      set
      {
        if (value != instructionKey)
        {
          instructionKey = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string InterestAccount
    {
      get => interestAccount;
      set
      {
        if (value != interestAccount)
        {
          interestAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public decimal? IntrestRatePercent
    {
      get => intrestRatePercent;
      set
      {
        if (value != intrestRatePercent)
        {
          intrestRatePercent = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? LanguageCode
    {
      get => languageCode;
      set
      {
        if (value != languageCode)
        {
          languageCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string LinkedBusinessPartner
    {
      get => linkedBusinessPartner;
      set
      {
        if (value != linkedBusinessPartner)
        {
          linkedBusinessPartner = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string MailAddress
    {
      get => mailAddress;
      set
      {
        if (value != mailAddress)
        {
          mailAddress = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string MailCity
    {
      get => mailCity;
      set
      {
        if (value != mailCity)
        {
          mailCity = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string MailCountry
    {
      get => mailCountry;
      set
      {
        if (value != mailCountry)
        {
          mailCountry = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string MailCounty
    {
      get => mailCounty;
      set
      {
        if (value != mailCounty)
        {
          mailCounty = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string MailZipCode
    {
      get => mailZipCode;
      set
      {
        if (value != mailZipCode)
        {
          mailZipCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public decimal? MaxAmountOfExemption
    {
      get => maxAmountOfExemption;
      set
      {
        if (value != maxAmountOfExemption)
        {
          maxAmountOfExemption = value;
          NotifyPropertyChanged();
        }
      }
    }

    public decimal? MaxCommitment
    {
      get => maxCommitment;
      set
      {
        if (value != maxCommitment)
        {
          maxCommitment = value;
          NotifyPropertyChanged();
        }
      }
    }

    public decimal? MinIntrest
    {
      get => minIntrest;
      set
      {
        if (value != minIntrest)
        {
          minIntrest = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string NationalInsuranceNum
    {
      get => nationalInsuranceNum;
      set
      {
        if (value != nationalInsuranceNum)
        {
          nationalInsuranceNum = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? NoDiscounts
    {
      get => noDiscounts;
      set
      {
        if (value != noDiscounts)
        {
          noDiscounts = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Notes
    {
      get => notes;
      set
      {
        if (value != notes)
        {
          notes = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Getter only, and not read when copying.
    /// </summary>
    public decimal? OpenDeliveryNotesBalance => openDeliveryNotesBalance;

    /// <summary>
    /// The int? field is widened implicitly to decimal?, and null stays null.
    /// </summary>
    public decimal? OpenOpportunities => openOpportunities;

    /// <summary>
    /// Getter only, and not read when copying.
    /// </summary>
    public decimal? OpenOrdersBalance => openOrdersBalance;

    public string OtherReceivablePayable
    {
      get => otherReceivablePayable;
      set
      {
        if (value != otherReceivablePayable)
        {
          otherReceivablePayable = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? OwnerCode
    {
      get => ownerCode;
      set
      {
        if (value != ownerCode)
        {
          ownerCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string OwnerIDNumber
    {
      get => ownerIDNumber;
      set
      {
        if (value != ownerIDNumber)
        {
          ownerIDNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Pager
    {
      get => pager;
      set
      {
        if (value != pager)
        {
          pager = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? PartialDelivery
    {
      get => partialDelivery;
      set
      {
        if (value != partialDelivery)
        {
          partialDelivery = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Password
    {
      get => password;
      set
      {
        if (value != password)
        {
          password = value;
          NotifyPropertyChanged();
        }
      }
    }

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

    public int? PaymentBlockDescription
    {
      get => paymentBlockDescription;
      set
      {
        if (value != paymentBlockDescription)
        {
          paymentBlockDescription = value;
          NotifyPropertyChanged();
        }
      }
    }

    public short? PayTermsGrpCode
    {
      get => payTermsGrpCode;
      set
      {
        if (value != payTermsGrpCode)
        {
          payTermsGrpCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string PeymentMethodCode
    {
      get => peymentMethodCode;
      set
      {
        if (value != peymentMethodCode)
        {
          peymentMethodCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Phone1
    {
      get => phone1;
      set
      {
        if (value != phone1)
        {
          phone1 = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Phone2
    {
      get => phone2;
      set
      {
        if (value != phone2)
        {
          phone2 = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Picture
    {
      get => picture;
      set
      {
        if (value != picture)
        {
          picture = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string PlanningGroup
    {
      get => planningGroup;
      set
      {
        if (value != planningGroup)
        {
          planningGroup = value;
          NotifyPropertyChanged();
        }
      }
    }

    public short? PriceListNum
    {
      get => priceListNum;
      set
      {
        if (value != priceListNum)
        {
          priceListNum = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? Priority
    {
      get => priority;
      set
      {
        if (value != priority)
        {
          priority = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Profession
    {
      get => profession;
      set
      {
        if (value != profession)
        {
          profession = value;
          NotifyPropertyChanged();
        }
      }
    }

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

    public string RateDiffAccount
    {
      get => rateDiffAccount;
      set
      {
        if (value != rateDiffAccount)
        {
          rateDiffAccount = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string ReferenceDetails
    {
      get => referenceDetails;
      set
      {
        if (value != referenceDetails)
        {
          referenceDetails = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string RepresentativeName
    {
      get => representativeName;
      set
      {
        if (value != representativeName)
        {
          representativeName = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? SalesPersonCode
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

    /// <summary>
    /// Not nullable, so it cannot be cleared; a new object that was never loaded holds 0.
    /// </summary>
    public short Series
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

    public int? ShippingType
    {
      get => shippingType;
      set
      {
        if (value != shippingType)
        {
          shippingType = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string ShipToBuildingFloorRoom
    {
      get => shipToBuildingFloorRoom;
      set
      {
        if (value != shipToBuildingFloorRoom)
        {
          shipToBuildingFloorRoom = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string ShipToDefault
    {
      get => shipToDefault;
      set
      {
        if (value != shipToDefault)
        {
          shipToDefault = value;
          NotifyPropertyChanged();
        }
      }
    }

    public BoYesNoEnum? SinglePayment
    {
      get => singlePayment;
      set
      {
        if (value != singlePayment)
        {
          singlePayment = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string TaxExemptionLetterNum
    {
      get => taxExemptionLetterNum;
      set
      {
        if (value != taxExemptionLetterNum)
        {
          taxExemptionLetterNum = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int? Territory
    {
      get => territory;
      set
      {
        if (value != territory)
        {
          territory = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Filled from TypeOfOp through typeOfOperations.
    /// </summary>
    public TypeOfOperationEnum? TypeOfOperation
    {
      get => typeOfOperation;
      set
      {
        if (value != typeOfOperation)
        {
          typeOfOperation = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string UnpaidBillofExchange
    {
      get => unpaidBillofExchange;
      set
      {
        if (value != unpaidBillofExchange)
        {
          unpaidBillofExchange = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The data member that carries user fields, so its getter runs during serialization and builds
    /// the collection if none exists yet.
    /// </summary>
    [DataMember]
    public UserFields UserFields
    {
      get
      {
        // Built on first read. With a card code and a client, the stored values are read.
        // Otherwise an empty collection is created. Either result is assigned through the
        // property, so its change events are forwarded. An empty result stays cached until the BRAVOVO
        // setter replaces it with the definition defaults.
        return userFields ?? (UserFields = !string.IsNullOrEmpty(cardCode) && bravovo != null ? new UserFields(bravovo.UFDataRead("OCRD", new string[] { "CardCode" }, new string[] { cardCode })) : new UserFields());
      }
      // Hooks the forwarding handler each time a collection is assigned; assigning null only
      // clears the field.
      protected set
      {
        userFields = value;
        if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged;
      }
    }

    /// <summary>
    /// Filled from the lower-case validFor column through yesNoEnum.
    /// </summary>
    public BoYesNoEnum? Valid
    {
      get => valid;
      set
      {
        if (value != valid)
        {
          valid = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date before comparison.
    /// </summary>
    public DateTime? ValidFrom
    {
      get => validFrom;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != validFrom)
        {
          validFrom = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string ValidRemarks
    {
      get => validRemarks;
      set
      {
        if (value != validRemarks)
        {
          validRemarks = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Truncated to the date; it is not compared with ValidFrom here.
    /// </summary>
    public DateTime? ValidTo
    {
      get => validTo;
      set
      {
        if (value.HasValue) value = value.Value.Date;
        if (value != validTo)
        {
          validTo = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string VatGroup
    {
      get => vatGroup;
      set
      {
        if (value != vatGroup)
        {
          vatGroup = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string VatIDNum
    {
      get => vatIDNum;
      set
      {
        if (value != vatIDNum)
        {
          vatIDNum = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Filled through vatStatuses, where "N" means vExempted.
    /// </summary>
    public BoVatStatus? VatLiable
    {
      get => vatLiable;
      set
      {
        if (value != vatLiable)
        {
          vatLiable = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string VATRegistrationNumber
    {
      get => vatRegistrationNumber;
      set
      {
        if (value != vatRegistrationNumber)
        {
          vatRegistrationNumber = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Website
    {
      get => website;
      set
      {
        if (value != website)
        {
          website = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Follows the same pattern as every setter: an ordinal comparison, then assign and notify.
    /// </summary>
    public string ZipCode
    {
      get => zipCode;
      set
      {
        if (value != zipCode)
        {
          zipCode = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Getter only. The collection comes from the initializer, from AtcGet in Load, or from
    /// deserialization.
    /// </summary>
    public Models.Attachments Attachments => attachments;
    #endregion

    #region Event Handlers
    /// <summary>
    /// Raises again a user-field change under the user field's own property name, so listeners on
    /// the partner see it.
    /// </summary>
    protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raised only through OnAddressChanged, which other code in the assembly can call.
    /// </summary>
    public event LineChangedEventHandler<BPAddress> AddressChanged;

    /// <summary>
    /// Raised only through OnContactEmployeeChanged.
    /// </summary>
    public event LineChangedEventHandler<ContactEmployee> ContactEmployeeChanged;

    /// <summary>
    /// Virtual, so a derived type can intercept every change notification, since every setter goes
    /// through here.
    /// </summary>
    protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) { PropertyChanged?.Invoke(this, args); }
    /// <summary>
    /// protected internal, so code elsewhere in this assembly can raise AddressChanged on the
    /// owning partner.
    /// </summary>
    protected internal void OnAddressChanged(LineChangedEventArgs<BPAddress> args) { AddressChanged?.Invoke(this, args); }
    protected internal void OnContactEmployeeChanged(LineChangedEventArgs<ContactEmployee> args) { ContactEmployeeChanged?.Invoke(this, args); }

    /// <summary>
    /// CallerMemberName supplies the name of the calling property, so the CardName setter raises
    /// PropertyChanged with "CardName".
    /// </summary>
    protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    #endregion
  }
}
