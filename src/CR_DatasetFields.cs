/*
 * Edits the field list of one report dataset in a grid and keeps each row in step with the server.
 * On load it sets the server operation codes, sets up the input styles, adds the dataset code and
 * name to the caption and loads the existing fields. Leaving an edited row saves it: an insert if
 * the row has no ID yet, an update if it does. Deleting a stored row removes it on the server
 * first. The Auto button asks the server to rebuild the fields from DatasetFields. Every server
 * call sends a DataSet made by CreatInDataSet through StaticVariable.sZENLEREXWebService.Execute,
 * and failures show the message from the result's "Exception" table.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.CR
{
    /// <summary>
    /// Builds on FrmBaseInput, which supplies CommonlyInputInitialize and the print setup, preview
    /// and print operations used below.
    /// </summary>
    public class CR_DatasetFields : ZENLEREX.Win.Frm.FrmBaseInput
    {
        #region 属性

        /// <summary>
        /// Load sets this to "CR_DatasetFields". It keys the input initialization and all three
        /// print operations, so printing depends on Load having run.
        /// </summary>
        private string _InputControlsStylesCode = string.Empty;
        [System.ComponentModel.Description("控件组外观编码")]
        [System.ComponentModel.Category("新增")]
        public string InputControlsStylesCode
        {
            set { this._InputControlsStylesCode = value; }
            get { return this._InputControlsStylesCode; }
        }

        /// <summary>
        /// Names the grid column that holds the server row ID, set to "AutoID" in Load. A null cell
        /// in this column marks a row not yet stored, which decides between insert and update in
        /// SaveRow and between local and server delete in DeleteRowOperation.
        /// </summary>
        private string _OperationColumnID = string.Empty;
        [System.ComponentModel.Description("操作表唯一ID标识,要求网格列ID与表中ID名称相同")]
        [System.ComponentModel.Category("新增")]
        public string OperationColumnID
        {
            set { this._OperationColumnID = value; }
            get { return this._OperationColumnID; }
        }

        private string _QueryConditionCode = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("查询条件代码")]
        public string QueryConditionCode
        {
            set { this._QueryConditionCode = value; }
            get { return this._QueryConditionCode; }
        }

        private string _QueryConditionName = string.Empty;
        [System.ComponentModel.Description("查询条件名称")]
        [System.ComponentModel.Category("新增")]
        public string QueryConditionName
        {
            set { this._QueryConditionName = value; }
            get { return this._QueryConditionName; }
        }

        private string _QueryConditionCodeText = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("查询条件代码内容")]
        public string QueryConditionCodeText
        {
            set { this._QueryConditionCodeText = value; }
            get { return this._QueryConditionCodeText; }
        }

        private string _QueryConditionNameText = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("查询条件名称内容")]
        public string QueryConditionNameText
        {
            set { this._QueryConditionNameText = value; }
            get { return this._QueryConditionNameText; }
        }

        /// <summary>
        /// Operation code handed to CreatInDataSet by QueryOperation. Load assigns it before the
        /// first query runs.
        /// </summary>
        private string _ServerQueryOperationObjectCode = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("Server端进行查询操作的对象代码")]
        public string ServerQueryOperationObjectCode
        {
            set { this._ServerQueryOperationObjectCode = value; }
            get { return this._ServerQueryOperationObjectCode; }
        }

        /// <summary>
        /// Operation code for the insert path of SaveRow, used when the row's ID cell is null.
        /// </summary>
        private string _ServerInsertOperationObjectCode = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("Server端进行插入操作的对象代码")]
        public string ServerInsertOperationObjectCode
        {
            set { this._ServerInsertOperationObjectCode = value; }
            get { return this._ServerInsertOperationObjectCode; }
        }

        /// <summary>
        /// Operation code for the update path of SaveRow, used when the row already has an ID.
        /// </summary>
        private string _ServerUpdateOperationObjectCode = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("Server端进行修改操作的对象代码")]
        public string ServerUpdateOperationObjectCode
        {
            set { this._ServerUpdateOperationObjectCode = value; }
            get { return this._ServerUpdateOperationObjectCode; }
        }

        /// <summary>
        /// Operation code used by DeleteRowOperation for rows that already have a server ID.
        /// </summary>
        private string _ServerDelOperationObjectCode = string.Empty;
        [System.ComponentModel.Category("新增"), System.ComponentModel.Description("Server端进行删除操作的对象代码")]
        public string ServerDelOperationObjectCode
        {
            set { this._ServerDelOperationObjectCode = value; }
            get { return this._ServerDelOperationObjectCode; }
        }

        #endregion

        #region 外部参数
        /// <summary>
        /// The caller sets these public fields after construction and before the form loads.
        /// ReportModelCode and ReportModelDatasetCode make up the condition rows sent with query,
        /// auto and insert requests; ReportModelDatasetName only appears in the caption.
        /// </summary>
        public string ReportModelCode = "";
        public string ReportModelDatasetCode = "";
        public string ReportModelDatasetName = "";
        /// <summary>
        /// Field table sent to the server by AutoOperation. While it is null the Auto button does
        /// nothing.
        /// </summary>
        public System.Data.DataTable DatasetFields = null;
        #endregion

        #region 内部参数
        #region 错误代码
        /// <summary>
        /// Set only when an update fails, from the server's exception "Code".
        /// gridInputAddRow_RowEditChange reads it to choose where to put the cursor and then clears
        /// it.
        /// </summary>
        private string ErrorCode = "";
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Takes no report parameters, so the public fields above must be set between construction
        /// and Load.
        /// </summary>
        public CR_DatasetFields()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns imageListBase, which InitializeComponent created with this
            // container, so disposing it releases that image list.
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CR_DatasetFields));
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBarBase = new System.Windows.Forms.ToolBar();
			this.PrintSetButton = new System.Windows.Forms.ToolBarButton();
			this.PrintButton = new System.Windows.Forms.ToolBarButton();
			this.PrintViewButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.imageListBase = new System.Windows.Forms.ImageList(this.components);
			this.panel2 = new System.Windows.Forms.Panel();
			this.gridInputAddRow = new ZENLEREX.Win.UserControl.GridInput();
			this.AutoButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.toolBarBase);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(554, 42);
			this.panel1.TabIndex = 13;
			// 
			// toolBarBase
			// 
			this.toolBarBase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.toolBarBase.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.PrintSetButton,
																						   this.PrintButton,
																						   this.PrintViewButton,
																						   this.toolBarButton,
																						   this.DelButton,
																						   this.toolBarButton1,
																						   this.AutoButton,
																						   this.toolBarButton2,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(37, 39);
			this.toolBarBase.Divider = false;
			this.toolBarBase.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBarBase.DropDownArrows = true;
			this.toolBarBase.ImageList = this.imageListBase;
			this.toolBarBase.Location = new System.Drawing.Point(10, 1);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.ShowToolTips = true;
			this.toolBarBase.Size = new System.Drawing.Size(555, 43);
			this.toolBarBase.TabIndex = 13;
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			// 
			// PrintSetButton
			// 
			this.PrintSetButton.ImageIndex = 1;
			this.PrintSetButton.Tag = "PrintSetButton";
			this.PrintSetButton.Text = "设置";
			this.PrintSetButton.ToolTipText = "打印设置";
			// 
			// PrintButton
			// 
			this.PrintButton.ImageIndex = 0;
			this.PrintButton.Tag = "PrintButton";
			this.PrintButton.Text = "打印";
			this.PrintButton.ToolTipText = "打印当前表格内容";
			// 
			// PrintViewButton
			// 
			this.PrintViewButton.ImageIndex = 2;
			this.PrintViewButton.Tag = "PrintViewButton";
			this.PrintViewButton.Text = "预览";
			this.PrintViewButton.ToolTipText = "打印预览";
			// 
			// toolBarButton
			// 
			this.toolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 5;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删行";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// imageListBase
			// 
			this.imageListBase.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListBase.ImageSize = new System.Drawing.Size(20, 20);
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.imageListBase.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(221)), ((System.Byte)(231)));
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.gridInputAddRow);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 42);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(554, 318);
			this.panel2.TabIndex = 17;
			// 
			// gridInputAddRow
			// 
			this.gridInputAddRow.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Fixed;
			this.gridInputAddRow.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.gridInputAddRow.BackColor = System.Drawing.SystemColors.Window;
			this.gridInputAddRow.CellButtonImage = ((System.Drawing.Image)(resources.GetObject("gridInputAddRow.CellButtonImage")));
			this.gridInputAddRow.Colmns = null;
			this.gridInputAddRow.ColumnInfo = "5,1,0,0,0,75,Columns:";
			this.gridInputAddRow.CopyOperation = false;
			this.gridInputAddRow.DataRows = 8;
			this.gridInputAddRow.DataTableName = "";
			this.gridInputAddRow.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridInputAddRow.FixedRowHeigth = 21;
			this.gridInputAddRow.ForeColor = System.Drawing.SystemColors.WindowText;
			this.gridInputAddRow.GridDataSource = null;
			this.gridInputAddRow.GridStylesCode = "";
			this.gridInputAddRow.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
			this.gridInputAddRow.Location = new System.Drawing.Point(0, 0);
			this.gridInputAddRow.Name = "gridInputAddRow";
			this.gridInputAddRow.OperationState = 0;
			this.gridInputAddRow.Print = false;
			this.gridInputAddRow.ReferenceDataOperation = false;
			this.gridInputAddRow.Resume = true;
			this.gridInputAddRow.ReturnData = true;
			this.gridInputAddRow.RowHeigth = 21;
			this.gridInputAddRow.Rows.Count = 9;
			this.gridInputAddRow.SelectColumnName = "";
			this.gridInputAddRow.ShowDelete = false;
			this.gridInputAddRow.ShowErrMessage = false;
			this.gridInputAddRow.ShowFixedRowInput = false;
			this.gridInputAddRow.ShowInsert = false;
			this.gridInputAddRow.ShowSelectColumn = false;
			this.gridInputAddRow.ShowSumGrid = false;
			this.gridInputAddRow.Size = new System.Drawing.Size(554, 318);
			this.gridInputAddRow.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Fixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both;}\tHighlight" +
				"{BackColor:Highlight;ForeColor:HighlightText;}\tSearch{BackColor:Highlight;ForeCo" +
				"lor:HighlightText;}\tFrozen{BackColor:Beige;}\tEmptyArea{BackColor:AppWorkspace;B" +
				"order:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}" +
				"\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:Contr" +
				"olDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White" +
				";}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:Co" +
				"ntrolDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:Wh" +
				"ite;}\t");
			this.gridInputAddRow.StylesData = null;
			this.gridInputAddRow.StylesDataColmns = null;
			this.gridInputAddRow.StylesDatas = null;
			this.gridInputAddRow.SumGridBackColor = System.Drawing.Color.Empty;
			this.gridInputAddRow.SumLabel = "";
			this.gridInputAddRow.TabIndex = 16;
			this.gridInputAddRow.RowEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.gridInputAddRow_RowEditChange);
			// 
			// AutoButton
			// 
			this.AutoButton.ImageIndex = 6;
			this.AutoButton.Tag = "AutoButton";
			this.AutoButton.Text = "自动";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// CR_DatasetFields
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
			this.ClientSize = new System.Drawing.Size(554, 360);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CR_DatasetFields";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.CR_DatasetFields_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion
        #endregion

        #region 成员变量
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.ToolBar toolBarBase;
        private System.Windows.Forms.ToolBarButton PrintSetButton;
        private System.Windows.Forms.ToolBarButton PrintButton;
        private System.Windows.Forms.ToolBarButton PrintViewButton;
        private System.Windows.Forms.ToolBarButton toolBarButton;
        public System.Windows.Forms.ImageList imageListBase;
        private System.Windows.Forms.ToolBarButton DelButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.Panel panel2;
        private ZENLEREX.Win.UserControl.GridInput gridInputAddRow;
		private System.Windows.Forms.ToolBarButton AutoButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.ComponentModel.IContainer components = null;	
        #endregion

        #region 动作
        /// <summary>
        /// Order matters here: the operation codes and the styles code must be set before
        /// CommonlyInputInitialize and QueryOperation, which read them.
        /// </summary>
        private void CR_DatasetFields_Load(object sender, System.EventArgs e)
        {
            #region 外部对象
            OperationColumnID = "AutoID";
            ServerQueryOperationObjectCode = "CR_DatasetFields_QueryAll";
            ServerInsertOperationObjectCode = "CR_DatasetFields_Insert";
            ServerUpdateOperationObjectCode = "CR_DatasetFields_Update";
            ServerDelOperationObjectCode = "CR_DatasetFields_Delete";
            #endregion
            #region 内部初始化
            InputControlsStylesCode = "CR_DatasetFields";
            base.CommonlyInputInitialize(InputControlsStylesCode, 0);
            #endregion

            // With dataset code D01 and name Sales, the caption gains "->[数据集编码：D01,数据集名称：Sales]".
            this.Text += "->[" + "数据集编码：" + ReportModelDatasetCode + ",数据集名称：" + ReportModelDatasetName + "]";
            QueryOperation();

        }
        #endregion

        #region 操作

        /// <summary>
        /// Public, so it can be called again to reload the grid. It sends two Name/Value condition
        /// rows (report code and dataset code) under the query operation code. On success it binds
        /// the result's "BaseSetDataTable" to the grid; on failure it shows the message from the
        /// first Exception row.
        /// </summary>
        public void QueryOperation()
        {
            #region 查询条件数据集
            DataTable QueryCondition = new DataTable("QueryCondition");
            QueryCondition.Columns.Add("Name");
            QueryCondition.Columns.Add("Value");
            DataRow nrow;

            nrow = QueryCondition.NewRow();
            nrow["Name"] = "ReportModelCode";
            nrow["Value"] = ReportModelCode;
            QueryCondition.Rows.Add(nrow);
            nrow = QueryCondition.NewRow();
            nrow["Name"] = "ReportModelDatasetCode";
            nrow["Value"] = ReportModelDatasetCode;
            QueryCondition.Rows.Add(nrow);
            #endregion

            DataSet saveQueryCondition = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);
            saveQueryCondition.Tables.Add(QueryCondition);

            DataSet OperationResult = new DataSet();
            // Execute fills OperationResult through ref and returns whether the call succeeded.
            // Both branches read tables from that result.
            if(StaticVariable.sZENLEREXWebService.Execute(saveQueryCondition, ref OperationResult))
            {
                this.gridInputAddRow.GridDataSource = OperationResult.Tables["BaseSetDataTable"];
            }
            else
            {
                MessageWindow.Show(OperationResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #region ToolBar操作
        /// <summary>
        /// Dispatches on the button's Tag string rather than its text. The separators have no Tag,
        /// so clicks on them return at the null check.
        /// </summary>
        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if(e.Button.Tag == null)
                return;
            switch(e.Button.Tag.ToString())
            {
                case "DelButton":
                    DeleteRowOperation();
                    break;
                case "AutoButton":
                    // Moves focus off the grid before AutoOperation replaces the grid's data
                    // source.
                    this.panel1.Focus();
                    AutoOperation();
                    break;
                case "SysHelpButton":
                    // Help is reached by sending F1 to the form, so whatever handles F1 shows the
                    // help.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.gridInputAddRow.Row = 0;
                    Close();
                    break;
                case "PrintSetButton":
                    PrintSetButtonOperation();
                    break;
                case "PrintButton":
                    PrintButtonOperation();
                    break;
                case "PrintViewButton":
                    PrintViewButtonOperation();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Stops at once when DatasetFields is null. When the grid already has data rows, it asks
        /// for confirmation because the result replaces them, and answering No aborts before any
        /// server call. On success the grid is bound to a copy of the result's "Fields" table.
        /// </summary>
        private void AutoOperation()
        {
            if(DatasetFields == null) return;
            if(this.gridInputAddRow.AvailabilityDataRows != 0)
            {
                if(MessageWindow.Show("此操作将删除现存的字段信息,继续吗？", StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.No ) return; 
            }

            #region 查询条件数据集
            DataTable QueryCondition = new DataTable("QueryCondition");
            QueryCondition.Columns.Add("Name");
            QueryCondition.Columns.Add("Value");
            DataRow nrow;

            nrow = QueryCondition.NewRow();
            nrow["Name"] = "ReportModelCode";
            nrow["Value"] = ReportModelCode;
            QueryCondition.Rows.Add(nrow);
            nrow = QueryCondition.NewRow();
            nrow["Name"] = "ReportModelDatasetCode";
            nrow["Value"] = ReportModelDatasetCode;
            QueryCondition.Rows.Add(nrow);
            #endregion

            DataSet saveQueryCondition = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet("CR_DatasetFields_AutoOperation");
            saveQueryCondition.Tables.Add(QueryCondition);
            // A DataTable can belong to only one DataSet, so a copy is added. This leaves the
            // caller's DatasetFields untouched and out of the request.
            saveQueryCondition.Tables.Add(DatasetFields.Copy());
            
            DataSet OperationResult = new DataSet();
            if(StaticVariable.sZENLEREXWebService.Execute(saveQueryCondition, ref OperationResult))
            {
                //自动操作后的数据集一定包含名称为“Fields”的数据表;
                this.gridInputAddRow.GridDataSource = OperationResult.Tables["Fields"].Copy();
            }
            else
            {
                MessageWindow.Show(OperationResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region 打印操作
        /// <summary>
        /// The print helpers share the styles code so that setup, preview and print use the same
        /// layout settings. Preview and print also pass the grid as the content.
        /// </summary>
        private void PrintSetButtonOperation()
        {
            PrintSetupOperation(InputControlsStylesCode);
        }
        private void PrintViewButtonOperation()
        {
            PrintViewOperation(InputControlsStylesCode, this.gridInputAddRow);
        }

        private void PrintButtonOperation()
        {
            PrintOperation(InputControlsStylesCode, this.gridInputAddRow);
        }
        #endregion

 
        #region GridInput事件
        /// <summary>
        /// Raised when an edited row is left. If SaveRow fails, the move is cancelled and the
        /// cursor goes back to the failed row. Only the update path sets ErrorCode, and code "206"
        /// also moves the cursor to the OperationState column. Clearing the code keeps a later
        /// failure from being sent to that column.
        /// </summary>
        private void gridInputAddRow_RowEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
        {
            if(!SaveRow(e.Row))
            {
                e.Cancel = true;
                this.gridInputAddRow.Row = e.Row;
                if(ErrorCode == "206")
                {
                    this.gridInputAddRow.Col = this.gridInputAddRow.Cols["OperationState"].Index;
                    ErrorCode = "";
                }
            }
        }

        #endregion

        #region 保存数据
        //==============================================================
        private bool SaveRow(int CurrentRow)
        {
            // A null ID cell means the row was never stored. The insert request carries the report
            // and dataset conditions plus the row's data, while the update request carries only
            // the row data, which already includes its ID.
            if(this.gridInputAddRow[CurrentRow, OperationColumnID] == null)
            {
                #region 查询条件、写入数据集
                DataTable QueryCondition = new DataTable("QueryCondition");
                QueryCondition.Columns.Add("Name");
                QueryCondition.Columns.Add("Value");
                DataRow nrow;
                nrow = QueryCondition.NewRow();
                nrow["Name"] = "ReportModelCode";
                nrow["Value"] = ReportModelCode;
                QueryCondition.Rows.Add(nrow);
                nrow = QueryCondition.NewRow();
                nrow["Name"] = "ReportModelDatasetCode";
                nrow["Value"] = ReportModelDatasetCode;
                QueryCondition.Rows.Add(nrow);
                #endregion

                DataSet saveQueryCondition = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet(ServerInsertOperationObjectCode);
                saveQueryCondition.Tables.Add(QueryCondition);
                saveQueryCondition.Tables.Add(this.gridInputAddRow.GetGridRowData(CurrentRow));

                DataSet OperationResult = new DataSet();
				
                if(StaticVariable.sZENLEREXWebService.Execute(saveQueryCondition, ref OperationResult))
                {
                    // Writes the new ID from the result's "CurrentID" table back into the grid.
                    // The next save of this row then takes the update path instead of inserting a
                    // duplicate.
                    this.gridInputAddRow[CurrentRow,this.OperationColumnID] = OperationResult.Tables["CurrentID"].Rows[0]["Value"].ToString();
                    return true;
                }
                else
                {
                    MessageWindow.Show(OperationResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // The insert failure path shows the message but leaves ErrorCode as it was.
                    return false;
                }
            }
            else
            {
                DataSet saveQueryCondition = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet(ServerUpdateOperationObjectCode);
                saveQueryCondition.Tables.Add(this.gridInputAddRow.GetGridRowData(CurrentRow));

                DataSet OperationResult = new DataSet();
                if(StaticVariable.sZENLEREXWebService.Execute(saveQueryCondition, ref OperationResult))
                {
                    return true;
                }
                else
                {
                    MessageWindow.Show(OperationResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Keeps the server's error code for gridInputAddRow_RowEditChange, which
                    // checks it right after this returns false.
                    ErrorCode = OperationResult.Tables["Exception"].Rows[0]["Code"].ToString().Trim();
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns when the grid holds only fixed rows or the current row is the last fixed row.
        /// For example, with Rows.Fixed = 1 and the cursor on header row 0, nothing happens.
        /// </summary>
        private void DeleteRowOperation()
        {
            if(this.gridInputAddRow.Rows.Count == this.gridInputAddRow.Rows.Fixed || this.gridInputAddRow.Row == this.gridInputAddRow.Rows.Fixed - 1) return;
            // A row with no ID was never stored, so it is removed from the grid only, with no
            // server call.
            if(this.gridInputAddRow[this.gridInputAddRow.Row, OperationColumnID] == null)
                this.gridInputAddRow.DelRow(this.gridInputAddRow.Row);
            else
            {

                DataSet saveQueryCondition = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet(ServerDelOperationObjectCode);
                #region 查询条件数据集
                DataTable QueryCondition = new DataTable("QueryCondition");
                QueryCondition.Columns.Add("Name");
                QueryCondition.Columns.Add("Value");
                DataRow nrow;
                nrow = QueryCondition.NewRow();
                // The condition is named after the ID column ("AutoID" after Load) and carries the
                // current row's ID value.
                nrow["Name"] = OperationColumnID;
                nrow["Value"] = this.gridInputAddRow[this.gridInputAddRow.Row, OperationColumnID];
                QueryCondition.Rows.Add(nrow);
                #endregion

                saveQueryCondition.Tables.Add(QueryCondition);

                DataSet OperationResult = new DataSet();
                if(StaticVariable.sZENLEREXWebService.Execute(saveQueryCondition, ref OperationResult))
                {
                    // The grid row is removed only after the server delete succeeds, so a failed
                    // delete leaves the row visible and still stored.
                    this.gridInputAddRow.DelRow(this.gridInputAddRow.Row);
                }
                else
                {
                    MessageWindow.Show(OperationResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
