// Part of the stand-in for the ERP back-end service (see README, "Stand-ins").
// Turns the T-SQL the app sends into PostgreSQL, token by token: [names] and plain names become
// quoted lower-case names, TOP n becomes LIMIT n, SheriffApp.dbo.X becomes dbo.X, LIKE becomes
// ILIKE, CAST types take their PostgreSQL names, COLLATE goes, @names become $n. ISNULL, GETDATE,
// string + and dbo.SAPDateTime2DateTime are functions and operators of db/schema.sql.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace ErpService
{
    public static class TSqlTranslator
    {
        static readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase)
        {
            { "bit", "boolean" }, { "int", "integer" }, { "smallint", "smallint" }, { "bigint", "bigint" },
            { "nvarchar", "varchar" }, { "varchar", "varchar" }, { "nchar", "char" }, { "char", "char" },
            { "datetime", "timestamp" }, { "date", "date" }, { "numeric", "numeric" }, { "decimal", "numeric" },
            { "float", "double precision" }, { "ntext", "text" }, { "text", "text" }, { "varbinary", "bytea" },
        };

        public static IList<TSqlParserToken> Tokenize(string sql)
        {
            var tokens = new TSql170Parser(false).GetTokenStream(new StringReader(sql), out var errors);
            if (errors.Count > 0)
                throw new ArgumentException(errors[0].Message);
            return tokens.Where(t => t.TokenType != TSqlTokenType.EndOfFile).ToList();
        }

        /// <summary>
        /// The PostgreSQL text of one statement. Parameters become $1, $2... in the order the
        /// statement first uses them; used holds their positions in paramNames.
        /// </summary>
        public static string Translate(IList<TSqlParserToken> tokens, IList<string> paramNames, List<int> used)
        {
            var sql = new StringBuilder();
            // Open parentheses; each level keeps its pending LIMIT and whether it is a CAST.
            var levels = new Stack<(string Limit, bool Cast)>();
            string limit = null;
            bool castType = false;
            for (int i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                var text = token.Text;
                switch (token.TokenType)
                {
                    case TSqlTokenType.LeftParenthesis:
                        levels.Push((limit, IsWord(tokens, Previous(tokens, i), "CAST")));
                        limit = null;
                        sql.Append(text);
                        continue;
                    case TSqlTokenType.RightParenthesis:
                        if (levels.Count > 0)
                        {
                            if (limit != null) sql.Append(" LIMIT ").Append(limit);
                            limit = levels.Pop().Limit;
                        }
                        sql.Append(text);
                        continue;
                    case TSqlTokenType.Top:
                        // TOP n or TOP (n); the LIMIT closes the current parenthesis level.
                        int n = Next(tokens, i);
                        if (tokens[n].TokenType == TSqlTokenType.LeftParenthesis)
                        {
                            limit = tokens[Next(tokens, n)].Text;
                            i = Next(tokens, Next(tokens, n));
                        }
                        else
                        {
                            limit = tokens[n].Text;
                            i = n;
                        }
                        continue;
                    case TSqlTokenType.As:
                        sql.Append(text);
                        castType = levels.Count > 0 && levels.Peek().Cast;
                        continue;
                    case TSqlTokenType.Like:
                        sql.Append("ILIKE");
                        continue;
                    case TSqlTokenType.Collate:
                        i = Next(tokens, i);
                        continue;
                    case TSqlTokenType.Semicolon:
                        if (limit != null) sql.Append(" LIMIT ").Append(limit);
                        limit = null;
                        sql.Append(text);
                        continue;
                    case TSqlTokenType.Variable:
                        int index = paramNames?.ToList().FindIndex(p => string.Equals(p, text, StringComparison.OrdinalIgnoreCase)) ?? -1;
                        if (index >= 0 && !used.Contains(index)) used.Add(index);
                        sql.Append(index < 0 ? text : "$" + (used.IndexOf(index) + 1));
                        continue;
                    case TSqlTokenType.UnicodeStringLiteral:
                    case TSqlTokenType.AsciiStringLiteral:
                        var literal = text.StartsWith("N", StringComparison.OrdinalIgnoreCase) ? text.Substring(1) : text;
                        // A literal beside + is text, so + means concatenation.
                        sql.Append(IsPlus(tokens, Previous(tokens, i)) || IsPlus(tokens, Next(tokens, i)) ? literal + "::text" : literal);
                        continue;
                    case TSqlTokenType.Identifier:
                    case TSqlTokenType.QuotedIdentifier:
                        if (castType)
                        {
                            // The type of a CAST: its length in parentheses stays unless it is MAX.
                            sql.Append(Types.TryGetValue(text, out var type) ? type : text);
                            int next = Next(tokens, i);
                            if (next < tokens.Count && tokens[next].TokenType == TSqlTokenType.LeftParenthesis)
                            {
                                int close = next;
                                while (tokens[close].TokenType != TSqlTokenType.RightParenthesis) close++;
                                var size = string.Concat(tokens.Skip(next).Take(close - next + 1).Select(t => t.Text));
                                if (!size.Contains("MAX", StringComparison.OrdinalIgnoreCase) && !text.Equals("bit", StringComparison.OrdinalIgnoreCase))
                                    sql.Append(size);
                                i = close;
                            }
                            castType = false;
                            continue;
                        }
                        if (text.Equals("SheriffApp", StringComparison.OrdinalIgnoreCase) && Next(tokens, i) < tokens.Count && tokens[Next(tokens, i)].TokenType == TSqlTokenType.Dot)
                        {
                            i = Next(tokens, i);
                            continue;
                        }
                        // A function name (or a table before its column list) stays unquoted, and so does
                        // PostgreSQL's RETURNING, which T-SQL does not know as a keyword.
                        if (Next(tokens, i) < tokens.Count && tokens[Next(tokens, i)].TokenType == TSqlTokenType.LeftParenthesis && !Name(text).StartsWith('@') || text.Equals("RETURNING", StringComparison.OrdinalIgnoreCase))
                            sql.Append(Name(text));
                        else
                            sql.Append('"').Append(Name(text).ToLowerInvariant()).Append('"');
                        continue;
                    default:
                        sql.Append(text);
                        continue;
                }
            }
            if (limit != null) sql.Append(" LIMIT ").Append(limit);
            return sql.ToString();
        }

        /// <summary>
        /// A name without its brackets.
        /// </summary>
        public static string Name(string identifier) =>
            identifier.StartsWith("[") ? identifier.Substring(1, identifier.Length - 2) : identifier.StartsWith("\"") ? identifier.Trim('"') : identifier;

        /// <summary>
        /// The spellings the query gives names, by their lower-case form: those after AS, and the
        /// others; the first of each wins.
        /// </summary>
        public static (Dictionary<string, string> Aliases, Dictionary<string, string> Others) Spellings(IList<TSqlParserToken> tokens)
        {
            var aliases = new Dictionary<string, string>();
            var others = new Dictionary<string, string>();
            for (int i = 0; i < tokens.Count; i++)
                if (tokens[i].TokenType == TSqlTokenType.Identifier || tokens[i].TokenType == TSqlTokenType.QuotedIdentifier)
                {
                    var name = Name(tokens[i].Text);
                    int previous = Previous(tokens, i);
                    (previous >= 0 && tokens[previous].TokenType == TSqlTokenType.As ? aliases : others).TryAdd(name.ToLowerInvariant(), name);
                }
            return (aliases, others);
        }

        /// <summary>
        /// Splits a T-SQL IF condition BEGIN ... END ELSE ... batch into its parts; null when the
        /// batch is not one.
        /// </summary>
        public static (IList<TSqlParserToken> Condition, IList<TSqlParserToken> Then, IList<TSqlParserToken> Else)? SplitIf(IList<TSqlParserToken> tokens)
        {
            int start = Next(tokens, -1);
            if (start >= tokens.Count || tokens[start].TokenType != TSqlTokenType.If)
                return null;
            int begin = tokens.ToList().FindIndex(start, t => t.TokenType == TSqlTokenType.Begin);
            int depth = 0, end = -1;
            for (int i = begin; i < tokens.Count && end < 0; i++)
                if (tokens[i].TokenType == TSqlTokenType.Begin || tokens[i].TokenType == TSqlTokenType.Case) depth++;
                else if (tokens[i].TokenType == TSqlTokenType.End && --depth == 0) end = i;
            int @else = Next(tokens, end);
            return (Slice(tokens, start + 1, begin), Slice(tokens, begin + 1, end),
                @else < tokens.Count && tokens[@else].TokenType == TSqlTokenType.Else ? Slice(tokens, @else + 1, tokens.Count) : new List<TSqlParserToken>());
        }

        static IList<TSqlParserToken> Slice(IList<TSqlParserToken> tokens, int from, int to) => tokens.Skip(from).Take(to - from).ToList();

        static bool IsTrivia(TSqlParserToken token) =>
            token.TokenType == TSqlTokenType.WhiteSpace || token.TokenType == TSqlTokenType.SingleLineComment || token.TokenType == TSqlTokenType.MultilineComment;

        static int Next(IList<TSqlParserToken> tokens, int i)
        {
            do i++; while (i < tokens.Count && IsTrivia(tokens[i]));
            return i;
        }

        static int Previous(IList<TSqlParserToken> tokens, int i)
        {
            do i--; while (i >= 0 && IsTrivia(tokens[i]));
            return i;
        }

        static bool IsPlus(IList<TSqlParserToken> tokens, int i) => i >= 0 && i < tokens.Count && tokens[i].TokenType == TSqlTokenType.Plus;

        static bool IsWord(IList<TSqlParserToken> tokens, int i, string word) => i >= 0 && i < tokens.Count && tokens[i].Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    }
}
