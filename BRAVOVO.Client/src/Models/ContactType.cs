/*
 * Pairs an activity kind with a Spanish display name, and keeps a fixed list of six kinds.
 * Equality and hashing use only the kind, so two instances with different names but the same ID
 * are equal.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class ContactType
    {
        private static readonly IList<ContactType> contactTypes = new ContactType[]
        {
            new ContactType(BoActivities.cn_Conversation, "Llamada telefónica"),
            new ContactType(BoActivities.cn_Meeting, "Reunión"),
            new ContactType(BoActivities.cn_Task, "Tarea"),
            new ContactType(BoActivities.cn_Other, "Otros"),
            new ContactType(BoActivities.cn_Note, "Nota"),
            new ContactType(BoActivities.cn_Campaign, "Campaña"),
        };

        public static IList<ContactType> ContactTypes { get { return contactTypes; } }

        public ContactType() { }
        /// <summary>
        /// Uses the enum's numeric value as a position in ContactTypes, so the name is right only
        /// while the list order matches the enum values. A value past the six entries throws.
        /// </summary>
        public ContactType(BoActivities action)
        {
            this.ID = action;
            this.Name = ContactTypes[(int)action].Name;
        }
        public ContactType(BoActivities action, string name)
        {
            this.ID = action;
            this.Name = name;
        }

        public BoActivities ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() { return this.Name; }
        public override bool Equals(object obj)
        {
            ContactType cT = obj as ContactType;
            return cT != null && this.ID == cT.ID;
        }
        public override int GetHashCode() { return (int)this.ID; }
    }
}
