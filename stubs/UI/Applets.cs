// Stand-in for the Welririx framework (not available here): the applet bases and their services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using WebPage = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] values);
}

namespace Welririx.UI.Web.Components
{
    /// <summary>An applet that fills the host's to-do list page.</summary>
    public interface IToDoList
    {
        Result InitializeToDoListGrid(Grid grid, IAccessUser user, System.Collections.Specialized.StringDictionary parameters);
        Result UpdateToDoListGrid(string gridId, GridState state, IAccessUser user, System.Collections.Specialized.StringDictionary parameters);
        Result SetToDoListGridId(string gridId);
        Result PopulateToDoListActionCommands(MenuCommandCollection commands);
        Result OnValidate();
    }
}

namespace Welririx.UI
{
    internal static class UINamespace { }
}

namespace Welririx.UI.Web.Custom
{
    internal static class CustomNamespace { }
}

namespace Welririx.UI.Web
{
    public enum PageValidationMode { None, Ignore }

    /// <summary>A handle to an open child applet.</summary>
    public class VisualDelegate
    {
        public VisualApplet Applet { get; }
        internal VisualDelegate(VisualApplet applet) { Applet = applet; }
    }

    /// <summary>Page extensions: the user controls (.ascx paths) a page loads as add-ons.</summary>
    public class AgencyPageExtensionColl : List<string> { }

    public static class ServerControlUtils
    {
        public static Result AddPageExtensionCollection(AgencyPageExtensionColl pec, string pageName, Control container)
        {
            if (pec != null && container?.Page != null)
                foreach (string src in pec) container.Controls.Add(container.Page.LoadControl(src));
            return Result.Success;
        }
    }

    public class BusObjPageItem
    {
        public string Page { get; }
        public string Namespace { get; }
        public string ComponentId { get; }
        public BusObjPageItem(string page, string ns, string compId) { Page = page; Namespace = ns; ComponentId = compId; }
    }

    public class BusObjPageCollection : List<BusObjPageItem> { }

    /// <summary>What the host knows of a control of one of the applet's pages.</summary>
    public class ControlInfo
    {
        public string Name, Bind, Kind, CheckedValue;
        public bool Disabled;
    }

    /// <summary>The applet's Page: commands for the page (queued on the applet, shown when its page renders).</summary>
    public class AppletPage
    {
        readonly VisualApplet applet;
        internal AppletPage(VisualApplet applet) { this.applet = applet; }
        public System.Web.UI.Page WebPage => applet.VContext.Page;

        public Result AddCommand(CmdBase command)
        {
            applet.Commands.Add(command);
            if (command.Key != null)
            {
                applet.Sticky.RemoveAll(c => c.Key == command.Key);
                applet.Sticky.Add(command);
            }
            return Result.Success;
        }
    }

    public class VisualApplet
    {
        readonly Dictionary<string, object> state = new Dictionary<string, object>();
        internal readonly List<Func<Result>> Deferred = new List<Func<Result>>();
        internal readonly List<CmdBase> Sticky = new List<CmdBase>();
        /// <summary>Loaded content of tabs ("pane$tab") and swap containers (decorated name) → .ascx.</summary>
        internal readonly Dictionary<string, string> Contents = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> CurrentTabs = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> PostErrors = new Dictionary<string, string>();
        internal object[] ZoomKeys;
        internal bool Closed;

        public VisualApplet()
        {
            VContext = new Context(this);
            Page = new AppletPage(this);
            CompList = new CompList();
        }

        #region Host relations
        public HostSession Host { get; internal set; }
        public VisualApplet Parent { get; internal set; }
        public List<VisualApplet> Children { get; } = new List<VisualApplet>();
        /// <summary>Commands queued since the applet's page last rendered.</summary>
        public List<CmdBase> Commands { get; } = new List<CmdBase>();
        /// <summary>Controls of the applet's pages by decorated name.</summary>
        public Dictionary<string, ControlInfo> Registry { get; } = new Dictionary<string, ControlInfo>();
        public IEnumerable<AppletWindow> Windows => Host == null ? Enumerable.Empty<AppletWindow>() : Host.Windows.Where(w => w.Applet == this);
        #endregion

        #region Properties
        public Context VContext { get; }
        protected Context Context => VContext;
        public AppletPage Page { get; }
        public CompList CompList { get; }
        IAccessUser user;
        public IAccessUser CurrentUser { get => user; internal set { user = value; CompList.User = value; } }
        public string PagePath => "~";
        public PageValidationMode PageValidationMode { get; set; }
        public bool PerformToWindow { get; set; } = true;
        public bool IsClean { get; set; }
        public bool InViewPage => VContext.Page != null;
        public EventDelegate ParentDelegate { get; internal set; }
        protected virtual string PageUrl => null;
        #endregion

        #region Lifecycle (virtual)
        public virtual Result InitView() => Result.Success;
        public virtual Result InitView(object key) => Result.Success;
        protected virtual Result InitialLoad() => Result.Success;
        protected virtual Result InitialLoad(string id) => Result.Success;
        protected virtual Result SetDefaultValues() => Result.Success;
        protected virtual void CleanUpStateSettings() { }
        protected virtual void SaveStateSettings() { }
        protected virtual void SaveStateSettings(bool final) { SaveStateSettings(); }
        protected virtual Result RetrieveStateSettings() => Result.Success;
        public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection coll)
        {
            coll = new BusObjPageCollection();
            return Result.Success;
        }

        internal Result Begin(object[] args)
        {
            Result r = SetDefaultValues();
            if (r.IsSuccess) r += DispatchInitView(args);
            return r;
        }
        internal Result RunInitialLoad() => InitialLoad();
        internal Result RunInitialLoad(string id) => InitialLoad(id);
        internal void Enter() => RetrieveStateSettings();
        internal void Leave() => SaveStateSettings(false);

        /// <summary>Runs the method calls deferred by CloseModalView(method, args).</summary>
        internal Result RunDeferred()
        {
            Result r = Result.Success;
            while (Deferred.Count > 0)
            {
                var d = Deferred[0];
                Deferred.RemoveAt(0);
                r += d();
            }
            return r;
        }

        /// <summary>InitView by the runtime arguments (see CallFitting), most derived declaration first.</summary>
        internal Result DispatchInitView(object[] args)
        {
            if (args == null || args.Length == 0) return InitView();
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
                if (CallFitting(t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m.Name == "InitView").ToList(), args) is Result r) return r;
            return InitView(args.Length == 1 ? args[0] : args);
        }

        /// <summary>Calls the public method called name as a posted button would, fitting the arguments.</summary>
        internal Result CallByName(string name, object[] args)
        {
            args = args ?? new object[0];
            var ms = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToList();
            if (ms.Count == 0) return new Result(this, -1, ResultSeverity.Error, GetType().Name + " has no method " + name + ".");
            if (CallFitting(ms, args) is Result r) return r;
            var m2 = ms.OrderBy(m => m.GetParameters().Length).First();
            var ps = m2.GetParameters();
            var fit = ps.Select((p, i) => i < args.Length ? Fit(args[i], p.ParameterType) : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray();
            return Call(m2, fit);
        }

        /// <summary>Calls the overload of ms taking the arguments one by one (exact types preferred), else one taking
        /// them packed as object[]; null when none fits.</summary>
        Result CallFitting(List<MethodInfo> ms, object[] args)
        {
            var m1 = Best(ms.Where(m => m.GetParameters().Length == args.Length), args, out object[] conv);
            if (m1 != null) return Call(m1, conv);
            var packed = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object[]));
            return packed == null ? null : Call(packed, new object[] { args });
        }

        internal bool HasMethod(string name) => name != null && GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Any(m => m.Name == name);

        static MethodInfo Best(IEnumerable<MethodInfo> ms, object[] args, out object[] conv)
        {
            MethodInfo best = null; int bestScore = -1; conv = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                int score = 0; var c = new object[args.Length];
                for (int i = 0; i < args.Length && score >= 0; i++)
                {
                    Type pt = ps[i].ParameterType; object a = args[i];
                    if (a != null && a.GetType() == pt) { score += 2; c[i] = a; }
                    else if (a == null ? !pt.IsValueType : pt.IsInstanceOfType(a)) { score += 1; c[i] = a; }
                    else if (a is string && (c[i] = Fit(a, pt)) != null) { }
                    else score = -1;
                }
                if (score > bestScore) { best = m; bestScore = score; conv = c; }
            }
            return best;
        }

        /// <summary>The argument as parameter type t (a string parsed); null when it does not fit.</summary>
        static object Fit(object a, Type t)
        {
            if (a == null || t.IsInstanceOfType(a)) return a;
            try { return a is string s ? ComponentMeta.ConvertTo(s, t) : Convert.ChangeType(a, t); } catch { return null; }
        }

        Result Call(MethodInfo m, object[] args)
        {
            try { return m.Invoke(this, args) as Result ?? Result.Success; }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
        #endregion

        #region State
        public object GetStateValue(string key) => key != null && state.TryGetValue(key, out object v) ? v : null;
        public Result SaveStateValue(string key, object value) { state[key] = value; return Result.Success; }
        public Result ClearStateValue(string key) { if (key != null) state.Remove(key); return Result.Success; }
        #endregion

        #region Components
        public object NewComponent(string moniker) => ServerApplication.NewComponent(moniker, null, CurrentUser);
        public object NewComponent(string moniker, IAccessUser user) => ServerApplication.NewComponent(moniker, null, user);
        public T NewComponent<T>() => ServerApplication.NewComponent<T>(CurrentUser);

        /// <summary>The object a bind path leads to: CompList id, then properties.</summary>
        internal object ReadBind(string bind)
        {
            if (string.IsNullOrEmpty(bind)) return null;
            string[] seg = bind.Split('.');
            object o = CompList.GetById<object>(seg[0]);
            return o == null ? null : seg.Length == 1 ? o : BusinessComponent.Evaluate(o, seg.Skip(1));
        }

        internal bool IsBound(string bind) => !string.IsNullOrEmpty(bind) && bind.Contains(".") && CompList.GetById<object>(bind.Split('.')[0]) != null;

        /// <summary>Writes a posted value into the property a bind names (when it changed).</summary>
        internal void WriteBind(string bind, object value, string controlName)
        {
            if (!IsBound(bind)) return;
            string[] seg = bind.Split('.');
            object target = seg.Length == 2 ? CompList.GetById<object>(seg[0]) : ReadOwner(bind);
            PropertyInfo p = target == null ? null : Prop(target, seg[seg.Length - 1]);
            if (p == null) return;
            object cur = p.GetValue(target);
            if (Format.Text(cur).Trim() == Format.Text(value).Trim()) return;
            try
            {
                // A key typed into a referenced component (a code box) loads that record.
                if (cur is IComponent c) { c.PrimaryKey = value; c.LoadByKey(); }
                else if (p.GetSetMethod(true) != null)
                {
                    p.SetValue(target, ComponentMeta.ConvertTo(value, p.PropertyType));
                    if (seg.Length > 2 && target is BusinessComponent bc && bc.Meta.Key == p) bc.LoadByKey();
                }
            }
            catch (Exception) { if (controlName != null) PostErrors[controlName] = "'" + value + "' is not a valid value."; }
        }

        object ReadOwner(string bind)
        {
            string[] seg = bind.Split('.');
            object o = CompList.GetById<object>(seg[0]);
            for (int i = 1; i < seg.Length - 1 && o != null; i++) { var p = Prop(o, seg[i]); o = p?.GetValue(o); }
            return o;
        }

        internal static PropertyInfo Prop(object o, string name)
        {
            if (o is BusinessComponent bc && bc.Meta.ByName.TryGetValue(name, out PropertyInfo p)) return p;
            return o.GetType().GetProperty(name);
        }
        #endregion

        #region Windows and other applets
        AppletWindow TopModal() => Windows.LastOrDefault(w => w.Modal);

        Result Open(string url, bool modal, string title)
        {
            var win = modal ? null : Windows.FirstOrDefault(x => !x.Modal);
            if (win == null) Host.Windows.Add(new AppletWindow(this, url, modal, title));
            else if (!string.Equals(win.Url, url, StringComparison.OrdinalIgnoreCase)) { win.Url = url; win.Loaded = false; }
            return Result.Success;
        }

        public Result OpenWindow(string url, int width, int height) => Open(url, false, null);
        public Result SetViewPage(string url) => Open(url, false, null);
        public Result OpenModalWindow(string url, int width, int height, string title) => Open(url, true, title);

        Result RemoveModal()
        {
            Host.Windows.Remove(TopModal());
            return Result.Success;
        }

        /// <summary>Closes the modal, or the applet when no modal is open.</summary>
        public Result CloseModalView() => TopModal() == null ? CloseView() : RemoveModal();

        /// <summary>Closes the modal, or the applet (with the value) when no modal is open.</summary>
        public Result CloseModalView(bool value) => TopModal() == null ? CloseView(value) : RemoveModal();

        /// <summary>Closes the modal; calls the method on this applet once the current handler has returned.</summary>
        public Result CloseModalView(string method, params object[] args)
        {
            if (TopModal() != null) RemoveModal();
            Deferred.Add(() => CallByName(method, args));
            return Result.Success;
        }

        public Result CloseView(params object[] values) => End(values);

        /// <summary>The bool says whether to close; it is not handed to the parent.</summary>
        public Result CloseView(bool close, params object[] values) => close ? End(values) : CallParent(values);

        Result End(object[] values)
        {
            Close();
            return CallParent(values);
        }

        Result CallParent(object[] values)
        {
            if (ParentDelegate == null) return Result.Success;
            var p = Parent;
            p?.Enter();
            Result r = ParentDelegate(values ?? new object[0]);
            if (p != null) { p.RunDeferred(); p.Leave(); }
            return r ?? Result.Success;
        }

        /// <summary>Ends the applet: its windows and open children close, its state is cleaned up.</summary>
        internal void Close()
        {
            if (Closed) return;
            Closed = true;
            foreach (var c in Children.ToList()) c.Close();
            Host?.Windows.RemoveAll(w => w.Applet == this);
            SaveStateSettings(true);
            CleanUpStateSettings();
            Host?.Messages.AddRange(Commands.OfType<CmdShowMessageBox>());
            Host?.Applets.Remove(this);
            Parent?.Children.Remove(this);
            VContext.Page = null;
        }

        public Result ReturnToHomePage()
        {
            Host.Windows.Clear();
            return Result.Success;
        }

        public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
        {
            SaveStateValue("_SystemPopupSource", VContext.SourceID);
            return AppletHost.Launch(Host, moniker, CurrentUser, this, callback, args, null, out _);
        }

        public Result CallChildApplet(VisualDelegate child, string method)
        {
            if (child?.Applet == null) return Result.Success;
            var a = child.Applet;
            a.Enter();
            Result r = a.CallByName(method, null);
            a.RunDeferred();
            a.Leave();
            return r;
        }

        public VisualDelegate FindChild(string moniker)
        {
            var c = Children.FirstOrDefault(x => !x.Closed && x.GetType().FullName == moniker);
            return c == null ? null : new VisualDelegate(c);
        }

        public Result CallParentDelegate(string method)
        {
            if (Parent == null || !Parent.HasMethod(method)) return Result.Success;
            return CallChildApplet(new VisualDelegate(Parent), method);
        }

        /// <summary>The default popup callback: writes the returned value (a grid's selected keys) into the
        /// control that opened the popup.</summary>
        public Result SystemPopupClosed(params object[] values)
        {
            string source = GetStateValue("_SystemPopupSource") as string;
            if (source == null || values == null || values.Length == 0 || values[0] == null) return Result.Success;
            string text = values[0] is GridState g ? string.Join(",", g.SelectedKeys.Select(Converter.CastToString)) : values[0].ToString();
            return SetControlValue(source, text);
        }
        #endregion

        #region Messages
        public Result OpenMessageBox(string message) => OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.OkOnly);
        public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type) => Page.AddCommand(new CmdShowMessageBox(message, type));

        public Result OpenErrorBox(Exception e)
        {
            Page.AddCommand(new CmdShowMessageBox(e.GetType().Name + ": " + e.Message, CmdShowMessageBox.MessageBoxType.Error));
            return new Result(-1, ResultSeverity.Error, e.Message, e);
        }

        public string LoadLocalString(string key)
        {
            string s = key;
            ServerApplication.Strings.LoadLocalString(ref s, this, key);
            return s;
        }

        public string LoadLocalString(string key, params string[] args)
        {
            string s = key;
            ServerApplication.Strings.LoadLocalString(ref s, this, key, args);
            return s;
        }

        public Result LoadLocalString(ref string text, string key, params string[] args) =>
            ServerApplication.Strings.LoadLocalString(ref text, this, key, args);
        #endregion

        #region Controls and their values
        WebPage LivePage => VContext.Page as WebPage;

        public Control FindControl(string id) => LivePage?.Find(id);
        public T FindControl<T>(string id) where T : Control => FindControl(id) as T;

        /// <summary>The decorated name of the control with this id (or name), null when the applet has none.</summary>
        public string GetDecoratedName(string id)
        {
            if (id == null) return null;
            if (Registry.ContainsKey(id) || VContext.ControlValues.ContainsKey(id)) return id;
            return Registry.Keys.Concat(VContext.ControlValues.Keys.OfType<string>()).FirstOrDefault(k => k.EndsWith("_" + id));
        }

        string KeyContaining(string part)
        {
            if (part == null) return null;
            var keys = VContext.ControlValues.Keys.OfType<string>().ToList();
            return keys.FirstOrDefault(k => k == part) ?? keys.FirstOrDefault(k => k.EndsWith(part)) ?? keys.FirstOrDefault(k => k.Contains(part));
        }

        public object GetControlValue(string name)
        {
            if (name == null) return null;
            string key = VContext.ControlValues.ContainsKey(name) ? name : GetDecoratedName(name);
            return key == null ? null : VContext.ControlValues[key];
        }

        public object GetControlValueContaining(string part) { string k = KeyContaining(part); return k == null ? null : VContext.ControlValues[k]; }
        public object GetControlValContaining(string part) => GetControlValueContaining(part);
        public T GetControlValueContaining<T>(string part) => GetControlValueContaining(part) is T t ? t : default(T);
        public T GetControlValContaining<T>(string part) => GetControlValueContaining<T>(part);

        public Result SetControlValue(string name, object value)
        {
            if (name == null) return Result.Success;
            string key = GetDecoratedName(name) ?? name;
            VContext.ControlValues[key] = value;
            if (Registry.TryGetValue(key, out ControlInfo ci) && ci.Bind != null && !(value is GridState)) WriteBind(ci.Bind, value, key);
            return Result.Success;
        }

        public Result SetControlValueContaining(string part, string value) => SetControlValue(KeyContaining(part) ?? GetDecoratedName(part) ?? part, value);

        public Result SetControlAttribute(string id, string attribute, bool value) => Page.AddCommand(new CmdSetControlAttribute(id, attribute, value));
        public Result SetValidationMessage(string id, string message) => Page.AddCommand(new CmdSetValidationMsg(id, message));
        public Result ShowControl(string id, bool show) => Page.AddCommand(new CmdSetControlAttribute(id, "Visible", show));

        /// <summary>Checks the values posted last (conversion errors); shows the messages.</summary>
        public bool ValidatePageControls()
        {
            foreach (var e in PostErrors) SetValidationMessage(e.Key, e.Value);
            return PostErrors.Count == 0;
        }
        #endregion

        #region Tabs and views
        /// <summary>Loads the .ascx into the tab (kept for later requests); the shown tab stays (SetCurrentTab and
        /// a click on a tab change it).</summary>
        public Result FillTab(string paneId, string tabId, string ascx) => Fill(paneId, tabId, ascx, false);

        internal Result Fill(string paneId, string tabId, string ascx, bool select)
        {
            string pane = GetDecoratedName(paneId) ?? paneId ?? "";
            Contents[pane + "$" + tabId] = ascx;
            if (select) CurrentTabs[pane] = tabId;
            return LivePage?.LoadTab(pane, tabId, ascx) ?? Result.Success;
        }

        public Result SetCurrentTab(string paneId, string tabId)
        {
            CurrentTabs[GetDecoratedName(paneId) ?? paneId ?? ""] = tabId;
            return Result.Success;
        }

        public Result SwapView(string containerId, string ascx, out CmdSwapView command)
        {
            string name = GetDecoratedName(containerId) ?? containerId;
            Contents[name] = ascx;
            command = new CmdSwapView(containerId, ascx);
            return LivePage?.LoadContainer(name, ascx) ?? Result.Success;
        }
        #endregion

        #region Grids
        /// <summary>Deletes gs.DeletedKeys from the collection compID (a CompList id or bind path) names.</summary>
        protected virtual Result DeleteGridRows(GridState gs, string compID)
        {
            if (!(ReadBind(compID) is IEnumerable coll)) return new Result(this, -1, ResultSeverity.Error, "No collection " + compID + ".");
            Result r = Result.Success;
            var keys = new HashSet<string>(gs.DeletedKeys.Select(Converter.CastToString));
            foreach (var item in coll.OfType<BusinessComponent>().Where(c => keys.Contains(Converter.CastToString(c.PrimaryKey))).ToList())
                r += item.Delete();
            if (coll is IOwnedCollection oc) r += oc.Load();
            return r;
        }

        internal Result RunDeleteGridRows(GridState gs, string compID) => DeleteGridRows(gs, compID);

        public Result UpdateGridStates()
        {
            Result r = Result.Success;
            foreach (var gs in VContext.ControlValues.Values.OfType<GridState>().ToList()) r += gs.Refresh(true);
            return r;
        }
        #endregion
    }

    public class ChildVisualApplet : VisualApplet { }

    /// <summary>An applet shown inside a host page (the calendar).</summary>
    public class ContainedVisualApplet : VisualApplet { }

    /// <summary>Shows one record at a time; Next/Previous walk the keys of the grid it was opened from.</summary>
    public class InfoViewerApplet : ChildVisualApplet
    {
        public virtual Result InitInfoViewer(object key, string compId)
        {
            SaveStateValue("InfoViewerInitVal", key);
            SaveStateValue("InfoViewerComponentName", compId);
            return Result.Success;
        }

        /// <summary>Enables the viewer's disabled boxes (Enabled="false" in the markup) for editing.</summary>
        public virtual Result InfoEditButtonClicked(string editId)
        {
            Result r = Result.Success;
            foreach (var ci in Registry.Values.Where(c => c.Disabled)) r += Page.AddCommand(new CmdSetControlAttribute(ci.Name, "Enabled", true));
            return r;
        }

        public virtual Result InfoNextButtonClicked(object val, bool windowClosed) => MoveTo(val);
        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) => MoveTo(val);

        /// <summary>Button methods of the viewer pages (Method="InfoNext", "InfoPrevious", "InfoEdit").</summary>
        public Result InfoNext() => Step(1);
        public Result InfoPrevious() => Step(-1);
        public Result InfoEdit() => InfoEditButtonClicked(VContext.SourceID);

        object[] NavigationKeys()
        {
            if (ZoomKeys != null) return ZoomKeys;
            var gs = GetControlValue(GetStateValue("InfoViewerGridName") as string) as GridState;
            return gs?.Rows.Select(r => r.Key).ToArray();
        }

        Result Step(int direction)
        {
            var keys = NavigationKeys() ?? new object[0];
            string cur = Converter.CastToString(GetStateValue("InfoViewerCurrentKey") ?? GetStateValue("InfoViewerInitVal"));
            int i = Array.FindIndex(keys, k => Converter.CastToString(k) == cur) + direction;
            if (i < 0 || i >= keys.Length) return OpenMessageBox(direction > 0 ? "This is the last record." : "This is the first record.");
            return direction > 0 ? InfoNextButtonClicked(keys[i], false) : InfoPreviousButtonClicked(keys[i], false);
        }

        Result MoveTo(object val)
        {
            Result r = Result.Success;
            if (val == null || Converter.CastToString(val).Length == 0) return r;
            SaveStateValue("InfoViewerCurrentKey", val);
            IComponent comp = CompList.GetByID(GetStateValue("InfoViewerComponentName") as string);
            if (comp != null)
            {
                comp.PrimaryKey = val;
                r = comp.LoadByKey();
            }
            UpdateGridStates();
            return r;
        }

        public Result DefaultSaveRule()
        {
            IsClean = true;
            return Page.AddCommand(new CmdUpdateRecordSuccess());
        }

        protected object UnwrapArray(object o) => o is object[] a && a.Length == 1 ? a[0] : o;
    }
}
