using System;
using System.Collections.Specialized;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Calendar;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Components;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
    public class ToDoCalendarTests : TestData
    {
        const string Ns = "Welririx.CDR.TradeLicense.";
        static readonly DateTime Dec1 = new DateTime(2026, 12, 1), Dec31 = new DateTime(2026, 12, 31);

        /// <summary>Opens the to-do list as its host page does; the grid state is registered under "gToDo".</summary>
        static VisualApplet ToDo(IAccessUser user, out Grid grid)
        {
            // The applet must implement IToDoList, or the cast below throws InvalidCastException.
            var a = Start(Ns + "TradeReviewCheckToDoListApplet", user);
            var todo = (IToDoList)a;
            grid = new Grid { ID = "gToDo" };
            // The grid's own state object is registered as the control value before
            // initialization, so the applet fills that same object and later reloads can be read
            // through grid.State.
            SetControlValue(a, "gToDo", grid.State);
            var p = new StringDictionary();
            // The three Results are added together and asserted once, so a failure in any step
            // fails the call.
            Assert.True((todo.InitializeToDoListGrid(grid, user, p) + todo.SetToDoListGridId("gToDo") + todo.UpdateToDoListGrid("gToDo", grid.State, user, p)).IsSuccess);
            return a;
        }

        /// <summary>
        /// Always opened as Alice; whose reviews are counted depends only on the employee IDs
        /// passed to each query.
        /// </summary>
        static ICalendarPopulator Calendar() => (ICalendarPopulator)Start(Ns + "TradeReviewCalendarApplet", Alice);

        static string[] Month(ICalendarPopulator cal, bool completed, bool unassigned, params string[] employees)
        {
            var items = new SummaryCalendarItemCollection(Dec1, Dec31);
            Assert.True(cal.GetSummaryCalendarItems(items, employees, completed, unassigned).IsSuccess);
            // Only the day number is kept, which is unambiguous because the range covers a single
            // month; an item on day 15 becomes "15:1 review(s) due".
            return items.Select(i => i.Date.Day + ":" + i.Text).ToArray();
        }

        /// <summary>A: the list shows the user's open reviews by due date; Record Results on the selected row saves and the list reloads without it.</summary>
        [Fact]
        public void ToDoListRecordsSelectedReviewAndReloads()
        {
            var a = ToDo(Alice, out Grid grid);
            var gs = grid.State;
            // Alice's open reviews are sorted by the SUSPDT column ascending, so 1001, which is
            // due on day 15, comes first.
            Assert.Equal(new[] { 1001, 1002 }, Keys(gs));
            Assert.Equal(8, gs.Columns.Count);
            Assert.Equal("SUSPDT", grid.SortColumn);
            Assert.Equal(new DateTime(2026, 12, 15), gs.Rows[0].Cells["SUSPDT"].Value);

            gs.Rows[0].Selected = true;
            Invoke(a, "OnRecordResult", "gToDo");
            var rr = Assert.IsType<TradeReviewRecordResultApplet>(a.Children.Single());
            Assert.Equal("~/TradeReviewRecordResult.aspx", TopWindow(rr).Url);
            SetControlValue(rr, "ebReviewResult", "PASS", "Review.ReviewResult.Code");
            Invoke(rr, "OnClickRecordCodeViolationSaveAndClose");

            // Save and close both removes the child and reloads the parent, so 1001, which now has
            // a result, leaves the same grid state.
            Assert.Empty(a.Children);
            Assert.Equal("PASS", Load<Review>(1001).ReviewResult.Code);
            Assert.Equal(new[] { 1002 }, Keys(gs));
        }

        /// <summary>The reviewer lookup writes the chosen employee into the reviewer box, and a reload lists that reviewer's open reviews.</summary>
        [Fact]
        public void ReviewerLookupReloadsChosenReviewer()
        {
            var a = ToDo(Alice, out Grid grid);
            // Registers the box with an empty value so the popup has a target. SourceID tells the
            // search which box to fill.
            SetControlValue(a, "ebReviewer", "");
            a.VContext.SourceID = "ebReviewer";
            Invoke(a, "ReviewerPopupSearch");
            var pop = Assert.IsType<InspectorPopupApplet>(a.Children.Single());
            // The popup's grid state must be registered before InitialLoad so that the load has a
            // state to fill.
            SetControlValue(pop, "gInspectors", new GridState("gInspectors"));
            InitialLoad(pop);
            var gi = (GridState)pop.GetControlValue("gInspectors");
            gi.Rows.Single(r => (string)r.Key == "BOB").Selected = true;
            Invoke(pop, "OnOk");

            Assert.Equal("BOB", a.GetControlValue("ebReviewer"));
            // The reload reads the reviewer box, so BOB's open reviews replace Alice's.
            Invoke(a, "ReloadReview");
            Assert.Equal(new[] { 1004, 1005 }, Keys(grid.State));
        }

        /// <summary>The list keeps a review only while it has no result and its license's grace period is unset or not yet over.</summary>
        [Fact]
        public void ToDoListFiltersByGracePeriodAndResult()
        {
            // Each call sets license 103's grace date and opens a fresh list. 1007 is listed for
            // tomorrow or null but not for today, so the grace period counts as over on its own
            // day.
            int[] Listed(DateTime? grace)
            {
                var lic = Load<TradeLicense>(103);
                lic.GracePeriodExpireDate = grace;
                lic.Update();
                ToDo(Alice, out Grid grid);
                return Keys(grid.State);
            }
            Assert.Equal(new[] { 1001, 1002 }, Listed(DateTime.Today));
            Assert.Equal(new[] { 1001, 1002, 1007 }, Listed(DateTime.Today.AddDays(1)));
            Assert.Equal(new[] { 1001, 1002, 1007 }, Listed(null));

            var r = Load<Review>(1002);
            r.ReviewResult.Code = "FAIL";
            r.Update();
            // Once a result is recorded, 1002 is dropped even though its license has no grace
            // date.
            Assert.Equal(new[] { 1001, 1007 }, Listed(null));
        }

        /// <summary>B: the month counts the chosen employees' open reviews, a day lists its items, and reschedule stores midnight of the new day and the new assignee.</summary>
        [Fact]
        public void CalendarShowsDayAndReschedules()
        {
            var cal = Calendar();
            // With both flags false, only open, assigned reviews are counted.
            Assert.Equal(new[] { "15:1 review(s) due", "18:1 review(s) due", "20:1 review(s) due" }, Month(cal, false, false, "ALICE"));

            var day = new DetailCalendarItemCollection(new DateTime(2026, 12, 15), new DateTime(2026, 12, 15));
            Assert.True(cal.GetDetailCalendarItems(day, new[] { "ALICE" }, false, false).IsSuccess);
            var item = day.Single();
            Assert.Equal(("1001", "Trade Review", "Trade review FIRE", "ALICE", true), (item.Key, item.ItemType, item.Description, item.EmployeeID, item.CanReschedule));

            Assert.True(cal.OnZoom("1001").IsSuccess);
            Assert.Equal("~/TradeReviewViewer.aspx", TopWindow((VisualApplet)cal).Url);

            var moved = new DetailCalendarItemCollection(Dec31, Dec31);
            // The 14:30 time is dropped: the stored due date is midnight of the new day, and the
            // moved item is written into the passed collection.
            Assert.True(cal.OnRescheduleItem("1001", "BOB", new DateTime(2026, 12, 31, 14, 30, 0), moved).IsSuccess);
            var review = Load<Review>(1001);
            Assert.Equal((Dec31, "BOB"), (review.DueDate, review.AssignedTo.EmployeeID));
            Assert.Equal(("1001", Dec31, "BOB", true), moved.Select(i => (i.Key, i.Start, i.EmployeeID, i.CanReschedule)).Single());
            // Skip(1) drops BOB's earlier day, leaving day 31 with his existing review plus the
            // moved 1001.
            Assert.Equal(new[] { "31:2 review(s) due" }, Month(cal, false, false, "BOB").Skip(1));
        }

        /// <summary>Per-day counts: the month's last day, completed and unassigned only on request, nothing without employees.</summary>
        [Fact]
        public void CalendarCountsPerDay()
        {
            var cal = Calendar();
            // Day 31 is counted, so the range's end day is inclusive.
            Assert.Equal(new[] { "22:1 review(s) due", "31:1 review(s) due" }, Month(cal, false, false, "BOB"));
            // Completed and unassigned reviews add days 3, 4 and 28 to Alice's three open days.
            Assert.Equal(new[] { "3:1 review(s) due", "4:1 review(s) due", "15:1 review(s) due", "18:1 review(s) due", "20:1 review(s) due", "28:1 review(s) due" },
                Month(cal, true, true, "ALICE"));
            // With no employees, nothing is returned even when both flags are set.
            Assert.Empty(Month(cal, true, true));
        }
    }
}
