using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client;
using ZENLEREX.Client.CR;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Tests
{
    /// <summary>
    /// 数据集字段界面的各项操作：界面按 Program 的方式连接，服务器替身使用临时数据文件。
    /// </summary>
    public class CR_DatasetFieldsTests : IDisposable
    {
        private string DataFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private CR_DatasetFields Form;
        private GridInput Grid;
        private int Answered = 0;
        // cups-pdf 把打印输出写在这里
        private string Pdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        private Timer Answering = new Timer();
        private Action<System.Windows.Forms.Form> Answerer;

        public CR_DatasetFieldsTests()
        {
            Answering.Interval = 50;
            Answering.Tick += delegate
            {
                System.Windows.Forms.Form modal = Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Modal);
                if(modal == null) return;
                Answered++;
                Answerer(modal);
            };
        }

        public void Dispose()
        {
            Answering.Dispose();
            Form.Dispose();
            File.Delete(DataFile);
        }

        #region 辅助
        // 服务器上已有的字段：数据集 DS01 的 F1..Fcount
        private void Seed(int count)
        {
            string records = "";
            for(int i = 1; i <= count; i++)
                records += "<CR_DatasetFields><AutoID>" + i + "</AutoID><ReportModelCode>RM01</ReportModelCode><ReportModelDatasetCode>DS01</ReportModelDatasetCode><FieldCode>F" + i + "</FieldCode><OperationState>0</OperationState></CR_DatasetFields>";
            File.WriteAllText(DataFile, "<ZENLEREX>" + records + "</ZENLEREX>");
        }

        private void Open(params string[] more)
        {
            if(Form != null) Form.Dispose();
            Form = Program.Start(DataFile, new string[] { "RM01", "DS01", "订单" }.Concat(more).ToArray());
            Form.Show();
            Application.DoEvents();
            Grid = (GridInput)Form.Controls.Find("gridInputAddRow", true)[0];
        }

        private string[] Pdfs()
        {
            return Directory.Exists(Pdf) ? Directory.GetFiles(Pdf) : new string[0];
        }

        private string Saved()
        {
            return File.Exists(DataFile) ? string.Concat(File.ReadAllLines(DataFile).Select(l => l.Trim())) : "";
        }

        // 用户在单元格中输入
        private void Type(int row, string col, string text)
        {
            Grid.Row = row;
            Grid.Col = Grid.Cols[col].Index;
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = text;
        }

        private void Click(string tag)
        {
            ToolBarButton button = Form.toolBarBase.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == tag);
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form.toolBarBase, new object[] { new ToolBarButtonClickEventArgs(button) });
        }

        // 此后出现的每个模态窗口都交给 answer
        private void Answer(Action<System.Windows.Forms.Form> answer)
        {
            Answerer = answer;
            Answering.Start();
        }
        #endregion

        [Fact]
        public void Open_ListsTheDatasetFieldsLaidOutByStyle()
        {
            Seed(2);
            Open();
            Assert.EndsWith("->[数据集编码：DS01,数据集名称：订单]", Form.Text);
            Assert.Equal("字段编码", Grid.Cols["FieldCode"].Caption);
            Assert.False(Grid.Cols["AutoID"].Visible);
            Assert.Equal(new object[] { "F1", "F2", null }, new object[] { Grid[1, "FieldCode"], Grid[2, "FieldCode"], Grid[3, "FieldCode"] });
            Assert.Equal(1 + 8, Grid.Rows.Count);
            // 代码填入的值不是编辑：离开这些行不保存
            Grid.Row = 2;
            Grid.Row = 3;
            Assert.Equal(2, Grid.AvailabilityDataRows);
            Assert.DoesNotContain("<AutoID>3", Saved());
        }

        [Fact]
        public void Add_SavesTheRowWhenTheCursorLeavesIt()
        {
            Seed(7);
            Open();
            Type(8, "FieldCode", "NEW");
            Grid.Row = 1;
            Assert.Equal(1 + 9, Grid.Rows.Count);
            Assert.Equal("8", Grid[8, "AutoID"]);
            // 未编辑的行离开时不保存
            Grid.Row = 9;
            Grid.Row = 1;
            Assert.DoesNotContain("<AutoID>9", Saved());
            Assert.Contains("<AutoID>8</AutoID><ReportModelCode>RM01</ReportModelCode><ReportModelDatasetCode>DS01</ReportModelDatasetCode><FieldCode>NEW</FieldCode>", Saved());
        }

        [Fact]
        public void Edit_UpdatesTheRecord_AndAWrongStateKeepsTheCursorOnIt()
        {
            Seed(2);
            Open();
            Type(1, "FieldName", "名称");
            Grid.Row = 2;
            Assert.Contains("<FieldCode>F1</FieldCode><FieldName>名称</FieldName>", Saved());

            Answer(f => ((Button)f.AcceptButton).PerformClick());
            Type(2, "OperationState", "9");
            Grid.Row = 3;
            Assert.Equal(1, Answered);
            Assert.Equal(2, Grid.Row);
            Assert.Equal(Grid.Cols["OperationState"].Index, Grid.Col);
            Assert.DoesNotContain("<OperationState>9", Saved());
        }

        [Fact]
        public void Delete_RemovesSavedRecordsFromTheServer_AndUnsavedRowsFromTheGrid()
        {
            Seed(7);
            Open();
            Grid.Row = 1;
            Click("DelButton");
            Assert.Equal("F2", Grid[1, "FieldCode"]);
            Assert.DoesNotContain("<FieldCode>F1", Saved());

            Type(7, "FieldCode", "UNSAVED");
            Click("DelButton");
            Assert.Equal(6, Grid.AvailabilityDataRows);
            Assert.DoesNotContain("UNSAVED", Saved());

            // 删去唯一的空行后补回一个
            Grid.Row = 7;
            Click("DelButton");
            Assert.Equal(1 + 7, Grid.Rows.Count);
            Assert.Null(Grid[7, "FieldCode"]);
        }

        [Fact]
        public void Auto_ReplacesTheFieldsWithTheDatasetColumns_OnlyWhenThereIsADataset()
        {
            Seed(1);
            Open();
            Click("AutoButton");
            Assert.Equal("F1", Grid[1, "FieldCode"]);

            string dataset = Path.GetTempFileName();
            File.WriteAllText(dataset, "<Orders><Order><OrderNo>1</OrderNo><Customer>A</Customer></Order></Orders>");
            Open(dataset);
            Answer(f => ((Button)f.CancelButton).PerformClick());
            Click("AutoButton");
            Assert.Equal("F1", Grid[1, "FieldCode"]);
            Answer(f => ((Button)f.AcceptButton).PerformClick());
            Click("AutoButton");
            Assert.Equal(new object[] { "OrderNo", "Customer", "String" }, new object[] { Grid[1, "FieldCode"], Grid[2, "FieldCode"], Grid[1, "FieldType"] });
            Assert.Equal(2, Grid.AvailabilityDataRows);
            Assert.DoesNotContain("<FieldCode>F1", Saved());
            Assert.Contains("<FieldCode>Customer</FieldCode>", Saved());
        }

        [Fact]
        public void PrintPreview_ShowsTheRowsOnAsManyPagesAsTheyNeed()
        {
            Seed(100);
            Open();
            PrintDocument document = null;
            Answer(f => { document = ((PrintPreviewDialog)f).Document; f.Close(); });
            Click("PrintViewButton");
            PreviewPrintController pages = new PreviewPrintController();
            document.PrintController = pages;
            document.Print();
            Assert.InRange(pages.GetPreviewPageInfo().Length, 2, 4);
        }

        [Fact]
        public void PrintSetupAndPrint_SendTheGridToThePrinter()
        {
            Seed(1);
            Open();
            string[] printed = Pdfs();
            Answer(f => { if(f is PrintPreviewDialog) f.Close(); else ((Button)f.AcceptButton).PerformClick(); });
            Click("PrintSetButton");
            Click("PrintViewButton");
            Click("PrintButton");
            Assert.Equal(3, Answered);
            string text = "";
            for(int i = 0; i < 300 && !text.Contains("F1"); i++)
            {
                System.Threading.Thread.Sleep(100);
                foreach(string pdf in Pdfs().Except(printed))
                {
                    Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-enc UTF-8 " + pdf + " -") { RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8, UseShellExecute = false });
                    text = pdftotext.StandardOutput.ReadToEnd();
                }
            }
            Assert.Contains("字段编码", text);
            Assert.Contains("F1", text);
        }

        [Fact]
        public void Help_F1OpensTheScreensHelpPage()
        {
            string given = Path.GetTempFileName(), viewer = given + ".sh";
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + given + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            Open();
            // 界面在程序的消息循环中运行（同 Program.Main）：在编辑中的单元格里按 F1，帮助页打开后关闭界面
            int ticks = 0;
            Timer keys = new Timer();
            keys.Interval = 50;
            keys.Tick += delegate
            {
                if(++ticks == 1)
                {
                    Type(1, "FieldCode", "X");
                    Process.Start("xdotool", "key F1").WaitForExit();
                }
                else if(ticks > 100 || new FileInfo(given).Length > 0)
                {
                    keys.Stop();
                    Form.Close();
                }
            };
            keys.Start();
            Application.Run(Form);
            Assert.EndsWith("Help/CR_DatasetFields.htm\n", File.ReadAllText(given));
            Assert.True(File.Exists(File.ReadAllText(given).Trim()));
        }

        [Fact]
        public void Exit_SavesTheRowBeingEditedAndCloses()
        {
            Open();
            Type(1, "FieldCode", "LAST");
            Click("ExitButton");
            Assert.Contains("<FieldCode>LAST</FieldCode>", Saved());
            Assert.True(Form.IsDisposed);
        }
    }
}
