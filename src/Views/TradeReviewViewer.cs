namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Page class of TradeReviewViewer.aspx (tab pane tpReviewApplInfo); the applet casts its page to it.
    /// </summary>
    public class TradeReviewViewer : Welririx.UI.Web.Controls.Page
    {
    }
}
