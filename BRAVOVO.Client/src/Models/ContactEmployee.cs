/*
 * Models a contact person row of table OCPR, with user fields inherited from ChildWUserFields.
 * Each property reads or writes one named value through the base GetProperty and SetProperty. The
 * three constructors forward to the matching base constructors and share one query that is built
 * the first time any of them runs. Clone gives the copy its own data dictionary and, when present,
 * cloned user fields.
 */
using System;
using System.Collections.Generic;
using ST = System.Threading;

using TelviTix;
using DataAccess;

namespace BRAVOVO.Client.Models
{
    public partial class ContactEmployee : ChildWUserFields<ContactEmployee, int>, ICloneable<ContactEmployee>
    {
        /// <summary>
        /// The table name passed to GetFullQuery as its base query.
        /// </summary>
        public const string TableName = "OCPR";

        /// <summary>
        /// Built by whichever constructor runs first, from that call's fields, and reused by every
        /// later instance. It is wrapped as a subquery aliased T0.
        /// </summary>
        protected static string Query;
        protected static Dictionary<string, Field> Fields;

        /// <summary>
        /// Goes through the base Load path, so a row with a "U_" column that has no definition in
        /// fields throws.
        /// </summary>
        public ContactEmployee(Dictionary<string, Field> fields, Dictionary<string, object> dataRow)
            : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, dataRow) { }

        /// <summary>
        /// Uses ready-made data and user fields without parsing them; Clone depends on this
        /// constructor.
        /// </summary>
        public ContactEmployee(Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields)
            : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields, data, userFields) { }

        /// <summary>
        /// Starts empty: no row is loaded, and user fields are created from the definitions.
        /// </summary>
        public ContactEmployee(Dictionary<string, Field> fields) 
            : base(Query ?? (Query = GetFullQuery(TableName, fields, true)), fields) { }

        [Sb1BoolQueryParam]
        public BoYesNoEnum? Active
        {
            // Every accessor repeats its property name as a string, and that string is the key the
            // base reads and writes. If a property is renamed, its string must be changed with it.
            get { return this.GetProperty<BoYesNoEnum?>("Active"); }
            set { this.SetProperty(value, "Active", null); }
        }

        public string Address
        {
            get { return this.GetProperty<string>("Address"); }
            set { this.SetProperty(value, "Address", null); }
        }

        /// <summary>
        /// CardCode has no setter, so its value can only arrive through loaded data.
        /// </summary>
        public string CardCode
        {
            get { return this.GetProperty<string>("CardCode"); }
        }

        public string CityOfBirth
        {
            get { return this.GetProperty<string>("CityOfBirth"); }
            set { this.SetProperty(value, "CityOfBirth", null); }
        }

        public DateTime? DateOfBirth
        {
            get { return this.GetProperty<DateTime?>("DateOfBirth"); }
            set { this.SetProperty(value, "DateOfBirth", null); }
        }

        public string E_Mail
        {
            get { return this.GetProperty<string>("E_Mail"); }
            set { this.SetProperty(value, "E_Mail", null); }
        }

        public string EmailGroupCode
        {
            get { return this.GetProperty<string>("EmailGroupCode"); }
            set { this.SetProperty(value, "EmailGroupCode", null); }
        }

        public string Fax
        {
            get { return this.GetProperty<string>("Fax"); }
            set { this.SetProperty(value, "Fax", null); }
        }

        public string FirstName
        {
            get { return this.GetProperty<string>("FirstName"); }
            set { this.SetProperty(value, "FirstName", null); }
        }

        public BoGenderTypes? Gender
        {
            get { return this.GetProperty<BoGenderTypes?>("Gender"); }
            set { this.SetProperty(value, "Gender", null); }
        }

        /// <summary>
        /// InternalCode is read as a non-nullable int, unlike the nullable value types used
        /// elsewhere in this class.
        /// </summary>
        public int InternalCode
        {
            get { return this.GetProperty<int>("InternalCode"); }
            set { this.SetProperty(value, "InternalCode", null); }
        }

        public string LastName
        {
            get { return this.GetProperty<string>("LastName"); }
            set { this.SetProperty(value, "LastName", null); }
        }

        public string MiddleName
        {
            get { return this.GetProperty<string>("MiddleName"); }
            set { this.SetProperty(value, "MiddleName", null); }
        }

        public string MobilePhone
        {
            get { return this.GetProperty<string>("MobilePhone"); }
            set { this.SetProperty(value, "MobilePhone", null); }
        }

        public string Name
        {
            get { return this.GetProperty<string>("Name"); }
            set { this.SetProperty(value, "Name", null); }
        }

        public string Pager
        {
            get { return this.GetProperty<string>("Pager"); }
            set { this.SetProperty(value, "Pager", null); }
        }

        public string Password
        {
            get { return this.GetProperty<string>("Password"); }
            set { this.SetProperty(value, "Password", null); }
        }

        public string Phone1
        {
            // Phone1 and Phone2 are stored under separate keys, like every other property.
            get { return this.GetProperty<string>("Phone1"); }
            set { this.SetProperty(value, "Phone1", null); }
        }

        public string Phone2
        {
            get { return this.GetProperty<string>("Phone2"); }
            set { this.SetProperty(value, "Phone2", null); }
        }

        public string PlaceOfBirth
        {
            get { return this.GetProperty<string>("PlaceOfBirth"); }
            set { this.SetProperty(value, "PlaceOfBirth", null); }
        }

        public string Position
        {
            get { return this.GetProperty<string>("Position"); }
            set { this.SetProperty(value, "Position", null); }
        }

        public string Profession
        {
            get { return this.GetProperty<string>("Profession"); }
            set { this.SetProperty(value, "Profession", null); }
        }

        public string Remarks1
        {
            get { return this.GetProperty<string>("Remarks1"); }
            set { this.SetProperty(value, "Remarks1", null); }
        }

        public string Remarks2
        {
            get { return this.GetProperty<string>("Remarks2"); }
            set { this.SetProperty(value, "Remarks2", null); }
        }

        public string Title
        {
            get { return this.GetProperty<string>("Title"); }
            set { this.SetProperty(value, "Title", null); }
        }

        /// <summary>
        /// The explicit interface member forwards to the typed Clone.
        /// </summary>
        object System.ICloneable.Clone() { return this.Clone(); }
        /// <summary>
        /// The data dictionary is copied, so adding or removing entries on the clone leaves the
        /// source untouched. The values themselves and the fields definitions stay shared. Cloning
        /// the user fields is skipped when userFields is null.
        /// </summary>
        public ContactEmployee Clone() => new ContactEmployee(fields, new Dictionary<string, object>(data), userFields?.Clone());
    }
}
