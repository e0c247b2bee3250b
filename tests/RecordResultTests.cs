/*
 * Tests the record-result workflow for trade reviews. Each test starts applets as a seed user,
 * sets control values the way a posted page does and invokes handlers by name. It then checks the
 * queued commands, messages, page URLs and the reviews and problems reloaded from the store. The
 * tests assert three layers: the visible window, the applet's in-memory components and the stored
 * rows. The search, the single job and the group job are driven both through their parent applets
 * and directly, with the key given as an int, an int with true, or an int array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
    public class RecordResultTests : TestData
    {
        /// <summary>
        /// Prefix that turns a bare applet class name into a full moniker. For example,
        /// "TradeReviewRecordResultApplet" becomes
        /// "Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet".
        /// </summary>
        const string Ns = "Welririx.CDR.TradeLicense.";

        /// <summary>
        /// Puts the user first and hands args through unchanged as the applet's InitView arguments.
        /// That is why callers pass a single key, a key with true, or an int array.
        /// </summary>
        static VisualApplet Start(IAccessUser user, string applet, params object[] args) => Start(Ns + applet, user, args);

        /// <summary>
        /// Builds a grid with one key column "k" bound to keyBind and one row per key, in the given
        /// order. With no keys the grid starts empty, and the applet's load or search fills it.
        /// </summary>
        static GridState Grid(string id, string keyBind, params object[] keys)
        {
            var gs = new GridState(id) { KeyColumn = "k" };
            gs.Columns.Add(new GridColumn("k", "", keyBind));
            foreach (object k in keys) gs.AddRow(k);
            return gs;
        }

        /// <summary>
        /// Sets Selected on every row: true where the row key, cast to int, is listed, and false
        /// elsewhere. A second call therefore replaces the earlier selection rather than adding to
        /// it, and listed keys not in the grid are ignored.
        /// </summary>
        static void Select(GridState gs, params int[] keys)
        {
            foreach (var row in gs.Rows) row.Selected = keys.Contains(Converter.CastToInt(row.Key));
        }

        /// <summary>
        /// Joins the applet's message-box commands with the messages its host collected, commands
        /// first. An assertion therefore finds a message whichever of the two carries it.
        /// </summary>
        static List<string> Messages(VisualApplet a) =>
            a.Commands.OfType<CmdShowMessageBox>().Concat(a.Host.Messages).Select(m => m.Message).ToList();

        /// <summary>
        /// Yields null instead of throwing when the applet has no host or the host has no topmost
        /// window.
        /// </summary>
        static string Page(VisualApplet a) => TopWindow(a)?.Url;

        /// <summary>
        /// Writes the code both as the control value and through the bind Review.ReviewResult.Code.
        /// The single job's box is ebReviewResult and the group's is ebRevResult, but both share
        /// this bind.
        /// </summary>
        static void Result(VisualApplet a, string box, string code) => SetControlValue(a, box, code, "Review.ReviewResult.Code");

        /// <summary>
        /// Opens the search as ALICE with an empty grid whose column is renamed gcReviewKey and
        /// made the key column before it is posted. SetControlValue adds the registry entry when it
        /// is missing, so the Kind line must come after it. The Reviewer box is filled only after
        /// InitialLoad, so later PerformSearch calls read it.
        /// </summary>
        static VisualApplet Search(out GridState gs)
        {
            var s = Start(Alice, "TradeReviewRecordResultSearchApplet");
            gs = Grid("s_gTradeReviews", "Review.ReviewKey");
            gs.Columns[0].ID = "gcReviewKey";
            gs.KeyColumn = "gcReviewKey";
            SetControlValue(s, gs.ID, gs);
            s.Registry[gs.ID].Kind = "Grid";
            InitialLoad(s);
            Reviewer(s, "ALICE");
            return s;
        }

        /// <summary>Types into the search's Reviewer box.</summary>
        static void Reviewer(VisualApplet s, string employee)
        {
            SetControlValue(s, "s_ebReviewer", employee, "Review.AssignedTo.EmployeeID");
            // Must follow SetControlValue, which creates the registry entry on first use.
            s.Registry["s_ebReviewer"].Kind = "EditBox";
        }

        /// <summary>A: the search first lists the user's open reviews; one selected opens the single job, whose Save &amp; Close refreshes the search; the Reviewer box searches another's.</summary>
        [Fact]
        public void SearchRecordsOneReviewAndRefreshes()
        {
            var s = Search(out GridState gs);
            Assert.Equal(new[] { 1001, 1002, 1007 }, Keys(gs));
            // With no row selected, the handler must report the empty selection.
            Invoke(s, "OnRecordResult");
            Assert.Contains("No reviews are selected in the grid.", Messages(s));

            Select(gs, 1001);
            Invoke(s, "OnRecordResult");
            // Single fails the test unless exactly one child is open, and IsType checks that it is
            // the single-review job rather than the group job.
            var rr = Assert.IsType<TradeReviewRecordResultApplet>(s.Children.Single());
            Result(rr, "ebReviewResult", "PASS");
            Invoke(rr, "OnClickRecordCodeViolationSaveAndClose");

            // After Save & Close the child is gone and the grid has been refilled: 1001 now has a
            // result and drops out, the rest keep their order, and no row stays selected.
            Assert.Empty(s.Children);
            Assert.Equal(new[] { 1002, 1007 }, Keys(gs));
            Assert.Empty(gs.SelectedRows);
            var review = Load<Review>(1001);
            Assert.Equal("PASS", review.ReviewResult.Code);
            // ResultBy is the signed-in user, ALICE, not a value typed into the job.
            Assert.Equal("ALICE", review.ResultBy.EmployeeID);

            // A search uses the criteria in place of the opening filter.
            Reviewer(s, "BOB");
            // BOB's open reviews, 1004 and 1005, replace ALICE's, so the search reads the current
            // box value.
            Invoke(s, "PerformSearch");
            Assert.Equal(new[] { 1004, 1005 }, Keys(gs));
        }

        /// <summary>B: a zoomed viewer (key, true) opens the record-result job (the int[] slip), and Save &amp; Close refreshes the viewer.</summary>
        [Fact]
        public void ZoomedViewerRecordsResultAndRefreshes()
        {
            var v = Start(Alice, "TradeReviewViewerApplet", 1002, true);
            // The handler opens the job as the viewer's child on the record-result page, with no
            // message on opening.
            Invoke(v, "OnPlanRecordResults");
            var rr = Assert.IsType<TradeReviewRecordResultApplet>(v.Children.Single());
            Assert.Equal("~/TradeReviewRecordResult.aspx", Page(rr));
            Assert.Empty(Messages(rr));

            Result(rr, "ebReviewResult", "PASS");
            Invoke(rr, "OnClickRecordCodeViolationSaveAndClose");
            Assert.Empty(v.Children);
            // The viewer's own Review component already carries PASS, so the refresh reached the
            // in-memory component and not only the store.
            Assert.Equal("PASS", ((IReview)v.CompList.GetByID("Review")).ReviewResult.Code);
            Assert.Contains("The review result was recorded.", Messages(v));
        }

        /// <summary>C: several selected open the group job; Save records every review and the search refreshes.</summary>
        [Fact]
        public void SearchRecordsGroupAndRefreshes()
        {
            var s = Search(out GridState gs);
            Select(gs, 1001, 1002);
            Invoke(s, "OnRecordResult");
            var g = Assert.IsType<TradeReviewRecordResultGroupApplet>(s.Children.Single());
            // The child's initial load is run as its page's first load would run it, and only then
            // is ReviewProblems read; it holds two problems.
            InitialLoad(g);
            Assert.Equal(2, ((ReviewProblemCollection)g.CompList.GetByID("ReviewProblems")).Count);

            Result(g, "ebRevResult", "PASS");
            Invoke(g, "OnRecordResultSave");
            Assert.Empty(s.Children);
            // Both recorded reviews leave the open list; 1007, which was not selected, stays.
            Assert.Equal(new[] { 1007 }, Keys(gs));
            Assert.Equal("PASS", Load<Review>(1001).ReviewResult.Code);
            // The second review is checked too, so every selected review must be stamped and not
            // only the first.
            Assert.Equal("ALICE", Load<Review>(1002).ResultBy.EmployeeID);
        }

        /// <summary>A code the review type does not allow is refused on the result box and nothing is stored (the review
        /// given as an int array of keys).</summary>
        [Fact]
        public void InvalidResultCodeStoresNothing()
        {
            // FAIL is not allowed by 1002's review type, so Save & Close stops with one validation
            // message bound to the result box.
            var rr = Start(Alice, "TradeReviewRecordResultApplet", new[] { 1002 });
            Result(rr, "ebReviewResult", "FAIL");
            Invoke(rr, "OnClickRecordCodeViolationSaveAndClose");
            var msg = Assert.Single(rr.Commands.OfType<CmdSetValidationMsg>());
            Assert.Equal(("ebReviewResult", "Invalid Review Result"), (msg.ControlId, msg.Message));
            Assert.Equal("~/TradeReviewRecordResult.aspx", Page(rr));
            // Trim lets a blank code stored with padding count as empty.
            Assert.Equal("", Load<Review>(1002).ReviewResult.Code.Trim());
        }

        /// <summary>Next and Previous check the save rights again on a review of the same license and review type.</summary>
        [Fact]
        public void NextPreviousKeepSaveButtonsByRights()
        {
            var rr = Start(Bob, "TradeReviewRecordResultApplet", 1002);
            // BOB moves to 1007 and back to 1002, and Last takes the button state from the final
            // move. The button must end disabled, so a move that enabled it without disabling it
            // again fails the test.
            Invoke(rr, "InfoNextButtonClicked", 1007, false);
            Invoke(rr, "InfoPreviousButtonClicked", 1002, false);
            Assert.True(rr.Commands.OfType<CmdSetInternalButtonDisabled>().Last(c => c.ButtonId == "btnSaveClose").Disabled);
        }

        /// <summary>Of several license details selected for deletion, only those the user may delete are deleted.</summary>
        [Fact]
        public void LicenseDetailDeleteChecksEachRow()
        {
            // RefusedLicenseDetail sets AccessId 0 on detail type 52 before adding a detail of
            // that type to license 101.
            int refused = RefusedLicenseDetail();
            var rr = Start(Alice, "TradeReviewRecordResultApplet", 1010);
            // Both keys go through one grid delete. Detail 501 must go while the refused one
            // stays, so one refusal does not block the other row.
            DeleteLicenseDetails(rr, 501, refused);
            Assert.True(new LicenseDetail { LicenseDetailKey = 501 }.LoadByKey().IsNoDataFound);
            Assert.False(new LicenseDetail { LicenseDetailKey = refused }.LoadByKey().IsNoDataFound);
        }

        /// <summary>A re-review result opens the modal; OK records the result and schedules a new review (one review and a group).</summary>
        [Fact]
        public void ReReviewSchedulesNewReviews()
        {
            var rr = Start(Alice, "TradeReviewRecordResultApplet", 1002);
            Result(rr, "ebReviewResult", "REREV");
            // Saving REREV switches the window to the re-review modal and stores nothing yet; the
            // result is written only on OK.
            Invoke(rr, "OnRecordResultSave", "Save");
            Assert.Equal("~/TradeReReview.aspx", Page(rr));
            Assert.Equal("", Load<Review>(1002).ReviewResult.Code.Trim());
            SetControlValue(rr, "ebDueDate", "2027-01-10", "ReReview.DueDate");
            SetControlValue(rr, "ebAssignedTo", "BOB", "ReReview.AssignedTo.EmployeeID");
            SetControlValue(rr, "ebComments", "Check again", "ReReview.Comments");
            Invoke(rr, "OnReReviewOkay");

            // After OK the job is back on its own page.
            Assert.Equal("~/TradeReviewRecordResult.aspx", Page(rr));
            Assert.Equal("REREV", Load<Review>(1002).ReviewResult.Code);
            // The new review 1011 is on license 101 with type 22 and ReviewTypeNumber 2. It takes
            // the modal's due date, assignee and comments, has IsAssigned set and has no result.
            var next = Load<Review>(1011);
            Assert.Equal((101, 22, 2, new DateTime(2027, 1, 10), "BOB", true, "Check again", ""),
                (next.TradeLicense.TradeLicenseKey, next.ReviewType.ReviewTypeKey, next.ReviewTypeNumber, next.DueDate,
                 next.AssignedTo.EmployeeID, next.IsAssigned, next.Comments, next.ReviewResult.Code.Trim()));

            // In the group path one modal serves reviews 1001 and 1007, with only the due date
            // given.
            var g = Start(Alice, "TradeReviewRecordResultGroupApplet", new[] { 1001, 1007 });
            Result(g, "ebRevResult", "REREV");
            Invoke(g, "OnRecordResultSave");
            Assert.Equal("~/TradeReReview.aspx", Page(g));
            SetControlValue(g, "ebDueDate", "2027-02-01", "ReReview.DueDate");
            Invoke(g, "OnReReviewOkay");
            Assert.Equal(new[] { "REREV", "REREV" }, new[] { 1001, 1007 }.Select(k => Load<Review>(k).ReviewResult.Code));
            // The new reviews 1012 and 1013 carry license 101 with type 21 and license 103 with
            // type 22, respectively.
            Assert.Equal(new[] { (101, 21), (103, 22) }, new[] { 1012, 1013 }.Select(k => Load<Review>(k))
                .Select(r => (r.TradeLicense.TradeLicenseKey, r.ReviewType.ReviewTypeKey)));
        }

        /// <summary>A resolve result with an automatic code resolves the open problems at once; without one (chosen from the
        /// codes that start with what was typed) it asks in the modal.</summary>
        [Fact]
        public void ResolveWithAndWithoutAutomaticCode()
        {
            var rr = Start(Alice, "TradeReviewRecordResultApplet", 1010);
            // AUTORES resolves review 1010's open problems at once: the page does not change, and
            // problem 2005 gets code AUTO and resolver ALICE.
            Result(rr, "ebReviewResult", "AUTORES");
            Invoke(rr, "OnRecordResultSave", "Save");
            Assert.Equal("~/TradeReviewRecordResult.aspx", Page(rr));
            Assert.Contains("The review result was recorded.", Messages(rr));
            var p = Load<ReviewProblem>(2005);
            Assert.Equal(("AUTO", "ALICE"), (p.Resolution.Code, p.ResolvedBy.EmployeeID));

            rr = Start(Alice, "TradeReviewRecordResultApplet", 1001);
            Result(rr, "ebReviewResult", "RE");
            // The popup lists only codes that start with the typed "RE", REREV then RESOLVE.
            Invoke(rr, "OnResultCodePopup");
            var popup = rr.Children.Single();
            Assert.Equal(new[] { "REREV", "RESOLVE" }, ((ReviewResultCollection)popup.CompList.GetByID("List")).Select(c => c.Code));
            Invoke(popup, "OnSelect");
            // The code is typed again after OnSelect, so Save reads RESOLVE whatever OnSelect
            // wrote into the box.
            Result(rr, "ebReviewResult", "RESOLVE");
            Invoke(rr, "OnRecordResultSave", "Save");
            // RESOLVE has no automatic code, so saving opens the resolve modal, and problem 2001
            // stays unresolved until OK.
            Assert.Equal("~/TradeReviewResolveInfo.aspx", Page(rr));
            Assert.Equal("", Load<ReviewProblem>(2001).Resolution.Code.Trim());
            SetControlValue(rr, "EBResolution", "WAIV", "ReviewProblem.Resolution.Code");
            Invoke(rr, "OnResolveOkay");
            Assert.Equal("RESOLVE", Load<Review>(1001).ReviewResult.Code);
            // The one resolution entered in the modal is applied to both problems of review 1001,
            // 2001 and 2002.
            Assert.Equal(new[] { "WAIV", "WAIV" }, new[] { 2001, 2002 }.Select(k => Load<ReviewProblem>(k).Resolution.Code));
        }

        /// <summary>The group records only the reviews whose type allows the code as typed (a code not found keeps nothing of
        /// the one before) and whose rights the user holds, and reports the others.</summary>
        [Fact]
        public void GroupReportsRefusedReviews()
        {
            var g = Start(Alice, "TradeReviewRecordResultGroupApplet", new[] { 1001, 1002 });
            Result(g, "ebRevResult", "REREV");
            // The second entry fully replaces REREV, leading space included. No review type allows
            // " PASS", so the message quotes it with the space.
            Result(g, "ebRevResult", " PASS");
            Invoke(g, "OnRecordResultSave");
            Assert.Contains(Messages(g), m => m.Contains("do not allow result code ( PASS)"));
            // A code no review allows stores nothing on either review.
            Assert.Equal(("", ""), (Load<Review>(1001).ReviewResult.Code.Trim(), Load<Review>(1002).ReviewResult.Code.Trim()));

            g = Start(Alice, "TradeReviewRecordResultGroupApplet", new[] { 1001, 1002 });
            Result(g, "ebRevResult", "FAIL");
            Invoke(g, "OnRecordResultSave");
            // FAIL is allowed for 1001's type but not for 1002's, so only 1001 is stored and the
            // message names Review# 1002.
            Assert.Equal(("FAIL", ""), (Load<Review>(1001).ReviewResult.Code, Load<Review>(1002).ReviewResult.Code.Trim()));
            Assert.Contains(Messages(g), m => m.Contains("do not allow result code (FAIL)") && m.Contains("Review# 1002"));

            g = Start(Bob, "TradeReviewRecordResultGroupApplet", new[] { 1004, 1005 });
            Result(g, "ebRevResult", "PASS");
            Invoke(g, "OnRecordResultSave");
            // BOB's right holds on 1004 but not on 1005, so only 1004 is stored and 1005 is listed
            // in the rights message.
            Assert.Equal(("PASS", ""), (Load<Review>(1004).ReviewResult.Code, Load<Review>(1005).ReviewResult.Code.Trim()));
            Assert.Contains("You have no right to record results on review(s) 1005.", Messages(g));
        }

        /// <summary>D: Resolve Problems needs a selection; the resolution entered is stored and the problem grid drops the resolved problem.</summary>
        [Fact]
        public void GroupResolvesSelectedProblemsAndRefreshesGrid()
        {
            var g = Start(Alice, "TradeReviewRecordResultGroupApplet", new[] { 1001, 1002 });
            InitialLoad(g);
            // The grid ID is the swapped control's name, and its key column is bound to
            // ReviewProblemKey.
            var grid = Grid("uccSwap_c_gReviewProblems", "ReviewProblemKey", 2001, 2002);
            SetControlValue(g, grid.ID, grid);
            Invoke(g, "OnClickResolveProblems");
            // The validation message is set on the grid control itself, not on a box.
            Assert.Contains(g.Commands.OfType<CmdSetValidationMsg>(), m => m.ControlId == grid.ID && m.Message == "Select at least one row.");

            Select(grid, 2001);
            Invoke(g, "OnClickResolveProblems");
            // One selected problem opens the resolve dialog as the group's only child.
            var d = Assert.IsType<TradeResolveReviewProblemApplet>(g.Children.Single());
            SetControlValue(d, "ebResolveCode", "WAIV", "ReviewProblem.Resolution.Code");
            SetControlValue(d, "ebResolvedBy", "BOB", "ReviewProblem.ResolvedBy.EmployeeID");
            Invoke(d, "OnClickSave");

            Assert.Empty(g.Children);
            var p = Load<ReviewProblem>(2001);
            Assert.Equal(("WAIV", "BOB"), (p.Resolution.Code, p.ResolvedBy.EmployeeID));
            // After Save the dialog is gone and the in-memory ReviewProblems lists only 2002, so
            // the group reloaded the collection and not just the stored row.
            Assert.Equal(new[] { 2002 }, ((ReviewProblemCollection)g.CompList.GetByID("ReviewProblems")).Select(x => x.ReviewProblemKey));
        }

        /// <summary>The bulk update replaces the filled fields, keeps the blank ones and appends comments after a double break.</summary>
        [Fact]
        public void BulkUpdateReplacesFilledFieldsAndAppendsComments()
        {
            var g = Start(Alice, "TradeReviewRecordResultGroupApplet", new[] { 1001 });
            var grid = Grid("uccSwap_c_gReviewProblems", "ReviewProblemKey", 2001, 2003);
            Select(grid, 2001, 2003);
            SetControlValue(g, grid.ID, grid);
            // The arguments are a date, code, resolver, an empty string and comments. The date is
            // DateTime.MinValue and the empty string sits where ResolutionVersion would go, so
            // problem 2003 keeps its stored date and version "1".
            Invoke(g, "UpdateReviewProblemsResolutionStatus", DateTime.MinValue, "WAIV", "BOB", "", "Checked again");

            var p = Load<ReviewProblem>(2003);
            // Problem 2003 already had comments, so the new text follows them after "<br><br>".
            Assert.Equal(("WAIV", "BOB", new DateTime(2026, 12, 3, 14, 0, 0), "1", "Replaced with a smaller sign.<br><br>Checked again"),
                (p.Resolution.Code, p.ResolvedBy.EmployeeID, p.ResolutionDate, p.ResolutionVersion, p.Comments));
            p = Load<ReviewProblem>(2001);
            // For problem 2001 the comments come out as the new text alone, with no leading break.
            Assert.Equal(("WAIV", "BOB", "Checked again"), (p.Resolution.Code, p.ResolvedBy.EmployeeID, p.Comments));
        }
    }
}
