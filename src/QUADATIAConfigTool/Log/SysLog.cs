using System;
using QUADATIA;

namespace QUADATIAConfigTool.Log
{
    /// <summary>
    /// 配置工具的系统日志：异常写入程序目录下的Log\SysLog.txt。
    /// </summary>
    public static class SysLog
    {
        public static void Exception(Exception ex)
        {
            QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + @"Log\SysLog.txt",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
        }
    }
}
