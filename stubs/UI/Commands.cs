// Stand-in for the Welririx framework (not available here): the commands an applet sends to its page.
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A command for the applet's page. Commands with a Key keep applying on every render of the
    /// applet's pages (the last one of a key wins); the others show once.</summary>
    public class CmdBase
    {
        internal virtual string Key => null;
        internal virtual void Apply(Page page) { }
    }

    public class CmdSetInternalButtonDisabled : CmdBase
    {
        public string NavigationBarId { get; }
        public string ButtonId { get; }
        public bool Disabled { get; }
        public CmdSetInternalButtonDisabled(string buttonId, bool disabled) : this(null, buttonId, disabled) { }
        public CmdSetInternalButtonDisabled(string navBarId, string buttonId, bool disabled) { NavigationBarId = navBarId; ButtonId = buttonId; Disabled = disabled; }
        internal override string Key => "btn|" + NavigationBarId + "|" + ButtonId;
        internal override void Apply(Page page)
        {
            var bar = page.Find(NavigationBarId);
            if ((bar == null ? page.Find(ButtonId) : Page.Descendant(bar, ButtonId) ?? page.Find(ButtonId)) is WebControl b) b.Enabled = !Disabled;
        }
    }

    public class CmdSetValidationMsg : CmdBase
    {
        public string ControlId { get; }
        public string Message { get; }
        public CmdSetValidationMsg(string controlId, string message) { ControlId = controlId; Message = message; }
        internal override void Apply(Page page) => page.AddValidation(ControlId, Message);
    }

    public class CmdShowTab : CmdBase
    {
        public string PaneId { get; }
        public string TabId { get; }
        public bool Show { get; }
        public CmdShowTab(string paneId, string tabId, bool show) { PaneId = paneId; TabId = tabId; Show = show; }
        internal override string Key => "tab|" + PaneId + "|" + TabId;
        internal override void Apply(Page page)
        {
            var pane = page.Find(PaneId);
            var tab = (pane == null ? null : Page.Descendant(pane, TabId)) ?? page.Find(TabId) as TabPage;
            if (tab != null) tab.Visible = Show;
        }
    }

    /// <summary>Sets a bool property of the control (Visible, ReadOnly, CanView...) when it has one;
    /// "X_Outer" names the wrapper of control X.</summary>
    public class CmdSetControlAttribute : CmdBase
    {
        public string ControlId { get; }
        public string Attribute { get; }
        public bool Value { get; }
        public CmdSetControlAttribute(string controlId, string attribute, bool value) { ControlId = controlId; Attribute = attribute; Value = value; }
        internal override string Key => "attr|" + ControlId + "|" + Attribute?.ToLowerInvariant();
        internal override void Apply(Page page)
        {
            var c = page.Find(ControlId);
            if (c == null && ControlId != null && ControlId.EndsWith("_Outer")) c = page.Find(ControlId.Substring(0, ControlId.Length - 6));
            var p = c?.GetType().GetProperty(Attribute ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p != null && p.PropertyType == typeof(bool) && p.CanWrite) p.SetValue(c, Value);
        }
    }

    /// <summary>Calls a parameterless method of the control.</summary>
    public class CmdInvokeMethod : CmdBase
    {
        public string ControlId { get; }
        public string Method { get; }
        public CmdInvokeMethod(string controlId, string method) { ControlId = controlId; Method = method; }
        internal override void Apply(Page page)
        {
            var c = page.Find(ControlId);
            c?.GetType().GetMethods().FirstOrDefault(m => m.Name == Method && m.GetParameters().Length == 0)?.Invoke(c, null);
        }
    }

    public class CmdUpdateRecordSuccess : CmdBase
    {
        internal override void Apply(Page page) => page.AddMessage("The record was updated.", false);
    }

    public class CmdSetActionButtonCommandsVisibility : CmdBase
    {
        public string ButtonId { get; }
        public bool ShowButton { get; }
        public string MenuCommandId { get; }
        public bool ShowCommand { get; }
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool showButton, string menuCommandId, bool showCommand)
        {
            ButtonId = buttonId; ShowButton = showButton; MenuCommandId = menuCommandId; ShowCommand = showCommand;
        }
        internal override string Key => "menu|" + ButtonId + "|" + MenuCommandId;
        internal override void Apply(Page page)
        {
            var b = page.Find(ButtonId);
            if (b != null) b.Visible = ShowButton;
            var m = (b == null ? null : Page.Descendant(b, MenuCommandId)) ?? page.Find(MenuCommandId);
            if (m != null) m.Visible = ShowCommand;
        }
    }

    /// <summary>Loads an .ascx into a UserControlContainer.</summary>
    public class CmdSwapView : CmdBase
    {
        public string ContainerId { get; }
        public string Source { get; }
        public CmdSwapView(string containerId, string source) { ContainerId = containerId; Source = source; }
        internal override void Apply(Page page) => page.LoadContainer(page.Find(ContainerId)?.ID == null ? ContainerId : page.NameOf(page.Find(ContainerId)), Source);
    }

    public class CmdShowMessageBox : CmdBase
    {
        public enum MessageBoxType { OkOnly, Error }
        public string Message { get; }
        public MessageBoxType Type { get; }
        public CmdShowMessageBox(string message, MessageBoxType type) { Message = message; Type = type; }
        internal override void Apply(Page page) => page.AddMessage(Message, Type == MessageBoxType.Error);
    }
}
