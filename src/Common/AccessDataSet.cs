using System;
using System.Data;

namespace ZENLEREX.Win.Common
{
    public class AccessDataSet
    {
        /// <summary>
        /// 创建提交给 Server 端的数据集：其中唯一的表以 Server 端操作对象代码命名，供 Server 端分派。
        /// </summary>
        public DataSet CreatInDataSet(string OperationObjectCode)
        {
            DataSet InDataSet = new DataSet("InDataSet");
            InDataSet.Tables.Add(OperationObjectCode);
            return InDataSet;
        }
    }
}
