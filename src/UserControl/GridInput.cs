using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;

namespace ZENLEREX.Win.UserControl
{
    /// <summary>
    /// 输入网格：按列布局显示数据，用户编辑过的行在光标离开前通过 RowEditChange 交给界面保存。
    /// </summary>
    public class GridInput : C1.Win.C1FlexGrid.C1FlexGrid
    {
        #region 事件
        public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

        public class RowChangeEventArgs : CancelEventArgs
        {
            public int Row;
            public RowChangeEventArgs(int row) { this.Row = row; }
        }

        [Description("光标离开用户编辑过的行之前，Cancel 使光标留在该行")]
        public event RowChangeEventHandler RowEditChange;
        #endregion

        #region 属性
        public Image CellButtonImage { get; set; }
        public bool CopyOperation { get; set; }
        public string DataTableName { get; set; } = "";
        public int FixedRowHeigth { get; set; }
        public string GridStylesCode { get; set; }
        public int OperationState { get; set; }
        public bool Print { get; set; }
        public bool ReferenceDataOperation { get; set; }
        public bool Resume { get; set; }
        public bool ReturnData { get; set; }
        public int RowHeigth { get; set; }
        public string SelectColumnName { get; set; }
        public bool ShowDelete { get; set; }
        public bool ShowErrMessage { get; set; }
        public bool ShowFixedRowInput { get; set; }
        public bool ShowInsert { get; set; }
        public bool ShowSelectColumn { get; set; }
        public bool ShowSumGrid { get; set; }
        public DataTable StylesData { get; set; }
        public DataTable StylesDataColmns { get; set; }
        public DataSet StylesDatas { get; set; }
        public Color SumGridBackColor { get; set; }
        public string SumLabel { get; set; }

        [Description("至少显示的数据行数")]
        public int DataRows { get; set; }

        private DataTable _Colmns = null;
        [Description("列布局：每行一列（Name、Caption、Width、Visible）")]
        public DataTable Colmns
        {
            set
            {
                this._Colmns = value;
                if(value == null) return;
                this.Cols.Count = this.Cols.Fixed + value.Rows.Count;
                for(int i = 0; i < value.Rows.Count; i++)
                {
                    C1.Win.C1FlexGrid.Column col = this.Cols[this.Cols.Fixed + i];
                    col.Name = value.Rows[i]["Name"].ToString();
                    col.Caption = value.Rows[i]["Caption"].ToString();
                    col.Width = Convert.ToInt32(value.Rows[i]["Width"]);
                    col.Visible = Convert.ToBoolean(value.Rows[i]["Visible"]);
                }
            }
            get { return this._Colmns; }
        }

        private DataTable _GridDataSource = null;
        [Description("数据源：按列名填入网格，其后补足空行")]
        public DataTable GridDataSource
        {
            set
            {
                this._GridDataSource = value;
                if(value == null) return;
                ResetEdit();
                this.Rows.Count = this.Rows.Fixed;
                this.Rows.Count = this.Rows.Fixed + Math.Max(value.Rows.Count + 1, this.DataRows);
                for(int c = this.Cols.Fixed; c < this.Cols.Count; c++)
                {
                    if(!value.Columns.Contains(this.Cols[c].Name)) continue;
                    for(int r = 0; r < value.Rows.Count; r++)
                        this[this.Rows.Fixed + r, c] = value.Rows[r][this.Cols[c].Name];
                }
            }
            get { return this._GridDataSource; }
        }

        [Description("含有数据的数据行数")]
        public int AvailabilityDataRows
        {
            get
            {
                int count = 0;
                for(int r = this.Rows.Fixed; r < this.Rows.Count; r++)
                    if(IsDataRow(r)) count++;
                return count;
            }
        }
        #endregion

        #region 操作
        private bool _RowEdited = false;

        public bool IsDataRow(int row)
        {
            for(int c = this.Cols.Fixed; c < this.Cols.Count; c++)
                if(this[row, c] != null) return true;
            return false;
        }

        public DataTable GetGridRowData(int row)
        {
            DataTable table = new DataTable(this.DataTableName == "" ? "GridRowData" : this.DataTableName);
            for(int c = this.Cols.Fixed; c < this.Cols.Count; c++)
                table.Columns.Add(this.Cols[c].Name);
            DataRow nrow = table.NewRow();
            for(int c = this.Cols.Fixed; c < this.Cols.Count; c++)
                nrow[this.Cols[c].Name] = this[row, c] ?? DBNull.Value;
            table.Rows.Add(nrow);
            return table;
        }

        public void DelRow(int row)
        {
            ResetEdit();
            this.Rows.Remove(row);
            if(this.Rows.Count == this.Rows.Fixed || IsDataRow(this.Rows.Count - 1))
                this.Rows.Count++;
        }

        // 放弃当前行的编辑状态：其行将被替换或删除，不再保存
        private void ResetEdit()
        {
            this.EndEdit();
            this._RowEdited = false;
        }

        protected override void OnAfterEdit(int row, int col)
        {
            this._RowEdited = true;
            if(row == this.Rows.Count - 1)
                this.Rows.Count++;
        }

        protected override void OnBeforeRowChange(int row, CancelEventArgs e)
        {
            if(!this._RowEdited || RowEditChange == null) return;
            RowChangeEventArgs args = new RowChangeEventArgs(row);
            RowEditChange(this, args);
            e.Cancel = this._RowEdited = args.Cancel;
        }
        #endregion
    }
}
