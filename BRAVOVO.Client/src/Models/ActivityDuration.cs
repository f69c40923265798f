/*
 * Pairs each BoDurations value with a display name, keeps a fixed three-entry list of those pairs,
 * and compares and hashes instances by ID alone.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
	public class ActivityDuration
	{
		private static readonly IList<ActivityDuration> activityDurations = new[]
		{
			new ActivityDuration(BoDurations.du_Minuts, "Minutos"),
			new ActivityDuration(BoDurations.du_Hours, "Horas"),
			new ActivityDuration(BoDurations.du_Days, "Días"),
		};

		public static IList<ActivityDuration> ActivityDurations => activityDurations;

		public ActivityDuration() { }

		public ActivityDuration(BoDurations duration)
		{
			ID = duration;
			// Looks the name up by the enum's integer value, so it is right only while the list
			// order matches the enum values; a value outside 0 to 2 throws.
			Name = ActivityDurations[(int)duration].Name;
		}

		public ActivityDuration(BoDurations duration, string name)
		{
			ID = duration;
			Name = name;
		}


		public BoDurations ID
		{
			get;
			protected set;
		}

		public string Name
		{
			get;
			protected set;
		}


		public override string ToString() => Name;

		public override bool Equals(object obj) => obj is ActivityDuration adur ? ID == adur.ID : false;

		public override int GetHashCode() => (int)ID;
	}
}
