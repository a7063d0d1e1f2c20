/*
 * Appends timestamped messages to a per-day log file in a Log folder beside the program, naming
 * the file by the current date.
 */
using System;
using System.IO;

namespace DSP.Common
{
    /// <summary>
    /// 日志帮助类：按日期写入程序目录下 Log\yyyy-MM-dd.log
    /// </summary>
    public class LogHelper
    {
        public static void WriteLog(string msg)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            try
            {
                Directory.CreateDirectory(dir);
            }
            catch (Exception)
            {
                // If the folder cannot be created, the message is dropped without raising an
                // error.
                return;
            }
            FileHelper.AppendText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                DateTime.Now.ToString("HH:mm:ss.fff") + " " + msg + Environment.NewLine);
        }
    }
}
