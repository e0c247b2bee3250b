using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Placeholder user control with no server-side behaviour, shown where no review detail
	/// applies.
	/// </summary>
	public class TradeReviewDetailBlankPage : System.Web.UI.UserControl
	{
    private void Page_Load(object sender, System.EventArgs e)
    {
    }
    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // Handlers are wired before base.OnInit so Page_Load is attached in time for the Load event.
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
	}
}
