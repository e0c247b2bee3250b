using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx;
using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Confirmation page for deleting a trade review; behaviour comes from the markup and base
    /// Page, with no server-side logic here.
    /// </summary>
    public class TradeReviewDeleteConfirm : Welririx.UI.Web.Controls.Page
    {
        #region Protected Controls

        protected GroupBox GroupBox1;
        protected NavigationBar NavigationBar1;
        protected TextButton tbTradeDeleteConfirm;

        #endregion

        #region Page Events

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so the ID and Load handler are set
            // before the base init raises events.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "TradeInspectionDeleteConfirm";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }
}
