// Stand-in for the maker's BkLogger library, which no package registry serves:
// the same Logger.Instance with Debug/Info/Warn/Error, writing timestamped lines
// with their level to Log\yyyyMMdd.log under the working folder.
using System;
using System.IO;

namespace BkLogger
{
    public class Logger
    {
        static readonly Logger instance = new Logger();
        readonly object writeLock = new object();

        public static Logger Instance { get { return instance; } }

        Logger()
        {
        }

        public void Debug(string msg) { Write("DEBUG", msg); }
        public void Info(string msg) { Write("INFO", msg); }
        public void Warn(string msg) { Write("WARN", msg); }
        public void Error(string msg) { Write("ERROR", msg); }

        void Write(string level, string msg)
        {
            DateTime now = DateTime.Now;
            string dir = Path.Combine(Environment.CurrentDirectory, "Log");
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", now, level, msg, Environment.NewLine);
            lock (writeLock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, now.ToString("yyyyMMdd") + ".log"), line);
            }
        }
    }
}
