/*
 * Holds one service call as an editable, data-contract-serializable object that reads and writes
 * the database through the INonTransactableSb1Client kept in bravovo. A call is filled either from
 * a ready row dictionary or by Load(bool, bool), which queries that row by serviceCallID and hands
 * it to the dictionary-based Load. After loading, each settable property normalizes its value and
 * raises PropertyChanged only on a real change, and user field changes are forwarded as
 * PropertyChanged of the call. The four line collections and the user fields are built lazily on
 * first access and read through the layer, so BRAVOVO must be attached first; after
 * deserialization it is null and must be set again. Save updates the stored call when the ID is
 * above zero and adds a new one otherwise.
 */
using TelviTix;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Only members marked DataMember take part in serialization. That covers every field in the
    /// block below and the UserFields property, but not bravovo or the events. Resolve, overridden
    /// further down, comes from the DataContractSerializable&lt;ServiceCall&gt; base.
    /// </summary>
    [DataContract]
    public class ServiceCall : DataContractSerializable<ServiceCall>, INotifyPropertyChanged, Models.ISupportsAttachments, Models.ISupportsUserFields
    {
        #region Fields
        #region DataMember Fields
        /// <summary>
        /// Stays null until Activities is read with a layer attached, or until a copying Load
        /// creates it and fills it with copied lines.
        /// </summary>
        [DataMember]
        protected ServiceCallActivities activities;
        /// <summary>
        /// Starts as an empty collection, so Attachments never returns null on a new call. The
        /// row-based Load replaces the instance with whatever AtcGet returns for the stored
        /// AtcEntry.
        /// </summary>
        [DataMember]
        protected Attachments attachments = new Attachments();
        [DataMember]
        protected string addressName;
        [DataMember]
        protected BoAddressType? addressType;
        [DataMember]
        protected DateTime? assignedDate;
        [DataMember]
        protected short? assignedTime;
        [DataMember]
        protected short? assigneeCode;
        /// <summary>
        /// Yes/no flags default to tNO on a new call. Load maps the stored "Y" and "N" codes onto
        /// them through yesNoEnum.
        /// </summary>
        [DataMember]
        protected BoYesNoEnum belongsToAQueue = BoYesNoEnum.tNO;
        [DataMember]
        protected short? callType;
        [DataMember]
        protected string city;
        [DataMember]
        protected DateTime? closingDate;
        /// <summary>
        /// Times of day are kept as DateTime values. Load builds them from the stored integer time
        /// with IntTime2DateTime.
        /// </summary>
        [DataMember]
        protected DateTime? closingTimeEx;
        [DataMember]
        protected int? contactCode;
        [DataMember]
        protected DateTime? contractEndDate;
        [DataMember]
        protected int? contractID;
        [DataMember]
        protected string country;
        /// <summary>
        /// Taken from the clock when the object is constructed. This field keeps only the date
        /// part, and creationTime keeps a FixSAPTime-adjusted time. A row-based Load overwrites
        /// both with the stored values.
        /// </summary>
        [DataMember]
        protected DateTime creationDate = DateTime.Now.Date;
        [DataMember]
        protected DateTime creationTime = Sb1Tools.FixSAPTime(DateTime.Now);
        [DataMember]
        protected string customerCode;
        [DataMember]
        protected string customerName;
        [DataMember]
        protected string customerRefNo;
        [DataMember]
        protected string description;
        [DataMember]
        protected BoYesNoEnum displayInCalendar = BoYesNoEnum.tNO;
        [DataMember]
        protected int? docNum;
        /// <summary>
        /// A new call defaults to 15 together with durationType du_Minuts, i.e. fifteen minutes,
        /// until a property setter or Load changes either value.
        /// </summary>
        [DataMember]
        protected decimal duration = 15;
        [DataMember]
        protected BoDurations durationType = BoDurations.du_Minuts;
        [DataMember]
        protected DateTime? endDuedate;
        [DataMember]
        protected DateTime? endTime;
        /// <summary>
        /// Has no initializer, so it holds the default value of BoYesNoEnum until Load maps the
        /// stored isEntitled code through isEntitled.
        /// </summary>
        [DataMember]
        protected BoYesNoEnum entitledforService;
        [DataMember]
        protected ServiceCallInventoryExpenses expenses;
        [DataMember]
        protected BoYesNoEnum? handWritten;
        [DataMember]
        protected string internalSerialNum;
        [DataMember]
        protected string itemCode;
        [DataMember]
        protected string itemDescription;
        [DataMember]
        protected short? itemGroupCode;
        [DataMember]
        protected short? location;
        [DataMember]
        protected string manufacturerSerialNum;
        [DataMember]
        protected short? origin;
        [DataMember]
        protected string periodIndicator;
        /// <summary>
        /// New calls start at scp_Low. Load maps the stored one-letter code through
        /// svcCallPriorities.
        /// </summary>
        [DataMember]
        protected BoSvcCallPriorities priority = BoSvcCallPriorities.scp_Low;
        [DataMember]
        protected short? problemSubType;
        [DataMember]
        protected short? problemType;
        [DataMember]
        protected string queue;
        [DataMember]
        protected BoYesNoEnum reminder = BoYesNoEnum.tNO;
        [DataMember]
        protected decimal? reminderPeriod;
        [DataMember]
        protected BoDurations? reminderType;
        [DataMember]
        protected string resolution;
        [DataMember]
        protected DateTime? resolutionDate;
        [DataMember]
        protected DateTime? resolutionOnDate;
        [DataMember]
        protected int? resolutionOnTime;
        [DataMember]
        protected DateTime? resolutionTime;
        [DataMember]
        protected short? responder;
        [DataMember]
        protected short? responseAssignee;
        [DataMember]
        protected DateTime? responseByDate;
        [DataMember]
        protected short? responseByTime;
        [DataMember]
        protected DateTime? responseOnDate;
        [DataMember]
        protected short? responseOnTime;
        [DataMember]
        protected string room;
        [DataMember]
        protected ServiceCallSchedulings schedulings;
        [DataMember]
        protected short? series;
        /// <summary>
        /// New calls default to srvcSales. Load maps the stored BPType code through serviceTypes.
        /// </summary>
        [DataMember]
        protected ServiceTypeEnum serviceBPType = ServiceTypeEnum.srvcSales;
        /// <summary>
        /// Zero or less marks a call that is not in the database. In that case Load(bool, bool)
        /// skips the row query, UserFields does not read stored values, and Save adds instead of
        /// updating.
        /// </summary>
        [DataMember]
        protected int serviceCallID;
        [DataMember]
        protected ServiceCallSolutions solutions;
        [DataMember]
        protected DateTime startDate = DateTime.Now.Date;
        [DataMember]
        protected DateTime startTime = Sb1Tools.FixSAPTime(DateTime.Now);
        [DataMember]
        protected string state;
        /// <summary>
        /// New calls start with -3. The row-based Load replaces it with the stored status.
        /// </summary>
        [DataMember]
        protected short status = -3;
        [DataMember]
        protected string street;
        [DataMember]
        protected string subject;
        [DataMember]
        protected int? technicianCode;
        [DataMember]
        protected short? updatedTime;
        /// <summary>
        /// The row-based Load sets this to true unless it is copying. While it is true, Load(bool,
        /// bool) does nothing unless force is passed. Because it is a DataMember, a deserialized
        /// call keeps this state.
        /// </summary>
        [DataMember]
        protected bool loaded;
        #endregion

        /// <summary>
        /// Neither field is serialized directly. User fields travel through the UserFields
        /// property, and the layer must be re-attached through BRAVOVO.
        /// </summary>
        protected UserFields userFields;
        /// <summary>
        /// Every database read and write in this class goes through this reference, and null means
        /// detached. While it is null, the lazy collections return null and Save cannot reach the
        /// database.
        /// </summary>
        protected INonTransactableSb1Client bravovo;
        #endregion

        #region Properties
        /// <summary>
        /// The collection is created only when a layer is attached. Without one this returns null
        /// and caches nothing, so a later access after BRAVOVO is set still creates it.
        /// </summary>
        public ServiceCallActivities Activities { get { return activities ?? (activities = bravovo == null ? null : new ServiceCallActivities(this)); } }

        /// <summary>
        /// Every settable property follows this pattern: the incoming value is compared with the
        /// field, and an equal value returns before anything is written. Only a real change stores
        /// the value and raises PropertyChanged, with the property name supplied by
        /// CallerMemberName. For strings, == compares content, and null equals null.
        /// </summary>
        public string AddressName
        {
            get { return addressName; }
            set
            {
                if (value == addressName)
                    return;

                addressName = value;
                NotifyPropertyChanged();
            }
        }

        public BoAddressType? AddressType
        {
            get { return addressType; }
            set
            {
                // Comparing nullable values lifts ==, so null to null counts as unchanged, while
                // null to a value or a value to null raises the event.
                if (value == addressType)
                    return;

                addressType = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Getter-only, like AssignedTime, ContractEndDate, EntitledforService, PeriodIndicator and
        /// the response and resolution-on fields. These fields are written only by the row-based
        /// Load and cannot be edited through this class.
        /// </summary>
        public DateTime? AssignedDate { get { return assignedDate; } }

        public short? AssignedTime { get { return assignedTime; } }

        public short? AssigneeCode
        {
            get { return assigneeCode; }
            set
            {
                if (value == assigneeCode)
                    return;

                assigneeCode = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// There is no setter, so attachments are edited through the returned collection itself. A
        /// row-based Load swaps in a new instance, so a reference taken earlier then points at the
        /// old one.
        /// </summary>
        public Attachments Attachments { get { return attachments; } }

        public BoYesNoEnum BelongsToAQueue
        {
            get { return belongsToAQueue; }
            set
            {
                if (value == belongsToAQueue)
                    return;

                belongsToAQueue = value;
                NotifyPropertyChanged();
            }
        }

        public short? CallType
        {
            get { return callType; }
            set
            {
                if (value == callType)
                    return;

                callType = value;
                NotifyPropertyChanged();
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                if (value == city)
                    return;

                city = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? ClosingDate
        {
            get { return closingDate; }
            set
            {
                // The time of day is dropped before the comparison. For example, if noon is stored
                // and 17:45 on the same day is set, both reduce to midnight of that day, so
                // nothing is stored and no event is raised.
                value = value?.Date;
                if (value == closingDate)
                    return;

                closingDate = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? ClosingTimeEx
        {
            get { return closingTimeEx; }
            set
            {
                // The value is normalized by FixSAPTime before the comparison. A value that
                // normalizes to the stored one therefore counts as unchanged.
                value = Sb1Tools.FixSAPTime(value);
                if (value == closingTimeEx)
                    return;

                closingTimeEx = value;
                NotifyPropertyChanged();
            }
        }

        public int? ContactCode
        {
            get { return contactCode; }
            set
            {
                if (value == contactCode)
                    return;

                contactCode = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? ContractEndDate { get { return contractEndDate; } }

        public int? ContractID
        {
            get { return contractID; }
            set
            {
                if (value == contractID)
                    return;

                contractID = value;
                NotifyPropertyChanged();
            }
        }

        public string Country
        {
            get { return country; }
            set
            {
                if (value == country)
                    return;

                country = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime CreationDate
        {
            get { return creationDate; }
            set
            {
                // Same reduction to the date part as ClosingDate. Because this property is not
                // nullable, there is no null case to handle.
                value = value.Date;
                if (value == creationDate)
                    return;

                creationDate = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime CreationTime
        { 
            get { return creationTime; }
            set
            {
                // The value is normalized with FixSAPTime before the comparison, as in
                // ClosingTimeEx.
                value = Sb1Tools.FixSAPTime(value);
                if (value == creationTime)
                    return;

                creationTime = value;
                NotifyPropertyChanged();
            }
        }

        public string CustomerCode
        {
            get { return customerCode; }
            set
            {
                if (value == customerCode)
                    return;

                customerCode = value;
                NotifyPropertyChanged();
            }
        }

        public string CustomerName
        {
            get { return customerName; }
            set
            {
                if (value == customerName)
                    return;

                customerName = value;
                NotifyPropertyChanged();
            }
        }

        public string CustomerRefNo
        {
            get { return customerRefNo; }
            set
            {
                if (value == customerRefNo)
                    return;

                customerRefNo = value;
                NotifyPropertyChanged();
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (value == description)
                    return;

                description = value;
                NotifyPropertyChanged();
            }
        }

        public BoYesNoEnum DisplayInCalendar
        {
            get { return displayInCalendar; }
            set
            {
                if (value == displayInCalendar)
                    return;

                displayInCalendar = value;
                NotifyPropertyChanged();
            }
        }

        public int? DocNum
        {
            get { return docNum; }
            set
            {
                if (value == docNum)
                    return;

                docNum = value;
                NotifyPropertyChanged();
            }
        }

        public decimal Duration
        {
            get { return duration; }
            set
            {
                // Decimal equality compares values, not scale. Setting 15.0 while 15 is stored
                // therefore returns early and raises nothing.
                if (value == duration)
                    return;

                duration = value;
                NotifyPropertyChanged();
            }
        }

        public BoDurations DurationType
        {
            get { return durationType; }
            set
            {
                if (value == durationType)
                    return;

                durationType = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? EndDuedate
        {
            get { return endDuedate; }
            set
            {
                // The value is reduced to its date part before the comparison, so only a change of
                // day counts.
                value = value?.Date;
                if (value == endDuedate)
                    return;

                endDuedate = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? EndTime
        {
            get { return endTime; }
            set
            {
                // The value is normalized with FixSAPTime before the comparison, like the other
                // time properties.
                value = Sb1Tools.FixSAPTime(value);
                if (value == endTime)
                    return;

                endTime = value;
                NotifyPropertyChanged();
            }
        }

        public BoYesNoEnum EntitledforService { get { return entitledforService; } }

        /// <summary>
        /// Built lazily like Activities: it returns null without a layer and caches the collection
        /// once one is attached.
        /// </summary>
        public ServiceCallInventoryExpenses Expenses { get { return expenses ?? (expenses = bravovo == null ? null : new ServiceCallInventoryExpenses(this)); } }

        public BoYesNoEnum? HandWritten
        {
            get { return handWritten; }
            set
            {
                if (value == handWritten)
                    return;

                handWritten = value;
                NotifyPropertyChanged();
            }
        }

        public string InternalSerialNum
        {
            get { return internalSerialNum; }
            set
            {
                if (value == internalSerialNum)
                    return;

                internalSerialNum = value;
                NotifyPropertyChanged();
            }
        }

        public string ItemCode
        {
            get { return itemCode; }
            set
            {
                if (value == itemCode)
                    return;

                itemCode = value;
                NotifyPropertyChanged();
            }
        }

        public string ItemDescription
        {
            get { return itemDescription; }
            set
            {
                if (value == itemDescription)
                    return;

                itemDescription = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The stored value is a short?, and this getter widens it to int?. There is no setter.
        /// </summary>
        public int? ItemGroupCode { get { return itemGroupCode; } }

        public short? Location
        {
            get { return location; }
            set
            {
                if (value == location)
                    return;

                location = value;
                NotifyPropertyChanged();
            }
        }

        public string ManufacturerSerialNum
        {
            get { return manufacturerSerialNum; }
            set
            {
                if (value == manufacturerSerialNum)
                    return;

                manufacturerSerialNum = value;
                NotifyPropertyChanged();
            }
        }

        public short? Origin
        {
            get { return origin; }
            set
            {
                if (value == origin)
                    return;

                origin = value;
                NotifyPropertyChanged();
            }
        }

        public string PeriodIndicator { get { return periodIndicator; } }

        public BoSvcCallPriorities Priority
        {
            get { return priority; }
            set
            {
                if (value == priority)
                    return;

                priority = value;
                NotifyPropertyChanged();
            }
        }

        public short? ProblemSubType
        {
            get { return problemSubType; }
            set
            {
                if (value == problemSubType)
                    return;

                problemSubType = value;
                NotifyPropertyChanged();
            }
        }

        public short? ProblemType
        {
            get { return problemType; }
            set
            {
                if (value == problemType)
                    return;

                problemType = value;
                NotifyPropertyChanged();
            }
        }

        public string Queue
        {
            get { return queue; }
            set
            {
                if (value == queue)
                    return;

                queue = value;
                NotifyPropertyChanged();
            }
        }

        public BoYesNoEnum Reminder
        {
            get { return reminder; }
            set
            {
                if (value == reminder)
                    return;

                reminder = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Settable without any check against ReminderType or Reminder. The three values are stored
        /// independently.
        /// </summary>
        public decimal? ReminderPeriod
        {
            get { return reminderPeriod; }
            set
            {
                if (value == reminderPeriod)
                    return;

                reminderPeriod = value;
                NotifyPropertyChanged();
            }
        }

        public BoDurations? ReminderType
        {
            get { return reminderType; }
            set
            {
                if (value == reminderType)
                    return;

                reminderType = value;
                NotifyPropertyChanged();
            }
        }

        public string Resolution
        {
            get { return resolution; }
            set
            {
                if (value == resolution)
                    return;

                resolution = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? ResolutionDate
        {
            get { return resolutionDate; }
            set
            {
                // The value is reduced to its date part before the comparison, as in ClosingDate.
                value = value?.Date;
                if (value == resolutionDate)
                    return;

                resolutionDate = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime? ResolutionOnDate { get { return resolutionOnDate; } }

        /// <summary>
        /// The field is int?, but Load fills it from a short? read, so stored values fit in the
        /// short range.
        /// </summary>
        public int? ResolutionOnTime { get { return resolutionOnTime; } }

        public DateTime? ResolutionTime
        {
            get { return resolutionTime; }
            set
            {
                // The value is normalized with FixSAPTime before the comparison.
                value = Sb1Tools.FixSAPTime(value);
                if (value == resolutionTime)
                    return;

                resolutionTime = value;
                NotifyPropertyChanged();
            }
        }

        public short? Responder { get { return responder; } }

        public short? ResponseAssignee { get { return responseAssignee; } }

        public DateTime? ResponseByDate { get { return responseByDate; } }

        public short? ResponseByTime { get { return responseByTime; } }

        public DateTime? ResponseOnDate { get { return responseOnDate; } }

        public short? ResponseOnTime { get { return responseOnTime; } }

        public string Room
        {
            get { return room; }
            set
            {
                if (value == room)
                    return;

                room = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Built lazily like Activities: it returns null while bravovo is null, then creates and
        /// caches the collection.
        /// </summary>
        public ServiceCallSchedulings Schedulings { get { return schedulings ?? (schedulings = bravovo == null ? null : new ServiceCallSchedulings(this)); } }

        public short? Series
        {
            get { return series; }
            set
            {
                if (value == series)
                    return;

                series = value;
                NotifyPropertyChanged();
            }
        }

        public ServiceTypeEnum ServiceBPType
        {
            get { return serviceBPType; }
            set
            {
                if (value == serviceBPType)
                    return;

                serviceBPType = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// There is no setter. The ID is fixed by a constructor or by the row-based Load, which
        /// reads it from the callID column.
        /// </summary>
        public int ServiceCallID { get { return serviceCallID; } }

        /// <summary>
        /// Built lazily like Activities: it returns null while bravovo is null, then creates and
        /// caches the collection.
        /// </summary>
        public ServiceCallSolutions Solutions { get { return solutions ?? (solutions = bravovo == null ? null : new ServiceCallSolutions(this)); } }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                // The value is reduced to its date part before the comparison, as in CreationDate.
                value = value.Date;
                if (value == startDate)
                    return;

                startDate = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime StartTime
        {
            get { return startTime; }
            set
            {
                // The value is normalized with FixSAPTime before the comparison.
                value = Sb1Tools.FixSAPTime(value);
                if (value == startTime)
                    return;

                startTime = value;
                NotifyPropertyChanged();
            }
        }

        public string State
        {
            get { return state; }
            set
            {
                if (value == state)
                    return;

                state = value;
                NotifyPropertyChanged();
            }
        }

        public short Status
        {
            get { return status; }
            set
            {
                // Any short is accepted. There is no range or transition check here.
                if (value == status)
                    return;

                status = value;
                NotifyPropertyChanged();
            }
        }

        public string Street
        {
            get { return street; }
            set
            {
                if (value == street)
                    return;

                street = value;
                NotifyPropertyChanged();
            }
        }

        public string Subject
        {
            get { return subject; }
            set
            {
                if (value == subject)
                    return;

                subject = value;
                NotifyPropertyChanged();
            }
        }

        public int? TechnicianCode
        {
            get { return technicianCode; }
            set
            {
                if (value == technicianCode)
                    return;

                technicianCode = value;
                NotifyPropertyChanged();
            }
        }

        public short? UpdatedTime { get { return updatedTime; } }

        /// <summary>
        /// Because this property, not the field, is the DataMember, serialization goes through the
        /// getter. Serializing a call whose userFields is still null therefore runs the lazy load
        /// first.
        /// </summary>
        [DataMember]
        public UserFields UserFields
        {
            // Unlike the line collections, this getter caches something even without a layer. When
            // the ID is zero or less or bravovo is null, it stores a new UserFields(); otherwise
            // it stores the stored values of the OSCL row whose callID matches. The assignment
            // goes through the setter so the change handler is attached.
            get { return userFields ?? (UserFields = serviceCallID <= 0 || bravovo == null ? new() : new UserFields(bravovo.UFDataRead("OSCL", new string[] { "callID" }, new object[] { serviceCallID }))); }
            protected set
            {
                // Each assigned instance gets UserFields_PropertyChanged attached. A change to any
                // user field then surfaces as PropertyChanged of the call. Assigning null stores
                // null, and the next get lazily rebuilds the instance.
                userFields = value;
                if (userFields != null)
                    userFields.PropertyChanged += UserFields_PropertyChanged;
            }
        }

        /// <summary>
        /// Assigning the same reference returns early, so re-attaching the current layer does not
        /// reload anything. Setting null detaches the layer but keeps all data already in memory.
        /// </summary>
        protected internal INonTransactableSb1Client? BRAVOVO
        {
            get { return bravovo; }
            set
            {
                if (value == bravovo)
                    return;

                bravovo = value;
                // When a layer is attached and there are no user fields yet (null or a count of
                // zero), the OSCL field definitions are fetched. Existing non-empty user fields
                // are left alone.
                if (bravovo != null && (userFields?.Count ?? 0) == 0)
                    UserFields = new(bravovo.UFDataGetDef("OSCL"));
            }
        }
        #endregion

        #region Static XML to Dictionary Converters
        /// <summary>
        /// These maps turn the one-letter codes in stored rows into enum values; Load passes them
        /// to ConvertValue or ConvertValue2. yesNoEnum serves every Y/N column: isQueue,
        /// DisplInCal, Handwrtten and Reminder.
        /// </summary>
        protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new()
        {
            { "Y", BoYesNoEnum.tYES },
            { "N", BoYesNoEnum.tNO }
        };

        /// <summary>
        /// Kept apart from yesNoEnum because the isEntitled column uses "C" rather than "Y" for
        /// tYES.
        /// </summary>
        protected static readonly Dictionary<string, BoYesNoEnum> isEntitled = new()
        {
            { "C", BoYesNoEnum.tYES },
            { "N", BoYesNoEnum.tNO }
        };

        /// <summary>
        /// Used only for the AddrType column. "S" maps to bo_ShipTo and "B" to bo_BillTo.
        /// </summary>
        protected static readonly Dictionary<string, BoAddressType> boAddressTypes = new()
        {
            { "S", BoAddressType.bo_ShipTo },
            { "B", BoAddressType.bo_BillTo }
        };

        /// <summary>
        /// Shared by DurType and RemType, so the duration and the reminder use the same M/H/D
        /// units.
        /// </summary>
        protected static readonly Dictionary<string, BoDurations> boDurations = new()
        {
            { "M", BoDurations.du_Minuts },
            { "H", BoDurations.du_Hours },
            { "D", BoDurations.du_Days }
        };

        /// <summary>
        /// Used for the priority column, with one letter for each of the three priority levels.
        /// </summary>
        protected static readonly Dictionary<string, BoSvcCallPriorities> svcCallPriorities = new()
        {
            { "L", BoSvcCallPriorities.scp_Low },
            { "M", BoSvcCallPriorities.scp_Medium },
            { "H", BoSvcCallPriorities.scp_High }
        };

        /// <summary>
        /// Used for the BPType column. "R" maps to srvcSales and "P" to srvcPurchasing.
        /// </summary>
        protected static readonly Dictionary<string, ServiceTypeEnum> serviceTypes = new()
        {
            { "R", ServiceTypeEnum.srvcSales },
            { "P", ServiceTypeEnum.srvcPurchasing }
        };
        #endregion

        #region (De)serialization constructors and methods
        /// <summary>
        /// Events, bravovo and userFields are not DataMembers and are not restored by deserialization.
        /// This step points each restored line collection's Scl back at this call and re-attaches
        /// the user-field handler. bravovo stays null until BRAVOVO is set.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            // A collection that was null when serialized stays null here and is created lazily
            // once a layer is attached.
            if (activities != null)
                activities.Scl = this;
            if (expenses != null)
                expenses.Scl = this;
            if (schedulings != null)
                schedulings.Scl = this;
            if (solutions != null)
                solutions.Scl = this;
            // Event subscriptions are not serialized, so without this line user field changes
            // would no longer reach PropertyChanged.
            if (userFields != null)
                userFields.PropertyChanged += UserFields_PropertyChanged;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor that creates a blank Service Call instance.
        /// </summary>
        public ServiceCall() { }

        /// <summary>
        /// Constructor that creates a Service Call shell that can be populated.
        /// </summary>
        /// <param name="bravovo">BRAVOVO layer</param>
        public ServiceCall(INonTransactableSb1Client bravovo) : this(bravovo, 0) { }

        /// <summary>
        /// Constructor that creates a Service Call instance and automatically loads the selected service call if it exists.
        /// </summary>
        /// <param name="bravovo">BRAVOVO layer</param>
        /// <param name="serviceCallID">Service Call Number (If zero or less, creates a Service Call shell that can be populated).</param>
        /// <exception cref="Sb1Exception">No matching records were found.</exception>
        public ServiceCall(INonTransactableSb1Client bravovo, int serviceCallID) : this()
        {
            // Both fields must be set before Load: it skips everything without bravovo and only
            // queries when the ID is above zero.
            this.serviceCallID = serviceCallID;
            this.bravovo = bravovo;

            // With an ID above zero this reads the stored row and throws Sb1Exception if none
            // exists. With an ID of zero or less it only fetches the user field definitions. A
            // null bravovo makes it do nothing, and the call keeps its defaults.
            Load(false, false);
        }

        /// <summary>
        /// Do not use.
        /// This constructor is used by the BRAVOVO layer to create instances from a returned collection.
        /// </summary>
        /// <param name="bravovo"></param>
        /// <param name="properties"></param>
        protected internal ServiceCall(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
        {
            // bravovo must be assigned before Load, because Load reads attachments through it.
            this.bravovo = bravovo;
            // copy is false, so loaded ends up true and no user field values are passed in. The
            // UserFields getter reads them by callID on first access.
            Load(properties, null, false);
        }

        /// <summary>
        /// The minimal constructor required to support WCF.
        /// </summary>
        protected internal ServiceCall(int serviceCallID) : this()
        {
            // Nothing is loaded here. bravovo stays null and loaded stays false, so the lazy
            // collections return null until BRAVOVO is set.
            this.serviceCallID = serviceCallID;
        }
        #endregion

        #region Protected Load methods
        /// <summary>
        /// properties is one row keyed by column name, like the one SapReadRow returns. Every key
        /// read below must be present, or the Dictionary indexer throws KeyNotFoundException.
        /// Fields are written directly rather than through the properties, so loading raises no
        /// PropertyChanged events.
        /// </summary>
        protected void Load(Dictionary<string, object> properties, IEnumerable<UserField>? userFields, bool copy)
        {
            addressName = properties["AddrName"].ConvertValue<string>();
            // The nullable enum fields (addressType, handWritten, reminderType) go through the
            // ConvertValue overload that takes a map. The non-nullable enum fields use
            // ConvertValue2 with the same kind of map.
            addressType = properties["AddrType"].ConvertValue<string, BoAddressType>(boAddressTypes);
            assignedDate = properties["AssignDate"].ConvertValue<DateTime?>();
            assignedTime = properties["AssignTime"].ConvertValue<short?>();
            assigneeCode = properties["assignee"].ConvertValue<short?>();
            // This uses bravovo unconditionally, so every caller must set bravovo before calling this
            // Load.
            attachments = bravovo.AtcGet(properties["AtcEntry"].ConvertValue<int>());
            belongsToAQueue = properties["isQueue"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
            callType = properties["callType"].ConvertValue<short?>();
            city = properties["City"].ConvertValue<string>();
            closingDate = properties["closeDate"].ConvertValue<DateTime?>();
            // Times are stored as integers and turned into DateTime values with IntTime2DateTime.
            // The integer type read differs by column: short? here and for resolTime, short for
            // createTime, int? for EndTime and int for StartTime.
            closingTimeEx = properties["closeTime"].ConvertValue<short?>().IntTime2DateTime();
            contactCode = properties["contctCode"].ConvertValue<int?>();
            contractEndDate = properties["cntrctDate"].ConvertValue<DateTime?>();
            contractID = properties["contractID"].ConvertValue<int?>();
            country = properties["Country"].ConvertValue<string>();
            creationDate = properties["createDate"].ConvertValue<DateTime>();
            creationTime = properties["createTime"].ConvertValue<short>().IntTime2DateTime();
            customerCode = properties["customer"].ConvertValue<string>();
            customerName = properties["custmrName"].ConvertValue<string>();
            customerRefNo = properties["NumAtCard"].ConvertValue<string>();
            description = properties["descrption"].ConvertValue<string>();
            displayInCalendar = properties["DisplInCal"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
            // Read as a non-nullable int and then widened into the nullable field.
            docNum = properties["DocNum"].ConvertValue<int>();
            duration = properties["Duration"].ConvertValue<decimal>();
            durationType = properties["DurType"].ConvertValue2<string, BoDurations>(boDurations);
            endDuedate = properties["EndDate"].ConvertValue<DateTime?>();
            endTime = properties["EndTime"].ConvertValue<int?>().IntTime2DateTime();
            entitledforService = properties["isEntitled"].ConvertValue2<string, BoYesNoEnum>(isEntitled);
            handWritten = properties["Handwrtten"].ConvertValue<string, BoYesNoEnum>(yesNoEnum);
            internalSerialNum = properties["internalSN"].ConvertValue<string>();
            itemCode = properties["itemCode"].ConvertValue<string>();
            itemDescription = properties["itemName"].ConvertValue<string>();
            itemGroupCode = properties["itemGroup"].ConvertValue<short?>();
            location = properties["Location"].ConvertValue<short?>();
            manufacturerSerialNum = properties["manufSN"].ConvertValue<string>();
            origin = properties["origin"].ConvertValue<short?>();
            periodIndicator = properties["PIndicator"].ConvertValue<string>();
            priority = properties["priority"].ConvertValue2<string, BoSvcCallPriorities>(svcCallPriorities);
            problemSubType = properties["ProSubType"].ConvertValue<short?>();
            problemType = properties["problemTyp"].ConvertValue<short?>();
            queue = properties["Queue"].ConvertValue<string>();
            reminder = properties["Reminder"].ConvertValue2<string, BoYesNoEnum>(yesNoEnum);
            reminderPeriod = properties["RemQty"].ConvertValue<decimal?>();
            reminderType = properties["RemType"].ConvertValue<string, BoDurations>(boDurations);
            resolution = properties["resolution"].ConvertValue<string>();
            resolutionDate = properties["resolDate"].ConvertValue<DateTime?>();
            resolutionOnDate = properties["resolOnDat"].ConvertValue<DateTime?>();
            resolutionOnTime = properties["resolOnTim"].ConvertValue<short?>();
            resolutionTime = properties["resolTime"].ConvertValue<short?>().IntTime2DateTime();
            responder = properties["responder"].ConvertValue<short?>();
            responseAssignee = properties["respAssign"].ConvertValue<short?>();
            responseByDate = properties["respByDate"].ConvertValue<DateTime?>();
            responseByTime = properties["respByTime"].ConvertValue<short?>();
            responseOnDate = properties["respOnDate"].ConvertValue<DateTime?>();
            responseOnTime = properties["respOnTime"].ConvertValue<short?>();
            room = properties["Room"].ConvertValue<string>();
            series = properties["Series"].ConvertValue<short?>();
            serviceBPType = properties["BPType"].ConvertValue2<string, ServiceTypeEnum>(serviceTypes);
            // A direct unboxing cast: the column must hold a boxed int. A boxed short or long
            // throws InvalidCastException, and null throws NullReferenceException.
            serviceCallID = (int)properties["callID"];
            startDate = properties["StartDate"].ConvertValue<DateTime>();
            startTime = properties["StartTime"].ConvertValue<int>().IntTime2DateTime();
            state = properties["State"].ConvertValue<string>();
            status = properties["status"].ConvertValue<short>();
            street = properties["Street"].ConvertValue<string>();
            subject = properties["subject"].ConvertValue<string>();
            technicianCode = properties["technician"].ConvertValue<int?>();
            updatedTime = properties["UpdateTime"].ConvertValue<short?>();

            // The parameter shadows the field of the same name, so this tests the parameter. When
            // it is null, as on every non-copy load, the existing field stays as it was.
            if (userFields != null)
                UserFields = new UserFields(userFields);

            // Copying re-reads each line set of the source call by serviceCallID and adds a copy
            // of every line. A missing line collection is made empty here, as the lazy properties
            // would read the source call's stored lines into it.
            if (copy)
            {
                // Reads the activity line numbers of the call being copied from SCL5 in VisOrder
                // order. Each first column is unboxed straight to short, so it must be stored as a
                // short. Lines are appended to any collection that already exists.
                foreach (short line in bravovo.SapReadTable("SELECT Line FROM SCL5 WHERE SrvcCallId = @srvcCallId ORDER BY VisOrder", 
                    new string[] { "@srvcCallId" }, new object[] { serviceCallID }).Convert(item => (short)item.Values.First()))
                    (activities ??= new ServiceCallActivities { Scl = this }).Add(new ServiceCallActivity().Copy(this, line));

                // Inventory expense lines come from SCL4, again in VisOrder order. Each line is
                // copied into this call's expenses collection, which is created with Scl pointing
                // here if it is missing.
                foreach (short line in bravovo.SapReadTable("SELECT Line FROM SCL4 WHERE SrcvCallID = @srcvCallID ORDER BY VisOrder", 
                    new string[] { "@srcvCallID" }, new object[] { serviceCallID }).Convert(item => (short)item.Values.First()))
                    (expenses ??= new ServiceCallInventoryExpenses { Scl = this }).Add(new ServiceCallInventoryExpense().Copy(this, line));

                // Scheduling lines come from SCL6. This query has no ORDER BY, so lines are added
                // in the order the database returns them.
                foreach (short line in bravovo.SapReadTable("SELECT Line FROM SCL6 WHERE SrcvCallID = @srcvCallID", 
                    new string[] { "@srcvCallID" }, new object[] { serviceCallID }).Convert(item => (short)item.Values.First()))
                    (schedulings ??= new ServiceCallSchedulings { Scl = this }).Add(new ServiceCallScheduling().Copy(this, line));

                // Solution lines come from SCL1. Each line is copied into solutions, which is
                // created with Scl set to this call if it is missing.
                foreach (short line in bravovo.SapReadTable("SELECT line FROM SCL1 WHERE srvcCallID = @srvcCallID ORDER BY VisOredr",
                    new string[] { "@srvcCallID" }, new object[] { serviceCallID }).Convert(item => (short)item.Values.First()))
                    (solutions ??= new ServiceCallSolutions { Scl = this }).Add(new ServiceCallSolution().Copy(this, line));
            }

            // After a copy, loaded stays false, so a later Load(false, …) still runs instead of
            // being skipped.
            loaded = !copy;
        }
        #endregion

        #region Implemented protected load methods
        /// <summary>
        /// Reloads all fields from the local BRAVOVO layer instance.
        /// </summary>
        protected bool Load(bool force, bool copy)
        {
            // `|` binds tighter than `&&`, so this reads (!loaded | force) && bravovo != null. Without
            // a layer nothing loads, even when force is set, and the method returns false.
            if (!loaded | force && bravovo != null)
            {
                // With an ID of zero or less there is no row to read. The shell keeps its defaults
                // and only gets user field definitions.
                if (serviceCallID > 0)
                {
                    var properties =
                        bravovo.SapReadRow(
                            ServiceCalls.BaseQuery + " WHERE callID = @callID",
                            new string[] { "@callID" },
                            new object[] { serviceCallID });

                    // SapReadRow yields null when no row matches callID. The exception carries the
                    // object type, the ID and the code -2028 exactly as given.
                    if (properties == null)
                        throw new Sb1Exception(BoObjectTypes.oServiceCalls, serviceCallID, null, "No matching records found.", -2028);

                    // When copying, the stored user field values are read now and passed in.
                    // Otherwise null is passed, and the UserFields getter reads them on demand.
                    Load(properties, !copy ? null : bravovo.UFDataRead("OSCL", new string[] { "callID" }, new object[] { serviceCallID }), copy);
                }
                else
                {
                    // User fields that are already non-empty are kept, so calling this on a shell
                    // does not discard values already entered.
                    if ((userFields?.Count ?? 0) == 0)
                        UserFields = new(bravovo.UFDataGetDef("OSCL"));
                }

                // true means the load block ran, even for a shell that read nothing. false means
                // it was skipped because the call was already loaded without force, or because no
                // layer was attached.
                return true;
            }

            return false;
        }
        #endregion

        #region Resolvers
        /// <summary>
        /// This touches every line's UserFields and the call's own so that all lazy loads run now,
        /// while the layer is attached. It needs BRAVOVO set: without it the collection properties
        /// return null and the foreach throws.
        /// </summary>
        public override ServiceCall Resolve()
        {
            // Reading Activities creates the collection if needed. Touching each line's UserFields
            // then makes that line load its user fields as well.
            foreach (var tmp in Activities)
                _ = tmp.UserFields;

            // Same for inventory expense lines.
            foreach (var tmp in Expenses)
                _ = tmp.UserFields;

            // Same for scheduling lines.
            foreach (var tmp in Schedulings)
                _ = tmp.UserFields;

            // Same for solution lines.
            foreach (var tmp in Solutions)
                _ = tmp.UserFields;

            // Last, the call's own user fields, which are read by callID when not yet cached.
            _ = UserFields;

            return this;
        }
        #endregion

        #region Save methods
        /// <summary>
        /// Returns the call's ID: the current serviceCallID when updating, or whatever SclAdd
        /// returns when adding. Both paths dereference the layer, so calling this with bravovo null
        /// throws NullReferenceException.
        /// </summary>
        public virtual int Save()
        {
            if (serviceCallID > 0)
            {
                // The layer is detached while SclUpdate runs and put back when it finishes. While
                // bravovo is null, the lazy getters for the line collections and UserFields never read
                // from the database, so SclUpdate sees only what is already in memory.
                var tmp = bravovo;
                bravovo = null;
                try
                {
                    tmp.SclUpdate(this);
                }
                finally
                {
                    // Runs in finally, so the layer is restored even when SclUpdate throws.
                    bravovo = tmp;
                }
                return serviceCallID;
            }
            else
                return bravovo.SclAdd(this);
        }
        #endregion

        #region INotifyPropertyChanged Implementation
        /// <summary>
        /// Raised for changes to the call's own properties and, through UserFields_PropertyChanged,
        /// for changes to its user fields.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The four line events are raised only through the On*Changed methods below. Those are
        /// protected internal, so other types in the assembly can raise them on this call.
        /// </summary>
        public event LineChangedEventHandler<ServiceCallActivity> ActivityChanged;
        public event LineChangedEventHandler<ServiceCallInventoryExpense> ExpenseChanged;
        public event LineChangedEventHandler<ServiceCallScheduling> SchedulingChanged;
        public event LineChangedEventHandler<ServiceCallSolution> SolutionChanged;

        /// <summary>
        /// Virtual, so a subclass can intercept every property notification, including the
        /// forwarded user field ones.
        /// </summary>
        protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) { PropertyChanged?.Invoke(this, args); }
        
        protected internal void OnActivityChanged(LineChangedEventArgs<ServiceCallActivity> args) { ActivityChanged?.Invoke(this, args); }
        
        protected internal void OnExpenseChanged(LineChangedEventArgs<ServiceCallInventoryExpense> args) { ExpenseChanged?.Invoke(this, args); }
        
        protected internal void OnSchedulingChanged(LineChangedEventArgs<ServiceCallScheduling> args) { SchedulingChanged?.Invoke(this, args); }
        
        protected internal void OnSolutionChanged(LineChangedEventArgs<ServiceCallSolution> args) { SolutionChanged?.Invoke(this, args); }
        
        /// <summary>
        /// CallerMemberName fills in the name of the calling property. A direct call without a name
        /// sends an empty string.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "") { OnPropertyChanged(new PropertyChangedEventArgs(propertyName)); }

        /// <summary>
        /// The event carries the user field's own property name, not "UserFields", so listeners see
        /// the name of the field that changed.
        /// </summary>
        protected void UserFields_PropertyChanged(object? source, PropertyChangedEventArgs args) =>
            NotifyPropertyChanged(args.PropertyName);
        #endregion
    }
}
