/*
 * Typed cloning contract layered over the framework's untyped ICloneable.
 */
using System;

namespace TelviTix
{
    public interface ICloneable<T> : System.ICloneable
    {
        /// <summary>
        /// Hides the object-returning Clone, so implementers must supply both signatures.
        /// </summary>
        new T Clone();
    }
}
