/*
 * Represents one sales employee row of the OSLP table, read and written through an
 * INonTransactableSb1Client, with change notifications for edits. Constructing it with a client
 * and a code calls Load. Load fetches the row by SlpCode using SalesPersons.BaseQuery, or for a
 * code of zero fetches only the user-field definitions. User fields are loaded lazily on first
 * access, and their change events are forwarded as this object's own. Save updates the record when
 * the code is positive and otherwise adds it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using BRAVOVO.Client.Models;
using static TelviTix.Tools;

namespace BRAVOVO.Client
{
    [DataContract]
    public class SalesPerson : TelviTix.DataContractSerializable<SalesPerson>, INotifyPropertyChanged, ISupportsUserFields
    {
        [DataMember]
        protected BoYesNoEnum? active;

        [DataMember]
        protected decimal? commissionForSalesEmployee;

        [DataMember]
        protected short? commissionGroup;

        [DataMember]
        protected int? employeeID;

        [DataMember]
        protected BoYesNoEnum? locked;

        [DataMember]
        protected string remarks;

        [DataMember]
        protected int salesEmployeeCode;

        [DataMember]
        protected string salesEmployeeName;

        /// <summary>
        /// Maps the "Y"/"N" column values of Active and Locked to BoYesNoEnum for ConvertValue.
        /// </summary>
        protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum>()
        {
            {"Y", BoYesNoEnum.tYES },
            {"N", BoYesNoEnum.tNO }
        };

        /// <summary>
        /// Not a DataMember, so it is not serialized and stays null after deserialization until
        /// BRAVOVO is assigned.
        /// </summary>
        protected INonTransactableSb1Client bravovo;

        /// <summary>
        /// Set once a row has been loaded without copy; while true, Load(bool, bool) skips the
        /// query unless forced.
        /// </summary>
        [DataMember]
        protected bool loaded;

        public BoYesNoEnum? Active
        {
            get => active;
            set
            {
                // Each setter raises PropertyChanged only when the value differs, so assigning the
                // current value is silent.
                if (value != active)
                {
                    active = value;
                    NotifyPropertyChanged(nameof(Active));
                }
            }
        }

        public decimal? CommissionForSalesEmployee
        {
            get => commissionForSalesEmployee;
            set
            {
                if (value != commissionForSalesEmployee)
                {
                    commissionForSalesEmployee = value;
                    NotifyPropertyChanged(nameof(CommissionForSalesEmployee));
                }
            }
        }

        public short? CommissionGroup
        {
            get => commissionGroup;
            set
            {
                if (value != commissionGroup)
                {
                    commissionGroup = value;
                    NotifyPropertyChanged(nameof(CommissionGroup));
                }
            }
        }

        /// <summary>
        /// EmployeeID, Locked and SalesEmployeeCode have no public setters; they change only
        /// through Load or Save.
        /// </summary>
        public int? EmployeeID => employeeID;

        public BoYesNoEnum? Locked => locked;

        public string Remarks
        {
            get => remarks;
            set
            {
                if (value != remarks)
                {
                    remarks = value;
                    NotifyPropertyChanged(nameof(Remarks));
                }
            }
        }

        public int SalesEmployeeCode => salesEmployeeCode;

        public string SalesEmployeeName
        {
            get => salesEmployeeName;
            set
            {
                if (value != salesEmployeeName)
                {
                    salesEmployeeName = value;
                    NotifyPropertyChanged(nameof(SalesEmployeeName));
                }
            }
        }

        protected UserFields userFields;
        /// <summary>
        /// On first read, a positive code plus a client reads the values from OSLP for that
        /// SlpCode; otherwise an empty UserFields is created. Going through the setter subscribes
        /// to the collection's PropertyChanged, and a null value is stored without subscribing.
        /// </summary>
        [DataMember]
        public UserFields UserFields { get => userFields ?? (UserFields = salesEmployeeCode > 0 && bravovo is INonTransactableSb1Client ? new UserFields(bravovo.UFDataRead("OSLP", new string[] { "SlpCode" }, new object[] { salesEmployeeCode })) : new UserFields()); protected set { userFields = value; if (userFields is UserFields) userFields.PropertyChanged += UserFields_PropertyChanged; } }

        protected internal INonTransactableSb1Client BRAVOVO
        {
            get => bravovo;
            set
            {
                if (value != bravovo)
                {
                    bravovo = value;
                    // Attaching a client to an object without user fields loads the OSLP
                    // definitions. Because UserFields is then set, the lazy getter will not run
                    // its query later.
                    if (bravovo != null && (userFields?.Count ?? 0) == 0)
                        UserFields = new UserFields(bravovo.UFDataGetDef("OSLP"));
                }
            }
        }

        public SalesPerson() : base() { }

        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            // Deserialization fills the field directly without the setter, so the event
            // subscription is restored here.
            if (userFields is UserFields)
                userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        public SalesPerson(INonTransactableSb1Client bravovo) : this(bravovo, 0) { }

        public SalesPerson(INonTransactableSb1Client bravovo, int salesEmployeeCode) : this()
        {
            this.salesEmployeeCode = salesEmployeeCode;
            this.bravovo = bravovo;
            // With a code of zero, this loads only the user-field definitions, provided the client
            // is non-null.
            Load(false, false);
        }

        protected internal SalesPerson(INonTransactableSb1Client bravovo, Dictionary<string, object> properties)
        {
            // Builds the object from an already-read row; user fields are left to the lazy getter,
            // and loaded becomes true.
            this.bravovo = bravovo;
            Load(properties, null, false);
        }

        protected internal SalesPerson(int salesEmployeeCode) : this()
        {
            // A placeholder with only the code and no client, so nothing is loaded.
            this.salesEmployeeCode = salesEmployeeCode;
        }

        protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
        {
            // Every key read here must exist in properties or the indexer throws. Fields are
            // assigned directly, so no PropertyChanged is raised.
            active = ConvertValue(properties["Active"], yesNoEnum);
            commissionForSalesEmployee = ConvertValue<decimal?>(properties["Commission"]);
            commissionGroup = ConvertValue<short?>(properties["GroupCode"]);
            employeeID = ConvertValue<int?>(properties["EmpID"]);
            locked = ConvertValue(properties["Locked"], yesNoEnum);
            remarks = ConvertValue<string>(properties["Memo"]);
            // A direct cast, so SlpCode must be a non-null boxed int.
            salesEmployeeCode = (int)properties["SlpCode"];
            salesEmployeeName = ConvertValue<string>(properties["SlpName"]);
            if (userFields is IEnumerable<UserField>)
                UserFields = new UserFields(userFields);
            // With copy true, loaded stays false, so a later unforced Load queries again.
            loaded = !copy;
        }

        protected bool Load(bool force, bool copy)
        {
            // The non-short-circuit | still evaluates both sides. The query runs when not loaded
            // or when forced, and only with a client; false means nothing was attempted.
            if (((!loaded) | force) && (bravovo is INonTransactableSb1Client))
            {
                if (salesEmployeeCode > 0)
                {
                    Dictionary<string, object> properties;
                    // A missing row throws Sb1Exception instead of leaving the fields at their
                    // previous values.
                    properties = bravovo.SapReadRow($"{SalesPersons.BaseQuery} WHERE SlpCode = @slpCode", new string[] { "@slpCode" }, new object[] { salesEmployeeCode })
                        ?? throw new Sb1Exception("No matching records found.", -2028);
                    // User-field values are read with the row only when copy is true; otherwise
                    // null is passed and the lazy getter fetches them on demand.
                    Load(properties, (copy ? bravovo.UFDataRead("OSLP", new string[] { "SlpCode" }, new object[] { salesEmployeeCode }) : null), copy);
                }
                else
                {
                    // A code of zero or less means a new record, so only field definitions are
                    // loaded and values can be set before Save.
                    if ((userFields?.Count ?? 0) == 0)
                        UserFields = new UserFields(bravovo.UFDataGetDef("OSLP"));
                }
                return true;
            }
            else
                return false;
        }

        public override SalesPerson Resolve()
        {
            // Reading the property forces the lazy user-field load before the object is handed
            // out.
            _ = UserFields;
            return this;
        }

        public virtual int Save()
        {
            // A positive code means an existing record to update, and the finally block restores
            // the client even if SlpUpdate throws. Otherwise the code returned by SlpAdd is
            // stored, so a second Save updates instead of adding again.
            if (salesEmployeeCode > 0)
            {
                // While bravovo is null, the UserFields getter cannot query the client during the
                // update.
                INonTransactableSb1Client temp = bravovo;
                bravovo = null;
                try
                {
                    temp.SlpUpdate(this);
                }
                finally
                {
                    bravovo = temp;
                }

                return salesEmployeeCode;
            }
            else
                return salesEmployeeCode = bravovo.SlpAdd(this);
        }

        /// <summary>
        /// Re-raises each user-field change under that field's property name, so listeners see it
        /// as a change on this object.
        /// </summary>
        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) =>
            NotifyPropertyChanged(args.PropertyName);

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) =>
            PropertyChanged?.Invoke(this, args);

        /// <summary>
        /// CallerMemberName supplies the caller's name when the argument is omitted.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
