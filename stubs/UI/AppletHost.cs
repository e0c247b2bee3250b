// Stand-in for the Welririx framework (not available here): the applet host (sessions, windows, starting applets),
// used by the pages and, without a web page, by tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TradeLicense.Tests")]

namespace Welririx.UI.Web
{
    /// <summary>A page of an applet that is open: the browser shows the topmost one as Url?aid=InstanceId.</summary>
    public class AppletWindow
    {
        public VisualApplet Applet { get; }
        public string Url { get; internal set; }
        public bool Modal { get; }
        public string Title { get; }
        /// <summary>InitialLoad has run for this window.</summary>
        public bool Loaded { get; internal set; }
        /// <summary>What the code left on the window's controls (decorated name → state; see Page.Keep).</summary>
        internal readonly Dictionary<string, string> Kept = new Dictionary<string, string>();

        internal AppletWindow(VisualApplet applet, string url, bool modal, string title)
        {
            Applet = applet; Url = url; Modal = modal; Title = title;
        }

        /// <summary>The browser address of the window.</summary>
        public string Href => AppletHost.Resolve(Url) + "?aid=" + HttpUtility.UrlEncode(Applet.VContext.InstanceId);
    }

    /// <summary>One user's applets and windows (kept in the ASP.NET session; in memory without one).</summary>
    public class HostSession
    {
        int next;
        public IAccessUser User { get; set; }
        /// <summary>VContext.Session of every applet of this session.</summary>
        public Hashtable Values { get; } = new Hashtable();
        public List<VisualApplet> Applets { get; } = new List<VisualApplet>();
        public List<AppletWindow> Windows { get; } = new List<AppletWindow>();
        /// <summary>Message boxes of applets that closed before their page showed them.</summary>
        public List<CmdShowMessageBox> Messages { get; } = new List<CmdShowMessageBox>();
        public AppletWindow Topmost => Windows.LastOrDefault();

        public HostSession(IAccessUser user) { User = user; }

        /// <summary>Takes the message boxes no page of theirs will show: of closed applets and of applets (other
        /// than shown) without a window.</summary>
        internal List<CmdShowMessageBox> TakeMessages(VisualApplet shown)
        {
            var list = Messages.ToList();
            Messages.Clear();
            foreach (var a in Applets.Where(x => x != shown && !x.Windows.Any()))
            {
                list.AddRange(a.Commands.OfType<CmdShowMessageBox>());
                a.Commands.RemoveAll(c => c is CmdShowMessageBox);
            }
            return list;
        }
        internal string NewId() => "A" + (++next).ToString(CultureInfo.InvariantCulture);
        public VisualApplet Find(string instanceId) => instanceId == null ? null : Applets.FirstOrDefault(a => a.VContext.InstanceId == instanceId);
    }

    public static class AppletHost
    {
        public const string HomePage = "~/Home.aspx";
        const string SessionKey = "Welririx.HostSession";

        /// <summary>The first user of Access.xml.</summary>
        public static IAccessUser DefaultUser => AccessUser.Users.FirstOrDefault();

        /// <summary>The web session's host session (created on first use); null without a web request.</summary>
        public static HostSession WebSession
        {
            get
            {
                var s = HttpContext.Current?.Session;
                if (s == null) return null;
                if (!(s[SessionKey] is HostSession h)) s[SessionKey] = h = new HostSession(DefaultUser);
                return h;
            }
            set { HttpContext.Current.Session[SessionKey] = value; }
        }

        internal static Result Launch(HostSession host, string moniker, IAccessUser user, VisualApplet parent, EventDelegate callback,
            object[] args, Action<VisualApplet> prepare, out VisualApplet applet)
        {
            applet = null;
            Type t = TypeFinder.ByName(moniker);
            if (t == null || !typeof(VisualApplet).IsAssignableFrom(t))
                return new Result(parent, -1, ResultSeverity.Error, "Unknown applet " + moniker + ".");
            var a = applet = (VisualApplet)Activator.CreateInstance(t);
            a.Host = host;
            a.VContext.InstanceId = host.NewId();
            a.VContext.SourceID = parent?.VContext.SourceID; // the control that raised the event that opened it
            a.CurrentUser = user ?? host.User;
            a.Parent = parent;
            a.ParentDelegate = callback;
            host.Applets.Add(a);
            parent?.Children.Add(a);
            prepare?.Invoke(a);
            a.Enter();
            Result r = a.Begin(args);
            r += a.RunDeferred();
            a.Leave();
            return r;
        }

        /// <summary>"~/X.aspx" as a browser path.</summary>
        internal static string Resolve(string url)
        {
            if (url == null || !url.StartsWith("~")) return url;
            string root = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            return root.TrimEnd('/') + "/" + url.Substring(1).TrimStart('/');
        }
    }

    /// <summary>How values show in a page.</summary>
    internal static class Format
    {
        public static string Text(object v)
        {
            switch (v)
            {
                case null: return "";
                case DateTime d: return d == DateTime.MinValue ? "" : d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm");
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                case Core.IComponent c when !(v is IEnumerable): return Text(c.PrimaryKey);
                default: return v.ToString();
            }
        }
    }
}
