/*
 * Every public method funnels into Log, which prefixes a level and, when one is given, a LogCode.
 * Log then rolls the file when it has grown too large and appends one timestamped line.
 */
using System;
using System.IO;

namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Writes addin.log in the app data folder, rolled to addin.log.0 past 1 MB. Logging failures
    /// are swallowed so they can never break the caller.
    /// </summary>
    public static class Logger
    {
        public static void LogError(string logMessage)
        {
            Log("ERROR", logMessage);
        }

        public static void LogError(LogCode code, string logMessage)
        {
            // An enum concatenates by name, for example "IOError: disk full".
            Log("ERROR", code + ": " + logMessage);
        }

        public static void LogDebug(string logMessage)
        {
            Log("DEBUG", logMessage);
        }

        public static void LogDebug(LogCode code, string logMessage)
        {
            Log("DEBUG", code + ": " + logMessage);
        }

        public static string getLogPath()
        {
            return Path.Combine(Utility.GetAppDataFolder(), "addin.log");
        }

        private static void Log(string type, string logMessage)
        {
            try
            {
                string fileloc = getLogPath();
                // The file rolls only when it exceeds 1,048,576 bytes, so a file of 1,048,577
                // bytes rolls and one of exactly 1 MB does not. Overwriting addin.log.0 keeps just
                // one older file.
                if (File.Exists(fileloc) && new FileInfo(fileloc).Length / (1024f * 1024f) > 1)
                {
                    File.Copy(fileloc, fileloc + ".0", true);
                    File.Delete(fileloc);
                }
                using (StreamWriter w = new StreamWriter(fileloc, true))
                {
                    // Writes lines such as "14:03:07.125: - ERROR --> message"; the line carries
                    // no date.
                    w.WriteLine("{0:HH:mm:ss.fff}: - {1} --> {2}", DateTime.Now, type, logMessage);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
