// A small stand-in for the SqlSugar ORM, written for this project's calls only.
// This file: table/column mapping, the per-database dialect, the shared expression-to-SQL
// translator, the query builder behind ISugarQueryable and the row materializer.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MySqlConnector;
using Oracle.ManagedDataAccess.Client;

namespace SqlSugar
{
    /// <summary>
    /// Table and columns of an entity type. The table comes from [SugarTable] (inherited, so a
    /// subclass maps to its base's table), else the class name. Columns are the public read/write
    /// properties of simple type (string, numbers, DateTime, bool, Guid, enums, nullable of these)
    /// declared on the class that carries [SugarTable] and on its bases; properties added by
    /// subclasses of that class are not columns.
    /// </summary>
    internal sealed class EntityInfo
    {
        private static readonly ConcurrentDictionary<Type, EntityInfo> Cache = new ConcurrentDictionary<Type, EntityInfo>();

        public string TableName;
        public PropertyInfo[] Columns;
        public PropertyInfo[] Keys;

        public static EntityInfo Get(Type type) => Cache.GetOrAdd(type, Build);

        private static EntityInfo Build(Type type)
        {
            var mapped = type;
            while (mapped != null && !mapped.IsDefined(typeof(SugarTableAttribute), false)) mapped = mapped.BaseType;
            mapped ??= type;
            var attr = type.GetCustomAttribute<SugarTableAttribute>(true);
            // Column names are always the property names here, and [SugarColumn] is read only for
            // IsPrimaryKey; in SqlSugar that attribute also sets a different column name through
            // ColumnName and leaves a property out through IsIgnore, and this stub honours
            // neither.
            var columns = mapped.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null
                            && IsSimple(p.PropertyType))
                .ToArray();
            return new EntityInfo
            {
                TableName = string.IsNullOrEmpty(attr?.TableName) ? mapped.Name : attr.TableName,
                Columns = columns,
                Keys = columns.Where(p => p.GetCustomAttribute<SugarColumnAttribute>(true)?.IsPrimaryKey == true).ToArray()
            };
        }

        public static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t.IsEnum || t == typeof(string)
                   || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(TimeSpan)
                   || t == typeof(Guid) || t == typeof(byte[]);
        }
    }

    /// <summary>What differs between MySQL and Oracle: provider, parameter marker, quoting, concatenation, paging.</summary>
    internal sealed class SqlDialect
    {
        private static readonly SqlDialect MySqlDialect = new SqlDialect(DbType.MySql);
        private static readonly SqlDialect OracleDialect = new SqlDialect(DbType.Oracle);

        private SqlDialect(DbType type) { Type = type; }

        public DbType Type { get; }
        public bool IsOracle => Type == DbType.Oracle;
        public string Marker => IsOracle ? ":" : "@";

        /// <summary>
        /// This stub handles only MySQL and Oracle, and any other DbType throws
        /// NotSupportedException; SqlSugar itself also supports SQL Server, SQLite, PostgreSQL and
        /// other databases.
        /// </summary>
        public static SqlDialect For(DbType type) => type switch
        {
            DbType.MySql => MySqlDialect,
            DbType.Oracle => OracleDialect,
            _ => throw new NotSupportedException("SqlSugar stand-in: unsupported DbType " + type)
        };

        public DbConnection CreateConnection(string connectionString)
            => IsOracle ? new OracleConnection(connectionString) : new MySqlConnection(connectionString);

        /// <summary>Quotes an output alias so the result column keeps the member's case.</summary>
        public string QuoteAlias(string name)
            => IsOracle ? "\"" + name.Replace("\"", "") + "\"" : "`" + name.Replace("`", "") + "`";

        public string Concat(params string[] parts)
            => IsOracle ? "(" + string.Join(" || ", parts) + ")" : "CONCAT(" + string.Join(", ", parts) + ")";

        public const string RowNumColumn = "SUGAR_ROWNUM__";

        /// <summary>Wraps a SELECT for one page; skip/take are already parameter markers.</summary>
        public string Page(string sql, string skip, string end, string take)
            => IsOracle
                ? "SELECT * FROM (SELECT page__.*, ROWNUM " + RowNumColumn + " FROM (" + sql + ") page__ WHERE ROWNUM <= " + end + ") WHERE " + RowNumColumn + " > " + skip
                : sql + " LIMIT " + take + " OFFSET " + skip;

        public object ToDbValue(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is Enum) return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            if (value is char c) return c.ToString();
            if (IsOracle && value is bool b) return b ? 1 : 0;
            if (IsOracle && value is Guid g) return g.ToString();
            return value;
        }
    }

    /// <summary>SQL text being built plus its parameters; names are p0, p1, ... with the dialect's marker.</summary>
    internal sealed class SqlContext
    {
        private int m_next;

        public SqlContext(SqlDialect dialect) { Dialect = dialect; }

        public SqlDialect Dialect { get; }
        public List<SugarParameter> Parameters { get; } = new List<SugarParameter>();

        public string AddParameter(object value)
        {
            string name;
            do { name = Dialect.Marker + "p" + m_next++; } while (Parameters.Any(p => Same(p.ParameterName, name)));
            Parameters.Add(new SugarParameter(name, value));
            return name;
        }

        /// <summary>Raw SQL parameters: a list/array of SugarParameter, or an object whose properties are the values.</summary>
        public void AddRaw(object parameters)
        {
            if (parameters == null) return;
            IEnumerable<SugarParameter> list = parameters switch
            {
                SugarParameter one => new[] { one },
                IEnumerable<SugarParameter> many => many,
                IDictionary<string, object> dict => dict.Select(kv => new SugarParameter(kv.Key, kv.Value)),
                _ => parameters.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => new SugarParameter(p.Name, p.GetValue(parameters)))
            };
            foreach (var p in list)
            {
                var name = p.ParameterName.TrimStart('@', ':');
                if (Parameters.Any(x => Same(x.ParameterName, name))) continue;
                Parameters.Add(new SugarParameter(Dialect.Marker + name, p.Value));
            }
        }

        private static bool Same(string a, string b)
            => string.Equals(a.TrimStart('@', ':'), b.TrimStart('@', ':'), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Turns lambda bodies into SQL. Lambda parameters map to table aliases (null alias: bare
    /// column names). Any sub-expression that does not touch a lambda parameter is evaluated in
    /// .NET and bound as a parameter.
    /// </summary>
    internal sealed class ExprTranslator
    {
        private readonly SqlContext m_ctx;
        private readonly Dictionary<ParameterExpression, string> m_aliases;

        public ExprTranslator(SqlContext ctx, LambdaExpression lambda, IList<string> aliases)
        {
            m_ctx = ctx;
            m_aliases = new Dictionary<ParameterExpression, string>();
            for (int i = 0; i < lambda.Parameters.Count; i++)
                m_aliases[lambda.Parameters[i]] = aliases != null && i < aliases.Count ? aliases[i] : null;
        }

        private SqlDialect D => m_ctx.Dialect;

        /// <summary>A boolean condition.</summary>
        public string Predicate(Expression e)
        {
            e = StripConvert(e);
            if (!UsesParameters(e))
                return Convert.ToBoolean(Evaluate(e) ?? false) ? "1=1" : "1=0";
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso: return "(" + Predicate(((BinaryExpression)e).Left) + " AND " + Predicate(((BinaryExpression)e).Right) + ")";
                case ExpressionType.OrElse: return "(" + Predicate(((BinaryExpression)e).Left) + " OR " + Predicate(((BinaryExpression)e).Right) + ")";
                case ExpressionType.Not: return "NOT (" + Predicate(((UnaryExpression)e).Operand) + ")";
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Comparison((BinaryExpression)e);
                case ExpressionType.Call:
                    return Call((MethodCallExpression)e);
                case ExpressionType.MemberAccess when e.Type == typeof(bool) || e.Type == typeof(bool?):
                    return Value(e) + " = " + m_ctx.AddParameter(D.ToDbValue(true));
            }
            // Conditions outside the handled forms throw NotSupportedException in this stub;
            // SqlSugar translates a much wider set of expressions, including its SqlFunc helper
            // methods.
            throw Unsupported(e);
        }

        private string Comparison(BinaryExpression b)
        {
            var left = StripConvert(b.Left);
            var right = StripConvert(b.Right);
            if (b.NodeType == ExpressionType.Equal || b.NodeType == ExpressionType.NotEqual)
            {
                var isNull = b.NodeType == ExpressionType.Equal ? " IS NULL" : " IS NOT NULL";
                if (IsNullValue(right)) return Value(left) + isNull;
                if (IsNullValue(left)) return Value(right) + isNull;
            }
            string op = b.NodeType switch
            {
                ExpressionType.Equal => " = ",
                ExpressionType.NotEqual => " <> ",
                ExpressionType.LessThan => " < ",
                ExpressionType.LessThanOrEqual => " <= ",
                ExpressionType.GreaterThan => " > ",
                _ => " >= "
            };
            return Value(left) + op + Value(right);
        }

        private bool IsNullValue(Expression e) => !UsesParameters(e) && Evaluate(e) == null;

        private string Call(MethodCallExpression m)
        {
            var name = m.Method.Name;
            if (m.Method.DeclaringType == typeof(string) && m.Object != null && m.Arguments.Count >= 1
                && (name == "StartsWith" || name == "EndsWith" || name == "Contains"))
            {
                var target = Value(m.Object);
                var arg = m.Arguments[0];
                if (!UsesParameters(arg))
                {
                    var text = Convert.ToString(Evaluate(arg), CultureInfo.InvariantCulture) ?? "";
                    var pattern = name == "StartsWith" ? text + "%" : name == "EndsWith" ? "%" + text : "%" + text + "%";
                    return target + " LIKE " + m_ctx.AddParameter(pattern);
                }
                var other = Value(arg);
                var like = name == "StartsWith" ? D.Concat(other, "'%'") : name == "EndsWith" ? D.Concat("'%'", other) : D.Concat("'%'", other, "'%'");
                return target + " LIKE " + like;
            }
            if (name == "Contains")
            {
                // list.Contains(column) (instance) or Enumerable.Contains(list, column) (static).
                Expression source = m.Object, item = m.Arguments.Count > 0 ? m.Arguments[0] : null;
                if (m.Object == null && m.Arguments.Count == 2) { source = m.Arguments[0]; item = m.Arguments[1]; }
                if (source != null && item != null && !UsesParameters(source))
                    return InList(Value(StripConvert(item)), (IEnumerable)Evaluate(source));
            }
            if (name == "IsNullOrEmpty" && m.Method.DeclaringType == typeof(string))
            {
                var v = Value(m.Arguments[0]);
                return "(" + v + " IS NULL OR " + v + " = '')";
            }
            if (name == "Equals" && m.Object != null && m.Arguments.Count == 1)
                return Value(m.Object) + " = " + Value(m.Arguments[0]);
            // Among method calls, this stub translates only the string
            // StartsWith/EndsWith/Contains, collection Contains, string.IsNullOrEmpty and Equals,
            // and it throws on any other; SqlSugar maps many more .NET methods and its SqlFunc
            // methods to SQL.
            throw Unsupported(m);
        }

        /// <summary>column IN (@p0, @p1, ...); an empty list matches nothing.</summary>
        public string InList(string column, IEnumerable values)
        {
            var names = new List<string>();
            if (values != null)
                foreach (var v in values) names.Add(m_ctx.AddParameter(D.ToDbValue(v)));
            return names.Count == 0 ? "1=0" : column + " IN (" + string.Join(", ", names) + ")";
        }

        /// <summary>A value: column, bound parameter, arithmetic, concatenation, CASE or COALESCE.</summary>
        public string Value(Expression e)
        {
            e = StripConvert(e);
            if (!UsesParameters(e)) return m_ctx.AddParameter(D.ToDbValue(Evaluate(e)));
            switch (e)
            {
                case MemberExpression m when m.Expression is ParameterExpression p && m_aliases.TryGetValue(p, out var alias):
                    return alias == null ? m.Member.Name : alias + "." + m.Member.Name;
                case MemberExpression m when m.Member.Name == "Value" && m.Expression != null && Nullable.GetUnderlyingType(m.Expression.Type) != null:
                    return Value(m.Expression);
                case BinaryExpression b when b.NodeType == ExpressionType.Add && (b.Left.Type == typeof(string) || b.Right.Type == typeof(string)):
                    return D.Concat(Value(b.Left), Value(b.Right));
                case BinaryExpression b when b.NodeType == ExpressionType.Coalesce:
                    return "COALESCE(" + Value(b.Left) + ", " + Value(b.Right) + ")";
                case BinaryExpression b when Arithmetic(b.NodeType) != null:
                    return "(" + Value(b.Left) + Arithmetic(b.NodeType) + Value(b.Right) + ")";
                case UnaryExpression u when u.NodeType == ExpressionType.Negate || u.NodeType == ExpressionType.NegateChecked:
                    return "(-" + Value(u.Operand) + ")";
                case ConditionalExpression c:
                    return "(CASE WHEN " + Predicate(c.Test) + " THEN " + Value(c.IfTrue) + " ELSE " + Value(c.IfFalse) + " END)";
            }
            throw Unsupported(e);
        }

        private static string Arithmetic(ExpressionType t) => t switch
        {
            ExpressionType.Add or ExpressionType.AddChecked => " + ",
            ExpressionType.Subtract or ExpressionType.SubtractChecked => " - ",
            ExpressionType.Multiply or ExpressionType.MultiplyChecked => " * ",
            ExpressionType.Divide => " / ",
            _ => null
        };

        /// <summary>(sql, name) pairs of a projection: anonymous type, member-init, whole entity or one value.</summary>
        public List<KeyValuePair<string, string>> Projection(Expression body)
        {
            var list = new List<KeyValuePair<string, string>>();
            body = StripConvert(body);
            switch (body)
            {
                case NewExpression n when n.Members != null:
                    for (int i = 0; i < n.Arguments.Count; i++) list.Add(new(Value(n.Arguments[i]), n.Members[i].Name));
                    break;
                case MemberInitExpression mi:
                    if (mi.NewExpression.Arguments.Count > 0) throw Unsupported(mi);
                    foreach (var binding in mi.Bindings)
                    {
                        if (binding is not MemberAssignment ma) throw Unsupported(mi);
                        list.Add(new(Value(ma.Expression), ma.Member.Name));
                    }
                    break;
                case ParameterExpression p when m_aliases.TryGetValue(p, out var alias):
                    foreach (var c in EntityInfo.Get(p.Type).Columns)
                        list.Add(new(alias == null ? c.Name : alias + "." + c.Name, c.Name));
                    break;
                default:
                    list.Add(new(Value(body), body is MemberExpression me ? me.Member.Name : "VALUE"));
                    break;
            }
            return list;
        }

        private static Expression StripConvert(Expression e)
        {
            while (e != null && (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked
                                 || e.NodeType == ExpressionType.Quote || e.NodeType == ExpressionType.TypeAs))
                e = ((UnaryExpression)e).Operand;
            if (e is LambdaExpression l) return StripConvert(l.Body);
            return e;
        }

        /// <summary>True when the expression reads one of this lambda's parameters (a table column).</summary>
        private bool UsesParameters(Expression e)
        {
            var finder = new ParameterFinder(m_aliases);
            finder.Visit(e);
            return finder.Found;
        }

        private sealed class ParameterFinder : ExpressionVisitor
        {
            private readonly Dictionary<ParameterExpression, string> m_params;
            public bool Found;
            public ParameterFinder(Dictionary<ParameterExpression, string> parameters) { m_params = parameters; }
            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (m_params.ContainsKey(node)) Found = true;
                return node;
            }
        }

        /// <summary>Evaluates a closure/constant sub-expression (captured locals, fields, method calls).</summary>
        private static object Evaluate(Expression e)
        {
            switch (e)
            {
                case null: return null;
                case ConstantExpression c: return c.Value;
                case MemberExpression m when m.Expression == null || m.Expression is ConstantExpression:
                    var target = (m.Expression as ConstantExpression)?.Value;
                    if (m.Member is FieldInfo f) return f.GetValue(target);
                    if (m.Member is PropertyInfo p) return p.GetValue(target);
                    break;
            }
            return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
        }

        private static NotSupportedException Unsupported(Expression e)
            => new NotSupportedException("SqlSugar stand-in cannot translate expression: " + e);
    }

    /// <summary>The state of one query: tables with aliases, conditions, grouping, ordering and projection.</summary>
    internal sealed class QueryCore
    {
        private readonly SqlSugarClient m_db;
        private readonly SqlContext m_ctx;
        private readonly Type[] m_types;
        private readonly List<string> m_aliases;
        private readonly List<string> m_where = new List<string>();
        private readonly List<string> m_orderBy = new List<string>();
        private List<string> m_groupBy;
        private List<KeyValuePair<string, string>> m_select;

        /// <summary>One type: no alias, bare column names. Joins: one alias per lambda parameter, inner joined by the lambda.</summary>
        public QueryCore(SqlSugarClient db, LambdaExpression join, params Type[] types)
        {
            m_db = db;
            m_ctx = new SqlContext(db.Dialect);
            m_types = types;
            m_aliases = join == null ? new List<string> { null } : join.Parameters.Select(p => p.Name).ToList();
            if (join != null) AddWhere(join);
        }

        private ExprTranslator For(LambdaExpression lambda)
        {
            if (m_select != null) throw new NotSupportedException("SqlSugar stand-in: conditions or ordering after Select are not supported.");
            return new ExprTranslator(m_ctx, lambda, m_aliases);
        }

        public void AddWhere(LambdaExpression lambda) => m_where.Add(For(lambda).Predicate(lambda.Body));

        public void AddWhereSql(string sql, object parameters)
        {
            if (string.IsNullOrWhiteSpace(sql)) return;
            if (m_select != null) throw new NotSupportedException("SqlSugar stand-in: conditions after Select are not supported.");
            m_where.Add("(" + sql + ")");
            m_ctx.AddRaw(parameters);
        }

        public void AddIn(LambdaExpression lambda, IEnumerable values)
        {
            var t = For(lambda);
            m_where.Add(t.InList(t.Value(lambda.Body), values));
        }

        public void AddOrderBy(LambdaExpression lambda, OrderByType type)
            => m_orderBy.Add(For(lambda).Value(lambda.Body) + (type == OrderByType.Desc ? " DESC" : " ASC"));

        public void SetGroupBy(LambdaExpression lambda)
            => m_groupBy = For(lambda).Projection(lambda.Body).Select(kv => kv.Key).ToList();

        public QueryCore WithSelect(LambdaExpression lambda)
        {
            m_select = For(lambda).Projection(lambda.Body)
                .Select(kv => new KeyValuePair<string, string>(kv.Key + " AS " + m_ctx.Dialect.QuoteAlias(kv.Value), kv.Value)).ToList();
            return this;
        }

        private string BuildSql()
        {
            var first = EntityInfo.Get(m_types[0]);
            var columns = m_select != null
                ? string.Join(", ", m_select.Select(kv => kv.Key))
                : string.Join(", ", first.Columns.Select(c => m_aliases[0] == null ? c.Name : m_aliases[0] + "." + c.Name));
            var from = string.Join(", ", m_types.Select((t, i) => EntityInfo.Get(t).TableName + (m_aliases[i] == null ? "" : " " + m_aliases[i])));
            var sql = "SELECT " + columns + " FROM " + from;
            if (m_where.Count > 0) sql += " WHERE " + string.Join(" AND ", m_where);
            if (m_groupBy != null && m_groupBy.Count > 0) sql += " GROUP BY " + string.Join(", ", m_groupBy);
            if (m_orderBy.Count > 0) sql += " ORDER BY " + string.Join(", ", m_orderBy);
            return sql;
        }

        public List<T> ToList<T>()
            => m_db.Runner.Run(BuildSql(), m_ctx.Parameters, cmd => { using var r = cmd.ExecuteReader(); return Materializer.ReadList<T>(r); });

        public DataTable ToDataTable()
            => m_db.Runner.Run(BuildSql(), m_ctx.Parameters, cmd => { using var r = cmd.ExecuteReader(); return Materializer.ReadTable(r); });

        /// <summary>pageIndex counts from 1 (values below 1 are taken as 1).</summary>
        public DataTable ToDataTablePage(int pageIndex, int pageSize)
        {
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1) pageSize = 1;
            var pars = new SqlContext(m_ctx.Dialect);
            pars.Parameters.AddRange(m_ctx.Parameters);
            long skip = (long)(pageIndex - 1) * pageSize;
            var skipName = pars.AddParameter(skip);
            var endName = m_ctx.Dialect.IsOracle ? pars.AddParameter(skip + pageSize) : null;
            var takeName = m_ctx.Dialect.IsOracle ? null : pars.AddParameter(pageSize);
            var sql = m_ctx.Dialect.Page(BuildSql(), skipName, endName, takeName);
            var table = m_db.Runner.Run(sql, pars.Parameters, cmd => { using var r = cmd.ExecuteReader(); return Materializer.ReadTable(r); });
            if (table.Columns.Contains(SqlDialect.RowNumColumn)) table.Columns.Remove(SqlDialect.RowNumColumn);
            return table;
        }
    }

    /// <summary>Reads rows into DataTables or objects (properties or constructor parameters matched by name, case-insensitive).</summary>
    internal static class Materializer
    {
        public static DataTable ReadTable(DbDataReader reader)
        {
            var table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var name = reader.GetName(i);
                var unique = name;
                for (int n = 1; table.Columns.Contains(unique); n++) unique = name + n;
                table.Columns.Add(unique, reader.GetFieldType(i) ?? typeof(object));
            }
            table.BeginLoadData();
            var values = new object[reader.FieldCount];
            while (reader.Read())
            {
                reader.GetValues(values);
                table.Rows.Add(values);
            }
            table.EndLoadData();
            return table;
        }

        public static List<T> ReadList<T>(DbDataReader reader)
        {
            var type = typeof(T);
            var list = new List<T>();
            var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
            if (EntityInfo.IsSimple(type))
            {
                while (reader.Read()) list.Add((T)ChangeType(reader.GetValue(0), type));
                return list;
            }
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null)
            {
                var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0).ToArray();
                var setters = names.Select(n => props.FirstOrDefault(p => p.Name == n)
                                                ?? props.FirstOrDefault(p => string.Equals(p.Name, n, StringComparison.OrdinalIgnoreCase))).ToArray();
                while (reader.Read())
                {
                    var item = (T)ctor.Invoke(null);
                    for (int i = 0; i < setters.Length; i++)
                        if (setters[i] != null) setters[i].SetValue(item, ChangeType(reader.GetValue(i), setters[i].PropertyType));
                    list.Add(item);
                }
                return list;
            }
            // Anonymous types: the constructor takes every member, matched by name.
            var ctorAll = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var pars = ctorAll.GetParameters();
            var index = pars.Select(p => Array.FindIndex(names, n => string.Equals(n, p.Name, StringComparison.OrdinalIgnoreCase))).ToArray();
            while (reader.Read())
            {
                var args = new object[pars.Length];
                for (int i = 0; i < pars.Length; i++)
                    args[i] = ChangeType(index[i] >= 0 ? reader.GetValue(index[i]) : null, pars[i].ParameterType);
                list.Add((T)ctorAll.Invoke(args));
            }
            return list;
        }

        /// <summary>Converts a database value to a .NET type; null and DBNull give the type's default.</summary>
        public static object ChangeType(object value, Type target)
        {
            if (value == null || value is DBNull)
                return target.IsValueType ? Activator.CreateInstance(target) : null;
            var type = Nullable.GetUnderlyingType(target) ?? target;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return value is string s ? Enum.Parse(type, s, true)
                    : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            if (type == typeof(Guid)) return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            if (type == typeof(bool) && value is string b) return b == "1" || bool.Parse(b);
            if (type == typeof(DateTimeOffset) && value is DateTime dt) return new DateTimeOffset(dt);
            if (type == typeof(TimeSpan) && value is DateTime t) return t.TimeOfDay;
            if (type == typeof(object)) return value;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
