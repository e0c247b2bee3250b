/*
 * Tests the review viewer, its detail editor, the detail log and the review search, each started
 * as ALICE or BOB. The tests drive applets by handler name, then read back the queued UI commands
 * and the rows reloaded from the store. The commands checked are message boxes, tab and button
 * states, control attributes and validation messages. The helpers filter the command list by type.
 * SaveButton takes the last btSaveOnNavBar setting, so only the final state after a load or
 * navigation counts.
 */
using System;
using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
    public class ViewerTests : TestData
    {
        const string Viewer = "Welririx.CDR.TradeLicense.TradeReviewViewerApplet";
        const string Detail = "Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet";

        /// <summary>
        /// The command list is not cleared between Invoke calls here unless a test clears it, so
        /// commands from earlier actions match too.
        /// </summary>
        static bool Shown<T>(VisualApplet a, Func<T, bool> match) => a.Commands.OfType<T>().Any(match);
        /// <summary>
        /// Reads only the applet's own message-box commands, not host messages, in command order.
        /// </summary>
        static string[] Messages(VisualApplet a) => a.Commands.OfType<CmdShowMessageBox>().Select(m => m.Message).ToArray();
        /// <summary>
        /// Last throws, failing the test, when no state for this button was queued.
        /// </summary>
        static CmdSetInternalButtonDisabled SaveButton(VisualApplet a) => a.Commands.OfType<CmdSetInternalButtonDisabled>().Last(c => c.ButtonId == "btSaveOnNavBar");

        /// <summary>A: the viewer opens on the review; Edit then Update stores the changed field and reports it.</summary>
        [Fact]
        public void ViewReview_EditAndUpdateStoresReview()
        {
            var v = Start(Viewer, Alice, 1001);
            Assert.Equal("~/TradeReviewViewer.aspx", TopWindow(v).Url);
            // Edit must succeed for ALICE and raise no message box before the bound field is
            // changed.
            Assert.True(Invoke(v, "InfoEdit").IsSuccess);
            Assert.Empty(Messages(v));
            SetControlValue(v, "ebComments", "Checked again.", "Review.Comments");
            // UpdateRule stores the bound Review.Comments and queues a success command.
            Assert.True(Invoke(v, "UpdateRule").IsSuccess);
            Assert.Equal("Checked again.", Load<Review>(1001).Comments);
            Assert.Contains(v.Commands, c => c is CmdUpdateRecordSuccess);
        }

        /// <summary>A: Edit without the Update rights shows NoEditAccess.</summary>
        [Fact]
        public void ViewReview_EditWithoutRightsIsRefused()
        {
            var v = Start(Viewer, Bob, 1004);
            Invoke(v, "InfoEdit");
            Assert.Equal(new[] { "You have no right to edit this review." }, Messages(v));
        }

        /// <summary>A: Next/Previous reapply the tab rights (all hidden → placeholder, Reports off) and the constraints.</summary>
        [Fact]
        public void ViewReview_NavigationReappliesRightsAndConstraints()
        {
            var b = Start(Viewer, Bob, 1004);
            // BOB may see no tab of 1003, so the placeholder tab shows and Reports is disabled.
            Invoke(b, "InfoNextButtonClicked", 1003, false);
            Assert.True(Shown<CmdShowTab>(b, t => t.TabId == "tabPageHidden" && t.Show));
            Assert.True(Shown<CmdSetInternalButtonDisabled>(b, c => c.ButtonId == "btReports" && c.Disabled));

            var a = Start(Viewer, Alice, 1004);
            // The two boxes are emptied as control values only, with no bind; the move to 1001
            // must hide both.
            SetControlValue(a, "ebPriority", "");
            SetControlValue(a, "ebCategoryType", "");
            Invoke(a, "InfoNextButtonClicked", 1001, false);
            Assert.False(Shown<CmdShowTab>(a, t => t.TabId == "tabPageHidden" && t.Show));
            foreach (var id in new[] { "ebPriority", "ebCategoryType" })
                Assert.True(Shown<CmdSetControlAttribute>(a, c => c.ControlId == id && c.Attribute == "Visible" && !c.Value));
            // Clearing the queue makes the checks below see only the Previous move's commands; the
            // earlier hide commands would otherwise still be present.
            a.Commands.Clear();
            Invoke(a, "InfoPreviousButtonClicked", 1004, false);
            foreach (var id in new[] { "ebPriority", "ebCategoryType" })
                Assert.True(Shown<CmdSetControlAttribute>(a, c => c.ControlId == id && c.Attribute == "Visible" && c.Value));
        }

        /// <summary>A: deleting a license detail needs Delete on the detail type's access path, row by row.</summary>
        [Fact]
        public void ViewReview_LicenseDetailDeleteChecksPerTypeRights()
        {
            var b = Start(Viewer, Bob, 1004);
            DeleteLicenseDetails(b, 502);
            // BOB's refusal names the detail's type, Seating Capacity, and row 502 stays.
            Assert.True(Shown<CmdSetValidationMsg>(b, m => m.Message.Contains("Seating Capacity")));
            Assert.False(new LicenseDetail { LicenseDetailKey = 502 }.LoadByKey().IsNoDataFound);

            var a = Start(Viewer, Alice, 1004);
            // ALICE holds the Delete right on that type, so the same delete succeeds and removes
            // 502.
            Assert.True(DeleteLicenseDetails(a, 502).IsSuccess);
            Assert.True(new LicenseDetail { LicenseDetailKey = 502 }.LoadByKey().IsNoDataFound);

            int refused = RefusedLicenseDetail();
            a = Start(Viewer, Alice, 1001);
            // Detail 501 is deleted while the one whose type has AccessId 0 is refused, in a
            // single call.
            DeleteLicenseDetails(a, 501, refused);
            Assert.True(new LicenseDetail { LicenseDetailKey = 501 }.LoadByKey().IsNoDataFound);
            Assert.False(new LicenseDetail { LicenseDetailKey = refused }.LoadByKey().IsNoDataFound);
        }

        /// <summary>B: Save &amp; Close stores the detail and closes the viewer.</summary>
        [Fact]
        public void ViewDetail_SaveAndCloseStoresAndCloses()
        {
            var d = Start(Detail, Alice, 3001);
            Assert.True(InitialLoad(d).IsSuccess);
            // After InitialLoad, Save is enabled for ALICE.
            Assert.False(SaveButton(d).Disabled);
            SetControlValue(d, "ebDetailValue", "130", "ReviewDetail.Value");
            Assert.True(Invoke(d, "OnClickSaveAndClose").IsSuccess);
            // Save & Close closes the window, so TopWindow returns null, and the value 130 is
            // stored.
            Assert.Null(TopWindow(d));
            Assert.Equal("130", Load<ReviewDetail>(3001).Value);
        }

        /// <summary>B: Save is disabled without the Update rights; a failed save says so and keeps the window.</summary>
        [Fact]
        public void ViewDetail_SaveRightsAndFailure()
        {
            var b = Start(Detail, Bob, 3003);
            InitialLoad(b);
            Assert.True(SaveButton(b).Disabled);

            var a = Start(Detail, Alice, 3002);
            // The stored row behind ALICE's open detail 3002 is deleted under it, so the save
            // fails, shows "Save Failed" and keeps the window.
            Load<ReviewDetail>(3002).Delete();
            Assert.False(Invoke(a, "OnClickSaveAndClose").IsSuccess);
            Assert.Contains("Save Failed", Messages(a));
            Assert.NotNull(TopWindow(a));
        }

        /// <summary>C: the log lists the detail's records, the change of a save in B included.</summary>
        [Fact]
        public void DetailLog_ListsChangesOfSave()
        {
            var d = Start(Detail, Alice, 3001);
            SetControlValue(d, "ebDetailValue", "130", "ReviewDetail.Value");
            // OnSave with "Save" changes 120 to 130, and the log applet then takes the key as a
            // string.
            Invoke(d, "OnSave", "Save");
            var log = Start("Welririx.CDR.TradeLicense.TradeReviewViewerDetailLogApplet", Alice, "3001");
            Assert.Equal("~/TradeReviewViewerDetailLog.aspx", TopWindow(log).Url);
            var rows = log.CompList.GetById<ReviewDetailLogCollection>("ReviewDetailLog").Cast<ReviewDetailLog>().ToList();
            // Two log records exist for 3001, one of them this change by ALICE.
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, l => l.FieldName == "Value" && l.OldValue == "120" && l.NewValue == "130" && l.EmployeeID == "ALICE");
        }

        /// <summary>D: the search control's criteria narrow the grid.</summary>
        [Fact]
        public void SearchReviews_CriteriaNarrowGrid()
        {
            var s = Start("Welririx.Search.SearchApplet", Alice, "~/SearchTradeReviews.ascx");
            var gs = new GridState("s_gTradeReviews") { KeyColumn = "k" };
            gs.Columns.Add(new GridColumn("k", "Review #", "Review.ReviewKey"));
            SetControlValue(s, "s_gTradeReviews", gs);
            s.VContext.ControlValues["EditBoxGridName"] = "s_gTradeReviews";
            SetControlValue(s, "s_ebReviewType", "FIRE", "Review.ReviewType.Code");
            s.Registry["s_ebReviewType"].Kind = "EditBox";
            // The checkbox is bound to the result code with a single space as its CheckedValue,
            // and is combined with the FIRE review type.
            SetControlValue(s, "s_cbNoResultRecorded", true, "Review.ReviewResult.Code");
            s.Registry["s_cbNoResultRecorded"].Kind = "CheckBox";
            s.Registry["s_cbNoResultRecorded"].CheckedValue = " ";
            Assert.True(Invoke(s, "PerformSearch").IsSuccess);
            // The keys are sorted before comparing, so the test does not depend on the order the
            // search returns rows.
            Assert.Equal(new[] { 1001, 1005, 1010 }, gs.Rows.Select(r => Convert.ToInt32(r.Key)).OrderBy(k => k));
        }
    }
}
