using System;

namespace DataAccess {
	/// <summary>
	/// Leaves a public property out when every property is notified again after a load.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SkipUpdateAttribute : Attribute
	{
		public SkipUpdateAttribute() { }
	}
}
