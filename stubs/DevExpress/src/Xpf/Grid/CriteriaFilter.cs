// Stand-in for the DevExpress criteria language (DevExpress.Data.Filtering) as far as grid filter strings
// use it: comparisons of a column with a constant ("[Col] = 'x'", "!=", "<>", "<", "<=", ">", ">="),
// joined by And / Or, negated by Not, grouped in parentheses. A row's column is its property or, for a
// dynamic row, its member of that name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Xpf.Grid
{
    internal class CriteriaFilter
    {
        readonly string text;
        int pos;

        CriteriaFilter(string text) { this.text = text; }

        /// <summary>The row test of a filter string; null for an empty one (every row passes).</summary>
        public static Func<object, bool> Parse(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return null;
            var parser = new CriteriaFilter(filter);
            var result = parser.ParseOr();
            parser.SkipSpace();
            if (parser.pos < filter.Length)
                throw new FormatException("Unexpected text in filter at " + parser.pos + ": " + filter);
            return result;
        }

        Func<object, bool> ParseOr()
        {
            var left = ParseAnd();
            while (TakeWord("or"))
            {
                var l = left; var r = ParseAnd();
                left = row => l(row) || r(row);
            }
            return left;
        }

        Func<object, bool> ParseAnd()
        {
            var left = ParseNot();
            while (TakeWord("and"))
            {
                var l = left; var r = ParseNot();
                left = row => l(row) && r(row);
            }
            return left;
        }

        Func<object, bool> ParseNot()
        {
            if (TakeWord("not"))
            {
                var inner = ParseNot();
                return row => !inner(row);
            }
            if (Take("("))
            {
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            Expect("[");
            int end = text.IndexOf(']', pos);
            if (end < 0)
                throw new FormatException("Missing ] in filter: " + text);
            string column = text.Substring(pos, end - pos);
            pos = end + 1;
            // Only "[column] comparison constant" parses here, column first; DevExpress criteria
            // also take functions such as Contains and StartsWith, In, Between and Is Null, which
            // throw FormatException in this stub.
            string op = new[] { "!=", "<>", "<=", ">=", "=", "<", ">" }.FirstMatch(Take) ?? throw new FormatException("Missing comparison in filter: " + text);
            object constant = ParseConstant();
            return row => Compare(ColumnValue(row, column), constant, op);
        }

        /// <summary>
        /// Constants are quoted strings, true/false or numbers only; DevExpress #date# literals
        /// throw here, and every number compares as a double.
        /// </summary>
        object ParseConstant()
        {
            SkipSpace();
            if (Take("'"))
            {
                var value = new System.Text.StringBuilder();
                while (pos < text.Length && !(text[pos] == '\'' && (pos + 1 >= text.Length || text[pos + 1] != '\'')))
                {
                    value.Append(text[pos]);
                    pos += text[pos] == '\'' ? 2 : 1;
                }
                Expect("'");
                return value.ToString();
            }
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '.' || text[pos] == '-'))
                pos++;
            string word = text.Substring(start, pos - start);
            if (bool.TryParse(word, out bool b))
                return b;
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                return d;
            throw new FormatException("Missing constant in filter: " + text);
        }

        /// <summary>
        /// A dotted column name is looked up here as one member name, not followed as a property
        /// path as DevExpress does.
        /// </summary>
        static object ColumnValue(object row, string column)
        {
            if (row is IDictionary<string, object> members)
                return members.TryGetValue(column, out object value) ? value : null;
            return row == null ? null : TypeDescriptor.GetProperties(row)[column]?.GetValue(row);
        }

        static bool Compare(object value, object constant, string op)
        {
            int order;
            if (value == null)
                order = constant == null ? 0 : -1;
            else if (constant is double d && value is IConvertible && !(value is string))
                order = Convert.ToDouble(value, CultureInfo.InvariantCulture).CompareTo(d);
            else if (value is bool b && constant is bool c)
                order = b.CompareTo(c);
            else
                order = string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(constant, CultureInfo.InvariantCulture), StringComparison.Ordinal);
            switch (op)
            {
                case "=": return order == 0;
                case "!=": case "<>": return order != 0;
                case "<": return order < 0;
                case "<=": return order <= 0;
                case ">": return order > 0;
                default: return order >= 0;
            }
        }

        void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        bool Take(string token)
        {
            SkipSpace();
            if (string.Compare(text, pos, token, 0, token.Length, StringComparison.Ordinal) != 0)
                return false;
            pos += token.Length;
            return true;
        }

        bool TakeWord(string word)
        {
            SkipSpace();
            int end = pos + word.Length;
            if (end > text.Length || string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0
                || (end < text.Length && char.IsLetterOrDigit(text[end])))
                return false;
            pos = end;
            return true;
        }

        void Expect(string token)
        {
            if (!Take(token))
                throw new FormatException("Expected " + token + " at " + pos + " in filter: " + text);
        }
    }

    internal static class FirstMatchExtension
    {
        public static string FirstMatch(this string[] tokens, Func<string, bool> take)
        {
            foreach (var token in tokens)
                if (take(token))
                    return token;
            return null;
        }
    }
}
