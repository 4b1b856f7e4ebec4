using System;

namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Writes error messages to a log file, in the directory that KIMTools.GetLogFileDirByOSVersion gives.
    /// </summary>
    public class LogMessages
    {
        private static object sychObj = new Object();
        private string strFileName = string.Empty;

        public LogMessages(string strLogFileName)
        {
            strFileName = strLogFileName;
        }

        public void LogError(string strMessage, Exception error)
        {
            lock (sychObj)
            {
                CLogTextFile oLog = new CLogTextFile();
                string strDirectory = oLog.FileDirectory;
                KIMTools.GetLogFileDirByOSVersion(ref strDirectory);
                oLog.FileDirectory = strDirectory;
                oLog.FileName = strFileName;
                oLog.AccessMode = CLogTextFile.eOpenMode.Write;
                oLog.Open();
                oLog.WriteLine(DateTime.Now.ToString() + " " + strMessage + error.Message);
                oLog.Close();
            }
        }
    }
}
