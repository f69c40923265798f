/*
 * Lets BeforeDelete handlers approve a deletion, since ItemBaseViewModel.Delete removes the item
 * only when Accepted is true.
 */
using System;

namespace VmTools
{
    public class BeforeDeleteEventArgs
    {
        /// <summary>
        /// Starts false, so with no handler setting it, nothing is deleted.
        /// </summary>
        public Boolean Accepted { get; set; }
    }
}
