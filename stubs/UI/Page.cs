// Stand-in for the Welririx framework (not available here): the page base that shows an applet's window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A window of an applet (Url?aid=InstanceId). Opened without aid it starts the applet named by
    /// Applet (keys from the query string "key"). Binds the controls, writes posted values into their binds and
    /// VContext.ControlValues, calls the applet method of the clicked button, applies the applet's commands, and
    /// after a post shows the topmost open window (the home page when none is open).</summary>
    public class Page : System.Web.UI.Page, IRequiresSessionState
    {
        /// <summary>Moniker of the applet the page starts when opened without one.</summary>
        public string Applet { get; set; }
        public string HeaderTitle { get; set; }
        public VisualApplet CurrentApplet { get; private set; }
        protected HostSession Host { get; private set; }
        protected AppletWindow Window { get; private set; }
        protected bool Redirected { get; private set; }

        readonly Dictionary<string, Control> named = new Dictionary<string, Control>();
        readonly List<KeyValuePair<string, bool>> messages = new List<KeyValuePair<string, bool>>();
        readonly Dictionary<string, List<string>> validation = new Dictionary<string, List<string>>();
        /// <summary>The state of each control as its markup built it (see Restore).</summary>
        readonly Dictionary<string, string> markup = new Dictionary<string, string>();

        bool IsPost => Request.HttpMethod == "POST";

        /// <summary>No view state: the applet keeps the state, and tab content loaded on demand would not match it.</summary>
        public Page() { EnableViewState = false; }

        #region Lifecycle
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Host = AppletHost.WebSession;
            string path = Request.AppRelativeCurrentExecutionFilePath;
            string aid = Request.QueryString["aid"] ?? Request.Form["aid"];
            var a = Host.Find(aid);
            if (a == null && aid == null && string.IsNullOrEmpty(Applet)) return; // a page of no applet shows its markup
            if (a == null)
            {
                if (!string.IsNullOrEmpty(Applet))
                {
                    try
                    {
                        AppletHost.Launch(Host, Applet, Host.User, null, null, StartArguments(), null, out a);
                        if (a != null && !a.Windows.Any()) Host.Windows.Add(new AppletWindow(a, path, false, HeaderTitle));
                    }
                    catch (Exception ex) { a?.OpenErrorBox(ex); }
                }
                Go(Host.Topmost);
                return;
            }
            Window = a.Windows.LastOrDefault(w => string.Equals(w.Url.TrimStart('~', '/'), path.TrimStart('~', '/'), StringComparison.OrdinalIgnoreCase));
            if (Window == null || Window != Host.Topmost) { Go(Host.Topmost); return; }
            CurrentApplet = a;
            a.VContext.Page = this;
            a.Enter();
            BuildContent();
            LoadContents(this);
            if (!Window.Loaded) Window.Kept.Clear();
            Restore();
        }

        /// <summary>The InitView arguments when the page starts its applet: the query's "key" values.</summary>
        protected virtual object[] StartArguments() => Request.QueryString.GetValues("key")?.Cast<object>().ToArray() ?? new object[0];

        /// <summary>Host pages add their controls here (the applet is attached).</summary>
        protected virtual void BuildContent() { }
        /// <summary>Host pages: after the window's InitialLoad.</summary>
        protected virtual void OnFirstLoad() { }
        /// <summary>Host pages: on later loads of the window (GET).</summary>
        protected virtual void OnShow() { }
        /// <summary>Host pages: a posted "wact" value starting with "!".</summary>
        protected virtual void HostAction(string action) { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Redirected || CurrentApplet == null) return;
            var a = CurrentApplet;
            Register(this);
            ApplySticky();
            Register(this);
            try
            {
                if (IsPost)
                {
                    HandlePost();
                    if (Host.Topmost == Window) { ApplySticky(); FillCurrentTabs(); } // a tab made current (SetCurrentTab) gets filled
                }
                else if (!Window.Loaded)
                {
                    Window.Loaded = true;
                    Report(a, a.RunInitialLoad(), 0);
                    OnFirstLoad();
                    ApplySticky();
                    FillCurrentTabs();
                    a.RunDeferred();
                }
                else OnShow();
            }
            catch (Exception ex) { a.OpenErrorBox(ex); }
            a.Leave();
            if (Host.Topmost != Window) Go(Host.Topmost);
        }

        void HandlePost()
        {
            var a = CurrentApplet;
            a.PostErrors.Clear();
            foreach (var vc in Walk(this).OfType<IValueControl>().ToList())
            {
                if (!vc.Read(Request.Form, out object v)) continue;
                string name = NameOf((Control)vc);
                a.VContext.ControlValues[name] = v;
                if (vc.Bind != null && !(v is string[])) a.WriteBind(vc.Bind, v, name);
            }
            int n = a.Commands.Count;
            string act = Request.Form["wact"];
            if (act != null)
            {
                if (act.StartsWith("!")) HostAction(act.Substring(1));
                else
                {
                    int i = act.IndexOf('|');
                    if (i > 0 && FindControl(act.Substring(0, i)) is IClickable c) c.Click(this, act.Substring(i + 1));
                }
            }
            Report(a, a.RunDeferred(), n);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Redirected || CurrentApplet == null) return;
            var a = CurrentApplet;
            Register(this);
            foreach (var g in Walk(this).OfType<Grid>()) if (g.State.Source != null) g.State.Refresh(true);
            ApplySticky();
            foreach (var c in a.Commands.Where(c => c.Key == null).ToList()) c.Apply(this);
            a.Commands.Clear();
            foreach (var m in Host.TakeMessages(a)) m.Apply(this);
            foreach (var vc in Walk(this).OfType<IValueControl>())
            {
                string name = NameOf((Control)vc);
                bool bound = a.IsBound(vc.Bind) && !a.PostErrors.ContainsKey(name);
                vc.Show(bound ? a.ReadBind(vc.Bind) : a.VContext.ControlValues[name]);
                if (bound && !(vc is SearchRange)) a.VContext.ControlValues[name] = vc is CheckBox cb ? (object)cb.Checked : vc is EditBox eb ? eb.Text : ((HTMLComments)vc).Text;
            }
            string title = HeaderTitle ?? Window?.Title ?? a.GetType().Name;
            if (Header != null && title != null) Title = title;
            var sb = new StringBuilder("<input type=\"hidden\" name=\"aid\" value=\"" + HttpUtility.HtmlAttributeEncode(a.VContext.InstanceId) + "\"/>");
            sb.Append("<div class=\"head\"><a href=\"" + AppletHost.Resolve(AppletHost.HomePage) + "\">Home</a> | <b>" + Html.Enc(title) + "</b></div>");
            foreach (var m in messages)
                sb.Append("<div class=\"msg\" style=\"color:" + (m.Value ? "red" : "green") + "\">" + Html.Enc(m.Key).Replace("\n", "<br/>") + "</div>");
            (Form ?? (Control)this).Controls.AddAt(0, new LiteralControl(sb.ToString()));
        }

        /// <summary>
        /// After a redirect made by Go nothing is rendered, where System.Web.UI.Page would always
        /// render its controls; otherwise the base rendering runs as usual.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) { if (!Redirected) base.Render(writer); }

        protected override void OnUnload(EventArgs e)
        {
            if (CurrentApplet != null && Window != null) Keep();
            if (CurrentApplet?.VContext.Page == this) CurrentApplet.VContext.Page = null;
            base.OnUnload(e);
        }

        void Go(AppletWindow w)
        {
            Redirected = true;
            Response.Redirect(w == null ? AppletHost.Resolve(AppletHost.HomePage) : w.Href, false);
            Context.ApplicationInstance?.CompleteRequest();
        }
        #endregion

        #region Actions
        void Report(VisualApplet a, Result r, int commandsBefore)
        {
            if (r != null && r.HasFailed && r.Description.Length > 0 && !a.Commands.Skip(commandsBefore).Any(c => c is CmdShowMessageBox || c is CmdSetValidationMsg))
                a.OpenMessageBox(r.Description, CmdShowMessageBox.MessageBoxType.Error);
        }

        internal void Run(string sourceId, string method, object[] args) => Run(CurrentApplet, sourceId, method, args);

        void Run(VisualApplet a, string sourceId, string method, object[] args)
        {
            a.VContext.SourceID = sourceId;
            if (string.IsNullOrEmpty(method)) return;
            int n = a.Commands.Count;
            Report(a, a.CallByName(method, args), n);
        }

        internal void ClickTab(TabPage tab)
        {
            string pane = NameOf(tab.Parent);
            var a = Host.Find(tab.AppletId) ?? CurrentApplet;
            a.CurrentTabs[pane] = tab.ID;
            if (a.HasMethod(tab.Method)) Run(a, pane, tab.Method, new object[] { tab.ID });
        }

        /// <summary>On a window's first load a current tab with no content is clicked.</summary>
        void FillCurrentTabs()
        {
            foreach (var pane in Walk(this).OfType<TabPane>().ToList())
            {
                var cur = pane.Current;
                if (cur != null && !CurrentApplet.Contents.ContainsKey(NameOf(pane) + "$" + cur.ID) && !cur.Controls.OfType<Control>().Any(c => !(c is LiteralControl)))
                    ClickTab(cur);
            }
        }

        internal void RunDelete(string gridName, GridState state, string bind)
        {
            var a = CurrentApplet;
            a.VContext.SourceID = gridName;
            int n = a.Commands.Count;
            Report(a, a.RunDeleteGridRows(state, bind), n);
            state.Refresh(true);
        }

        /// <summary>Opens the zoom applet as a child with the value; when it closes, a grid bound to a collection
        /// property reloads that collection.</summary>
        internal void RunZoom(string gridName, string moniker, object value, object[] keys, GridState state, string bind)
        {
            var a = CurrentApplet;
            a.VContext.SourceID = gridName;
            int n = a.Commands.Count;
            EventDelegate refresh = v =>
            {
                if (bind != null && bind.Contains(".") && a.ReadBind(bind) is Core.Business.IOwnedCollection oc) oc.Load();
                return state.Refresh(true);
            };
            Report(a, AppletHost.Launch(Host, moniker, a.CurrentUser, a, refresh, new[] { value }, c => c.ZoomKeys = keys, out _), n);
        }
        #endregion

        #region Controls
        internal static IEnumerable<Control> Walk(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (var d in Walk(c)) yield return d;
            }
        }

        internal static Control Descendant(Control root, string id) => id == null ? null : Walk(root).FirstOrDefault(c => c.ID == id);

        /// <summary>The decorated name of a control (its UniqueID with '_').</summary>
        internal string NameOf(Control c) => c.UniqueID.Replace('$', '_');

        /// <summary>A control by decorated name, by a name ending in "_" + id, or by id.</summary>
        internal Control Find(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            if (named.TryGetValue(id, out Control c)) return c;
            return named.FirstOrDefault(p => p.Key.EndsWith("_" + id)).Value ?? named.Values.FirstOrDefault(x => x.ID == id);
        }

        void Register(Control root)
        {
            var a = CurrentApplet;
            foreach (Control c in Walk(root).ToList())
            {
                if (string.IsNullOrEmpty(c.ID) || c is GridColumn) continue;
                string name = NameOf(c);
                named[name] = c;
                var vc = c as IValueControl;
                a.Registry[name] = new ControlInfo
                {
                    Name = name, Bind = vc?.Bind ?? (c as Grid)?.Bind, Kind = c.GetType().Name,
                    Disabled = (c as EditBox)?.Enabled == false, CheckedValue = (c as CheckBox)?.CheckedValue
                };
                if (c is Grid g)
                {
                    if (!(a.VContext.ControlValues[name] is GridState gs)) a.VContext.ControlValues[name] = gs = g.NewState();
                    g.State = gs;
                    if (!string.IsNullOrEmpty(g.Bind))
                    {
                        bool fresh = gs.Source == null;
                        string b = g.Bind;
                        gs.Source = () => a.ReadBind(b);
                        if (fresh) gs.Refresh(true);
                    }
                }
                else if (vc != null && !a.VContext.ControlValues.ContainsKey(name))
                    a.VContext.ControlValues[name] = vc is CheckBox cb ? (object)cb.Checked : vc is SearchRange ? new[] { "", "" }
                        : a.IsBound(vc.Bind) ? Format.Text(a.ReadBind(vc.Bind)) : (object)(c as EditBox)?.Text ?? (c as HTMLComments)?.Text;
            }
        }

        void LoadContents(Control root)
        {
            var a = CurrentApplet;
            foreach (Control c in Walk(root).ToList())
            {
                string key = c is TabPage && c.Parent is TabPane ? NameOf(c.Parent) + "$" + c.ID : c is UserControlContainer ? NameOf(c) : null;
                if (key != null && a.Contents.TryGetValue(key, out string ascx)) LoadContents(LoadUserControl(c, ascx));
            }
        }

        Control LoadUserControl(Control container, string ascx)
        {
            container.Controls.Clear();
            var uc = LoadControl(ascx);
            uc.ID = container.ID + "_c";
            container.Controls.Add(uc);
            return uc;
        }

        internal Result LoadTab(string paneName, string tabId, string ascx)
        {
            var pane = Find(paneName) as TabPane;
            var page = pane == null ? null : Descendant(pane, tabId) as TabPage;
            if (page == null) return Result.Success;
            var uc = LoadUserControl(page, ascx);
            LoadContents(uc);
            Register(uc);
            Restore();
            return CurrentApplet.RunInitialLoad(tabId);
        }

        internal Result LoadContainer(string name, string ascx)
        {
            if (!(Find(name) is UserControlContainer ucc)) return Result.Success;
            var uc = LoadUserControl(ucc, ascx);
            LoadContents(uc);
            Register(uc);
            Restore();
            return Result.Success;
        }

        /// <summary>As view state does: a control first seen in this request notes its markup state, then takes
        /// the state that the code left on it in an earlier request of the window.</summary>
        void Restore()
        {
            foreach (var p in OwnStates(this, new List<KeyValuePair<Control, string>>()))
            {
                string name = NameOf(p.Key);
                if (markup.ContainsKey(name)) continue;
                markup[name] = p.Value;
                if (Window.Kept.TryGetValue(name, out string s))
                {
                    string[] v = s.Split('|');
                    p.Key.Visible = v[0] == "True";
                    if (p.Key is WebControl w) w.Enabled = v[1] == "True";
                    if (p.Key is TextBox t) t.ReadOnly = v[2] == "True";
                }
            }
        }

        /// <summary>Keeps for the window's later requests the state of each control that differs from its markup.</summary>
        void Keep()
        {
            foreach (var p in OwnStates(this, new List<KeyValuePair<Control, string>>()))
            {
                string name = NameOf(p.Key);
                if (markup.TryGetValue(name, out string m) && m != p.Value) Window.Kept[name] = p.Value;
                else Window.Kept.Remove(name);
            }
        }

        /// <summary>The controls with an ID under root and their own Visible (not their parents'), Enabled, ReadOnly.</summary>
        static List<KeyValuePair<Control, string>> OwnStates(Control root, List<KeyValuePair<Control, string>> list)
        {
            foreach (Control c in root.Controls)
            {
                bool visible = c.Visible;
                if (!string.IsNullOrEmpty(c.ID)) list.Add(new KeyValuePair<Control, string>(c, visible + "|" + (c as WebControl)?.Enabled + "|" + (c as TextBox)?.ReadOnly));
                if (!visible) c.Visible = true;
                OwnStates(c, list);
                if (!visible) c.Visible = false;
            }
            return list;
        }

        void ApplySticky() { foreach (var c in CurrentApplet.Sticky.ToList()) c.Apply(this); }
        #endregion

        #region Messages
        internal void AddMessage(string text, bool error) => messages.Add(new KeyValuePair<string, bool>(text, error));

        internal void AddValidation(string id, string message)
        {
            var c = Find(id);
            if (c == null) { AddMessage((id == null ? "" : id + ": ") + message, true); return; }
            string name = NameOf(c);
            if (!validation.TryGetValue(name, out var list)) validation[name] = list = new List<string>();
            list.Add(message);
        }

        internal void RenderValidation(HtmlTextWriter w, Control c)
        {
            if (validation.TryGetValue(NameOf(c), out var list))
                foreach (string m in list) w.Write(" <span class=\"valmsg\" style=\"color:red\">" + Html.Enc(m) + "</span>");
        }
        #endregion
    }
}
