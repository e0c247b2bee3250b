/*
 * Supplies a calendar control with trade license reviews through the ICalendarPopulator methods.
 * Both populate methods build the same database filter: due date within the visible range,
 * assignee in the given list, and optionally only reviews with a blank result code. They load a
 * review collection with that filter. The summary method turns the result into one count item per
 * day, and the detail method into one item per review. OnZoom opens a viewer child applet and
 * forwards its closing to the parent. OnRescheduleItem saves a review's new assignee and day and
 * returns a rebuilt item.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.TypedParameters;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Calendar;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.SessionState;


namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Contained applet that populates a calendar with trade license reviews.
	/// </summary>
	public class TradeReviewCalendarApplet : ContainedVisualApplet, ICalendarPopulator
	{

		public TradeReviewCalendarApplet()//
		{
		}

		//************************* InitView **************************************
		public override Result InitView()
		{
			return Result.Success;
		}//

		//*************************** GetSummaryCalendarItems ************************
		public Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems,
											  string[] oEmployeeIds,
											  bool showCompleted,
											  bool showUnassigned)
		{
			// Returns Success with no items when oEmployeeIds is empty, even if showUnassigned is
			// set, because the whole query sits inside the length check.
			Result rslt = Result.Success;
			
			string summaryType = "TradeReviewMonthAssignedDisplay";
			if (oEmployeeIds.Length > 0)
			{
				ArrayList assignedToList = new ArrayList();
				foreach( String employeeId in oEmployeeIds )
				{
					assignedToList.Add(employeeId);
				}
				if (showUnassigned)
				{
					// A single space is added as the assignee value for the unassigned case; for
					// example, IDs A and B with showUnassigned give the list A, B, " ".
					assignedToList.Add(" ");
				}
				
				IReviewCollection oReviews = (IReviewCollection) this.NewComponent("Welririx.CDR.TradeLicense.ReviewCollection");
				oReviews.Clear();
				DBOperativeCollection oOperatives = new DBOperativeCollection();
				oOperatives.Add(new IDOperativeByCommonID("CDR.TradeLicense","Review.AssignedTo.EmployeeID",ComparisonOperator.IN,assignedToList));
				// The range runs from midnight of the BeginRange day, inclusive, to 23:59:59 of
				// the EndRange day, exclusive. Any time of day on the range bounds is discarded.
				oOperatives.Add(new IDOperativeByCommonID("CDR.TradeLicense","Review.DueDate",ComparisonOperator.GTEQ,new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
				oOperatives.Add(new IDOperativeByCommonID("CDR.TradeLicense","Review.DueDate",ComparisonOperator.LT,new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
				if (!showCompleted)
				{
					// With showCompleted off, only reviews whose result code is a single space are
					// kept.
					oOperatives.Add(new IDOperativeByCommonID("CDR.TradeLicense","Review.ReviewResult.Code",ComparisonOperator.EQ," "));
				}
				rslt += oReviews.Load(oOperatives);
				if (rslt.IsSuccess && oReviews.Count > 0)
				{
					// Every day from BeginRange to EndRange, both included, as the query above. The
					// count scans every loaded review for each day.
					for (DateTime calDate = oItems.BeginRange; calDate <= oItems.EndRange; calDate = calDate.AddDays(1))
					{
						int recsInDay = 0;
						foreach(IReview oReview in oReviews)
						{
							if (oReview.DueDate.Date == calDate.Date)
							{
								recsInDay += 1;
							}
						}
						if (recsInDay > 0)
						{
							// Reset to the resource key for each day, because the call below
							// overwrites summaryType with the previous day's localized text.
							summaryType = "TradeReviewMonthAssignedDisplay";
							// The day's count is passed as an argument to the localized text; for
							// example, three reviews due that day load it with "3". Any failure is
							// added into rslt.
							rslt += LoadLocalString(ref summaryType, summaryType, recsInDay.ToString());
							oItems.Add(new SummaryCalendarItem(calDate, summaryType));
						}
					}
				}
			}

			return rslt;
		}//

		//************************* GetDetailCalendarItems ***********************
		public Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems,
											 string[] oEmployeeIds,
											 bool showCompleted,
											 bool showUnassigned)

		{
			Result rslt = Result.Success;
			string dailyType = "ReviewAssignedDailyType";
			string dailyDesc = "ReviewAssignedDailyDesc";
			if (oEmployeeIds.Length > 0)
			{
				ArrayList assignedToList = new ArrayList();
				foreach( String employeeId in oEmployeeIds )
				{
					assignedToList.Add(employeeId);
				}
				if (showUnassigned)
				{
					assignedToList.Add(" ");
				}
				
				IReviewCollection oReviews = (IReviewCollection) this.NewComponent("Welririx.CDR.TradeLicense.ReviewCollection");
				// A null collection skips the query and returns Success.
				if (oReviews != null)
				{
                    oReviews.Clear();
                    DBOperativeCollection dbo = new DBOperativeCollection();
                    // Same filter as the summary query in a different order: midnight of the first
                    // day up to, but not including, 23:59:59 of the last day, then the assignee
                    // list, then the blank result code when completed reviews are hidden.
                    dbo.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.DueDate", ComparisonOperator.GTEQ, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                    dbo.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.DueDate", ComparisonOperator.LT, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                    dbo.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.AssignedTo.EmployeeID", ComparisonOperator.IN, assignedToList));
                    if (!showCompleted)
                    {
                        dbo.Add(new IDOperativeByCommonID("CDR.TradeLicense","Review.ReviewResult.Code",ComparisonOperator.EQ," "));
                    }
					rslt += oReviews.Load(dbo);
					if (rslt.IsSuccess && oReviews.Count > 0)
					{
						foreach(IReview oReview in oReviews)
						{
							// Both variables are reset to resource keys on each pass because
							// LoadLocalString replaces them with localized text. After the loop,
							// dailyType holds that localized text, which is the item type
							// SetCanReschedule below matches.
							dailyType = "ReviewAssignedDailyType";
							dailyDesc = "ReviewAssignedDailyDesc";
							LoadLocalString(ref dailyType, dailyType);
							// The description text receives the review's type code as an argument.
							LoadLocalString(ref dailyDesc, dailyDesc, oReview.ReviewType.Code);

							// Each review is added to the calendar collection as a detail item carrying
							// the localized type, the assigned employee and the localized description.
							DetailCalendarItem track = 
								new DetailCalendarItem(
								oReview.ReviewKey.ToString(),
								oReview.DueDate,
								oReview.DueDate,
								dailyType,
								oReview.AssignedTo.EmployeeID,
								dailyDesc,
								oReview);
							oItems.Add(track);
						}
						// This call marks all of the items in the collection with the given item type as being
						// able to be rescheduled via a drag and drop from the calendar.
						oItems.SetCanReschedule(true, dailyType);
					}
				}
			}
			return rslt;
		}//

		//************************* OnZoom ******************************************
		public Result OnZoom(string sKey)
		{
            Result rslt = Result.Success;
            // sKey is a detail item key, which those items set to the review key, so it is
            // converted to an int before the viewer opens. ViewerClosed runs when the viewer
            // closes.
            rslt += CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewViewerApplet", new EventDelegate(ViewerClosed), Converter.CastToInt(sKey), true);
			return rslt;
		}//

		//********************* ViewerClosed ****************************************
		public Result ViewerClosed(params Object[] returnValues)
		{
			// Values returned by the viewer are ignored. The parent's delegate named
			// RefreshForChild is invoked instead, and its result is returned.
			return CallParentDelegate ("RefreshForChild");
		}//

		//******************* OnRescheduleItem		
		public Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items)
		{
			Result rslt = Result.Success;

			IReview oReview = (IReview)NewComponent("Welririx.CDR.TradeLicense.Review");
			// int.Parse throws on a key that is not a whole number, and nothing here catches the
			// exception.
			oReview.ReviewKey = int.Parse(key);
			// Plain assignment, so the load result alone decides whether anything is changed.
			rslt = oReview.LoadByKey();
			if (rslt.IsSuccess)
			{
				// Set the employee ID and date from the passed in parameters
				oReview.AssignedTo.EmployeeID = empid;
				// The time of day is dropped, so the review moves to midnight of the target day,
				// which is where the calendar queries' range starts.
				oReview.DueDate = startDate.Date;
				// Update the changes to the database.
				rslt = oReview.Update();
				if (rslt.IsSuccess)
				{
					// Repopulate the updated item on the client-side.
					string dailyType = "ReviewAssignedDailyType";
					string dailyDesc = "ReviewAssignedDailyDesc";
					LoadLocalString(ref dailyType, dailyType);
					LoadLocalString(ref dailyDesc, dailyDesc, oReview.ReviewType.Code);
					DetailCalendarItem item = 
						new DetailCalendarItem(
						oReview.ReviewKey.ToString(),
						oReview.DueDate,
						oReview.DueDate,
						dailyType,
						oReview.AssignedTo.EmployeeID,
						dailyDesc,
						oReview);
					// SetCanReschedule is not called on this path, so the flag is set on this one
					// rebuilt item. If the load or the update fails, no item is added and the
					// failing result is returned.
					item.CanReschedule = true;
					items.Add(item);
				}
			}
			return rslt;
		}
	}//
}
