/*
 * Opens a window that lists the log entries for one review detail. InitView creates a review
 * detail component and a log collection, registers both in the applet's component list under fixed
 * ids, loads both by the same integer key when one is given, and then opens the log page.
 * SetDefaultValues only wraps the base call so that an exception shows in an error box.
 */
namespace Welririx.CDR.TradeLicense {
	using System;
	using System.Web;
	using System.Web.Mail;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;

	using Welririx.Core;
    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    ///		Summary description for TradeReviewViewerDetailLogApplet.
    /// </summary>
    public class TradeReviewViewerDetailLogApplet : ChildVisualApplet
    {
        #region private data members
        /// <summary>
        /// The review detail component id.
        /// </summary>
        private const String m_REVIEWDETAIL = "ReviewDetail";

        /// <summary>
        /// The review detail log collection moniker.
        /// </summary>
        private const String m_REVIEWDETAILLOG = "ReviewDetailLog";

        /// <summary>
        /// The Review Detail moniker
        /// </summary>
        private const String ReviewDetailMoniker = "Welririx.CDR.TradeLicense.ReviewDetail";

        /// <summary>
        /// The Review Detail Log collection moniker
        /// </summary>
        private const String ReviewDetailLogCollectionMoniker = "Welririx.CDR.TradeLicense.ReviewDetailLogCollection";
        #endregion

        /// <summary>
        /// Initialize default applet values.this is performed on apply new and process list row
        /// </summary>
        /// <returns>Result object</returns>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            try
            {
                // If the base call throws, result keeps its Success value and the error box is the
                // only report.
                result = base.SetDefaultValues();
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
        public override Result InitView(object oKey)
        {
            Result result = Result.Success;

            try
            {
                // A null oKey throws here; the catch below turns it into an error box.
                string key = oKey.ToString();

                IReviewDetail dtlScr = (IReviewDetail)this.NewComponent(ReviewDetailMoniker);
                IReviewDetailLogCollection dtlLogCol = (IReviewDetailLogCollection)this.NewComponent(ReviewDetailLogCollectionMoniker);

                // Registering and opening the window happen only when both components were
                // created; otherwise Success is returned and nothing opens.
                if (dtlScr != null && dtlLogCol != null)
                {
                    this.CompList.Add(dtlScr, m_REVIEWDETAIL);
                    this.CompList.Add(dtlLogCol, m_REVIEWDETAILLOG);


                    // An empty key skips loading, so the page opens with both components
                    // registered but not loaded.
                    if (key.Length > 0)
                    {
                        // A non-numeric key such as "12a" makes int.Parse throw a FormatException,
                        // which the catch handles.
                        dtlScr.ReviewDetailKey = int.Parse(key);
                        // The collection is filtered by the same key as the detail, e.g. key "42"
                        // sets both values to 42.
                        dtlLogCol.ReviewDetail = int.Parse(key);

                        result = dtlScr.LoadByKey();
                        // The log collection loads only after the detail loads; a failed detail
                        // load is returned as it is.
                        if (result.IsSuccess)
                        {
                            result = dtlLogCol.Load();
                        }
                    }

                    // Runs whatever the load results were.
                    this.OpenWindow(this.PagePath + "/TradeReviewViewerDetailLog.aspx", 673, 536);
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
	}
}
