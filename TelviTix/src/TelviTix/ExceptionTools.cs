/*
 * Unwraps an AggregateException that holds exactly one inner exception, and builds a readable
 * message from an exception. TrySimplify reports the result through its out value and a flag
 * saying whether unwrapping happened. The one-argument overload drops that flag, and
 * ExtendedMessage works on the simplified exception.
 */
using System;
using System.Reflection;

namespace TelviTix
{
    public static class ExceptionTools
    {
        /// <summary>
        /// Returns the only inner exception of an <see cref="AggregateException"/> in <paramref name="exception"/>, or <paramref name="ex"/> itself in the other case.
        /// </summary>
        public static bool TrySimplify(this Exception ex, out Exception exception)
        {
            var aggregate = ex as AggregateException;
            // Exactly one inner exception is needed. With zero or several, the aggregate itself is
            // returned, and only one level is ever unwrapped.
            if (aggregate != null && aggregate.InnerExceptions.Count == 1)
            {
                exception = aggregate.InnerException;
                return true;
            }
            else
            {
                exception = ex;
                return false;
            }
        }

        public static Exception TrySimplify(this Exception ex)
        {
            ex.TrySimplify(out Exception exception);
            return exception;
        }

        public static string ExtendedMessage(this Exception exTest)
        {
            var ex = exTest.TrySimplify();
            MethodInfo extendedMessage = ex.GetType().GetMethod("ExtendedMessage");
            // A public parameterless ExtendedMessage method returning string, when present, takes
            // precedence. Otherwise the outer message is used with its stock suffix removed,
            // followed by " -> " and the inner message, unless the inner message is already
            // contained in it. For example, "Query failed." with inner "Timeout" gives "Query
            // failed. -> Timeout".
            if (extendedMessage != null && extendedMessage.ReturnType == typeof(string) && (extendedMessage.GetParameters()?.Length ?? 0) == 0)
                return (string)extendedMessage.Invoke(ex, Array.Empty<object>());
            else
                return ex.Message.Replace(" See the inner exception for details.", "") +
                       (ex.InnerException != null && !ex.Message.Contains(ex.InnerException.Message) ? " -> " + ex.InnerException.Message : "");
        }
    }
}
