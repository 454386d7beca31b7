/*
 * Appends one line per call to error.log in the application base directory: the timestamp, then
 * [where], then the text. A lock serialises writers within the process, and on an IOException the
 * line is dropped without any report.
 */
using System;
using System.IO;

namespace WpfApp.Log
{
    /// <summary>
    /// 错误日志：追加到程序目录下的 error.log
    /// </summary>
    public static class PLogs
    {
        private static readonly object locker = new object();

        public static void Error(string where, string text)
        {
            try
            {
                lock (locker)
                {
                    File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + where + "] " + text + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
