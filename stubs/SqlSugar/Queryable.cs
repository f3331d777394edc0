// A small stand-in for the SqlSugar ORM, written for this project's calls only.
// This file: the queryable interfaces and thin wrappers over QueryCore (arities 1, 2, 3, 7 and 8, the ones the callers join with).
// The joined arities differ only in their type parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

namespace SqlSugar
{
    /// <summary>
    /// Declares only these members; SqlSugar's own ISugarQueryable&lt;T&gt; has many more, such as
    /// First, Count and ToPageList.
    /// </summary>
    public interface ISugarQueryable<T>
    {
        ISugarQueryable<T> Where(Expression<Func<T, bool>> expression);
        ISugarQueryable<T> WhereIF(bool isWhere, Expression<Func<T, bool>> expression);
        ISugarQueryable<T> WhereIF(bool isWhere, string whereString, object parameters = null);
        ISugarQueryable<T> In<FieldType>(Expression<Func<T, object>> expression, params FieldType[] inValues);
        ISugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<T> OrderByIF(bool isOrderBy, Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<T> GroupBy(Expression<Func<T, object>> expression);
        ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression);
        List<T> ToList();
        DataTable ToDataTable();
        DataTable ToDataTablePage(int pageIndex, int pageSize);
    }

    internal class SugarQueryable<T> : ISugarQueryable<T>
    {
        internal readonly QueryCore Core;
        internal SugarQueryable(QueryCore core) { Core = core; }

        public ISugarQueryable<T> Where(Expression<Func<T, bool>> expression) { Core.AddWhere(expression); return this; }
        public ISugarQueryable<T> WhereIF(bool isWhere, Expression<Func<T, bool>> expression) { if (isWhere) Core.AddWhere(expression); return this; }
        public ISugarQueryable<T> WhereIF(bool isWhere, string whereString, object parameters = null) { if (isWhere) Core.AddWhereSql(whereString, parameters); return this; }
        public ISugarQueryable<T> In<FieldType>(Expression<Func<T, object>> expression, params FieldType[] inValues) { Core.AddIn(expression, inValues); return this; }
        public ISugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc) { Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<T> OrderByIF(bool isOrderBy, Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc) { if (isOrderBy) Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<T> GroupBy(Expression<Func<T, object>> expression) { Core.SetGroupBy(expression); return this; }
        public ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression) => new SugarQueryable<TResult>(Core.WithSelect(expression));
        public List<T> ToList() => Core.ToList<T>();
        public DataTable ToDataTable() => Core.ToDataTable();
        public DataTable ToDataTablePage(int pageIndex, int pageSize) => Core.ToDataTablePage(pageIndex, pageSize);
    }

    /// <summary>
    /// Joined queries get GroupBy and In only through the single-table members they inherit;
    /// SqlSugar's own ISugarQueryable&lt;T, T2&gt; also has a GroupBy over both tables.
    /// </summary>
    public interface ISugarQueryable<T, T2> : ISugarQueryable<T>
    {
        ISugarQueryable<T, T2> Where(Expression<Func<T, T2, bool>> expression);
        ISugarQueryable<T, T2> WhereIF(bool isWhere, Expression<Func<T, T2, bool>> expression);
        new ISugarQueryable<T, T2> WhereIF(bool isWhere, string whereString, object parameters = null);
        ISugarQueryable<T, T2> OrderBy(Expression<Func<T, T2, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<T, T2> OrderByIF(bool isOrderBy, Expression<Func<T, T2, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, TResult>> expression);
    }

    internal sealed class SugarQueryable<T, T2> : SugarQueryable<T>, ISugarQueryable<T, T2>
    {
        internal SugarQueryable(QueryCore core) : base(core) { }
        public ISugarQueryable<T, T2> Where(Expression<Func<T, T2, bool>> expression) { Core.AddWhere(expression); return this; }
        public ISugarQueryable<T, T2> WhereIF(bool isWhere, Expression<Func<T, T2, bool>> expression) { if (isWhere) Core.AddWhere(expression); return this; }
        public new ISugarQueryable<T, T2> WhereIF(bool isWhere, string whereString, object parameters = null) { if (isWhere) Core.AddWhereSql(whereString, parameters); return this; }
        public ISugarQueryable<T, T2> OrderBy(Expression<Func<T, T2, object>> expression, OrderByType type = OrderByType.Asc) { Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<T, T2> OrderByIF(bool isOrderBy, Expression<Func<T, T2, object>> expression, OrderByType type = OrderByType.Asc) { if (isOrderBy) Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, TResult>> expression) => new SugarQueryable<TResult>(Core.WithSelect(expression));
    }

    public interface ISugarQueryable<T, T2, T3> : ISugarQueryable<T>
    {
        ISugarQueryable<T, T2, T3> Where(Expression<Func<T, T2, T3, bool>> expression);
        ISugarQueryable<T, T2, T3> WhereIF(bool isWhere, Expression<Func<T, T2, T3, bool>> expression);
        new ISugarQueryable<T, T2, T3> WhereIF(bool isWhere, string whereString, object parameters = null);
        ISugarQueryable<T, T2, T3> OrderBy(Expression<Func<T, T2, T3, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<T, T2, T3> OrderByIF(bool isOrderBy, Expression<Func<T, T2, T3, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, TResult>> expression);
    }

    internal sealed class SugarQueryable<T, T2, T3> : SugarQueryable<T>, ISugarQueryable<T, T2, T3>
    {
        internal SugarQueryable(QueryCore core) : base(core) { }
        public ISugarQueryable<T, T2, T3> Where(Expression<Func<T, T2, T3, bool>> expression) { Core.AddWhere(expression); return this; }
        public ISugarQueryable<T, T2, T3> WhereIF(bool isWhere, Expression<Func<T, T2, T3, bool>> expression) { if (isWhere) Core.AddWhere(expression); return this; }
        public new ISugarQueryable<T, T2, T3> WhereIF(bool isWhere, string whereString, object parameters = null) { if (isWhere) Core.AddWhereSql(whereString, parameters); return this; }
        public ISugarQueryable<T, T2, T3> OrderBy(Expression<Func<T, T2, T3, object>> expression, OrderByType type = OrderByType.Asc) { Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<T, T2, T3> OrderByIF(bool isOrderBy, Expression<Func<T, T2, T3, object>> expression, OrderByType type = OrderByType.Asc) { if (isOrderBy) Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, TResult>> expression) => new SugarQueryable<TResult>(Core.WithSelect(expression));
    }

    public interface ISugarQueryable<T, T2, T3, T4, T5, T6, T7> : ISugarQueryable<T>
    {
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> expression);
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7> WhereIF(bool isWhere, Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> expression);
        new ISugarQueryable<T, T2, T3, T4, T5, T6, T7> WhereIF(bool isWhere, string whereString, object parameters = null);
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7> OrderBy(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7> OrderByIF(bool isOrderBy, Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, T4, T5, T6, T7, TResult>> expression);
    }

    internal sealed class SugarQueryable<T, T2, T3, T4, T5, T6, T7> : SugarQueryable<T>, ISugarQueryable<T, T2, T3, T4, T5, T6, T7>
    {
        internal SugarQueryable(QueryCore core) : base(core) { }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7> Where(Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> expression) { Core.AddWhere(expression); return this; }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7> WhereIF(bool isWhere, Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> expression) { if (isWhere) Core.AddWhere(expression); return this; }
        public new ISugarQueryable<T, T2, T3, T4, T5, T6, T7> WhereIF(bool isWhere, string whereString, object parameters = null) { if (isWhere) Core.AddWhereSql(whereString, parameters); return this; }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7> OrderBy(Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> expression, OrderByType type = OrderByType.Asc) { Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7> OrderByIF(bool isOrderBy, Expression<Func<T, T2, T3, T4, T5, T6, T7, object>> expression, OrderByType type = OrderByType.Asc) { if (isOrderBy) Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, T4, T5, T6, T7, TResult>> expression) => new SugarQueryable<TResult>(Core.WithSelect(expression));
    }

    public interface ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> : ISugarQueryable<T>
    {
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> expression);
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> WhereIF(bool isWhere, Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> expression);
        new ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> WhereIF(bool isWhere, string whereString, object parameters = null);
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> OrderBy(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> OrderByIF(bool isOrderBy, Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> expression, OrderByType type = OrderByType.Asc);
        ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, TResult>> expression);
    }

    internal sealed class SugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> : SugarQueryable<T>, ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8>
    {
        internal SugarQueryable(QueryCore core) : base(core) { }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> Where(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> expression) { Core.AddWhere(expression); return this; }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> WhereIF(bool isWhere, Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> expression) { if (isWhere) Core.AddWhere(expression); return this; }
        public new ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> WhereIF(bool isWhere, string whereString, object parameters = null) { if (isWhere) Core.AddWhereSql(whereString, parameters); return this; }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> OrderBy(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> expression, OrderByType type = OrderByType.Asc) { Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> OrderByIF(bool isOrderBy, Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, object>> expression, OrderByType type = OrderByType.Asc) { if (isOrderBy) Core.AddOrderBy(expression, type); return this; }
        public ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, TResult>> expression) => new SugarQueryable<TResult>(Core.WithSelect(expression));
    }
}
