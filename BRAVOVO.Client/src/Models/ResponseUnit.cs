/*
 * Wraps the day and hour response units with display names in one static list. The one-argument
 * constructor reads the name by position, and equality and hashing use ID alone.
 */
using System.Collections.Generic;

namespace BRAVOVO.Client.Models
{
    public class ResponseUnit
    {
        private static readonly IList<ResponseUnit> responseUnits = new[]
        {
            new ResponseUnit(BoResponseUnit.boru_Day, "Día(s)"),
            new ResponseUnit(BoResponseUnit.boru_Hour, "Hora(s)")
        };

        public static IList<ResponseUnit> ResponseUnits => responseUnits;

        public ResponseUnit() { }
        /// <summary>
        /// Uses the enum's integer value as the list index, so it must be 0 or 1. The list order
        /// must follow the enum for the right name to be picked.
        /// </summary>
        public ResponseUnit(BoResponseUnit responseUnit)
        {
            ID = responseUnit;
            Name = ResponseUnits[(int)responseUnit].Name;
        }
        public ResponseUnit(BoResponseUnit responseUnit, string name)
        {
            ID = responseUnit;
            Name = name;
        }

        public BoResponseUnit ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => (obj is ResponseUnit cst) ? ID == cst.ID : false;
        public override int GetHashCode() => (int)ID;
    }
}
