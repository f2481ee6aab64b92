// Stand-in for the maker's Alvorio.KF11b library, which can't be had: only the member that
// Alvorio.XSDHelper calls.
using System;
using System.IO;

namespace Alvorio.KF11b.Bizlogic.Util
{
    public class Log
    {
        static readonly object fileLock = new object();

        /// <summary>
        /// 把文本和时间追加到程序目录下Log文件夹中当天的日志文件
        /// </summary>
        public static void Write2LogFiles(string text)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            DateTime now = DateTime.Now;
            lock (fileLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, now.ToString("yyyyMMdd") + ".log"),
                    now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
        }
    }
}
