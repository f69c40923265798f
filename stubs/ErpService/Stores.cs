// Part of the stand-in for the ERP back-end service (see README, "Stand-ins").
// User-field definitions and values (CUFD, UFD1 and the U_ columns of each table) and the files
// kept in the stand-in's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BRAVOVO.Client.Models;
using TelviTix;

namespace ErpService
{
    public static class UserFieldStore
    {
        static readonly Dictionary<string, BoFieldTypes> FieldTypes = new()
        {
            { "A", BoFieldTypes.db_Alpha }, { "M", BoFieldTypes.db_Memo }, { "N", BoFieldTypes.db_Numeric },
            { "D", BoFieldTypes.db_Date }, { "B", BoFieldTypes.db_Float },
        };

        /// <summary>
        /// A table or column name as the app sends it; anything else is refused.
        /// </summary>
        public static string Checked(string name) =>
            Regex.IsMatch(name ?? "", @"^@?[A-Za-z_][A-Za-z0-9_]*$") ? name : throw new ArgumentException($"Nombre no válido: {name}");

        public static string Table(string name) => Checked(name).StartsWith("@") ? $"[{name}]" : name;

        public static Dictionary<string, Field> Definitions(SqlRunner runner, string tableName)
        {
            var values = runner.ReadTable("SELECT FieldID, FldValue FROM UFD1 WHERE TableID = @table ORDER BY FieldID, IndexID", new[] { "@table" }, new object[] { tableName }).ToList();
            var fields = new Dictionary<string, Field>();
            foreach (var row in runner.ReadTable("SELECT FieldID, AliasID, TypeID, EditType, EditSize, Dflt FROM CUFD WHERE TableID = @table ORDER BY FieldID", new[] { "@table" }, new object[] { tableName }))
            {
                var field = new Field
                {
                    Name = (string)row["AliasID"],
                    Type = FieldTypes[((string)row["TypeID"]).Trim()],
                    SubType = string.IsNullOrWhiteSpace((string)row["EditType"]) ? BoFldSubTypes.st_None : (BoFldSubTypes)((string)row["EditType"])[0],
                    Size = row["EditSize"].ConvertValue<int>(),
                };
                foreach (var value in values.Where(v => Equals(v["FieldID"], row["FieldID"])))
                    field.ValidValues.Add(new ValidValue((string)value["FldValue"], Typed(field, (string)value["FldValue"])));
                var dflt = row["Dflt"] as string;
                if (!string.IsNullOrEmpty(dflt))
                {
                    field.DefaultValue = Typed(field, dflt);
                    if (field.ValidValues.Count > 0)
                        field.DefaultStrValue = dflt;
                }
                fields.Add(field.Name, field);
            }
            return fields;
        }

        static object Typed(Field field, string text) => field.Type switch
        {
            BoFieldTypes.db_Numeric => field.Size == 6 ? short.Parse(text) : int.Parse(text),
            BoFieldTypes.db_Float => decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture),
            BoFieldTypes.db_Date => DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture),
            _ => text,
        };

        /// <summary>
        /// The user fields of the row whose key columns hold the key values.
        /// </summary>
        public static IEnumerable<UserField> Read(SqlRunner runner, string tableName, string[] keyColumns, object[] keyValues)
        {
            var fields = Definitions(runner, tableName);
            if (fields.Count == 0)
                return new List<UserField>();
            var row = runner.ReadRow($"SELECT {string.Join(", ", fields.Keys.Select(name => "U_" + Checked(name)))} FROM {Table(tableName)} WHERE {Where(keyColumns)}",
                keyColumns.Select((column, i) => "@k" + i).ToArray(), keyValues);
            return fields.Values.Select(field => new UserField(field, row?.FirstOrDefault(c => c.Key.Equals("U_" + field.Name, StringComparison.OrdinalIgnoreCase)).Value)).ToList();
        }

        /// <summary>
        /// Writes the user-field values to the U_ columns of the row; times of day go back as HHMM.
        /// </summary>
        public static void Write(SqlRunner runner, string tableName, IEnumerable<UserField> userFields, string[] keyColumns, object[] keyValues)
        {
            var list = userFields?.ToList() ?? new List<UserField>();
            if (list.Count == 0)
                return;
            var values = list.Select(uf => uf.Value is DateTime time && uf.Field.SubType == BoFldSubTypes.st_Time ? (object)(short)(time.Hour * 100 + time.Minute) : uf.Value);
            runner.Execute($"UPDATE {Table(tableName)} SET {string.Join(", ", list.Select((uf, i) => $"U_{Checked(uf.Field.Name)} = @v{i}"))} WHERE {Where(keyColumns)}",
                list.Select((uf, i) => "@v" + i).Concat(keyColumns.Select((column, i) => "@k" + i)).ToArray(),
                values.Concat(keyValues).ToArray(), 30);
        }

        static string Where(string[] keyColumns) => string.Join(" AND ", keyColumns.Select((column, i) => $"{Checked(column)} = @k{i}"));
    }

    /// <summary>
    /// Files under one folder, addressed by the paths the app uses on the server ("C:\SAP\x.pdf"
    /// is kept as SAP/x.pdf).
    /// </summary>
    public class FileStore
    {
        readonly string root;

        public FileStore(string root)
        {
            this.root = Path.GetFullPath(root);
            Directory.CreateDirectory(this.root);
        }

        public string PathOf(string remoteFile)
        {
            var parts = Regex.Replace(remoteFile ?? "", @"^[A-Za-z]:", "").Split('\\', '/').Where(p => p.Length > 0 && p != "." && p != "..");
            return Path.Combine(new[] { root }.Concat(parts).ToArray());
        }

        public Stream Download(string remoteFile)
        {
            var file = PathOf(remoteFile);
            if (!File.Exists(file))
                throw new Sb1Exception("fso", remoteFile, null, "No existe el archivo.", -2028);
            return new MemoryStream(File.ReadAllBytes(file));
        }

        public void Upload(Stream stream, string remoteFile, bool overwrite)
        {
            var file = PathOf(remoteFile);
            if (!overwrite && File.Exists(file))
                throw new Sb1Exception("fso", remoteFile, null, "Ya existe el archivo.", -2035);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using var target = File.Create(file);
            stream.CopyTo(target);
        }
    }
}
