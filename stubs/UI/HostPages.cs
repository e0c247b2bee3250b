// Stand-in for the Welririx framework (not available here): the host's own pages (code only, mapped in
// Web.config): home page with the sign-in stand-in, Start, to-do list, calendar, search, employee lookup.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Calendar;
using Welririx.Resources;
using Welririx.Search;
using Welririx.UI.Web.Components;
using Welririx.UI.Web.Controls;
using WebPage = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web.Host
{
    internal static class HostHtml
    {
        public static string Action(string value, string text) =>
            "<button type=\"submit\" name=\"wact\" value=\"" + HttpUtility.HtmlAttributeEncode("!" + value) + "\">" + Html.Enc(text) + "</button>";
        public static string Input(string name, string value, int size = 12) =>
            "<input name=\"" + name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value ?? "") + "\" size=\"" + size + "\"/>";

        /// <summary>The form of a page without markup (created on first use).</summary>
        public static Control Frame(System.Web.UI.Page page, string title)
        {
            var f = WebPage.Walk(page).OfType<HtmlForm>().FirstOrDefault();
            if (f != null) return f;
            page.Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>" + Html.Enc(title) + "</title></head><body>"));
            page.Controls.Add(f = new HtmlForm { ID = "form1" });
            page.Controls.Add(new LiteralControl("</body></html>"));
            return f;
        }
    }

    /// <summary>Home.aspx: sign in as a user of Access.xml and start the jobs (appSettings keys "Job:Title",
    /// value = the page that starts it, e.g. "~/Start.aspx?moniker=...").</summary>
    public class HomePage : System.Web.UI.Page, IRequiresSessionState
    {
        /// <summary>
        /// Writes the whole page from the built string and never calls base.Render, so any controls
        /// or markup the page holds are not rendered, unlike System.Web.UI.Page, whose Render
        /// writes its child controls.
        /// </summary>
        protected override void Render(HtmlTextWriter w)
        {
            var host = AppletHost.WebSession;
            if (Request.HttpMethod == "POST" && AccessUser.Load(Request.Form["user"]) is AccessUser u)
                AppletHost.WebSession = host = new HostSession(u);
            var sb = new StringBuilder("<!DOCTYPE html><html><head><title>Home</title></head><body><h2>Home</h2>");
            sb.Append("<form method=\"post\" action=\"" + AppletHost.Resolve(AppletHost.HomePage) + "\">Signed in as <select name=\"user\">");
            foreach (var x in AccessUser.Users)
                sb.Append("<option value=\"" + Html.Enc(x.EmployeeID) + "\"" + (x.EmployeeID == host.User?.Employee.EmployeeID ? " selected=\"selected\"" : "")
                    + ">" + Html.Enc(x.Name + " (" + x.EmployeeID + ")") + "</option>");
            sb.Append("</select> <button type=\"submit\">Sign in</button></form>");
            if (!string.IsNullOrEmpty(Request.QueryString["msg"])) sb.Append("<p style=\"color:red\">" + Html.Enc(Request.QueryString["msg"]) + "</p>");
            foreach (var m in host.TakeMessages(null))
                sb.Append("<p style=\"color:" + (m.Type == CmdShowMessageBox.MessageBoxType.Error ? "red" : "green") + "\">" + Html.Enc(m.Message) + "</p>");
            if (host.Topmost != null) sb.Append("<p><a href=\"" + host.Topmost.Href + "\">Back to the open window</a></p>");
            sb.Append("<h3>Jobs</h3><ul>");
            foreach (string k in ConfigurationManager.AppSettings.AllKeys.Where(k => k.StartsWith("Job:")))
                sb.Append("<li><a href=\"" + Html.Enc(AppletHost.Resolve(ConfigurationManager.AppSettings[k])) + "\">" + Html.Enc(k.Substring(4)) + "</a></li>");
            sb.Append("</ul></body></html>");
            w.Write(sb.ToString());
        }
    }

    /// <summary>Start.aspx?moniker=X&amp;key=..: starts applet X (InitView with the keys) and shows its window.</summary>
    public class StartPage : System.Web.UI.Page, IRequiresSessionState
    {
        protected override void OnLoad(EventArgs e)
        {
            var host = AppletHost.WebSession;
            // A key that is a number is passed as an int, as a grid zoom passes it (InitView(object) casts it).
            object[] keys = Request.QueryString.GetValues("key")?.Select(k => int.TryParse(k, out int i) ? (object)i : k).ToArray() ?? new object[0];
            Result r;
            try { r = AppletHost.Launch(host, Request.QueryString["moniker"], host.User, null, null, keys, null, out _); }
            catch (Exception ex) { r = new Result(-1, ResultSeverity.Error, ex.Message, ex); }
            string home = AppletHost.Resolve(AppletHost.HomePage) + (r.IsSuccess ? "" : "?msg=" + HttpUtility.UrlEncode(r.Description));
            Response.Redirect(host.Topmost?.Href ?? home, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// An empty Render, so the page writes no output at all, unlike System.Web.UI.Page, which
        /// renders its controls; the response is only the redirect set in OnLoad.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>The to-do list page (TradeReviewCheckToDoList.aspx?moniker=X): hosts an IToDoList applet.</summary>
    public class ToDoListPage : WebPage
    {
        Grid grid;

        protected override void OnInit(EventArgs e)
        {
            Applet = Request.QueryString["moniker"];
            HeaderTitle = "To-do list";
            base.OnInit(e);
        }

        protected override void BuildContent()
        {
            var f = HostHtml.Frame(this, HeaderTitle);
            f.Controls.Add(new EditBox { ID = "ebReviewer", Label = "Reviewer", Popup = "ReviewerPopupSearch" });
            f.Controls.Add(new Button { ID = "btRefresh", Text = "Refresh", Method = "ReloadReview" });
            var bar = new NavigationBar { ID = "nbToDo" };
            var commands = new MenuCommandCollection();
            (CurrentApplet as IToDoList)?.PopulateToDoListActionCommands(commands);
            int i = 0;
            foreach (var m in commands)
            {
                m.ID = "mc" + i++;
                m.Arguments = "gToDo";
                bar.Controls.Add(m);
            }
            f.Controls.Add(bar);
            f.Controls.Add(grid = new Grid { ID = "gToDo" });
        }

        protected override void OnFirstLoad()
        {
            if (!(CurrentApplet is IToDoList todo)) { CurrentApplet.OpenMessageBox("The applet is not a to-do list."); return; }
            var user = CurrentApplet.CurrentUser;
            CurrentApplet.SetControlValue("ebReviewer", user.Employee.EmployeeID); // the list opens on the signed-in reviewer
            var p = new StringDictionary();
            Show(todo.OnValidate() + todo.InitializeToDoListGrid(grid, user, p) + todo.SetToDoListGridId(NameOf(grid))
                + todo.UpdateToDoListGrid(NameOf(grid), grid.State, user, p));
        }

        void Show(Result r)
        {
            if (r.HasFailed) CurrentApplet.OpenMessageBox(r.Description, CmdShowMessageBox.MessageBoxType.Error);
        }
    }

    /// <summary>Calendar.aspx?moniker=X: hosts an ICalendarPopulator applet: a month of summary items, the chosen
    /// day's detail items with zoom and reschedule (new date and employee) of reschedulable items.</summary>
    public class CalendarPage : WebPage
    {
        LiteralControl body;

        protected override void OnInit(EventArgs e)
        {
            Applet = Request.QueryString["moniker"];
            HeaderTitle = "Calendar";
            base.OnInit(e);
        }

        protected override void BuildContent() => HostHtml.Frame(this, HeaderTitle).Controls.Add(body = new LiteralControl());

        DateTime Day
        {
            get => CurrentApplet.GetStateValue("_CalDay") as DateTime? ?? DateTime.Today;
            set => CurrentApplet.SaveStateValue("_CalDay", value.Date);
        }

        string Employees
        {
            get => CurrentApplet.GetStateValue("_CalEmployees") as string ?? CurrentApplet.CurrentUser?.Employee.EmployeeID ?? "";
            set => CurrentApplet.SaveStateValue("_CalEmployees", value);
        }

        bool Flag(string name) => CurrentApplet.GetStateValue(name) as bool? ?? false;
        string[] EmployeeIds => Employees.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        static DateTime ParseDay(string s) => DateTime.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture);

        protected override void HostAction(string action)
        {
            var cal = CurrentApplet as ICalendarPopulator;
            string arg = action.Length > 2 ? action.Substring(2) : "";
            Result r = Result.Success;
            switch (action[0])
            {
                case 'd': Day = ParseDay(arg); break;
                case 'f':
                    Employees = Request.Form["cal_emps"] ?? "";
                    CurrentApplet.SaveStateValue("_CalDone", Request.Form["cal_done"] != null);
                    CurrentApplet.SaveStateValue("_CalUnassigned", Request.Form["cal_unassigned"] != null);
                    break;
                case 'z': r = cal.OnZoom(arg); break;
                case 'r':
                    if (!DateTime.TryParse(Request.Form["cal_date_" + arg], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                    { CurrentApplet.OpenMessageBox("Enter the new date as yyyy-MM-dd.", CmdShowMessageBox.MessageBoxType.Error); break; }
                    var items = new DetailCalendarItemCollection(d.Date, d.Date);
                    r = cal.OnRescheduleItem(arg, (Request.Form["cal_emp_" + arg] ?? "").Trim(), d, items);
                    if (r.IsSuccess) CurrentApplet.OpenMessageBox("Rescheduled: " + string.Join(", ", items.Select(i => i.Description + " " + i.Start.ToString("yyyy-MM-dd") + " " + i.EmployeeID)));
                    break;
            }
            if (r.HasFailed) CurrentApplet.OpenMessageBox(r.Description, CmdShowMessageBox.MessageBoxType.Error);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!Redirected && CurrentApplet is ICalendarPopulator cal) body.Text = Month(cal);
            base.OnPreRender(e);
        }

        string Month(ICalendarPopulator cal)
        {
            DateTime day = Day, first = new DateTime(day.Year, day.Month, 1), next = first.AddMonths(1);
            bool done = Flag("_CalDone"), unassigned = Flag("_CalUnassigned");
            var sb = new StringBuilder("<p>Employees " + HostHtml.Input("cal_emps", Employees, 30)
                + " <label><input type=\"checkbox\" name=\"cal_done\"" + (done ? " checked=\"checked\"" : "") + "/> completed</label>"
                + " <label><input type=\"checkbox\" name=\"cal_unassigned\"" + (unassigned ? " checked=\"checked\"" : "") + "/> unassigned</label> "
                + HostHtml.Action("f", "Show") + "</p>");
            var summary = new SummaryCalendarItemCollection(first, next.AddDays(-1)); // the range ends on the month's last day (inclusive)
            Result r = cal.GetSummaryCalendarItems(summary, EmployeeIds, done, unassigned);
            sb.Append("<p>" + HostHtml.Action("d:" + first.AddMonths(-1).ToString("yyyy-MM-dd"), "<") + " <b>" + first.ToString("MMMM yyyy", CultureInfo.InvariantCulture)
                + "</b> " + HostHtml.Action("d:" + next.ToString("yyyy-MM-dd"), ">") + "</p><table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr>");
            foreach (string n in new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" }) sb.Append("<th>" + n + "</th>");
            sb.Append("</tr><tr>");
            int lead = ((int)first.DayOfWeek + 6) % 7;
            for (int i = 0; i < lead; i++) sb.Append("<td></td>");
            for (DateTime d = first; d < next; d = d.AddDays(1))
            {
                if (d != first && d.DayOfWeek == DayOfWeek.Monday) sb.Append("</tr><tr>");
                sb.Append("<td valign=\"top\"" + (d == day ? " style=\"background:#ddd\"" : "") + ">" + HostHtml.Action("d:" + d.ToString("yyyy-MM-dd"), d.Day.ToString()));
                foreach (var s in summary.Where(s => s.Date.Date == d)) sb.Append("<br/>" + Html.Enc(s.Text));
                sb.Append("</td>");
            }
            sb.Append("</tr></table><h3>" + day.ToString("yyyy-MM-dd") + "</h3>");
            var details = new DetailCalendarItemCollection(day, day);
            r += cal.GetDetailCalendarItems(details, EmployeeIds, done, unassigned);
            sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr><th>Item</th><th>Type</th><th>Employee</th><th></th></tr>");
            foreach (var i in details)
            {
                sb.Append("<tr><td>" + HostHtml.Action("z:" + i.Key, i.Description) + "</td><td>" + Html.Enc(i.ItemType) + "</td><td>" + Html.Enc(i.EmployeeID) + "</td><td>");
                if (i.CanReschedule)
                    sb.Append(HostHtml.Input("cal_date_" + i.Key, i.Start.ToString("yyyy-MM-dd"), 10) + " " + HostHtml.Input("cal_emp_" + i.Key, i.EmployeeID, 8) + " " + HostHtml.Action("r:" + i.Key, "Reschedule"));
                sb.Append("</td></tr>");
            }
            sb.Append("</table>");
            if (r.HasFailed) sb.Append("<p style=\"color:red\">" + Html.Enc(r.Description) + "</p>");
            return sb.ToString();
        }
    }

    /// <summary>Search.aspx: the page of a SearchApplet, showing its search user control.</summary>
    public class SearchPage : WebPage
    {
        protected override void BuildContent()
        {
            var f = HostHtml.Frame(this, HeaderTitle ?? "Search");
            string ascx = (CurrentApplet as SearchApplet)?.SearchControl;
            if (ascx == null) return;
            var uc = LoadControl(ascx);
            uc.ID = "s";
            f.Controls.Add(uc);
        }
    }

    /// <summary>InspectorPopup.aspx: the page of the InspectorPopupApplet.</summary>
    public class InspectorPopupPage : WebPage
    {
        protected override void BuildContent()
        {
            var a = CurrentApplet as InspectorPopupApplet;
            var f = HostHtml.Frame(this, HeaderTitle = "Select");
            if (a?.HasSearch == true)
            {
                f.Controls.Add(new EditBox { ID = "ebSearch", Label = "Find" });
                f.Controls.Add(new Button { ID = "btSearch", Text = "Search", Method = "OnSearch" });
            }
            f.Controls.Add(new Grid { ID = "gInspectors", MultiSelect = a?.MultiSelect == true });
            f.Controls.Add(new Button { ID = "btOk", Text = "OK", Method = "OnOk" });
            f.Controls.Add(new Button { ID = "btCancel", Text = "Cancel", Method = "OnCancel" });
        }
    }
}
