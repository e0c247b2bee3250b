// Stand-in for the Welririx framework (not available here): the grid control and its state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A grid column. Zoom names the applet a click on the cell opens, with the value of the column
    /// ZoomColumn (this one when unset).</summary>
    public class GridColumn : Control
    {
        public string Header { get; set; }
        public string Bind { get; set; }
        public DataType DataType { get; set; }
        public string Zoom { get; set; }
        public string ZoomColumn { get; set; }
        public int DecimalPlaces { get; set; }
        public string Moniker { get; set; }
        public bool HideAlways { get; set; }

        public GridColumn() { }
        public GridColumn(string id, string header, string bind) { ID = id; Header = header; Bind = bind; }

        internal GridColumn Copy() => new GridColumn(ID, Header, Bind)
        { DataType = DataType, Zoom = Zoom, ZoomColumn = ZoomColumn, DecimalPlaces = DecimalPlaces, Moniker = Moniker, HideAlways = HideAlways };
    }

    /// <summary>The rows, columns and selection of a grid (kept in VContext.ControlValues under the grid's
    /// decorated name). Rows come from AddData/AddRow, or from the collection the grid is bound to.</summary>
    public class GridState
    {
        public GridState() { }
        public GridState(string id) { ID = id; }

        public string ID { get; set; }
        /// <summary>ID of the column holding the row keys (the first column when unset).</summary>
        public string KeyColumn { get; set; }
        public bool MultiSelect { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanAdd { get; set; } = true;
        internal bool ViewDenied { get; set; }
        internal string SortColumn { get; set; }
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        public GridRowCollection Rows { get; } = new GridRowCollection();
        /// <summary>The keys the last delete was asked for.</summary>
        public object[] DeletedKeys { get; set; } = new object[0];
        /// <summary>The bound collection; read again by Refresh.</summary>
        internal Func<object> Source;

        public GridRowCollection SelectedRows => new GridRowCollection(Rows.Where(r => r.Selected));
        public object SelectedKey => Rows.FirstOrDefault(r => r.Selected)?.Key;
        public object[] SelectedKeys => Rows.Where(r => r.Selected).Select(r => r.Key).ToArray();

        internal void SetColumns(IEnumerable<GridColumn> columns)
        {
            Columns.Clear();
            Columns.AddRange(columns.Select(c => c.Copy()));
        }

        int KeyIndex => Math.Max(0, Columns.FindIndex(c => c.ID != null && c.ID == KeyColumn));

        /// <summary>Adds a row with the cell values in column order.</summary>
        public GridRow AddRow(params object[] values)
        {
            var row = new GridRow(this, Columns.Select((c, i) => new GridCell(c, values != null && i < values.Length ? values[i] : null)));
            Rows.Add(row);
            return row;
        }

        void Replace(IEnumerable<object[]> rows)
        {
            var selected = new HashSet<string>(SelectedKeys.Select(Converter.CastToString));
            Rows.Clear();
            foreach (var r in rows) AddRow(r);
            foreach (var r in Rows) r.Selected = selected.Contains(Converter.CastToString(r.Key));
        }

        /// <summary>Rows from a query table, whose columns are the columns' binds.</summary>
        public Result AddData(DataTablePager table) => AddData(table, false);

        /// <summary>append keeps the rows there are; otherwise they are replaced (selections kept by key).</summary>
        public Result AddData(DataTablePager table, bool append)
        {
            if (table == null) return new Result(this, -1, ResultSeverity.Error, "No data.");
            if (Columns.Count == 0) foreach (DataColumn dc in table.Columns) Columns.Add(new GridColumn(dc.ColumnName, dc.ColumnName, dc.ColumnName));
            var rows = table.Rows.Cast<DataRow>().Select(dr => Columns.Select(c =>
                c.Bind != null && table.Columns.Contains(c.Bind) && !(dr[c.Bind] is DBNull) ? dr[c.Bind] : null).ToArray()).ToList();
            if (append) foreach (var r in rows) AddRow(r);
            else Replace(rows);
            return Result.Success;
        }

        /// <summary>Reads the bound collection again (rows from AddData stay); selections are kept by key.</summary>
        public Result Refresh(bool reload)
        {
            if (Source == null) return Result.Success;
            var items = (Source() as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
            Replace(items.Select(o => Columns.Select(c => CellValue(o, c.Bind)).ToArray()).ToList());
            return Result.Success;
        }

        public Result ClearSelections()
        {
            foreach (var r in Rows) r.Selected = false;
            return Result.Success;
        }

        /// <summary>A column bind evaluated on a row's component; "Class.Path" also works for the class itself.</summary>
        internal static object CellValue(object item, string bind)
        {
            if (item == null || string.IsNullOrEmpty(bind)) return null;
            var seg = bind.Split('.').ToList();
            if (seg.Count > 1 && item is BusinessComponent bc && !bc.Meta.ByName.ContainsKey(seg[0]) && seg[0] == item.GetType().Name) seg.RemoveAt(0);
            return BusinessComponent.Evaluate(item, seg);
        }

        public class GridRowCollection : IEnumerable<GridRow>
        {
            readonly List<GridRow> rows;
            public GridRowCollection() { rows = new List<GridRow>(); }
            internal GridRowCollection(IEnumerable<GridRow> r) { rows = r.ToList(); }
            public int Count => rows.Count;
            public GridRow this[int i] => rows[i];
            internal void Add(GridRow r) => rows.Add(r);
            internal void Clear() => rows.Clear();
            public IEnumerator<GridRow> GetEnumerator() => rows.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => rows.GetEnumerator();
        }

        public class GridRow
        {
            readonly GridState owner;
            internal GridRow(GridState owner, IEnumerable<GridCell> cells) { this.owner = owner; Cells = new GridCellCollection(cells); }
            public GridCellCollection Cells { get; }
            public bool Selected { get; set; }
            public object Key => Cells.Count == 0 ? null : Cells[owner.KeyIndex].Value;
        }

        /// <summary>Cells by index, or by column ID / bind (also the bind's last part).</summary>
        public class GridCellCollection : IEnumerable<GridCell>
        {
            readonly List<GridCell> cells;
            internal GridCellCollection(IEnumerable<GridCell> c) { cells = c.ToList(); }
            public int Count => cells.Count;
            public GridCell this[int i] => cells[i];
            public GridCell this[string name] =>
                cells.FirstOrDefault(c => c.Column.ID == name) ?? cells.FirstOrDefault(c => c.Column.Bind == name)
                ?? cells.FirstOrDefault(c => c.Column.Bind != null && c.Column.Bind.EndsWith("." + name));
            public IEnumerator<GridCell> GetEnumerator() => cells.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => cells.GetEnumerator();
        }

        public class GridCell
        {
            public GridColumn Column { get; }
            public object Value { get; set; }
            internal GridCell(GridColumn column, object value) { Column = column; Value = value; }
        }
    }

    /// <summary>A grid: Bind (a CompList id or path of a collection), GridColumn children, a checkbox (radio when
    /// not MultiSelect) per row, zoom cells, a delete button when AllowDelete, and an add button calling the applet
    /// method AddMethod; the buttons show, and act, only where their access id allows.</summary>
    [ParseChildren(false)]
    public class Grid : Control, IValueControl, IClickable
    {
        public string Bind { get; set; }
        public string KeyColumn { get; set; }
        public bool MultiSelect { get; set; }
        public bool AllowDelete { get; set; }
        public string AddMethod { get; set; }
        public bool UseBindForId { get; set; }
        /// <summary>Rows show sorted by this column (kept in the state, so the order lasts over later posts).</summary>
        public string SortColumn { get => State.SortColumn; set => State.SortColumn = value; }
        /// <summary>Access ids (0 allows, -1 denies), kept in the state so that they last over later posts.</summary>
        public int ViewAccessID { get => State.ViewDenied ? -1 : 0; set => State.ViewDenied = value == -1; }
        public int DeleteAccessID { get => State.CanDelete ? 0 : -1; set => State.CanDelete = value != -1; }
        public int AddAccessID { get => State.CanAdd ? 0 : -1; set => State.CanAdd = value != -1; }
        public List<GridColumn> Columns { get; } = new List<GridColumn>();

        GridState state;
        /// <summary>The state the page keeps for the grid.</summary>
        public GridState State { get => state ?? (state = NewState()); internal set => state = value; }

        internal GridState NewState()
        {
            var s = new GridState(UniqueID?.Replace('$', '_') ?? ID) { KeyColumn = KeyColumn, MultiSelect = MultiSelect };
            s.SetColumns(Columns);
            return s;
        }

        protected override void AddParsedSubObject(object obj) { if (obj is GridColumn c) Columns.Add(c); }

        /// <summary>Rows from a query table; the grid's columns (when it has any) replace the state's.</summary>
        public Result AddData(DataTablePager table)
        {
            if (Columns.Count > 0)
            {
                State.SetColumns(Columns);
                State.KeyColumn = KeyColumn;
                State.MultiSelect = MultiSelect;
            }
            return State.AddData(table);
        }

        string IValueControl.Bind => null;

        bool IValueControl.Read(NameValueCollection form, out object value)
        {
            value = State;
            if (form[UniqueID + "$p"] == null) return false;
            var sel = new HashSet<string>(form.GetValues(UniqueID + "$s") ?? new string[0]);
            for (int i = 0; i < State.Rows.Count; i++) State.Rows[i].Selected = sel.Contains(i.ToString());
            return true;
        }

        void IValueControl.Show(object value) { }

        void IClickable.Click(Page page, string arg)
        {
            var s = State;
            string name = page.NameOf(this);
            if (arg == "del")
            {
                s.DeletedKeys = s.SelectedKeys;
                page.RunDelete(name, s, Bind);
                return;
            }
            if (arg == "add")
            {
                if (s.CanAdd) page.Run(name, AddMethod, null);
                return;
            }
            var rc = arg.TrimStart('z').Split(':');
            var row = s.Rows[int.Parse(rc[0])];
            var col = s.Columns[int.Parse(rc[1])];
            string zc = col.ZoomColumn ?? col.ID;
            object Value(GridState.GridRow r)
            {
                object v = (r.Cells[zc] ?? r.Cells[int.Parse(rc[1])]).Value;
                return v is string str && int.TryParse(str, out int n) ? n : v;
            }
            page.RunZoom(name, col.Zoom, Value(row), s.Rows.Select(Value).ToArray(), s, Bind);
        }

        protected override void Render(HtmlTextWriter w)
        {
            var s = State;
            w.Write("<div id=\"" + UniqueID.Replace('$', '_') + "_Outer\">");
            if (s.ViewDenied) { w.Write("</div>"); return; }
            var cols = s.Columns.Select((c, i) => new { c, i }).Where(x => !x.c.HideAlways).ToList();
            w.Write("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr><th></th>");
            foreach (var x in cols) w.Write("<th>" + Html.Enc(x.c.Header) + "</th>");
            w.Write("</tr>");
            int sort = s.Columns.FindIndex(c => c.ID == s.SortColumn);
            var rows = s.Rows.Select((r, i) => new { r, i });
            if (sort >= 0) rows = rows.OrderBy(x => x.r.Cells[sort].Value as IComparable);
            foreach (var x in rows)
            {
                w.Write("<tr><td><input type=\"" + (s.MultiSelect ? "checkbox" : "radio") + "\" name=\"" + UniqueID + "$s\" value=\"" + x.i + "\""
                    + (x.r.Selected ? " checked=\"checked\"" : "") + "/></td>");
                foreach (var c in cols)
                {
                    string text = Format.Text(x.r.Cells[c.i].Value);
                    w.Write("<td>");
                    if (!string.IsNullOrEmpty(c.c.Zoom) && text.Length > 0) Html.Act(w, this, "z" + x.i + ":" + c.i, text);
                    else w.Write(Html.Enc(text));
                    w.Write("</td>");
                }
                w.Write("</tr>");
            }
            w.Write("</table><input type=\"hidden\" name=\"" + UniqueID + "$p\" value=\"1\"/>");
            if (AllowDelete && s.CanDelete) Html.Act(w, this, "del", "Delete selected");
            if (!string.IsNullOrEmpty(AddMethod) && s.CanAdd) Html.Act(w, this, "add", "Add");
            (Page as Page)?.RenderValidation(w, this);
            w.Write("</div>");
        }
    }
}
