// 替身：ZENLEREX 应用服务器的 Web 服务在此无法获得，这是它的进程内最小可用替代。
// 与其 Execute 调用方式相同；记录保存在启动时指定的 XML 文件中；实现数据集字段界面所需的五个操作。
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace ZENLEREX.WebService
{
    public class ZENLEREXWebService
    {
        private class Refusal : Exception
        {
            public string Code;
            public Refusal(string code, string message) : base(message) { Code = code; }
        }

        private string _DataFile;
        private DataTable _Fields;

        public ZENLEREXWebService(string dataFile)
        {
            _DataFile = dataFile;
            _Fields = new DataSet("ZENLEREX").Tables.Add("CR_DatasetFields");
            foreach(string name in new string[] { "AutoID", "ReportModelCode", "ReportModelDatasetCode", "FieldCode", "FieldName", "FieldType", "OperationState" })
                _Fields.Columns.Add(name);
            if(File.Exists(dataFile))
                _Fields.DataSet.ReadXml(dataFile);
        }

        // 输入的第一个表名为操作对象代码；true 时结果表在 output 中，false 时 output 含 Exception 表（Code、Message）
        public bool Execute(DataSet input, ref DataSet output)
        {
            output = new DataSet();
            DataTable condition = input.Tables["QueryCondition"];
            DataTable data = input.Tables[input.Tables.Count - 1];
            try
            {
                switch(input.Tables[0].TableName)
                {
                    case "CR_DatasetFields_QueryAll":
                        output.Tables.Add(Result("BaseSetDataTable", DatasetRows(condition)));
                        return true;
                    case "CR_DatasetFields_Insert":
                        DataRow record = _Fields.NewRow();
                        record["AutoID"] = NewID();
                        record["ReportModelCode"] = Value(condition, "ReportModelCode");
                        record["ReportModelDatasetCode"] = Value(condition, "ReportModelDatasetCode");
                        Assign(record, data.Rows[0]);
                        _Fields.Rows.Add(record);
                        output.Tables.Add("CurrentID").Columns.Add("Value");
                        output.Tables["CurrentID"].Rows.Add(record["AutoID"]);
                        break;
                    case "CR_DatasetFields_Update":
                        Assign(Find(data.Rows[0]["AutoID"]), data.Rows[0]);
                        break;
                    case "CR_DatasetFields_Delete":
                        _Fields.Rows.Remove(Find(Value(condition, "AutoID")));
                        break;
                    case "CR_DatasetFields_AutoOperation":
                        foreach(DataRow old in DatasetRows(condition))
                            _Fields.Rows.Remove(old);
                        foreach(DataColumn column in data.Columns)
                            _Fields.Rows.Add(NewID(), Value(condition, "ReportModelCode"), Value(condition, "ReportModelDatasetCode"), column.ColumnName, column.Caption, column.DataType.Name, "0");
                        output.Tables.Add(Result("Fields", DatasetRows(condition)));
                        break;
                    default:
                        throw new Refusal("100", "未知的操作：" + input.Tables[0].TableName);
                }
                _Fields.DataSet.WriteXml(_DataFile);
                return true;
            }
            catch(Refusal e)
            {
                DataTable exception = output.Tables.Add("Exception");
                exception.Columns.Add("Code");
                exception.Columns.Add("Message");
                exception.Rows.Add(e.Code, e.Message);
                return false;
            }
        }

        private static string Value(DataTable condition, string name)
        {
            foreach(DataRow row in condition.Rows)
                if(row["Name"].ToString() == name)
                    return row["Value"].ToString();
            return "";
        }

        private ArrayList DatasetRows(DataTable condition)
        {
            ArrayList rows = new ArrayList();
            string model = Value(condition, "ReportModelCode"), dataset = Value(condition, "ReportModelDatasetCode");
            foreach(DataRow row in _Fields.Rows)
                if(row["ReportModelCode"].ToString() == model && row["ReportModelDatasetCode"].ToString() == dataset)
                    rows.Add(row);
            return rows;
        }

        private DataTable Result(string name, ArrayList rows)
        {
            DataTable result = _Fields.Clone();
            result.TableName = name;
            foreach(DataRow row in rows)
                result.ImportRow(row);
            return result;
        }

        private string NewID()
        {
            int id = 0;
            foreach(DataRow row in _Fields.Rows)
                id = Math.Max(id, int.Parse(row["AutoID"].ToString()));
            return (id + 1).ToString();
        }

        private DataRow Find(object autoID)
        {
            foreach(DataRow row in _Fields.Rows)
                if(row["AutoID"].ToString() == autoID.ToString())
                    return row;
            throw new Refusal("205", "记录不存在：" + autoID);
        }

        // 取网格行中与记录同名的字段值（AutoID 除外）
        private static void Assign(DataRow record, DataRow gridRow)
        {
            string state = gridRow.Table.Columns.Contains("OperationState") ? gridRow["OperationState"].ToString() : "";
            if(state != "" && state != "0" && state != "1")
                throw new Refusal("206", "状态只能是 0 或 1");
            foreach(DataColumn column in gridRow.Table.Columns)
                if(column.ColumnName != "AutoID" && record.Table.Columns.Contains(column.ColumnName))
                    record[column.ColumnName] = gridRow[column];
            if(state == "")
                record["OperationState"] = "0";
        }
    }
}
