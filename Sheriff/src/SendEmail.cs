/*
 * Holds the recipient address, the recipient's name and the signature choice for emailing an
 * activity's service order, and sends it through the Bravovo client. Assigning ActivityCode loads
 * the signature default. Email and CompleteName drive CanSendEmail, and Send passes the current
 * values on without checking it.
 */
using System;
using TelviTix;
using VmTools;

namespace Sheriff.ViewModels
{
    public class SendEmail : SheriffVM
    {
        protected int activityCode;
        protected string email;
        protected string completeName;
        protected bool canAskForSignature;
        protected bool showEmployeeSignature = true;

        public SendEmail()
        {
            PageTitle = "Enviar Orden de Servicio";
        }

        public SendEmail(int activityCode)
            : this()
        {
            ActivityCode = activityCode;
        }


        public int ActivityCode
        {
            get { return activityCode; }
            // Each assignment runs OnActivityCodeChanged, including the one made by the second
            // constructor.
            set { SetProperty(ref activityCode, value, OnActivityCodeChanged); }
        }

        public bool ShowEmployeeSignature
        {
            get => showEmployeeSignature;
            set => SetProperty(ref showEmployeeSignature, value);
        }

        protected virtual void OnActivityCodeChanged()
        {
            // A null answer falls back to showing the signature.
            ShowEmployeeSignature = Sheriff.Services.DataProvider.GetShowEmployeeSignature(ActivityCode) ?? true; 
        }

        /// <summary>
        /// Email Address.
        /// </summary>
        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value, OnPropertyChanged); }
        }

        protected virtual void OnPropertyChanged()
        {
            NotifyPropertyChanged(nameof(CanSendEmail));
        }

        /// <summary>
        /// Complete Name.
        /// </summary>
        public string CompleteName
        {
            get { return completeName; }
            set { SetProperty(ref completeName, value, OnPropertyChanged); }
        }

        public bool CanSendEmail
        {
            // CompleteName must contain non-whitespace. A null name turns the comparison false
            // instead of throwing.
            get { return email.IsValidEMail() && CompleteName?.Trim()?.Length > 0; }
        }

        public bool CanAskForSignature
        {
            get => canAskForSignature;
            set { SetProperty(ref canAskForSignature, value); }
        }

        public void Send()
        {
            Bravovo.SendEmail(ActivityCode, Email, CompleteName, ShowEmployeeSignature);
        }
    }
}
