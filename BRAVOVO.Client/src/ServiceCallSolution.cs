/*
 * Holds one solution line of a service call, stored in the SCL1 table and read through the parent
 * ServiceCall's BRAVOVO connection. Loading, copying and change notification follow the same flow
 * as ServiceCallScheduling. Setters and user field changes call NotifyPropertyChanged, which sets
 * dirty and forwards the change to ServiceCall.OnSolutionChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using TelviTix;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
	[DataContract]
	public class ServiceCallSolution : INotifyPropertyChanged, ISupportsUserFields
	{
		/// <summary>
		/// -1 marks a line not yet stored in SCL1; no row is queried for it.
		/// </summary>
		[DataMember]
		protected short lineNum = -1;
		[DataMember]
		protected int solutionID;
		protected UserFields userFields;
        [DataMember]
        protected bool loaded;
        [DataMember]
        protected bool dirty;

        protected ServiceCall scl;

        public short LineNum { get { return lineNum; } }
		public int SolutionID { get { return solutionID; }
			set { if (value != solutionID) { solutionID = value; NotifyPropertyChanged(); } } }
		[DataMember]
		public UserFields UserFields { get {
                // SCL1 user fields are keyed by srvcCallID and line. They are read once and then
                // cached, and the assignment goes through the setter so that the handler is
                // attached.
                return userFields ?? (UserFields = (lineNum > -1 && scl?.BRAVOVO != null ? new UserFields(scl.BRAVOVO.UFDataRead("SCL1", new string[] { "srvcCallID", "line" }, new object[] { scl.ServiceCallID, lineNum })) : new UserFields()));
            }
            protected set { userFields = value; if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged; }
		}

        protected internal ServiceCall Scl {
            get { return scl; }
            set { scl = value; Load(false, false); }
		}

		public ServiceCallSolution() { }
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context) { if (userFields != null) userFields.PropertyChanged += UserFields_PropertyChanged; }

        public ServiceCallSolution(ServiceCall scl, short lineNum)
		{
            this.scl = scl;
            this.lineNum = lineNum;
            Load(false, false);
		}

        protected internal ServiceCallSolution(ServiceCall scl, Dictionary<string, object> properties)
		{
            this.scl = scl;
            Load(properties, null, false);
		}

        /// <summary>
        /// Sets only the line number. Nothing is read until Scl is assigned.
        /// </summary>
        protected internal ServiceCallSolution(short lineNum) => this.lineNum = lineNum;

		protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
		{
			// Here line goes through ConvertValue<short> instead of a direct cast. A missing key
			// throws KeyNotFoundException, and a null userFields keeps the current collection.
			lineNum = properties["line"].ConvertValue<short>();
			solutionID = properties["solutionID"].ConvertValue<int>();
			if (userFields != null) UserFields = new UserFields(userFields);
			// A copy leaves loaded false, so Load can still run after the line is attached.
			loaded = !copy;
		}

        protected bool Load(bool force, bool copy)
		{
			// Runs only for an unloaded line or when forced, and only when the parent has a
			// connection.
			if ((!loaded | force) && scl?.BRAVOVO != null)
			{
	            if (lineNum > -1)
				{
		            Dictionary<string, object> item = scl.BRAVOVO.SapReadRow("SELECT line, solutionID FROM SCL1 WHERE srvcCallID = @srvcCallID AND line = @line", new string[] { "@srvcCallID", "@line" }, new object[] { scl.ServiceCallID, lineNum });
					// User field values are fetched here only for a copy. Otherwise the UserFields
					// getter reads them on first use.
					Load(item, copy ? scl.BRAVOVO.UFDataRead("SCL1", new string[] { "srvcCallID", "line" }, new object[] { scl.ServiceCallID, lineNum }) : null, copy);
				}
				else
				{
                    // A new line gets the SCL1 user field definitions only when it holds none yet,
                    // so copied values survive.
                    if ((userFields?.Count ?? 0) == 0) UserFields = new UserFields(scl.BRAVOVO.UFDataGetDef("SCL1"));
				}
				return true;
			}
			else return false;
		}

        /// <summary>
        /// Throws InvalidOperationException when scl has no BRAVOVO connection or this instance is
        /// already loaded. The result is detached, with lineNum -1 and no parent.
        /// </summary>
        public ServiceCallSolution Copy(ServiceCall scl, short lineNum)
		{
            this.scl = scl;
            this.lineNum = lineNum;
            // The row is read into this same instance; no new object is created.
            if (!Load(false, true)) throw new System.InvalidOperationException();
            this.lineNum = -1;
            this.scl = null;
			return this;
		}

        /// <summary>
        /// The copy is shallow: the clone shares UserFields, the parent and the subscribers with
        /// the original.
        /// </summary>
        public ServiceCallSolution Clone() => (ServiceCallSolution)MemberwiseClone();

        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Marks the line dirty, then notifies direct subscribers and the parent call, in that
        /// order.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
            dirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            scl?.OnSolutionChanged(new LineChangedEventArgs<ServiceCallSolution>(this, propertyName));
		}
	}
}
