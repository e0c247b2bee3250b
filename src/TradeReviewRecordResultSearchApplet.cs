/*
 * Search applet for trade license reviews that have no result code yet, optionally limited to
 * reviews assigned to the current employee. InitView builds the starting filters, and
 * PerformSearch applies the no-result condition again when the user searches. OnRecordResult opens
 * a single or a group result applet for the selected rows, and OnUpdateGrid runs when that child
 * closes to refresh the grid. TradeLicensesPopup and PopupClosed pass the requesting control's ID
 * through session state, so PopupClosed must follow a TradeLicensesPopup call.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Client;
using Welririx.Core.Data;
using Welririx.Core.Report;
using Welririx.Core.Security;
using Welririx.CDR.CDR;
using Welririx.Resources;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
    public class TradeReviewRecordResultSearchApplet : SearchApplet
    {
        /// <summary>
        /// Shown by OnRecordResult when GetMultipleReviewKeys returns null, meaning there is no
        /// grid name or no selected row.
        /// </summary>
        private const string NOREVIEWMSG = "No reviews are selected in the grid.";
        
        /// <summary>
        /// Scopes the session entry to this applet instance, for example instance "A1" gives the
        /// key "A1_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }
        
        /// <summary>
        /// The result-code filter compares against a single space, and the assignee filter is added
        /// unless the employee ID is exactly a single space.
        /// </summary>
        public override Result InitView()
        {
            DBOperativeCollection opColl = new DBOperativeCollection();
            opColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));

            if (CurrentUser.Employee.EmployeeID != " ")
            {
                opColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
            }

            return base.InitView(true, PagePath + "/TradeReviewRecordResultSearch.ascx", opColl);
        }

        /// <summary>
        /// Works like the default view, but also restricts the results to reviews belonging to the
        /// trade license with the given key.
        /// </summary>
        public Result InitView(int key)
        {
            DBOperativeCollection opColl = new DBOperativeCollection();
            opColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));
            opColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.TradeLicense.TradeLicenseKey", ComparisonOperator.Equal, key));

            if (CurrentUser.Employee.EmployeeID != " ")
            {
                opColl.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
            }

            return base.InitView(false, true, PagePath + "/TradeReviewRecordResultSearch.ascx", opColl);
        }

        /// <summary>
        /// At search time the no-result condition accepts a null code, an empty code or a
        /// single-space code, grouped with the Or concatenator, rather than the single-space test
        /// used in InitView.
        /// </summary>
        public override Result PerformSearch()
        {
            Result result = Result.Success;
            DBOperativeCollection whereOps = new DBOperativeCollection();

            DBOperativeCollection myOps = new DBOperativeCollection();
            myOps.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewResult.Code", ComparisonOperator.IsNull));
            myOps.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewResult.Code", ComparisonOperator.Equal, ""));
            myOps.Add(new IDOperativeByCommonID("CDR.TradeLicense", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));
            whereOps.Add(new IDOpNestCollection(myOps, Concatinator.And, Concatinator.Or));

            result = base.PerformSearchAddingWhereOps(whereOps);
            
            return result;
        }
        
        /// <summary>
        /// One selected key opens the single-review applet with that int; two or more open the
        /// group applet with the whole array. Both report back through OnUpdateGrid.
        /// </summary>
        public Result OnRecordResult()
        {
            Result result = Result.Success;
	        int[] keys = GetMultipleReviewKeys();
	        if(keys != null)
	        {
	        	if(keys.Length == 1) 
	        	{
            	    result = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet", new EventDelegate(this.OnUpdateGrid), keys[0]);
	            }
	        	else
	        	{
	        		result = CallChildApplet("Welririx.CDR.TradeLicense.TradeReviewRecordResultGroupApplet", new EventDelegate(this.OnUpdateGrid), keys);
	        	}
			}
			else
			{
				OpenMessageBox(NOREVIEWMSG);
			}
            return result;
        }
        
        /// <summary>
        /// Callback from the result applets. The first value must be a bool, and only true triggers
        /// a new search and clears the grid selection; an empty argument list leaves the grid
        /// unchanged.
        /// </summary>
        public Result OnUpdateGrid(params object[] vals)
        {
            Result result = Result.Success;            
            
            if( vals.Length > 0 &&  (bool)vals[0] == true)
            {
                result = PerformSearch();
                
                if (result.IsSuccess)
                {
                    // Finds the grid by a control name containing "gTradeReviews".
                    GridState grid = (GridState) GetControlValContaining( "gTradeReviews" );
                    if ( grid != null )
                    {
                        result = grid.ClearSelections();
                    }
                    
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the grid name stored under EditBoxGridName and sizes the array to the selected-row
        /// count. Each row contributes the first cell bound to Review.ReviewKey, so selected rows
        /// with keys 12 and 40 give [12, 40].
        /// </summary>
        private int[] GetMultipleReviewKeys()
		{
			int[] allKeys = null;
			int k = 0;
   
            string editBoxGridName = VContext.ControlValues[EditBoxGridName] as string;
            if ( editBoxGridName != null )
            {
                GridState gState = GetControlValue( editBoxGridName ) as GridState;
				if (gState != null && gState.SelectedRows.Count > 0) {
					allKeys = new int[gState.SelectedRows.Count];
					
					foreach (GridState.GridRow row in gState.SelectedRows)
					{
						foreach(GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Review.ReviewKey")==0) {
								allKeys[k] = int.Parse(cell.Value.ToString());
								k++;
								break;
							}
						}
					}
				}
            }
			return allKeys;
		}

        /// <summary>
        /// The break only leaves the cell loop, so with several rows selected the key from the last
        /// row wins: rows 5 and 9 give 9. The result is 0 when nothing matches.
        /// </summary>
        private int GetReviewKey()
        {
	        int key = 0;
	        string GridName = "";
        	foreach(DictionaryEntry entry in VContext.ControlValues)
    		{
    			if (entry.Key.ToString().EndsWith("gTradeReviews"))
    			{
    				GridName = entry.Key.ToString() ;
    				break;
    			}
    		}
    		if (GridName != null)
            {
                GridState gState = GetControlValue( GridName ) as GridState;
				if (gState != null && gState.SelectedKey != null) 
				{
					if (gState.SelectedRows.Count > 0) 
					{
						foreach(GridState.GridRow row in gState.SelectedRows)
						{
							foreach(GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Review.ReviewKey")==0) 
								{
									 key = int.Parse(cell.Value.ToString());
									 break;
								}
							}
						}
					}
				} 
				else 
				{
					OpenMessageBox( "Select a row from the grid." );
				}
			}
			return key;
        }

        public Result TradeLicensesPopup()
        {
            Result result = Result.Success;
            
            // Records which control asked for the popup so that PopupClosed can write the chosen
            // license key back into it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.TradeLicense.TradeLicensesPopupApplet", new EventDelegate(this.PopupClosed), new object[] { true } );
        
            return result;
        }

        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 
                && info[0] is GridState
                && VContext.Session[SessionPopupSource] != null)
            {
                string control = (string)VContext.Session[SessionPopupSource];
                // The entry is removed before use, so a later close cannot write into a stale
                // control.
                VContext.Session.Remove(SessionPopupSource);

                GridState gState = info[0] as GridState;
                // The control is only updated when the popup grid returns a selected key;
                // otherwise the method still reports success.
                if (gState.SelectedKey != null)
                {
                    return SetControlValue(control, Converter.CastToString(gState.SelectedKey));
                }
            }

            return Result.Success;
        }
	}
}
