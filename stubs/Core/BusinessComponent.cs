// Stand-in for the Welririx framework (not available here): business component base, collections, CompList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    /// <summary>Blank values. Not static, so the project can derive its own NullDefault from it.</summary>
    public class NullDefault
    {
        public static string StringDefault => "";
        public static DateTime DateTimeDefault => DateTime.MinValue;
    }

    /// <summary>Marks the key property of a business component.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ComponentKeyAttribute : Attribute { }

    /// <summary>Reflection facts about a component class, cached per type.</summary>
    internal sealed class ComponentMeta
    {
        static readonly Dictionary<Type, ComponentMeta> metas = new Dictionary<Type, ComponentMeta>();
        public PropertyInfo Key;
        /// <summary>Readable properties by name, explicit interface implementations included.</summary>
        public readonly Dictionary<string, PropertyInfo> ByName = new Dictionary<string, PropertyInfo>();
        /// <summary>Stored properties: simple values and references (Refs holds the concrete class of each reference).</summary>
        public readonly List<PropertyInfo> Stored = new List<PropertyInfo>();
        public readonly Dictionary<PropertyInfo, Type> Refs = new Dictionary<PropertyInfo, Type>();

        /// <summary>The facts for t; sample (an instance under construction) lets an interface-typed reference
        /// with no single class take the class of its initial value.</summary>
        public static ComponentMeta Of(Type t, object sample = null)
        {
            lock (metas)
            {
                if (metas.TryGetValue(t, out var m)) return m;
                metas[t] = m = new ComponentMeta();
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                foreach (var p in t.GetProperties(all).OrderBy(p => p.GetGetMethod() == null ? 1 : 0))
                {
                    if (p.GetIndexParameters().Length > 0 || p.GetGetMethod(true) == null || p.DeclaringType == typeof(BusinessComponent)) continue;
                    bool pub = p.GetGetMethod() != null;
                    if (!pub && !p.Name.Contains(".")) continue;
                    string name = p.Name.Substring(p.Name.LastIndexOf('.') + 1);
                    if (m.ByName.ContainsKey(name)) continue;
                    m.ByName[name] = p;
                    if (p.GetCustomAttribute<ComponentKeyAttribute>() != null) m.Key = p;
                    if (p.GetSetMethod(true) == null || (pub && p.GetSetMethod() == null)) continue;
                    if (IsSimple(p.PropertyType)) m.Stored.Add(p);
                    else
                    {
                        Type c = typeof(BusinessComponent).IsAssignableFrom(p.PropertyType) ? p.PropertyType
                            : p.PropertyType.IsInterface ? Core.TypeFinder.Concrete(p.PropertyType) ?? (sample == null ? null : p.GetValue(sample)?.GetType()) : null;
                        if (c != null && typeof(BusinessComponent).IsAssignableFrom(c) && !c.IsAbstract) { m.Stored.Add(p); m.Refs[p] = c; }
                    }
                }
                return m;
            }
        }

        public static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        /// <summary>Converts v (string, number, enum, ...) to type t; blank to the default of t.</summary>
        public static object ConvertTo(object v, Type t)
        {
            Type u = Nullable.GetUnderlyingType(t);
            if (v == null || v is DBNull || (v is string s0 && s0.Length == 0 && t != typeof(string)))
                return u != null || !t.IsValueType ? (t == typeof(string) ? "" : null) : Activator.CreateInstance(t);
            t = u ?? t;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(string)) return v is DateTime d ? d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
            if (t.IsEnum) return v is string s1 ? Enum.Parse(t, s1.Trim(), true) : Enum.ToObject(t, Convert.ToInt64(v));
            if (v is string s2)
            {
                s2 = s2.Trim();
                if (s2.Length == 0) return Activator.CreateInstance(t);
                if (t == typeof(DateTime)) return DateTime.Parse(s2, CultureInfo.InvariantCulture);
                if (t == typeof(bool)) return s2 == "1" || bool.Parse(s2);
                if (t == typeof(decimal) || t == typeof(double) || t == typeof(float))   // a plain number: no thousands separators
                    v = decimal.Parse(s2, NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
            }
            if (v is Enum) v = Convert.ToInt64(v);
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Base of every business component: persistence by reflection over its public properties,
    /// in the in-memory DataStore (records named after the class).</summary>
    public abstract class BusinessComponent : IComponent
    {
        internal ComponentMeta Meta => ComponentMeta.Of(GetType());

        public IAccessUser User { get; set; }
        public bool ProcessCollectionsRecursively { get; set; }

        protected BusinessComponent()
        {
            ComponentMeta.Of(GetType(), this);
            // Blank strings and fresh references for whatever the class did not initialise.
            foreach (var p in Meta.Stored)
                if (p.GetValue(this) == null)
                {
                    if (p.PropertyType == typeof(string)) p.SetValue(this, "");
                    else if (Meta.Refs.TryGetValue(p, out Type c)) p.SetValue(this, Activator.CreateInstance(c));
                }
        }

        internal string StoreName => GetType().Name;

        public object PrimaryKey
        {
            get => Meta.Key?.GetValue(this);
            set => Meta.Key.SetValue(this, ComponentMeta.ConvertTo(value is Enum && Meta.Key.PropertyType == typeof(int) ? Convert.ToInt32(value) : value, Meta.Key.PropertyType));
        }

        internal string KeyText => KeyString(PrimaryKey);
        internal static string KeyString(object key) => (string)ComponentMeta.ConvertTo(key, typeof(string));

        public virtual Result LoadByKey()
        {
            var rec = DataStore.Find(StoreName, Meta.Key.Name, KeyText);
            if (rec == null)
            {
                // Nothing of an earlier record stays; the key asked for does.
                object key = PrimaryKey;
                Clear();
                PrimaryKey = key;
                return Result.NoDataFound;
            }
            Fill(rec);
            return LoadCollections();
        }

        /// <summary>Loads the first record matching ops.</summary>
        public virtual Result Load(DBOperativeCollection ops)
        {
            foreach (var rec in DataStore.All(StoreName))
            {
                var o = (BusinessComponent)Activator.CreateInstance(GetType());
                o.Fill(rec);
                if (ops == null || ops.Matches(o)) { Fill(rec); return LoadCollections(); }
            }
            return Result.NoDataFound;
        }

        public virtual Result Update()
        {
            if (!DataStore.Replace(StoreName, Meta.Key.Name, KeyText, ToRecord()))
                return new Result(this, -1, ResultSeverity.Error, GetType().Name + " " + KeyText + " does not exist.");
            return StoreCollections();
        }

        /// <summary>Stores a new record; an unset int key gets the next number.</summary>
        public virtual Result Add()
        {
            if (Meta.Key.PropertyType == typeof(int) && (int)PrimaryKey <= 0)
                PrimaryKey = DataStore.All(StoreName).Select(r => r.TryGetValue(Meta.Key.Name, out string k) ? Converter.CastToInt(k) : 0).DefaultIfEmpty(0).Max() + 1;
            if (!DataStore.Insert(StoreName, Meta.Key.Name, KeyText, ToRecord()))
                return new Result(this, -1, ResultSeverity.Error, GetType().Name + " " + KeyText + " already exists.");
            return StoreCollections();
        }

        public virtual Result Delete() => DataStore.Remove(StoreName, Meta.Key.Name, KeyText) ? Result.Success : Result.NoDataFound;

        /// <summary>Resets every stored property: blank strings, default values, fresh empty references.</summary>
        public virtual Result Clear()
        {
            foreach (var p in Meta.Stored)
            {
                if (Meta.Refs.TryGetValue(p, out Type c)) p.SetValue(this, Activator.CreateInstance(p.GetValue(this)?.GetType() ?? c));
                else p.SetValue(this, ComponentMeta.ConvertTo(null, p.PropertyType));
            }
            return Result.Success;
        }

        public Result BeginTransaction() { DataStore.Begin(); return Result.Success; }
        public Result CommitTransaction() { DataStore.Commit(); return Result.Success; }
        public Result RollBackTransaction() { DataStore.Rollback(); return Result.Success; }

        /// <summary>Sets the properties from a store record; references are loaded by their key.</summary>
        internal void Fill(IDictionary<string, string> rec)
        {
            Clear();
            foreach (var p in Meta.Stored)
            {
                if (!rec.TryGetValue(p.Name.Substring(p.Name.LastIndexOf('.') + 1), out string v)) continue;
                if (Meta.Refs.ContainsKey(p))
                {
                    var r = (BusinessComponent)p.GetValue(this);
                    r.User = User;
                    r.PrimaryKey = v;
                    var found = DataStore.Find(r.StoreName, r.Meta.Key.Name, r.KeyText);
                    if (found != null) r.Fill(found);
                }
                else p.SetValue(this, ComponentMeta.ConvertTo(v, p.PropertyType));
            }
        }

        internal Dictionary<string, string> ToRecord()
        {
            var rec = new Dictionary<string, string>();
            foreach (var p in Meta.Stored)
            {
                object v = p.GetValue(this);
                string name = p.Name.Substring(p.Name.LastIndexOf('.') + 1);
                if (Meta.Refs.ContainsKey(p))
                {
                    string k = v == null ? "" : ((BusinessComponent)v).KeyText;
                    rec[name] = string.IsNullOrEmpty(k) ? " " : k;   // a blank code or id is kept as one space
                }
                else if (v != null) rec[name] = (string)ComponentMeta.ConvertTo(v, typeof(string));
            }
            return rec;
        }

        IEnumerable<IOwnedCollection> Collections() =>
            Meta.ByName.Values.Where(p => p.GetIndexParameters().Length == 0).Select(p => p.GetValue(this)).OfType<IOwnedCollection>();

        Result LoadCollections()
        {
            Result r = Result.Success;
            if (ProcessCollectionsRecursively) foreach (var c in Collections()) r += c.Load();
            return r;
        }

        Result StoreCollections()
        {
            Result r = Result.Success;
            if (ProcessCollectionsRecursively) foreach (var c in Collections()) r += c.Store();
            return r;
        }

        /// <summary>Value of a property path ("TradeLicense.LicenseType.LicenseType") on o; a path ending on a
        /// component gives its key.</summary>
        public static object Evaluate(object o, IEnumerable<string> path)
        {
            foreach (string seg in path)
            {
                if (o == null) return null;
                if (o is BusinessComponent bc && bc.Meta.ByName.TryGetValue(seg, out var p)) o = p.GetValue(o);
                else
                {
                    var q = o.GetType().GetProperty(seg);
                    if (q == null) return null;
                    o = q.GetValue(o);
                }
            }
            return o is BusinessComponent c ? c.PrimaryKey : o;
        }

        /// <summary>Every stored record of type t, loaded.</summary>
        internal static IEnumerable<BusinessComponent> LoadAll(Type t, IAccessUser user)
        {
            foreach (var rec in DataStore.All(t.Name))
            {
                var o = (BusinessComponent)Activator.CreateInstance(t);
                o.User = user;
                o.Fill(rec);
                yield return o;
            }
        }
    }

    internal interface IOwnedCollection
    {
        Result Load();
        Result Store();
    }

    /// <summary>Base of the business collections. Owner/OwnerProperty name the component that holds the
    /// collection and T's property that refers back to it (set by the owning class).</summary>
    public class ComponentCollection<T> : IEnumerable<T>, IComponent, IOwnedCollection where T : BusinessComponent
    {
        protected readonly List<T> Items = new List<T>();

        public BusinessComponent Owner { get; set; }
        public string OwnerProperty { get; set; }
        public IAccessUser User { get; set; }

        public int Count => Items.Count;
        public T this[int i] => Items[i];

        public Result Add(T item) { Items.Add(item); return Result.Success; }
        public Result Add(object item) => Add((T)item);
        public Result Clear() { Items.Clear(); return Result.Success; }

        /// <summary>Loads every T record matching ops (all of them when ops is null).</summary>
        public virtual Result Load(DBOperativeCollection ops)
        {
            Items.Clear();
            Items.AddRange(BusinessComponent.LoadAll(typeof(T), User ?? Owner?.User).Cast<T>().Where(o => ops == null || ops.Matches(o)));
            return Result.Success;
        }

        /// <summary>Loads the T records whose OwnerProperty reference holds the owner's key.</summary>
        public virtual Result Load()
        {
            Items.Clear();
            if (Owner == null || OwnerProperty == null) return Result.Success;
            string key = Owner.KeyText;
            foreach (var rec in DataStore.All(typeof(T).Name))
                if (rec.TryGetValue(OwnerProperty, out string v) && v == key)
                {
                    var o = (T)Activator.CreateInstance(typeof(T));
                    o.User = User ?? Owner.User;
                    o.Fill(rec);
                    Items.Add(o);
                }
            return Result.Success;
        }

        /// <summary>Stores every item (update, or add when new).</summary>
        Result IOwnedCollection.Store()
        {
            Result r = Result.Success;
            foreach (T o in Items)
                r += DataStore.Find(o.StoreName, o.Meta.Key.Name, o.KeyText) != null ? o.Update() : o.Add();
            return r;
        }

        object IComponent.PrimaryKey { get => Owner?.PrimaryKey; set { } }
        Result IComponent.LoadByKey() => Load();

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>The applet's named components.</summary>
    public class CompList
    {
        readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public IAccessUser User { get; set; }

        public CompList() { }
        public CompList(IAccessUser user) { User = user; }

        public Result Add(object component, string id) { items[id] = component; return Result.Success; }

        public Result Add(string moniker, string id)
        {
            object o = ServerApplication.NewComponent(moniker, null, User);
            if (o == null) return new Result(this, -1, ResultSeverity.Error, "Unknown component " + moniker + ".");
            items[id] = o;
            return Result.Success;
        }

        public IComponent GetByID(string id) => id != null && items.TryGetValue(id, out object o) ? o as IComponent : null;
        public T GetById<T>(string id) => id != null && items.TryGetValue(id, out object o) && o is T t ? t : default(T);
        public Result Clear() { items.Clear(); return Result.Success; }
    }
}
