using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DataAccess;
using TelviTix;

namespace VmTools
{
    /// <summary>
    /// Class DbObjectVM.
    /// </summary>
    /// <typeparam name="T">Entity being modeled</typeparam>
    /// <typeparam name="TId">Type used for primary key</typeparam>
    public abstract class DbObjectVM<T, TId> : DbObject<T, TId> where T : class
    {
        /// <summary>
        /// The save command
        /// </summary>
        protected ICommand saveCommand;

        /// <summary>
        /// The delete command
        /// </summary>
        protected ICommand deleteCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbObjectVM{T, TId}" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        public DbObjectVM(string query) : base(query) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbObjectVM{T, TId}" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="data">The data.</param>
        public DbObjectVM(string query, Dictionary<string, object> data) : base(query, data) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbObjectVM{T, TId}" /> class.
        /// </summary>  
        /// <param name="query">The query.</param>
        /// <param name="sqlDB">The SQL database.</param>
        /// <param name="id">The identifier.</param>
        public DbObjectVM(string query, ISqlDataSource sqlDB, TId id) : base(query)
        {
            isWorking = false;
            title = string.Empty;
            dirty = false;
            // Load is virtual and called from the constructor, so an override in a derived class
            // runs before that class's own constructor body.
            Load(sqlDB, id);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbObjectVM{T, TId}"/> class.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="query">The query.</param>
        public DbObjectVM(string tableName, string query) : base(tableName, query) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbObjectVM{T, TId}" /> class.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="query">The query.</param>
        /// <param name="data">The data.</param>
        public DbObjectVM(string tableName, string query, Dictionary<string, object> data) : base(tableName, query, data) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbObjectVM{T, TId}" /> class.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="query">The query.</param>
        /// <param name="sqlDB">The SQL database.</param>
        /// <param name="id">The identifier.</param>
        public DbObjectVM(string tableName, string query, ISqlDataSource sqlDB, TId id) : base(tableName, query)
        {
            isWorking = false;
            title = string.Empty;
            dirty = false;
            Load(sqlDB, id);
        }

        /// <summary>
        /// The is working variable
        /// </summary>
        protected bool isWorking = false;
        /// <summary>
        /// Gets a value when the view model is working in a background thread.
        /// </summary>
        /// <value>The is working.</value>
        [NonQueryParameter]
        [SkipUpdate]
        public bool IsWorking
        {
            get { return isWorking; }
            set { SetProperty(ref isWorking, value, nameof(IsWorking)); }
        }

        /// <summary>
        /// The title variable
        /// </summary>
        protected string title = string.Empty;
        /// <summary>
        /// Gets the title in the header of the screen.
        /// </summary>
        /// <value>The page title.</value>
        [NonQueryParameter]
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value, nameof(Title)); }
        }


        /// <summary>
        /// Loads using the specified SQL database.
        /// </summary>
        /// <param name="sqlDB">The SQL database.</param>
        /// <param name="id">The identifier.</param>
        protected override T Load(ISqlDataSource sqlDB, TId id)
        {
            // Anything marked dirty while the base loads the record is cleared below, so a freshly
            // loaded record starts clean and saving is disabled.
            base.Load(sqlDB, id);
            Dirty = false;
            // The cast yields null if the derived type is not T.
            return this as T;
        }

        /// <summary>
        /// CanSave reads this field directly rather than the virtual Dirty property.
        /// </summary>
        private bool dirty = false;
        /// <summary>
        /// Gets a value indicating whether this <see cref="DbObjectVM{T, TId}" /> is dirty.
        /// </summary>
        /// <value><c>true</c> if dirty; otherwise, <c>false</c>.</value>
        [NonQueryParameter]
        public virtual bool Dirty
        {
            get { return dirty; }
            // Every assignment refreshes the save command's state, even when the value is
            // unchanged.
            protected set
            {
                dirty = value;
                // UpdateSave casts SaveCommand to Command, so a derived class that assigns
                // saveCommand must store a Command or this throws InvalidCastException.
                UpdateSave();
            }
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="onChanged">The on changed.</param>
        /// <returns></returns>
        protected override bool SetProperty<TValue>(TValue value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Only a real change (base returns true) marks the record dirty. IsWorking and Title
            // use the ref overload and do not pass through this override.
            var res = base.SetProperty<TValue>(value, propertyName, onChanged);
            if (res) Dirty = true;
            return res;
        }

        /// <summary>
        /// Refreshes the record from the database.
        /// </summary>
        /// <returns>T.</returns>
        public abstract T Refresh();

        /// <summary>
        /// Allows saving the record to the database.
        /// </summary>
        public abstract void Create();

        /// <summary>
        /// Allows updating a record in the database.
        /// </summary>
        public abstract void Update();

        /// <summary>
        /// Allows removing a record from the database.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Indicate whether this item has been saved from the database.
        /// </summary>
        /// <returns>bool value indicating whether this item has been saved.</returns>
        protected abstract bool Saved();

        /// <summary>
        /// Gets a value indicating whether this instance can save.
        /// </summary>
        /// <value><c>true</c> if this instance can save; otherwise, <c>false</c>.</value>
        [NonQueryParameter]
        public bool CanSave { get { return dirty && Validate(); } }

        /// <summary>
        /// Validates this instance for saving.
        /// </summary>
        /// <returns><c>true</c> If the validation passes, otherwise <c>false</c>.</returns>
        protected abstract bool Validate();

        /// <summary>
        /// Gets the save command for the view model.
        /// </summary>
        /// <value>The save command.</value>
        [NonQueryParameter]
        public ICommand SaveCommand => saveCommand ?? (saveCommand = new Command(OnSave, () => CanSave));

        /// <summary>
        /// Updates the save.
        /// </summary>
        protected virtual void UpdateSave() => ((Command)SaveCommand).ChangeCanExecute();

        /// <summary>
        /// Gets a value indicating whether this instance can delete.
        /// </summary>
        /// <value><c>true</c> if this instance can delete; otherwise, <c>false</c>.</value>
        [NonQueryParameter]
        public virtual bool CanDelete { get { return Saved(); } }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>The delete command.</value>
        [NonQueryParameter]
        public ICommand DeleteCommand => deleteCommand ?? (deleteCommand = new Command(OnDelete, () => CanDelete));

        /// <summary>
        /// Updates the delete.
        /// </summary>
        protected virtual void UpdateDelete() => ((Command)DeleteCommand).ChangeCanExecute();

        /// <summary>
        /// Occurs when [success].
        /// </summary>
        public event EventHandler Success;
        /// <summary>
        /// Called when [success].
        /// </summary>
        protected virtual void OnSuccess(object sender, EventArgs e)
        {
            Success?.Invoke(sender, e);
        }

        /// <summary>
        /// Occurs when [error].
        /// </summary>
        public event EventHandler<UIMessageArgs> Error;
        /// <summary>
        /// Called when [error].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="UIMessageArgs" /> instance containing the event data.</param>
        protected virtual void OnError(object sender, UIMessageArgs e)
        {
            Error?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        protected virtual void OnSave()
        {
            try
            {
                // Saved() picks insert or update. CanSave already required unsaved changes and
                // Validate(), and CanDelete depends only on Saved().
                if (!Saved())
                    Create();
                else
                    Update();
                // Success is raised only when Create or Update returned normally. An exception
                // thrown by a Success handler is caught below and reported as an error.
                OnSuccess(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Failures are never rethrown. Callers learn of them only through the Error event,
                // which carries the ExtendedMessage text.
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
        }

        /// <summary>
        /// Called when [delete].
        /// </summary>
        /// <returns>Task.</returns>
        protected virtual async void OnDelete()
        {
            // The method is async void, so nothing can await it or observe its exceptions; every
            // failure must be caught here and turned into an Error event.
            try
            {
                // Delete runs on a thread-pool thread, so overrides must not depend on running on
                // the caller's thread.
                await Task.Run(() => Delete());
                // Deleted is raised only after Delete completed without throwing, on the context
                // the await resumed on.
                OnDeleted(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }

        }

        /// <summary>
        /// Occurs when [deleted].
        /// </summary>
        public event EventHandler Deleted;
        /// <summary>
        /// Called when [deleted].
        /// </summary>
        protected virtual void OnDeleted(object sender, EventArgs e)
        {
            Deleted?.Invoke(sender, e);
        }
    }
}
