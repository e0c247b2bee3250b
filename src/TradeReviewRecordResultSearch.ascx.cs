/*
 * Code-behind for the trade review result search user control. It declares protected fields for
 * the review grid, the reviewer edit box, five buttons, the search-criteria group box, the
 * navigation bar and two grid columns, all bound from the control's markup. During init it
 * attaches an empty Load handler.
 */
using System;
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.Data;

namespace Welririx.CDR.TradeLicense
{
	public abstract class TradeReviewRecordResultSearch : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gTradeReviews;
		protected Welririx.UI.Web.Controls.EditBox ebReviewer;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.Button button5;
		protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewDueDate;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewTypeNo;
		protected Welririx.UI.Web.Controls.Button button1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{ 
			// The Load handler is attached here, during init, so it is already in place when the
			// Load event fires later in the page lifecycle.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
