// Stand-in for the Welririx framework (not available here): access rights of the signed-in user, read from
// the file named by appSettings["Access"] (default App_Data/Access.xml).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Core.AccessControl
{
    public interface IAccessUser
    {
        Employee Employee { get; }
        bool HasAccess(params string[] path);
        bool HasAccess(IList<string> path);
        int GetAccessId(string[] path, ref Result result);
        Result GetAccPath(int accessId, ref string path);
        Result GetAccessPath(int accessId, out IList<string> path);
        bool HaveAccRight(string typePath, string statusPath);
        DBProvider GetProvider();
    }

    /// <summary>A user of Access.xml: &lt;User Name EmployeeID&gt; with &lt;Grant Path/&gt; children; &lt;AccessItem Id Path/&gt;
    /// name the access ids. A path is granted when it equals a grant or lies under one.</summary>
    public class AccessUser : IAccessUser
    {
        static List<AccessUser> users;
        static Dictionary<int, string> items;

        public string Name { get; private set; }
        public string EmployeeID { get; private set; }
        public List<string> Grants { get; } = new List<string>();

        /// <summary>Reads an access file (done on first use with the configured one).</summary>
        public static void Open(string path)
        {
            var root = XDocument.Load(path).Root;
            items = root.Elements("AccessItem").ToDictionary(e => (int)e.Attribute("Id"), e => (string)e.Attribute("Path"));
            users = root.Elements("User").Select(e =>
            {
                var u = new AccessUser { Name = (string)e.Attribute("Name"), EmployeeID = (string)e.Attribute("EmployeeID") };
                u.Grants.AddRange(e.Elements("Grant").Select(g => ((string)g.Attribute("Path")).TrimEnd('/')));
                return u;
            }).ToList();
        }

        public static IList<AccessUser> Users
        {
            get { if (users == null) Open(ServerApplication.MapPath("Access", "App_Data/Access.xml")); return users; }
        }

        /// <summary>The user with this employee id, or null.</summary>
        public static AccessUser Load(string employeeId) => Users.FirstOrDefault(u => u.EmployeeID == employeeId);

        /// <summary>The employee record of the user (a bare one with the id and name if the data has none).</summary>
        public Employee Employee
        {
            get
            {
                if (employee == null)
                {
                    var e = new Employee { EmployeeID = EmployeeID, User = this };
                    if (e.LoadByKey().IsNoDataFound) { e.EmployeeID = EmployeeID; e.Name = Name; }
                    employee = e;
                }
                return employee;
            }
        }
        Employee employee;

        bool Granted(string path) =>
            Grants.Any(g => path == g || path.StartsWith(g + "/", System.StringComparison.Ordinal));

        public bool HasAccess(params string[] path) => Granted(string.Join("/", path));
        public bool HasAccess(IList<string> path) => Granted(string.Join("/", path));
        public bool HaveAccRight(string typePath, string statusPath) => Granted(typePath) && Granted(statusPath);

        /// <summary>The id of the access item for the path (0 when only granted); fails for an unknown path.</summary>
        public int GetAccessId(string[] path, ref Result result)
        {
            string p = string.Join("/", path);
            var item = items.FirstOrDefault(i => i.Value == p);
            result = item.Value != null || Granted(p) ? Result.Success
                : new Result(this, -1, ResultSeverity.Error, "No access item " + p + ".");
            return item.Value != null ? item.Key : result.IsSuccess ? 0 : -1;
        }

        public Result GetAccPath(int accessId, ref string path)
        {
            if (!items.TryGetValue(accessId, out string p))
                return new Result(this, -1, ResultSeverity.Error, "No access item " + accessId + ".");
            path = p;
            return Result.Success;
        }

        public Result GetAccessPath(int accessId, out IList<string> path)
        {
            string p = null;
            Result r = GetAccPath(accessId, ref p);
            path = r.IsSuccess ? p.Split('/').ToList() : null;
            return r;
        }

        public DBProvider GetProvider() => new DBProvider(this);
    }
}
