using DataAccess;
using Sheriff.Client;
using Sheriff.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TelviTix;
using TinyIoC;
using VmTools;

namespace Sheriff.ViewModels
{
    /// <summary>
    /// Signs in with company, user and password; the credentials that worked are kept through the
    /// registered ISettingsManager, and GetBravovo connects with them.
    /// </summary>
    public class Login : BaseViewModel
    {
        /// <summary>
        /// A company database as the back end lists it.
        /// </summary>
        public class CompanyItem
        {
            public CompanyItem(string name) => Name = name;
            public string Name { get; }
            public string PrintName => Name;
            public override string ToString() => PrintName;
        }

        protected string companyDB, user, password, title = "Iniciar sesión";
        protected IList<CompanyItem> companiesList = Array.Empty<CompanyItem>();
        protected bool isBusy, needsUpdate;
        protected ICommand loginCommand;
        protected ISheriffSb1Client bravovo;

        protected static CredentialsManager Credentials => new CredentialsManager(TinyIoCContainer.Current.Resolve<ISettingsManager>());

        public Login()
        {
            var credentials = Credentials;
            companyDB = credentials.CompanyDB;
            user = credentials.User;
            password = credentials.Password;
        }

        public string Title { get => title; set => SetProperty(ref title, value); }
        public string CompanyDB { get => companyDB; set => SetProperty(ref companyDB, value, nameof(CompanyDB), () => NotifyPropertyChanged(nameof(Company))); }
        public string User { get => user; set => SetProperty(ref user, value?.Trim()); }
        public string Password { get => password; set => SetProperty(ref password, value); }
        public bool IsBusy { get => isBusy; set => SetProperty(ref isBusy, value); }
        public bool NeedsUpdate { get => needsUpdate; set => SetProperty(ref needsUpdate, value); }

        public IList<CompanyItem> CompaniesList { get => companiesList; set => SetProperty(ref companiesList, value, nameof(CompaniesList), () => NotifyPropertyChanged(nameof(CompanySelectionEnabled))); }
        public bool CompanySelectionEnabled => CompaniesList.Count > 1;
        /// <summary>
        /// The index of CompanyDB in CompaniesList, -1 when it is not there.
        /// </summary>
        public int Company
        {
            get => CompaniesList.Select(c => c.Name).ToList().IndexOf(CompanyDB);
            set => CompanyDB = value >= 0 && value < CompaniesList.Count ? CompaniesList[value].Name : null;
        }

        /// <summary>
        /// Reads the companies from the back end; with only one, it is the company to sign in to.
        /// </summary>
        public virtual void Refresh()
        {
            try
            {
                CompaniesList = CreateClient(null, null, null).GetDatabases().Select(name => new CompanyItem(name)).ToList();
                if (CompaniesList.Count == 1)
                    CompanyDB = CompaniesList[0].Name;
                NotifyPropertyChanged(nameof(Company));
            }
            catch (Exception ex)
            {
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
        }

        public ICommand LoginCommand => loginCommand ?? (loginCommand = new Command(async () => await SignIn(), () => !IsBusy));

        /// <summary>
        /// Checks the credentials with the back end; when they work they are saved and the data
        /// provider reloads for this user.
        /// </summary>
        public virtual async Task SignIn()
        {
            try
            {
                IsBusy = true;
                await Task.Run(() =>
                {
                    _ = CreateClient(CompanyDB, User, Password).UserInfo;
                    SaveCredentials(CompanyDB, User, Password);
                    DataProvider.Refresh();
                });
                OnSuccess(this, EventArgs.Empty);
            }
            catch (Exception ex) when (ex.TrySimplify() is UnauthorizedAccessException)
            {
                OnInvalidCredentials(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// True when the saved credentials still sign in.
        /// </summary>
        public bool Test()
        {
            if (string.IsNullOrEmpty(Password))
                return false;
            try
            {
                return GetBravovo().UserInfo != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The client signed in with the saved credentials, made once per Login.
        /// </summary>
        public ISheriffSb1Client GetBravovo() => bravovo ?? (bravovo = CreateClient(CompanyDB, User, Password));

        public static void ClearPassword() => Credentials.Password = null;

        internal static void SaveCredentials(string companyDB, string user, string password)
        {
            var credentials = Credentials;
            credentials.CompanyDB = companyDB;
            credentials.User = user;
            credentials.Password = password;
        }

        internal static ISheriffSb1Client CreateClient(string companyDB, string user, string password) =>
            TinyIoCContainer.Current.Resolve<ISheriffSb1Client>(new Dictionary<string, object> { ["companyDB"] = companyDB, ["userName"] = user, ["password"] = password });

        public event EventHandler<UIMessageArgs> Error;
        protected virtual void OnError(object sender, UIMessageArgs e) => Error?.Invoke(sender, e);

        public event EventHandler Success;
        protected virtual void OnSuccess(object sender, EventArgs e) => Success?.Invoke(sender, e);

        public event EventHandler InvalidCredentials;
        protected virtual void OnInvalidCredentials(object sender, EventArgs e) => InvalidCredentials?.Invoke(sender, e);
    }
}
