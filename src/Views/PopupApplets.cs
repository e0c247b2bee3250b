using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Base of the module's lookup popups: shows a list registered as "List" in a grid and closes with
    /// the grid's posted state.
    /// </summary>
    public class TradePopupApplet : ChildVisualApplet
    {
        #region private data members
        /// <summary>
        /// The list moniker.
        /// </summary>
        protected const String m_LIST = "List";

        /// <summary>
        /// The Review Result collection moniker
        /// </summary>
        private const String ReviewResultCollectionMoniker = "Welririx.CDR.TradeLicense.ReviewResultCollection";
        #endregion

        /// <summary>
        /// Id of the grid whose state is returned.
        /// </summary>
        protected virtual string GridId
        {
            get { return "gList"; }
        }

        /// <summary>
        /// Registers the list and opens the popup page.
        /// </summary>
        protected Result Show(IComponent list, string page)
        {
            CompList.Add(list, m_LIST);
            return OpenWindow(PagePath + "/" + page, 640, 480);
        }

        /// <summary>
        /// What the caller's callback receives: the grid state.
        /// </summary>
        protected virtual object[] Values(GridState gs)
        {
            return new object[] { gs };
        }

        /// <summary>
        /// Button method: closes with the chosen row (without values when none is chosen).
        /// </summary>
        public Result OnSelect()
        {
            Result result = Result.Success;

            try
            {
                GridState gs = GetControlValContaining(GridId) as GridState;
                if (gs == null || gs.SelectedKey == null)
                {
                    result = CloseView();
                }
                else
                {
                    result = CloseView(Values(gs));
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// The operatives selecting the records whose path compares to value.
        /// </summary>
        protected static DBOperativeCollection Where(string path, ComparisonOperator op, object value)
        {
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", path, op, value));
            return ops;
        }

        /// <summary>
        /// The result codes that start with code (in any case), whose description contains desc, and that
        /// the filter code group allows for each review type key in typeKeys.
        /// </summary>
        protected ReviewResultCollection FindResultCodes(string code, string desc, CDRFilterCodeGroupType group, ArrayList typeKeys)
        {
            ReviewResultCollection all = (ReviewResultCollection)this.NewComponent(ReviewResultCollectionMoniker);
            ReviewResultCollection list = (ReviewResultCollection)this.NewComponent(ReviewResultCollectionMoniker);
            all.Load((DBOperativeCollection)null);
            foreach (IReviewResult result in all)
            {
                bool found = !String.IsNullOrWhiteSpace(result.Code) && result.Code.StartsWith(code, StringComparison.OrdinalIgnoreCase)
                    && (result.Description ?? "").IndexOf(desc, StringComparison.OrdinalIgnoreCase) >= 0;
                // Each type key is checked only while the earlier ones allowed the code.
                foreach (int typeKey in typeKeys)
                {
                    found = found && CDRUtils.ValidateFilterCode(CDRProductFamily.TradeLicense, group, typeKey, result.Code, CurrentUser);
                }
                if (found)
                {
                    list.Add(result);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Lists the trade licenses; the grid's key is the license number.
    /// </summary>
    public class TradeLicensesPopupApplet : TradePopupApplet
    {
        public override Result InitView(object multiSelect)
        {
            Result result = Result.Success;

            try
            {
                TradeLicenseCollection list = (TradeLicenseCollection)this.NewComponent("Welririx.CDR.TradeLicense.TradeLicenseCollection");
                list.Load((DBOperativeCollection)null);
                result = Show(list, "TradeLicensesPopup.aspx");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Gets (true, review, true, code, description); lists the review types of the review's license
    /// type whose code starts with code.
    /// </summary>
    public class TradeReviewTypePopupApplet : TradePopupApplet
    {
        public Result InitView(params object[] args)
        {
            Result result = Result.Success;

            try
            {
                IReview review = (IReview)args[1];
                DBOperativeCollection ops = Where("ReviewType.LicenseType", ComparisonOperator.Equal, review.TradeLicense.LicenseType.LicenseTypeKey);
                ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewType.Code", ComparisonOperator.LikeOperator, Convert.ToString(args[3]).Trim() + "%"));
                IReviewTypeCollection list = (IReviewTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCollection");
                list.Load(ops);
                result = Show(list, "TradeReviewTypePopup.aspx");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Gets (filter group, review type key, code); lists the result codes allowed for that review type
    /// that start with code. Returns the chosen code as a plain value (the callers write it into the box
    /// that opened the popup).
    /// </summary>
    public class TradeFilterCodePopupApplet : TradePopupApplet
    {
        protected override object[] Values(GridState gs)
        {
            return new object[] { Convert.ToString(gs.SelectedKey) };
        }

        public Result InitView(params object[] args)
        {
            Result result = Result.Success;

            try
            {
                CDRFilterCodeGroupType group = (CDRFilterCodeGroupType)args[0];
                ArrayList typeKeys = new ArrayList();
                typeKeys.Add(Convert.ToInt32(args[1]));
                string code = Convert.ToString(args[2]).Trim();
                result = Show(FindResultCodes(code, "", group, typeKeys), "TradeFilterCodePopup.aspx");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Gets (review result, group of reviews); searches the result codes by code and description
    /// (with "effective only" checked: only codes allowed for every review of the group). The grid's key is
    /// the code.
    /// </summary>
    public class TradeReviewResultCodePopupApplet : TradePopupApplet
    {
        #region private data members
        /// <summary>
        /// The review result (search criteria) moniker.
        /// </summary>
        private const String m_REVIEWRESULT = "ReviewResult";

        /// <summary>
        /// The review collection moniker.
        /// </summary>
        private const String m_REVIEWS = "Reviews";
        #endregion

        protected override string GridId
        {
            get { return "gReviewResult"; }
        }

        public Result InitView(params object[] args)
        {
            Result result = Result.Success;

            try
            {
                CompList.Add(args[0], m_REVIEWRESULT);
                CompList.Add(args[1], m_REVIEWS);
                OnSearch(true);
                result = OpenWindow(PagePath + "/TradeReviewResultCodePopup.aspx", 640, 480);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Button method: lists the codes matching the criteria.
        /// </summary>
        public Result OnSearch()
        {
            Result result = Result.Success;

            try
            {
                // Effective only stays on unless the check box posted a value.
                bool effectiveOnly = true;
                object effective = GetControlValContaining("ckEffectiveOnly");
                if (effective is bool)
                {
                    effectiveOnly = (bool)effective;
                }
                result = OnSearch(effectiveOnly);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Lists as "List" the codes matching the criteria (with effectiveOnly: allowed for every review).
        /// </summary>
        private Result OnSearch(bool effectiveOnly)
        {
            IReviewResult criteria = (IReviewResult)CompList.GetByID(m_REVIEWRESULT);
            IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_REVIEWS);
            string code = "";
            string desc = "";
            if (criteria.Code != null)
                code = criteria.Code.Trim();
            if (criteria.Description != null)
                desc = criteria.Description.Trim();
            ArrayList typeKeys = new ArrayList();
            if (effectiveOnly)
            {
                foreach (IReview review in reviews)
                {
                    typeKeys.Add(review.ReviewType.ReviewTypeKey);
                }
            }
            return CompList.Add(FindResultCodes(code, desc, CDRFilterCodeGroupType.Result, typeKeys), m_LIST);
        }
    }

    /// <summary>
    /// Base of the detail-type popups: the callback's third value is the chosen type key.
    /// </summary>
    public class TradeDetailTypePopupApplet : TradePopupApplet
    {
        protected override object[] Values(GridState gs)
        {
            return new object[] { gs, gs.SelectedKey, Convert.ToString(gs.SelectedKey) };
        }
    }

    /// <summary>
    /// Gets (review type key, true); lists the review detail types of that review type.
    /// </summary>
    public class TradeReviewDetailsPopupApplet : TradeDetailTypePopupApplet
    {
        protected override string GridId
        {
            get { return "ReviewDetailTypeGrid"; }
        }

        public Result InitView(int reviewTypeKey, bool multiSelect)
        {
            Result result = Result.Success;

            try
            {
                ReviewDetailTypeCollection list = (ReviewDetailTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.ReviewDetailTypeCollection");
                list.Load(Where("ReviewDetailType.ReviewType", ComparisonOperator.Equal, reviewTypeKey));
                result = Show(list, "TradeReviewDetailsPopup.aspx");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Gets (license type key[, true]); lists the license detail types of that license type.
    /// </summary>
    public class TradeLicenseDetailsPopupApplet : TradeDetailTypePopupApplet
    {
        public override Result InitView(object licenseTypeKey)
        {
            Result result = Result.Success;

            try
            {
                LicenseDetailTypeCollection list = (LicenseDetailTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.LicenseDetailTypeCollection");
                list.Load(Where("LicenseDetailType.LicenseType", ComparisonOperator.Equal, Convert.ToInt32(licenseTypeKey)));
                result = Show(list, "TradeLicenseDetailsPopup.aspx");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }

        public Result InitView(int licenseTypeKey, bool multiSelect)
        {
            return InitView((object)licenseTypeKey);
        }
    }
}
