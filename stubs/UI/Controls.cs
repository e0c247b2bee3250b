// Stand-in for the Welririx framework (not available here): the page controls, rendered as plain HTML.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A control that posts an action (a button element named "wact", value "UniqueID|arg").</summary>
    internal interface IClickable { void Click(Page page, string arg); }

    /// <summary>A control whose posted value goes into VContext.ControlValues (and its Bind).</summary>
    internal interface IValueControl
    {
        string Bind { get; }
        /// <summary>False when the control was not on the posted form.</summary>
        bool Read(NameValueCollection form, out object value);
        void Show(object value);
    }

    internal static class Html
    {
        public static string Enc(string s) => HttpUtility.HtmlEncode(s ?? "");

        public static void Act(HtmlTextWriter w, Control c, string arg, string text, bool enabled = true) =>
            w.Write("<button type=\"submit\" name=\"wact\" value=\"" + HttpUtility.HtmlAttributeEncode(c.UniqueID + "|" + arg) + "\""
                + (enabled ? "" : " disabled=\"disabled\"") + ">" + Enc(text) + "</button>");

        public static object[] Args(string arguments) =>
            string.IsNullOrEmpty(arguments) ? new object[0] : arguments.Split(',').Select(a => (object)a.Trim()).ToArray();

        public static void Label(HtmlTextWriter w, string label) { if (!string.IsNullOrEmpty(label)) w.Write("<label>" + Enc(label) + "</label> "); }
    }

    public class EditBox : TextBox, IValueControl, IClickable
    {
        public string Bind { get; set; }
        public string Label { get; set; }
        /// <summary>Applet method of the lookup button beside the box.</summary>
        public string Popup { get; set; }

        bool IValueControl.Read(NameValueCollection form, out object value) { value = form[UniqueID]; return value != null; }
        void IValueControl.Show(object value) => Text = Format.Text(value);
        void IClickable.Click(Page page, string arg) => page.Run(page.NameOf(this), Popup, null);

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<span class=\"field\">");
            Html.Label(w, Label);
            base.Render(w);
            if (!string.IsNullOrEmpty(Popup)) Html.Act(w, this, "p", "...", Enabled);
            (Page as Page)?.RenderValidation(w, this);
            w.Write("</span> ");
        }
    }

    [ParseChildren(false)]
    public class CheckBox : WebControl, IValueControl
    {
        public string Bind { get; set; }
        public string Label { get; set; }
        /// <summary>The value searched for when the box is checked.</summary>
        public string CheckedValue { get; set; }
        public bool Checked { get; set; }

        bool IValueControl.Read(NameValueCollection form, out object value) { value = form[UniqueID] != null; return form[UniqueID + "$p"] != null; }
        void IValueControl.Show(object value) => Checked = value is bool b ? b : Converter.CastToString(value).Trim().ToLowerInvariant() == "true";

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<span class=\"field\"><label><input type=\"checkbox\" name=\"" + UniqueID + "\" value=\"1\"" + (Checked ? " checked=\"checked\"" : "")
                + (Enabled ? "" : " disabled=\"disabled\"") + "/> " + Html.Enc(Label) + "</label><input type=\"hidden\" name=\"" + UniqueID + "$p\" value=\"1\"/>");
            (Page as Page)?.RenderValidation(w, this);
            w.Write("</span> ");
        }
    }

    /// <summary>From/to boxes of a search criterion; its value is string[2].</summary>
    [ParseChildren(false)]
    public class SearchRange : WebControl, IValueControl
    {
        public string Bind { get; set; }
        public string Label { get; set; }
        public string From { get; set; } = "";
        public string To { get; set; } = "";

        bool IValueControl.Read(NameValueCollection form, out object value)
        {
            value = new[] { form[UniqueID + "$f"] ?? "", form[UniqueID + "$t"] ?? "" };
            return form[UniqueID + "$f"] != null;
        }

        void IValueControl.Show(object value)
        {
            var a = value as string[] ?? new[] { "", "" };
            From = a[0]; To = a[1];
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<span class=\"field\">");
            Html.Label(w, Label);
            w.Write("<input name=\"" + UniqueID + "$f\" value=\"" + HttpUtility.HtmlAttributeEncode(From) + "\" size=\"10\"/> - <input name=\""
                + UniqueID + "$t\" value=\"" + HttpUtility.HtmlAttributeEncode(To) + "\" size=\"10\"/>");
            (Page as Page)?.RenderValidation(w, this);
            w.Write("</span> ");
        }
    }

    /// <summary>Posts to the applet method Method with Arguments (comma separated); may hold MenuCommands.</summary>
    [ParseChildren(false)]
    public class Button : WebControl, IClickable
    {
        public string Text { get; set; }
        public string Method { get; set; }
        public string Arguments { get; set; }

        void IClickable.Click(Page page, string arg) => page.Run(page.NameOf(this), Method, Html.Args(Arguments));

        protected override void Render(HtmlTextWriter w)
        {
            Html.Act(w, this, "", Text ?? ID, Enabled);
            var cmds = Controls.OfType<MenuCommand>().Where(m => m.Visible).ToList();
            if (cmds.Count > 0)
            {
                w.Write("<span class=\"menu\">[");
                foreach (var m in cmds) m.RenderControl(w);
                w.Write("]</span>");
            }
            w.Write(" ");
        }
    }

    public class TextButton : Button { }

    public class MenuCommand : Control, IClickable
    {
        public string Text { get; set; }
        public string Method { get; set; }
        public string Arguments { get; set; }
        public MenuCommand() { }
        public MenuCommand(string text, string method) { Text = text; Method = method; }

        void IClickable.Click(Page page, string arg) => page.Run(page.NameOf(this), Method, Html.Args(Arguments));
        protected override void Render(HtmlTextWriter w) => Html.Act(w, this, "", Text ?? ID);
    }

    public class MenuCommandCollection : IEnumerable<MenuCommand>
    {
        readonly List<MenuCommand> items = new List<MenuCommand>();
        public int Count => items.Count;
        public void Add(MenuCommand command) => items.Add(command);
        public IEnumerator<MenuCommand> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A control that renders its children inside a wrapper.</summary>
    public class ContainerControl : Control
    {
        public string Text { get; set; }
        internal virtual string Open => "<div id=\"" + ClientName + "\">";
        internal virtual string Close => "</div>";
        internal string ClientName => UniqueID?.Replace('$', '_');

        protected override void Render(HtmlTextWriter w)
        {
            w.Write(Open);
            RenderChildren(w);
            w.Write(Close);
        }
    }

    public class NavigationBar : ContainerControl
    {
        internal override string Open => "<div class=\"nav\" id=\"" + ClientName + "\">";
    }

    public class GroupBox : ContainerControl
    {
        internal override string Open => "<fieldset id=\"" + ClientName + "\"><legend>" + Html.Enc(Text) + "</legend>";
        internal override string Close => "</fieldset>";
    }

    public class GroupArea : GroupBox { }

    /// <summary>Holds a user control that SwapView (or page extensions) load.</summary>
    public class UserControlContainer : ContainerControl
    {
        public string AppletId { get; set; }
        public string AppletMoniker { get; set; }
    }

    public class TextTemplate : Control
    {
        public string Text { get; set; }
        protected override void Render(HtmlTextWriter w) => w.Write("<div>" + Text + "</div>");
    }

    /// <summary>Tabs; only TabPage children. The current tab's content shows.</summary>
    public class TabPane : Control
    {
        protected override void AddParsedSubObject(object obj) { if (obj is TabPage) base.AddParsedSubObject(obj); }

        internal TabPage Current
        {
            get
            {
                var tabs = Controls.OfType<TabPage>().Where(t => t.Visible).ToList();
                string cur = null;
                (Page as Page)?.CurrentApplet?.CurrentTabs.TryGetValue(UniqueID.Replace('$', '_'), out cur);
                return tabs.FirstOrDefault(t => t.ID == cur) ?? tabs.FirstOrDefault();
            }
        }

        protected override void Render(HtmlTextWriter w)
        {
            var cur = Current;
            w.Write("<div class=\"tabs\" id=\"" + UniqueID.Replace('$', '_') + "\">");
            foreach (var t in Controls.OfType<TabPage>().Where(t => t.Visible))
                if (t == cur) w.Write("<b>[" + Html.Enc(t.Text ?? t.ID) + "]</b> ");
                else { Html.Act(w, t, "", t.Text ?? t.ID); w.Write(" "); }
            w.Write("<div class=\"tab\">");
            cur?.RenderControl(w);
            w.Write("</div></div>");
        }
    }

    public class TabPage : ContainerControl, IClickable
    {
        /// <summary>The applet whose Method the tab calls.</summary>
        public string Moniker { get; set; }
        public string Method { get; set; }
        public string AppletId { get; set; }

        /// <summary>Loads the .ascx into the tab (kept loaded for the applet's later requests).</summary>
        public Result LoadContent(string ascx)
        {
            var p = Page as Page;
            var pane = Parent;
            if (p == null || pane == null) return Result.Success;
            return p.CurrentApplet.Fill(p.NameOf(pane), ID, ascx, false);
        }

        void IClickable.Click(Page page, string arg) => page.ClickTab(this);
    }

    /// <summary>Attachments of a record, shown by their FileName; access ids 0 allow, -1 deny (CanView/CanDelete/CanAdd likewise).</summary>
    [ParseChildren(false)]
    public class AttachmentsCtl : WebControl
    {
        public string Bind { get; set; }
        public int ViewAccessId { get; set; }
        public int DeleteAccessId { get; set; }
        public int AddAccessId { get; set; }
        public bool CanView { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanAdd { get; set; } = true;

        public void RefreshButtonAccess()
        {
            ViewAccessId = CanView ? 0 : -1; DeleteAccessId = CanDelete ? 0 : -1; AddAccessId = CanAdd ? 0 : -1;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (ViewAccessId == -1) return;
            var items = ((Page as Page)?.CurrentApplet?.ReadBind(Bind) as IEnumerable)?.Cast<object>().ToList();
            w.Write("<fieldset><legend>Attachments</legend>" + (items == null || items.Count == 0 ? "none"
                : string.Join(", ", items.Select(i => Html.Enc(Format.Text(BusinessComponent.Evaluate(i, new[] { "FileName" }) ?? i))))) + "</fieldset>");
        }
    }

    [ParseChildren(false)]
    public class HTMLComments : WebControl, IValueControl
    {
        public string Bind { get; set; }
        public string Label { get; set; }
        public string Text { get; set; } = "";

        bool IValueControl.Read(NameValueCollection form, out object value) { value = form[UniqueID]; return value != null; }
        void IValueControl.Show(object value) => Text = Format.Text(value);

        protected override void Render(HtmlTextWriter w)
        {
            Html.Label(w, Label);
            w.Write("<br/><textarea name=\"" + UniqueID + "\" rows=\"4\" cols=\"60\"" + (Enabled ? "" : " disabled=\"disabled\"") + ">"
                + Html.Enc(Text) + "</textarea>");
            (Page as Page)?.RenderValidation(w, this);
            w.Write("<br/>");
        }
    }
}
