using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.TradeLicense
{
  /// <summary>
  /// Review details popup page; the grid, column and button fields are bound by the framework from
  /// the markup, not set in this class.
  /// </summary>
  public class TradeReviewDetailsPopup : Welririx.UI.Web.Controls.Page
  {
    #region Protected Controls

    protected GridColumn intName;
    protected NavigationBar PageNavBar;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.Button button2;
    protected Welririx.UI.Web.Controls.Button button3;
    protected GridColumn gridColumn1;
    protected GridColumn gridColumn2;
    protected GridColumn gridColumn3;
    protected GridColumn gridColumn4;
    protected GridColumn gridColumn5;
    /// <summary>
    /// Grid control for review detail types, declared so the markup control can be reached from
    /// code.
    /// </summary>
    protected Grid ReviewDetailTypeGrid;
    protected GridColumn gridColumn6;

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
      // InitializeComponent runs first so the Load handler is attached before base initialisation
      // finishes.
      base.OnInit(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

  }
}
