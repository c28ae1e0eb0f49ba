/*
 * Appends timestamped ERROR and DEBUG lines to addin.log, in a data folder under the user's
 * roaming application data. Every exception is swallowed, so a logging failure never reaches the
 * caller.
 */
using System;
using System.IO;

namespace ZENLANIX.Office.Common
{
    public static class Logger
    {
        public static void LogError(string logMessage)
        {
            Log("ERROR", logMessage);
        }

        public static void LogDebug(string logMessage)
        {
            Log("DEBUG", logMessage);
        }

        private static void Log(string type, string logMessage)
        {
            try
            {
                string logdir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Utility.APPFOLDERNAME, "data");
                if (!Directory.Exists(logdir))
                {
                    Directory.CreateDirectory(logdir);
                }
                String fileloc = String.Format(logdir + "\\addin.log", DateTime.Now);
                bool archive = false;
                if (File.Exists(fileloc))
                {
                    archive = true;
                }
                // Once the log exceeds 1 MB it is copied over addin.log.0 and then deleted, so
                // only one older file is kept and any earlier archive is overwritten.
                if (archive)
                {
                    float sizeM = (new FileInfo(fileloc).Length / (1024f * 1024f));
                    if (sizeM > 1)
                    {
                        File.Copy(fileloc, fileloc + ".0", true);
                        File.Delete(fileloc);
                    }
                }
                using (StreamWriter w = new StreamWriter(fileloc, true))
                {
                    Log(type, logMessage, w);
                }

            }
            catch (Exception)
            {
            }
        }

        private static void Log(string type, string logMessage, TextWriter w)
        {

            // Each line holds only the time of day, for example "14:03:07.125: - ERROR -->
            // message", with no date.
            w.WriteLine("{0:HH:mm:ss.fff}: - {1} --> {2}", DateTime.Now,
                type,
                logMessage);


        }
    }
}
