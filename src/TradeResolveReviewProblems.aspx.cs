/*
 * Code-behind for the page that resolves a review problem. It declares the form, the resolve code,
 * resolution date/time, resolved-by and version boxes, and the comments area. Page_Load is empty,
 * so the page relies on its base class and its applet.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.TypedParameters;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Search;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.TradeLicense
{
	public class TradeResolveReviewProblems : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET binds these fields to the page markup, so their names must match the control
		/// IDs.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;
		protected Welririx.UI.Web.Controls.EditBox ebResolveCode;
		protected Welririx.UI.Web.Controls.EditBox ebResolutionDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedBy;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedVersion;
		protected Welririx.UI.Web.Controls.GroupBox gbHtmlComments;
		protected Welririx.UI.Web.Controls.HTMLComments htmlReviewProblemsComments;
       

		protected void Page_Load(object sender, System.EventArgs e)
		{
		} 
	}
}
