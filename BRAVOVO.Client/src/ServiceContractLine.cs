/*
 * Holds one service contract line, with its dates, serial numbers and item data, loaded from the
 * CTR1 table through the parent contract's BRAVOVO object. A line is filled either from a
 * ready-made property dictionary or by Load(force, copy), which reads one row keyed by contract ID
 * and line number. A line number of -1 marks a line with no stored row, for which only user-field
 * definitions are fetched. Every setter change goes through NotifyPropertyChanged, which marks the
 * line dirty, raises PropertyChanged and forwards the change to the parent contract.
 */
using TelviTix;
using BRAVOVO.Client.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace BRAVOVO.Client
{
    [DataContract]
    public class ServiceContractLine : INotifyPropertyChanged, ISupportsUserFields
    {

        ///<summary>Date When Service Contract is Scheduled to End</summary>
        public DateTime? EndDate
        {
            get { return endDate; }
            set
            {
                // The time of day is dropped before comparing, so setting 10:30 on the already
                // stored date is not a change and raises no event.
                value = value.HasValue ? value.Value.Date : (DateTime?)null;
                if (value != endDate)
                {
                    endDate = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected DateTime? endDate = null;

        ///<summary>Internal serial number</summary>
        public string InternalSerialNum
        {
            get { return internalSerialNum; }
            set
            {
                if (value != internalSerialNum)
                {
                    internalSerialNum = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected string internalSerialNum = null;

        ///<summary>Item Code within Item Type for this Contract Line</summary>
        public string ItemCode
        {
            get { return itemCode; }
            set
            {
                if (value != itemCode)
                {
                    itemCode = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected string itemCode = null;

        ///<summary>Service Contract item type (Item Group Property)</summary>
        public int? ItemGroup
        {
            get { return itemGroup; }
            set
            {
                if (value != itemGroup)
                {
                    itemGroup = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected int? itemGroup = null;

        /// <summary>
        /// Read-only; it is filled only by Load from the ItmGrpName column.
        /// </summary>
        public string ItemGroupName
        {
            get { return itemGroupName; }
        }
        [DataMember]
        protected string itemGroupName = null;

        ///<summary>Item Name</summary>
        public string ItemName
        {
            get { return itemName; }
            set
            {
                if (value != itemName)
                {
                    itemName = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected string itemName = null;

        ///<summary>Service Contract line item number</summary>
        public int LineNum
        {
            get { return lineNum; }
        }
        /// <summary>
        /// Stored as short but exposed as int; -1 means the line has no stored row, which decides
        /// what Load and UserFields fetch.
        /// </summary>
        [DataMember]
        protected short lineNum = -1;

        ///<summary>Manufacturer serial number</summary>
        public string ManufacturerSerialNum
        {
            get { return manufacturerSerialNum; }
            set
            {
                if (value != manufacturerSerialNum)
                {
                    manufacturerSerialNum = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected string manufacturerSerialNum = null;

        ///<summary>Date When Service Contract is Scheduled to Start</summary>
        public DateTime? StartDate
        {
            get { return startDate; }
            set
            {
                // Truncated to the date like EndDate, so stored dates never carry a time.
                value = value.HasValue ? value.Value.Date : (DateTime?)null;
                if (value != startDate)
                {
                    startDate = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected DateTime? startDate = null;

        ///<summary>Date when customer's Service Contract is Terminated</summary>
        public DateTime? TerminationDate
        {
            get { return terminationDate; }
            set
            {
                // Truncated to the date like the other date properties.
                value = value.HasValue ? value.Value.Date : (DateTime?)null;
                if (value != terminationDate)
                {
                    terminationDate = value;
                    NotifyPropertyChanged();
                }
            }
        }
        [DataMember]
        protected DateTime? terminationDate = null;

        ///<summary>User Defined Fields</summary>
        [DataMember]
        public UserFields UserFields
        {
            get
            {
                // Created on first read: an existing line with a contract and BRAVOVO gets its
                // stored values from CTR1, otherwise an empty set. Assigning through the setter
                // hooks the change handler, and the cached set is returned on later reads even if
                // Ctr changes.
                return userFields ?? (UserFields = (lineNum > -1 && ctr?.BRAVOVO != null ? new UserFields(ctr.BRAVOVO.UFDataRead("CTR1", new[] { "ContractID", "Line" }, new object[] { ctr.ContractID, lineNum })) : new UserFields()));
            }
            protected set
            {
                userFields = value;
                if (userFields != null)
                    userFields.PropertyChanged += UserFields_PropertyChanged;
            }
        }
        /// <summary>
        /// Not a data member itself; it is serialized through the UserFields property.
        /// </summary>
        protected UserFields userFields = null;
        /// <summary>
        /// Set by the dictionary Load only when not copying; while true, Load(false, …) does
        /// nothing.
        /// </summary>
        [DataMember]
        protected bool loaded = false;
        /// <summary>
        /// Set by every NotifyPropertyChanged call.
        /// </summary>
        [DataMember]
        protected bool dirty = false;

        protected internal ServiceContract Ctr
        {
            get { return ctr; }
            set
            {
                ctr = value;
                // Attaching a contract loads the line's row right away unless it is already
                // loaded.
                Load(false, false);
            }
        }

        protected ServiceContract ctr = null;

        #region Constructors
        public ServiceContractLine()
        { }
        /// <summary>
        /// Event subscriptions are not serialized, so the user-field handler is attached again
        /// after deserialization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            if (userFields != null)
                userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// Loads at once when the contract has BRAVOVO; with lineNum -1 only the user-field
        /// definitions are fetched.
        /// </summary>
        public ServiceContractLine(ServiceContract ctr, short lineNum)
        {
            this.ctr = ctr;
            this.lineNum = lineNum;
            Load(false,false);
        }

        protected internal ServiceContractLine(ServiceContract ctr, Dictionary<string, object> properties)
        {
            // The field is set directly, so the Ctr setter's database load does not run; the
            // dictionary already holds the row.
            this.ctr = ctr;
            Load(properties, null, false);
        }

        /// <summary>
        /// No contract is attached, so nothing is loaded until Ctr is assigned.
        /// </summary>
        protected internal ServiceContractLine(short lineNum)
        {
            this.lineNum = lineNum;
        }
        #endregion

        #region methods
        /// <summary>
        /// Keys are CTR1 column names, and a missing key throws KeyNotFoundException. In copy mode
        /// the dates and line number of this instance are kept and only item data is taken over.
        /// </summary>
        protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
        {
            if (!copy)
                endDate = Tools.ConvertValue<DateTime?>(properties["EndDate"]);
            
            internalSerialNum = Tools.ConvertValue<string>(properties["InternalSN"]);
            itemCode = Tools.ConvertValue<string>(properties["ItemCode"]);
            itemGroup = Tools.ConvertValue<int?>(properties["ItemGroup"]);
            itemGroupName = Tools.ConvertValue<string>(properties["ItmGrpName"]);
            itemName = Tools.ConvertValue<string>(properties["ItemName"]);

            if (!copy)
                lineNum = (short)properties["Line"];
            
            manufacturerSerialNum = Tools.ConvertValue<string>(properties["ManufSN"]);

            if (!copy)
                startDate = Tools.ConvertValue<DateTime?>(properties["StartDate"]);

            terminationDate = Tools.ConvertValue<DateTime?>(properties["TermDate"]);

            // The parameter hides the field; a null list leaves the current user fields in place.
            if (userFields != null)
                UserFields = new UserFields(userFields);

            // A copied line stays unloaded, so a later Ctr assignment can still load it.
            loaded = !copy;
        }

        protected bool Load(bool force, bool copy)
        {
            // Returns false when there is no contract or BRAVOVO, or when already loaded and not
            // forced.
            if ((!loaded || force) && ctr?.BRAVOVO != null)
            {
                if (lineNum > -1)
                {
                    const string sql = "SELECT EndDate, InternalSN, ItemCode, ItemGroup, ItmGrpName, ItemName, Line, ManufSN, StartDate, TermDate FROM CTR1 WHERE ContractID = @contractID AND Line = @line";

                    var props = ctr.BRAVOVO.SapReadRow(sql, new[] { "@contractID", "@line" }, new object[] { ctr.ContractID, lineNum });

                    // User-field values are read here only when copying; otherwise the UserFields
                    // getter fetches them on demand.
                    Load(props, copy ? ctr.BRAVOVO.UFDataRead("CTR1", new[] { "ContractID", "Line" }, new object[] { ctr.ContractID, lineNum }) : null, copy);
                }
                else
                {
                    // For a line with no stored row, definitions are fetched only when no user
                    // fields exist yet.
                    if ((userFields?.Count ?? 0) == 0)
                        UserFields = new UserFields(ctr.BRAVOVO.UFDataGetDef("CTR1"));
                }

                return true;
            }

            return false;
        }



        public ServiceContractLine Copy(ServiceContract ctr, short lineNum)
        {
            this.ctr = ctr;
            this.lineNum = lineNum;
            if (!Load(false, true))
                throw new System.InvalidOperationException();
            this.lineNum = -1;
            this.ctr = null;
            return this;
        }

        public ServiceContractLine Clone()
            => (ServiceContractLine)MemberwiseClone();

        /// <summary>
        /// Passes the user field's own name on, so listeners and the contract see it as a change to
        /// this line.
        /// </summary>
        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
            => NotifyPropertyChanged(args.PropertyName);
        #endregion

        #region NotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        //adds the name of the calling method via [CallerMemberName]
        protected void NotifyPropertyChanged([CallerMemberName()] string propertyName = "")
        {
            // The line is marked dirty even when nobody is listening.
            dirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // The parent contract is told after this line's own listeners.
            ctr?.OnLineChanged(new LineChangedEventArgs<ServiceContractLine>(this, propertyName));
        }
        #endregion

    }
}
