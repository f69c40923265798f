using System;
using DataAccess;
using Sheriff.Client;
using VmTools;

namespace Sheriff.ViewModels
{
    public abstract class SheriffVM : BaseViewModel
    {
        /// <summary>
        /// Must be assigned before any view model first reads Bravovo; the client is created once per
        /// instance.
        /// </summary>
        public static Func<ISheriffSb1Client> Sb1Factory;

        ISheriffSb1Client bravovo;
        [NonQueryParameter, SkipUpdate]
        protected ISheriffSb1Client Bravovo => bravovo ?? (bravovo = Sb1Factory());
    }
}
