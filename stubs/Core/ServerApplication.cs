// Stand-in for the Welririx framework (not available here): component creation, localized strings, host services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;
using System.Xml.Linq;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.Core
{
    public static class ServerApplication
    {
        public static LocalStrings Strings { get; } = new LocalStrings();

        /// <summary>Creates the class named by its full name (the moniker); null when there is none.</summary>
        public static object NewComponent(string moniker, object owner, IAccessUser user)
        {
            Type t = TypeFinder.ByName(moniker);
            return t == null ? null : Create(t, user);
        }

        /// <summary>Creates class X for interface IX (same namespace), else the one class implementing it.</summary>
        public static T NewComponent<T>(IAccessUser user)
        {
            Type t = TypeFinder.Concrete(typeof(T));
            return t == null ? default(T) : (T)Create(t, user);
        }

        static object Create(Type t, IAccessUser user)
        {
            object o = Activator.CreateInstance(t);
            if (o is BusinessComponent bc) bc.User = user;
            return o;
        }

        public static DateTime GetDateToday() => DateTime.Today;

        public static SchemaLoader GetSchemaLoader(DBProvider provider) => new SchemaLoader();

        /// <summary>No page extensions are configured in this host, so none is handed back.</summary>
        public static Result GetPageExtensionCollection(ArrayList monikers, out AgencyPageExtensionColl pec)
        {
            pec = null;
            return Result.Success;
        }

        /// <summary>The file named by appSettings[key] (or def), relative to the web root / base directory.</summary>
        public static string MapPath(string key, string def)
        {
            string p = ConfigurationManager.AppSettings[key] ?? def;
            if (Path.IsPathRooted(p)) return p;
            string root = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(root, p.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        }
    }

    /// <summary>Localized strings from appSettings["Strings"] (default App_Data/Strings.xml).</summary>
    public class LocalStrings
    {
        Dictionary<string, string> texts;

        public void Load(string path)
        {
            texts = XDocument.Load(path).Root.Elements("String")
                .ToDictionary(e => (string)e.Attribute("Key"), e => e.Value);
        }

        /// <summary>Overwrites text with the string for key, formatted with args when any are given.</summary>
        public Result LoadLocalString(ref string text, object owner, string key, params string[] args)
        {
            if (texts == null) Load(ServerApplication.MapPath("Strings", "App_Data/Strings.xml"));
            if (key == null || !texts.TryGetValue(key, out string s))
                return new Result(owner, -1, ResultSeverity.Error, "No localized string '" + key + "'.");
            text = args != null && args.Length > 0 ? string.Format(s, args) : s;
            return Result.Success;
        }
    }

    /// <summary>Finds types in the loaded assemblies (and the assemblies of the bin folder).</summary>
    public static class TypeFinder
    {
        static Assembly[] assemblies;
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        static IEnumerable<Assembly> All()
        {
            if (assemblies == null)
            {
                var dirs = new[] { AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath };
                foreach (string f in dirs.Where(d => d != null && Directory.Exists(d)).SelectMany(d => Directory.GetFiles(d, "*.dll")))
                    try { Assembly.Load(AssemblyName.GetAssemblyName(f)); } catch { }
                assemblies = AppDomain.CurrentDomain.GetAssemblies();
            }
            return assemblies;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        public static Type ByName(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;
            lock (cache)
            {
                if (!cache.TryGetValue(fullName, out Type t))
                {
                    t = All().Select(a => a.GetType(fullName, false)).FirstOrDefault(x => x != null);
                    if (t == null) { assemblies = null; t = All().Select(a => a.GetType(fullName, false)).FirstOrDefault(x => x != null); }
                    cache[fullName] = t;
                }
                return t;
            }
        }

        /// <summary>The first type of the assemblies that matches.</summary>
        public static Type First(Func<Type, bool> match) { lock (cache) return All().SelectMany(Types).FirstOrDefault(match); }

        /// <summary>The class to create for t: t itself when concrete; for IX the class X of the same namespace,
        /// else the one concrete class implementing IX.</summary>
        public static Type Concrete(Type t)
        {
            if (!t.IsInterface && !t.IsAbstract) return t;
            lock (cache)
            {
                if (!concrete.TryGetValue(t, out Type c)) concrete[t] = c = FindConcrete(t);
                return c;
            }
        }

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

        static Type FindConcrete(Type t)
        {
            if (t.IsInterface && t.Name.StartsWith("I"))
            {
                Type x = ByName(t.Namespace + "." + t.Name.Substring(1));
                if (x != null && t.IsAssignableFrom(x)) return x;
            }
            var impl = All().SelectMany(Types).Where(x => x.IsClass && !x.IsAbstract && t.IsAssignableFrom(x)).ToList();
            return impl.Count == 1 ? impl[0] : null;
        }
    }
}
