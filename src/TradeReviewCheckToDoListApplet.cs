/*
 * Shows a grid of trade license reviews that are assigned to one employee, have a blank result,
 * and whose license grace period is either unset or ends after today. InitializeToDoListGrid
 * builds the grid's columns and first rows. UpdateToDoListGrid and the reload methods refill it,
 * and every path reads its rows from ReturnDataTable. The target grid id is kept in applet state:
 * SetToDoListGridId stores it under one key, InitializeToDoListGrid stores the grid's own id under
 * "GridID", and LoadDataTableToGridState falls back to "GridID" when the first is null. The
 * "Record Results" command opens a child applet for the selected review, and the list reloads when
 * that applet closes.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Core.Config;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Exceptions;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Components;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
  /// <summary>
  /// Keeps the display grid id, grid id and reviewer id in applet state, and CleanUpStateSettings
  /// removes them again.
  /// </summary>
  public class TradeReviewCheckToDoListApplet : VisualApplet, IToDoList
  {
    #region Private Constants

		/// <summary>
		/// Serves as the CompList key for the default Review component and as the name of the page
		/// collection item.
		/// </summary>
		private const string m_REV = "Review";
    private const string m_REV_GRID_ID = "gTradeReview";
		
    #endregion
	
    #region Private Properties

    /// <summary>
    /// Stays null until SetToDoListGridId runs, and the reload paths pass it on as the grid name.
    /// </summary>
    private string m_DispGridId
    {
      get
      {
        return GetStateValue(m_REV_GRID_ID) as string;
      }
      set
      {
        SaveStateValue(m_REV_GRID_ID, value);
      }
    }

		#endregion

    #region Protected Methods

    /// <summary>
    /// Calls the base defaults, then empties CompList and adds one new Review assigned to the
    /// current user's employee; each step runs only if the one before succeeded. If an exception is
    /// thrown, an error box opens and the last stored result is returned. For example, if
    /// NewComponent throws after Clear succeeded, the method still returns Success.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result rslt = Result.Success;
      try
      {
        rslt = base.SetDefaultValues();

        if (rslt.IsSuccess)
        {
          rslt = CompList.Clear();
          if (rslt.IsSuccess)
          {
            IReview review = (IReview)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Review", null, CurrentUser);
            // A null component leaves CompList empty, and the method still succeeds.
            if (review != null)
            {
              review.AssignedTo.EmployeeID = CurrentUser.Employee.EmployeeID;
              CompList.Add(review, m_REV);
            }
          }
        }
      }
      catch (Exception exc)
      {
        OpenErrorBox(exc);
      }

      return rslt;
    }

    /// <summary>
    /// Runs the base cleanup first, then clears the state keys that this applet uses.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();

      ClearStateValue(m_REV_GRID_ID);
      ClearStateValue("CurrentPage");
			ClearStateValue("ReviewerID");
      ClearStateValue("GridID");
    }

    #endregion

    #region Public Methods

		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
      BusObjColl.Add(new BusObjPageItem("TradeReviewCheckToDoList.aspx", "Welririx.CDR.TradeLicense", m_REV));
			return Result.Success;
		}
		
		public Result InitView(object key)
    {
      return Result.Success;
    }

    /// <summary>
    /// Ignores gridId and parameters and always queries by the passed user's employee id.
    /// </summary>
    public Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters)
    {
      DataTablePager oTable = null;
      // On a failed query the grid state is left as it is and the failure is returned.
      Result rslt = ReturnDataTable(user.Employee.EmployeeID, out oTable);
      if (gstate != null && rslt.IsSuccess)
      {
        gstate.AddData(oTable, false);
			}

      return rslt;
    }

    public Result SetToDoListGridId(string gridId)
    {
      m_DispGridId = gridId;
      return Result.Success;
    }

    /// <summary>
    /// Runs the query before clearing and rebuilding the columns, so the columns are built even
    /// when the query fails; rows are added only on success. The grid starts sorted by the due date
    /// column "SUSPDT".
    /// </summary>
    public Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters)
    {
      grid.Columns.Clear();
      grid.UseBindForId = true;
      grid.MultiSelect = false;
			grid.SortColumn = "SUSPDT";
      SaveStateValue("GridID", grid.ID);
			string sEmployeeID = user.Employee.EmployeeID;
			SaveStateValue("ReviewerID", sEmployeeID);
			
			DataTablePager oTable = null;
			Result rslt = ReturnDataTable(user.Employee.EmployeeID, out oTable);

			// Each column's third argument is the same field path that ReturnDataTable selects, so
			// a column and its query field must be changed together. This column zooms to the
			// review viewer using its own review key.
			GridColumn colReviewKey = new GridColumn("APTRADEREVIEWKEY", "Review #", "Review.ReviewKey");
			colReviewKey.DataType = DataType.STRNUMERIC;
      colReviewKey.ZoomColumn = "APTRADEREVIEWKEY";
      colReviewKey.DecimalPlaces = 0;
			colReviewKey.Moniker = "Welririx.CDR.TradeLicense.Review";
			colReviewKey.Zoom = "Welririx.CDR.TradeLicense.TradeReviewViewerApplet";
			grid.Columns.Add(colReviewKey);

			GridColumn colReviewType = new GridColumn("REVIEWTYPE", "Review Type", "Review.ReviewType.Code");
			colReviewType.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colReviewType);

			GridColumn colTypeNbr = new GridColumn("TYPENO", "#", "Review.ReviewTypeNumber");
			colTypeNbr.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colTypeNbr);

			// The license number zooms to the license viewer through the hidden APTRADEKEY column,
			// so that column and its query field must stay for the zoom to have a key.
			GridColumn colLicNbr = new GridColumn("LICENSENO", "License #", "Review.TradeLicense.LicenseNumber");
			colLicNbr.ZoomColumn = "APTRADEKEY";
			colLicNbr.Zoom = "Welririx.CDR.TradeLicense.TradeLicenseViewerApplet";
			colLicNbr.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colLicNbr);

			GridColumn colLicType = new GridColumn("LICENSETYPE", "License Type", "Review.TradeLicense.LicenseType.LicenseType");
			colLicType.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colLicType);

			GridColumn colIssDttm = new GridColumn("ISSDTTM", "Issued", "Review.IssuedDateTime");
			colIssDttm.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colIssDttm);

			GridColumn colDueDate = new GridColumn("SUSPDT", "Due Date", "Review.DueDate");
			colDueDate.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colDueDate);

			GridColumn colTrdKey = new GridColumn("APTRADEKEY", "", "Review.TradeLicense.TradeLicenseKey");
			colTrdKey.HideAlways = true;
			colTrdKey.Moniker = "Welririx.CDR.TradeLicense.Review";
			grid.Columns.Add(colTrdKey); //7	 

			// Makes the review key the grid's selected key, which OnRecordResult reads back as an
			// int.
			grid.KeyColumn = "APTRADEREVIEWKEY";

      if (rslt.IsSuccess)
        grid.AddData(oTable);

      return rslt;
    }

    public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
    {
			// The handler name must match the OnRecordResult method name.
			commands.Add(new MenuCommand("Record Results", "OnRecordResult"));
      return Result.Success;
    }

		/// <summary>
		/// Looks up the grid state by id and reads its selected key. Only a key above 1 opens the
		/// record-result applet; with no selection the key stays 0, nothing opens, and Success is
		/// returned. When the child applet closes, ReloadReview2 refreshes the list.
		/// </summary>
		public Result OnRecordResult(string sGridId)
    {
      Result rslt = Result.Success;

			GridState gstate = GetControlValue(sGridId) as GridState;
			int apTradeReviewKey = 0;

			object selectedKey = gstate.SelectedKey;
			if (selectedKey != null)
			{
				apTradeReviewKey = (int)selectedKey;
			}
		
      if (apTradeReviewKey > 1)
			{
				rslt = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet", new EventDelegate(ReloadReview2), apTradeReviewKey);

			}
			return rslt;
		}

    public Result OnValidate()
    {
      return Result.Success;
    }

		//REV_GRID refresh
		public Result ReloadReview()
		{
			Result rslt = Result.Success;

			try
			{
				// The reviewer comes from the "ebReviewer" control; when it is null,
				// LoadNotResolvedReview uses the current user's employee id instead.
				object reviewerID = GetControlValue("ebReviewer");
				String _reviewerID = null;
				if (reviewerID != null)
				{
					_reviewerID = reviewerID.ToString();
				}
				rslt = LoadNotResolvedReview(_reviewerID);
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return rslt;
		}

		/// <summary>
		/// Matches the EventDelegate signature used for child applet callbacks and ignores the
		/// arguments passed on close.
		/// </summary>
		public Result ReloadReview2(params object[] obj)
		{
			return ReloadReview();
		}

		/// <summary>
		/// Opens the employee popup with multi-select and search turned on, and hands its result to
		/// SystemPopupClosed.
		/// </summary>
		public Result ReviewerPopupSearch()
		{
			Object[] pArg = new object[4];
			pArg[0] = true;//multiSelect
			pArg[1] = true;//hasSearch
			pArg[2] = "Welririx.Resources.Employee";
			pArg[3] = "Employee.EmployeeID";
			return CallChildApplet("Welririx.Resources.InspectorPopupApplet", new EventDelegate(SystemPopupClosed), pArg);
		}

    #endregion

		#region Private Methods
	
		/// <summary>
		/// Queries the open reviews for the employee, then writes them into the live Grid control
		/// while the view page is active, or into the stored grid state otherwise. Both paths use
		/// m_DispGridId as the grid name.
		/// </summary>
		private Result LoadNotResolvedReview(string sEmployeeID)
		{
			Result rslt = Result.Success;

			try
			{
				bool bIsInPage = InViewPage;

				DataTablePager oTable = null;
				if (sEmployeeID == null)
				sEmployeeID = CurrentUser.Employee.EmployeeID;
				
				rslt = ReturnDataTable(sEmployeeID, out oTable);

				if (rslt.IsSuccess)
				{
					if (bIsInPage)
					{
						rslt = LoadDataTableToGrid(oTable, m_DispGridId);
					}
					else
					{
						rslt = LoadDataTableToGridState(oTable, m_DispGridId);
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return rslt;
		}

		private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
		{
			Result rslt = Result.Success;
			try
			{
				// A missing control or a null table gives blocking error 32004 instead of an
				// exception.
				Grid grid = (Grid)FindControl(sGridName);
				if (table != null && grid != null)
				{
					rslt = grid.AddData(table);
				}
				else
				{
					rslt = new Result(32004L, ResultSeverity.BlockingError, "Invalid data table or grid found while loading search results.");
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return rslt;
		}

		private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
		{
			Result rslt = Result.Success;
			try
			{
				// When no display grid id was set, uses the id that InitializeToDoListGrid saved
				// under "GridID".
				if (sGridName == null)
				sGridName = (string)GetStateValue("GridID");
				GridState grid = GetControlValue(sGridName) as GridState;
				if (table != null && grid != null)
				{
					rslt = grid.AddData(table);
				}
				else
				{
					rslt = new Result(32004L, ResultSeverity.BlockingError, "Invalid data table or grid found while loading search results.");
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return rslt;
		}

		/// <summary>
		/// Selects the eight review and license fields that the grid columns name, filtered by
		/// assigned employee and a single-space review result. A nested pair of grace-period tests
		/// (after today, or null) is added as one grouped condition. The out table stays null
		/// unless the select succeeds, and an exception opens an error box and returns the result
		/// held at that point.
		/// </summary>
		private Result ReturnDataTable(string sEmployeeID, out DataTablePager dt)
		{
			Result rslt = Result.Success;
			dt = null;
			try
			{
				DBOperativeCollection _fields = new DBOperativeCollection();
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewKey"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewType.Code"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewTypeNumber"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.DueDate"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.IssuedDateTime"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.TradeLicense.LicenseNumber"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.TradeLicense.LicenseType.LicenseType"));
				_fields.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.TradeLicense.TradeLicenseKey"));


				DBOperativeCollection conditions = new DBOperativeCollection();
				conditions.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.AssignedTo", ComparisonOperator.Equals, sEmployeeID));
				conditions.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewResult", ComparisonOperator.Equals, " "));

					DBOperativeCollection nested = new DBOperativeCollection();
					nested.Add<IReview>(x => x.TradeLicense.GracePeriodExpireDate > ServerApplication.GetDateToday());
					nested.Add<IReview>(x => x.TradeLicense.GracePeriodExpireDate == null);
				
				conditions.Add(new IDOpNestCollection(nested, Concatinator.And, Concatinator.Or));

				DataSource oDb = new DataSource();
				if (oDb != null)
				{
					// Builds the schema from the review's trade license and then extends it with
					// the license type, its type and the review type. The first failed step
					// returns at once, so the select never runs on a partial schema.
					SchemaLoader loader = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());

					CDBSchema oSchema = null;
					rslt = loader.GenerateSchemaByCommonID("CDR.TradeLicense", "Review.TradeLicense", ref oSchema);
					if (!rslt.IsSuccess) return rslt;

					rslt = loader.AddToSchemaByCommonID("CDR.TradeLicense", "Review.TradeLicense.LicenseType", ref oSchema);
					if (!rslt.IsSuccess) return rslt;

					rslt = loader.AddToSchemaByCommonID("CDR.TradeLicense", "Review.TradeLicense.LicenseType.LicenseType", ref oSchema);
					if (!rslt.IsSuccess) return rslt;

					rslt = loader.AddToSchemaByCommonID("CDR.TradeLicense", "Review.ReviewType", ref oSchema);
					if (!rslt.IsSuccess) return rslt;

					rslt = oDb.Init(oSchema, CurrentUser.GetProvider());
					if (rslt.IsSuccess)
					{
						DataSetPager dataset = null;

						// Passes null in the third argument, so the select itself adds no ordering
						// beyond the fields and conditions.
						rslt = oDb.Select_AsSingleTable(_fields, conditions, null, ref dataset);

						if (rslt.IsSuccess)
						{
							dt = dataset.Tables[0]; //sorted in javascript
						}

					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return rslt;
		}
	
		#endregion
	
  }
}
