/*
 * Reads ERP employees and connects each employee's department to a value of the equipment cards'
 * Departamento field. That link lets the app find the technicians responsible for a given card.
 * Both static methods run the same Query, either directly or as a derived table.
 */
using DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace Sheriff.Data
{
    /// <summary>
    /// An employee (OHEM). Dept is the ERP department; Departamento is the same department as the
    /// value of the equipment cards' Departamento field.
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Name joins first, middle and last name and skips empty parts: first "Ana", middle null,
        /// last "Ruiz" gives "Ana Ruiz". Active turns 'Y' into bit 1. Departamento finds the UFD1
        /// entry of the OINS Departamento field whose description equals the OUDP department name,
        /// and casts its value to int. It is null when no description matches.
        /// </summary>
        const string Query = "SELECT T0.empID AS ID, T0.firstName + CASE WHEN ISNULL(T0.middleName, '') = '' THEN '' ELSE ' ' + T0.middleName END + CASE WHEN ISNULL(T0.lastName, '') = '' THEN '' ELSE ' ' + T0.lastName END AS [Name], " +
            "CAST(CASE T0.Active WHEN 'Y' THEN 1 ELSE 0 END AS bit) AS Active, T0.position AS Position, T0.dept AS Dept, " +
            "(SELECT CAST(X0.FldValue AS int) FROM UFD1 AS X0 INNER JOIN OUDP AS X1 ON X1.[Name] = X0.Descr AND X0.TableID = 'OINS' AND X0.FieldID = (SELECT W0.FieldID FROM CUFD AS W0 WHERE W0.AliasID = 'Departamento' AND W0.TableID = 'OINS') WHERE X1.Code = T0.dept) AS Departamento " +
            "FROM OHEM AS T0";

        public int ID { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public int? Position { get; set; }
        public int? Dept { get; set; }
        public int? Departamento { get; set; }

        public override string ToString() => Name;

        /// <summary>
        /// The ORDER BY only sets the order the rows are read in. ToDictionary throws if two rows
        /// share an ID.
        /// </summary>
        public static IReadOnlyDictionary<int, Employee> GetEmployees(ISqlDataSource sqlDB) =>
            sqlDB.ReadTable(Query + " ORDER BY [Name]", null, null).GetObjectList<Employee>().ToDictionary(e => e.ID);

        /// <summary>
        /// The active technicians of the department the equipment card belongs to.
        /// </summary>
        public static IEnumerable<int> TechniciansIDByInsID(ISqlDataSource sqlDB, int insID) =>
            sqlDB.ReadTable($"SELECT T0.ID FROM ({Query}) AS T0 WHERE T0.Active = 1 AND T0.Position = 7 AND T0.Departamento = " +
                "(SELECT CAST(ISNULL(X0.U_Departamento, X1.U_Departamento) AS int) FROM OINS AS X0 INNER JOIN OITM AS X1 ON X1.ItemCode = X0.itemCode WHERE X0.insID = @insID)",
                new[] { "@insID" }, new object[] { insID }).Select(row => (int)row["ID"]).ToArray();
    }
}
