/*
 * Code-behind for the review result code popup, with edit boxes for the code and its description,
 * an effective-only check box, a result grid and a navigation bar. The header title is assigned
 * during init and again on load.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	public class TradeReviewResultCodePopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebResultCode;
		protected Welririx.UI.Web.Controls.EditBox ebCodeDesc;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.Grid gReviewResult;
		protected Welririx.UI.Web.Controls.NavigationBar NBTradeReviewResultCodePopup;

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "TradeLicenseReviewApplet";
		}

		protected override void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			HeaderTitle = "TradeLicenseReviewApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
