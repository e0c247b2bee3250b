// Stand-in for the Welririx framework (not available here): the search applet and the employee lookup popup.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    /// <summary>Shows a search user control (on the host page Search.aspx) with an opening filter. Its grid is
    /// filled from the criteria controls (Bind = common-ID path: EditBox equal, or like with % or _; SearchRange
    /// from/to; CheckBox equal to CheckedValue when checked) and the opening filter, which alone fills the first list.</summary>
    public class SearchApplet : VisualApplet
    {
        DBOperativeCollection filter;
        bool searchOnOpen;

        /// <summary>The ControlValues key whose value is the decorated name of the result grid.</summary>
        public string EditBoxGridName => "EditBoxGridName";
        public string SearchControl => GetStateValue("_SearchControl") as string;

        public Result InitView(bool searchOnOpen, string ascx, DBOperativeCollection ops) => InitView(true, searchOnOpen, ascx, ops);

        /// <summary>showCriteria is accepted but not used here: the criteria always show.</summary>
        public Result InitView(bool showCriteria, bool searchOnOpen, string ascx, DBOperativeCollection ops)
        {
            SaveStateValue("_SearchControl", ascx);
            filter = ops;
            this.searchOnOpen = searchOnOpen;
            return OpenWindow(PagePath + "/Search.aspx", 800, 600);
        }

        /// <summary>Started with the path of a search control (e.g. from Start.aspx?key=~/X.ascx).</summary>
        public override Result InitView(object ascx) => ascx is string s ? InitView(true, s, null) : Result.Success;

        protected override Result InitialLoad()
        {
            VContext.ControlValues[EditBoxGridName] = Registry.Values.FirstOrDefault(c => c.Kind == "Grid")?.Name;
            return searchOnOpen ? Search(filter) : Result.Success;
        }

        /// <summary>The criteria and the opening filter.</summary>
        public virtual Result PerformSearch() => Search(filter);

        /// <summary>The criteria and whereOps, in place of the opening filter.</summary>
        public Result PerformSearchAddingWhereOps(DBOperativeCollection whereOps) => Search(whereOps);

        Result Search(DBOperativeCollection whereOps)
        {
            var gs = GetControlValue(VContext.ControlValues[EditBoxGridName] as string) as GridState;
            if (gs == null || gs.Columns.Count == 0) return OpenMessageBox("There is no result grid.");
            var binds = gs.Columns.Where(c => !string.IsNullOrEmpty(c.Bind)).Select(c => c.Bind).ToList();
            string module = filter?.OfType<IDOperativeByCommonID>().FirstOrDefault()?.Module ?? ModuleOf(binds.FirstOrDefault());
            var fields = new DBOperativeCollection();
            foreach (string b in binds) fields.Add(new IDOperativeByCommonID(module, b));
            var where = new DBOperativeCollection();
            foreach (var op in Criteria(module).Concat(whereOps ?? Enumerable.Empty<DBOperative>()).ToList())
                where.Add(op);
            var source = new DataSource();
            source.Init(null, CurrentUser?.GetProvider());
            DataSetPager ds = null;
            Result r = source.Select_AsSingleTable(fields, where, null, ref ds);
            if (r.IsSuccess) r += gs.AddData(ds.Tables[0]);
            return r;
        }

        IEnumerable<DBOperative> Criteria(string module)
        {
            foreach (var ci in Registry.Values.Where(c => c.Bind != null && c.Bind.Contains(".")).ToList())
            {
                object v = VContext.ControlValues[ci.Name];
                switch (ci.Kind)
                {
                    case "EditBox":
                        string s = Converter.CastToString(v).Trim();
                        if (s.Length > 0)
                            yield return new IDOperativeByCommonID(module, ci.Bind, s.Contains("%") || s.Contains("_") ? ComparisonOperator.LikeOperator : ComparisonOperator.Equal, s);
                        break;
                    case "CheckBox":
                        if (v is bool b && b && ci.CheckedValue != null) yield return new IDOperativeByCommonID(module, ci.Bind, ComparisonOperator.Equal, ci.CheckedValue);
                        break;
                    case "SearchRange":
                        var a = v as string[];
                        if (a == null) break;
                        if (a[0].Trim().Length > 0) yield return new IDOperativeByCommonID(module, ci.Bind, ComparisonOperator.GTEQ, a[0].Trim());
                        if (a[1].Trim().Length > 0)
                            yield return DateTime.TryParse(a[1], out DateTime d) && d.TimeOfDay == TimeSpan.Zero
                                ? new IDOperativeByCommonID(module, ci.Bind, ComparisonOperator.LT, d.AddDays(1))
                                : new IDOperativeByCommonID(module, ci.Bind, ComparisonOperator.LTEQ, a[1].Trim());
                        break;
                }
            }
        }

        /// <summary>The module ("CDR.TradeLicense") of the component class a common-ID path starts with.</summary>
        static string ModuleOf(string bind)
        {
            string cls = bind?.Split('.')[0];
            Type t = TypeFinder.First(x => x.Name == cls && typeof(BusinessComponent).IsAssignableFrom(x) && x.Namespace != null && x.Namespace.StartsWith("Welririx."));
            return t?.Namespace.Substring("Welririx.".Length);
        }
    }
}

namespace Welririx.Resources
{
    /// <summary>Lists the records of a component class (the Employees) on InspectorPopup.aspx and returns the
    /// chosen ones as the grid's GridState (keys from the key bind).</summary>
    public class InspectorPopupApplet : ChildVisualApplet
    {
        public bool MultiSelect => GetStateValue("_MultiSelect") as bool? ?? false;
        public bool HasSearch => GetStateValue("_HasSearch") as bool? ?? false;

        public Result InitView(bool multiSelect, bool hasSearch, string moniker, string keyBind)
        {
            SaveStateValue("_MultiSelect", multiSelect);
            SaveStateValue("_HasSearch", hasSearch);
            SaveStateValue("_Moniker", moniker);
            SaveStateValue("_KeyBind", keyBind);
            return OpenWindow(PagePath + "/InspectorPopup.aspx", 500, 400);
        }

        protected override Result InitialLoad() => OnSearch();

        /// <summary>Fills the grid gInspectors with the records whose key or name contains the text of ebSearch.</summary>
        public Result OnSearch()
        {
            var gs = GetControlValue("gInspectors") as GridState;
            Type t = TypeFinder.ByName(GetStateValue("_Moniker") as string);
            string key = GetStateValue("_KeyBind") as string;
            if (gs == null || t == null || key == null) return OpenMessageBox("Nothing to list.");
            if (gs.Columns.Count == 0)
            {
                gs.Columns.Add(new GridColumn("colKey", "ID", key));
                gs.Columns.Add(new GridColumn("colName", "Name", key.Split('.')[0] + ".Name"));
                gs.KeyColumn = "colKey";
            }
            gs.MultiSelect = MultiSelect;
            string text = Converter.CastToString(GetControlValue("ebSearch")).Trim();
            gs.Rows.Clear();
            foreach (var o in BusinessComponent.LoadAll(t, CurrentUser))
            {
                var cells = gs.Columns.Select(c => GridState.CellValue(o, c.Bind)).ToArray();
                if (text.Length == 0 || cells.Any(c => Converter.CastToString(c).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)) gs.AddRow(cells);
            }
            return Result.Success;
        }

        public Result OnOk() => CloseView(GetControlValue("gInspectors"));
        public Result OnCancel() => CloseView();
    }
}
