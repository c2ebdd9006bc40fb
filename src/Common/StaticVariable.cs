using System;

namespace ZENLEREX.Win.Common
{
    public class StaticVariable
    {
        /// <summary>
        /// 消息窗口标题
        /// </summary>
        public static string MessageBoxTitle = "ZENLEREX";

        /// <summary>
        /// Server 端 Web 服务，由程序启动时设置
        /// </summary>
        public static ZENLEREX.WebService.ZENLEREXWebService sZENLEREXWebService = null;
    }
}
