/*
 * Drives the window that records the result of a trade license review. It loads one review by key,
 * opens the results page, fills its tabs and records the result code the user enters. Its working
 * data is the applet's component list, which SetDefaultValues fills with two review components and
 * one problem component, plus named state values such as CurrentPage, CurrentReviewType,
 * CurrentAction and the Updated flag. Recording a result can open a re-review or
 * resolve-information modal, whose OK handlers set Updated and close naming SaveReview, which then
 * records with all three components. Access checks pair a license-type path with a license-status
 * path and decide which tabs, grid actions, attachment actions and save buttons are available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.CDR.TradeLicense;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Custom;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Class to help initialize record review results view
    /// </summary>
    public class TradeReviewRecordResultApplet : InfoViewerApplet
    {
        /// <summary>
        /// Component-list IDs. m_Review also serves as the literal "Review" segment in the
        /// HasAccess paths further down, so changing its value changes those access checks as well
        /// as the component lookup.
        /// </summary>
        private const string m_Review = "Review";
        /// <summary>
        /// ID of the second review component: OnReReviewOkay reads its AssignedTo, and SaveReview
        /// passes it to RecordReviewResult as the re-review.
        /// </summary>
        private const string m_TradeReReview = "ReReview";
        /// <summary>
        /// ID of the problem component that SaveReview hands to RecordReviewResult together with
        /// the re-review component.
        /// </summary>
        private const string m_TradeResolutionInfo = "ReviewProblem";
        /// <summary>
        /// State key of the changed flag. SetDefaultValues stores false, and the record, re-review
        /// and resolve paths store true. OnClose and OnCancelClick unbox it as bool, so it must
        /// have been stored before either runs.
        /// </summary>
        private const string UPDATED = "Updated";
        #region Constructor

        public TradeReviewRecordResultApplet() { }
        #endregion

        #region Locals

        protected override string PageUrl
        {
            get { return PagePath + "/TradeReviewRecordResult.aspx"; }
        }

        /// <summary>
        /// Session string for Popup control source ID
        /// </summary>
        protected string SessionPopupSource
        {
            // Per-instance session key for the ID of the control that opened a popup. The
            // instance-id prefix keeps two open applets from sharing the entry. OnResultCodePopup
            // and OnAddDetail write it, PopupClosed reads and removes it, and CleanUpStateSettings
            // removes it too.
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Holds current review type value
        /// </summary>
        protected string CurrentReviewType
        {
            // Holds "licenseType/reviewType" as written by SetAccessFromReviewType, and is null
            // until that method has run for a loaded review.
            get { return (string)GetStateValue("CurrentReviewType"); }
            set { SaveStateValue("CurrentReviewType", value); }
        }
        /// <summary>
        /// Returns the access path based on the passed in reviewtype
        /// </summary>
        /// <returns>The access path</returns>
        public string BaseAccessPath
        {
            get
            {
                // Only the first two slash-separated parts are used. With CurrentReviewType "A/B"
                // the path is "CDR/Trade License/License Types/A/Review/B/Record Review Results/",
                // and anything after a second slash is dropped. Null is returned while no review
                // type is stored.
                if (CurrentReviewType != null)
                {
                    string baseAccessPath = @"CDR/Trade License/License Types/" + CurrentReviewType.Split('/')[0] + "/Review/" + CurrentReviewType.Split('/')[1] + "/Record Review Results/";
                    return baseAccessPath;
                }
                return null;
            }
        }

        public string AccessType
        {
            get { return "RecordReviewResult"; }
        }

        /// <summary>
        /// Retrieve this applet's initial value
        /// </summary>
        private string InitialValue
        {
            // Instance-prefixed session key. Like the grid, component and zoom keys below,
            // CleanUpStateSettings removes it from the session alongside the unprefixed state
            // value with the same suffix.
            get { return VContext.InstanceId + "_InfoViewerInitVal"; }
        }

        /// <summary>
        /// Component name
        /// </summary>
        public string ComponentName
        {
            get { return VContext.InstanceId + "_InfoViewerComponentName"; }
        }

        /// <summary>
        /// ID for the grid
        /// </summary>
        private string GridName
        {
            get { return VContext.InstanceId + "_InfoViewerGridName"; }
        }

        /// <summary>
        /// Holds the zoom column value
        /// </summary>
        private string ZoomColumn
        {
            get { return VContext.InstanceId + "_LastZoomColumn"; }
        }

        #endregion

        #region Logical

        /// <summary>
        /// Retrieve this applet's custom viewstate state settings
        /// </summary>
        /// <returns>Result</returns>
        protected override Result RetrieveStateSettings()
        {
            Result r = base.RetrieveStateSettings();

            return r;
        }

        /// <summary>
        /// Store the components in the context
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Clean up stale state settings
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes every state value this applet writes, including CurrentPage,
            // CurrentReviewType, CurrentAction and Updated, as well as the per-instance session
            // entries. A reopened view therefore starts with no stored page, review type, pending
            // action or popup source.
            ClearStateValue("CurrentPage");
            ClearStateValue("CurrentReviewType");
            ClearStateValue("InfoViewerGridName");
            ClearStateValue("InfoViewerInitVal");
            ClearStateValue("LastZoomColumn");
            ClearStateValue("InfoViewerComponentName");
            ClearStateValue("IsZoomView");
            ClearStateValue(UPDATED);
            ClearStateValue("CurrentAction");
            VContext.Session.Remove(SessionPopupSource);

            VContext.Session.Remove(GridName);
            VContext.Session.Remove(ZoomColumn);
            VContext.Session.Remove(ComponentName);
            VContext.Session.Remove(InitialValue);

            ClearStateValue(SessionPopupSource);
        }

        /// <summary>
        /// Retrieve this applet's default/initial values
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            Result r = Result.Success;

            PageValidationMode = PageValidationMode.Ignore;

            try
            {
                r = base.SetDefaultValues();

                // Clearing first leaves only the three components added below registered under
                // their IDs.
                if (CompList != null)
                    CompList.Clear();

                // Two separate Review instances are registered. "Review" holds the record being
                // reviewed and is reloaded by InitView and by next/previous navigation. "ReReview"
                // is the follow-up review that SaveReview passes to RecordReviewResult. A
                // component whose creation returns null is not added.
                IReview trdReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Review", null, CurrentUser);
                if (trdReview != null)
                    CompList.Add(trdReview, m_Review);
                IReview trdReReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Review", null, CurrentUser);
                if (trdReReview != null)
                    CompList.Add(trdReReview, m_TradeReReview);
                IReviewProblem revProblem = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewProblem", null, CurrentUser);
                if (revProblem != null)
                    CompList.Add(revProblem, m_TradeResolutionInfo);
                SaveStateValue(UPDATED, false);
            }
            catch (Exception e)
            {
                // An exception while creating components is shown in an error box, and r keeps the
                // value returned by the base call.
                OpenErrorBox(e);
            }

            return r;
        }

        /// <summary>
        /// Sends page commands that enable or disable both the Assign Review and Save &amp; Close
        /// buttons on the nbTradeReviewRecordResult bar. The two command results are added
        /// together.
        /// </summary>
        private Result DisableSaveButton(bool Disable)
        {
            Result result = Result.Success;
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbTradeReviewRecordResult", "btnAssignReview", Disable));
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbTradeReviewRecordResult", "btnSaveClose", Disable));
            return result;
        }

        private NavigationBar findNavBar(Control cont)
        {
            if (cont is NavigationBar)
            {
                return (cont as NavigationBar);
            }
            else if (cont.HasControls())
            {
                for (int i = 0; i < cont.Controls.Count; i++)
                {
                    NavigationBar nb = findNavBar(cont.Controls[i]);
                    if (nb != null)
                    {
                        return nb;
                    }
                }
            }
            return null;
        }
        #endregion

        #region Init View

        /// <summary>
        /// Every element is converted to int, but only the first key is opened. An empty array
        /// throws when index 0 is read.
        /// </summary>
        public Result InitView(object[] ReviewKeys)
        {
            IList<int> reviewKeys = new List<int>();

            foreach (object review in ReviewKeys)
            {
                reviewKeys.Add(Converter.CastToInt(review));
            }
            return InitView(reviewKeys[0]);
        }

        /// <summary>
        /// An int array of review keys, which does not bind to InitView(object[]).
        /// </summary>
        public Result InitView(int[] ReviewKeys)
        {
            // Like the object[] overload, only ReviewKeys[0] is opened, and an empty array throws.
            return InitView(ReviewKeys[0]);
        }

        /// <summary>
        /// Loads a State with the provided key and opens the view.
        /// </summary>
        /// <param name="objKey">Key of Entity to be selected.</param>
        /// <returns>Result</returns>
        public override Result InitView(object objKey)
        {
            Result result = Result.Success;

            try
            {
                // objKey must be a boxed int. Any other type throws InvalidCastException here,
                // which the catch turns into an error box while result is still Success.
                int iReviewKey = (int)objKey;
                // IsZoomView is set to false only when no value is stored yet, so a value already
                // in state is kept.
                if (GetStateValue("IsZoomView") == null)
                {
                    this.SaveStateValue("IsZoomView", false);
                }

                // show the Info Viewer widgets
                InitInfoViewer(iReviewKey, m_Review);

                // Uses the Review component registered by SetDefaultValues, so InitView needs that
                // method to have run first. The key is set on the component before LoadByKey reads
                // it.
                IReview review = (IReview)CompList.GetByID(m_Review);
                review.ReviewKey = iReviewKey;
                review.ProcessCollectionsRecursively = true;
                result = review.LoadByKey();

                if (result.IsSuccess)
                {
                    // The linked trade license is loaded separately only when its key is greater
                    // than 1.
                    if (review.TradeLicense.TradeLicenseKey > 1)
                        review.TradeLicense.LoadByKey();

                    // The window opens at 800 by 636. CurrentPage is the value InitialLoad checks
                    // before filling the tabs and applying access, so it must name this page.
                    result = OpenWindow(PagePath + "/TradeReviewRecordResult.aspx", 800, 636);
                    SaveStateValue("CurrentPage", "TradeReviewRecordResult.aspx");
                }
                else
                {
                    // A failed load becomes an exception so the catch shows its description in an
                    // error box. result then holds the failed load, not Success.
                    throw new Exception(result.Description);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }


            return result;
        }

      

        /// <summary>
        /// Load the InitialTabPane and its tabs' controls.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            string currentPage = "";

            // Tabs are filled and access applied only when CurrentPage names this page. When
            // another page, such as TradeReReview.aspx or TradeReviewResolveInfo.aspx, is stored,
            // this method returns Success without doing anything.
            currentPage = (string)GetStateValue("CurrentPage");
            if (currentPage.Length > 0 && currentPage.CompareTo("TradeReviewRecordResult.aspx") == 0)
            {
                TradeReviewRecordResult recordResultPage = VContext.Page as TradeReviewRecordResult;
                TabPane tp = (TabPane)recordResultPage.FindControl("tpResultInfo");
                // Each tab whose moniker names this applet gets this instance's id and the user
                // control chosen by its Method. Tabs with a Method not listed in the switch get no
                // content here.
                foreach (Control c in tp.Controls)
                {
                    TabPage page = c as TabPage;
                    if (page.Moniker == "Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet")
                    {
                        //  Set the AppletId in the TabPage to the current applet's.
                        //
                        page.AppletId = VContext.InstanceId;

                        //  Call LoadContent(...) on the TabPage with the proper AscPath...
                        //
                        switch (page.Method)
                        {
                            case "Rule_swpResults":
                                result += page.LoadContent(PagePath + "/TradeReviewRecResultsTabResults.ascx");
                                break;
                            // This entry loads TradeReviewRecResultsTabProblems.ascx, while the
                            // Rule_swpProblems method further down loads
                            // TradeReviewProblemsTab.ascx.
                            case "Rule_swpProblems":
                                result += page.LoadContent(PagePath + "/TradeReviewRecResultsTabProblems.ascx");
                                break;
                            case "Rule_swpLog":
                                result += page.LoadContent(PagePath + "/TradeReviewRecResultsTabLog.ascx");
                                break;
                            case "Rule_swpConditions":
                                result += page.LoadContent(PagePath + "/TradeReviewRecResultsTabConditions.ascx");
                                break;
                        }
                    }
                }

                // Call base InitialLoad to perform remaining tasks
                result += base.InitialLoad();
                // Runs after the base load so that tab visibility and save buttons follow the
                // loaded review. Passing false means nothing is recomputed when the stored review
                // type already matches.
                result += SetAccessFromReviewType(false);
            }

            return result;
        }

        /// <summary>
        /// Initial Viewer Setup
        /// </summary>
        /// <param name="key">Review Key</param>
        /// <param name="componentName">Review Class Name</param>
        /// <returns>Result</returns>
        public override Result InitInfoViewer(object key, string componentName)
        {
            // Stores the values the base info viewer reads: the decorated grid name, the starting
            // key passed by InitView, the component ID, and "Review.ReviewKey" as the zoom column.
            SaveStateValue("InfoViewerGridName", GetDecoratedName("gTradeReviews"));
            SaveStateValue("InfoViewerInitVal", key);
            SaveStateValue("InfoViewerComponentName", componentName);
            SaveStateValue("LastZoomColumn", "Review.ReviewKey");
            return Result.Success;
        }

        #endregion
      
        #region Button Events

        public Result Rule_swpLicenseDetails(params object[] keys)
        {
            Result r = Result.Success;

            // keys[0] must be a string and is passed to FillTab with the event source id. Empty
            // keys throw when index 0 is read. Access on the license detail grid is applied only
            // after the tab filled successfully.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewViewerDetails.ascx");
            if (r.IsSuccess)
            {
                r = SetAccessOnLicenseDetailArea();
            }

            return r;
        }

        public Result Rule_swpComments(params object[] keys)
        {
            Result r = Result.Success;

            // Fills the comments tab the same way but applies no access step afterward.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewRecResultsTabComments.ascx");
            
            return r;
        }

        public Result Rule_swpProblems(params object[] keys)
        {
            Result r = Result.Success;

            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewProblemsTab.ascx");
            
            return r;
        }

        private Result ReloadAttachments()
        {
            Result r = Result.Success;

            r = FillTab("tpResultInfo", "IsSuccess", PagePath + "/TradeReviewAttachmentsTab.ascx");

            return r;
        }

        public Result Rule_swpAttachments(params object[] keys)
        {
            Result r = Result.Success;

            // After a successful fill, attachment access is applied. r keeps the fill result.
            r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewAttachmentsTab.ascx");

            if (r.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            return r;
        }

        public Result Rule_swpReviewDetails(params object[] keys)
        {
            Result result = Result.Success;

            // After a successful fill, review detail access is applied, and its outcome becomes
            // the returned result.
            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewReviewDetails.ascx");
            if (result.IsSuccess)
            {
                result = SetAccessOnReviewDetailArea();
            }

            return result;
        }

        /// <summary>
        /// Launch PopUp from Next to Result Code Search Button
        /// </summary>
        /// <returns></returns>
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;

            // The code typed into the control whose id contains ebReviewResult is copied into a
            // new ReviewResult. Its Code is then passed as the popup's starting value.
            IReviewResult tradeLicReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewResult", null, CurrentUser);
            if (tradeLicReviewResult != null)
                tradeLicReviewResult.Code = (string)GetControlValueContaining("ebReviewResult");

            IReview tradeLicReview = (IReview)CompList.GetByID(m_Review);
            if (tradeLicReview != null)
            {
                // Store the event sender in the session, so that it can use later on
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // The popup is limited to license-review result codes for this review's type.
                // PopupClosed is the callback that writes the chosen code back into the control
                // whose id was just stored in the session.
                result = CallChildApplet("Welririx.CDR.TradeLicense.TradeFilterCodePopupApplet", new EventDelegate(PopupClosed), CDRFilterCodeGroupType.LICENSEREVIEW_RESULT, tradeLicReview.ReviewType.ReviewTypeKey, tradeLicReviewResult.Code);
            }
            return result;
        }

        /// <summary>
        /// Pass popup code back to the appropriate text control
        /// </summary>
        /// <returns>Result</returns>
        public Result PopupClosed(params object[] info)
        {
            // This method is only called by Code Searches from Applets, this method can be renamed accordingly to 
            // its function
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // For a grid selection, the selected key is written into the source control. For
                // any other returned value, its text is written. Either branch removes the session
                // entry first, so one popup result is delivered only once. A grid with no selected
                // key leaves the control unchanged and returns Success.
                if (VContext.Session[SessionPopupSource] != null)
                {
                    PerformToWindow = false;
                    string sourceID = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState gridState = (GridState)info[0];
                    if (gridState.SelectedKey != null)
                    {
                        return SetControlValue(sourceID, Converter.CastToString(gridState.SelectedKey));
                    }
                }
            }
            else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
            {
                string sourceID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                SetControlValue(sourceID, info[0].ToString());
            }
            return Result.Success;
        }

        /// <summary>
        /// Return from trade License viewer but data not updated
        /// </summary>
        public void OnRecordResultCancel()
        {
            CompList.Clear();
            CloseView();
        }

        /// <summary>
        /// Click action for going to the previous
        /// </summary>
        /// <param name="val"></param>
        /// <param name="windowClosed"></param>
        /// <returns></returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;

            // send the key id
            // use that to get the full data of the review
            // Save the new review in the old component
            // then have available for use by the current page which can use it to populate everything

            if (!(val is string))
            {
                // A non-string value is the key of the review being moved to. The shared Review
                // component is reloaded with it, and access is recomputed with the force flag so a
                // different license status is picked up. A string value skips both steps.
                IReview review = (IReview)CompList.GetByID(m_Review);
                if (review != null)
                {
                    review.ReviewKey = (int)val;
                    review.LoadByKey();
                }
                result += SetAccessFromReviewType(true);
            }

            result += base.InfoPreviousButtonClicked(val, windowClosed);

            // After the base navigation, attachment, license detail and review detail access are
            // reapplied for the new review. Each later step runs only while result is still
            // successful.
            if (result.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }
            if (result.IsSuccess)
            {
                result = SetAccessOnLicenseDetailArea();
            }
            if (result.IsSuccess)
            {
                result = SetAccessOnReviewDetailArea();
            }

            return result;
        }

        /// <summary>
        /// Click action for going to the next
        /// </summary>
        /// <param name="val"></param>
        /// <param name="windowClosed"></param>
        /// <returns></returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;

            // Same sequence as InfoPreviousButtonClicked: reload the Review component by the new
            // key, force the access recomputation, navigate, then reapply area access.
            if (!(val is string))
            {
                IReview review = (IReview)CompList.GetByID(m_Review);
                if (review != null)
                {
                    review.ReviewKey = (int)val;
                    review.LoadByKey();
                }
                result += SetAccessFromReviewType(true);
            }

            result += base.InfoNextButtonClicked(val, windowClosed);
            if (result.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }
            if (result.IsSuccess)
            {
                result = SetAccessOnLicenseDetailArea();
            }
            if (result.IsSuccess)
            {
                result = SetAccessOnReviewDetailArea();
            }

            return result;
        }

        /// <summary>
        /// Cancel action for the Re-Review Date popout.
        /// </summary>
        /// <returns></returns>
        public Result OnCancelClick()
        {
            //close and refresh the parent if an update has occurred
            bool isUpdated = (bool)GetStateValue(UPDATED);
            // Unboxes the Updated flag, so this throws if SetDefaultValues never stored it.
            return CloseModalView(isUpdated);
        }

        public Result OnReReviewOkay()
        {
            Result result = Result.Success;

            bool Pass = true;

            if (base.ValidatePageControls())
            {
                IReview review = (IReview)CompList.GetByID(m_TradeReReview);

                if (review != null)
                {
                    // The re-review counts as assigned only when an employee is set whose ID is
                    // non-empty and not exactly one space. An ID of "" or " " leaves IsAssigned
                    // false.
                    if (review.AssignedTo != null && review.AssignedTo.EmployeeID.Length > 0 && review.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        review.IsAssigned = true;
                    }
                    else
                    {
                        review.IsAssigned = false;
                    }

                    if (Pass)
                    {
                        // Updated is marked before closing so the parent sees a change. The modal
                        // closes naming SaveReview with two false arguments, matching SaveReview's
                        // two bool parameters.
                        SaveStateValue(UPDATED, true);
                        result = CloseModalView("SaveReview", false, false);
                    }
                }
            }
            return result;
        }

        public Result OnResolveOkay()
        {
            Result result = Result.Success;

            if (base.ValidatePageControls())
            {
                // saves all the data
                SaveStateValue(UPDATED, true);
                // After page validation passes, Updated is marked and the resolve modal closes
                // naming SaveReview, the same as the re-review OK path. A failed validation keeps
                // the modal open and returns Success.
                result = CloseModalView("SaveReview", false, false);
            }

            return result;
        }

        /// <summary>
        /// Saves data for the license review,  quits the view depending on input vars
        /// </summary>
        /// <param name="bUseDefault">Determines if using default resolution;  sent via button</param>
        /// <param name="bCloseProblem">Determines if the Review Problem view should be closed after saving</param>
        /// <returns></returns>
        public Result SaveReview(bool bUseDefault, bool bCloseProblem)
        {
            Result r = Result.Success;

            // All three components must be registered. If any lookup yields null, nothing is
            // recorded and Success is returned.
            IReview review = (IReview)CompList.GetByID(m_Review);
            IReview reReview = (IReview)CompList.GetByID(m_TradeReReview);
            IReviewProblem reviewProblem = (IReviewProblem)CompList.GetByID(m_TradeResolutionInfo);
             
            if (review != null && reReview != null && reviewProblem != null)
            {
                try
                {
                    // Records with the re-review and problem components. On success,
                    // CurrentAction, stored by OnRecordResultSave, decides what follows:
                    // "Save&Close" marks Updated and closes the view, while any other value, or
                    // none, reloads the problem grid.
                    r = review.RecordReviewResult(reReview, reviewProblem);

                    if (r.IsSuccess)
                    {
                        if (GetStateValue("CurrentAction") != null)
                        {
                            string action = Converter.CastToString(GetStateValue("CurrentAction"));
                            if (action.Equals("Save&Close"))
                            {
                                SaveStateValue(UPDATED, true);
                                r += OnClose();
                            }
                            else
                            {
                                LoadProblem(true);
                            }
                        }
                        else
                        {
                            LoadProblem(true);
                        }
                    }
                }
                catch (Exception e)
                {
                    OpenErrorBox(e);
                }
            }
            return r;
        }

        /// <summary>
        /// Button Method for Record Code Violation Save And Close
        /// </summary>
        /// <returns></returns>
        public Result OnClickRecordCodeViolationSaveAndClose()
        {
            Result r = Result.Success;

            // Passes "Save&Close" so OnRecordResultSave stores it as CurrentAction. A direct or
            // auto-resolve record then closes the view, and SaveReview closes it after a modal.
            r = r + OnRecordResultSave("Save&Close");

            return r;
        }

        /// <summary>
        /// Button method for Record Result Save
        /// </summary>
        /// <param name="objValues"></param>
        /// <returns>The result of the action</returns>
        public Result OnRecordResultSave(params object[] objValues)
        {
            // pulled from the Review "OnResolveButtonClicked" code.
            Result r = Result.Success;

            string errorId = "RecordResultSuccess";

            IReview review = (IReview)CompList.GetByID(m_Review);
            //only allow RecordResult for valid filter codes.

            if (review != null)
            {
                bool Pass = true;

                // The filter-code check runs only when the code has non-space characters. A
                // failing check attaches "Invalid Review Result" to the ebReviewResult control and
                // blocks recording.
                if (review.ReviewResult.Code.Trim() != "" && CDRUtils.ValidateFilterCode(
                        CDRProductFamily.TradeLicense,
                        CDRFilterCodeGroupType.LICENSEREVIEW_RESULT,
                        review.ReviewType.ReviewTypeKey,
                        review.ReviewResult.Code,
                        CurrentUser) == false)
                {
                    String error = "Invalid Review Result";
                    r += SetValidationMessage(GetDecoratedName("ebReviewResult"), error);
                    Pass = false;
                }

                // Page validation runs even after the code check failed, so both checks are
                // evaluated before Pass decides.
                if (!base.ValidatePageControls())
                    Pass = false;

                if (Pass)
                {
                    // Only a non-empty code other than a single space proceeds. Otherwise the
                    // accumulated result is returned and nothing is recorded.
                    if ((review.ReviewResult.Code.Length > 0) && (review.ReviewResult.Code.CompareTo(" ") != 0))
                    {
                        string action = NullDefault.StringDefault;
                        
                        // check for the button event
                        if (objValues != null && objValues.Length > 0)
                        {
                            // With an argument, the action is stored as CurrentAction for
                            // SaveReview to read after a modal. Without one, action stays at its
                            // default value and CurrentAction keeps whatever it held before.
                            action = Converter.CastToString(objValues[0]);
                            //"Save&Close" holds the action but implies it is part of the Button ID 
                            if (action.Equals("Save&Close"))
                            {
                                SaveStateValue("CurrentAction", "Save&Close");
                            }
                            else
                            {
                                SaveStateValue("CurrentAction", "Save");
                            }
                        }

                        // ResolveInfo records whether the review still has open problems. Below,
                        // it decides whether the resolve-information modal is needed.
                        bool ResolveInfo = false;

                        // check to see if the current review has any problems listed.  If so we need to display the Resolution Info box.
                        // otherwise skip and record result without.
                        if (review.GetOpenProblemCount() > 0)
                        {
                            ResolveInfo = true;
                        }

                        // An empty or whitespace ResultBy employee is filled with the current
                        // user's employee ID before recording.
                        if (String.IsNullOrWhiteSpace(review.ResultBy.EmployeeID))
                        {
                            review.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }

                        // Loading the ReviewResult gives its ResultAction, which picks the path.
                        // Rereview opens the re-review modal and returns, Resolve records with a
                        // problem component, and anything else records directly. If the load
                        // fails, none of these runs and the failure is returned.
                        r = review.ReviewResult.LoadByKey();

                        // check if the ReviewResult is supposed to do something else and show something else afterward..
                        if (r.IsSuccess && review.ReviewResult.ResultAction == ReviewResultAction.Rereview)
                        {
                            // The modal opens at 500 by 636 and CurrentPage is switched to it.
                            // Recording finishes later, when the modal's OK closes naming
                            // SaveReview.
                            r = OpenModalWindow(PagePath + "/TradeReReview.aspx", 500, 636, "Schedule Re-Review");
                            SaveStateValue("CurrentPage", "TradeReReview.aspx");

                            return r;
                        }

                        // With no default resolution code and open problems remaining, the
                        // resolve-information modal asks the user. Otherwise a problem carrying
                        // the auto-resolve code is recorded at once; that code may be blank when
                        // no problems are open.
                        if (r.IsSuccess && review.ReviewResult.ResultAction == ReviewResultAction.Resolve)
                        {
                            // should check the record review component for a default resolution first
                            if (string.IsNullOrEmpty(review.ReviewResult.AutoResolveProblem.Code.Trim()))
                            {
                                if (ResolveInfo)
                                {
                                    r = OpenModalWindow(PagePath + "/TradeReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                    SaveStateValue("CurrentPage", "TradeReviewResolveInfo.aspx");

                                    return r;
                                }
                            }

                            // Create an instance of the problem to be sent
                            IReviewProblem reviewProblem = NewComponent<IReviewProblem>();

                            if (reviewProblem != null)
                            {
                                // The new problem carries the result's auto-resolve code and the
                                // current time. It is recorded with no re-review component.
                                reviewProblem.Resolution.Code = review.ReviewResult.AutoResolveProblem.Code;
                                reviewProblem.ResolutionDate = DateTime.Now;
                                r = review.RecordReviewResult(null, reviewProblem);
                                if (r.IsSuccess)
                                {
                                    // IsClean and Updated are set only after a successful record.
                                    // Save&Close then closes the view, while any other action
                                    // shows the localized RecordResultSuccess message and reloads
                                    // the problem grid.
                                    IsClean = true;
                                    SaveStateValue(UPDATED, true);
                                    if (action.Equals("Save&Close"))
                                    {
                                        r = OnClose();
                                    }
                                    else
                                    {
                                        OpenMessageBox(LoadLocalString(errorId));
                                        r = LoadProblem(true);
                                    }
                                }
                            }
                            else
                            {
                                r = OpenMessageBox("Cannot create ReviewProblem Component");
                            }
                        }
                        else if (r.IsSuccess)
                        {
                            // Direct path for results that neither re-review nor resolve. After a
                            // successful record, only Save&Close shows the success message and
                            // closes. A plain save stays open without a message.
                            r = review.RecordReviewResult();
                            if (r.IsSuccess)
                            {
                                if (GetStateValue("IsZoomView") != null)
                                {
                                    bool IsZoomView = (bool)GetStateValue("IsZoomView");
                                }
                                IsClean = true;
                                SaveStateValue(UPDATED, true);
                                if (action.Equals("Save&Close"))
                                {
                                    OpenMessageBox(LoadLocalString(errorId));
                                    r += OnClose();
                                }
                            }
                        }
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Launch License Viewer Window
        /// </summary>
        /// <returns>Result</returns>
        public Result OnLicenseViewer()
        {
            Result r = Result.Success;

            IReview review = (IReview)CompList.GetByID(m_Review);

            // The viewer opens only when the Review component is registered and its license key is
            // greater than 1. Success is returned in every case.
            if (review != null && review.TradeLicense.TradeLicenseKey > 1)
            {
                CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseViewerApplet", null, review.TradeLicense.TradeLicenseKey);
            }

            return r;
        }

        /// <summary>
        /// Cancel Button method
        /// </summary>
        /// <returns>The result of the action</returns>
        public Result OnClose()
        {
            // Passes the Updated flag to CloseView as the single returned value. It is unboxed, so
            // it must already have been stored.
            bool close = true;
            object[] objectValues = new object[1];
            if (objectValues != null)
            {
                objectValues[0] = (bool)GetStateValue(UPDATED);
            }
            return CloseView(close, objectValues);
        }
        #endregion

        #region Search/Button Methods

        /// <summary>
        /// Find grid state
        /// </summary>
        /// <param name="sGridID">Partial id</param>
        /// <returns>The grid state.</returns>
        private GridState FindGridState(string sGridID)
        {
            // A control-value key matches when it equals sGridID or contains "_" followed by it;
            // for example, key "x_gridLicenseDetails" matches "gridLicenseDetails". The first
            // matching entry whose value's full type name is GridState is returned, and null when
            // none is found.
            string sGridStateId = "_" + sGridID;

            System.Collections.IDictionaryEnumerator itemEnum = this.VContext.ControlValues.GetEnumerator();

            while (itemEnum.MoveNext())
            {
                if (itemEnum.Key.ToString() == sGridID || itemEnum.Key.ToString().IndexOf(sGridStateId) != -1)
                {
                    if (itemEnum.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)itemEnum.Value;
                    }
                }
            }

            return null;
        }

        public Result UpdateDetailsGrid(params object[] val)
        {
            Result result = Result.Success;

            // Refreshes the license detail grid when its state is found. Any arguments passed by
            // the detail applet's callback are ignored.
            GridState gs = FindGridState("gridLicenseDetails");

            if (gs != null)
            {
                gs.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Calls the Add/Edit Detail Popup on click of Add Button
        /// </summary>
        /// <returns>Result</returns>
        public Result OnAddDetail()
        {
            Result r = Result.Success;

            // The popup receives the license type key, and DetailPopupClosed adds the chosen
            // detail type when it returns.
            ITradeLicense license = ((IReview)CompList.GetByID(m_Review)).TradeLicense;
            if (license != null)
            {
                // Store the event sender in the session, so that it can use later on
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                r = CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet", new EventDelegate(DetailPopupClosed), license.LicenseType.LicenseTypeKey);
            }
            
            return r;
        }

        /// <summary>
        /// Handles the return from the detail popup view when the user closed the view
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result DetailPopupClosed(params object[] val)
        {
            Result r = Result.Success;

            GridState gs = FindGridState("gridLicenseDetails");

            // val[2] carries the chosen detail type key as text. Fewer than three values, an empty
            // key or a missing grid state does nothing and returns Success. Non-numeric text makes
            // Int32.Parse throw.
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool detailExists = false;
                int detailType = Int32.Parse(val[2].ToString());

                ITradeLicense license = ((IReview)CompList.GetByID(m_Review)).TradeLicense;
                // A detail type the license already has is not added again, so choosing it twice
                // returns Success with no change.
                foreach (ILicenseDetail existingDetail in license.Details)
                {
                    if (existingDetail.LicenseDetailType.LicenseDetailTypeKey == detailType)
                    {
                        detailExists = true;
                        break;
                    }
                }

                if (!detailExists)
                {
                    // Create an instance of the detail to be added
                    ILicenseDetail detail = (ILicenseDetail)NewComponent("Welririx.CDR.TradeLicense.LicenseDetail");
                    detail.LicenseDetailType.LicenseDetailTypeKey = detailType;
                    detail.TradeLicense.TradeLicenseKey = license.TradeLicenseKey;
                    // The detail is saved first. Only after a successful add is it put into the
                    // in-memory license collection and the grid refreshed, so screen and store
                    // change together.
                    r = detail.AddLicenseDetail();
                    if (r.IsSuccess)
                    {
                        // Add the new detail to the collection of license details
                        license.Details.Add(detail);
                        gs.Refresh(true);
                    }
                }
            }

            return r;
        }

        public Result OnEditDetail()
        {
            Result r = Result.Success;

            ITradeLicense license = ((IReview)CompList.GetByID(m_Review)).TradeLicense;
            if (license != null)
            {
                // Passes the whole license object. UpdateDetailsGrid refreshes the grid when the
                // child applet calls back.
                CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailApplet", new EventDelegate(UpdateDetailsGrid), license);
            }

            return r;
        }

        /// <summary>
        /// Reloads the problem grid when the first key is true.
        /// </summary>
        /// <returns>Result</returns>
        public Result LoadProblem(params object[] keys)
        {
            Result r = Result.Success;

            // keys[0] must be a boxed bool, and false does nothing. With true, the problem grid
            // child applet is told to run OnReload; if no such child is found, Success is
            // returned.
            bool reload = (bool)keys[0];
            if (reload)
            {
                // refresh Resolution Info...
                VisualDelegate grid = FindChild("Welririx.CDR.TradeLicense.TradeReviewProblemGridApplet");
                if (grid != null)
                {
                    r = CallChildApplet(grid, "OnReload");
                }
            }

            return r;
        }


        /// <summary>
        /// Calls the Add Review Details Popup on click of Add Button
        /// </summary>
        /// <returns>Result</returns>
        public Result OnAddReviewDetail()
        {
            Result r = Result.Success;

            IReviewType reviewType = ((IReview)CompList.GetByID(m_Review)).ReviewType;
            if (reviewType != null)
            {
                // Passes the review type key and true to the review detail popup.
                // OnReviewDetailPopupClosed handles the chosen type.
                r = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewDetailsPopupApplet", new EventDelegate(OnReviewDetailPopupClosed), reviewType.ReviewTypeKey, true);
            }

            return r;
        }


        /// <summary>
        /// Handles the return from the review detail popup view on OK click.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result OnReviewDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            GridState gs = FindGridState("gridReviewDetails");

            if (gs != null)
            {
                // val[2] holds the chosen review detail type key as text. Shorter input, an empty
                // key or a missing grid state leaves everything unchanged.
                if (val.Length > 2)
                {

                    if (val[2].ToString().Length > 0)  // a key is returned that we are going to use
                    {
                        // Var setup
                        IReview review = (IReview)CompList.GetByID(m_Review);
                        bool detailExists = false;
                        int detailType = Int32.Parse(val[2].ToString());

                        // The duplicate check runs only for keys above 1, so a key of 1 or less is
                        // always added as a new detail.
                        if (detailType > 1)
                        {
                            foreach (IReviewDetail existingDetail in review.ReviewDetails)
                            {
                                if (existingDetail.ReviewDetailType.ReviewDetailTypeKey == detailType)
                                {
                                    detailExists = true;
                                    break;
                                }
                            }
                        }

                        if (!detailExists)
                        {
                            // Create an instance of the review detail to be added
                            IReviewDetail detail = (IReviewDetail)NewComponent("Welririx.CDR.TradeLicense.ReviewDetail");
                            detail.ReviewDetailType.ReviewDetailTypeKey = detailType;
                            detail.Review.ReviewKey = review.ReviewKey;

                            // The add runs inside the detail's own transaction: commit on success,
                            // roll back otherwise. The review's collection and the grid change
                            // only after a commit.
                            result = detail.BeginTransaction();
                            result = detail.Add();


                            if (result.IsSuccess)
                            {
                                detail.CommitTransaction();

                                // Add the new review detail to the collection of review details
                                review.ReviewDetails.Add(detail);
                                gs.Refresh(true);
                            }
                            else
                            {
                                detail.RollBackTransaction();
                            }
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// Sets access to attachment area based on review type, license status, and review status.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result result = Result.Success;
            
            string licenseType = "";
            string reviewType = "";
            string reviewStatus = "";

            // License type name, review type code and license status code come from the loaded
            // review. If the review is missing or any value is blank, no access is changed and
            // Success is returned.
            IReview review = (IReview)CompList.GetByID(m_Review);
            if (review != null)
            {
                licenseType = review.TradeLicense.LicenseType.LicenseType;
                reviewType = review.ReviewType.Code;
                reviewStatus = review.TradeLicense.TradeStatus.Code;
            }
            if (!String.IsNullOrEmpty(licenseType.Trim()) && !String.IsNullOrEmpty(reviewType.Trim()) && !String.IsNullOrEmpty(reviewStatus.Trim()))
            {
                // Each right needs both the license-type path and the status-code path for the
                // license's TradeStatus. Because & is used instead of &&, both HasAccess calls are
                // evaluated every time.
                bool viewAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View Attachments",
                    "View Attachments") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View Attachments",
                    "View",
                    "Status",
                    reviewStatus);
                bool deleteAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View Attachments",
                    "Delete") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View Attachments",
                    "Delete",
                    "Status",
                    reviewStatus);
                bool addAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View Attachments",
                    "Add") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View Attachments",
                    "Add",
                    "Status",
                    reviewStatus);

                // When the attachments control exists on the server side, 0 grants and -1 denies
                // each action. Otherwise the same three rights are sent to the client as
                // attributes, and the control is told to refresh its buttons.
                AttachmentsCtl licenseAttachmentsCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));

                if (licenseAttachmentsCtl != null)
                {
                    licenseAttachmentsCtl.ViewAccessId =  viewAccess ? 0 : -1; //View
                    licenseAttachmentsCtl.DeleteAccessId = deleteAccess ? 0 : -1; //Delete
                    licenseAttachmentsCtl.AddAccessId = addAccess ? 0 : -1; //Add
                }
                else
                {
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", viewAccess));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", deleteAccess));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", addAccess));
                    result += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }
            return result;
        }
          

        /// <summary>
        /// Sets access on the license detail area based on review type, license status, and review status.
        /// </summary>
        /// <returns></returns>
        private Result SetAccessOnLicenseDetailArea()
        {
            Result result = Result.Success;

            string licenseType = "";
            string reviewType = "";
            string reviewStatus = "";
            IReview review = (IReview)CompList.GetByID(m_Review);
            if (review != null)
            {
                licenseType = review.TradeLicense.LicenseType.LicenseType;
                reviewType = review.ReviewType.Code;
                reviewStatus = review.TradeLicense.TradeStatus.Code;
            }
            if (!String.IsNullOrEmpty(licenseType.Trim()) && !String.IsNullOrEmpty(reviewType.Trim()) && !String.IsNullOrEmpty(reviewStatus.Trim()))
            {
                // Same pairing of license-type and status-code rights as the attachment area,
                // under "View License Details".
                bool viewAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View License Details",
                    "View License Details") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View License Details",
                    "View",
                    "Status",
                    reviewStatus);
                bool deleteAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View License Details",
                    "Delete") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View License Details",
                    "Delete",
                    "Status",
                    reviewStatus);
                bool addAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View License Details",
                    "Add") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View License Details",
                    "Add",
                    "Status",
                    reviewStatus);

                string licenseDetailsGridId = "gridLicenseDetails";
                // When the grid exists on the server side, 0 grants and -1 denies view, delete and
                // add. Otherwise the grid's posted state receives the add and delete rights, and
                // its "_Outer" wrapper is shown or hidden by the view right. With neither present,
                // nothing changes.
                Grid licenseDetailsGrid = (Grid)FindControl(GetDecoratedName(licenseDetailsGridId));
                if (licenseDetailsGrid != null)
                {
                    licenseDetailsGrid.ViewAccessID = viewAccess ? 0 : -1; //View
                    licenseDetailsGrid.DeleteAccessID = deleteAccess ? 0 : -1; //Delete
                    licenseDetailsGrid.AddAccessID = addAccess ? 0 : -1; //Add
                }
                else
                {
                    // Try to get the state objects instead and set
                    GridState state = GetControlValueContaining<GridState>(GetDecoratedName(licenseDetailsGridId));
                    if (state != null)
                    {
                        state.CanDelete = deleteAccess;
                        state.CanAdd = addAccess;
                        result += ShowControl(GetDecoratedName(licenseDetailsGridId) + "_Outer", viewAccess);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets access on the review detail area based on review type, license status, and review status.
        /// </summary>
        /// <returns>Result</returns>
        private Result SetAccessOnReviewDetailArea()
        {
            Result result = Result.Success;

            string licenseType = "";
            string reviewType = "";
            string reviewStatus = "";
            IReview review = (IReview)CompList.GetByID(m_Review);
            if (review != null)
            {
                licenseType = review.TradeLicense.LicenseType.LicenseType;
                reviewType = review.ReviewType.Code;
                reviewStatus = review.TradeLicense.TradeStatus.Code;
            }
            if (!String.IsNullOrEmpty(licenseType.Trim()) && !String.IsNullOrEmpty(reviewType.Trim()) && !String.IsNullOrEmpty(reviewStatus.Trim()))
            {
                // Same checks again, under "View Review Details", for the review details grid.
                bool viewAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View Review Details",
                    "View Review Details") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View Review Details",
                    "View",
                    "Status",
                    reviewStatus);
                bool deleteAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View Review Details",
                    "Delete") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View Review Details",
                    "Delete",
                    "Status",
                    reviewStatus);
                bool addAccess = CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "License Types",
                    licenseType,
                    m_Review,
                    reviewType,
                    "Record Review Results",
                    "View Review Details",
                    "Add") &
                    CurrentUser.HasAccess(
                    "CDR",
                    "Trade License",
                    "Status Codes",
                    m_Review,
                    "Record Review Results",
                    "View Review Details",
                    "Add",
                    "Status",
                    reviewStatus);

                string reviewDetailsGridId = "gridReviewDetails";

                // Applied the same way as the license detail grid: server-side access ids when the
                // grid is found, otherwise posted grid state plus showing or hiding the "_Outer"
                // wrapper.
                Grid reviewDetailsGrid = (Grid)FindControl(GetDecoratedName(reviewDetailsGridId));

                if (reviewDetailsGrid != null)
                {
                    reviewDetailsGrid.ViewAccessID = viewAccess ? 0 : -1; //View
                    reviewDetailsGrid.DeleteAccessID = deleteAccess ? 0 : -1; //Delete
                    reviewDetailsGrid.AddAccessID = addAccess ? 0 : -1; //Add
                }
                else
                {
                    GridState state = GetControlValueContaining<GridState>(GetDecoratedName(reviewDetailsGridId));
                    if (state != null)
                    {
                        state.CanDelete = deleteAccess;
                        state.CanAdd = addAccess;
                        result += ShowControl(GetDecoratedName(reviewDetailsGridId) + "_Outer", viewAccess);
                    }
                }
            }
            return result;
        }


        private Result SetAccessFromReviewType(Boolean cameFromNextPrevious)
        {
            Result result = Result.Success;

            IReview review = (IReview)CompList.GetByID(m_Review);

            if (review != null)
            {
                string licenseType = review.TradeLicense.LicenseType.LicenseType;

                string reviewType = review.ReviewType.Code;

                // Tab visibility and the save buttons are recomputed when the
                // "licenseType/reviewType" pair differs from the stored one, and after a move to
                // the next or previous review, whose license status may differ.
                if (CurrentReviewType == null || CurrentReviewType != licenseType + "/" + reviewType || cameFromNextPrevious)
                {
                    // Storing the pair first means a later call for the same review type, without
                    // the force flag, skips the recomputation.
                    CurrentReviewType = licenseType + "/" + reviewType;
                    result += SetAccessOnTabPanes(licenseType, reviewType, review.TradeLicense.TradeStatus.Code);

                    // For license type A, review code B and status S, saving is allowed only with
                    // both ".../License Types/A/Review/B/Record Review Results/Record Review
                    // Results" and ".../Status Codes/Review/Record Review Results/View/Status/S".
                    // Without both, Assign Review and Save & Close are disabled.
                    string AccPath = "CDR/Trade License/License Types/" + licenseType + "/Review/" + reviewType + "/Record Review Results/Record Review Results";
                    string statusPath = @"CDR/Trade License/Status Codes/Review/Record Review Results/View/Status/" + review.TradeLicense.TradeStatus.Code;

                    bool disableSave = !CurrentUser.HaveAccRight(AccPath, statusPath);

                    DisableSaveButton(disableSave);
                }
            }
            return result;
        }

        private Result SetAccessOnTabSwap()
        {
            Result result = Result.Success;

            return result;
        }

        private Result SetAccessGridItems(string licenseType, string revType)
        {
            Result result = Result.Success;

            return result;
        }
        
        private Result SetAccessGridItemsInOnLoad(string licenseType, string revType)
        {
            Result result = Result.Success;

            return result;
        }

        private Result SetAccessOnTabPanes(string licenseType, string revType, String licenseStatus)
        {
            Result result = Result.Success;

            // Each tab of the tpResultInfo pane is shown only when the user holds both the
            // license-type right under sAccPath and the matching status right under sAppPath for
            // licenseStatus. Conditions, Log and Problems use three repeated right names; the
            // other three tabs use two.
            string sAccPath = "CDR/Trade License/License Types/" + licenseType + "/Review/" + revType + "/Record Review Results/";
            string sAppPath = "CDR/Trade License/Status Codes/Review/Record Review Results/";

            bool showTab = CurrentUser.HaveAccRight(sAccPath + "View License Details/View License Details", sAppPath + "View License Details/View/Status/" + licenseStatus);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplViewer8", showTab));

            showTab = CurrentUser.HaveAccRight(sAccPath + "View Attachments/View Attachments", sAppPath + "View Attachments/View/Status/" + licenseStatus);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", showTab));

            showTab = CurrentUser.HaveAccRight(sAccPath + "View Conditions/View Conditions/View Conditions", sAppPath + "View Conditions/View Conditions/View/Status/" + licenseStatus);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", showTab));

            showTab = CurrentUser.HaveAccRight(sAccPath + "View Log/View Log/View Log", sAppPath + "View Log/View Log/View/Status/" + licenseStatus);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", showTab));
            
            showTab = CurrentUser.HaveAccRight(sAccPath + "View Review Details/View Review Details", sAppPath + "View Review Details/View/Status/" + licenseStatus);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgReviewDetailsPage", showTab));

            showTab = CurrentUser.HaveAccRight(sAccPath + "View Problems/View Problems/View Problems", sAppPath + "View Problems/View Problems/View/Status/" + licenseStatus);
            result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgProblems", showTab));

            return result;
        }

        #endregion

        #region Grid

        /// <summary>
        /// Grid event to delete selected rows
        /// </summary>
        /// <param name="gs">GridState</param>
        /// <param name="compID">Component ID</param>
        /// <returns>Result</returns>
        protected override Result DeleteGridRows(GridState gs, string compID)
        {
            Result result = Result.Success;

            // License detail rows are deleted one at a time after a per-row right check. Any other
            // grid goes straight to the base deletion.
            if (gs.ID.IndexOf("gridLicenseDetails") != -1)
            {
                foreach (int key in gs.DeletedKeys)
                {
                    ILicenseDetail detail = (ILicenseDetail)NewComponent("Welririx.CDR.TradeLicense.LicenseDetail");
                    detail.LicenseDetailKey = key;
                    result = detail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        // Check that the user has remove access for details on the current status
                        int accessId = detail.LicenseDetailType.AccessItem.AccessId;
                        string accPath = "";
                        if (accessId != 0 && accessId != 1)
                        {
                            Result rslt = CurrentUser.GetAccPath(accessId, ref accPath);
                            if (rslt.IsSuccess)
                            {
                                int _last = accPath.LastIndexOf("/");
                                accPath = accPath.Remove(_last, accPath.Length - _last);

                                if (CurrentUser.HaveAccRight(accPath + "/Delete", "CDR/Trade License/Status Codes/License Detail/Delete/Status/" + detail.TradeLicense.TradeStatus.Code))
                                {
                                    // DeletedKeys is narrowed to this one key so the base call
                                    // deletes only the approved row. The foreach expression was
                                    // evaluated once, so the loop still visits every originally
                                    // selected key.
                                    gs.DeletedKeys = new object[] { key };
                                    result += base.DeleteGridRows(gs, compID);
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + detail.LicenseDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + detail.LicenseDetailType.Description + " application details.");
                        }
                    }
                }
                // The grid refreshes once after all keys, whatever each row's outcome. result
                // reflects the last row processed.
                gs.Refresh(true);
            }
            else
            {
                result = base.DeleteGridRows(gs, compID);
            }

            return result;
        }

        #endregion
    }
}
