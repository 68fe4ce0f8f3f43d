// Stand-in for the MySQL EF6 provider (MySql.Data.EntityFramework): turns EF command trees (queries,
// inserts, updates, deletes) into MySQL statements. Each relational node adds to one SELECT while it
// can; otherwise the statement so far becomes a derived table.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MySql.Data.MySqlClient
{
    internal class SqlGenerator
    {
        private class Col
        {
            public string Path;
            public string Sql;
            public TypeUsage Type;
        }

        private class Stmt
        {
            public string From;
            public List<string> Where = new List<string>();
            public List<string> GroupBy;
            public List<string> OrderBy;
            public string Limit;
            public string Offset;
            public bool Distinct;
            public List<Col> Cols = new List<Col>();

            public bool Pure
            {
                get { return Cols.All(c => c.Sql.StartsWith("`") && c.Sql.EndsWith("`") && c.Sql.Count(ch => ch == '`') == 4); }
            }
        }

        private readonly Dictionary<string, Stmt> scope = new Dictionary<string, Stmt>();
        private int aliasCount;

        public readonly List<MySqlParameter> ConstantParameters = new List<MySqlParameter>();
        public Type[] ResultTypes;

        public string Generate(DbCommandTree tree)
        {
            var q = tree as DbQueryCommandTree;
            if (q != null)
            {
                var st = Build(q.Query);
                ResultTypes = st.Cols.Select(c => ClrType(c.Type)).ToArray();
                return ToSql(st);
            }
            var ins = tree as DbInsertCommandTree;
            if (ins != null) return Insert(ins);
            var upd = tree as DbUpdateCommandTree;
            if (upd != null) return Update(upd);
            var del = tree as DbDeleteCommandTree;
            if (del != null) return Delete(del);
            // Function command trees (stored procedure calls) throw here; the real provider
            // generates commands for them.
            throw new NotSupportedException(tree.GetType().Name);
        }

        #region Modification commands

        private static string TableName(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            return Q(set.Table ?? set.Name);
        }

        private Stmt TargetStmt(DbExpressionBinding target, string qualifier)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            var st = new Stmt { From = TableName(target) };
            foreach (var p in set.ElementType.Members.OfType<EdmProperty>())
                st.Cols.Add(new Col { Path = p.Name, Sql = qualifier + Q(p.Name), Type = p.TypeUsage });
            scope[target.VariableName] = st;
            return st;
        }

        private string SetValue(DbExpression value)
        {
            var c = value as DbConstantExpression;
            return c != null ? AddParameter(c.Value, c.ResultType) : Scalar(value);
        }

        private string Insert(DbInsertCommandTree tree)
        {
            TargetStmt(tree.Target, "");
            var cols = new List<string>();
            var vals = new List<string>();
            foreach (DbSetClause set in tree.SetClauses)
            {
                cols.Add(Scalar(set.Property));
                vals.Add(SetValue(set.Value));
            }
            var sql = new StringBuilder("INSERT INTO " + TableName(tree.Target) + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", vals) + ")");
            if (tree.Returning != null)
            {
                // Key columns that were not set are the generated ones.
                var set = ((DbScanExpression)tree.Target.Expression).Target;
                var where = new List<string>();
                foreach (var key in set.ElementType.KeyMembers)
                {
                    var i = cols.IndexOf(Q(key.Name));
                    where.Add(Q(key.Name) + " = " + (i >= 0 ? vals[i] : "LAST_INSERT_ID()"));
                }
                var st = TargetStmt(tree.Target, "");
                var ret = Flatten(tree.Returning, "");
                ResultTypes = ret.Select(c => ClrType(c.Type)).ToArray();
                sql.Append(";\nSELECT " + string.Join(", ", ret.Select(c => c.Sql + " AS " + Q(c.Path))) + " FROM " + st.From + " WHERE " + string.Join(" AND ", where));
            }
            return sql.ToString();
        }

        private string Update(DbUpdateCommandTree tree)
        {
            var st = TargetStmt(tree.Target, "");
            var sets = new List<string>();
            foreach (DbSetClause set in tree.SetClauses)
                sets.Add(Scalar(set.Property) + " = " + SetValue(set.Value));
            if (sets.Count == 0)
            {
                // Nothing to change, but the row must still be found (EF checks the row count).
                var key = ((DbScanExpression)tree.Target.Expression).Target.ElementType.KeyMembers[0].Name;
                sets.Add(Q(key) + " = " + Q(key));
            }
            var where = Scalar(tree.Predicate);
            var sql = "UPDATE " + st.From + " SET " + string.Join(", ", sets) + " WHERE " + where;
            if (tree.Returning != null)
            {
                var ret = Flatten(tree.Returning, "");
                ResultTypes = ret.Select(c => ClrType(c.Type)).ToArray();
                sql += ";\nSELECT " + string.Join(", ", ret.Select(c => c.Sql + " AS " + Q(c.Path))) + " FROM " + st.From + " WHERE " + where;
            }
            return sql;
        }

        private string Delete(DbDeleteCommandTree tree)
        {
            var st = TargetStmt(tree.Target, "");
            return "DELETE FROM " + st.From + " WHERE " + Scalar(tree.Predicate);
        }

        #endregion

        #region Relational expressions

        private string NewAlias()
        {
            return Q("a" + (++aliasCount));
        }

        private Stmt Close(Stmt st)
        {
            var alias = NewAlias();
            var closed = new Stmt { From = "(" + ToSql(st) + ") AS " + alias };
            for (int i = 0; i < st.Cols.Count; i++)
                closed.Cols.Add(new Col { Path = st.Cols[i].Path, Sql = alias + "." + Q("C" + i), Type = st.Cols[i].Type });
            return closed;
        }

        private string ToSql(Stmt st)
        {
            var sb = new StringBuilder("SELECT ");
            if (st.Distinct) sb.Append("DISTINCT ");
            sb.Append(st.Cols.Count == 0 ? "1" : string.Join(", ", st.Cols.Select((c, i) => c.Sql + " AS " + Q("C" + i))));
            if (st.From != null) sb.Append(" FROM ").Append(st.From);
            if (st.Where.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", st.Where));
            if (st.GroupBy != null && st.GroupBy.Count > 0) sb.Append(" GROUP BY ").Append(string.Join(", ", st.GroupBy));
            if (st.OrderBy != null && st.OrderBy.Count > 0) sb.Append(" ORDER BY ").Append(string.Join(", ", st.OrderBy));
            if (st.Limit != null || st.Offset != null) sb.Append(" LIMIT ").Append(st.Limit ?? "18446744073709551615");
            if (st.Offset != null) sb.Append(" OFFSET ").Append(st.Offset);
            return sb.ToString();
        }

        private Stmt Build(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    {
                        var set = ((DbScanExpression)e).Target;
                        var alias = NewAlias();
                        var st = new Stmt { From = Q(set.Table ?? set.Name) + " AS " + alias };
                        foreach (var p in set.ElementType.Members.OfType<EdmProperty>())
                            st.Cols.Add(new Col { Path = p.Name, Sql = alias + "." + Q(p.Name), Type = p.TypeUsage });
                        return st;
                    }
                case DbExpressionKind.Filter:
                    {
                        var f = (DbFilterExpression)e;
                        var st = Build(f.Input.Expression);
                        if (st.GroupBy != null || st.Distinct || st.Limit != null || st.Offset != null) st = Close(st);
                        scope[f.Input.VariableName] = st;
                        st.Where.Add(Scalar(f.Predicate));
                        return st;
                    }
                case DbExpressionKind.Project:
                    {
                        var p = (DbProjectExpression)e;
                        var st = Build(p.Input.Expression);
                        if (st.Distinct) st = Close(st);
                        scope[p.Input.VariableName] = st;
                        st.Cols = Flatten(p.Projection, "");
                        return st;
                    }
                case DbExpressionKind.Sort:
                    {
                        var s = (DbSortExpression)e;
                        var st = Build(s.Input.Expression);
                        if (st.Distinct || st.Limit != null || st.Offset != null || st.OrderBy != null) st = Close(st);
                        scope[s.Input.VariableName] = st;
                        st.OrderBy = SortKeys(s.SortOrder);
                        return st;
                    }
                case DbExpressionKind.Skip:
                    {
                        var s = (DbSkipExpression)e;
                        var st = Build(s.Input.Expression);
                        if (st.Distinct || st.Limit != null || st.Offset != null || st.OrderBy != null) st = Close(st);
                        scope[s.Input.VariableName] = st;
                        st.OrderBy = SortKeys(s.SortOrder);
                        st.Offset = Scalar(s.Count);
                        return st;
                    }
                case DbExpressionKind.Limit:
                    {
                        var l = (DbLimitExpression)e;
                        var st = Build(l.Argument);
                        if (st.Limit != null) st = Close(st);
                        st.Limit = Scalar(l.Limit);
                        return st;
                    }
                case DbExpressionKind.Distinct:
                    {
                        var st = Build(((DbDistinctExpression)e).Argument);
                        if (st.Distinct || st.Limit != null || st.Offset != null) st = Close(st);
                        st.Distinct = true;
                        return st;
                    }
                case DbExpressionKind.GroupBy:
                    {
                        var g = (DbGroupByExpression)e;
                        var st = Build(g.Input.Expression);
                        if (st.GroupBy != null || st.Distinct || st.Limit != null || st.Offset != null || st.OrderBy != null) st = Close(st);
                        scope[g.Input.VariableName] = st;
                        scope[g.Input.GroupVariableName] = st;
                        var row = (RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType;
                        var cols = new List<Col>();
                        st.GroupBy = new List<string>();
                        for (int i = 0; i < g.Keys.Count; i++)
                        {
                            var key = Scalar(g.Keys[i]);
                            st.GroupBy.Add(key);
                            cols.Add(new Col { Path = row.Properties[i].Name, Sql = key, Type = row.Properties[i].TypeUsage });
                        }
                        for (int i = 0; i < g.Aggregates.Count; i++)
                        {
                            var prop = row.Properties[g.Keys.Count + i];
                            cols.Add(new Col { Path = prop.Name, Sql = Aggregate(g.Aggregates[i]), Type = prop.TypeUsage });
                        }
                        st.Cols = cols;
                        return st;
                    }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.CrossJoin:
                    return Join(e);
                case DbExpressionKind.UnionAll:
                    {
                        var u = (DbUnionAllExpression)e;
                        var l = Build(u.Left);
                        var r = Build(u.Right);
                        var right = new Stmt { From = r.From, Where = r.Where, GroupBy = r.GroupBy, OrderBy = r.OrderBy, Limit = r.Limit, Offset = r.Offset, Distinct = r.Distinct };
                        right.Cols = l.Cols.Select(c => r.Cols.Single(x => x.Path == c.Path)).ToList();
                        var alias = NewAlias();
                        var st = new Stmt { From = "((" + ToSql(l) + ") UNION ALL (" + ToSql(right) + ")) AS " + alias };
                        for (int i = 0; i < l.Cols.Count; i++)
                            st.Cols.Add(new Col { Path = l.Cols[i].Path, Sql = alias + "." + Q("C" + i), Type = l.Cols[i].Type });
                        return st;
                    }
                case DbExpressionKind.NewInstance:
                    {
                        // A collection built in place; EF uses a one-row collection as the source
                        // of scalar queries such as Any().
                        var n = (DbNewInstanceExpression)e;
                        var parts = n.Arguments.Select(a => "SELECT " + string.Join(", ", Flatten(a, "").Select((c, i) => c.Sql + " AS " + Q("C" + i))));
                        var alias = NewAlias();
                        var st = new Stmt { From = "(" + string.Join(" UNION ALL ", parts) + ") AS " + alias };
                        var first = Flatten(n.Arguments[0], "");
                        for (int i = 0; i < first.Count; i++)
                            st.Cols.Add(new Col { Path = first[i].Path, Sql = alias + "." + Q("C" + i), Type = first[i].Type });
                        return st;
                    }
                default:
                    throw new NotSupportedException("Query expression " + e.ExpressionKind + " is not supported by the MySQL stand-in provider.");
            }
        }

        private Stmt Join(DbExpression e)
        {
            var inputs = new List<DbExpressionBinding>();
            DbExpression condition = null;
            var cross = e as DbCrossJoinExpression;
            if (cross != null)
            {
                inputs.AddRange(cross.Inputs);
            }
            else
            {
                var j = (DbJoinExpression)e;
                inputs.Add(j.Left);
                inputs.Add(j.Right);
                condition = j.JoinCondition;
            }
            var result = new Stmt();
            var from = new StringBuilder();
            for (int i = 0; i < inputs.Count; i++)
            {
                var st = Build(inputs[i].Expression);
                bool simple = st.GroupBy == null && !st.Distinct && st.Limit == null && st.Offset == null && st.OrderBy == null;
                // The optional side of an outer join keeps its computed columns (EF's "row
                // present" markers) inside a derived table so that they read NULL without a match.
                if (!simple || (i > 0 && e.ExpressionKind == DbExpressionKind.LeftOuterJoin && !st.Pure)) st = Close(st);
                scope[inputs[i].VariableName] = st;
                foreach (var c in st.Cols)
                    result.Cols.Add(new Col { Path = Join(inputs[i].VariableName, c.Path), Sql = c.Sql, Type = c.Type });
                var part = st.From.Contains(" JOIN ") ? "(" + st.From + ")" : st.From;
                if (i == 0)
                {
                    from.Append(part);
                    result.Where.AddRange(st.Where);
                }
                else if (condition == null)
                {
                    from.Append(" CROSS JOIN ").Append(part);
                    result.Where.AddRange(st.Where);
                }
                else
                {
                    var on = new List<string>(st.Where);
                    on.Insert(0, Scalar(condition));
                    from.Append(e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " INNER JOIN ")
                        .Append(part).Append(" ON ").Append(string.Join(" AND ", on));
                }
            }
            result.From = from.ToString();
            return result;
        }

        private List<string> SortKeys(IList<DbSortClause> keys)
        {
            return keys.Select(k => Scalar(k.Expression) + (k.Ascending ? " ASC" : " DESC")).ToList();
        }

        private string Aggregate(DbAggregate a)
        {
            var f = a as DbFunctionAggregate;
            if (f == null) throw new NotSupportedException(a.GetType().Name);
            var name = f.Function.Name.ToUpperInvariant();
            if (name == "BIGCOUNT") name = "COUNT";
            return name + "(" + (f.Distinct ? "DISTINCT " : "") + string.Join(", ", f.Arguments.Select(Scalar)) + ")";
        }

        #endregion

        #region Values

        private static string Join(string prefix, string name)
        {
            return prefix.Length == 0 ? name : name.Length == 0 ? prefix : prefix + "." + name;
        }

        private static bool IsStructural(TypeUsage t)
        {
            return t.EdmType is RowType || t.EdmType is EntityType || t.EdmType is ComplexType;
        }

        private List<Col> Flatten(DbExpression e, string prefix)
        {
            var result = new List<Col>();
            var n = e as DbNewInstanceExpression;
            if (n != null && IsStructural(e.ResultType))
            {
                var props = ((StructuralType)e.ResultType.EdmType).Members.OfType<EdmProperty>().ToList();
                for (int i = 0; i < n.Arguments.Count; i++)
                    result.AddRange(Flatten(n.Arguments[i], Join(prefix, props[i].Name)));
                return result;
            }
            if (IsStructural(e.ResultType))
            {
                if (e.ExpressionKind == DbExpressionKind.Null)
                {
                    foreach (var p in ((StructuralType)e.ResultType.EdmType).Members.OfType<EdmProperty>())
                        result.AddRange(Flatten(p.TypeUsage.Null(), Join(prefix, p.Name)));
                    return result;
                }
                string path;
                var st = Resolve(e, out path);
                foreach (var c in st.Cols.Where(c => path.Length == 0 || c.Path == path || c.Path.StartsWith(path + ".")))
                    result.Add(new Col { Path = Join(prefix, c.Path.Substring(path.Length).TrimStart('.')), Sql = c.Sql, Type = c.Type });
                return result;
            }
            result.Add(new Col { Path = prefix, Sql = Scalar(e), Type = e.ResultType });
            return result;
        }

        private Stmt Resolve(DbExpression e, out string path)
        {
            var names = new List<string>();
            while (e.ExpressionKind == DbExpressionKind.Property)
            {
                var p = (DbPropertyExpression)e;
                names.Insert(0, p.Property.Name);
                e = p.Instance;
            }
            var v = e as DbVariableReferenceExpression;
            if (v == null) throw new NotSupportedException("Member access on " + e.ExpressionKind);
            path = string.Join(".", names);
            return scope[v.VariableName];
        }

        private string Column(DbExpression e)
        {
            string path;
            var st = Resolve(e, out path);
            var col = st.Cols.FirstOrDefault(c => c.Path == path) ?? (st.Cols.Count == 1 && path.Length == 0 ? st.Cols[0] : null);
            if (col == null) throw new InvalidOperationException("Unknown column " + path);
            return col.Sql;
        }

        private static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.NotEquals, " <> " },
            { DbExpressionKind.LessThan, " < " }, { DbExpressionKind.LessThanOrEquals, " <= " },
            { DbExpressionKind.GreaterThan, " > " }, { DbExpressionKind.GreaterThanOrEquals, " >= " },
            { DbExpressionKind.And, " AND " }, { DbExpressionKind.Or, " OR " },
            { DbExpressionKind.Plus, " + " }, { DbExpressionKind.Minus, " - " }, { DbExpressionKind.Multiply, " * " },
            { DbExpressionKind.Divide, " / " }, { DbExpressionKind.Modulo, " % " },
        };

        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Property:
                case DbExpressionKind.VariableReference:
                    return Column(e);
                case DbExpressionKind.Equals:
                case DbExpressionKind.NotEquals:
                case DbExpressionKind.LessThan:
                case DbExpressionKind.LessThanOrEquals:
                case DbExpressionKind.GreaterThan:
                case DbExpressionKind.GreaterThanOrEquals:
                case DbExpressionKind.And:
                case DbExpressionKind.Or:
                    {
                        var b = (DbBinaryExpression)e;
                        return "(" + Scalar(b.Left) + Operators[e.ExpressionKind] + Scalar(b.Right) + ")";
                    }
                case DbExpressionKind.Plus:
                case DbExpressionKind.Minus:
                case DbExpressionKind.Multiply:
                case DbExpressionKind.Divide:
                case DbExpressionKind.Modulo:
                    {
                        var a = (DbArithmeticExpression)e;
                        return "(" + Scalar(a.Arguments[0]) + Operators[e.ExpressionKind] + Scalar(a.Arguments[1]) + ")";
                    }
                case DbExpressionKind.UnaryMinus:
                    return "(-" + Scalar(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Not:
                    return "(NOT " + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    {
                        var arg = ((DbIsNullExpression)e).Argument;
                        return "(" + (IsStructural(arg.ResultType) ? Flatten(arg, "")[0].Sql : Scalar(arg)) + " IS NULL)";
                    }
                case DbExpressionKind.Like:
                    {
                        var l = (DbLikeExpression)e;
                        var esc = l.Escape.ExpressionKind == DbExpressionKind.Null ? "" : " ESCAPE " + Scalar(l.Escape);
                        return "(" + Scalar(l.Argument) + " LIKE " + Scalar(l.Pattern) + esc + ")";
                    }
                case DbExpressionKind.In:
                    {
                        var i = (DbInExpression)e;
                        if (i.List.Count == 0) return "(1 = 0)";
                        return "(" + Scalar(i.Item) + " IN (" + string.Join(", ", i.List.Select(Scalar)) + "))";
                    }
                case DbExpressionKind.Case:
                    {
                        var c = (DbCaseExpression)e;
                        var sb = new StringBuilder("(CASE");
                        for (int i = 0; i < c.When.Count; i++)
                            sb.Append(" WHEN ").Append(Scalar(c.When[i])).Append(" THEN ").Append(Scalar(c.Then[i]));
                        sb.Append(" ELSE ").Append(Scalar(c.Else)).Append(" END)");
                        return sb.ToString();
                    }
                case DbExpressionKind.Cast:
                    return Cast(Scalar(((DbCastExpression)e).Argument), e.ResultType);
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                case DbExpressionKind.Element:
                    {
                        var st = Build(((DbElementExpression)e).Argument);
                        st.Cols = st.Cols.Take(1).ToList();
                        return "(" + ToSql(st) + ")";
                    }
                case DbExpressionKind.IsEmpty:
                    return "(NOT EXISTS (" + ToSql(Build(((DbIsEmptyExpression)e).Argument)) + "))";
                default:
                    throw new NotSupportedException("Expression " + e.ExpressionKind + " is not supported by the MySQL stand-in provider.");
            }
        }

        private string Constant(DbConstantExpression c)
        {
            var v = c.Value;
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is int || v is long || v is short || v is byte || v is sbyte)
                return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
            if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
            if (v is decimal) return ((decimal)v).ToString(CultureInfo.InvariantCulture);
            return AddParameter(v, c.ResultType);
        }

        private string AddParameter(object value, TypeUsage type)
        {
            var p = new MySqlParameter { ParameterName = "p" + ConstantParameters.Count + "__c", Value = value ?? DBNull.Value };
            if (type.EdmType is PrimitiveType) p.DbType = GetDbType(type);
            ConstantParameters.Add(p);
            return "@" + p.ParameterName;
        }

        private static string Cast(string arg, TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return arg;
                case PrimitiveTypeKind.Byte: return "CAST(" + arg + " AS UNSIGNED)";
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64: return "CAST(" + arg + " AS SIGNED)";
                case PrimitiveTypeKind.Single:
                case PrimitiveTypeKind.Double: return "CAST(" + arg + " AS DOUBLE)";
                case PrimitiveTypeKind.Decimal: return "CAST(" + arg + " AS DECIMAL(65,30))";
                case PrimitiveTypeKind.DateTime: return "CAST(" + arg + " AS DATETIME)";
                case PrimitiveTypeKind.String: return "CAST(" + arg + " AS CHAR)";
                default: return arg;
            }
        }

        private string Function(DbFunctionExpression f)
        {
            var a = f.Arguments.Select(Scalar).ToList();
            if (f.Function.NamespaceName != "Edm")
                return f.Function.Name + "(" + string.Join(", ", a) + ")";
            switch (f.Function.Name)
            {
                case "Concat": return "CONCAT(" + a[0] + ", " + a[1] + ")";
                case "Contains": return "(LOCATE(" + a[1] + ", " + a[0] + ") > 0)";
                case "StartsWith": return "(LOCATE(" + a[1] + ", " + a[0] + ") = 1)";
                case "EndsWith": return "(RIGHT(" + a[0] + ", CHAR_LENGTH(" + a[1] + ")) = " + a[1] + ")";
                case "IndexOf": return "LOCATE(" + a[0] + ", " + a[1] + ")";
                case "Length": return "CHAR_LENGTH(" + a[0] + ")";
                case "ToLower": return "LOWER(" + a[0] + ")";
                case "ToUpper": return "UPPER(" + a[0] + ")";
                case "BitwiseAnd": return "(" + a[0] + " & " + a[1] + ")";
                case "BitwiseOr": return "(" + a[0] + " | " + a[1] + ")";
                case "BitwiseXor": return "(" + a[0] + " ^ " + a[1] + ")";
                case "BitwiseNot": return "(~" + a[0] + ")";
                case "CurrentDateTime": return "NOW()";
                case "Power": return "POW(" + a[0] + ", " + a[1] + ")";
                default: return f.Function.Name.ToUpperInvariant() + "(" + string.Join(", ", a) + ")";
            }
        }

        #endregion

        private static string Q(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        private static Type ClrType(TypeUsage t)
        {
            var p = t.EdmType as PrimitiveType;
            return p == null ? null : p.ClrEquivalentType;
        }

        internal static DbType GetDbType(TypeUsage t)
        {
            var p = t.EdmType as PrimitiveType;
            if (p == null) return DbType.Object;
            switch (p.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.Byte: return DbType.Byte;
                case PrimitiveTypeKind.SByte: return DbType.SByte;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.Guid: return DbType.Guid;
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                default: return DbType.String;
            }
        }
    }
}
