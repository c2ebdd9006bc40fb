using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 输入界面的基类：按外观编码布局输入网格，打印网格，F1 打开界面的帮助页。
    /// </summary>
    public class FrmBaseInput : System.Windows.Forms.Form
    {
        #region 属性
        [System.ComponentModel.Description("显示状态说明")]
        public bool StateExplain { get; set; }
        #endregion

        #region 输入初始化
        /// <summary>
        /// 读取外观 Styles\编码.xml（每个网格一个表，以网格名命名），布局窗体上的每个 GridInput。
        /// </summary>
        public void CommonlyInputInitialize(string InputControlsStylesCode, int OperationState)
        {
            DataSet styles = new DataSet();
            styles.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Styles", InputControlsStylesCode + ".xml"));
            InputControlsInitialize(this.Controls, InputControlsStylesCode, styles, OperationState);
        }

        private void InputControlsInitialize(Control.ControlCollection controls, string InputControlsStylesCode, DataSet styles, int OperationState)
        {
            foreach(Control control in controls)
            {
                GridInput grid = control as GridInput;
                if(grid != null)
                {
                    grid.GridStylesCode = InputControlsStylesCode;
                    grid.Colmns = styles.Tables[grid.Name];
                    grid.OperationState = OperationState;
                }
                InputControlsInitialize(control.Controls, InputControlsStylesCode, styles, OperationState);
            }
        }
        #endregion

        #region 帮助
        // 焦点在任何控件上（包括正在编辑的单元格）按 F1 都打开本界面的帮助页
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if(keyData != Keys.F1)
                return base.ProcessCmdKey(ref msg, keyData);
            Help.ShowHelp(this, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", this.Name + ".htm"));
            return true;
        }
        #endregion

        #region 打印
        private PrintDocument PrintDocument = null;
        private GridInput PrintGrid = null;
        private Queue PrintRows = new Queue();

        private PrintDocument GetPrintDocument(string InputControlsStylesCode, GridInput grid)
        {
            if(PrintDocument == null)
            {
                PrintDocument = new PrintDocument();
                PrintDocument.BeginPrint += new PrintEventHandler(PrintDocument_BeginPrint);
                PrintDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
            }
            PrintDocument.DocumentName = InputControlsStylesCode;
            PrintGrid = grid;
            return PrintDocument;
        }

        public void PrintSetupOperation(string InputControlsStylesCode)
        {
            PageSetupDialog dialog = new PageSetupDialog();
            dialog.Document = GetPrintDocument(InputControlsStylesCode, PrintGrid);
            dialog.ShowDialog(this);
        }

        public void PrintViewOperation(string InputControlsStylesCode, GridInput grid)
        {
            PrintPreviewDialog dialog = new PrintPreviewDialog();
            dialog.Document = GetPrintDocument(InputControlsStylesCode, grid);
            dialog.ShowDialog(this);
        }

        public void PrintOperation(string InputControlsStylesCode, GridInput grid)
        {
            PrintDialog dialog = new PrintDialog();
            dialog.Document = GetPrintDocument(InputControlsStylesCode, grid);
            if(dialog.ShowDialog(this) != DialogResult.OK) return;
            // 预览换用了预览控制器（Mono 预览后不还原），打印时用标准控制器
            dialog.Document.PrintController = new StandardPrintController();
            dialog.Document.Print();
        }

        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            PrintRows.Clear();
            for(int row = PrintGrid.Rows.Fixed; row < PrintGrid.Rows.Count; row++)
                if(PrintGrid.IsDataRow(row)) PrintRows.Enqueue(row);
        }

        // 每页：窗体标题、可见列的标题、其后尽量多的数据行
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            float height = this.Font.GetHeight(e.Graphics) + 4;
            float y = e.MarginBounds.Top;
            e.Graphics.DrawString(this.Text, this.Font, Brushes.Black, e.MarginBounds.Left, y);
            PrintGridRow(e, 0, y += height);
            while(PrintRows.Count > 0 && y + 2 * height <= e.MarginBounds.Bottom)
                PrintGridRow(e, (int)PrintRows.Dequeue(), y += height);
            e.HasMorePages = PrintRows.Count > 0;
        }

        private void PrintGridRow(PrintPageEventArgs e, int row, float y)
        {
            float x = e.MarginBounds.Left;
            for(int c = PrintGrid.Cols.Fixed; c < PrintGrid.Cols.Count; c++)
            {
                if(!PrintGrid.Cols[c].Visible) continue;
                e.Graphics.DrawString(Convert.ToString(PrintGrid[row, c]), this.Font, Brushes.Black, x, y);
                x += PrintGrid.Cols[c].Width;
            }
        }
        #endregion
    }
}
