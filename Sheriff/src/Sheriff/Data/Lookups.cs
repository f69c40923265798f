using DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace Sheriff.Data
{
    /// <summary>
    /// A value of the equipment cards' Departamento field (UFD1).
    /// </summary>
    public class Departamento
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public override string ToString() => Name;

        public static IReadOnlyDictionary<int, Departamento> GetDepartamentos(ISqlDataSource sqlDB) =>
            sqlDB.ReadTable("SELECT CAST(T0.FldValue AS int) AS ID, T0.Descr AS [Name] FROM UFD1 AS T0 WHERE T0.TableID = 'OINS' AND T0.FieldID = " +
                "(SELECT X0.FieldID FROM CUFD AS X0 WHERE X0.AliasID = 'Departamento' AND X0.TableID = 'OINS') ORDER BY T0.IndexID", null, null)
            .GetObjectList<Departamento>().ToDictionary(d => d.ID);
    }

    /// <summary>
    /// A default text a technician can pick for the notes of an activity.
    /// </summary>
    public class ActivityNote
    {
        public int ID { get; set; }
        public string Text { get; set; }

        public override string ToString() => Text;

        public static IReadOnlyDictionary<int, ActivityNote> GetActivityNotes(ISqlDataSource sqlDB) =>
            sqlDB.ReadTable("SELECT ID, [Text] FROM SheriffApp.dbo.ActivityNotes ORDER BY ID", null, null).GetObjectList<ActivityNote>().ToDictionary(n => n.ID);
    }

    /// <summary>
    /// A default text a technician can pick for the remarks of an activity.
    /// </summary>
    public class ActivityRemark
    {
        public int ID { get; set; }
        public string Text { get; set; }

        public override string ToString() => Text;

        public static IReadOnlyDictionary<int, ActivityRemark> GetActivityRemarks(ISqlDataSource sqlDB) =>
            sqlDB.ReadTable("SELECT ID, [Text] FROM SheriffApp.dbo.ActivityRemarks ORDER BY ID", null, null).GetObjectList<ActivityRemark>().ToDictionary(r => r.ID);
    }
}
