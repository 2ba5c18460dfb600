/*
 * Appends each message to SysLog.txt in the program's base directory as one line prefixed with the
 * local time to the second; one shared lock keeps writers in this process from interleaving.
 */
using System;
using System.IO;

namespace ZK.Utils
{
    /// <summary>
    /// The program's log: SysLog.txt beside the program.
    /// </summary>
    public static class SysLogServer
    {
        private static readonly object logLock = new object();

        public static void WriteLog(string msg)
        {
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(AppContext.BaseDirectory, "SysLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
            }
        }
    }
}
