/*
 * Code-behind for a page about bulk record review problems. It only derives from the framework
 * Page and has an empty Page_Load, so all its behavior comes from the base class and the markup.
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
	public class TradeBulkRecordReviewProblems : Welririx.UI.Web.Controls.Page
	{

		//*************************Page Load*************************
		protected void Page_Load(object sender, System.EventArgs e) 
		{ 
		}//

	}
}
