using DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TelviTix;

namespace VmTools
{
    public abstract class ItemBaseViewModel<TBob,TId> : DoBase0<TBob>, IItemBaseViewModel where TBob : class
    {
        public abstract Boolean IsNew { get; }
        public abstract TId Add();
        public abstract TId Update();
        protected abstract void Remove();
        protected Boolean dirty;
        protected ICommand saveCommand;
        protected ICommand deleteCommand;

        public ItemBaseViewModel(Dictionary<string, object> data) : base(data)
        {
        }

        protected Boolean isWorking = false;
        /// <summary>
        /// Gets a value when the view model is working in a background thread.
        /// </summary>
        /// <value>The is working.</value>
        [NonQueryParameter]
        [SkipUpdate]
        public Boolean IsWorking
        {
            get { return isWorking; }
            set { SetProperty(ref isWorking, value); }
        }

        protected String title = String.Empty;
        /// <summary>
        /// Gets the title in the header of the screen.
        /// </summary>
        /// <value>The page title.</value>
        [NonQueryParameter]
        public String PageTitle
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }


        [NonQueryParameter]
        public Boolean Dirty { 
            get { return dirty; } 
            set { SetProperty(ref dirty, value, onChanged:OnDirtyChanged); }
        }

        protected override void OnPropertyChanged(String propertyName)
        {
            // Any property change other than these three marks the record dirty. Excluding Dirty
            // keeps its own notification from re-marking the record, which would undo Dirty =
            // false after a save.
            if (!new String[] { nameof(Dirty), nameof(IsWorking), nameof(PageTitle) }.Contains(propertyName))
                Dirty = true;
            base.OnPropertyChanged(propertyName);
        }


        /// <summary>
        /// Unlike DbObjectVM, saving here needs only unsaved changes; no validation is checked.
        /// </summary>
        public virtual Boolean CanSave { get { return Dirty; } }


        /// <summary>
        /// Gets the save command for the view model.
        /// </summary>
        /// <value>The save command.</value>
        public ICommand SaveCommand => saveCommand ?? (saveCommand = new Command(() => Save(), () => CanSave));

        /// <summary>
        /// Updates the save.
        /// </summary>
        protected virtual void UpdateSave() => ((Command)SaveCommand).ChangeCanExecute();

        /// <summary>
        /// Gets a value indicating whether this instance can delete.
        /// </summary>
        /// <value><c>true</c> if this instance can delete; otherwise, <c>false</c>.</value>
        public virtual Boolean CanDelete { get { return Dirty == false && IsNew == false; } }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>The delete command.</value> 
        public ICommand DeleteCommand => deleteCommand ?? (deleteCommand = new Command(Delete, () => CanDelete));

        /// <summary>
        /// Both commands re-query their state, then bindings to CanSave and CanDelete are notified.
        /// Delete is allowed only when the record is clean and not new.
        /// </summary>
        protected virtual void OnDirtyChanged()
        {
            UpdateSave();
            RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(CanSave)));
            UpdateDelete();
            RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(CanDelete)));
        }

        /// <summary>
        /// Updates the delete.
        /// </summary>
        protected virtual void UpdateDelete() => ((Command)DeleteCommand).ChangeCanExecute();


        protected virtual void OnLoad()
        {
            TriggerUpdate();
        }

        public virtual TId Save()
        {
            // Stays default(TId) when Add or Update throws, so callers cannot tell a failure from
            // a default key by the return value alone.
            TId result = default(TId);
            // IsWorking stays true for the whole save and is always reset in finally, even on
            // failure.
            IsWorking = true;
            try
            {
                if (IsNew)
                    result = Add();
                else
                    result = Update();
                // Dirty is cleared only after a successful Add or Update and before Success
                // handlers run, so they see a clean record.
                Dirty = false;
                OnSuccess(this, EventArgs.Empty); 
            }
            catch (Exception ex)
            {
                // Exceptions are reported through Error and not rethrown.
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
            finally
            {
                IsWorking = false;
            }
            return result;
        }

        /// <summary>
        /// The explicit interface implementation drops the returned id.
        /// </summary>
        void IItemBaseViewModel.Save() => Save();

        /// <summary>
        /// Runs synchronously on the caller's thread. With no BeforeDelete handler, nothing is
        /// removed and Deleted is not raised.
        /// </summary>
        public virtual void Delete()
        {
            IsWorking = true;
            try
            {
                BeforeDeleteEventArgs e = new BeforeDeleteEventArgs();
                OnBeforeDelete(this, e);
                if (e.Accepted)
                {
                    Remove();
                    // Deleted follows Remove only when Remove returned normally; a failure goes to
                    // Error instead.
                    OnDeleted(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                OnError(this, new UIMessageArgs(false, ex.ExtendedMessage()));
            }
            finally
            {
                IsWorking = false;
            }

        }

        public event EventHandler<BeforeDeleteEventArgs> BeforeDelete;
        protected virtual void OnBeforeDelete(object sender, BeforeDeleteEventArgs e)
        {
            BeforeDelete?.Invoke(sender, e);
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




    }

}
