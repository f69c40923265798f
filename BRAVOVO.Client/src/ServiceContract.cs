/*
 * Holds one service contract record as a bindable object that can be serialized with data
 * contracts, with contract-wide fields, per-weekday coverage hours, attachments, lines and user
 * fields. Each setter normalizes its input and raises PropertyChanged only when the stored value
 * actually changes. The Load overloads read a row through the attached client, turn single-letter
 * codes into enums with static lookup tables, and turn integer times into DateTime values. Save
 * calls CtrUpdate when ContractID is positive and CtrAdd otherwise. Copy reads another contract's
 * values, lines and user fields, then clears the ID so that the next Save adds a new record.
 */
using TelviTix;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using BRAVOVO.Client.Models;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Sb1Exception = BRAVOVO.Client.Models.Sb1Exception;
using Tools = TelviTix.Tools;
namespace BRAVOVO.Client {
  /// <summary>
  /// The client field is not a data member, so a contract that has been serialized and then
  /// deserialized needs BRAVOVO set again before Lines, the user-field database reads, Save or
  /// Duplicate can reach the database.
  /// </summary>
  [DataContract]
  public class ServiceContract : DataContractSerializable<ServiceContract>, INotifyPropertyChanged, ISupportsAttachments, ISupportsUserFields {
    /// <summary>
    /// There is no setter, so the collection is replaced only when Load fetches the set for the
    /// row's AtcEntry.
    /// </summary>
    public Attachments Attachments { get { return attachments; } }
    /// <summary>
    /// Setters follow one pattern: compare with the field, store, then notify.
    /// NotifyPropertyChanged gets the property name from CallerMemberName, so assigning an equal
    /// value raises no event.
    /// </summary>
    public int? ContactCode {
      get { return contactCode; } set { if (value != contactCode) { contactCode = value; NotifyPropertyChanged(); } } }

    /// <summary>
    /// A positive ID means a stored record and makes Save update it. Zero means a new contract,
    /// which Save adds. The ID changes only through the constructors, Load and Copy.
    /// </summary>
    public int ContractID { get { return contractID; } }
    public string ContractTemplate {
      get { return contractTemplate; } set { if (value != contractTemplate) { contractTemplate = value; NotifyPropertyChanged(); } } }

    public BoContractTypes ContractType {
      get { return contractType; } set { if (value != contractType) { contractType = value; NotifyPropertyChanged(); } } }

    public string CustomerCode {
      get { return customerCode; } set { if (value != customerCode) { customerCode = value; NotifyPropertyChanged(); } } }

    public string CustomerName {
      get { return customerName; } set { if (value != customerName) { customerName = value; NotifyPropertyChanged(); } } }

    public string Description {
      get { return description; } set { if (value != description) { description = value; NotifyPropertyChanged(); } } }

    /// <summary>
    /// Read-only and filled from the "duration" column. The field is a short? widened to int? here.
    /// </summary>
    public int? DurationOfCoverage { get { return durationOfCoverage; } }
    public DateTime? EndDate {
      get { return endDate; }
      set {
        // Only the date part is kept. A value at 14:30 becomes midnight of the same day, so
        // setting the same day again at a different time raises no event.
        value = value?.Date;
        if (value != endDate) { endDate = value; NotifyPropertyChanged(); }
      }
    }
    /// <summary>
    /// Each weekday has an Enabled flag plus Start and End times. All seven flags default to tYES
    /// for a new contract.
    /// </summary>
    public BoYesNoEnum FridayEnabled {
      get { return fridayEnabled; }
      set { if (value != fridayEnabled) { fridayEnabled = value; NotifyPropertyChanged(); } }
    }
    public DateTime? FridayEnd {
      get { return fridayEnd; }
      set {
        // The time is normalized before the comparison, so two inputs that normalize to the same
        // value count as no change.
        value = Sb1Tools.FixSAPTime(value);
        if (value != fridayEnd) { fridayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? FridayStart {
      get { return fridayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != fridayStart) { fridayStart = value; NotifyPropertyChanged(); }
      }
    }
    public BoYesNoEnum IncludeHolidays {
      get { return includeHolidays; }
      set { if (value != includeHolidays) { includeHolidays = value; NotifyPropertyChanged(); } }
    }
    public BoYesNoEnum IncludeLabor {
      get { return includeLabor; }
      set { if (value != includeLabor) { includeLabor = value; NotifyPropertyChanged(); } }
    }
    public BoYesNoEnum IncludeParts {
      get { return includeParts; }
      set { if (value != includeParts) { includeParts = value; NotifyPropertyChanged(); } }
    }
    public BoYesNoEnum IncludeTravel {
      get { return includeTravel; }
      set { if (value != includeTravel) { includeTravel = value; NotifyPropertyChanged(); } }
    }
    /// <summary>
    /// Lines are created on first access, and only while a client is attached; otherwise this
    /// returns null. Once created, the collection is cached and kept even if the client is removed
    /// later.
    /// </summary>
    public ServiceContractLines Lines { get { return lines ?? (lines = bravovo == null ? null : new ServiceContractLines(this)); } }
    public BoYesNoEnum MondayEnabled {
      get { return mondayEnabled; }
      set { if (value != mondayEnabled) { mondayEnabled = value; NotifyPropertyChanged(); } }
    }
    public DateTime? MondayEnd {
      get { return mondayEnd; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != mondayEnd) { mondayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? MondayStart {
      get { return mondayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != mondayStart) { mondayStart = value; NotifyPropertyChanged(); }
      }
    }
    public short Owner {
      get { return owner; } set { if (value != owner) { owner = value; NotifyPropertyChanged(); } } }

    public string Remarks {
      get { return remarks; } set { if (value != remarks) { remarks = value; NotifyPropertyChanged(); } } }

    public short? ReminderTime {
      get { return reminderTime; } set { if (value != reminderTime) { reminderTime = value; NotifyPropertyChanged(); } } }

    public BoRemindUnits RemindUnit {
      get { return remindUnit; }
      set { if (value != remindUnit) { remindUnit = value; NotifyPropertyChanged(); } }
    }
    public BoYesNoEnum Renewal {
      get { return renewal; } set { if (value != renewal) { renewal = value; NotifyPropertyChanged(); } } }

    /// <summary>
    /// ResolutionTime is loaded from the "ResponsVal" and "ResponsUnt" columns, while ResponseTime
    /// below is loaded from "ResponseV" and "ResponseU".
    /// </summary>
    public short? ResolutionTime {
      get { return resolutionTime; } set { if (value != resolutionTime) { resolutionTime = value; NotifyPropertyChanged(); } } }

    public BoResolutionUnits ResolutionUnit { get { return resolutionUnit; }
      set { if (value != resolutionUnit) { resolutionUnit = value; NotifyPropertyChanged(); } }
      }
    public short? ResponseTime { get { return responseTime; }
      set { if (value != responseTime) { responseTime = value; NotifyPropertyChanged(); } }
      }
    public BoResponseUnit ResponseUnit {
      get { return responseUnit; }
      set { if (value != responseUnit) { responseUnit = value; NotifyPropertyChanged(); } }
    }
    public BoYesNoEnum SaturdayEnabled {
      get { return saturdayEnabled; }
      set { if (value != saturdayEnabled) { saturdayEnabled = value; NotifyPropertyChanged(); } }
	}
    public DateTime? SaturdayEnd {
      get { return saturdayEnd; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != saturdayEnd) { saturdayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? SaturdayStart {
      get { return saturdayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != saturdayStart) { saturdayStart = value; NotifyPropertyChanged(); }
      }
    }
    public ServiceTypeEnum ServiceBPType {
      get { return serviceBPType; } set { if (value != serviceBPType) { serviceBPType = value; NotifyPropertyChanged(); } } }

    public BoServiceTypes ServiceType {
      get { return serviceType; } set { if (value != serviceType) { serviceType = value; NotifyPropertyChanged(); } } }

    public DateTime? StartDate {
      get { return startDate; }
      set {
        value = value?.Date;
        if (value != startDate) { startDate = value; NotifyPropertyChanged(); }
      }
    }
    /// <summary>
    /// A new contract starts as scs_Draft. Loaded contracts take their status from the
    /// single-letter codes in contractStatuses.
    /// </summary>
    public BoSvcContractStatus Status {
      get { return status; } set { if (value != status) { status = value; NotifyPropertyChanged(); } } }

    public BoYesNoEnum SundayEnabled {
      get { return sundayEnabled; }
      set { if (value != sundayEnabled) { sundayEnabled = value; NotifyPropertyChanged(); } }
    }
    public DateTime? SundayEnd {
      get { return sundayEnd; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != sundayEnd) { sundayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? SundayStart {
      get { return sundayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != sundayStart) { sundayStart = value; NotifyPropertyChanged(); }
      }
    }

    /// <summary>
    /// Read-only and filled from the "Remarks1" column, separate from Remarks, which is loaded from
    /// "Remarks2".
    /// </summary>
    public string TemplateRemarks { get { return templateRemarks; } }
    public DateTime? TerminationDate {
      get { return terminationDate; }
      set {
        value = value?.Date;
        if (value != terminationDate) { terminationDate = value; NotifyPropertyChanged(); }
      }
    }
    public BoYesNoEnum ThursdayEnabled {
      get { return thursdayEnabled; }
      set { if (value != thursdayEnabled) { thursdayEnabled = value; NotifyPropertyChanged(); } }
    }
    public DateTime? ThursdayEnd {
      get { return thursdayEnd; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != thursdayEnd) { thursdayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? ThursdayStart {
      get { return thursdayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != thursdayStart) { thursdayStart = value; NotifyPropertyChanged(); }
      }
    }
    public BoYesNoEnum TuesdayEnabled {
      get { return tuesdayEnabled; }
      set { if (value != tuesdayEnabled) { tuesdayEnabled = value; NotifyPropertyChanged(); } }
    }
    public DateTime? TuesdayEnd {
      get { return tuesdayEnd; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != tuesdayEnd) { tuesdayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? TuesdayStart {
      get { return tuesdayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != tuesdayStart) { tuesdayStart = value; NotifyPropertyChanged(); }
      }
    }
    /// <summary>
    /// This property, not the userFields field, is the data member, so serializing the contract
    /// calls the getter and can trigger a database read.
    /// </summary>
    [DataMember]
    public UserFields UserFields {
      // On first access it reads the stored values from OCTR when the contract has a positive ID
      // and a client. Otherwise it makes an empty set. The result is assigned through the setter,
      // so it is cached and the change handler is attached. An empty set made with no client stays
      // until the BRAVOVO setter or Load replaces it.
      get { return userFields ?? (UserFields = (contractID > 0 && bravovo != null) ? new UserFields(bravovo.UFDataRead("OCTR", new string[] { "contractID" }, new object[] { contractID })) : new UserFields()); }
      // Subscribing makes each user-field change surface as a PropertyChanged of this contract.
      protected set { userFields = value; if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged; }
    }
    public BoYesNoEnum WednesdayEnabled {
      get { return wednesdayEnabled; }
      set { if (value != wednesdayEnabled) { wednesdayEnabled = value; NotifyPropertyChanged(); } }
    }
    public DateTime? WednesdayEnd {
      get { return wednesdayEnd; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != wednesdayEnd) { wednesdayEnd = value; NotifyPropertyChanged(); }
      }
    }
    public DateTime? WednesdayStart {
      get { return wednesdayStart; }
      set {
        value = Sb1Tools.FixSAPTime(value);
        if (value != wednesdayStart) { wednesdayStart = value; NotifyPropertyChanged(); }
      }
    }

    protected internal INonTransactableSb1Client BRAVOVO {
      get { return bravovo; }
      // Attaching a client fills in user-field definitions from OCTR only when no user fields are
      // present yet. It does not read the record itself.
      set { if (value != bravovo) { bravovo = value; if (bravovo != null && (userFields?.Count ?? 0) == 0) UserFields = new UserFields(bravovo.UFDataGetDef("OCTR")); } } }

    /// <summary>
    /// Field initializers give a new contract its defaults. DataContractSerializer does not run
    /// them on deserialization, so a deserialized contract gets all of these values from the data.
    /// </summary>
    [DataMember]
    protected Attachments attachments = new Attachments();
    [DataMember]
    protected int? contactCode;
    [DataMember]
    protected int contractID;
    [DataMember]
    protected string contractTemplate;
    [DataMember]
    protected BoContractTypes contractType = BoContractTypes.ct_SerialNumber;
    [DataMember]
    protected string customerCode;
    [DataMember]
    protected string customerName;
    [DataMember]
    protected string description;
    [DataMember]
    protected short? durationOfCoverage;
    [DataMember]
    protected DateTime? endDate;
    [DataMember]
    protected BoYesNoEnum fridayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? fridayEnd;
    [DataMember]
    protected DateTime? fridayStart;
    [DataMember]
    protected BoYesNoEnum includeHolidays = BoYesNoEnum.tNO;
    [DataMember]
    protected BoYesNoEnum includeLabor = BoYesNoEnum.tNO;
    [DataMember]
    protected BoYesNoEnum includeParts = BoYesNoEnum.tNO;
    [DataMember]
    protected BoYesNoEnum includeTravel = BoYesNoEnum.tNO;
    /// <summary>
    /// The lines are serialized with the contract. OnDeserializedMethod points their Ctr back at
    /// this instance.
    /// </summary>
    [DataMember]
     protected ServiceContractLines lines;
    [DataMember]
    protected BoYesNoEnum mondayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? mondayEnd;
    [DataMember]
    protected DateTime? mondayStart;
    [DataMember]
    protected short owner;
    [DataMember]
    protected string remarks;
    [DataMember]
    protected short? reminderTime;
    [DataMember]
    protected BoRemindUnits remindUnit = BoRemindUnits.reu_Days;
    [DataMember]
    protected BoYesNoEnum renewal = BoYesNoEnum.tNO;
    [DataMember]
    protected short? resolutionTime;
    [DataMember]
    protected BoResolutionUnits resolutionUnit = BoResolutionUnits.rsu_Days;
    [DataMember]
    protected short? responseTime;
    [DataMember]
    protected BoResponseUnit responseUnit = BoResponseUnit.boru_Hour;
    [DataMember]
    protected BoYesNoEnum saturdayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? saturdayEnd;
    [DataMember]
    protected DateTime? saturdayStart;
    [DataMember]
    protected ServiceTypeEnum serviceBPType = ServiceTypeEnum.srvcSales;
    [DataMember]
    protected BoServiceTypes serviceType = BoServiceTypes.bst_Regular;
    [DataMember]
    protected DateTime? startDate;
    [DataMember]
    protected BoSvcContractStatus status = BoSvcContractStatus.scs_Draft;
    [DataMember]
    protected BoYesNoEnum sundayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? sundayEnd;
    [DataMember]
    protected DateTime? sundayStart;
    [DataMember]
    protected string templateRemarks;
    [DataMember]
    protected DateTime? terminationDate;
    [DataMember]
    protected BoYesNoEnum thursdayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? thursdayEnd;
    [DataMember]
    protected DateTime? thursdayStart;
    [DataMember]
    protected BoYesNoEnum tuesdayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? tuesdayEnd;
    [DataMember]
    protected DateTime? tuesdayStart;
    /// <summary>
    /// Not a data member. It travels through the UserFields property instead.
    /// </summary>
    protected UserFields userFields;
    [DataMember]
    protected BoYesNoEnum wednesdayEnabled = BoYesNoEnum.tYES;
    [DataMember]
    protected DateTime? wednesdayEnd;
    [DataMember]
    protected DateTime? wednesdayStart;
    /// <summary>
    /// Not serialized, so the client must be reattached after deserialization.
    /// </summary>
    protected INonTransactableSb1Client bravovo;
    /// <summary>
    /// Set only by a non-copy Load, and Load(bool, bool) skips reading while it is true unless
    /// forced. It is serialized, so a deserialized contract that was loaded is not read again.
    /// </summary>
    [DataMember]
    protected bool loaded;
    /// <summary>
    /// These tables map the single-letter codes stored in the database to enum values, and
    /// ConvertValue2 uses them in Load.
    /// </summary>
    protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum>() { { "Y", BoYesNoEnum.tYES }, { "N", BoYesNoEnum.tNO } };
    protected static readonly Dictionary<string, BoContractTypes> contractTypes = new Dictionary<string, BoContractTypes>() { { "C", BoContractTypes.ct_Customer }, { "G", BoContractTypes.ct_ItemGroup }, { "S", BoContractTypes.ct_SerialNumber } };
    protected static readonly Dictionary<string, BoRemindUnits> remindUnits = new Dictionary<string, BoRemindUnits>() { { "D", BoRemindUnits.reu_Days }, { "W", BoRemindUnits.reu_Weeks }, { "M", BoRemindUnits.reu_Month } };
    protected static readonly Dictionary<string, BoResolutionUnits> resolutionUnits = new Dictionary<string, BoResolutionUnits>() { { "D", BoResolutionUnits.rsu_Days }, { "H", BoResolutionUnits.rsu_Hours } };
    protected static readonly Dictionary<string, BoResponseUnit> responseUnits = new Dictionary<string, BoResponseUnit>() { { "D", BoResponseUnit.boru_Day }, { "H", BoResponseUnit.boru_Hour } };
    protected static readonly Dictionary<string, ServiceTypeEnum> serviceTypes = new Dictionary<string, ServiceTypeEnum>() { { "R", ServiceTypeEnum.srvcSales }, { "P", ServiceTypeEnum.srvcPurchasing } };
    protected static readonly Dictionary<string, BoServiceTypes> boServiceTypes = new Dictionary<string, BoServiceTypes>() { { "R", BoServiceTypes.bst_Regular }, { "W", BoServiceTypes.bst_Warranty } };
    protected static readonly Dictionary<string, BoSvcContractStatus> contractStatuses = new Dictionary<string, BoSvcContractStatus>() { { "A", BoSvcContractStatus.scs_Approved }, { "F", BoSvcContractStatus.scs_Frozen }, { "D", BoSvcContractStatus.scs_Draft }, { "T", BoSvcContractStatus.scs_Terminated } };
    /// <summary>
    /// Leaves the contract with no client and ID 0, so Lines is null and UserFields is an empty set
    /// until BRAVOVO is set.
    /// </summary>
    public ServiceContract() { }

    /// <summary>
    /// Re-links the lines to this contract and forwards user-field changes after deserialization.
    /// The client is not a data member, so a deserialized contract has none until BRAVOVO is set.
    /// </summary>
    [OnDeserialized]
    protected void OnDeserializedMethod(StreamingContext context) {
      if (lines != null) lines.Ctr = this;
      if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged;
    }

    /// <summary>
    /// With ID 0, Load(false, false) skips the row read and only loads the user-field definitions.
    /// loaded stays false.
    /// </summary>
    public ServiceContract(INonTransactableSb1Client bravovo) : this(bravovo, 0) { }
    /// <summary>
    /// A positive ID makes the row read happen at once. If no row matches, the constructor throws
    /// Sb1Exception.
    /// </summary>
    public ServiceContract(INonTransactableSb1Client bravovo, int contractID) : this() { this.contractID = contractID; this.bravovo = bravovo; Load(false, false); }
    /// <summary>
    /// Builds the contract from a row that has already been read. No user fields are passed, so the
    /// getter reads them later from OCTR using the row's ContractID.
    /// </summary>
    protected internal ServiceContract(INonTransactableSb1Client bravovo, Dictionary<string, object> properties) {
      this.bravovo = bravovo; Load(properties, null, false); }
    /// <summary>
    /// Only stores the ID. Nothing is read, and no client is attached.
    /// </summary>
    protected internal ServiceContract(int contractID) : this() { this.contractID = contractID; }

    /// <summary>
    /// Every key used below must be present in the row, because the dictionary indexer throws for a
    /// missing key. With copy set, StartDate and EndDate keep their current values, loaded stays
    /// false, and the lines are rebuilt from the source contract.
    /// </summary>
    protected void Load(Dictionary<string, object> properties, IEnumerable<Models.UserField> userFields, bool copy) {
      // Needs the client. The attachment set is fetched from AtcEntry and replaces the existing
      // one.
      attachments = bravovo.AtcGet(Tools.ConvertValue<int>(properties["AtcEntry"]));
      contactCode = Tools.ConvertValue<int?>(properties["CntctCode"]);
      // A direct unbox, unlike the converted columns, so the row must hold ContractID as a boxed
      // int.
      contractID = (int)properties["ContractID"];
      contractTemplate = Tools.ConvertValue<string>(properties["CntrcTmplt"]);
      contractType = Tools.ConvertValue2<string, BoContractTypes>(properties["CntrcType"], contractTypes);
      customerCode = Tools.ConvertValue<string>(properties["CstmrCode"]);
      customerName = Tools.ConvertValue<string>(properties["CstmrName"]);
      description = Tools.ConvertValue<string>(properties["Descriptio"]);
      durationOfCoverage = Tools.ConvertValue<short?>(properties["duration"]);
      if (!copy) endDate = Tools.ConvertValue<DateTime?>(properties["EndDate"]);
      fridayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["FriEnabled"], yesNoEnum);
      // Times are stored as short integers and turned into DateTime by IntTime2DateTime. A null
      // column gives whatever that helper returns for null.
      fridayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["FriEnd"]));
      fridayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["FriStart"]));
      includeHolidays = Tools.ConvertValue2<string, BoYesNoEnum>(properties["InclHldays"], yesNoEnum);
      includeLabor = Tools.ConvertValue2<string, BoYesNoEnum>(properties["InclWork"], yesNoEnum);
      includeParts = Tools.ConvertValue2<string, BoYesNoEnum>(properties["InclParts"], yesNoEnum);
      includeTravel = Tools.ConvertValue2<string, BoYesNoEnum>(properties["InclTravel"], yesNoEnum);
      mondayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["MonEnabled"], yesNoEnum);
      mondayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["MonEnd"]));
      mondayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["MonStart"]));
      owner = Tools.ConvertValue<short>(properties["Owner"]);
      remarks = Tools.ConvertValue<string>(properties["Remarks2"]);
      reminderTime = Tools.ConvertValue<short?>(properties["RemindVal"]);
      remindUnit = Tools.ConvertValue2<string, BoRemindUnits>(properties["RemindUnit"], remindUnits);
      renewal = Tools.ConvertValue2<string, BoYesNoEnum>(properties["Renewal"], yesNoEnum);
      resolutionTime = Tools.ConvertValue<short?>(properties["ResponsVal"]);
      resolutionUnit = Tools.ConvertValue2<string, BoResolutionUnits>(properties["ResponsUnt"], resolutionUnits);
      responseTime = Tools.ConvertValue<short?>(properties["ResponseV"]);
      responseUnit = Tools.ConvertValue2<string, BoResponseUnit>(properties["ResponseU"], responseUnits);
      saturdayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["SatEnabled"], yesNoEnum);
      saturdayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["SatEnd"]));
      saturdayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["SatStart"]));
      serviceBPType = Tools.ConvertValue2<string, ServiceTypeEnum>(properties["BPType"], serviceTypes);
      serviceType = Tools.ConvertValue2<string, BoServiceTypes>(properties["SrvcType"], boServiceTypes);
      if (!copy) startDate = Tools.ConvertValue<DateTime?>(properties["StartDate"]);
      status = Tools.ConvertValue2<string, BoSvcContractStatus>(properties["Status"], contractStatuses);
      sundayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["SunEnabled"], yesNoEnum);
      sundayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["SunEnd"]));
      // Keys must match the row's column names exactly as they are spelled here.
      sundayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["SunStrart"]));
      templateRemarks = Tools.ConvertValue<string>(properties["Remarks1"]);
      terminationDate = Tools.ConvertValue<DateTime?>(properties["TermDate"]);
      thursdayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["ThuEnabled"], yesNoEnum);
      thursdayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["ThuEnd"]));
      thursdayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["ThuStart"]));
      tuesdayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["TueEnabled"], yesNoEnum);
      tuesdayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["TueEnd"]));
      tuesdayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["TueStart"]));
      // A set is passed only on the copy path. Assigning it through the setter attaches the change
      // handler. When none is passed, the existing set is kept.
      if (userFields != null) UserFields = new UserFields(userFields);
      wednesdayEnabled = Tools.ConvertValue2<string, BoYesNoEnum>(properties["WedEnabled"], yesNoEnum);
      wednesdayEnd = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["WedEnd"]));
      wednesdayStart = Sb1Tools.IntTime2DateTime(Tools.ConvertValue<short?>(properties["WedStart"]));
      // contractID still holds the source ID here, because Copy clears it only after Load returns.
      // So CTR1 is queried for the source's line numbers, and each line is copied into a fresh
      // collection whose Ctr is this contract.
      if (copy) { lines = new ServiceContractLines { Ctr = this };
        foreach (var l in Tools.Convert(bravovo.SapReadTable("SELECT Line FROM CTR1 WHERE ContractID = @contractID", new string[] { "@contractID" }, new object[] { contractID }), item => (short)item.Values.First())) lines.Add(new ServiceContractLine().Copy(this, l)); }
      // Only a real load marks the contract as loaded. A copy stays unloaded, so it can still be
      // loaded or copied again.
      loaded = !copy; }

    /// <summary>
    /// Returns true when it did work and false when nothing ran, either because the contract is
    /// already loaded and force is false or because no client is attached.
    /// </summary>
    protected bool Load(bool force, bool copy) {
      if ((!loaded | force) && bravovo != null) {
        if (contractID > 0) {
          var r = bravovo.SapReadRow(ServiceContracts.BaseQuery + " WHERE ContractID = @contractID", new string[] { "@contractID" }, new object[] { contractID });
          // A positive ID that matches no row throws instead of leaving the defaults in place.
          if (r == null) throw new Sb1Exception(global::BRAVOVO.Client.Models.BoObjectTypes.oServiceContracts, contractID, null, "No matching records found.", -2028);
          // Stored user-field values are fetched here only when copying. A normal load leaves them
          // to the lazy UserFields getter.
          Load(r, copy ? bravovo.UFDataRead("OCTR", new string[] { "contractID" }, new object[] { contractID }) : null, copy);
        }
        else {
          // A new contract gets only the field definitions, and only if it has none yet.
          if ((userFields?.Count ?? 0) == 0) UserFields = new UserFields(bravovo.UFDataGetDef("OCTR"));
        }
        return true;
      }
      return false;
    }
    /// <summary>
    /// Touching the lazy getters makes every line's user fields and the contract's own user fields
    /// load now, while the client is still attached, for example before serializing.
    /// </summary>
    public override ServiceContract Resolve() {
      foreach (var l in Lines) _ = l.UserFields;
      _ = UserFields;
      return this;
    }
    /// <summary>
    /// A contract made with ServiceContract(client) has loaded false, so Copy reads the source. One
    /// made with a positive ID is already loaded, so Load returns false and this throws
    /// InvalidOperationException.
    /// </summary>
    public ServiceContract Copy(int contractID) {
      this.contractID = contractID;
      if (!Load(false, true)) throw new InvalidOperationException();
      // Clearing the ID after the load makes the next Save add a new record instead of overwriting
      // the source.
      this.contractID = 0;
      return this; }

    /// <summary>
    /// Returns the ID of the saved record: the existing ID after an update, or the value CtrAdd
    /// returns.
    /// </summary>
    public virtual int Save() {
      if (contractID > 0) {
        // The client is parked in a local and the field is nulled during CtrUpdate. While it is
        // null, Lines returns null unless lines already exist, and UserFields returns an empty set
        // instead of reading the database. The field is assigned directly, not through BRAVOVO, so the
        // setter's user-field reload does not run.
        var bravovo = this.bravovo;
        this.bravovo = null;
        try { bravovo.CtrUpdate(this); }
        finally { this.bravovo = bravovo; }
        return contractID; }
      // The value returned by CtrAdd is passed back to the caller but not stored in contractID
      // here.
      return bravovo.CtrAdd(this);
    }

    /// <summary>
    /// Needs a saved contract with a positive ID. The client creates the copy and returns it as a
    /// new object, and this instance is left unchanged.
    /// </summary>
    public ServiceContract Duplicate() {
      if (contractID <= 0) throw new ArgumentException();
      return bravovo.CtrDuplicate(contractID); }

    /// <summary>
    /// The user field's own property name is passed on, so listeners see that name rather than
    /// "UserFields".
    /// </summary>
    protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raised only through OnLineChanged.
    /// </summary>
    public event LineChangedEventHandler<ServiceContractLine> LineChanged;

    /// <summary>
    /// Every property notification passes through here, so a subclass can override it to intercept
    /// or add to them.
    /// </summary>
    protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) { PropertyChanged?.Invoke(this, args); }
    protected internal void OnLineChanged(LineChangedEventArgs<ServiceContractLine> args) { LineChanged?.Invoke(this, args); }
    /// <summary>
    /// Called without an argument, as the setters do, the name of the calling property is filled
    /// in.
    /// </summary>
    [NotifyPropertyChangedInvocator]
    protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
  }
}
