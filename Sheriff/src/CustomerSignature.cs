/*
 * Collects the customer contact who signs a service order. An activity code resolves the
 * customer's card code. An email or a chosen contact code pulls in an existing contact person's
 * details. CreateOrUpdateContactPerson writes the entered details back as a new or updated
 * contact. The properties are chained through SetProperty callbacks, so one assignment can
 * cascade: CntctCode fills the names and Email, Email can look up and set CntctCode, and clearing
 * UseSelection zeroes CntctCode.
 */
using Sheriff.Models;
using Sheriff.Services;
using TelviTix;
using System;

namespace Sheriff.ViewModels
{
    public class CustomerSignature : SheriffVM
    {
        protected string cardCode;
        public string CardCode { get => cardCode; set => SetProperty(ref cardCode, value); }

        protected bool useSelection;
        public bool UseSelection
        {
            get => useSelection;
            set => SetProperty(ref useSelection, value, UseSelectionChanged);
        }

        /// <summary>
        /// Turning selection off drops the chosen contact, and the zero code then clears name,
        /// title, email and position through CntctCodeChanged.
        /// </summary>
        protected virtual void UseSelectionChanged()
        {
            if (!UseSelection) CntctCode = 0;
        }

        protected int activityCode;
        public int ActivityCode
        {
            get => activityCode;
            set => SetProperty(ref activityCode, value, ActivityCodeChanged);
        }

        protected virtual void ActivityCodeChanged()
        {
            // Runs whenever ActivityCode changes, including from the activity constructor, so the
            // card code is known before an email lookup needs it.
            CardCode = DataAccess.SqlDataSourceTools.ReadScalar(Bravovo, $"SELECT CardCode FROM OCLG WHERE ClgCode = {activityCode}").ToString();
        }

        protected int cntctCode;
        public int CntctCode
        {
            get => cntctCode;
            set => SetProperty(ref cntctCode, value, CntctCodeChanged);
        }

        protected virtual void CntctCodeChanged()
        {
            // A nonzero code marks the contact as selected and copies the stored person's fields;
            // if no person is found for the code, the fields keep their current values.
            if (CntctCode != 0)
            {
                UseSelection = true;
                var cp = DataProvider.GetContactPerson(CntctCode);
                if (cp != null)
                {
                    FirstName = cp.FirstName;
                    LastName = cp.LastName;
                    Title = cp.Title;
                    Email = cp.E_MailL;
                    Position = cp.Position;
                }
            }
            else
            {
                // Zero means no contact, so every detail is set to null, unlike OnEmailChanged,
                // which blanks to empty strings.
                FirstName = null;
                LastName = null;
                Title = null;
                Email = null;
                Position = null;
            }
        }

        protected string email;
        public string Email
        {
            get => email;
            set => SetProperty(ref email, value, OnEmailChanged);
        }

        protected virtual void OnEmailChanged()
        {
            // The lookup runs only with a nonblank card code and a valid address; it searches by
            // card code plus trimmed email, and a missing row becomes 0 before GetContactPerson is
            // called.
            if (CardCode?.Trim()?.Length > 0 && Tools.IsValidEMail(email))
            {
                var cp = DataProvider.GetContactPerson((int?)Bravovo.ReadScalar("SELECT CntctCode FROM OCPR WHERE CardCode = @cardCode AND E_MailL = @email", new string[] { "@cardCode", "@email" }, new object[] { CardCode, Email.Trim() }) ?? 0);
                // Setting the found code runs CntctCodeChanged, which refills the name fields from
                // the stored person.
                if (cp != null) CntctCode = cp.ID;
            }
            else if (!useSelection)
            {
                // With no lookup possible and no contact selected, the typed names and position
                // are blanked.
                FirstName = string.Empty;
                LastName = string.Empty;
                Title = string.Empty;
                Position = string.Empty;
            }
            // Email is part of CanContinue, so the notification is raised on every email change.
            OnPropertyChanged();
        }

        protected virtual void OnPropertyChanged()
        {
            NotifyPropertyChanged("CanContinue");
        }

        public void CreateOrUpdateContactPerson()
        {
            // Code 0 means no existing contact, so a new one is added under CardCode with a short
            // name computed from the card code and position.
            if (CntctCode == 0)
            {
                var cp = new BRAVOVO.Client.ContactEmployee(Bravovo, CardCode)
                {
                    Name = BRAVOVO.Client.Sb1Tools.CalculateCprShortName(Bravovo, CardCode, Position),
                    E_Mail = Email,
                    FirstName = FirstName,
                    LastName = LastName,
                    Title = Title,
                    Position = Position
                };
                // Storing the returned code runs CntctCodeChanged, which sets UseSelection and
                // reloads the details from the saved contact.
                CntctCode = Bravovo.CprAdd(cp);
            }
            else
            {
                // For an existing contact only title, position, names and email are sent, and its
                // short name is left as it is.
                var cp = new BRAVOVO.Client.ContactEmployee(Bravovo, CntctCode)
                {
                    Title = Title,
                    Position = Position,
                    FirstName = FirstName,
                    LastName = LastName,
                    E_Mail = Email
                };
                Bravovo.CprUpdate(cp);
            }
        }

        protected string title;
        public string Title { get => title; set => SetProperty(ref title, value, OnPropertyChanged); }

        protected string firstName;
        public string FirstName { get => firstName; set => SetProperty(ref firstName, value, OnPropertyChanged); }

        protected string lastName;
        public string LastName { get => lastName; set => SetProperty(ref lastName, value, OnPropertyChanged); }

        protected string position;
        public string Position { get => position; set => SetProperty(ref position, value, OnPropertyChanged); }

        public bool CanContinue
        {
            get
            {
                // Title is the only detail not required; names and position must be nonblank after
                // trimming.
                return Tools.IsValidEMail(email) && FirstName?.Trim()?.Length > 0 && LastName?.Trim()?.Length > 0 && Position?.Trim()?.Length > 0;
            }
        }

        public CustomerSignature()
        {
            PageTitle = "Firmar Orden de Servicio";
        }
        public CustomerSignature(int activityCode) : this()
        {
            // Goes through the property setter so ActivityCodeChanged loads the card code.
            ActivityCode = activityCode;
        }
    }
}
