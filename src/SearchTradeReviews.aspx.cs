/*
 * Backs a review search form as a user control that holds references to its criteria inputs (edit
 * boxes, date and number ranges, check boxes) and a results grid with its columns. When the
 * control initialises, OnInit wires text-change handlers for three edit boxes and the Load
 * handler, then lets the base class finish initialisation; every wired handler body is empty, so
 * no search logic runs here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.Prefs;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Summary description for SearchTradeReviews.
    /// </summary>
    public abstract class SearchTradeReviews : System.Web.UI.UserControl
    {
        /// <summary>
        /// The control fields are protected and are not created here; InitializeComponent reads
        /// ebPriority, ebReviewType and ebAssignedTo, so those three must be set before OnInit
        /// runs, or attaching the handlers throws.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.Grid gTradeReviews;
        protected Welririx.UI.Web.Controls.GridColumn gcReviewApplKey;

        protected Welririx.UI.Web.Controls.NavigationBar nbSearchTradeReview;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.SearchRange srIssuedDate;
        protected Welririx.UI.Web.Controls.EditBox ebDepartment;

        protected Welririx.UI.Web.Controls.EditBox ebReviewType;
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.EditBox ebCompBy;
        protected Welririx.UI.Web.Controls.SearchRange srStartedDate;
        protected Welririx.UI.Web.Controls.SearchRange srCompletedDate;
        protected Welririx.UI.Web.Controls.SearchRange srDueDate;
        protected Welririx.UI.Web.Controls.EditBox ebResult;
        protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
        protected Welririx.UI.Web.Controls.SearchRange srReviewNo;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.CheckBox cbNoResultRecorded; //No Result Recorded criteria on Review Search Form
        protected Welririx.UI.Web.Controls.GridColumn gcDueDate;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        /// <summary>
        /// Runs on each Load event once OnInit has subscribed it, and does nothing.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the handlers are attached before the base class
            // raises the Init event and before any later Load or TextChanged event.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ebPriority.TextChanged += new System.EventHandler(this.ebPriority_TextChanged);
            this.ebReviewType.TextChanged += new System.EventHandler(this.ebReviewType_TextChanged);
            this.ebAssignedTo.TextChanged += new System.EventHandler(this.ebWorkType_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Subscribed to ebAssignedTo's TextChanged, not to a work-type box; like the other
        /// handlers it does nothing.
        /// </summary>
        private void ebWorkType_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void ebSuffix_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void ebReviewType_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void ebPriority_TextChanged(object sender, System.EventArgs e)
        {

        }


    }
}
