/*
 * Drives a web viewer for one trade-license review. It loads the review and a template-setup
 * component into the component list, opens the viewer page, fills tab pages with user controls,
 * and opens child popups to record results, view the license, or add license and review details.
 * The review stored under the "Review" key is the shared state that most methods read.
 * CurrentRevType, kept in applet state as "licenseType/reviewCode", records which review type the
 * access paths refer to. On first load and on each next or previous move, the access helpers ask
 * the user for paired rights: one under the license-type path and one under the status-code path
 * for the license's current status. Those answers show or hide tabs, grids, attachment buttons and
 * an action-menu item, while constraint records for the license's process state decide whether the
 * priority and category edit boxes appear.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Configuration;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.CDR;
using Welririx.CDR.TradeLicense;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Builds on InfoViewerApplet and overrides its load, edit, next, previous, state cleanup and
	/// grid-delete steps to add review-specific access checks.
	/// </summary>
	public class TradeReviewViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{

		#region Properties

		//the review component key
		private const string m_REV = "Review";
		//the template component key
		private const string m_TMPL = "TemplateSetup";
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;
		/// <summary>
		/// Resource key passed to LoadLocalString when OnRecordResult finds no selected rows in the
		/// history grid.
		/// </summary>
		private const string NoSelectedReviewsLocalizedKey = "NoSelectedReviews";
		/// <summary>
		/// Matched as a substring of control-value keys, so a decorated grid name that contains
		/// "historyGrid" is also found.
		/// </summary>
		private const string HistoryGridKey = "historyGrid";


		//the sessioning key for the source 
		protected string SessionPopupSource
		{
			// Gives each applet instance its own session slot; for example, instance id "A1"
			// yields "A1_SOURCE". CleanUpStateSettings removes this entry.
			get { return this.VContext.InstanceId + "_SOURCE"; }

		}

		/// <summary>
		/// Holds "licenseType/reviewCode" and is written by SetAccessFromReviewType and by the
		/// next/previous handlers. It stays null until one of these runs and is cleared again in
		/// CleanUpStateSettings.
		/// </summary>
		protected string CurrentRevType
		{
			get
			{
				return (string) GetStateValue("CurrentRevType");
			}
			set
			{
				SaveStateValue("CurrentRevType", value);
			}
		}


		public string BaseAccessPath
		{
			get
			{
				if (CurrentRevType != null)
				{
					// Example: CurrentRevType "Food/INS" gives the type "Food" and the code "INS",
					// which build "CDR/Trade License/License Types/Food/Review/INS/View Review/".
					string sType = CurrentRevType.Split('/')[0];
					string sCode = CurrentRevType.Split('/')[1];
					return "CDR/Trade License/License Types/" + sType + "/Review/" + sCode + "/View Review/";
				}
				else
					return null;
			}

		}
		public string AccessType
		{
			get
			{
				return "ReviewViewer";
			}
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/TradeReviewViewer.aspx";
			}
		}
		#endregion


		/// <summary>
		/// Edit is allowed only when both rights hold: "Update" under the license type and review
		/// code, and "Update" under the status-code path for the license's current status. If
		/// either is missing, the base edit is never called and a localized message box is shown
		/// instead.
		/// </summary>
		public override Result InfoEditButtonClicked(string editID)
		{
			Result r = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);
			bool bEditAccess = true;
			bEditAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", rev.TradeLicense.LicenseType.LicenseType, m_REV, rev.ReviewType.Code, "View Review", "Update") &&
				CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", m_REV, "View Review", "Update", "Status", rev.TradeLicense.TradeStatus.Code);
			if (bEditAccess)
			{
				r = base.InfoEditButtonClicked(editID);
			}
			else
			{
				string s = LoadLocalString("NoEditAccess");
				r = OpenMessageBox(s);
			}
			return r;
		}


		/// <summary>
		/// Base cleanup runs first, and then the four state flags and the session entry used only
		/// by this class are cleared. A later viewer in the same instance therefore starts without
		/// a stale review type or zoom flag.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("CurrentRevType");
			ClearStateValue("InOriginalInitialLoad");
			ClearStateValue("IsZoomView");
			ClearStateValue("IsCheckStatusGrid");

			VContext.Session.Remove(SessionPopupSource);
		}


		#region Initial Loading

		protected override Result InitialLoad()
		{
			Result r = Result.Success;

			// This flag is present only while tab content is loaded and access is set.
			// InitialLoad(string id) checks it and skips SetAccessOnTabSwap during that window.
			SaveStateValue("InOriginalInitialLoad", true);
			TradeReviewViewer p = VContext.Page as TradeReviewViewer;
			TabPane t = (TabPane)p.FindControl("tpReviewApplInfo");
			// Walks the children of the tpReviewApplInfo pane. Only pages whose moniker names this
			// applet get this instance id, and only the problems and log pages get their user
			// control loaded here.
			foreach (Control c in t.Controls)
			{
				TabPage tc = c as TabPage;
				if (tc.Moniker == "Welririx.CDR.TradeLicense.TradeReviewViewerApplet")
				{
					tc.AppletId = VContext.InstanceId;
					switch (tc.Method)
					{
						case "Rule_swpProblems":
							r = tc.LoadContent(PagePath + "/TradeReviewProblemsTab.ascx");
							break;
						case "Rule_swpLog":
							r = tc.LoadContent(PagePath + "/TradeReviewRecResultsTabLog.ascx");
							break;
						default:
							break;
					}
				}
			}
			// Runs before base.InitialLoad, so CurrentRevType is recorded and the tab and
			// action-button commands are queued before the base load completes.
			r += SetAccessFromReviewType();
			ClearStateValue("InOriginalInitialLoad");

			r += base.InitialLoad();

			// InitView(int) sets IsCheckStatusGrid when the viewer is opened from a source whose
			// id contains "gRevStatus". In that case the Next and Previous buttons are hidden.
			if (r.IsSuccess && GetStateValue("IsCheckStatusGrid") != null)
			{
				if ((bool)GetStateValue("IsCheckStatusGrid"))
				{
					Button btNext = (Button)FindControl("btNext");
					Button btPrevious = (Button)FindControl("btPrevious");
					if (btNext != null)
						btNext.Visible = false;
					if (btPrevious != null)
						btPrevious.Visible = false;
				}
				// The flag is cleared after a single use, so later loads show the navigation
				// buttons again.
				ClearStateValue("IsCheckStatusGrid");
			}

			return r;
		}
		/// <summary>
		/// Outside the original initial load, meaning the flag was already cleared,
		/// SetAccessOnTabSwap runs after the base load of the given id.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result r = Result.Success;
			r += base.InitialLoad(id);
			if (GetStateValue("InOriginalInitialLoad") == null)
			{
				r += SetAccessOnTabSwap();
			}
			return r;
		}
		#endregion

		#region InitView
		public override Result InitView()
		{
			Result r = Result.Success;

			// IsZoomView must hold a value before OnPlanRecordResults unboxes it as a bool, so it
			// defaults to false here when no caller has set it.
			if (GetStateValue("IsZoomView") == null)
				SaveStateValue("IsZoomView", false);

			#region check template
			ITemplateSetup tmpl = (ITemplateSetup)CompList.GetByID(m_TMPL);

			if (tmpl != null)
			{
				// The window opens only if SetDefaultValues managed to create and add the
				// template-setup component; otherwise a Success result is returned with no window.
				r = OpenWindow(PagePath + "/TradeReviewViewer.aspx", 800, 636);
			}
			#endregion

			return r;
		}
		public override Result InitView(object key)
		{
			key = UnwrapArray(key); // Pass actual object if param is a packaged array
			// Both a string such as "42" and a boxed int end up in InitView(int) after conversion.
			return InitView(Convert.ToInt32(key));
		}
		public Result InitView(int nAPTradeReviewKey)
		{
			Result r = Result.Success;
			// Registers the key with the info viewer and then loads the shared review by that key,
			// so later access checks see this record.
			InitInfoViewer(nAPTradeReviewKey, m_REV);
			//load the the review component
			IComponent oComp = CompList.GetByID(m_REV);
			oComp.PrimaryKey = nAPTradeReviewKey;
			oComp.LoadByKey();

			// An explicit empty array selects the params overload in its normal form, and its
			// zero-length branch opens the viewer window.
			r = InitView(new object[0]);
			// Only a source id containing "gRevStatus" marks the load, and the mark is consumed by
			// the next InitialLoad.
			if (VContext.SourceID != null && VContext.SourceID.Contains("gRevStatus"))
				SaveStateValue("IsCheckStatusGrid", true);
			return r;
		}
		/// <summary>
		/// A null array or one with zero or more than two values opens the window, just as
		/// InitView() does. One or two values mean a review key, optionally followed by a zoom
		/// flag, and this path continues through InitView(int). Example: { "15", true } parses 15,
		/// saves IsZoomView as true, and loads review 15; a single value leaves IsZoomView
		/// unchanged.
		/// </summary>
		public Result InitView(params object[] val)
		{
			Result r = Result.Success;

			if (val != null)
			{
				if (val.Length == 0 || val.Length > 2)
				{
					if (GetStateValue("IsZoomView") == null)
						SaveStateValue("IsZoomView", false);
					#region template check
					ITemplateSetup tmpl = (ITemplateSetup)CompList.GetByID(m_TMPL);
					if (tmpl != null)
					{
						r = OpenWindow(PagePath + "/TradeReviewViewer.aspx", 800, 636);
					}
					#endregion
				}
				else
				{
					int revKey;
					// The first value must be a digit string or a boxed int, because any other
					// type fails the unboxing cast.
					if (val[0].GetType() == typeof(string))
					{
						revKey = int.Parse((string)val[0]);
					}
					else
					{
						revKey = (int)val[0];
					}
					// The second value must be a boxed bool, and it replaces any earlier zoom
					// setting.
					if (val.Length == 2)
					{
						if ((bool)val[1] == true)
						{
							SaveStateValue("IsZoomView", true);
						}
						else
						{
							SaveStateValue("IsZoomView", false);
						}
					}
					r = InitView(revKey);
				}
			}
			else
			{
				r = InitView(new object[0]);
			}
			return r;

		}



		#endregion
		protected override Result SetDefaultValues()
		{
			Result r = base.SetDefaultValues();
			if (r.IsSuccess)
			{
				// Both components are added only when the base defaults succeed. The review is
				// added by type name under "Review" and is loaded later by key in InitView(int).
				CompList.Add("Welririx.CDR.TradeLicense.Review", m_REV);
				// The template setup is keyed by the trade-license product family and loaded at
				// once. If NewComponent returns null it is never added, and InitView then opens no
				// window.
				ITemplateSetup tmpl = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);
				if (tmpl != null)
				{
					tmpl.PrimaryKey = CDRProductFamily.TradeLicense;
					tmpl.LoadByKey();
					CompList.Add(tmpl, m_TMPL);
				}
			}
			return r;
		}

		#region Button Handling
		/// <summary>
		/// A non-string value is taken as the key of the record being moved to. The shared review
		/// is loaded with it and CurrentRevType is updated before the base move. Access and
		/// constraints are then reapplied, since the new record may have a different license type,
		/// review code or status. Each later step runs only while the result so far is a success.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result r = Result.Success;
			if (r.IsSuccess && !(val is string))
			{
				IReview oReview = (IReview)CompList.GetByID(m_REV);
				if (oReview != null)
				{
					// The value must be a boxed int here; a string value skips this block and goes
					// straight to the base handler.
					oReview.ReviewKey = (int)val;
					r = oReview.LoadByKey();
					CurrentRevType = oReview.ReviewType.LicenseType.LicenseType + "/" + oReview.ReviewType.Code;
				}
			}
			if (r.IsSuccess)
				r = base.InfoNextButtonClicked(val, windowClosed);
			if (r.IsSuccess)
				r += SetAccessFromReviewType();
			if (r.IsSuccess)
				r = InfoNextPrevCheckConstraints();

			if (r.IsSuccess)
				SetAccessOnAttachmentArea();
			if (r.IsSuccess)
				r = SetAccessOnLicenseDetailArea();
			if (r.IsSuccess)
				r = SetAccessOnReviewDetailArea();
			return r;
		}

		/// <summary>
		/// Mirrors InfoNextButtonClicked step for step, so any change to one path likely belongs in
		/// the other.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result r = Result.Success;
			if (r.IsSuccess && !(val is string))
			{
				IReview oReview = (IReview)CompList.GetByID(m_REV);
				if (oReview != null)
				{
					oReview.ReviewKey = (int)val;
					r = oReview.LoadByKey();
					CurrentRevType = oReview.ReviewType.LicenseType.LicenseType + "/" + oReview.ReviewType.Code;
				}
			}
			if (r.IsSuccess)
				r = base.InfoPreviousButtonClicked(val, windowClosed);
			if (r.IsSuccess)
				r += SetAccessFromReviewType();
			if (r.IsSuccess)
				r = InfoNextPrevCheckConstraints();
			if (r.IsSuccess)
				SetAccessOnAttachmentArea();
			if (r.IsSuccess)
				r = SetAccessOnLicenseDetailArea();
			if (r.IsSuccess)
				r = SetAccessOnReviewDetailArea();
			return r;
		}
		#endregion Button Handling
		#region Review Actions
		/// <summary>
		/// Saves the shared review and queues the success command for the page. When no review is
		/// in the list, the result stays Success and the command is still queued.
		/// </summary>
		public Result UpdateRule()
		{
			Result r = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);
			if (rev != null)
				r += rev.Update();
			if (r.IsSuccess)
			{
				Page.AddCommand(new CmdUpdateRecordSuccess());
			}
			return r;
		}

		#endregion
		#region Detail Management
		protected override Result DeleteGridRows(GridState gs, string compID)
		{
			Result r = Result.Success;
			// Only the license-detail grid gets per-row checks, matched by substring so that
			// decorated ids also qualify. All other grids go straight to the base delete.
			if (gs.ID.IndexOf("gridLicenseDetails") != -1)
			{
				// Each deleted key is checked separately, and base.DeleteGridRows is given each
				// permitted key alone.
				foreach (int nKey in gs.DeletedKeys)
				{
					// Each key is loaded as a fresh detail so that its detail type's access item
					// and its license's status can be read. The keys must be boxed ints for the
					// foreach cast.
					ILicenseDetail licenseDetail = (ILicenseDetail)NewComponent("Welririx.CDR.TradeLicense.LicenseDetail");
					licenseDetail.LicenseDetailKey = nKey;
					r = licenseDetail.LoadByKey();
					if (r.IsSuccess)
					{
						int nAccessId = licenseDetail.LicenseDetailType.AccessItem.AccessId;
						// An access id of 0 or 1 is treated as no delete right, and the row is
						// refused with the same message as a failed check.
						if (nAccessId != 0 && nAccessId != 1)
						{
							string sAccPath = "";
							Result res = CurrentUser.GetAccPath(nAccessId, ref sAccPath);

							if (res.IsSuccess)
							{
								// Drops the last path segment before "/Delete" is appended; for
								// example, "A/B/C" becomes "A/B" and is checked as "A/B/Delete"
								// together with the status-code delete path.
								int nLastIndex = sAccPath.LastIndexOf("/");
								sAccPath = sAccPath.Remove(nLastIndex, sAccPath.Length - nLastIndex);

								if (CurrentUser.HaveAccRight(sAccPath + "/Delete", "CDR/Trade License/Status Codes/License Detail/Delete/Status/" + licenseDetail.TradeLicense.TradeStatus.Code))
								{
									// The foreach already holds the original key array, so
									// replacing DeletedKeys here does not change the loop. Each
									// call to base.DeleteGridRows sees one key only.
									gs.DeletedKeys = new object[] { nKey };
									r += base.DeleteGridRows(gs, compID);
								}
								else
								{
									SetValidationMessage(gs.ID, "User does not have access to delete " + licenseDetail.LicenseDetailType.Description + " license details.");
								}
							}
							else
							{
								OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							SetValidationMessage(gs.ID, "User does not have access to delete " + licenseDetail.LicenseDetailType.Description + " license details.");
						}
					}

				}
				// Refreshes once after all keys are handled, so the grid shows both the removed
				// rows and any refused ones that remain.
				gs.Refresh(true);
			}
			else
			{
				r = base.DeleteGridRows(gs, compID);
			}
			return r;
		}
		public Result OnPlanRecordResults()
		{
			Result r = Result.Success;
			IReview oRev = (IReview)CompList.GetByID(m_REV);
			// Review keys of 1 or lower start no popup, and the result stays Success.
			if (oRev != null && oRev.ReviewKey > 1)
			{
				// Unboxed without a null check, so InitView must already have stored IsZoomView.
				bool bIsZoomView = (bool)GetStateValue("IsZoomView");
				if (bIsZoomView)
				{
					// In zoom view the popup also receives true as an extra argument. In both
					// branches ReloadInfoViewer runs when the popup reports back.
					CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet",
						new EventDelegate(ReloadInfoViewer), oRev.ReviewKey, true);
				}
				else
				{
					CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet",
						new EventDelegate(ReloadInfoViewer), oRev.ReviewKey);
				}
			}
			return r;
		}
		public Result ReloadInfoViewer(params object[] val)
		{
			Result r = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);
			IReview review = (IReview)NewComponent("Welririx.CDR.TradeLicense.Review");
			// Each child collection reloads only if the previous reload succeeded: license
			// details, review details, attachments and then the log.
			if (rev != null && review != null && rev.ReviewKey > 1)
			{
				r += rev.TradeLicense.Details.Load();
				if (r.IsSuccess)
					r += rev.ReviewDetails.Load();
				if (r.IsSuccess)
					r += rev.ReviewAttachments.Load();
				if (r.IsSuccess)
					r += rev.Log.Load();
				// A fresh copy is loaded by key, and its result-related fields are copied onto the
				// shared review, so the object held in the component list stays the same instance
				// other methods use. A failed copy load leaves the fields unchanged and does not
				// affect the returned result.
				review.ReviewKey = rev.ReviewKey;
				Result rr = review.LoadByKey();
				if (rr.IsSuccess)
				{
					rev.ResultDateTime = review.ResultDateTime;
					rev.ResultBy = review.ResultBy;
					rev.StartDateTime = review.StartDateTime;
					rev.CompletedDateTime = review.CompletedDateTime;
					rev.ActualTime = review.ActualTime;
					rev.ReviewResult = review.ReviewResult;
					rev.Comments = review.Comments;
					rev.AssignedTo = review.AssignedTo;
					rev.Department = review.Department;
					rev.IsAssigned = review.IsAssigned;
					rev.IssuedDateTime = review.IssuedDateTime;
					rev.DueDate = review.DueDate;

					rev.LastModifiedDateTime = review.LastModifiedDateTime;
				}
			}
			//refresh grids
			if (r.IsSuccess)
			{
				// Grid states and the problem grid applet are refreshed only when the child
				// reloads succeeded.
				UpdateGridStates();
				//tell the applets on the tabs to reaload
				VisualDelegate oApplet = FindChild("Welririx.CDR.TradeLicense.TradeReviewProblemGridApplet");
				if (oApplet != null)
				{
					r = CallChildApplet(oApplet, "OnReload");
				}
			}
			// Runs in every case and forwards the popup's values, so the first value decides
			// whether the review list and history grid are reloaded.
			r += OnRecordResultCallback(val);
			return r;
		}
		public Result OnLicenseViewer()
		{
			Result r = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);

			// Opens the license viewer without a callback, and only for license keys above 1.
			if (rev != null && rev.TradeLicense.TradeLicenseKey > 1)
			{

				CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseViewerApplet", null, rev.TradeLicense.TradeLicenseKey);
			}
			return r;
		}

		#endregion
		#region Button Events

		public Result Rule_swpLicenseDetails(params object[] keys)
		{
			Result r = Result.Success;
			// Each tab handler fills the tab named by VContext.SourceID with the user control
			// listed, using keys[0] as the page id. Handlers for tabs that hold access-controlled
			// grids or controls apply access straight after, because those controls exist only
			// once the tab is filled.
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewViewerDetails.ascx");
			if (r.IsSuccess)
				r = SetAccessOnLicenseDetailArea();
			return r;
		}
		public Result Rule_swpReviewDetails(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewReviewDetails.ascx");
			if (r.IsSuccess)
				r = SetAccessOnReviewDetailArea();
			return r;
		}
		public Result Rule_swHistory(params object[] keys)
		{
			Result r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewHistory.ascx");
			// The Record Results link on the history tab is shown only when both the license-type
			// right and the status-code right for "View History/Record Results" hold.
			IReview rev = CompList.GetById<IReview>(m_REV);
			string sRevType = rev.ReviewType.Code;
			string sLicType = rev.TradeLicense.LicenseType.LicenseType;
			IAccessUser user = CurrentUser;
			bool bRecordResult = user.HasAccess("CDR", "Trade License", "License Types", sLicType, "Review", sRevType, "View Review", "View History", "Record Results") &&
				user.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View History", "Record Results", "Status", rev.TradeLicense.TradeStatus.Code);
			SetControlAttribute("recordResultsLink", "Visible", bRecordResult);
			return r;
		}
		public Result Rule_swpReview(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewTab.ascx");
			return r;
		}
		public Result Rule_swpInfo(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewInfoTab.ascx");
			if (r.IsSuccess)
				r = InitialLoadCheckConstraints("TradeReviewInfoTab");
			return r;
		}
		public Result Rule_swpResults(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewResultsTab.ascx");
			return r;
		}
		public Result Rule_swpProblems(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewProblemsTab.ascx");
			return r;
		}
		public Result Rule_swpAttachments(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewAttachmentsTab.ascx");
			if (r.IsSuccess)
				SetAccessOnAttachmentArea();
			return r;
		}
		public Result Rule_swpPermission(params object[] keys)
		{
			Result r = Result.Success;
			r = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/TradeReviewNoAccessTab.ascx");
			return r;
		}
		#endregion
		#region Detail/Review Details Management
		private GridState FindGridState(string sGridID)
		{
			// A key matches when it equals the id or contains "_" plus the id; for example,
			// "ctl00_gridLicenseDetails" matches "gridLicenseDetails".
			string buffer = "_" + sGridID;
			foreach (DictionaryEntry entry in VContext.ControlValues)
			{
				if ((entry.Key.ToString() == sGridID) || (entry.Key.ToString().IndexOf(buffer) != -1))
				{
					// Compares the exact type name, so only a GridState itself qualifies and not a
					// subclass. The first match in the enumeration order of ControlValues wins,
					// and null is returned when nothing matches.
					if (entry.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)entry.Value;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Callback for the detail editor opened by OnEditDetail; it only refreshes the
		/// license-detail grid if its state is found.
		/// </summary>
		public Result UpdateDetailsGrid(params object[] val)
		{
			Result r = Result.Success;

			GridState gs = this.FindGridState("gridLicenseDetails");
			if (gs != null)
			{
				gs.Refresh(true);
			}

			return r;
		}
		public Result OnAddDetail()
		{
			Result r = Result.Success;
			ITradeLicense tLic = ((IReview)CompList.GetByID(m_REV)).TradeLicense;
			if (tLic != null)
			{
				// The popup receives the license type key and true, and its result comes back
				// through DetailPopupClosed.
				r = CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet",
				   new EventDelegate(DetailPopupClosed), tLic.LicenseType.LicenseTypeKey, true);
			}
			return r;
		}
		public Result DetailPopupClosed(params object[] val)
		{
			Result r = Result.Success;
			int nLicenseDetailTypeKey;

			GridState gs = this.FindGridState("gridLicenseDetails");

			// The popup's third value carries the chosen detail type key. Fewer than three values,
			// an empty value or a missing grid state means nothing is added.
			if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool bExists = false;
				nLicenseDetailTypeKey = int.Parse(val[2].ToString());
				ITradeLicense lic = ((IReview)CompList.GetByID(m_REV)).TradeLicense;
				// A detail type already on the license is skipped, so this path adds each type at
				// most once.
				foreach (ILicenseDetail ld in lic.Details)
				{
					if (ld.LicenseDetailType.LicenseDetailTypeKey == nLicenseDetailTypeKey)
					{
						bExists = true;
						break;
					}
				}
				if (!bExists)
				{
					ILicenseDetail ld = (ILicenseDetail)NewComponent("Welririx.CDR.TradeLicense.LicenseDetail");
					ld.LicenseDetailType.LicenseDetailTypeKey = nLicenseDetailTypeKey;
					ld.TradeLicense.TradeLicenseKey = lic.TradeLicenseKey;
					// The new detail is saved first; only on success is it added to the in-memory
					// Details collection and the grid refreshed.
					r = ld.AddLicenseDetail();
					if (r.IsSuccess)
					{
						lic.Details.Add(ld);
						gs.Refresh(true);
					}
				}
			}

			return r;
		}

		public Result OnEditDetail()
		{
			Result r = Result.Success;
			ITradeLicense tLic = ((IReview)CompList.GetByID(m_REV)).TradeLicense;
			if (tLic != null)
			{
				// The whole license object is passed to the editor, and UpdateDetailsGrid
				// refreshes the grid when it closes.
				r = CallChildApplet("Welririx.CDR.TradeLicense.TradeLicenseDetailApplet",
				   new EventDelegate(UpdateDetailsGrid), tLic);
			}
			return r;
		}
		public Result OnAddReviewDetail()
		{
			Result r = Result.Success;
			IReviewType rType = ((IReview)CompList.GetByID(m_REV)).ReviewType;
			if (rType != null)
			{
				// The popup receives the review type key and true, and its result comes back
				// through OnReviewDetailPopupClosed.
				r = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewDetailsPopupApplet",
				   new EventDelegate(OnReviewDetailPopupClosed), rType.ReviewTypeKey, true);
			}
			return r;
		}
		public Result OnReviewDetailPopupClosed(params object[] val)
		{
			Result r = Result.Success;
			int nReviewDetailTypeKey;
			GridState gs = this.FindGridState("gridReviewDetails");

			if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				IReview rev = (IReview)CompList.GetByID(m_REV);
				bool bExists = false;
				nReviewDetailTypeKey = int.Parse(val[2].ToString());
				// The duplicate check runs only for keys above 1. A key of 1 or lower skips it and
				// is added as a new review detail.
				if (nReviewDetailTypeKey > 1)
				{
					foreach (IReviewDetail rd in rev.ReviewDetails)
					{
						if (rd.ReviewDetailType.ReviewDetailTypeKey == nReviewDetailTypeKey)
						{
							bExists = true;
							break;
						}
					}
				}
				if (!bExists)
				{
					IReviewDetail rd = (IReviewDetail)NewComponent("Welririx.CDR.TradeLicense.ReviewDetail");
					rd.ReviewDetailType.ReviewDetailTypeKey = nReviewDetailTypeKey;
					rd.Review.ReviewKey = rev.ReviewKey;
					// The add runs inside the detail's own transaction. It is committed and then
					// added to the collection and grid on success, or rolled back on failure.
					r = rd.BeginTransaction();
					r = rd.Add();

					if (r.IsSuccess)
					{
						rd.CommitTransaction();
						rev.ReviewDetails.Add(rd);
						gs.Refresh(true);
					}
					else
					{
						rd.RollBackTransaction();
					}
				}
			}
			return r;
		}


		public Result OnRecordResult()
		{
			Result r = Result.Success;
			// The grid state is refreshed before its selection is read, so the selected rows match
			// the current data.
			GridState gs = GetControlValContaining<GridState>(HistoryGridKey);
			gs.Refresh(true);
			if (gs.SelectedKeys != null && gs.SelectedKeys.Length > 0)
			{
				// One selected row opens the single-result popup with that row's ReviewKey cell,
				// while several rows open the group popup with all selected keys. Both popups call
				// ReloadInfoViewer when they finish.
				if (gs.SelectedKeys.Length == 1)
				{
					CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet",
						new EventDelegate(ReloadInfoViewer), gs.SelectedRows[0].Cells["ReviewKey"].Value);
				}
				else
				{
					CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultGroupApplet",
						new EventDelegate(ReloadInfoViewer), gs.SelectedKeys);
				}
			}
			else
			{
				// With nothing selected, only a localized message is shown.
				OpenMessageBox(LoadLocalString(NoSelectedReviewsLocalizedKey));
			}

			return r;
		}

		public Result OnRecordResultCallback(params object[] values)
		{
			Result r = Result.Success;
			// Acts only when a first value exists and converts to true. The license's review list
			// is then reloaded and the history grid refreshed.
			if (values != null && values.Length > 0 && Convert.ToBoolean(values[0]))
			{
				IReview review = CompList.GetById<IReview>(m_REV);
				r = review.TradeLicense.Reviews.Load();
				if (r.IsSuccess)
				{
					try
					{
						GridState historyGrid = GetControlValContaining<GridState>(HistoryGridKey);
						if (historyGrid != null)
						{
							r = historyGrid.Refresh(true);
						}
					}
					catch (Exception ex)
					{
						// An exception while finding or refreshing the history grid becomes an
						// error result with code -1, and the exception is kept in it.
						r = new Result(-1, ResultSeverity.Error, "Could not find history gridstate.", ex);
					}
				}
			}
			return r;
		}

		#endregion

		#region Security Stuff
		private Result SetAccessOnAttachmentArea()
		{
			Result r = Result.Success;
			string licType = "";
			string revType = "";
			string licStatus = "";

			// Without a review all three values stay empty, and the check below skips every
			// change.
			IReview oComp = (IReview)CompList.GetByID(m_REV);
			if (oComp != null)
			{
				licType = oComp.TradeLicense.LicenseType.LicenseType;
				revType = oComp.ReviewType.Code;
				licStatus = oComp.TradeLicense.TradeStatus.Code;
			}

			// A blank license type, review code or status leaves the attachment control exactly as
			// it was.
			if (!licType.Trim().Equals(string.Empty) && !revType.Trim().Equals(string.Empty) && !licStatus.Trim().Equals(string.Empty))
			{

				// Each of view, delete and add needs both a right under the license type and
				// review code and a right under the status-code path for the current status.
				bool bViewAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View Attachments", "View Attachments") &&
					   CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View Attachments", "View", "Status", licStatus);

				bool bDeleteAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View Attachments", "Delete") &&
					CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View Attachments", "Delete", "Status", licStatus);

				bool bAddAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View Attachments", "Add") &&
					 CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View Attachments", "Add", "Status", licStatus);


				AttachmentsCtl attachCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
				// When the control exists on the server its access ids are set directly, with 0
				// for granted and -1 for denied. Otherwise client commands set CanView, CanDelete
				// and CanAdd and then ask the control to refresh its buttons.
				if (attachCtl != null)
				{
					attachCtl.ViewAccessId = bViewAccess ? 0 : -1;
					attachCtl.DeleteAccessId = bDeleteAccess ? 0 : -1;
					attachCtl.AddAccessId = bAddAccess ? 0 : -1;
				}
				else
				{
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", bViewAccess));
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", bDeleteAccess));
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", bAddAccess));
					r += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
				}

			}

			return r;
		}

		private Result SetAccessOnLicenseDetailArea()
		{
			Result r = Result.Success;

			string licType = "";
			string revType = "";
			string licStatus = "";

			IReview oComp = (IReview)CompList.GetByID(m_REV);
			if (oComp != null)
			{
				licType = oComp.TradeLicense.LicenseType.LicenseType;
				revType = oComp.ReviewType.Code;
				licStatus = oComp.TradeLicense.TradeStatus.Code;
			}

			// Same rule as for attachments: any blank value leaves the license-detail grid
			// unchanged.
			if (!licType.Trim().Equals(string.Empty) && !revType.Trim().Equals(string.Empty) && !licStatus.Trim().Equals(string.Empty))
			{

				bool bViewAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View License Details", "View License Details") &&
					   CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View License Details", "View", "Status", licStatus);

				bool bDeleteAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View License Details", "Delete") &&
					CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View License Details", "Delete", "Status", licStatus);

				bool bAddAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View License Details", "Add") &&
					 CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View License Details", "Add", "Status", licStatus);


				string sGridId = "gridLicenseDetails";
				Grid licGrid = (Grid)FindControl(GetDecoratedName(sGridId));
				// A server-side grid gets access ids of 0 or -1. Otherwise its stored GridState
				// gets the delete and add flags, and the outer "<grid>_Outer" element is shown or
				// hidden according to the view right.
				if (licGrid != null)
				{
					licGrid.ViewAccessID = bViewAccess ? 0 : -1;
					licGrid.DeleteAccessID = bDeleteAccess ? 0 : -1;
					licGrid.AddAccessID = bAddAccess ? 0 : -1;
				}
				else
				{
					GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(sGridId));
					if (gs != null)
					{
						gs.CanDelete = bDeleteAccess;
						gs.CanAdd = bAddAccess;
						r += ShowControl(GetDecoratedName(sGridId) + "_Outer", bViewAccess);
					}
				}

			}
			return r;
		}


		/// <summary>
		/// Follows the pattern of SetAccessOnLicenseDetailArea for the review-detail grid, using
		/// the "View Review Details" rights.
		/// </summary>
		private Result SetAccessOnReviewDetailArea()
		{
			Result r = Result.Success;

			string licType = "";
			string revType = "";
			string licStatus = "";

			IReview oComp = (IReview)CompList.GetByID(m_REV);
			if (oComp != null)
			{
				licType = oComp.TradeLicense.LicenseType.LicenseType;
				revType = oComp.ReviewType.Code;
				licStatus = oComp.TradeLicense.TradeStatus.Code;
			}

			if (!licType.Trim().Equals(string.Empty) && !revType.Trim().Equals(string.Empty) && !licStatus.Trim().Equals(string.Empty))
			{

				bool bViewAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View Review Details", "View Review Details") &&
					   CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View Review Details", "View", "Status", licStatus);

				bool bDeleteAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View Review Details", "Delete") &&
					CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View Review Details", "Delete", "Status", licStatus);

				bool bAddAccess = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licType, "Review", revType, "View Review", "View Review Details", "Add") &&
					 CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View Review Details", "Add", "Status", licStatus);


				string sGridId = "gridReviewDetails";
				Grid revGrid = (Grid)FindControl(GetDecoratedName(sGridId));
				if (revGrid != null)
				{
					revGrid.ViewAccessID = bViewAccess ? 0 : -1;
					revGrid.DeleteAccessID = bDeleteAccess ? 0 : -1;
					revGrid.AddAccessID = bAddAccess ? 0 : -1;
				}
				else
				{
					GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(sGridId));
					if (gs != null)
					{
						gs.CanDelete = bDeleteAccess;
						gs.CanAdd = bAddAccess;
						r += ShowControl(GetDecoratedName(sGridId) + "_Outer", bViewAccess);
					}
				}

			}

			return r;
		}

		private Result SetAccessFromReviewType()
		{
			Result r = Result.Success;
			IReview oComp = (IReview)CompList.GetByID(m_REV);
			if (oComp != null)
			{
				string licType = oComp.TradeLicense.LicenseType.LicenseType;
				string revType = oComp.ReviewType.Code;

				// CurrentRevType is stored before the commands are queued, so BaseAccessPath
				// reflects the review now loaded.
				CurrentRevType = licType + "/" + revType;
				r += SetAccessOnTabPanes(licType, revType, oComp.TradeLicense.TradeStatus.Code);
				r += SetAccessOnActionButtons(licType, revType, oComp.TradeLicense.TradeStatus.Code);
			}
			return r;
		}


		private Result SetAccessOnTabSwap()
		{
			Result r = Result.Success;
			return r;
		}


		private Result SetAccessGridItems(string licenseType, string revType)
		{
			Result r = Result.Success;
			return r;
		}
		private Result SetAccessGridItemsInOnLoad(string licenseType, string revType)
		{
			Result r = Result.Success;
			return r;
		}
		/// <summary>
		/// Queues one show or hide command per tab in the tpReviewApplInfo pane, each based on a
		/// pair of rights. Example: license type "Food", review "INS" and status "A" check
		/// "CDR/Trade License/License Types/Food/Review/INS/View Review/View Review Details/View
		/// Review Details" together with "CDR/Trade License/Status Codes/Review/View Review/View
		/// Review Details/View/Status/A".
		/// </summary>
		private Result SetAccessOnTabPanes(string licenseType, string revType, string licenseStatus)
		{
			Result r = Result.Success;
			bool bShow;
			string basePath = "CDR/Trade License/License Types/" + licenseType + "/Review/" + revType + "/View Review/";
			string compPath = "CDR/Trade License/Status Codes/" + "Review/View Review/";
			// This flag becomes true once any tab is visible. If it is still false at the end,
			// every tab is hidden.
			bool bAnyShown = false;

			bShow = CurrentUser.HaveAccRight(basePath + "View Review Details/View Review Details", compPath + "View Review Details/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tpgReviewDetailsPage", bShow)); //Review Details
			if (bShow)
			{
				bAnyShown = true;
			}
			bShow = CurrentUser.HaveAccRight(basePath + "View License Details/View License Details", compPath + "View License Details/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tpgApplViewer8", bShow)); //License Details
			if (bShow)
			{
				bAnyShown = true;
			}
			bShow = CurrentUser.HaveAccRight(basePath + "View Attachments/View Attachments", compPath + "View Attachments/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage6", bShow)); //Attachments
			if (bShow)
			{
				bAnyShown = true;
			}
			// The log and problems tabs use a right path with a repeated segment, which differs in
			// shape from the other tabs.
			bShow = CurrentUser.HaveAccRight(basePath + "View Log/View Log/View Log", compPath + "View Log/View Log/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage7", bShow)); //Log
			if (bShow)
			{
				bAnyShown = true;
			}
			bShow = CurrentUser.HaveAccRight(basePath + "View Results/View Results", compPath + "View Results/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage4", bShow)); //Results
			if (bShow)
			{
				bAnyShown = true;
			}
			bShow = CurrentUser.HaveAccRight(basePath + "View Problems/View Problems/View Problems", compPath + "View Problems/View Problems/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage5", bShow)); //Problems
			if (bShow)
			{
				bAnyShown = true;
			}
			bShow = CurrentUser.HaveAccRight(basePath + "View License Information/View License Information", compPath + "View License Information/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage2", bShow)); //License Information
			if (bShow)
			{
				bAnyShown = true;
			}
			bShow = CurrentUser.HaveAccRight(basePath + "View License Review/View License Review", compPath + "View License Review/View/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPage1", bShow)); //Info
			if (bShow)
			{
				bAnyShown = true;
			}
			// History is checked with HasAccess path segments rather than HaveAccRight strings,
			// but it still needs both the license-type right and the status-code right.
			bShow = CurrentUser.HasAccess("CDR", "Trade License", "License Types", licenseType, "Review", revType, "View Review", "View History", "View History") &&
				CurrentUser.HasAccess("CDR", "Trade License", "Status Codes", "Review", "View Review", "View History", "View", "Status", licenseStatus);
			r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabHistory", bShow)); //History
			if (bShow)
			{
				bAnyShown = true;
			}
			if (bAnyShown)
			{
				// The placeholder tab is hidden whenever at least one real tab is visible.
				r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPageHidden", false));
			}
			else
			{
				// With every tab hidden, the placeholder tab is shown and made current, and the
				// reports button is disabled.
				r += Page.AddCommand(new CmdShowTab("tpReviewApplInfo", "tabPageHidden", true));
				SetCurrentTab(GetDecoratedName("tpReviewApplInfo"), "tabPageHidden");
				r += Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
			}

			return r;
		}
		private Result SetAccessOnActionButtons(string licenseType, string revType, string licenseStatus)
		{
			Result r = Result.Success;
			bool bShow;
			string basePath = "CDR/Trade License/License Types/" + licenseType + "/Review/" + revType + "/View Review/Action Menu/";
			// Shows or hides only the record-results item of the action menu, using the
			// license-type right together with the status-code right for the current status.
			bShow = CurrentUser.HaveAccRight(basePath + "Record Results", "CDR/Trade License/Status Codes/Review/View Review/Action Menu/Record Results/Status/" + licenseStatus);
			r += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcTradeRecordResults", bShow));
			return r;
		}

		/// <summary>
		/// Runs only for the info tab and only when the license's process state key is above 1.
		/// Each of the two lookups selects a constraint by control type and by the milestone's
		/// process state, and a NotRequired setting hides the matching edit box on the server.
		/// Boxes are only hidden here and never re-shown.
		/// </summary>
		private Result InitialLoadCheckConstraints(string loadingPage)
		{
			Result r = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);
			//GEO check constraints if the record is Apn required or not
			if (rev != null && rev.TradeLicense.ProcessState.ProcessStateKey > 1)
			{
				IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Constraint", null, CurrentUser);
				if (constraint != null)
				{
					//The checkcontrol constraint CDRConstraintControlEnum=10  Category
					DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
					if (loadingPage == "TradeReviewInfoTab")
					{
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.ConstraintControlType",
							ComparisonOperator.EqualsTo, CDRConstraintControlEnum.TradeRevLicenseCategory));
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.EqualsTo, rev.TradeLicense.ProcessState.ProcessStateKey));
						r = constraint.Load(dbOperativeCollection);
						if (r.IsSuccess && !r.IsNoDataFound)
						{
							r += constraint.Load(dbOperativeCollection);
							if (r.IsSuccess && !r.IsNoDataFound && constraint.Setting == CDRConstraintsEnum.NotRequired)
							{
								//hide the Category control
								EditBox ebLicCategory = (EditBox)FindControl(GetDecoratedName("ebPriority"));
								if (ebLicCategory != null)
								{
									ebLicCategory.Visible = false;
								}
							}
						}

						//the checkcontrol constraint CDRConstraintControlEnum=31  LicenseType
						dbOperativeCollection = new DBOperativeCollection();
						// The same constraint object is reused, so it is cleared and given a new
						// filter before the license-type lookup.
						r += constraint.Clear();
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.ConstraintControlType",
							ComparisonOperator.EqualsTo, CDRConstraintControlEnum.TradeRevCategory));
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.EqualsTo, rev.TradeLicense.ProcessState.ProcessStateKey));
						r += constraint.Load(dbOperativeCollection);
						if (r.IsSuccess && !r.IsNoDataFound)
						{
							r += constraint.Load(dbOperativeCollection);
							if (r.IsSuccess && !r.IsNoDataFound && constraint.Setting == CDRConstraintsEnum.NotRequired)
							{
								//hide the LicenseType control
								EditBox ebLicenseType = (EditBox)FindControl(GetDecoratedName("ebCategoryType"));
								if (ebLicenseType != null)
								{
									ebLicenseType.Visible = false;
								}
							}
						}
					}
				}
			}
			return r;
		}

		private Result InfoNextPrevCheckConstraints()
		{
			Result r = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);
			if (rev != null)
			{
				// Runs on every next and previous move and sends client commands instead of
				// changing server controls. When the process state key is 1 or lower, both edit
				// boxes are shown and marked not required.
				if (rev.TradeLicense.ProcessState.ProcessStateKey > 1)
				{
					//GEO check constraints if the record is Apn required or not
					IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Constraint", null, CurrentUser);
					if (constraint != null)
					{
						//The checkcontrol constraint CDRConstraintControlEnum=10  Category
						DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.ConstraintControlType",
							ComparisonOperator.EqualsTo, CDRConstraintControlEnum.TradeRevLicenseCategory));
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.EqualsTo, rev.TradeLicense.ProcessState.ProcessStateKey));
						r = constraint.Load(dbOperativeCollection);
						if (r.IsSuccess && !r.IsNoDataFound)
						{
							// Showing Category and AppType on Constraints says:  Not Required
							if (constraint.Setting == CDRConstraintsEnum.NotRequired)
							{
								// Required is set to false in both branches, and only Visible
								// depends on the setting. Setting Visible to true in the other
								// branch restores a box that the previous record may have hidden.
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", false));
							}
							else //all other constraints
							{
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
							}
						}

						//the checkcontrol constraint CDRConstraintControlEnum=31  LicenseType
						dbOperativeCollection = new DBOperativeCollection();
						// The constraint is cleared before the license-type lookup. If a lookup
						// finds no data, the matching edit box keeps whatever attributes it
						// already had.
						constraint.Clear();
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.ConstraintControlType",
							ComparisonOperator.EqualsTo, CDRConstraintControlEnum.TradeRevCategory));
						dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Constraint.Milestone.ProcessStateKey",
							ComparisonOperator.EqualsTo, rev.TradeLicense.ProcessState.ProcessStateKey));
						r = constraint.Load(dbOperativeCollection);
						if (r.IsSuccess && !r.IsNoDataFound)
						{
							//Showing Category and AppType on Constraints says: Not Required
							if (constraint.Setting == CDRConstraintsEnum.NotRequired)
							{
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCategoryType"), "Required", false));
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCategoryType"), "Visible", false));
							}
							else //all other constraints
							{
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCategoryType"), "Required", false));
								r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCategoryType"), "Visible", true));
							}
						}
					}
				}
				else
				{
					//Showing Category and AppType on Constraints says :  Not Required
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCategoryType"), "Required", false));
					r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCategoryType"), "Visible", true));
				}
			}

			return r;
		}




		#endregion
	}
}
