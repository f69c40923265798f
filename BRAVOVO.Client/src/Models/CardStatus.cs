/*
 * Wraps five serial number statuses with display names in one static list. The one-argument
 * constructor looks up the name by position, and equality and hashing use ID alone.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class CardStatus
    {
        private static readonly IList<CardStatus> cardStatuses = new[]
        {
            new CardStatus(BoSerialNumberStatus.sns_Active, "Activo"),
            new CardStatus(BoSerialNumberStatus.sns_Returned, "Devuelto"),
            new CardStatus(BoSerialNumberStatus.sns_Terminated, "Cancelado"),
            new CardStatus(BoSerialNumberStatus.sns_Loaned, "Concedido en préstamo"),
            new CardStatus(BoSerialNumberStatus.sns_InLab, "En laboratorio de reparación")
        };

        public static IList<CardStatus> CardStatuses => cardStatuses;

        public CardStatus() { }
        /// <summary>
        /// Uses the enum's integer value as the list index, so it must lie from 0 to 4. Each status
        /// must also sit at the index equal to its value for the matching name to be picked.
        /// </summary>
        public CardStatus(BoSerialNumberStatus status)
        {
            ID = status;
            Name = CardStatuses[(int)status].Name;
        }
        public CardStatus(BoSerialNumberStatus status, string name)
        {
            ID = status;
            Name = name;
        }

        public BoSerialNumberStatus ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is CardStatus cst) ? ID == cst.ID : false;
        public override int GetHashCode() => (int)ID;
    }
}
