// Stand-in for the outside BFLogFactory logging library: a named log writer that appends
// time, level and text to logs/<name>.log under the working directory.
using System;
using System.IO;

namespace BFLogFactory
{
    public class LogWriter
    {
        private static readonly object m_lock = new object();
        private readonly string m_file;

        public LogWriter(string name)
        {
            m_file = Path.Combine(Environment.CurrentDirectory, "logs", name + ".log");
        }

        public void Debug(params string[] text) => Write("DEBUG", text);

        public void Info(params string[] text) => Write("INFO", text);

        public void Error(params string[] text) => Write("ERROR", text);

        private void Write(string level, string[] text)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {string.Join(" ", text)}{Environment.NewLine}";
            lock (m_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_file));
                File.AppendAllText(m_file, line);
            }
        }
    }
}
