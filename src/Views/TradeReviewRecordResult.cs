namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Page class of TradeReviewRecordResult.aspx (tab pane tpResultInfo); the applet casts its page to it.
    /// </summary>
    public class TradeReviewRecordResult : Welririx.UI.Web.Controls.Page
    {
    }
}
