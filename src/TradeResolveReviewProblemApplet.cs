/*
 * Child applet that lets a user resolve a single review problem in a popup page. SetDefaultValues
 * creates a ReviewProblem component and registers it in CompList under the key "ReviewProblem".
 * InitView opens the page PagePath + "/TradeResolveReviewProblems.aspx" in an 800 by 600 window.
 * OnClickSave validates the page controls, reads the resolution fields from that same component
 * and passes them to CloseView. CleanUpStateSettings removes this instance's session entry.
 */
using System;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.TypedParameters;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.Resources;
using Welririx.VBUtils;



namespace Welririx.CDR.TradeLicense
{
	public class TradeResolveReviewProblemApplet :ChildVisualApplet
	{
		private const string m_UPDATEStatusPage = "/TradeResolveReviewProblems.aspx";
		private const int m_PageWidth = 800;
		private const int m_PageHeight = 600;
		private const string m_RevProblem = "ReviewProblem";
		
		/// <summary>
		/// Session key specific to one applet instance; for example, an InstanceId of "7" gives
		/// "7_SOURCE".
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE";}
		}

		//********************* CleanUpStateSettings *********************
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			VContext.Session.Remove(SessionPopupSource);				
		}
		//

		//*************************** InitialLoad ********************************
		override protected Result InitialLoad()
		{

			Result rslt = Result.Success;
			rslt += base.InitialLoad ();

			return rslt;

		}//

		//******************** InitView ***********************
		public override Result InitView()
		{

			Result rslt = Result.Success;

			try
			{
				// If opening the window throws, the exception is shown in an error box and rslt
				// remains Success.
				rslt = OpenWindow (PagePath + m_UPDATEStatusPage, m_PageWidth, m_PageHeight);				
			}
			catch (Exception exc)
			{
				OpenErrorBox (exc);
			}

			return rslt;

		}//

		//**********************SetDefaultValues
		override protected Result SetDefaultValues()
		{
			Result rslt = Result.Success;
		
			rslt += base.SetDefaultValues();
			if (rslt.IsSuccess)
			{			
				// The component is created from its full type name for the current user and is
				// registered only when it is non-null. OnClickSave looks it up again by the same
				// key.
				IReviewProblem objReviewProblem = (IReviewProblem) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewProblem", null, base.CurrentUser );
				if (objReviewProblem != null)
				{
					CompList.Add(objReviewProblem, m_RevProblem);
				}
			}
			
			
			return rslt;
		}

		public Result OnClickSave()
		{
			Result rslt = Result.Success;

			if ( ValidatePageControls() )
			{
				// If validation fails, nothing is read or closed and Success is returned.
				IReviewProblem 	objReviewProblem = (IReviewProblem) CompList.GetByID( m_RevProblem );
				if ( objReviewProblem != null )
				{
					DateTime resolutionDate = objReviewProblem.ResolutionDate;
					string resolveCode = objReviewProblem.Resolution.Code;
					string resolvedBy = objReviewProblem.ResolvedBy.EmployeeID;
					string resolvedVersion = objReviewProblem.ResolutionVersion;
					string comments = objReviewProblem.Comments;

					// The values are passed in this fixed order: date, resolution code, resolver's
					// employee ID, version and comments.
					rslt += CloseView(resolutionDate, resolveCode, resolvedBy, resolvedVersion, comments);				
				}
			}
			return rslt;
		}
	}//
}
