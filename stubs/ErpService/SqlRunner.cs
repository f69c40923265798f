// Part of the stand-in for the ERP back-end service (see README, "Stand-ins").
// Runs the app's T-SQL on PostgreSQL through TSqlTranslator and hands rows back as the client
// reads them: column names spelled as the query or db/schema.sql spells them, COUNT as int,
// NULL as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DataAccess;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;

namespace ErpService
{
    public class SqlRunner : ISqlDataSource
    {
        readonly string connectionString;
        /// <summary>
        /// Column spellings of db/schema.sql by table, and of all tables together, by their
        /// lower-case form.
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> tables;
        static Dictionary<string, string> spellings;

        /// <summary>
        /// The schema in db: schema.sql, then the schema-*.sql files that add the tables of the
        /// library's other business objects.
        /// </summary>
        public static string SchemaText(string folder) =>
            string.Join("\n", new[] { Path.Combine(folder, "schema.sql") }.Concat(Directory.GetFiles(folder, "schema-*.sql").OrderBy(f => f)).Select(File.ReadAllText));

        public SqlRunner(string connectionString, string schema)
        {
            this.connectionString = connectionString;
            if (tables != null)
                return;
            static Dictionary<string, string> Spelled(string text) => Regex.Matches(text, @"\b[A-Za-z_@][A-Za-z0-9_]*\b")
                .Select(m => m.Value).Where(name => name.Any(char.IsUpper))
                .GroupBy(name => name.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
            tables = Regex.Matches(schema, @"CREATE TABLE (?:dbo\.)?""?([^\s""(]+)""? \((.*?)\n\);", RegexOptions.Singleline)
                .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => Spelled(m.Groups[2].Value));
            spellings = Spelled(schema);
        }

        /// <summary>
        /// A result column's name: as an alias of the query spells it, else as the query spells
        /// it, else as the tables of the query spell it, else as any table does.
        /// </summary>
        static string Spell(string name, (Dictionary<string, string> Aliases, Dictionary<string, string> Others) query) =>
            query.Aliases.GetValueOrDefault(name) ?? query.Others.GetValueOrDefault(name)
            ?? query.Others.Keys.Where(tables.ContainsKey).Select(table => tables[table].GetValueOrDefault(name)).FirstOrDefault(spelled => spelled != null)
            ?? spellings.GetValueOrDefault(name) ?? name;

        public NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Every result set of the batch, one per statement.
        /// </summary>
        public List<List<Dictionary<string, object>>> Run(string query, string[] paramNames, object[] paramValues)
        {
            var results = new List<List<Dictionary<string, object>>>();
            using var connection = Open();
            foreach (var statement in Statements(Chosen(connection, TSqlTranslator.Tokenize(query), paramNames, paramValues)))
                results.Add(Read(connection, statement, paramNames, paramValues));
            return results;
        }

        /// <summary>
        /// The statements to run: for IF condition BEGIN ... END ELSE ..., those the condition
        /// picks; otherwise all of them.
        /// </summary>
        IList<TSqlParserToken> Chosen(NpgsqlConnection connection, IList<TSqlParserToken> tokens, string[] paramNames, object[] paramValues)
        {
            if (TSqlTranslator.SplitIf(tokens) is not { } batch)
                return tokens;
            var condition = new List<TSqlParserToken>(TSqlTranslator.Tokenize("SELECT CASE WHEN"));
            condition.AddRange(batch.Condition);
            condition.AddRange(TSqlTranslator.Tokenize(" THEN 1 ELSE 0 END"));
            return 1 == (int)Read(connection, condition, paramNames, paramValues).Single().Values.Single() ? batch.Then : batch.Else;
        }

        static IEnumerable<IList<TSqlParserToken>> Statements(IList<TSqlParserToken> tokens)
        {
            var statement = new List<TSqlParserToken>();
            foreach (var token in tokens)
                if (token.TokenType == TSqlTokenType.Semicolon)
                {
                    if (statement.Any(t => t.TokenType != TSqlTokenType.WhiteSpace)) yield return statement;
                    statement = new List<TSqlParserToken>();
                }
                else statement.Add(token);
            if (statement.Any(t => t.TokenType != TSqlTokenType.WhiteSpace)) yield return statement;
        }

        List<Dictionary<string, object>> Read(NpgsqlConnection connection, IList<TSqlParserToken> tokens, string[] paramNames, object[] paramValues)
        {
            using var command = Command(connection, tokens, paramNames, paramValues);
            var spelled = TSqlTranslator.Spellings(tokens);
            var rows = new List<Dictionary<string, object>>();
            using var reader = command.ExecuteReader();
            var names = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetName(i))
                .Select(name => Spell(name, spelled)).ToArray();
            while (reader.Read())
            {
                var row = new Dictionary<string, object>();
                for (int i = 0; i < names.Length; i++)
                    row[names[i]] = Value(reader.GetValue(i));
                rows.Add(row);
            }
            return rows;
        }

        static NpgsqlCommand Command(NpgsqlConnection connection, IList<TSqlParserToken> tokens, string[] paramNames, object[] paramValues)
        {
            var used = new List<int>();
            var command = new NpgsqlCommand(TSqlTranslator.Translate(tokens, paramNames, used), connection);
            foreach (var value in used.Select(i => paramValues[i]))
                command.Parameters.Add(new NpgsqlParameter { Value = value is DateTime date ? DateTime.SpecifyKind(date, DateTimeKind.Unspecified) : value ?? DBNull.Value });
            return command;
        }

        static object Value(object value) => value switch
        {
            DBNull => null,
            long number when number >= int.MinValue && number <= int.MaxValue => (int)number,
            DateOnly date => date.ToDateTime(TimeOnly.MinValue),
            _ => value,
        };

        #region ISqlDataSource

        public Dictionary<string, IEnumerable<Dictionary<string, object>>> ReadAll(string query, string[] paramNames, object[] paramValues) =>
            Run(query, paramNames, paramValues).Select((rows, i) => (Name: i == 0 ? "Table" : "Table" + i, Rows: rows))
                .ToDictionary(set => set.Name, set => (IEnumerable<Dictionary<string, object>>)set.Rows);

        public IEnumerable<Dictionary<string, object>> ReadTable(string query, string[] paramNames, object[] paramValues) =>
            Run(query, paramNames, paramValues).LastOrDefault() ?? new List<Dictionary<string, object>>();

        public Dictionary<string, object> ReadRow(string query, string[] paramNames, object[] paramValues) =>
            ReadTable(query, paramNames, paramValues).FirstOrDefault();

        public object ReadScalar(string query, string[] paramNames, object[] paramValues) =>
            ReadRow(query, paramNames, paramValues)?.Values.FirstOrDefault();

        public int Execute(string query, string[] paramNames, object[] paramValues, int timeOut)
        {
            using var connection = Open();
            int count = 0;
            foreach (var statement in Statements(Chosen(connection, TSqlTranslator.Tokenize(query), paramNames, paramValues)))
            {
                using var command = Command(connection, statement, paramNames, paramValues);
                command.CommandTimeout = timeOut;
                count += Math.Max(0, command.ExecuteNonQuery());
            }
            return count;
        }

        #endregion
    }
}
