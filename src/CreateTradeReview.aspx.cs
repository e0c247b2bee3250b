/*
 * Code-behind for the page that creates a trade license review. It declares the page's controls
 * and, during OnInit, runs InitializeComponent before base.OnInit. InitializeComponent hooks a
 * TextChanged handler to the license number box, names the applet class by string, sets the header
 * title and attaches Page_Load. Page_Load and the TextChanged handler are both empty.
 */
using System;
using System.ComponentModel;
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
	/// <summary>
	/// Summary description for CreateTradeReview.aspx.
	/// </summary>
	public class CreateTradeReview : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// These protected fields are filled by ASP.NET from the page markup, so each name must
		/// match a control ID there.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateTradeReview;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseNumber;
        protected Welririx.UI.Web.Controls.EditBox ebReviewType;
        protected Welririx.UI.Web.Controls.EditBox ebDepartment;
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.EditBox ebDueDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
        protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
        protected Welririx.UI.Web.Controls.HTMLComments hcComments;


		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		override protected void OnInit(EventArgs e)
		{
	
			// Runs before base.OnInit, so the applet name, header title and Load handler are
			// already set when the base initialization runs.
			InitializeComponent();


			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebLicenseNumber.TextChanged += new System.EventHandler(this.EditBox1_TextChanged);
			base.Applet = "Welririx.CDR.TradeLicense.CreateTradeReviewApplet";
			base.HeaderTitle = "Create Trade License Review";
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Empty, so the TextChanged wiring on the license number box has no effect in this class.
		/// </summary>
		private void EditBox1_TextChanged(object sender, System.EventArgs e)
		{

		}


	}
}
