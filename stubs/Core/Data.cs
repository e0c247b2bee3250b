// Stand-in for the Welririx framework (not available here): query operatives and table queries, evaluated on
// the components loaded from the in-memory DataStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
    /// <summary>Grid column data types.</summary>
    public enum DataType { STRING, STRNUMERIC }

    /// <summary>Equal spellings share one value.</summary>
    public enum ComparisonOperator
    {
        EqualOperator = 0, Equal = 0, Equals = 0, EqualsTo = 0, EQ = 0,
        LikeOperator, IN, GTEQ, LT, LTEQ, IsNull
    }

    public enum Concatinator { And, Or }

    /// <summary>The data provider of a user (handed to schema loaders and data sources).</summary>
    public class DBProvider
    {
        public IAccessUser User { get; }
        public DBProvider(IAccessUser user) { User = user; }
    }

    /// <summary>One condition (or field) of a DBOperativeCollection.</summary>
    public abstract class DBOperative
    {
        /// <summary>How this item joins the items before it.</summary>
        public Concatinator Join { get; protected set; }
        public abstract bool Matches(object component);
    }

    /// <summary>A field or condition by common ID: module "CDR.TradeLicense" (namespace Welririx.CDR.TradeLicense),
    /// path "Class.Property.Path".</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        public string Module { get; }
        public string CommonID { get; }
        public ComparisonOperator? Operator { get; }
        public object Value { get; }

        public IDOperativeByCommonID(string module, string commonId) { Module = module; CommonID = commonId; }
        public IDOperativeByCommonID(string module, string commonId, ComparisonOperator op) : this(module, commonId) { Operator = op; }
        public IDOperativeByCommonID(string module, string commonId, ComparisonOperator op, object value) : this(module, commonId, op) { Value = value; }

        /// <summary>The component class the path starts from.</summary>
        public Type RootType => TypeFinder.ByName("Welririx." + Module + "." + CommonID.Split('.')[0]);

        /// <summary>The value of the path (after its class segment) on a component.</summary>
        public object ValueOf(object component) => BusinessComponent.Evaluate(component, CommonID.Split('.').Skip(1));

        public override bool Matches(object component)
        {
            if (Operator == null) return true;
            object v = ValueOf(component);
            if (v is DateTime dt && dt == NullDefault.DateTimeDefault) v = null; // an unset date is stored as NULL
            switch (Operator.Value)
            {
                case ComparisonOperator.IsNull: return v == null;
                case ComparisonOperator.IN:
                    return Value is IEnumerable e && !(Value is string) && e.Cast<object>().Any(x => Compare(v, x) == 0);
                case ComparisonOperator.LikeOperator:
                    string pat = "^" + Regex.Escape(Convert.ToString(Value)).Replace("%", ".*").Replace("_", ".") + "$";
                    return v != null && Regex.IsMatch(Convert.ToString(v, CultureInfo.InvariantCulture), pat, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            int? c = Compare(v, Value);
            if (c == null) return false;
            switch (Operator.Value)
            {
                case ComparisonOperator.GTEQ: return c >= 0;
                case ComparisonOperator.LT: return c < 0;
                case ComparisonOperator.LTEQ: return c <= 0;
                default: return c == 0;
            }
        }

        static bool IsNumber(object o) => o is Enum || o is decimal || (o != null && o.GetType().IsPrimitive && !(o is bool) && !(o is char));

        /// <summary>Compares a stored value with a query value: numbers (and enums) by number, dates by date,
        /// anything else as text (case ignored). Null only equals null.</summary>
        static int? Compare(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null ? 0 : (int?)null;
            if (IsNumber(a) || IsNumber(b))
            {
                if (TryNumber(a, out decimal x) && TryNumber(b, out decimal y)) return x.CompareTo(y);
            }
            else if (a is DateTime || b is DateTime)
            {
                if (TryDate(a, out DateTime x) && TryDate(b, out DateTime y)) return x.CompareTo(y);
            }
            return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        static bool TryNumber(object o, out decimal d)
        {
            if (o is string s) return decimal.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
            d = o is Enum ? Convert.ToInt64(o) : Convert.ToDecimal(o, CultureInfo.InvariantCulture);
            return true;
        }

        static bool TryDate(object o, out DateTime d)
        {
            if (o is DateTime t) { d = t; return true; }
            return DateTime.TryParse(Convert.ToString(o), CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }
    }

    /// <summary>A group of operatives: joined to its siblings with outer, its own items joined with inner.</summary>
    public class IDOpNestCollection : DBOperative
    {
        readonly DBOperativeCollection ops;
        readonly Concatinator inner;

        public IDOpNestCollection(DBOperativeCollection ops, Concatinator outer, Concatinator inner)
        {
            this.ops = ops; Join = outer; this.inner = inner;
        }

        public override bool Matches(object component) => ops.Matches(component, inner);
    }

    /// <summary>A condition written as a lambda over the component's interface.</summary>
    internal sealed class ExpressionOperative<T> : DBOperative
    {
        readonly Func<T, bool> test;
        public ExpressionOperative(Expression<Func<T, bool>> e) { test = e.Compile(); }

        public override bool Matches(object component) => component is T t && test(t);
    }

    public class DBOperativeCollection : IEnumerable<DBOperative>
    {
        readonly List<DBOperative> items = new List<DBOperative>();

        public int Count => items.Count;
        public void Add(DBOperative op) => items.Add(op);
        public void Add<T>(Expression<Func<T, bool>> condition) => items.Add(new ExpressionOperative<T>(condition));

        /// <summary>True when the component meets the conditions, each joined to the ones before it by its own
        /// Join (or by itemJoin when given, as inside a nest). An empty collection matches everything.</summary>
        public bool Matches(object component, Concatinator? itemJoin = null)
        {
            bool? acc = null;
            foreach (var op in items)
            {
                bool m = op.Matches(component);
                acc = acc == null ? m : (itemJoin ?? op.Join) == Concatinator.Or ? acc.Value || m : acc.Value && m;
            }
            return acc ?? true;
        }

        public IEnumerator<DBOperative> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The paths a query may join, checked against the component classes.</summary>
    public class CDBSchema
    {
        public string Module { get; }
        public CDBSchema(string module) { Module = module; }
    }

    public class SchemaLoader
    {
        public Result GenerateSchemaByCommonID(string module, string commonId, ref CDBSchema schema)
        {
            schema = new CDBSchema(module);
            return AddToSchemaByCommonID(module, commonId, ref schema);
        }

        public Result AddToSchemaByCommonID(string module, string commonId, ref CDBSchema schema)
        {
            if (schema == null) schema = new CDBSchema(module);
            if (PathType(module, commonId) == null)
                return new Result(this, -1, ResultSeverity.Error, "Unknown common ID " + module + ":" + commonId + ".");
            return Result.Success;
        }

        /// <summary>The type a common-ID path leads to, or null when a segment is unknown.</summary>
        static Type PathType(string module, string commonId)
        {
            string[] seg = commonId.Split('.');
            Type t = TypeFinder.ByName("Welririx." + module + "." + seg[0]);
            foreach (string s in seg.Skip(1))
            {
                if (t == null) return null;
                Type c = TypeFinder.Concrete(t) ?? t;
                var p = typeof(BusinessComponent).IsAssignableFrom(c) && ((BusinessComponent)Activator.CreateInstance(c)).Meta.ByName.TryGetValue(s, out var q) ? q : c.GetProperty(s);
                t = p?.PropertyType;
            }
            return t;
        }
    }

    public class DataSource
    {
        DBProvider provider;

        public Result Init(CDBSchema schema, DBProvider provider)
        {
            this.provider = provider;
            return Result.Success;
        }

        /// <summary>One table whose columns are the field paths, one row per component of the fields' class that
        /// meets where. A path ending on a component gives its key.</summary>
        public Result Select_AsSingleTable(DBOperativeCollection fields, DBOperativeCollection where, object sortOrder, ref DataSetPager dataset)
        {
            var cols = fields.OfType<IDOperativeByCommonID>().ToList();
            Type t = cols.Count > 0 ? cols[0].RootType : null;
            if (t == null) return new Result(this, -1, ResultSeverity.Error, "No component class for the selected fields.");
            var rows = BusinessComponent.LoadAll(t, provider?.User).Where(o => where == null || where.Matches(o))
                .Select(o => cols.Select(c => c.ValueOf(o)).ToArray()).ToList();
            var table = new DataTablePager(t.Name);
            for (int i = 0; i < cols.Count; i++)
            {
                object first = rows.Select(r => r[i]).FirstOrDefault(v => v != null);
                table.Columns.Add(cols[i].CommonID, first?.GetType() ?? typeof(string));
            }
            foreach (var r in rows) table.Rows.Add(r.Select(v => v ?? DBNull.Value).ToArray());
            dataset = new DataSetPager();
            dataset.Tables.Add(table);
            return Result.Success;
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    /// <summary>A page of query results: a DataTable.</summary>
    public class DataTablePager : DataTable
    {
        public DataTablePager() { }
        public DataTablePager(string name) : base(name) { }
    }

    public class DataSetPager
    {
        public List<DataTablePager> Tables { get; } = new List<DataTablePager>();
    }
}
