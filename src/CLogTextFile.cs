using System;
using System.IO;

namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// A text file that log lines are written to; Write mode appends, creating the file when it is missing.
    /// </summary>
    public class CLogTextFile
    {
        public enum eOpenMode
        {
            Write
        }

        private StreamWriter oWriter = null;

        /// <summary>
        /// Directory of the file, the application's base directory unless set.
        /// </summary>
        public string FileDirectory = AppDomain.CurrentDomain.BaseDirectory;
        public string FileName = string.Empty;
        public eOpenMode AccessMode = eOpenMode.Write;

        public void Open()
        {
            //--- open the file for appending
            oWriter = new StreamWriter(Path.Combine(FileDirectory, FileName), AccessMode == eOpenMode.Write);
        }

        public void WriteLine(string strLine)
        {
            oWriter.WriteLine(strLine);
        }

        public void Close()
        {
            if (oWriter != null)
            {
                oWriter.Close();
                oWriter = null;
            }
        }
    }
}
