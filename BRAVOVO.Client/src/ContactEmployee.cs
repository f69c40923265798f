using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using TelviTix;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    [DataContract]
    public class ContactEmployee : DataContractSerializable<ContactEmployee>, INotifyPropertyChanged, ISupportsUserFields
    {
        /// <summary>
        /// The owning partner supplies the database client and receives change notifications. It is
        /// not serialized.
        /// </summary>
        protected BusinessPartner crd;

        /// <summary>
        /// A new contact defaults to active.
        /// </summary>
        [DataMember]
        protected BoYesNoEnum? active = BoYesNoEnum.tYES;

        /// <summary>
        /// Contact Employee's address
        /// contact table - OCPR, field name - Address
        /// </summary>
        [DataMember]
        protected string address;

        /// <summary>
        /// Business partner code related to the contact
        /// </summary>
        [DataMember]
        protected string cardCode;

        /// <summary>
        /// Contact Employee's city of birth
        /// contact table - OCPR, field name - BirthCity
        /// </summary>
        [DataMember]
        protected string cityOfBirth;

        /// <summary>
        /// Contact Employee's date of birth
        /// contact table - OCPR, field name - BirthDate
        /// </summary>
        [DataMember]
        protected DateTime? dateOfBirth;

        /// <summary>
        /// Contact Employee's e-mail address
        /// contact table - OCPR, field name - E_MailL
        /// </summary>
        [DataMember]
        protected string e_Mail;

        /// <summary>
        /// Email Group Code
        /// </summary>
        [DataMember]
        protected string emailGroupCode;

        /// <summary>
        /// Contact Employee's fax #
        /// contact table - OCPR, field name - Fax
        /// </summary>
        [DataMember]
        protected string fax;

        /// <summary>
        /// Contact Employee's first name
        /// contact table - OCPR, field name - FirstName
        /// </summary>
        [DataMember]
        protected string firstName;

        /// <summary>
        /// Contact Employee's gender
        /// contact table - OCPR, field name - Gender
        /// </summary>
        [DataMember]
        protected BoGenderTypes? gender;

        /// <summary>
        /// Internal Contact Number
        /// contact table - OCPR, field name - CntctCode
        /// </summary>
        [DataMember]
        protected int internalCode;

        /// <summary>
        /// Contact Employee's last name
        /// contact table - OCPR, field name - LastName
        /// </summary>
        [DataMember]
        protected string lastName;

        /// <summary>
        /// Contact Employee's middle name
        /// contact table - OCPR, field name - MiddleName
        /// </summary>
        [DataMember]
        protected string middleName;

        /// <summary>
        /// Contact Employee's mobile phone #
        /// contact table - OCPR, field name - Cellolar
        /// </summary>
        [DataMember]
        protected string mobilePhone;

        /// <summary>
        /// Foreign Alpha- numeric. The contact name which is a synonym for Internal Contact
        /// </summary>
        [DataMember]
        protected string name;

        /// <summary>
        /// Contact Employee's pager #
        /// contact table - OCPR, field name - Pager
        /// </summary>
        [DataMember]
        protected string pager;

        [DataMember]
        protected string password;

        /// <summary>
        /// Contact Employee's phone #1
        /// contact table - OCPR, field name - Tel1
        /// </summary>
        [DataMember]
        protected string phone1;

        /// <summary>
        /// Contact Employee's phone #2
        /// contact table - OCPR, field name - Tel2
        /// </summary>
        [DataMember]
        protected string phone2;

        /// <summary>
        /// Contact Employee's place of birth
        /// contact table - OCPR, field name - BirthPlace
        /// </summary>
        [DataMember]
        protected string placeOfBirth;

        [DataMember]
        protected string position;

        [DataMember]
        protected string profession;

        /// <summary>
        /// free text
        /// </summary>
        [DataMember]
        protected string remarks1;

        /// <summary>
        /// free text
        /// </summary>
        [DataMember]
        protected string remarks2;

        /// <summary>
        /// Contact Employee's title
        /// contact table - OCPR, field name - Title
        /// </summary>
        [DataMember]
        protected string title;

        /// <summary>
        /// This is serialized through the UserFields property, not through the field.
        /// </summary>
        protected UserFields userFields;

        /// <summary>
        /// DATA NOT RELATED TO CONTACT TABLE!
        /// </summary>
        [DataMember]
        protected bool loaded;

        /// <summary>
        /// DATA NOT RELATED TO CONTACT TABLE!
        /// </summary>
        [DataMember]
        protected bool dirty;

        public ContactEmployee() { }

        /// <summary>
        /// Event subscriptions are not part of the serialized data, so forwarding from the user
        /// fields is reattached after deserialization. crd is not serialized and stays null, so
        /// changes are no longer reported to a partner.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            if (userFields != null)
                userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        protected ContactEmployee(INonTransactableSb1Client bravovo) : this() 
        {
            // A new contact gets only the field definitions for OCPR, with no stored values.
            UserFields = new UserFields(bravovo.UFDataGetDef("OCPR"));
        }

        protected internal ContactEmployee(int internalCode) : this() 
        {
            this.internalCode = internalCode;
        }

        public ContactEmployee(string cardCode) : this()
        {
            this.cardCode = cardCode;
        }

        public ContactEmployee(INonTransactableSb1Client bravovo, string cardCode) : this(bravovo)
        {
            this.cardCode = cardCode;
        }

        /// <summary>
        /// Load with copy false does not read user fields, so they are read separately after the
        /// row.
        /// </summary>
        public ContactEmployee(INonTransactableSb1Client bravovo, int internalCode) : this()
        {
            this.internalCode = internalCode;
            Load(false, false, bravovo);
            UserFields = new UserFields(bravovo.UFDataRead("OCPR", new[]{"CntctCode"}, new object[]{internalCode}));
        }

        /// <summary>
        /// User fields are read lazily by the UserFields getter through the partner's client.
        /// </summary>
        public ContactEmployee(BusinessPartner crd, int internalCode) : this()
        {
            this.crd = crd;
            this.internalCode = internalCode;
            Load(false, false, null);
        }

        /// <summary>
        /// The row comes from the caller's dictionary instead of the database, and the contact
        /// counts as loaded afterwards.
        /// </summary>
        internal ContactEmployee(BusinessPartner crd, Dictionary<string, object> properties)
        {
            this.crd = crd;
            Load(properties, null, false);
        }

        /// <summary>
        /// Setting the partner triggers a load, which only reads if the contact is not loaded yet.
        /// </summary>
        internal BusinessPartner Crd
        {
            get => crd;
            set
            {
                crd = value;
                Load(false, false, null);
            }
        }

        protected void Load(Dictionary<string, object> properties, IEnumerable<UserField> userFields, bool copy)
        {
            // The keys must match the column names in the SELECT in Load(bool, bool, ...). A
            // missing key makes the dictionary indexer throw KeyNotFoundException.
            active = properties["Active"].ConvertValue(yesNoEnum);
            address = properties["Address"].ConvertValue<string>();
            // A copy keeps the card code it already has instead of taking the source contact's
            // code.
            if (!copy)
                cardCode = (string)properties["CardCode"];
            cityOfBirth = properties["BirthCity"].ConvertValue<string>();
            dateOfBirth = properties["BirthDate"].ConvertValue<DateTime?>();
            e_Mail = properties["E_MailL"].ConvertValue<string>();
            emailGroupCode = properties["EmlGrpCode"].ConvertValue<string>();
            fax = properties["Fax"].ConvertValue<string>();
            firstName = properties["FirstName"].ConvertValue<string>();
            gender = properties["Gender"].ConvertValue(genderTypes);
            // The direct casts require the row to hold a boxed int here and a string for CardCode.
            // Any other boxed type throws InvalidCastException.
            internalCode = (int)properties["CntctCode"];
            lastName = properties["LastName"].ConvertValue<string>();
            middleName = properties["MiddleName"].ConvertValue<string>();
            mobilePhone = properties["Cellolar"].ConvertValue<string>();
            name = properties["Name"].ConvertValue<string>();
            pager = properties["Pager"].ConvertValue<string>();
            password = properties["Password"].ConvertValue<string>();
            phone1 = properties["Tel1"].ConvertValue<string>();
            phone2 = properties["Tel2"].ConvertValue<string>();
            placeOfBirth = properties["BirthPlace"].ConvertValue<string>();
            position = properties["Position"].ConvertValue<string>();
            profession = properties["Profession"].ConvertValue<string>();
            remarks1 = properties["Notes1"].ConvertValue<string>();
            remarks2 = properties["Notes2"].ConvertValue<string>();
            title = properties["Title"].ConvertValue<string>();

            if (userFields != null)
                UserFields = new UserFields(userFields);
            // A copy is left unloaded, so a later Load call can still read the row. A normal load
            // sets the flag and blocks further reads unless forced.
            loaded = !copy;
        }

        protected bool Load(bool force, bool copy, INonTransactableSb1Client bravovo)
        {
            if ((!loaded || force) && (crd?.BRAVOVO ?? bravovo) != null)
            {
                if (internalCode > 0)
                {
                    // The row is read only when the instance is not yet loaded or force is set,
                    // and only if a client is available. The partner's client takes precedence
                    // over the one passed in. It returns false when nothing was done, and the Copy
                    // methods treat that as an error.
                    var properties = (crd?.BRAVOVO ?? bravovo).SapReadRow("SELECT Active, Address, CardCode, BirthCity, BirthDate, E_MailL, " +
                        "EmlGrpCode, Fax, FirstName, Gender, CntctCode, LastName, MiddleName, Cellolar, Name, Pager, Password, Tel1, Tel2, BirthPlace, " +
                        "Position, Profession, Notes1, Notes2, Title FROM OCPR WHERE CntctCode = @cntctCode", new[] {"@cntctCode" }, new object[] { internalCode});
                    // User fields are read here only for a copy. On a normal load the existing
                    // collection is kept, and the UserFields getter reads the values lazily when
                    // first used.
                    Load(properties, copy ? (crd?.BRAVOVO ?? bravovo).UFDataRead("OCPR", new[]{ "CntctCode" }, new object[] { internalCode}) : null, copy);
                }
                else
                {
                    if (crd != null) cardCode = crd.CardCode;
                    // Definitions are fetched only when there are no user fields yet, so fields
                    // that are already set are not replaced.
                    if ((userFields?.Count ?? 0) == 0)
                        UserFields = new UserFields((crd?.BRAVOVO ?? bravovo).UFDataGetDef("OCPR"));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is a shallow copy. The clone shares crd and the userFields collection, and the
        /// subscribers of PropertyChanged, with the original.
        /// </summary>
        public ContactEmployee Clone()
        {
            return (ContactEmployee)MemberwiseClone();
        }

        /// <summary>
        /// This fills this instance from the given contact and returns the same instance. It is not
        /// a new object. The code and card code are then cleared, so the result is a new, unsaved
        /// contact. It throws when no client is available or the instance is already loaded.
        /// </summary>
        public ContactEmployee Copy(INonTransactableSb1Client bravovo, int internalCode)
        {
            this.internalCode = internalCode;
            if (!Load(false, true, bravovo)) throw new InvalidOperationException();
            cardCode = null;
            this.internalCode = 0;
            return this;
        }

        public ContactEmployee Copy(BusinessPartner crd, int internalCode)
        {
            this.internalCode = internalCode;
            // The passed partner only supplies the client. This instance's own crd is unchanged,
            // and when crd has a client, that client is used instead.
            if (!Load(false, true, crd.BRAVOVO)) throw new InvalidOperationException();
            cardCode = null;
            this.internalCode = 0;
            return this;
        }

        /// <summary>
        /// contact table - OCPR, field name - Active
        /// </summary>
        public BoYesNoEnum? Active
        {
            get => active;
            set
            {
                // The comparison avoids notifications and dirty marking when the same value is
                // assigned again. The other setters follow the same pattern.
                if (value != active)
                {
                    active = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's address
        /// contact table - OCPR, field name - Address
        /// </summary>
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
        /// Business partner code related to the contact
        /// </summary>
        public string CardCode
        {
            // This is read-only. It is set by a constructor, by Load, or from the partner, and it
            // is cleared by Copy.
            get => cardCode;
        }

        /// <summary>
        /// Contact Employee's city of birth
        /// contact table - OCPR, field name - BirthCity
        /// </summary>
        public string CityOfBirth
        {
            get => cityOfBirth;
            set
            {
                if (value != cityOfBirth)
                {
                    cityOfBirth = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's date of birth
        /// contact table - OCPR, field name - BirthDate
        /// </summary>
        public DateTime? DateOfBirth
        {
            get => dateOfBirth;
            set
            {
                // The time part is dropped. For example, 10:30 on a given day stores that day at
                // 00:00, so values that differ only in time raise no notification.
                value = value?.Date;
                if (value != dateOfBirth)
                {
                    dateOfBirth = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's e-mail address
        /// contact table - OCPR, field name - E_MailL
        /// </summary>
        public string E_Mail
        {
            get => e_Mail;
            set
            {
                if (value != e_Mail)
                {
                    e_Mail = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Email Group Code
        /// </summary>
        public string EmailGroupCode
        {
            get => emailGroupCode;
            set
            {
                if (value != emailGroupCode)
                {
                    emailGroupCode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's fax #
        /// contact table - OCPR, field name - Fax
        /// </summary>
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

        /// <summary>
        /// Contact Employee's first name
        /// contact table - OCPR, field name - FirstName
        /// </summary>
        public string FirstName
        {
            get => firstName;
            set
            {
                if (value != firstName)
                {
                    firstName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's gender
        /// contact table - OCPR, field name - Gender
        /// </summary>
        public BoGenderTypes? Gender
        {
            get => gender;
            set
            {
                if (value != gender)
                {
                    gender = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Internal Contact Number
        /// contact table - OCPR, field name - CntctCode
        /// </summary>
        public int InternalCode
        {
            // The code can be assigned only while it is below 1. The assignment then forces a
            // reload through the partner's client. Without a partner, Load does nothing and the
            // fields stay as they were. Changing an existing code throws.
            get => internalCode;
            protected set
            {
                if (value != internalCode)
                {
                    if (internalCode < 1)
                    {
                        internalCode = value;
                        Load(true, false, null);
                    }
                    else throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Contact Employee's last name
        /// contact table - OCPR, field name - LastName
        /// </summary>
        public string LastName
        {
            get => lastName;
            set
            {
                if (value != lastName)
                {
                    lastName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's middle name
        /// contact table - OCPR, field name - MiddleName
        /// </summary>
        public string MiddleName
        {
            get => middleName;
            set
            {
                if (value != middleName)
                {
                    middleName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's mobile phone #
        /// contact table - OCPR, field name - Cellolar
        /// </summary>
        public string MobilePhone
        {
            get => mobilePhone;
            set
            {
                if (value != mobilePhone)
                {
                    mobilePhone = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Foreign Alpha- numeric. The contact name which is a synonym for Internal Contact
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (value != name)
                {
                    name = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's pager #
        /// contact table - OCPR, field name - Pager
        /// </summary>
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

        /// <summary>
        /// Contact Employee's phone #1
        /// contact table - OCPR, field name - Tel1
        /// </summary>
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

        /// <summary>
        /// Contact Employee's phone #2
        /// contact table - OCPR, field name - Tel2
        /// </summary>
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

        /// <summary>
        /// Contact Employee's place of birth
        /// contact table - OCPR, field name - BirthPlace
        /// </summary>
        public string PlaceOfBirth
        {
            get => placeOfBirth;
            set
            {
                if (value != placeOfBirth)
                {
                    placeOfBirth = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Position
        {
            get => position;
            set
            {
                if (value != position)
                {
                    position = value;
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

        /// <summary>
        /// free text
        /// </summary>
        public string Remarks1
        {
            get => remarks1;
            set
            {
                if (value != remarks1)
                {
                    remarks1 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// free text
        /// </summary>
        public string Remarks2
        {
            get => remarks2;
            set
            {
                if (value != remarks2)
                {
                    remarks2 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Contact Employee's title
        /// contact table - OCPR, field name - Title
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                if (value != title)
                {
                    title = value;
                    NotifyPropertyChanged();
                }
            }
        }

        [DataMember]
        public UserFields UserFields
        {
            // This is created on first access. For an existing contact whose partner has a client,
            // it is read from the database; otherwise it is empty. It is assigned through the
            // setter so that change forwarding is attached.
            get => userFields ?? (UserFields = internalCode > 0 && (crd?.BRAVOVO) != null ?
                new UserFields(crd.BRAVOVO.UFDataRead("OCPR", new[]{"CntctCode"}, new object[]{internalCode})) : new UserFields());
            protected set
            {
                // The handler forwards user field edits as changes of this contact, which also
                // marks it dirty.
                userFields = value;
                if (userFields != null)
                    userFields.PropertyChanged += UserFields_PropertyChanged;
            }
        }

        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
        {
            NotifyPropertyChanged(args.PropertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Any change, including a user field change, sets dirty. Nothing in this class clears
            // it.
            dirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // The owning business partner is told about the change along with the property name.
            crd?.OnContactEmployeeChanged(new LineChangedEventArgs<ContactEmployee>(this, propertyName));
        }

        /// <summary>
        /// This maps the codes stored in the Gender column to the enum values.
        /// </summary>
        protected static readonly Dictionary<string, BoGenderTypes> genderTypes = new Dictionary<string, BoGenderTypes>
        {
            {"F", BoGenderTypes.gt_Female},
            {"M", BoGenderTypes.gt_Male},
            {"E", BoGenderTypes.gt_Undefined},
        };

        /// <summary>
        /// This maps the Y/N codes stored in the Active column to the enum values.
        /// </summary>
        protected static readonly Dictionary<string, BoYesNoEnum> yesNoEnum = new Dictionary<string, BoYesNoEnum>()
        {
            { "Y", BoYesNoEnum.tYES },
            { "N", BoYesNoEnum.tNO }
        };
    }
}
