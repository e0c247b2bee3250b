/*
 * Code-behind for the resolution information page, holding a navigation bar, a text template and
 * edit boxes for the resolution and its date and time. It sets the header title to "Resolution
 * Information" both during init and on load.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	public class TradeReviewResolveInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NBTradeResolveInfo;
		protected Welririx.UI.Web.Controls.TextTemplate ttResolveInfo;
		protected Welririx.UI.Web.Controls.EditBox EBResolution;
		protected Welririx.UI.Web.Controls.EditBox EBResolveDateTime;

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "Resolution Information";
		}

		protected override void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			HeaderTitle = "Resolution Information";
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
