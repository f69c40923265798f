using DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace Sheriff
{
    /// <summary>
    /// A support employee to phone about an equipment card: the active executives and technicians of
    /// the card's department, office phone first, mobile otherwise.
    /// </summary>
    public class PhoneCall
    {
        public string CompleteName { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Set once the number was dialled without solving the problem.
        /// </summary>
        public bool Done { get; set; }
        public bool IsValid => !string.IsNullOrWhiteSpace(Number);

        public override string ToString() => $"{CompleteName}: {Number}";

        public static IList<PhoneCall> PhoneCallsByInsID(ISqlDataSource sqlDB, int insID) =>
            sqlDB.ReadTable("SELECT T0.firstName + CASE WHEN ISNULL(T0.lastName, '') = '' THEN '' ELSE ' ' + T0.lastName END AS CompleteName, " +
                "CASE WHEN ISNULL(T0.officeTel, '') = '' THEN T0.mobile ELSE T0.officeTel END AS Number FROM OHEM AS T0 INNER JOIN OUDP AS T1 ON T1.Code = T0.dept " +
                "INNER JOIN UFD1 AS T2 ON T2.Descr = T1.[Name] AND T2.TableID = 'OINS' AND T2.FieldID = (SELECT X0.FieldID FROM CUFD AS X0 WHERE X0.AliasID = 'Departamento' AND X0.TableID = 'OINS') " +
                "WHERE T0.Active = 'Y' AND T0.position IN (3, 7) AND T2.FldValue = (SELECT ISNULL(X0.U_Departamento, X1.U_Departamento) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode WHERE X0.insID = @insID) " +
                "ORDER BY T0.position, CompleteName", new[] { "@insID" }, new object[] { insID }).GetObjectList<PhoneCall>().ToList();
    }
}
