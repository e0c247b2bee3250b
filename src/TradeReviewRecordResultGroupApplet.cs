/*
 * Applies one review result to a whole group of trade-license reviews, and lets the user resolve
 * the open problems found on those reviews. SetDefaultValues registers five working components in
 * CompList under fixed IDs, and every later handler fetches them again by those IDs. InitView
 * fills the review collection from a list of keys and opens the group page. OnRecordResultSave
 * either records the result itself or first routes to a reschedule or resolve page, whose OK
 * handler (OnReReviewOkay or OnResolveOkay) finishes the recording. The state values "Updated",
 * "CurrentPage" and "bViolations" carry data between steps, and "Updated" is what the closing
 * calls report back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{ 
    /// <summary>
    /// Keeps no instance fields beyond constants; each handler fetches what it needs from CompList
    /// or from state values written by an earlier step.
    /// </summary>
    public class TradeReviewRecordResultGroupApplet : ChildVisualApplet
    {
        /// <summary>
        /// Moniker passed to NewComponent to build the review collection in SetDefaultValues.
        /// </summary>
        private const string REVIEWCOLLECTIONMONIKER = "Welririx.CDR.TradeLicense.ReviewCollection";
        /// <summary>
        /// Moniker for single reviews, used both for the shared result-carrying review and for each
        /// per-key review that InitView loads.
        /// </summary>
        private const string REVIEWMONIKER = "Welririx.CDR.TradeLicense.Review";            
        /// <summary>
        /// CompList IDs: SetDefaultValues adds the components under these names and the handlers
        /// look them up with GetByID. Each handler checks its lookups for null and then does
        /// nothing, so these IDs and the ones used in SetDefaultValues must stay in step.
        /// </summary>
        private const string m_LICENSEREVIEWS                     = "Reviews";
        private const string m_LICENSEREVIEW                      = "Review";
        /// <summary>
        /// ID of the review that carries the reschedule details OnReReviewOkay passes to
        /// RecordReviewResult.
        /// </summary>
        private const string m_LICENSEREREVIEW                    = "ReReview";
        /// <summary>
        /// ID of the single review problem OnResolveOkay passes to RecordReviewResult.
        /// </summary>
        private const string m_LICENSECOMPLIANCEINFO              = "ReviewProblem";
        /// <summary>
        /// ID of the collection LoadProblemCollection refills with the group's unresolved problems.
        /// </summary>
        private const string m_LICENSEREVIEWPROBLEMINFO           = "ReviewProblems";
        /// <summary>
        /// State key for whether at least one result was recorded: false from SetDefaultValues,
        /// true after a successful recording, read by OnCancelClick and CloseGroupView.
        /// </summary>
        private const string UPDATED = "Updated";
        public TradeReviewRecordResultGroupApplet()
        {
        }
        /// <summary>
        /// Session key naming the control that opened the result code popup; the instance-ID prefix
        /// keeps two open instances of this applet from reading each other's entry.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }
        /// <summary>
        /// Chooses between the problem grid and the no-problem control. LoadProblemCollection
        /// always writes it before InitialLoad reads it, which matters because the getter casts the
        /// stored value straight to bool.
        /// </summary>
        private bool DisplayViolations
        {
            get
            {
                return (bool)GetStateValue("bViolations");
            }
            set
            {
                SaveStateValue("bViolations",value);
            }

        }
        protected override Result RetrieveStateSettings()
        {
            Result oResult = base.RetrieveStateSettings();
            return oResult;
        }

        /// <summary>
        /// Removes every state key this class writes, plus the popup-source session entry, so a
        /// later instance starts without a stale page name, flag or source control.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("bViolations");
            ClearStateValue("CurrentPage");
            ClearStateValue(UPDATED);
            VContext.Session.Remove(SessionPopupSource);
        }

        /// <summary>
        /// set result save button's status
        /// </summary>
        private Result DisableSaveButton(bool Disable)
        {
            // Enables or disables the Save button inside the "nbReviewResults" button bar by
            // queuing a client command on the page. The returned Result comes from queuing that
            // command, and both callers, SetAccessFromReviewType and SaveReview, ignore it.
            Result oResult = Result.Success;

            string strResultControlValue = (string)GetControlValueContaining("ebRevResult");
            oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("nbReviewResults", "nbSave", Disable));
            return oResult;
        }

        /// <summary>
        /// Creates the working components and registers them in CompList. Nothing is added when the
        /// base defaults fail, and a component whose creation returns null is simply not
        /// registered.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;
            oResult += base.SetDefaultValues();
            if (oResult.IsSuccess)
            {
                // Starts with no result recorded, so cancelling before any save reports false.
                SaveStateValue(UPDATED, false);
                IReview pobjReReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Review", null, CurrentUser);
                if (pobjReReview != null)
                    CompList.Add(pobjReReview, m_LICENSEREREVIEW);

                IReviewProblem oReviewProblem = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewProblem", null, CurrentUser);
                if (oReviewProblem != null)
                    CompList.Add(oReviewProblem, m_LICENSECOMPLIANCEINFO);

                IReviewProblemCollection oReviewProblemCollection = (IReviewProblemCollection)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewProblemCollection", null, CurrentUser);
                if (oReviewProblemCollection != null)
                    CompList.Add(oReviewProblemCollection, m_LICENSEREVIEWPROBLEMINFO);

                // The collection starts empty; InitView fills it with one loaded review per key.
                IReviewCollection pobjReviewCollection = (IReviewCollection)NewComponent(REVIEWCOLLECTIONMONIKER);
                if (pobjReviewCollection != null)
                    CompList.Add(pobjReviewCollection, m_LICENSEREVIEWS);

                // This review is never loaded by key; its ReviewResult and ResultBy are read as
                // the result to apply to every review in the collection.
                IReview pobjReview = (IReview)NewComponent(REVIEWMONIKER);
                if (pobjReview != null)
                    CompList.Add(pobjReview, m_LICENSEREVIEW);
            }

            return oResult;
        }

        /// <summary>
        /// Initialize this Applet to display a Group Record Result
        /// </summary>
        /// <param name="ReviewKeys">The Review records to be processed together</param>
        public Result InitView(object[] ReviewKeys)
        {
            // Converts each key with Converter.CastToInt and hands the array to the int overload,
            // so both entry points share one loading path; an empty array passes through
            // unchanged.
            IList<int> keys = new List<int>();
            foreach (object key in ReviewKeys)
            {
                keys.Add(Converter.CastToInt(key));
            }            
            return InitView(keys.ToArray());
        }    

        /// <summary>
        /// Initialize this Applet to display a Group Record Result
        /// </summary>
        /// <param name="ReviewKeys">The Review records to be processed together</param>
        public Result InitView(int[] ReviewKeys)
        {
            // Loads a fresh review for each key, adds each one that loads into the "Reviews"
            // collection, then opens the group page at 800 by 514 and records it as the current
            // page. Every load result is summed into oResult, so the page opens only while oResult
            // is still successful and no failure message was shown.
            Result oResult = Result.Success;
            try
            {
                IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);

                IReview review = (IReview)CompList.GetByID(m_LICENSEREVIEW);

                bool bOpenWindow = true;

                // Without both components nothing is loaded and success is returned without
                // opening a window.
                if (reviews != null && review != null)
                {
                    for (int i = 0; i < ReviewKeys.Length; i++)
                    {
                        // Each key gets its own component instance so the collection holds
                        // separate reviews; the shared "Review" component is not used for loading.
                        IReview reviewTemp = (IReview)NewComponent(REVIEWMONIKER);
                        if (reviewTemp != null)
                        {
                            reviewTemp.ReviewKey = ReviewKeys[i];
                            oResult += reviewTemp.LoadByKey();

                            // A load that reports no data is treated like a failure. Example: keys
                            // {10, 11} with 11 not found gives a message formatted with "11", and
                            // the loop stops before 11 is added.
                            if (!oResult.IsSuccess || oResult.IsNoDataFound)
                            {
                                string strMsg = NullDefault.StringDefault;
                                // The message text is a local string resource with a placeholder
                                // for the key; if the resource can't be read, the loop moves on to
                                // the next key without adding this review.
                                Result msgResult = ServerApplication.Strings.LoadLocalString(ref strMsg, this, "LoadFailedMSG");
                                oResult += msgResult;
                                if (msgResult.IsSuccess)
                                {
                                    strMsg = string.Format(strMsg, ReviewKeys[i].ToString());
                                    OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.Error);
                                    // Setting the flag false here, together with the break, keeps
                                    // the group window closed after the error box is shown.
                                    bOpenWindow = false;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // Only reviews that loaded reach the collection.
                            reviews.Add(reviewTemp);
                        }
                    }// for

                    if (oResult.IsSuccess)
                    {
                        if (bOpenWindow) // no issue, OR, error but not a stopper
                        {
                            // CurrentPage is saved before opening so InitialLoad of the opened
                            // page recognises it as the group page and swaps in the problem grid.
                            this.SaveStateValue("CurrentPage", "TradeReviewRecordResultGroup.aspx");
                            oResult = OpenWindow(this.PagePath + "/TradeReviewRecordResultGroup.aspx", 800, 514);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are shown in an error box so the caller still gets the accumulated
                // Result.
                OpenErrorBox(exc);
            }

            return oResult;
        }


        /// <summary>
        /// Set Access based on Review Type
        /// </summary>
        private Result SetAccessFromReviewType()
        {
            // Disables Save when the user lacks rights on every review in the group. bNoRows
            // starts true and stays true only while each review fails at least one of the two
            // checks; the first review passing both turns it false, and the ternary keeps it false
            // from then on. Example: three reviews where only the second passes give true, false,
            // false, so Save is enabled. An empty collection leaves it true and Save disabled.
            Result oResult = Result.Success;
            IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);
            if (reviews != null)
            {
                bool bNoRows = true;
                foreach (IReview review in reviews)
                {
                    // The same two checks guard recording in all three save handlers: rights for
                    // this license type and review type, and view rights for the license's current
                    // status code.
                    string strLicType = review.ReviewType.LicenseType.LicenseType;
                    string strRevType = review.ReviewType.Code;
                    bNoRows = bNoRows ?
                        (!CurrentUser.HasAccess("CDR", "Trade License", "License Types", strLicType, m_LICENSEREVIEW, strRevType, "Record Review Results", "Record Review Results")
                        || (!CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", m_LICENSEREVIEW, "Record Review Results", "View", "Status", review.TradeLicense.TradeStatus.Code))
                        ) : false;
                }

                // The Result of disabling is not added to oResult.
                DisableSaveButton(bNoRows);
            }
            return oResult;
        }

        /// <summary>
        /// The initial load of this Applet
        /// </summary>
        protected override Result InitialLoad()
        {
            // Rebuilds the unresolved-problem list first, because that sets DisplayViolations, and
            // only then picks the control for the "uccSwap" area.
            Result oResult = Result.Success;
            string strCurrentPage = "";
            strCurrentPage = (string)GetStateValue("CurrentPage");

            oResult += LoadProblemCollection();

            // Only the group page gets the swap; the reschedule and resolve pages store their own
            // names in CurrentPage and skip it.
            if (strCurrentPage.Length > 0 && strCurrentPage.CompareTo("TradeReviewRecordResultGroup.aspx") == 0)
            {
                this.PageValidationMode = PageValidationMode.None;

                // SwapView
                CmdSwapView cmdSwap;
			    // Problem grid when unresolved problems exist, otherwise the no-problem control.
			    if (DisplayViolations)
                    this.SwapView("uccSwap", this.PagePath + "/TradeReviewRecordResultProblemGrid.ascx", out cmdSwap);
			    else                    
                    this.SwapView("uccSwap", this.PagePath + "/NoTradeReviewProblemGrid.ascx", out cmdSwap);
            }

            // Runs for every page load, not only the group page, so the Save button state is set
            // on each initial load.
            oResult += SetAccessFromReviewType();

            return oResult;
        }

        /// <summary>
        /// Opens the result code popup seeded with the code currently in "ebRevResult" and with the
        /// review collection. If the ReviewResult component can't be created, null is passed in its
        /// place.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result oResult = Result.Success;

            IReviewCollection oReviewCollection = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);
            IReviewResult oReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewResult", null, CurrentUser);
            if (oReviewResult != null)
            {
                oReviewResult.Code = (string)GetControlValueContaining("ebRevResult");
            }

            // Stored before CallChildApplet so PopupClosed knows which control to fill;
            // PopupClosed removes it after use.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            oResult = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewResultCodePopupApplet", new EventDelegate(PopupClosed), oReviewResult, oReviewCollection);

            return oResult;
        }



        /// <summary>
        /// Save handler for the group page. A blank or single-space result code does nothing and
        /// returns success. A reschedule result hands off to the reschedule page; a resolve result
        /// hands off to the resolve-info page when any review has open problems and the result
        /// names no auto-resolve problem. Otherwise the result is recorded on each eligible review
        /// here and the group view closes.
        /// </summary>
        public Result OnRecordResultSave()
        {
            Result oResult = Result.Success;

            if (ValidatePageControls())
            {
                // Collects the keys of reviews the user may not change; the set collapses
                // duplicates so each key appears once in the message.
                HashSet<string> unauthorizedRows = new HashSet<string>();
                bool anyUnauthorized = false;
                bool recorded = false;

                bool bResolveProblem = false;

                IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);

                IReview review = (IReview)CompList.GetByID(m_LICENSEREVIEW);

                if (review != null && reviews != null)
                {
                    #region Set "resulted by" field, if user doesn't set it already
                    foreach (IReview rv in reviews)
                    {
                        if (string.IsNullOrWhiteSpace(review.ResultBy.EmployeeID))
                        {
                            rv.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }
                    }
                    #endregion

                    // A code of "" or " " counts as no result chosen.
                    if (review.ReviewResult.Code.Length > 0 && review.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        #region Go to Reschedule
                        if (review.ReviewResult.ResultAction == ReviewResultAction.RescheduleReview)
                        {
                            // Returns early with nothing recorded; CurrentPage tells InitialLoad
                            // that the reschedule page, not the group page, is loading.
                            oResult = OpenModalWindow(this.PagePath + "/TradeReReview.aspx", 500, 636, "Reschedule Review");
                            this.SaveStateValue("CurrentPage", "TradeReReview.aspx");
                            return oResult;
                        }
                        #endregion

                        #region Go To Resolution-info
                        else if (review.ReviewResult.ResultAction == ReviewResultAction.ResolveReview)
                        {
                            // Stops at the first review with an open problem, since one is enough
                            // to need the resolve-info page.
                            foreach (IReview rv in reviews)
                            {
                                if (rv.GetOpenProblemCount() > 0)
                                {
                                    bResolveProblem = true;
                                    break;
                                }
                                
                            }
                            if (bResolveProblem)
                            {
                                // With an auto-resolve problem code on the result, no resolve-info
                                // page is shown and recording continues below.
                                if (review.ReviewResult.AutoResolveProblem.Code.Length == 0 || review.ReviewResult.AutoResolveProblem.Code.CompareTo(" ") == 0)
                                {
                                    oResult = OpenModalWindow(this.PagePath + "/TradeReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                    this.SaveStateValue("CurrentPage", "TradeReviewResolveInfo.aspx");
                                    return oResult;
                                }
                            }
                        }
                        #endregion

                        // Lists reviews whose review type doesn't accept this result code under
                        // the filter-code rules; they are skipped, not failed.
                        string message = "";
                        foreach (IReview rv in reviews)
                        {
                            rv.ProcessCollectionsRecursively = true;

                            #region Apply to a Filter Code
                            if (CDRUtils.ValidateFilterCode(
                                CDRProductFamily.TradeLicense,
                                CDRFilterCodeGroupType.Result,
                                rv.ReviewType.ReviewTypeKey,
                                review.ReviewResult.Code,
                                CurrentUser))
                            {
                                #region Check User Rights
                                string reviewType = rv.ReviewType.LicenseType.LicenseType;
                                string subReviewType = rv.ReviewType.Code;

                                if (
                                    CurrentUser.HasAccess("CDR", "Trade License", "License Types", reviewType, m_LICENSEREVIEW, subReviewType, "Record Review Results", "Record Review Results")
                                    && CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", m_LICENSEREVIEW, "Record Review Results", "View", "Status", rv.TradeLicense.TradeStatus.Code)
                                )
                                {
                                    #endregion

                                    // Recording result on this review
                                    oResult = rv.RecordReviewResult(review, null, null, false, false);
                                    // oResult is overwritten for each recorded review, so the
                                    // first failure stops the loop and becomes the returned
                                    // result; reviews recorded before it are not undone here.
                                    if (oResult.IsSuccess == false)
                                    {
                                        break;
                                    }
                                    // Marks that at least one review changed, which decides the
                                    // UPDATED flag.
                                    recorded = true;
                                }
                                else
                                {
                                    // Unauthorized reviews don't touch oResult, so a group with
                                    // some of them still closes after the others are recorded.
                                    unauthorizedRows.Add(rv.ReviewKey.ToString());
                                    anyUnauthorized = true;
                                    continue;//go to next review
                                }                                      
                            }
                            else
                            {
                                message += "Review# " + rv.ReviewKey + "\n";
                            }
                            #endregion
                        }

                        if (anyUnauthorized)
                        {
                            // Copies the set to an array for string.Join; the resource receives
                            // the keys as one comma-separated argument, such as "12, 15".
                            string[] unauthorizedArray = new string[unauthorizedRows.Count];
                            unauthorizedRows.CopyTo(unauthorizedArray);
                            OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", unauthorizedArray)));
                        }

                        if (message != "")
                        {
                            // Shown in addition to the access message; both can appear after one
                            // save.
                            OpenMessageBox("Following Reveiw(s) do not allow result code (" + review.ReviewResult.Code + ") \n\n" + message);
                        }

                        // UPDATED is set before closing, when a result was recorded, so that the
                        // caller is told so through CloseView.
                        if (oResult.IsSuccess)
                        {
                            // Example: if every review was skipped by filter code or rights,
                            // recorded stays false, UPDATED stays false, and the view still
                            // closes.
                            if (recorded)
                                this.SaveStateValue(UPDATED, true);
                            if (oResult.IsSuccess)
                                oResult = CloseGroupView();
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// OK handler of the reschedule page. Marks the reschedule review as assigned or not,
        /// records the shared result together with that reschedule review on each eligible review
        /// using the same filter-code and rights checks as OnRecordResultSave, and closes the
        /// modal.
        /// </summary>
        public Result OnReReviewOkay()
        {
            Result oResult = Result.Success;
            bool bValidatedClient = true;

            if (ValidatePageControls() && bValidatedClient)
            {
                HashSet<string> unauthorizedRows = new HashSet<string>();
                bool anyUnauthorized = false;
                bool recorded = false;

                IReview reReview = (IReview)CompList.GetByID(m_LICENSEREREVIEW);
                if (reReview != null)
                {
                    // A null AssignedTo, an empty ID and " " all count as unassigned.
                    if (reReview.AssignedTo != null &&
                        reReview.AssignedTo.EmployeeID.Length > 0 && reReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        reReview.IsAssigned = true;
                    }
                    else
                    {
                        reReview.IsAssigned = false;
                    }

                    if (bValidatedClient)
                    {
                        IReview review = (IReview)CompList.GetByID(m_LICENSEREVIEW);
                        IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);

                        if (review != null && reReview != null && reviews != null)
                        {
                            string message = "";
                            foreach (IReview rv in reviews)
                            {
                                rv.ProcessCollectionsRecursively = true;

                                #region Apply to a Filter Code
                                if (CDRUtils.ValidateFilterCode(
                                    CDRProductFamily.TradeLicense,
                                    CDRFilterCodeGroupType.Result,
                                    rv.ReviewType.ReviewTypeKey,
                                    review.ReviewResult.Code,
                                    CurrentUser))
                                {
                                    #region Check User Rights
                                    string reviewType = rv.ReviewType.LicenseType.LicenseType;
                                    string subReviewType = rv.ReviewType.Code;

                                    if (
                                        CurrentUser.HasAccess("CDR", "Trade License", "License Types", reviewType, m_LICENSEREVIEW, subReviewType, "Record Review Results", "Record Review Results")
                                        && CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", m_LICENSEREVIEW, "Record Review Results", "View", "Status", rv.TradeLicense.TradeStatus.Code)
                                    )
                                    {
                                        #endregion
                                        // Recording result on this review
                                        oResult = rv.RecordReviewResult(review, null, reReview, false, true);
                                        // Same first-failure stop as in OnRecordResultSave.
                                        if (oResult.IsSuccess == false)
                                        {
                                            break;
                                        }                                        
                                        recorded = true;
                                    }
                                    else
                                    {
                                        unauthorizedRows.Add(rv.ReviewKey.ToString());
                                        anyUnauthorized = true;
                                        continue;//go to next review
                                    }
                                }
                                else
                                {
                                    message += "Review# " + rv.ReviewKey + "\n";
                                }
                                #endregion
                            }

                            if (anyUnauthorized)
                            {
                                string[] unauthorizedArray = new string[unauthorizedRows.Count];
                                unauthorizedRows.CopyTo(unauthorizedArray);
                                OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", unauthorizedArray)));
                            }

                            if (message != "")
                            {
                                OpenMessageBox("Following Reveiw(s) do not allow result code (" + review.ReviewResult.Code + ") \n\n" + message);
                            }

                            if (oResult.IsSuccess)
                            {
                                // UPDATED is kept in state, so it is still set when the group view
                                // is later closed through CloseGroupView or OnCancelClick.
                                if (recorded)
                                    this.SaveStateValue(UPDATED, true);
                                // The "SaveReview" argument matches the name of the SaveReview
                                // method below, which only disables the Save button.
                                if (oResult.IsSuccess)
                                    oResult = CloseModalView("SaveReview", false, false);
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// OK handler of the resolve-info page: records the shared result on each eligible review
        /// together with the "ReviewProblem" component from CompList, then closes the modal. If any
        /// of the three components is missing, nothing happens and success is returned.
        /// </summary>
        public Result OnResolveOkay()
        {
            Result oResult = Result.Success;
            if (ValidatePageControls())
            {
                HashSet<string> unauthorizedRows = new HashSet<string>();
                bool anyUnauthorized = false;
                bool recorded = false;

                IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);

                IReview review = (IReview)CompList.GetByID(m_LICENSEREVIEW);

                IReviewProblem problem = (IReviewProblem)CompList.GetByID(m_LICENSECOMPLIANCEINFO);

                if (review != null && reviews != null && problem != null)
                {
                    string message = "";
                    foreach (IReview rv in reviews)
                    {
                        rv.ProcessCollectionsRecursively = true;
                        #region Apply to a Filter Code
                        if (CDRUtils.ValidateFilterCode(
                            CDRProductFamily.TradeLicense,
                            CDRFilterCodeGroupType.Result,
                            rv.ReviewType.ReviewTypeKey,
                            review.ReviewResult.Code,
                            CurrentUser))
                        {
                            #region Check User Rights
                            string reviewType = rv.ReviewType.LicenseType.LicenseType;
                            string subReviewType = rv.ReviewType.Code;

                            if (
                                CurrentUser.HasAccess("CDR", "Trade License", "License Types", reviewType, m_LICENSEREVIEW, subReviewType, "Record Review Results", "Record Review Results")
                                && CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", m_LICENSEREVIEW, "Record Review Results", "View", "Status", rv.TradeLicense.TradeStatus.Code)
                            )
                            {
                                #endregion
                                // Unlike the other two handlers, this one passes the problem
                                // component and true in the fourth position.
                                oResult = rv.RecordReviewResult(review, problem, null, true, false);
                                if (oResult.IsSuccess == false)
                                {
                                    break;
                                }
                                recorded = true;
                            }
                            else
                            {
                                unauthorizedRows.Add(rv.ReviewKey.ToString());
                                anyUnauthorized = true;
                                continue;//go to next review
                            }                            
                        }
                        else
                        {
                            message += "Review# " + rv.ReviewKey + "\n";
                        }
                        #endregion
                    }


                    if (anyUnauthorized)
                    {
                        string[] unauthorizedArray = new string[unauthorizedRows.Count];
                        unauthorizedRows.CopyTo(unauthorizedArray);
                        OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", unauthorizedArray)));
                    }

                    if (message != "")
                    {
                        OpenMessageBox("Following Reveiw(s) do not allow result code (" + review.ReviewResult.Code + ") \n\n" + message);
                    }

                    if (oResult.IsSuccess)
                    {
                        if (recorded)
                            this.SaveStateValue(UPDATED, true);
                        if (oResult.IsSuccess)
                            oResult = CloseModalView("SaveReview", false, false);
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Both parameters are unused; the call only disables Save and always returns success.
        /// </summary>
        public Result SaveReview(bool bLicenseDefault, bool bCloseStatus)
        {
            Result oResult = Result.Success;

            DisableSaveButton(true);
            return oResult;
        }

        /// <summary>
        /// Callback from the result code popup. It acts only when the first argument is a GridState
        /// and a source control is parked in session. The session entry is removed before the value
        /// is set, so a second callback does nothing. The selected key is written as a string into
        /// the control that opened the popup; any other input returns success unchanged.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    this.PerformToWindow = false;

                    string sourceKey = (string)VContext.Session[SessionPopupSource];

                    VContext.Session.Remove(SessionPopupSource);

                    GridState g = info[0] as GridState;

                    // A null selection leaves the source control unchanged.
                    if (g.SelectedKey != null)
                        return SetControlValue(sourceKey, Converter.CastToString(g.SelectedKey));
                }
            }

            return Result.Success;
        }

        public Result OnCancelClick()
        {
            // Closes the modal, passing whether any result was recorded.
            bool bUpdated = (bool)GetStateValue(UPDATED);
            return CloseModalView(bUpdated);
        }

        public Result CloseGroupView()
        {
            // Closes the group view, passing true and the UPDATED flag.
            return CloseView(true, (bool)GetStateValue(UPDATED));
        }

        /*
         * To resolve problems click Button - nbResolve
         */
        public Result OnClickResolveProblems()
        {
            // Opens the resolve-problem child applet only when at least one row of
            // "gReviewProblems" is selected; otherwise a "GridEntryMustBeSelected" validation
            // message is attached to the grid. The applet's answer comes back through
            // UpdateReviewProblemsResolutionStatus.
            Result oResult = Result.Success;
            GridState grdProblemState = GetControlValue(this.GetDecoratedName("gReviewProblems")) as GridState;
            if (grdProblemState != null && grdProblemState.SelectedRows.Count > 0)
            {
                oResult = CallChildApplet("Welririx.CDR.TradeLicense.TradeResolveReviewProblemApplet", new EventDelegate(UpdateReviewProblemsResolutionStatus));
            }
            else
            {
                oResult += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gReviewProblems"));
            }
            return oResult;
        }

        /*
         * Update Review Problem Resolution Status 
         */
        public Result UpdateReviewProblemsResolutionStatus(params object[] obj)
        {
            // Callback carrying resolution values read by position: date, resolution code,
            // resolved-by employee ID, resolution version, comments. Each selected problem row is
            // reloaded by key, each value that differs from its NullDefault is copied onto it, and
            // all of them are saved in one ManageBulkUpdateReviewProblems call before the list and
            // grid are refreshed.
            Result oResult = Result.Success;
            if (obj != null && obj.Length > 0)
            {
                GridState grdProblemState = GetControlValue(this.GetDecoratedName("gReviewProblems")) as GridState;
                if (grdProblemState != null && grdProblemState.SelectedRows.Count > 0)
                {
                    GridState.GridRowCollection rows = grdProblemState.SelectedRows;
                    // A new, unregistered collection holds only the problems changed in this call;
                    // the "ReviewProblems" collection in CompList is rebuilt afterwards by
                    // RefreshGrids.
                    IReviewProblemCollection oReviewProblemCollection = (IReviewProblemCollection)NewComponent("Welririx.CDR.TradeLicense.ReviewProblemCollection", CurrentUser);
                    if (oReviewProblemCollection != null)
                    {
                        foreach (GridState.GridRow row in rows)
                        {
                            GridState.GridCell c = row.Cells[0];
                            // Rows are used only while their first cell is bound to
                            // "ReviewProblemKey" and nothing has failed; the first other row ends
                            // the loop, and after a failure the next row ends it too.
                            if (oResult.IsSuccess && c.Column.Bind.Equals("ReviewProblemKey"))
                            {                                
                                IReviewProblem oReviewProblem = (IReviewProblem)NewComponent("Welririx.CDR.TradeLicense.ReviewProblem", CurrentUser);
                                if (oReviewProblem != null)
                                {
                                    oReviewProblem.ReviewProblemKey = Converter.CastToInt(c.Value);
                                    oResult += oReviewProblem.LoadByKey();
                                    if (oResult.IsSuccess)
                                    {
                                        // Indexing up to obj[4] needs at least five values, and
                                        // the cast needs obj[0] to be a DateTime.
                                        DateTime dtResolutionDate = (DateTime)obj[0];
                                        string strResolutionCode = Converter.CastToString(obj[1]);
                                        string strResolvedBy = Converter.CastToString(obj[2]);
                                        string strResolutionVersion = Converter.CastToString(obj[3]);
                                        string strComments = Converter.CastToString(obj[4]);

                                        if (!dtResolutionDate.Equals(NullDefault.DateTimeDefault))
                                        {
                                            oReviewProblem.ResolutionDate = dtResolutionDate;
                                        }
                                        if (!strResolutionCode.Equals(NullDefault.StringDefault))
                                        {
                                            oReviewProblem.Resolution.Code = strResolutionCode;
                                        }
                                        if (!strResolvedBy.Equals(NullDefault.StringDefault))
                                        {
                                            oReviewProblem.ResolvedBy.EmployeeID = strResolvedBy;
                                        }
                                        if (!strResolutionVersion.Equals(NullDefault.StringDefault))
                                        {
                                            oReviewProblem.ResolutionVersion = strResolutionVersion;
                                        }
                                        // Existing comments keep their text with each "<br><br>"
                                        // collapsed to "<br>", and the new comment follows after
                                        // "<br><br>". Example: "a<br><br>b" plus "c" becomes
                                        // "a<br>b<br><br>c". When the existing comments equal the
                                        // default, the new comment replaces them.
                                        if (!oReviewProblem.Comments.Equals(NullDefault.StringDefault))
                                        {
                                            if (!strComments.Equals(NullDefault.StringDefault))
                                            {
                                                oReviewProblem.Comments = oReviewProblem.Comments.Replace("<br><br>","<br>") + "<br><br>" + strComments;
                                            }
                                        }
                                        else
                                        {
                                            oReviewProblem.Comments = strComments;
                                        }
                                        oReviewProblemCollection.Add(oReviewProblem);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Nothing is saved if any row failed to load.
                        if (oResult.IsSuccess)
                        {
                            oResult += oReviewProblemCollection.ManageBulkUpdateReviewProblems();
                            if (oResult.IsSuccess)
                            {
                                oResult += RefreshGrids(grdProblemState);
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Rebuilds the unresolved-problem list, then refreshes the grid only if that succeeded.
        /// </summary>
        private Result RefreshGrids(GridState grdProblemState)
        {
            Result oResult = Result.Success;
            oResult += LoadProblemCollection();
            if (oResult.IsSuccess)
            {
                oResult += grdProblemState.Refresh(true);
            }
            return oResult;
        }


        /// <summary>
        /// Loads message p_strMsgID from local resources and shows it: as an error box when
        /// p_strControlID equals NullDefault.StringDefault, otherwise as a validation message on
        /// that control. A display or resource failure adds a Fatal result with a ResultCodesApplet
        /// code.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result oResult = Result.Success;
            string strMsg = NullDefault.StringDefault;
            oResult += ServerApplication.Strings.LoadLocalString(ref strMsg, this, p_strMsgID);
            if (oResult.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    oResult += OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.Error);
                }
                else
                {
                    oResult += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strMsg));
                }
                if (!oResult.IsSuccess)
                {
                    oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Fatal, "DisplayMessage() failed.");
                }
            }
            else
            {
                oResult += new Result(this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Fatal, "Unable to read resource file in DisplayMessage().");
            }
            return oResult;
        }

        /// <summary>
        /// Rebuilds the "ReviewProblems" collection from the problems of every review in the group,
        /// keeping those with no Resolution or with a resolution code of " ". DisplayViolations is
        /// reset to false first and set true only if the rebuild succeeds with at least one
        /// problem. Example: two reviews holding one resolved and two unresolved problems give two
        /// entries and the problem grid.
        /// </summary>
        private Result LoadProblemCollection()
        {
            Result oResult = Result.Success;
            DisplayViolations = false;
            IReviewCollection reviews = (IReviewCollection)CompList.GetByID(m_LICENSEREVIEWS);
            IReviewProblemCollection reviewProblems = (IReviewProblemCollection)CompList.GetByID(m_LICENSEREVIEWPROBLEMINFO);

            if (reviews != null && reviewProblems != null)
            {
                oResult += reviewProblems.Clear();
                if (oResult.IsSuccess)
                {
                    foreach (IReview rv in reviews)
                    {
                        foreach (IReviewProblem rp in rv.ReviewProblems)
                        {
                            oResult += rv.LoadByKey();
                            if (oResult.IsSuccess && rp != null)
                            {
                                // Problems with any resolution code other than " " count as
                                // resolved and are left out.
                                if ((rp.Resolution == null) || (rp.Resolution.Code.CompareTo(" ") == 0))
                                {
                                    oResult += reviewProblems.Add(rp);
                                    // Stops only the inner loop; the outer loop moves on to the
                                    // next review with oResult already failed.
                                    if (oResult.HasFailed)
                                        break;
                                }
                            }
                        }
                    }
                    // An empty group leaves Count at 0, so the no-problem control is shown.
                    if (oResult.IsSuccess && reviewProblems.Count > 0)
                    {
                        DisplayViolations = true;
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Codes for the Fatal results DisplayMessage builds: 1 when showing the message failed, 2
        /// when the resource string couldn't be read.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long FAILEDOperation = 1;
            public static long UNABLEToReadResource = 2;
        }
    }
}
