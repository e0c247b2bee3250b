using System;
using System.Linq;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
    public class CreateReviewTests : TestData
    {
        const string Applet = "Welririx.CDR.TradeLicense.CreateTradeReviewApplet";

        /// <summary>Starts the applet (with a license number as key, or none) as the page does, first load included.</summary>
        static VisualApplet Start(IAccessUser user, params object[] key)
        {
            var a = Start(Applet, user, key);
            InitialLoad(a);
            a.SaveStateValue("ebActualTime", new EditBox { ID = "ebReviewActualTime" });
            return a;
        }

        /// <summary>Posts the form's values and presses Save.</summary>
        static Welririx.Core.Result Save(VisualApplet a, string license, string type, string result = "", string time = "1", string assignee = "BOB")
        {
            if (license != null) SetControlValue(a, "ebLicenseNumber", license, "Review.TradeLicense.LicenseNumber");
            SetControlValue(a, "ebReviewType", type, "Review.ReviewType.Code");
            SetControlValue(a, "ebReviewDescription", a.GetControlValue("ebReviewDescription") ?? "", "Review.ReviewType.Description");
            SetControlValue(a, "ebAssignedTo", assignee, "Review.AssignedTo.EmployeeID");
            SetControlValue(a, "ebDueDate", "2026-12-20", "Review.DueDate");
            SetControlValue(a, "ebReviewResult", result, "Review.ReviewResult.Code");
            SetControlValue(a, "ebReviewActualTime", time, "Review.ActualTime");
            a.VContext.SourceID = "btnSave";
            return Invoke(a, "SaveTradeReview");
        }

        static string Message(VisualApplet a, string box) => a.Commands.OfType<CmdSetValidationMsg>().LastOrDefault(m => m.ControlId == box)?.Message;

        static bool Stored(int key) => !new Review { ReviewKey = key }.LoadByKey().IsNoDataFound;

        /// <summary>A review is stored with its key, issue time, type number and scheduler; the status applet opens the viewer on it.</summary>
        [Fact]
        public void CreateReview_StoresReviewAndOpensViewer()
        {
            var a = Start(Alice);
            Assert.True(Save(a, "TL-2026-0101", "FIRE").IsSuccess);

            var r = Load<Review>(1011);
            Assert.Equal(101, r.TradeLicense.TradeLicenseKey);
            Assert.Equal(21, r.ReviewType.ReviewTypeKey);
            Assert.Equal(3, r.ReviewTypeNumber);
            Assert.Equal("ALICE", r.ScheduledBy.EmployeeID);
            Assert.True(r.IsAssigned);
            Assert.True((DateTime.Now - r.IssuedDateTime).TotalMinutes < 1);
            var status = a.Host.Applets.OfType<TradeLicenseStatusApplet>().Single();
            Assert.Equal("Successfully created Review #1011", status.GetControlValue("ebMessage"));
            Assert.Equal("~/TradeReviewViewer.aspx", TopWindow(status).Url);
        }

        /// <summary>Several matching types open the type popup; the chosen row fills the type and description boxes and the type key.</summary>
        [Fact]
        public void CreateReview_TypePopupFillsTypeAndDescription()
        {
            var a = Start(Alice);
            Save(a, "TL-2026-0101", "FI%");
            var popup = Assert.IsType<TradeReviewTypePopupApplet>(a.Children.Single());
            Assert.Equal(new[] { "FIRE", "FIREFU" }, ((ReviewTypeCollection)popup.CompList.GetByID("List")).Cast<IReviewType>().Select(t => t.Code));

            var gs = new GridState("gList") { KeyColumn = "gcReviewTypeKey" };
            gs.Columns.Add(new GridColumn("gcCode", "", "ReviewType.Code"));
            gs.Columns.Add(new GridColumn("gcDescription", "", "ReviewType.Description"));
            gs.Columns.Add(new GridColumn("gcReviewTypeKey", "", "ReviewType.ReviewTypeKey"));
            gs.AddRow("FIREFU", "Fire safety follow-up", 24).Selected = true;
            SetControlValue(popup, "gList", gs);
            Invoke(popup, "OnSelect");

            Assert.Equal("FIREFU", a.GetControlValue("ebReviewType"));
            Assert.Equal("Fire safety follow-up", a.GetControlValue("ebReviewDescription"));
            Assert.True(Save(a, null, (string)a.GetControlValue("ebReviewType")).IsSuccess);
            Assert.Equal(24, Load<Review>(1011).ReviewType.ReviewTypeKey);
        }

        /// <summary>A minus sign in the actual time is refused on the time box; nothing is stored.</summary>
        [Fact]
        public void CreateReview_NegativeActualTimeStoresNothing()
        {
            var a = Start(Alice);
            Save(a, "TL-2026-0101", "FIRE", time: "-1");
            Assert.Equal("The actual time may not be negative.", Message(a, "ebReviewActualTime"));
            Assert.False(Stored(1011));
        }

        /// <summary>A type of another license type gets InvalidReviewType (3885004); after the license is changed the review goes to the new license.</summary>
        [Fact]
        public void CreateReview_InvalidTypeThenOtherLicense()
        {
            var a = Start(Alice);
            Save(a, "TL-2026-0101", "HEALTH");
            Assert.Equal("The review type is not valid for this license.", Message(a, "ebReviewType"));
            Assert.False(Stored(1011));

            Assert.True(Save(a, "TL-2026-0102", "HEALTH").IsSuccess);
            Assert.Equal(102, Load<Review>(1011).TradeLicense.TradeLicenseKey);
        }

        /// <summary>Validate refuses a user without Create Review on the type, and a result the type's filter codes do not allow.</summary>
        [Fact]
        public void CreateReview_AccessAndFilterCodeRefusals()
        {
            var b = Start(Bob);
            Save(b, "TL-2026-0101", "FIRE");
            Assert.Equal("You have no right to create reviews of this type.", Message(b, "ebReviewType"));

            var a = Start(Alice);
            Save(a, "TL-2026-0101", "ZONING", "FAIL");
            Assert.Equal("The result code is not allowed for this review type.", Message(a, "ebReviewResult"));
            Assert.False(Stored(1011));
        }

        /// <summary>A re-review result opens the modal; Cancel closes it (the time box keeps its messages), OK stores the review and
        /// schedules a new open review of the license.</summary>
        [Fact]
        public void CreateReview_ReReviewModalSchedulesNextReview()
        {
            var a = Start(Alice);
            Save(a, "TL-2026-0101", "ZONING", "REREV");
            Assert.Equal("~/TradeReReview.aspx", TopWindow(a).Url);
            InitialLoad(a);
            Invoke(a, "OnCancelClick");
            Assert.Equal("~/CreateTradeReview.aspx", TopWindow(a).Url);
            Save(a, "TL-2026-0101", "ZONING", "REREV", "-1");
            Assert.Equal("The actual time may not be negative.", Message(a, "ebReviewActualTime"));
            Assert.False(Stored(1011));

            Save(a, "TL-2026-0101", "ZONING", "REREV");
            SetControlValue(a, "ebDueDate", "2027-01-10", "ReReview.DueDate");
            SetControlValue(a, "ebAssignedTo", "CAROL", "ReReview.AssignedTo.EmployeeID");
            Assert.True(Invoke(a, "OnReReviewOkay").IsSuccess);

            Assert.Equal("REREV", Load<Review>(1011).ReviewResult.Code);
            var next = Load<Review>(1012);
            Assert.Equal(101, next.TradeLicense.TradeLicenseKey);
            Assert.Equal(22, next.ReviewType.ReviewTypeKey);
            Assert.Equal(new DateTime(2027, 1, 10), next.DueDate);
            Assert.Equal("CAROL", next.AssignedTo.EmployeeID);
            Assert.True(string.IsNullOrWhiteSpace(next.ReviewResult.Code));
            Assert.Equal(2, Load<TradeLicense>(101).ProcessState.ProcessStateKey);
        }

        /// <summary>ProcessNextState moves the license (started by key) once its last open review has a result.</summary>
        [Fact]
        public void CreateReview_ResultOnLastOpenReviewMovesLicenseState()
        {
            var a = Start(Bob, "TL-2026-0104");
            Assert.True(Save(a, "TL-2026-0104", "HEALTH", "PASS").IsSuccess);
            Assert.Equal("PASS", Load<Review>(1011).ReviewResult.Code);
            Assert.Equal(2, Load<TradeLicense>(104).ProcessState.ProcessStateKey);
        }
    }
}
