/*
 * Base for database-backed view models that supplies a lazily created client as the data source.
 * Before the base class writes a row, each create or update stamps it with the current user's
 * company, email and id. The public Create, Update, Delete and Refresh all route through that same
 * client. A row counts as saved once its ID is nonzero.
 */
using TelviTix;
using DataAccess;
using System.Collections.Generic;
using VmTools;
using Sheriff.Services;

namespace Sheriff.ViewModels
{
    public abstract class DboSheriffVM<T, TId> : DbObjectVM<T, TId> where T : class
    {
        Client.ISheriffSb1Client bravovo;
        #region Nonguery 

        /// <summary>
        /// Created on first read through SheriffVM.Sb1Factory and cached in bravovo for every later
        /// call.
        /// </summary>
        [NonQueryParameter]
        [SkipUpdate]
        protected Client.ISheriffSb1Client Bravovo { get => bravovo ?? (bravovo = SheriffVM.Sb1Factory()); }

        #endregion

        #region Static Methods

        /// <summary>
        /// Appends the company condition to a query that must end where a condition can follow. For
        /// example, "SELECT * FROM X T0 WHERE" with 7 gives "SELECT * FROM X T0 WHERE T0.CompanyID
        /// = 7", so the query also needs a T0 alias.
        /// </summary>
        protected static string BuildQuery(string query, int companyID) => $"{query} T0.CompanyID = {companyID}";

        #endregion

        public DboSheriffVM(string query) : base(query) { }
        public DboSheriffVM(string query, Dictionary<string, object> data) : base(query, data) { }
        public DboSheriffVM(string query, ISqlDataSource sqlDB, TId id) : base(query, sqlDB, id) { }
        public DboSheriffVM(string tableName, string query) : base(tableName, query) { }
        public DboSheriffVM(string tableName, string query, Dictionary<string, object> data) : base(tableName, query, data) { }
        public DboSheriffVM(string tableName, string query, ISqlDataSource sqlDB, TId id) : base(tableName, query, sqlDB, id) { }

        [QueryParameter(true)]
        public int ID
        {
            get => GetProperty<int>();
            set => SetProperty(value, UpdateDelete);
        }
        public int CompanyID
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }
        public string User
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public int UserID
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }

        protected override void Create(ISqlDataSource sqlDB) => Create(sqlDB, DataProvider.UserData);
        protected virtual void Create(ISqlDataSource sqlDB, Models.UserData userData)
        {
            // The audit fields are set before base.Create so they are part of the written row;
            // Dirty is cleared after the write so the object reads as unchanged.
            CompanyID = userData.CompanyID;
            User = userData.Email;
            UserID = userData.Id;
            base.Create(sqlDB);
            base.Dirty = false;
        }
        public override void Create() => Create(Bravovo, DataProvider.UserData);
        protected virtual void Update(ISqlDataSource sqlDB, Models.UserData userData)
        {
            // Same stamping as Create, so every update records the user making it.
            CompanyID = userData.CompanyID;
            User = userData.Email;
            UserID = userData.Id;
            base.Update(sqlDB);
            base.Dirty = false;
        }
        protected override void Update(ISqlDataSource sqlDB) => Update(sqlDB, DataProvider.UserData);
        public override void Update() => Update(Bravovo, DataProvider.UserData);
        public override T Refresh()
        {
            // Reloads the row for the current id, read through the base idGet accessor, then
            // triggers the update notification and returns the object as T.
            Load(Bravovo, (TId)idGet.GetValue(this));
            TriggerUpdate();
            return this as T;
        }
        public override void Delete() => base.Delete(Bravovo);

        /// <summary>
        /// ID 0 means the row has not been created yet.
        /// </summary>
        protected override bool Saved() => ID != 0;
    }
}
