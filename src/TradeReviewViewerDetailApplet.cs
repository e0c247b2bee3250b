namespace Welririx.CDR.TradeLicense
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mail;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    ///		Summary description for TradeReviewViewerDetailApplet.
    /// </summary>
    public class TradeReviewViewerDetailApplet : InfoViewerApplet
    {
        /// <summary>
        /// The review detail compliance component id.
        /// </summary>
        private const string m_DETAIL_ID = "ReviewDetail";
        /// <summary>
        /// The Navbar id.
        /// </summary>
        private const string m_NAVBARID = "nbDetail";
        /// <summary>
        /// The applet save button id.
        /// </summary>
        private const string m_SAVEBUTTONID = "btSaveOnNavBar";
        /// <summary>
        /// Save and Close button in NavBar. Do NOT move this line of code!
        /// </summary>
        private const string NavBarSaveNCloseButton = "btnSaveClose";

        #region Private data
        #endregion

        #region Constructors
        /// <summary>
        /// Explicit TradeReviewViewerDetailApplet constructor.
        /// </summary>
        public TradeReviewViewerDetailApplet()
        {
        }
        #endregion

        /// <summary>
        /// Cleans up any session stored values
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first, then the popup source key this applet stored in session is
            // removed.
            base.CleanUpStateSettings();

            // The key is built from the instance id plus a fixed suffix, so it is never null and
            // the removal always runs.
            if (this.SessionPopupSource != null)
            {
                this.VContext.Session.Remove(this.SessionPopupSource);
            }
        }

        /// <summary>
        /// Session key for last selected row in grid.
        /// </summary>
        protected string SessionPopupSource
        {
            // Scoped by applet instance id, so two open viewers keep separate source ids, e.g.
            // instance 42 gives "42_SOURCE".
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Disable/Enable SAVE button
        /// </summary>
        /// <param name="Disable">Disable flag. true if disable, else false</param>
        private Result DisableSaveButton(bool Disable)
        {
            Result res = Result.Success;

            //Add commands to set save and save&close buttons on nav bar
            res += this.Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEBUTTONID, Disable));
            // Save and Save&Close are always set together so neither stays enabled when the user
            // lacks update rights.
            res += this.Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveNCloseButton, Disable));

            return res;
        }   //  end DisableSaveButton

        //* R8.4 : Add "InitView" to handle client side action such as Cart, Report
        //*******************************************************************  
        //** Supports: Cart, Report (i.e. on the selected record) 
        //*******************************************************************  
        public override Result InitView(object vals)
        {
            var res = Result.Success;
       
            // standardize the way client side script calls for Cart, Report, and in general, wokring with a row.
            base.InitInfoViewer(vals, m_DETAIL_ID); 
            try
            {
                // The component is registered under ReviewDetail only after it loads, so later
                // handlers find it only after a successful InitView.
                IReviewDetail Dtl = (IReviewDetail)this.NewComponent("Welririx.CDR.TradeLicense.ReviewDetail");
                if (Dtl != null)
                {
                    // Int32.Parse throws on a null, empty or non-numeric key; the catch below
                    // turns that into an error box and the viewer window is not opened.
                    Dtl.ReviewDetailKey = Int32.Parse(vals.ToString());
                    res = Dtl.LoadByKey();

                    if (res.IsSuccess)
                    {
                        //register component, to be referenced from the non-owning page
                        this.CompList.Add(Dtl, m_DETAIL_ID);
                        // Opened only after a successful load, so the viewer page always has a
                        // loaded detail to read.
                        this.OpenWindow(this.PagePath + "/TradeReviewViewerDetail.aspx", 685, 536);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller is told the view failed as well.
                res = new Result(-1, ResultSeverity.Error, ex.Message, ex);
                this.OpenErrorBox(ex);
            }

            return res;
        }   //  end InitView


        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            try
            {

                // If InitView never registered the detail, dtl is null, HasAccess throws, and the
                // catch shows an error box; base.InitialLoad still runs.
                IReviewDetail dtl = (IReviewDetail)this.CompList.GetByID(m_DETAIL_ID);
                //* R8.4 : Set Save button disabled property due to logging requirement
                result += DisableSaveButton(!this.HasAccess("Update", dtl));
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            // Runs after the button state is queued, even when the access check failed.
            result += base.InitialLoad();

            return result;
        }   //  end InitialLoad

        /// <summary>
        /// Handle prev button, override to change return window subtype
        /// </summary>
        /// <param name="val">Original Val, sent to Viewer for post navigation. this querystring parameter must have length > 0</param>
        /// <param name="windowClosed">Window closed flag</param>
        /// <returns> Result </returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;

            // When the detail is not registered, navigation is skipped but the stored source id is
            // still cleared below.
            IReviewDetail dtl = (IReviewDetail)this.CompList.GetByID(m_DETAIL_ID);
            if (dtl != null)
            {
                if ( val != null && val.ToString().Length > 0 )
                {
                    // Agency child extensions are removed before moving so the previous record's
                    // add-on controls are not carried onto the next one.
                    result += dtl.RemoveAgencyChildren();
                }

                // The current source id is kept in session only for the duration of the base
                // navigation call and is removed again at the end.
                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

                result += base.InfoPreviousButtonClicked(val, windowClosed);

                // Tabs, comments visibility and save state are rebuilt only when navigation really
                // happened and succeeded; a move to another license status can change the rights.
                if (val != null && val.ToString().Length > 0 && result.IsSuccess)
                {
                    //* R8.4 : Dynamically load tabs
                    this.Rule_swpDetails();
                    this.OnSelectComments();

                    //* R8.4 : Set Save button disabled property due to logging requirement, user might have access through the review detail.
                    result += DisableSaveButton(!this.HasAccess("Update", dtl));
                }
            }


            //Reset the Stored source ID
            if (this.SessionPopupSource != null)
            {
                // Cleared on every path, including failure, so a stale source id is not read by a
                // later request.
                this.VContext.Session.Remove(this.SessionPopupSource);
            }


            return result;
        }

        /// <summary>
        /// Handle next button, override to change return window subtype
        /// </summary>
        /// <param name="val">Original Val, sent to Viewer for post navigation. this querystring parameter must have length > 0</param>
        /// <param name="windowClosed">Window closed flag</param>
        /// <returns> Result </returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;

            IReviewDetail dtl = (IReviewDetail)this.CompList.GetByID(m_DETAIL_ID);
            if (dtl != null)
            {
                if ( val != null && val.ToString().Length > 0 )
                {
                    // Same order as the previous-button handler: clear extensions, store source,
                    // navigate, then rebuild for the new record.
                    result += dtl.RemoveAgencyChildren();
                }

                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

                result += base.InfoNextButtonClicked(val, windowClosed);

                // The access check is repeated because the new detail may have a different status
                // or type.
                if (val != null && val.ToString().Length > 0 && result.IsSuccess)
                {
                    //* R8.4 : Dynamically load tabs
                    this.Rule_swpDetails();
                    this.OnSelectComments();

                    //* R8.4 : Set Save button disabled property due to logging requirement, user might have access through the review detail.
                    result += DisableSaveButton(!this.HasAccess("Update", dtl));
                }
            }

            //Reset the Stored source ID
            if (this.SessionPopupSource != null)
            {
                this.VContext.Session.Remove(this.SessionPopupSource);
            }

            return result;
        }

        /// <summary>
        /// Check whether current user has the right access to {UpdateView} the review detail.
        /// </summary>
        /// <param name="UpdateView">View name will be used to check access right, i.e. Update or Access</param>
        /// <param name="dtl">The review detail to check</param>
        /// <returns>Whether the user has full right to {UpdateView} the review detail</returns>
        public bool HasAccess( string UpdateView, IReviewDetail dtl )
        {
            bool allowAccess = false;

            // decide whether the action on Saving this detail is allowed.
            IList<string> iSAcl = new List<string>();
            iSAcl.Add("CDR");
            iSAcl.Add("Trade License");
            iSAcl.Add("Status Codes");
            iSAcl.Add("Review");
            iSAcl.Add("Review Detail");
            iSAcl.Add(UpdateView);
            iSAcl.Add("Status");
            // The last slot is the license's current status code, so rights differ by status; a
            // null Review, TradeLicense or TradeStatus throws here.
            iSAcl.Add(dtl.Review.TradeLicense.TradeStatus.Code);

            // Set the path to get access ids
            IList<string> aclist;
            // Gets the access path for this detail type's own access item.
            Result res = this.CurrentUser.GetAccessPath(dtl.ReviewDetailType.AccessItem.AccessId, out aclist);
            if (res.IsSuccess)
            {
                // Reset access slot to update/insert
                aclist.RemoveAt(aclist.Count - 1); //remove the common update
                aclist.Add(UpdateView);            // Editable according to record status

                // Both the type-based path and the status-based path must grant access; either one
                // alone is not enough.
                if (this.CurrentUser.HasAccess(aclist) && this.CurrentUser.HasAccess(iSAcl))
                {
                    allowAccess = true;
                }
            }
            else
            {
                // On failure the user sees a message and access is denied by default.
                this.OpenMessageBox("There was a problem getting the access id from the review detail type. " + res.Description);
            }

            return allowAccess;
        }

        /// <summary>
        /// Dynamically load controls for all tabs
        /// </summary>
        /// <returns> Result </returns>
        public Result Rule_swpDetails()
        {
            Result res = Result.Success;
            // The detail tab is always filled; the add-on content below is added only when its
            // conditions hold.
            string detailControlId = "tbDetail";

            // Populate Detail tab control
            res += this.FillTab(this.GetDecoratedName("tpViewerDetail"), detailControlId, this.PagePath + "/TradeReviewViewerDetailsTab.ascx");

            //* R8.4 : Get the custom applet based upon class name
            if (res.IsSuccess)
            {
                IReviewDetail dtl = (IReviewDetail)this.CompList.GetByID(m_DETAIL_ID);
                // An empty class name means the type has no add-on page extension; a null
                // ClassName would throw.
                if (dtl.ReviewDetailType.ClassName.Length > 0)
                {
                    ArrayList monikers = new ArrayList();
                    monikers.Add(dtl.ReviewDetailType.ClassName);

                    // Add-on content is shown only with View rights for the current status.
                    if (this.HasAccess("View", dtl))
                    {
                        AgencyPageExtensionColl pec;
                        res = ServerApplication.GetPageExtensionCollection(monikers, out pec);
                        // Only a non-null collection is used; a failed result with null pec skips
                        // the add-on silently but is still returned in res.
                        if (pec != null)
                        {
                            Control uc = this.FindControl("UserControlUcc");

                            if (uc != null)
                            {
                                // ucc is used without a null check, so a control named
                                // UserControlUcc that is not a UserControlContainer throws here.
                                UserControlContainer ucc = uc as UserControlContainer;
                                // Ties the container to this applet instance so extension events
                                // route back here.
                                ucc.AppletId = this.VContext.InstanceId;
                                ucc.AppletMoniker = "Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet";

                                res += Welririx.UI.Web.ServerControlUtils.AddPageExtensionCollection(pec, "TradeReviewViewerDetail.aspx", uc);
                            }
                        }

                    }

                }
            }

            return res;
        }
 



        /// <summary>
        /// Dynamically load comments tab controls
        /// </summary>
        /// <returns> Result </returns>
        public Result Rule_swpComments()
        {
            Result res = Result.Success;
            string commentControlId = "tbComment";

            // Populate Comments tab control
            res += this.FillTab(this.GetDecoratedName("tpViewerDetail"), commentControlId, this.PagePath + "/TradeReviewViewerDetailCommentsTab.ascx");

            return res;

        }

        /// <summary>
        /// Comments tab on select handler
        /// </summary>
        /// <returns> Result </returns>
        public Result OnSelectComments()
        {
            Result res = Result.Success;

            IReviewDetail dtl = (IReviewDetail)this.CompList.GetByID(m_DETAIL_ID);

            object uc = this.FindControl("hcComments");
            HTMLComments hc = uc as HTMLComments;

            if (hc != null)
            {
                // Comments are visible only with View rights for the current status.
                hc.Visible = this.HasAccess("View", dtl);
            }
            else
            {
                string ctrlHTMLComm = this.GetDecoratedName("hcComments");
                // When the decorated name exists, visibility is set by client attribute because
                // the control is not on the server page.
                if ( ctrlHTMLComm != null )
                    res += this.SetControlAttribute(ctrlHTMLComm, "visible", this.HasAccess("View", dtl));
                else
                {
                    // Loads the comments control, then calls this method again to apply
                    // visibility; if the control still cannot be found, this repeats without end.
                    this.Rule_swpComments();
                    this.OnSelectComments();  
                }
            }

            return res;
        }

        /// <summary>
        /// Save and Close method (from tool bar button click)
        /// </summary>
        /// <returns> Result </returns>
        public Result OnClickSaveAndClose()
        {
            Result res = Result.Success;

            // The action string must match the Save&Close check in OnSave exactly.
            res += this.OnSave("Save&Close");

            return res;
        }


        /// <summary>
        /// Applet save method, for updating the modified attribute in the review table in addition to the
        /// review detail table.
        /// </summary>
        /// <param name="objValues">Event arguments</param>
        /// <returns> Result </returns>
        public Result OnSave(params object[] objValues)
        {
            Result result = Result.Success;

            // Nothing is saved or reported when page validation fails; Success is returned.
            if (this.ValidatePageControls())
            {
                IReviewDetail dtl = (IReviewDetail)this.CompList.GetByID(m_DETAIL_ID);
                if (dtl != null)
                {
                    //* R8.4: Update comments which are saved AFTER user hits the 'Save' button
                    //*       It will force a LOG if there is at least one changes in the screen
                    result = dtl.UpdateReviewDetail();

                    //R8.0
                    string saveAction = NullDefault.StringDefault;

                    if (objValues != null && objValues.Length > 0)
                    {
                        // Only the first argument is read, as the save action name; with no
                        // arguments the action is the default string and the window stays open.
                        saveAction = Converter.CastToString(objValues[0]);
                    }


                    //Save was successful
                    if (result.IsSuccess)
                    {
                        result = this.DefaultSaveRule();
                    }


                    //within Save&Close, if Default Save was successful, we should close the modal window.
                    if (result.IsSuccess && saveAction.Equals("Save&Close")) //use if isSaveNClose Flag is true
                    {
                        // The window closes only after both saves succeed, so on failure the user
                        // keeps their edits.
                        result += this.CloseModalView();
                    }
                }


                // Also shows when the detail is missing only if a result failed; a missing detail
                // alone leaves Success.
                if ( !result.IsSuccess )
                {
                    this.OpenMessageBox("Save Failed");
                }
            }

            return result;
        }
    }
}
