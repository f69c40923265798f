/*
 * Splits the company-qualified User into a company and a user name. SendVeriCode then asks the
 * back end to send a verification code, through a client made by Login.CreateClient with no
 * password. Change uses that code to change the password. Change checks that the two entries match
 * and pass IsStrong before any back-end call. On success it saves the new credentials through
 * Login.SaveCredentials and reloads DataProvider, all on a worker thread. Results come back only
 * as events (VeriCodeSent, Success, InvalidVeriCode, WeakPassword or Error), so a page must
 * subscribe before it runs the commands.
 */
using BRAVOVO.Client.Models;
using Sheriff.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TelviTix;
using VmTools;

namespace Sheriff.ViewModels
{
    /// <summary>
    /// Sends a verification code to the user's e-mail and changes the password with it; the new
    /// password is then saved as the sign-in credentials.
    /// </summary>
    public class PasswordReset : BaseViewModel
    {
        protected string user, veriCode, password, confirmPassword, title = "Cambiar contraseña";
        protected ICommand resetPassword, changePassword;

        public string Title { get => title; set => SetProperty(ref title, value); }
        /// <summary>
        /// The user qualified by the company, as in "SBODemo\tecnico".
        /// </summary>
        public string User { get => user; set => SetProperty(ref user, value); }
        public string VeriCode { get => veriCode; set => SetProperty(ref veriCode, value); }
        public string Password { get => password; set => SetProperty(ref password, value); }
        public string ConfirmPassword { get => confirmPassword; set => SetProperty(ref confirmPassword, value); }

        /// <summary>
        /// Text before the first backslash: "SBODemo\tecnico" gives "SBODemo". With no backslash
        /// the company is null.
        /// </summary>
        protected string CompanyDB => User?.Contains('\\') == true ? User.Substring(0, User.IndexOf('\\')) : null;
        /// <summary>
        /// Text after the first backslash: IndexOf gives 7 for "SBODemo\tecnico", so the name
        /// starts at 8 and is "tecnico". With no backslash IndexOf gives -1, so the whole User is
        /// the name.
        /// </summary>
        protected string UserName => User?.Substring(User.IndexOf('\\') + 1);

        /// <summary>
        /// At least 8 characters, with letters and digits.
        /// </summary>
        public static bool IsStrong(string password) => password?.Length >= 8 && password.Any(char.IsLetter) && password.Any(char.IsDigit);

        /// <summary>
        /// Each command is made once and then kept. The methods they await catch their own
        /// exceptions and report them as events, so nothing is thrown back into the command.
        /// </summary>
        public ICommand ResetPassword => resetPassword ?? (resetPassword = new Command(async () => await SendVeriCode()));
        public ICommand ChangePassword => changePassword ?? (changePassword = new Command(async () => await Change()));

        public virtual async Task SendVeriCode()
        {
            try
            {
                // No password is passed, since this client only asks for the code. Task.Run keeps
                // the blocking back-end call off the UI thread.
                await Task.Run(() => Login.CreateClient(CompanyDB, UserName, null).ResetPassword());
                OnVeriCodeSent(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
        }

        public virtual async Task Change()
        {
            // The match check runs before the strength check, so a mismatch reports Error rather
            // than WeakPassword. Neither check reaches the back end.
            if (Password != ConfirmPassword)
            {
                OnError(this, new UIMessageArgs(false, "Las contraseñas no coinciden."));
                return;
            }
            if (!IsStrong(Password))
            {
                OnWeakPassword(this, EventArgs.Empty);
                return;
            }
            try
            {
                await Task.Run(() =>
                {
                    // Credentials are saved only after ChangePassword returns without throwing,
                    // and DataProvider then reloads with them.
                    Login.CreateClient(CompanyDB, UserName, null).ChangePassword(VeriCode, Password);
                    Login.SaveCredentials(CompanyDB, UserName, Password);
                    DataProvider.Refresh();
                });
                OnSuccess(this, EventArgs.Empty);
            }
            catch (Exception ex) when (ex.TrySimplify() is Sb1Exception)
            {
                // An Sb1Exception, after TrySimplify, is taken as a rejected verification code.
                // Any other failure goes to Error with its extended message.
                OnInvalidVeriCode(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
        }

        public event EventHandler<UIMessageArgs> Error;
        protected virtual void OnError(object sender, UIMessageArgs e) => Error?.Invoke(sender, e);

        public event EventHandler Success;
        protected virtual void OnSuccess(object sender, EventArgs e) => Success?.Invoke(sender, e);

        public event EventHandler VeriCodeSent;
        protected virtual void OnVeriCodeSent(object sender, EventArgs e) => VeriCodeSent?.Invoke(sender, e);

        public event EventHandler InvalidVeriCode;
        protected virtual void OnInvalidVeriCode(object sender, EventArgs e) => InvalidVeriCode?.Invoke(sender, e);

        public event EventHandler WeakPassword;
        protected virtual void OnWeakPassword(object sender, EventArgs e) => WeakPassword?.Invoke(sender, e);
    }
}
