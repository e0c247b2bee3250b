using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Creation and validation of Reviews web applet
    /// </summary>
    public class CreateTradeReviewApplet : ChildVisualApplet
    {

        private const string m_REVIEW = "Review";
        private const string m_TradeReReview = "ReReview";
        private const string m_TradeResolutionInfo = "ReviewProblem";
        private EditBox ebActualTime = new EditBox();

        /// <summary>
        /// Contructor
        /// </summary>
        public CreateTradeReviewApplet()
            : base()
        { }

        #region Properties

        /// <summary>
        /// See base class
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                //return the path of the applet's view page
                return PagePath + "/CreateTradeReview.aspx";
            }
        }

        /// <summary>
        /// Session variables to remember who the popups returns to
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        #endregion

        #region State Settings

        /// <summary>
        /// Overrides Applet.CleanUpStateSettings
        /// </summary>
        /// <returns></returns>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            //remove saved state values
            this.ClearStateValue("InitialAPNo");
            // The popup source is also cleared on cleanup, so a stale target control is not filled
            // in the next time the applet is used.
            if (VContext.Session[SessionPopupSource] != null)
            {
                VContext.Session.Remove(SessionPopupSource);
            }

            this.ClearStateValue("SaveReview");
            this.ClearStateValue("ebActualTime");
        }

        /// <summary>
        /// Overrides Applet.SaveStateSettings
        /// </summary>
        /// <returns></returns>
        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();
            this.SaveStateValue("ebActualTime", ebActualTime);
        }

        /// <summary>
        /// Overrides Applet.RetrieveStateSettings
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            //call base class method.
            Result result = base.RetrieveStateSettings();

            // This is restored from state because SaveTradeReview uses its ID to place the
            // negative time message.
            ebActualTime = (EditBox)this.GetStateValue("ebActualTime");
            return result;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Overrides Applet.InitView
        /// Called when the applet is opened as the only applet window.
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            //Set the page to display.
            return SetViewPage(PagePath + "/CreateTradeReview.aspx");
        }

        protected override Result InitialLoad()
        {
            //Perform base functionality
            Result rslt = base.InitialLoad();

            EditBox oLicense = (EditBox)FindControl("ebLicenseNumber");
            String sLicCode = (string)GetStateValue("InitialAPNo");

            //if there is a complex object id beging passed in
            //do not allow the user to modify the license number
            //ebLicenseNumber.ID is for Create LIcense Review when
            //the Create Review button pressed from the Search Page
            if (oLicense != null && sLicCode != null && sLicCode.Length > 0)
            {
                oLicense.Enabled = false;
            }

            this.ClearStateValue("InitialAPNo");

            // The time box is looked up on the first load of the window that has it (the create page,
            // not the re-review modal) and kept in state, so that later requests place messages beside it.
            ebActualTime = FindControl<EditBox>("ebReviewActualTime") ?? ebActualTime;
            this.SaveStateValue("ebActualTime", ebActualTime);

            //return rslt
            return rslt;
        }

        /// <summary>
        /// Optional initialization that can be added for any applets that need handle on the 
        /// key value of data component that the applet works with
        /// Other InitView method overloads are not neccessary. Only needs to be used if 
        /// the Applet will use the ObjectKey manager 
        /// </summary>
        /// <param name="objKey"></param>
        /// <returns></returns>
        public Result InitView(object objKey)
        {
            Result result = Result.Success;
            string strTradeKey = (string)objKey;
            // The key is kept in state so that InitialLoad can lock the license number box.
            // InitialLoad then clears it.
            this.SaveStateValue("InitialAPNo", objKey);

            //Set the page to display.
            result = OpenWindow(PagePath + "/CreateTradeReview.aspx", 800, 636);

            if (strTradeKey != null)
            {
                IReview oReview = (IReview)CompList.GetByID(m_REVIEW);
                oReview.TradeLicense.LicenseNumber = strTradeKey;

                
                ITradeLicense oTradeLicense = (ITradeLicense)CompList.GetByID("TradeLicense");
                if(oTradeLicense != null)
                    oTradeLicense.LicenseNumber = strTradeKey;
            }

            return result;
        }

        /// <summary>
        /// Sets default values for new components.
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            //perform base functionality first.
            Result rslt = base.SetDefaultValues();

            //Perform logic only if the base succeeded
            if (rslt.IsSuccess)
            {
                /*
                 * Initialize general components
                 */

                //Create the new Trade Review
                if (CompList.GetByID(m_REVIEW) == null)
                {
                    CompList.Add("Welririx.CDR.TradeLicense.Review", m_REVIEW);
                }

                //Single Trade License to attach Reviews
                if (CompList.GetByID("TradeLicense") == null)
                {
                    CompList.Add("Welririx.CDR.TradeLicense.TradeLicense", "TradeLicense");
                }

                //Trade Review Rereview
                IReview newReReview = ServerApplication.NewComponent<IReview>(CurrentUser);
                if (CompList.GetByID(m_TradeReReview) == null)
                {
                    CompList.Add(newReReview, m_TradeReReview);
                }

                //Traderesolutioninfo
                IReviewProblem newReviewProblem = ServerApplication.NewComponent<IReviewProblem>(CurrentUser);
                // The review problem is added each time it is created, with no check for an
                // existing one under the same id.
                if (newReviewProblem != null)
                {
                    CompList.Add(newReviewProblem, m_TradeResolutionInfo);
                }

            }//end if (rslt.IsSuccess)...
            return rslt;
        }

        #endregion

        #region Action Event Handlers

        public Result SaveTradeReview()
        {
            Result result = Result.Success;
            bool failed = false;
            string calledFrom = "";     //for who called create trade review.
            string sActualTime = Converter.CastToString(GetControlValueContaining("ebReviewActualTime"));
            // A minus sign anywhere in the actual time is rejected as a negative value. The review
            // is then not saved, and only a validation message is shown on the time box.
            if (sActualTime.Length > 0 && sActualTime.Contains("-"))
            {
                string sNegativeActualTime = "NegativeActualTime";

                Page.AddCommand(new CmdSetValidationMsg(ebActualTime.ID, LoadLocalString(sNegativeActualTime, new string[] { sNegativeActualTime })));
            }
            else
            {

                if (GetStateValue("SaveReview") != null)
                {
                    calledFrom = (string)GetStateValue("SaveReview");
                }

                IReview oReview = (IReview)CompList.GetByID(m_REVIEW);
                ITradeLicense trade = (ITradeLicense)CompList.GetByID("TradeLicense");

                if(oReview != null && trade != null)
                {
                    // if not from the Re-Review Page
                    if (calledFrom.CompareTo("true") != 0)
                    { 
                        //Assign the licensenumber & review type and description to the 
                        //Trade License object created on the security page
                        string strReviewType = "";
                        string strDescription = "";

                        //reading as string from the control
                        strReviewType = (string)GetControlValContaining("ebReviewType");
                        strDescription = (string)GetControlValContaining("ebReviewDescription");

                        //read and assign license number from control to object
                        oReview.TradeLicense.LicenseNumber = (string)GetControlValue("ebLicenseNumber");

                        //load trade license information;
                        oReview.TradeLicense.LoadByID();

                        //assign trade license number to review type component for validation
                        oReview.ReviewType.LicenseType.LicenseTypeKey = oReview.TradeLicense.LicenseType.LicenseTypeKey;

                        // on being blank
                        if (strDescription == "")
                        {
                            //query the matching review types
                            IReviewTypeCollection oReviewTypes = NewComponent<IReviewTypeCollection>();
                            DBOperativeCollection dbOps = new DBOperativeCollection();

                            dbOps.Add(new IDOperativeByCommonID(
                                "CDR.TradeLicense", "ReviewType.LicenseType", ComparisonOperator.EqualOperator,
                                oReview.TradeLicense.LicenseType.LicenseTypeKey));

                            dbOps.Add(new IDOperativeByCommonID(
                                "CDR.TradeLicense", "ReviewType.Code", ComparisonOperator.LikeOperator, strReviewType));

                            oReviewTypes.Load(dbOps);

                            //if more then one return
                            if (oReviewTypes.Count > 1)
                            {
                                result += TradeReviewTypePopup();
                                return result;
                            }
                            //if one return populate desc
                            else if (oReviewTypes.Count == 1)
                            {
                                IReviewType tempType = NewComponent<IReviewType>();
                                tempType.Code = strReviewType;
                                tempType.LicenseType.LicenseTypeKey = oReview.TradeLicense.LicenseType.LicenseTypeKey;
                                // The lookup key is the review type code plus the license's type
                                // key, the same pair the query above filtered on, so one match
                                // here yields the single description found, and its key for the
                                // filter-code check.
                                tempType.Load();
                                oReview.ReviewType.ReviewTypeKey = tempType.ReviewTypeKey;
                                result += SetControlValueContaining("ebReviewDescription", tempType.Description);
                            }
                        }

                        result += Validate(oReview, trade, out failed);

                    }

                    if (result.IsSuccess && !result.IsNoDataFound && !failed)
                    {
                        //if the result requires a re-review
                        if (calledFrom.CompareTo("true") != 0 
                            && oReview.ReviewResult.ResultAction == ReviewResultAction.ReReview)
                        {
                            result += OpenModalWindow(PagePath + "/TradeReReview.aspx", 700, 
                                                      636, "Schedule Re-Review");
                            return result;

                        }

                        /***SCHEDULEBY IS SET HERE WHEN THE REVIEW IS CREATED
                         * */

                        oReview.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        //Add the Review to the apptrade object..do the schedule_apn 
                        result += trade.AddReview(oReview);

                        if (result.HasFailed)
                        {
                            // This code on a failed AddReview is reported as an invalid review
                            // type on the review type box. Other failures go back to the caller
                            // without a message.
                            if (result.Code == TradeLicense.InvalidReviewType)
                            {
                                result += DisplayMessage("InvalidReviewType", "ebReviewType");
                            }
                        }
                        else if (result.IsSuccess)
                        {
                            // The re-review is recorded only after the review has been added, so
                            // the re-review and problem components are only written once the main
                            // review exists.
                            if (calledFrom.CompareTo("true") == 0)
                            {
                                result += ScheduleReReview(oReview);
                            }


                            if (result.IsSuccess)
                            {

                                // Process Conditional Transition here 
                                if (oReview.ReviewResult.Code.Trim() != "")
                                {
                                    result += trade.ProcessNextState();
                                }


                                if (result.IsSuccess)
                                {
                                    //close the applet appropriately
                                    int intLicenseKey = oReview.TradeLicense.TradeLicenseKey;
                                    string sChildObjectKey = oReview.ReviewKey.ToString();
                                    int reviewKey = oReview.ReviewKey;
                                    // With a parent applet, the view closes back to it and reloads
                                    // its data. Without one, the home page is shown and the status
                                    // applet is opened on the license.
                                    if (ParentDelegate != null)
                                    {
                                        CloseView(
                                            intLicenseKey,   //intLicenseKey
                                            null,
                                            true,   //bReloadData
                                            true,   //bReloadChildren
                                            intLicenseKey,   //loadedObjectKey
                                            "Successfully created Review #",   //successMessage
                                            sChildObjectKey,   //childObjectKey
                                            "",   //errorMessage
                                            "Welririx.CDR.TradeLicense.TradeReviewViewerApplet",  //childAppletName
                                            reviewKey   //childObjectKey
                                        );

                                    }
                                    else
                                    {
                                        ReturnToHomePage();
                                        CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseStatusApplet", null, true, true, intLicenseKey,
                                            "Successfully created Review #",
                                            sChildObjectKey, "", "Welririx.CDR.TradeLicense.TradeReviewViewerApplet", reviewKey);
                                    }

                                }
                                else
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the state of the EditBox and Trade License Number
        /// TradeLicense Object passed in on the creation of the Applet..
        /// </summary>
        /// <returns></returns>
        public Result Validate(IReview objTradeReview, ITradeLicense oTrade, out bool failed)
        {
            Result result = Result.Success;
            failed = false;
            Result rslt = default(Result);
            Result rsltResultCode = default(Result);

            //Perform server side validation
            if (objTradeReview != null && oTrade != null)
            {

                //Review Type Existence

                if (objTradeReview != null && oTrade != null
                    && objTradeReview.ReviewType.ReviewTypeKey >= 1
                    && objTradeReview.ReviewType.Code.Length > 0
                    && objTradeReview.ReviewType.Code.CompareTo(" ") != 0)
                {
                    objTradeReview.ReviewType.ValidateReviewType();
                }


                //For Case Where the Result is mostly Nulled
                if (objTradeReview.ReviewResult.Code.Trim().Equals(NullDefault.StringDefault))
                {
                    objTradeReview.ReviewResult.Clear();
                    objTradeReview.ResultBy.Clear();

                }

                //Validate on the Page
                if (base.ValidatePageControls() && result.IsSuccess)
                {
                    #region ReviewType

                    string strLicenseType = 
                        objTradeReview.TradeLicense.LicenseType.LicenseType;
                    
                    string strReviewType = 
                        objTradeReview.ReviewType.Code;
                    
                    // The permission path covers the license type and the review type. The path
                    // below it covers the license's current status, and the user needs both to
                    // create a review.
                    string[] createReviewid = {
                            "CDR", 
                             "Trade License", 
                             "License Types", 
                             strLicenseType,
                            m_REVIEW, 
                            strReviewType, 
                            "Create Review", 
                            "Create Review"};

                    string[] createReviewStatusRelationship = {
                            "CDR", 
                             "Trade License", 
                             "Status Codes", 
                             m_REVIEW,
                             "Create Review", 
                             "Create",
                             "Status",
                             objTradeReview.TradeLicense.TradeStatus.Code};

                    // Both access ids must be fetched before HasAccess below can be asked about
                    // them. If either fetch fails, the user is told the review type access could
                    // not be checked.
                    CurrentUser.GetAccessId(createReviewid, ref rslt);
                    CurrentUser.GetAccessId(createReviewStatusRelationship, ref rsltResultCode);

                    if (rslt.IsSuccess && rsltResultCode.IsSuccess)
                    {

                        if (CurrentUser.HasAccess(createReviewid)
                            && CurrentUser.HasAccess(createReviewStatusRelationship))
                        {
                            //User has access to Create                                            
                            if ((oTrade.LicenseNumber.Length == 0
                                || (oTrade.LicenseNumber.CompareTo(" ") == 0)))
                            {
                                oTrade.LicenseNumber = objTradeReview.TradeLicense.LicenseNumber;

                            }

                            #region Review Result

                            //Legacy code that has the review result as optional
                            string[] recReviewResultId = {
                                    "CDR", 
                                     "Trade License", 
                                     "License Types", 
                                     strLicenseType,
                                    m_REVIEW, 
                                    strReviewType, 
                                    "Record Review Results", 
                                    "Record Review Results"};

                            string[] recReviewResultStatusRelationship = {
                                    "CDR", 
                                     "Trade License", 
                                     "Status Codes", 
                                     m_REVIEW,
                                     "Record Review Results", 
                                     "View",
                                     "Status",
                                     objTradeReview.TradeLicense.TradeStatus.Code};


                            // Result permissions and filter codes are checked only when a result
                            // was entered, so a review may still be created without a result.
                            if (objTradeReview.ReviewResult.Code.Trim() != "")
                            {

                                if (!CurrentUser.HasAccess(recReviewResultId)
                                    || !CurrentUser.HasAccess(recReviewResultStatusRelationship))
                                {
                                    result += DisplayMessage("InvalidResultsAccess", "ebReviewResult");
                                    failed = true;

                                }
                                else
                                {
                                    //Validate the result code against the review type's filter codes
                                    if (!CDRUtils.ValidateFilterCode(CDRProductFamily.TradeLicense, CDRFilterCodeGroupType.TradeReviewResult,
                                        objTradeReview.ReviewType.ReviewTypeKey, objTradeReview.ReviewResult.Code, CurrentUser))
                                    {
                                        result += DisplayMessage("InvalidResult", "ebReviewResult");
                                        failed = true;
                                    }

                                    //Result By default
                                    if (objTradeReview.ResultBy.EmployeeID.CompareTo(" ") == 0
                                        || objTradeReview.ResultBy.EmployeeID.Length <= 0)
                                    {
                                        objTradeReview.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                                    }

                                }
                            }
                            #endregion //Result
                        }
                        else //user does not have access to review type
                        {
                            result += DisplayMessage("InvalidUserAccessReviewType", "ebReviewType");
                            failed = true;
                        }
                    }
                    else //unable to retrieve access id clients status record
                    {
                        result += DisplayMessage("InvalidReviewTypeAccess", "ebReviewType");
                        failed = true;
                    }
                    #endregion //Review Type
                }
                else
                {
                    failed = true;
                }

            }//end     if (objTradeReview != null && oTrade != null)



            return result;
        }

        /// <summary>
        /// Schedules a ReReview if Result Conditions are Met
        /// </summary> 
        /// <returns></returns>
        public Result ScheduleReReview(IReview objTradeReview)
        {
            Result result = Result.Success;
            IReview oReReview = (IReview)CompList.GetByID(m_TradeReReview);
            IReviewProblem oReviewProblem = (IReviewProblem)CompList.GetByID(m_TradeResolutionInfo);

            // Nothing is recorded unless the review, the re-review and the problem components are
            // all present. With any of them missing, success is still returned.
            if (objTradeReview != null && oReReview != null &&  oReviewProblem != null)
            {
                //record the Reviews results
                result += objTradeReview.RecordReviewResult(oReReview, oReviewProblem);
            }
            return result;
        }




        #endregion

        #region Displays


        /// <summary>
        /// Display messages in a standard fashion.
        /// </summary>
        /// <param name="p_strMsgID"></param>
        /// <param name="p_strControlID"></param>
        /// <returns></returns>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result rslt = Result.Success;
            string strMsg = NullDefault.StringDefault;
            rslt += ServerApplication.Strings.LoadLocalString(ref strMsg, this, p_strMsgID, new string[0]);
            if (rslt.IsSuccess)
            {
                // An empty control id shows the message in a box. Any other id attaches it to that
                // control as a validation message.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    rslt += OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.OkOnly);
                }
                else
                {
                    rslt += SetValidationMessage(p_strControlID, strMsg);
                }
            }

            return rslt;
        }

        #endregion

        #region Popups

        public Result TradeLicensesPopup()
        {
            Result rslt = Result.Success;

            Object[] parameters = new Object[] { true };

            // The popup source is kept in the session under a key for this instance, so
            // PopupClosed knows which control to fill in.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            //Call the applet and give consumer our popup closed event handler delegate.
            rslt = CallChildApplet("Welririx.CDR.TradeLicense.TradeLicensesPopupApplet", 
                new EventDelegate(PopupClosed), parameters);

            return rslt;

        }

        /// <summary>
        /// Opens the review type popup
        /// </summary>
        public Result TradeReviewTypePopup()
        {
            Result rslt = Result.Success;

            string sName; 
            string sDescription;

            Object[] parameters;

            // read value from child control
            sName = (string)GetControlValContaining("ebReviewType");
            sDescription = (string)GetControlValContaining("ebReviewDescription");

            //import state into components as state
            IReview objReview = (IReview)CompList.GetByID(m_REVIEW);
            if(objReview != null)
            {
                objReview.TradeLicense.LicenseNumber = (string)GetControlValue("ebLicenseNumber");
                objReview.TradeLicense.LoadByID();
            }

            parameters = new Object[5] { true, objReview, true, sName, sDescription };

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            
            rslt = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet",
                new EventDelegate(PopupClosed), parameters);

            return rslt;
        }

        /// <summary>
        /// Event handler for when the popup closes.
        /// </summary>
        /// <param name="info">Returns info from popup</param>
        /// <returns>Returns the result i.e. Result.SUCCESS or Result.Failure</returns>
        public Result PopupClosed(params object[] info)
        {
            //Check if array is not empty
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // The source key is removed before the grid is read, so a second close of the same
                // popup changes nothing.
                if(VContext.Session[SessionPopupSource] != null)
                {
                    string sourceControl = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    //pull the type selected out of the GridState
                    GridState oReturnState = info[0] as GridState;

                    if (oReturnState != null && oReturnState.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in oReturnState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    // The type code goes to the type box (also when Save opened the
                                    // popup), the description to the description box, and the license
                                    // number to the control that opened the popup.
                                    if (cell.Column.Bind.CompareTo("ReviewType.Code") == 0)
                                    {
                                        SetControlValueContaining("ebReviewType", cell.Value.ToString());
                                    }
                                    else if (cell.Column.Bind.CompareTo("ReviewType.Description") == 0)
                                    {
                                        SetControlValueContaining("ebReviewDescription", cell.Value.ToString());
                                    }
                                    else if (cell.Column.Bind.CompareTo("ReviewType.ReviewTypeKey") == 0)
                                    {
                                        // Only keys above 1 are copied onto the review. A key of 1
                                        // or less leaves the review type key as it was.
                                        int value = int.Parse(cell.Value.ToString());
                                        if (value > 1)
                                        {
                                            IReview oReview = (IReview)CompList.GetByID(m_REVIEW);
                                            if (oReview != null)
                                            {
                                                oReview.ReviewType.ReviewTypeKey = value;
                                            }
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("TradeLicense.LicenseNumber") == 0)
                                    {
                                        SetControlValue(sourceControl, cell.Value.ToString());
                                    }
                                }
                            }//end foreach (GridState.GridCell cell in row.Cells) 
                        }//end foreach (GridState.GridRow row in oReturnState.SelectedRows)
                    }//end if (oReturnState != null && oReturnState.SelectedRows.Count > 0)
                    
                }     
            
            }
            else if (info != null && info.Length > 0  && VContext.Session[SessionPopupSource] != null)
            {
                string sourceControl = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                SetControlValue(sourceControl, info[0].ToString());
            }
            return Result.Success;
        }

        public Result OnResultCodePopup()
        {
            Result rslt = Result.Success;



            IReviewResult objReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewResult", null, CurrentUser);
            if (objReviewResult != null)
            {
                objReviewResult.Code = (string)GetControlValueContaining("ebReviewResult");
            }

            IReview oReview = (IReview)CompList.GetByID(m_REVIEW);
            if (oReview != null)
            {

                VContext.Session[SessionPopupSource] = VContext.SourceID;

                // If the review result component could not be created, objReviewResult is null at
                // this point.
                object[] parameters = new object[3] { CDRFilterCodeGroupType.TradeReviewResult, oReview.ReviewType.ReviewTypeKey, objReviewResult.Code };


                rslt = CallChildApplet("Welririx.CDR.TradeLicense.TradeFilterCodePopupApplet", new EventDelegate(PopupClosed), parameters);
            }
            return rslt;
        }

        public Result OnReReviewOkay()
        {
            Result rslt = Result.Success;

            if (base.ValidatePageControls())
            {
                IReview oReReview = (IReview)CompList.GetByID(m_TradeReReview);
                if (oReReview != null)
                {
                    //Set isAssigned flag
                    if (oReReview.AssignedTo != null && oReReview.AssignedTo.EmployeeID.Length > 0 && oReReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        oReReview.IsAssigned = true;
                    }
                    else
                    {
                        oReReview.IsAssigned = false;
                    }
                    rslt = this.CloseModalView("SaveTradeReview");
                    // This flag, set after the modal closes, makes the next SaveTradeReview call
                    // take the re-review path.
                    SaveStateValue("SaveReview", "true");
                }
            }




            return rslt;
        }

        public Result OnCancelClick()
        {
            return CloseModalView(false);
        }



        #endregion

    }
}
