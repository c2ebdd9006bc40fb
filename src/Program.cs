using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.Client.CR;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client
{
    public class Program
    {
        /// <summary>
        /// 参数：报表模型编码 数据集编码 数据集名称 [数据集文件（DataSet XML，首个表的列即数据集字段）]
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENLEREX.xml"), args));
        }

        public static CR_DatasetFields Start(string dataFile, string[] args)
        {
            StaticVariable.sZENLEREXWebService = new ZENLEREX.WebService.ZENLEREXWebService(dataFile);
            CR_DatasetFields form = new CR_DatasetFields();
            form.ReportModelCode = args[0];
            form.ReportModelDatasetCode = args[1];
            form.ReportModelDatasetName = args[2];
            if(args.Length > 3)
            {
                DataSet dataset = new DataSet();
                dataset.ReadXml(args[3]);
                form.DatasetFields = dataset.Tables[0];
            }
            return form;
        }
    }
}
