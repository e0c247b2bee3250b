using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;
using Xunit.Abstractions;

namespace Welririx.CDR.TradeLicense.Tests
{
    public class RecordResultTests : TestData
    {
        readonly ITestOutputHelper o;
        public RecordResultTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Scratch()
        {
            var rr = AppletHost.Start("Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet", Alice, 1010);
            AppletHost.SetControlValue(rr, "tp_c_gridReviewDetails", new GridState("tp_c_gridReviewDetails"));
            var r = AppletHost.Invoke(rr, "OnAddReviewDetail");
            o.WriteLine(r.Description);
            var pop = rr.Children.Last();
            o.WriteLine(pop.GetType().Name);
            var g = new GridState("ReviewDetailTypeGrid"); g.Columns.Add(new GridColumn("k", "", "ReviewDetailType.ReviewDetailTypeKey")); g.AddRow(41).Selected = true;
            AppletHost.SetControlValue(pop, "ReviewDetailTypeGrid", g);
            r = AppletHost.Invoke(pop, "OnSelect");
            o.WriteLine(r.Description + r.IsSuccess);
            foreach (var c in rr.Commands) o.WriteLine(c.ToString());
            o.WriteLine(Load<Review>(1010).ReviewDetails.Count.ToString());
        }
    }
}
