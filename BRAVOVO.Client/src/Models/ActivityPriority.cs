/*
 * Represents a message priority as an enum value paired with a display name, backed by a fixed
 * static list of three named priorities.
 */
using System.Collections.Generic;
namespace BRAVOVO.Client.Models
{
    public class ActivityPriority
    {
        public static IList<ActivityPriority> ActivityPriorities { get => activityPriorities; }
        public ActivityPriority() { }
        /// <summary>
        /// Takes the name from the static list by using the enum's numeric value as an index, so it
        /// relies on the list order matching those values; a value with no matching index throws.
        /// </summary>
        public ActivityPriority(BoMsgPriorities priority)
        {
            ID = priority;
            Name = ActivityPriorities[(int)priority].Name;
        }
        public ActivityPriority(BoMsgPriorities priority, string name)
        {
            ID = priority;
            Name = name;
        }
        public BoMsgPriorities ID { get; protected set; }
        public string Name { get; protected set; }
        public override string ToString() => Name;
        public override bool Equals(object obj)
        {
            ActivityPriority other = obj as ActivityPriority;
            return other != null && ID == other.ID;
        }
        public override int GetHashCode() => (int)ID;
        static readonly IList<ActivityPriority> activityPriorities = new ActivityPriority[]
        {
            new ActivityPriority(BoMsgPriorities.pr_Low, "Bajo"),
            new ActivityPriority(BoMsgPriorities.pr_Normal, "Normal"),
            new ActivityPriority(BoMsgPriorities.pr_High, "Alto"),
        };
    }
}
