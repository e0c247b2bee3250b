// Stand-in for the Welririx framework (not available here): the in-memory record store behind the components.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Welririx.Core.Data
{
    /// <summary>Records per class name (attribute name to text), loaded once from the seed XML named by
    /// appSettings["SeedData"], or from Load(path). Changes last for the life of the process.</summary>
    public static class DataStore
    {
        static readonly object sync = new object();
        static Dictionary<string, List<Dictionary<string, string>>> data;
        static Dictionary<string, List<Dictionary<string, string>>> saved;
        static int depth;

        /// <summary>(Re)loads the store from a seed file: &lt;Data&gt; with one element per record, named after its class.</summary>
        public static void Load(string path)
        {
            var d = new Dictionary<string, List<Dictionary<string, string>>>();
            foreach (var e in XDocument.Load(path).Root.Elements())
                Table(d, e.Name.LocalName).Add(e.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
            lock (sync) { data = d; saved = null; depth = 0; }
        }

        static List<Dictionary<string, string>> Table(Dictionary<string, List<Dictionary<string, string>>> d, string cls)
        {
            if (!d.TryGetValue(cls, out var t)) d[cls] = t = new List<Dictionary<string, string>>();
            return t;
        }

        static List<Dictionary<string, string>> Table(string cls)
        {
            if (data == null) Load(ServerApplication.MapPath("SeedData", "App_Data/TradeLicense.xml"));
            return Table(data, cls);
        }

        static int IndexOf(List<Dictionary<string, string>> t, string keyName, string key) =>
            t.FindIndex(r => r.TryGetValue(keyName, out string v) && v == key);

        // Records are never changed in place (Replace swaps them), so callers may read what they get.
        internal static List<Dictionary<string, string>> All(string cls) { lock (sync) return Table(cls).ToList(); }

        internal static Dictionary<string, string> Find(string cls, string keyName, string key)
        {
            lock (sync) { var t = Table(cls); int i = IndexOf(t, keyName, key); return i < 0 ? null : t[i]; }
        }

        internal static bool Replace(string cls, string keyName, string key, Dictionary<string, string> rec)
        {
            lock (sync) { var t = Table(cls); int i = IndexOf(t, keyName, key); if (i >= 0) t[i] = rec; return i >= 0; }
        }

        internal static bool Insert(string cls, string keyName, string key, Dictionary<string, string> rec)
        {
            lock (sync) { var t = Table(cls); if (IndexOf(t, keyName, key) >= 0) return false; t.Add(rec); return true; }
        }

        internal static bool Remove(string cls, string keyName, string key)
        {
            lock (sync) { var t = Table(cls); int i = IndexOf(t, keyName, key); if (i >= 0) t.RemoveAt(i); return i >= 0; }
        }

        /// <summary>Transactions: the outermost Begin keeps a copy that Rollback puts back.</summary>
        internal static void Begin()
        {
            lock (sync)
            {
                Table("");
                if (depth++ == 0) saved = data.ToDictionary(p => p.Key, p => p.Value.ToList());
            }
        }

        internal static void Commit() { lock (sync) { if (depth > 0 && --depth == 0) saved = null; } }

        internal static void Rollback()
        {
            lock (sync) { if (saved != null) data = saved; saved = null; depth = 0; }
        }
    }
}
