/*
 * Backs a user control with no code of its own: Page_Load is empty, so only the control's markup
 * is shown.
 */
namespace Welririx.CDR.TradeLicense
{
    using System;
    using System.Web;
    using System.Web.Mail;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for TradeReviewViewerDetailsTab.
	/// </summary>
	public class TradeReviewViewerDetailsTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// Empty handler; nothing in this class runs per request.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
