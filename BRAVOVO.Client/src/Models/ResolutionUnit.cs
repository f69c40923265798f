/*
 * Wraps the day and hour resolution units with display names in one static list. The one-argument
 * constructor reads the name by position, and instances compare and hash by ID only.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class ResolutionUnit
    {
        private static readonly IList<ResolutionUnit> resolutionUnits = new[]
        {
            new ResolutionUnit(BoResolutionUnits.rsu_Days, "Día(s)"),
            new ResolutionUnit(BoResolutionUnits.rsu_Hours, "Hora(s)")
        };

        public static IList<ResolutionUnit> ResolutionUnits => resolutionUnits;

        public ResolutionUnit() { }
        /// <summary>
        /// Uses the enum's integer value as the list index, so it must be 0 or 1. Each unit must
        /// sit at the index equal to its value to get its own name.
        /// </summary>
        public ResolutionUnit(BoResolutionUnits resolutionUnit)
        {
            ID = resolutionUnit;
            Name = ResolutionUnits[(int)resolutionUnit].Name;
        }
        public ResolutionUnit(BoResolutionUnits resolutionUnit, string name)
        {
            ID = resolutionUnit;
            Name = name;
        }

        public BoResolutionUnits ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is ResolutionUnit cst) ? ID == cst.ID : false;
        public override int GetHashCode() => (int)ID;
    }
}
