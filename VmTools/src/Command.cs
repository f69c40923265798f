using System;
using System.Reflection;
using System.Windows.Input;

namespace VmTools
{
    /// <summary>
    ///   A command that runs an action, with an optional condition that ChangeCanExecute asks
    ///   bound controls to read again.
    /// </summary>
    public class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public Command(Action<object> execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action<object> execute, Func<object, bool> canExecute)
            : this(execute)
        {
            this.canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public Command(Action execute)
            : this(o => execute())
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action execute, Func<bool> canExecute)
            : this(o => execute(), o => canExecute())
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
            if (canExecute == null)
                throw new ArgumentNullException(nameof(canExecute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    ///   A basic command that runs an Action&lt;T&gt;
    /// </summary>
    public sealed class Command<T> : Command
    {
        /// <summary>
        ///   Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public Command(Action<T> execute)
            : base(o =>
            {
                // An argument of the wrong type is silently ignored rather than causing an
                // InvalidCastException on the cast to T.
                if (IsValidParameter(o))
                    execute((T)o);
            })
        {
            // The null check runs after the base constructor, but execute is only captured there
            // and not yet called, so a null is still rejected before any use.
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }
        
        /// <summary>
        ///   Creates a new command with conditional execution.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public Command(Action<T> execute, Func<T, Boolean> canExecute)
            : base(o =>
            {
                // A wrong-typed argument also makes CanExecute report false, so canExecute itself
                // never sees a bad cast.
                if (IsValidParameter(o))
                    execute((T)o);
            }, o => IsValidParameter(o) && canExecute((T)o))
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            if (canExecute == null)
                throw new ArgumentNullException(nameof(canExecute));
        }

        /// <summary>
        /// A non-null value must be a T; null passes only when T is a reference type or a
        /// Nullable&lt;&gt;. For example, Command&lt;int&gt; rejects null while Command&lt;int?&gt;
        /// and Command&lt;string&gt; accept it.
        /// </summary>
        private static Boolean IsValidParameter(Object o)
        {
            // Check if the parameter is the right type. The type needs to be
            // checked, as the base Command can disallow passing of null, causing
            // the CanExecute call to be skipped completely. But this can only
            // cause an issue when T is a value-type.

            if (o != null)
                return o is T;

            var t = typeof(T);
            // ReSharper disable once MergeConditionalExpression
            // ReSharper disable once ConvertTypeCheckPatternToNullCheck
            var u = Nullable.GetUnderlyingType(t) != null;
            return u || !t.GetTypeInfo().IsValueType;
        }
    }
}
