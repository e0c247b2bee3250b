using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>Base of the module's lookup popups: shows a list registered as "List" in a grid and closes with
    /// the grid's posted state.</summary>
    public class TradePopupApplet : ChildVisualApplet
    {
        /// <summary>Id of the grid whose state is returned.</summary>
        protected virtual string GridId => "gList";

        protected Result Show(IComponent list, string page)
        {
            CompList.Add(list, "List");
            return OpenWindow(PagePath + "/" + page, 640, 480);
        }

        /// <summary>What the caller's callback receives: the grid state.</summary>
        protected virtual object[] Values(GridState gs) => new object[] { gs };

        /// <summary>Button method: closes with the chosen row (without values when none is chosen).</summary>
        public Result OnSelect()
        {
            GridState gs = GetControlValContaining(GridId) as GridState;
            return gs?.SelectedKey == null ? CloseView() : CloseView(Values(gs));
        }

        protected static DBOperativeCollection Where(string path, ComparisonOperator op, object value)
        {
            var ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", path, op, value));
            return ops;
        }
    }

    /// <summary>Lists the trade licenses; the grid's key is the license number.</summary>
    public class TradeLicensesPopupApplet : TradePopupApplet
    {
        public override Result InitView(object multiSelect)
        {
            var list = new TradeLicenseCollection { User = CurrentUser };
            list.Load((DBOperativeCollection)null);
            return Show(list, "TradeLicensesPopup.aspx");
        }
    }

    /// <summary>Gets (true, review, true, code, description); lists the review types of the review's license
    /// type whose code starts with code.</summary>
    public class TradeReviewTypePopupApplet : TradePopupApplet
    {
        public Result InitView(params object[] args)
        {
            var review = (IReview)args[1];
            DBOperativeCollection ops = Where("ReviewType.LicenseType", ComparisonOperator.Equal, review.TradeLicense.LicenseType.LicenseTypeKey);
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewType.Code", ComparisonOperator.LikeOperator, Convert.ToString(args[3]).Trim() + "%"));
            var list = new ReviewTypeCollection { User = CurrentUser };
            list.Load(ops);
            return Show(list, "TradeReviewTypePopup.aspx");
        }
    }

    /// <summary>Gets (filter group, review type key, code); lists the result codes allowed for that review type
    /// that start with code. Returns the chosen code as a plain value (the callers write it into the box that opened the popup).</summary>
    public class TradeFilterCodePopupApplet : TradePopupApplet
    {
        protected override object[] Values(GridState gs) => new object[] { Convert.ToString(gs.SelectedKey) };

        public Result InitView(params object[] args)
        {
            var group = (CDRFilterCodeGroupType)args[0];
            int typeKey = Convert.ToInt32(args[1]);
            string code = Convert.ToString(args[2]).Trim();
            var all = new ReviewResultCollection { User = CurrentUser };
            all.Load((DBOperativeCollection)null);
            var list = new ReviewResultCollection();
            foreach (ReviewResult r in all)
                if (!string.IsNullOrWhiteSpace(r.Code) && r.Code.StartsWith(code, StringComparison.OrdinalIgnoreCase) && CDRUtils.ValidateFilterCode(CDRProductFamily.TradeLicense, group, typeKey, r.Code, CurrentUser))
                    list.Add(r);
            return Show(list, "TradeFilterCodePopup.aspx");
        }
    }

    /// <summary>Gets (review result, group of reviews); searches the result codes by code and description
    /// (with "effective only" checked: only codes allowed for every review of the group). The grid's key is
    /// the code.</summary>
    public class TradeReviewResultCodePopupApplet : TradePopupApplet
    {
        protected override string GridId => "gReviewResult";

        public Result InitView(params object[] args)
        {
            CompList.Add(args[0], "ReviewResult");
            CompList.Add(args[1], "Reviews");
            OnSearch(true);
            return OpenWindow(PagePath + "/TradeReviewResultCodePopup.aspx", 640, 480);
        }

        /// <summary>Button method: lists the codes matching the criteria.</summary>
        public Result OnSearch() => OnSearch(GetControlValContaining("ckEffectiveOnly") as bool? ?? true);

        Result OnSearch(bool effectiveOnly)
        {
            var crit = (ReviewResult)CompList.GetByID("ReviewResult");
            var reviews = (IReviewCollection)CompList.GetByID("Reviews");
            string code = (crit.Code ?? "").Trim(), desc = (crit.Description ?? "").Trim();
            var all = new ReviewResultCollection { User = CurrentUser };
            all.Load((DBOperativeCollection)null);
            var list = new ReviewResultCollection();
            foreach (ReviewResult r in all)
                if (!string.IsNullOrWhiteSpace(r.Code) && r.Code.StartsWith(code, StringComparison.OrdinalIgnoreCase)
                    && (r.Description ?? "").IndexOf(desc, StringComparison.OrdinalIgnoreCase) >= 0
                    && (!effectiveOnly || reviews.Cast<IReview>().All(v => CDRUtils.ValidateFilterCode(
                        CDRProductFamily.TradeLicense, CDRFilterCodeGroupType.Result, v.ReviewType.ReviewTypeKey, r.Code, CurrentUser))))
                    list.Add(r);
            return CompList.Add(list, "List");
        }
    }

    /// <summary>Base of the detail-type popups: the callback's third value is the chosen type key.</summary>
    public class TradeDetailTypePopupApplet : TradePopupApplet
    {
        protected override object[] Values(GridState gs) => new object[] { gs, gs.SelectedKey, Convert.ToString(gs.SelectedKey) };
    }

    /// <summary>Gets (review type key, true); lists the review detail types of that review type.</summary>
    public class TradeReviewDetailsPopupApplet : TradeDetailTypePopupApplet
    {
        protected override string GridId => "ReviewDetailTypeGrid";

        public Result InitView(int reviewTypeKey, bool multiSelect)
        {
            var list = new ReviewDetailTypeCollection { User = CurrentUser };
            list.Load(Where("ReviewDetailType.ReviewType", ComparisonOperator.Equal, reviewTypeKey));
            return Show(list, "TradeReviewDetailsPopup.aspx");
        }
    }

    /// <summary>Gets (license type key[, true]); lists the license detail types of that license type.</summary>
    public class TradeLicenseDetailsPopupApplet : TradeDetailTypePopupApplet
    {
        public override Result InitView(object licenseTypeKey)
        {
            var list = new LicenseDetailTypeCollection { User = CurrentUser };
            list.Load(Where("LicenseDetailType.LicenseType", ComparisonOperator.Equal, Convert.ToInt32(licenseTypeKey)));
            return Show(list, "TradeLicenseDetailsPopup.aspx");
        }

        public Result InitView(int licenseTypeKey, bool multiSelect) => InitView((object)licenseTypeKey);
    }
}
