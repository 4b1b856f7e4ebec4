/*
 * Groups general helpers around three concerns: checking the environment (host reachability, SQL
 * Server processes, Windows services, a single running instance), editing or reading appSettings
 * entries in config files beside the application, and converting or validating database values and
 * strings. The #define makes the Debug calls in WriteTrace compile even in builds where DEBUG is
 * otherwise off. The only shared state is static: the debug-file flag, its lock and one trace
 * listener. The flag becomes true only when a KIMTools instance is constructed with
 * WriteDebugInfoFile set to "1", so WriteToDebugFile writes nothing until then. The enums carry
 * the numeric codes exchanged between the client and monitoring sides.
 */
#define DEBUG
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Xml;

namespace Symelor.Framework.Toolbox
{
    public class KIMTools
    {
        #region Members
        /// <summary>
        /// Only picks which process name the SQL checks search for; none matches neither switch
        /// case and leaves the name empty.
        /// </summary>
        [Serializable]
        public enum SQLServerType
        {
            SQLServer2000=0,
            SQLServer2005,
            none,
        }
        
        // First make sure that WinClient and MonitoringClient synch
        // with this list.
        [Serializable]
        public enum eClientType
        {
            /// <summary>
            /// Values run 0 to 6 in order, so inserting a member anywhere but the end renumbers the
            /// ones after it.
            /// </summary>
            WindowsClient=0,
            MUClient,
            WebClient,
            MonitoringClient,
            PMSClient,
            EncoderClient,
            none,
        }

        // First make sure that Monitoring synch with this list
        [Serializable]
        public enum eClientStatus
        {
            /// <summary>
            /// Implicit values: LoggedIn 0, LoggedOut 1, WaitingServiceResponse 2, NotAvailable 3,
            /// none 4.
            /// </summary>
            LoggedIn=0,
            LoggedOut,
            WaitingServiceResponse,
            NotAvailable,
            none,
        }

        //This enum is used on both The Monitoring Manager and in ObjInterface
        [Serializable]
        public enum eMonRetCodes 
        {
            /// <summary>
            /// Implicit numbering runs Success 0 through ClientNotRegistered 9 on this line, then
            /// TransNotRegistered 10 up to DeniedMaxLogins 15, so none is 13 and not the last
            /// value.
            /// </summary>
            Success=0, Failed, Registered, NotRegistered, Denied, ResourceIsProcessingRequest, NotReady, NoRequestMade, EncoderNotRegistered, ClientNotRegistered,
            TransNotRegistered, AdminNotRegistered, PMSNotRegistered, none, SessionTicketExpired, DeniedMaxLogins
        }

        [Serializable]
        public enum eObjStatus
        {
            /// <summary>
            /// Ready is 0 and each later member adds one, so none is 8, Starting 9 and
            /// ProcReqCardReadEncStarted 11.
            /// </summary>
            Ready = 0, LoggedIn, LoggedOut, ProcReq, TimedOut, Reseting, Faulty, Busy, none, Starting,ProcReqRemoveCard, ProcReqCardReadEncStarted
        }

        [Serializable]
        public enum eTransStatus
        {
            /// <summary>
            /// The first four are explicit and out of order; members after TransCompletedError
            /// continue from 3, so TransCanceled is 4, none is 6 and TransTimeout is 13.
            /// </summary>
            TransCreated = 2, TransPending = 1, TransCompletedSuccess = 0, TransCompletedError = 3,
            TransCanceled, TransAccessDenied, none, TransPendingRemoveCard, TransPendingCardReadEncStarted, TransCompletedError_InvalidCardType_Mini,
            TransCompletedError_InvalidCardType_1K, TransCompletedError_InvalidCardTypeClassicSecurity,
            TransCompletedError_InvalidCardTypeHighSecurity, TransTimeout
        }

        [Serializable]
        public enum eObjectType
        {
            PMSObject = 0, EncoderObject, WebClientObject, WinClientObject, none
        }

        /// <summary>
        /// The Enum values are: eWinAppType
        /// </summary>
        [Serializable]
        public enum eWinAppType
        {
            /// <summary>
            /// SystemSettings to NetworkHardwareSetup take 0 to 7, with none at 5; WinSuite is
            /// pinned at 18, leaving 8 to 17 unused.
            /// </summary>
            SystemSettings = 0, MonitoringManager, AccessOrganizer, UserPasswords, HotelConfigurator, none, DBManagement, NetworkHardwareSetup, WinSuite = 18
        }

        [Serializable]
        public enum eRFIDEncodingTypes
        {
            None = 0, Legacy = 1, Type1 = 2, Type2 = 3
        }

        [Serializable]
        public enum eSymelorProductLine
        {
            None = 0, Atlas = 1, Saflok = 2, Eplex = 3, Oracode = 4, MultiHousing = 5, eDATA = 6
        }
        #endregion

        #region Main Methods

        /// <summary>
        /// Static, so one instance's constructor enables debug-file output for the whole process;
        /// nothing resets it to false.
        /// </summary>
        private static bool bWriteDebugInfo = false;
        /// <summary>
        /// Lock object that serializes WriteToDebugFile so concurrent callers do not interleave
        /// their open, write and close steps on the same file.
        /// </summary>
        private static object sychObj = new Object();
        /// <summary>
        /// One listener shared by every WriteTrace call; it is added to Debug.Listeners at most
        /// once.
        /// </summary>
        private static TextWriterTraceListener oTraceListener = new TextWriterTraceListener();

        #endregion

        #region Constructors

        /// <summary>
        /// The setting is read again on each construction, and only the exact string "1" turns the
        /// flag on; a missing key, another value or a configuration error leaves the flag as it
        /// was.
        /// </summary>
        public KIMTools()
        {
            try
            {
                if (System.Configuration.ConfigurationManager.AppSettings["WriteDebugInfoFile"] != null)
                    if(System.Configuration.ConfigurationManager.AppSettings["WriteDebugInfoFile"] == "1")
                        bWriteDebugInfo = true;
            }
            catch
            {
                //just leave the debug in "false" state
            }
        }


        #endregion

        #region Main Methods
             
        public bool VerifyNetworkConnection(string val )
        {
            bool bVal = false;
            try
            {
                    if (val.ToUpper() == "127.0.0.1" || val.ToUpper() == "local".ToUpper() || val.ToUpper() == "(local)".ToUpper() || val.ToUpper()==".")
                        return true;

                    using (Ping pingCnt = new Ping())
                    {
                        PingReply pr = pingCnt.Send(val);
                        if (pr.Status == IPStatus.Success)
                            bVal = true;
                    }
            }
            catch (Exception error)
            {
                throw error;
            }
            return bVal;
        }
        /// <summary>
        /// This method checks to see if a certain instance of Sql Server is running on the given machine,
        /// by looking for a single sqlservr process there.
        /// </summary>
        /// <param name="SqlServerName">This is just the name of the machine, Only two servers are supported in the enum</param>
        /// <param name="SqlServerType">Specified in enum</param>
        /// <returns></returns>
        public bool IsSqlServerRunning(string SqlServerName, SQLServerType SqlServerType)
        {
            bool bRet = false;
            string strServerName = string.Empty;
            try
            {
                switch (SqlServerType)
                {
                    case SQLServerType.SQLServer2000:
                        strServerName = "sqlservr";
                        break;
                    case SQLServerType.SQLServer2005:
                        strServerName = "sqlservr";
                        break;
                }
                // For SQLServerType.none the name stays empty, which matches no process, so the
                // result is false.
                Process[] procs = Process.GetProcessesByName(strServerName, SqlServerName);
                if (procs.Length == 1)
                    bRet = true;
            }
            catch
            {
            }
            return bRet;
        }
        /// <summary>
        /// Same exactly-one-process rule as IsSqlServerRunning, but the agent's process name
        /// differs by version, so the enum value matters here.
        /// </summary>
        public bool IsSqlAgentRunning(string SqlServerName, SQLServerType SqlServerType)
        {
            bool bRet = false;
            string strServerName = string.Empty;
            try
            {
                switch (SqlServerType)
                {
                    case SQLServerType.SQLServer2000:
                        strServerName = "sqlagent";
                        break;
                    case SQLServerType.SQLServer2005:
                        strServerName = "sqlagent90";
                        break;
                }
                Process[] procs = Process.GetProcessesByName(strServerName, SqlServerName);
                if (procs.Length == 1)
                    bRet = true;
            }
            catch
            {
            }
            return bRet;
        }

    

        /// <summary>
        /// Works in two steps: scan the local machine's services for an exact, case-sensitive name
        /// match, then open a fresh controller for that name and read its current state. Any
        /// exception gives false.
        /// </summary>
        public bool IsServiceRunning(string serviceName)
        {
            bool bRet = false;
            ServiceController sc = null;
            try
            {
                ServiceController[] sers = ServiceController.GetServices(".");
                foreach (ServiceController ser in sers)
                {
                    if(ser.ServiceName==serviceName)
                    {
                        bRet=true;
                        break;
                    }
                }
                if (bRet)
                {
                    sc = new ServiceController();
                    sc.ServiceName = serviceName;
                    // Refresh makes Status reflect the service's current state instead of a cached
                    // value.
                    sc.Refresh();
                    // Only the Running state counts; StartPending, Paused and the other states all
                    // give false.
                    if(sc.Status.ToString()!="Running")
                        bRet=false;
                }
            }
            catch
            {
                bRet=false;
            }
            return bRet;
        }


        /// <summary>
        /// The list includes the current process, so a count of 1 means it is alone. Any process
        /// with the same name counts, even one started from a different path.
        /// </summary>
        public bool OnlyOneInstance()
        {
            Process CurrentProcess = Process.GetCurrentProcess();
            Process[] AllProcesses = Process.GetProcessesByName(CurrentProcess.ProcessName);
            bool bRet=true;
            if (AllProcesses.Length > 1)
                bRet=false;
            return bRet;
        }

        /// <summary>
        /// Copies references to the command's parameters in collection order; the parameters stay
        /// in the command's collection, and an empty collection gives an empty array.
        /// </summary>
        public SqlParameter[] LoadSqlParameters(SqlCommand sqlCmd)
        {
            int nCount = sqlCmd.Parameters.Count;
            SqlParameter[] AParam = new SqlParameter[nCount];
            for (int i = 0; i < nCount; i++)
                AParam[i] = sqlCmd.Parameters[i];
            return AParam;
        }

        /// <summary>
        /// Linear, case-sensitive search comparing val with each cell's ToString; an empty table
        /// gives false, and a DBNull cell renders as an empty string, so val "" matches it.
        /// </summary>
        public bool ValidateText(string val, DataTable dt, string col)
        {
            bool bVal = false;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (val == dt.Rows[i][col].ToString())
                {
                    bVal = true;
                    break;
                }
            }
            return bVal;
        }


        /// <summary>
        /// Same exact, case-sensitive comparison as the DataTable overload, over each element's
        /// ToString.
        /// </summary>
        public bool ValidateText(string val, ArrayList arrayVal)
        {
            bool bRetVal = false;
            for (int i = 0; i < arrayVal.Count; i++ )
            {
                if (val == arrayVal[i].ToString())
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal: it's becomes
        /// it''s.
        /// </summary>
        public string FormatStringForSQL(string strToFormat)
        {
            return strToFormat.Replace("'", "''");
        }


        /// <summary>
        /// The path is resolved against the application's base directory. The first appSettings
        /// element anywhere in the file is used; the matching add element has its value replaced,
        /// or a new add element is appended. The file is saved in place, and true means the save
        /// completed. Any failure (missing file, no appSettings element) is swallowed and returns
        /// false.
        /// </summary>
        public bool WriteAppSettingsInConfigFile(string configFile, string key, string value)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the file does not fetch external resources such as
            // referenced DTDs.
            doc.XmlResolver = null;
            bool bRet = false;
            try
            {
                string xmlFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);
                
                //--- open the file
                doc.Load(xmlFile);

                //--- select node
                XmlNode node = doc.SelectSingleNode("//appSettings");

               
                // The quote style is chosen so the key can be embedded in the XPath: it's yields
                // add[@key="it's"], other keys use single quotes. A key containing both quote
                // kinds makes invalid XPath, which throws and returns false; a null key formats as
                // an empty string and targets key="".
                XmlElement ele = (XmlElement)node.SelectSingleNode(string.Format(key != null && key.Contains("'") ? "add[@key=\"{0}\"]" : "add[@key='{0}']", key));
                if (ele != null)
                {
                    ele.SetAttribute("value", value);
                }
                else
                {
                    //--- create node
                    ele = doc.CreateElement("add");
                    ele.SetAttribute("key", key);
                    ele.SetAttribute("value", value);
                    node.AppendChild(ele);
                }

                //--- save it
                doc.Save(xmlFile);
                bRet = true;
            }
            catch 
            {
            }
            return bRet;
        }
        /// <summary>
        /// Uses the same lookup as WriteAppSettingsInConfigFile; a key that is not present still
        /// saves the file unchanged and returns true.
        /// </summary>
        public bool DeleteAppSettingsInConfigFile(string configFile, string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            bool bRet = false;
            try
            {
                string xmlFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);

                //--- open the file
                doc.Load(xmlFile);

                //--- select node
                XmlNode node = doc.SelectSingleNode("//appSettings");


                XmlElement ele = (XmlElement)node.SelectSingleNode(string.Format(key != null && key.Contains("'") ? "add[@key=\"{0}\"]" : "add[@key='{0}']", key));
                if (ele != null)
                {
                    node.RemoveChild(ele);
                }

                //--- save it
                doc.Save(xmlFile);
                bRet = true;
            }
            catch
            {
            }
            return bRet;
        }

        /// <summary>
        /// Returns an empty string for a null or empty key, a missing key or any error, so callers
        /// cannot tell a missing key from one whose value is empty.
        /// </summary>
        public string GetKeyValueFromConfigFile(string configFile, string key)
        {
            string value= string.Empty;
            try
            {
                if (string.IsNullOrEmpty(key))
                    return value;
                System.Configuration.ExeConfigurationFileMap map = new System.Configuration.ExeConfigurationFileMap();
                map.ExeConfigFilename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);

                //--- read the key from that file, not from the application's own settings
                System.Configuration.KeyValueConfigurationElement objValue = null;
                objValue = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings[key];
                if (objValue != null)
                    value = objValue.Value;
            }
            catch
            {
                value = string.Empty;
            }
            return value;
        }

        /// <summary>
        /// Reads the running application's own config, not a file by name; a key whose value is
        /// empty is reported as not existing.
        /// </summary>
        public bool IsAppSettingsKeyExists(string strKey)
        {
            NameValueCollection appSettings = System.Configuration.ConfigurationManager.AppSettings;
            return (!string.IsNullOrEmpty(appSettings[strKey]));
        }
        
        /// <summary>
        /// Same result as string.IsNullOrEmpty: true for null or a zero-length string.
        /// </summary>
        public static bool IsStringNullOrEmpty(string stringToCheck)
        {
            bool isNull = true;
            if (stringToCheck != null && stringToCheck.Length > 0)
            {
                isNull = false;
            }
            return isNull;
        }

        /// <summary>
        /// Last value of an arithmetic sequence: start 101, inc 2, nbDoors 5 gives 101 + 4 * 2 =
        /// 109. nbDoors 0 gives start - inc, and a large product wraps silently.
        /// </summary>
        public static int GetEndOfRange(int start, int inc, int nbDoors)
        {
            return (start + (nbDoors - 1) * inc);
        }

        /// <summary>
        /// Strips the characters Windows does not allow in file names: a:b/c?.txt becomes abc.txt.
        /// Each IndexOf only skips a Replace that would change nothing, and a null name throws.
        /// </summary>
        public static string ClearStringForFileSystem(string fileName)
        {
            if (fileName.IndexOf("\\") != -1)
                fileName = fileName.Replace("\\", "");
            if (fileName.IndexOf("/") != -1)
                fileName = fileName.Replace("/", "");
            if (fileName.IndexOf(":") != -1)
                fileName = fileName.Replace(":", "");
            if (fileName.IndexOf("*") != -1)
                fileName = fileName.Replace("*", "");
            if (fileName.IndexOf("?") != -1)
                fileName = fileName.Replace("?", "");
            if (fileName.IndexOf("\"") != -1)
                fileName = fileName.Replace("\"", "");
            if (fileName.IndexOf("<") != -1)
                fileName = fileName.Replace("<", "");
            if (fileName.IndexOf(">") != -1)
                fileName = fileName.Replace(">", "");
            if (fileName.IndexOf("|") != -1)
                fileName = fileName.Replace("|", "");

            return fileName;
        }


        /// <summary>
        /// Make sure the columnName are all contains numbers only
        /// </summary>
        /// <param name="currentTable"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static int GetMaxFromTableColumn(DataTable currentTable, string columnName)
        {
            int maxVal = 0;
            if (currentTable != null && !IsStringNullOrEmpty(columnName))
            {
                foreach (DataRow row in currentTable.Rows)
                {
                    try
                    {
                        int val = Convert.ToInt32(row[columnName]);
                        if (val > maxVal)
                            maxVal = val;
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return maxVal;
        }

        /// <summary>
        /// Registers the shared listener on the first call only, then writes a time-stamped line.
        /// The Indent and Unindent pair sets this line one level deeper than unindented Debug
        /// output, and AutoFlush pushes each line out at once.
        /// </summary>
        public static void WriteTrace(string sIN)
        {
            if (!Debug.Listeners.Contains(oTraceListener))
                Debug.Listeners.Add(oTraceListener);
            Debug.AutoFlush=true;
            Debug.Indent();
            Debug.WriteLine( DateTime.Now.ToLongTimeString() + " => " + sIN);
            Debug.Unindent();
        }

        /// <summary>
        /// Returns at once unless a KIMTools constructor has enabled the flag. The whole create,
        /// open, write and close sequence runs under the lock, so two threads never hold the file
        /// open together.
        /// </summary>
        public static void WriteToDebugFile(string sMessage)
        {
            if (!bWriteDebugInfo)
                return;                
                        
            try
            {
                lock (sychObj)
                {
                    CLogTextFile oLog = null;

                    oLog = new CLogTextFile();
                    OperatingSystem os = Environment.OSVersion;
                    Version osver = os.Version;
                    if (os.Platform == PlatformID.Win32NT)
                    {

                        // Major versions 3 to 5 log beside the application and 6 logs under the
                        // common application data folder; any other major version, or a non-NT
                        // platform, assigns no directory.
                        switch (osver.Major)
                        {
                            case 3: // Windows NT version 3.51
                            case 4: // Windows NT 4.0
                            case 5: // Windows 2000,XP,Server
                                {
                                    oLog.FileDirectory = AppDomain.CurrentDomain.BaseDirectory;
                                    break;
                                }

                            case 6: // Windows Vista, Windows 7
                                {
                                    oLog.FileDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                                    break;
                                }
                        }
                    }
                    oLog.FileName = "DebugInfo.txt";
                    oLog.AccessMode = CLogTextFile.eOpenMode.Write;
                    oLog.Open();
                    // Day, month, hour and seconds are not zero-padded, while milliseconds always
                    // use three digits.
                    string custFormat = "d-M-yyyy H:mm:s.fff";

                    oLog.WriteLine("Current Date/Time: " + DateTime.Now.ToString(custFormat));
                    oLog.WriteLine(sMessage + "\r\n");
                    oLog.Close();
                }
            }
            catch (Exception error)
            {
                // Any failure is rethrown with the original exception as InnerException.
                throw new Exception("WriteToDebugFile Exception: ", error);
            }
        }

        /// <summary>
        /// Uses the same version rule as WriteToDebugFile. For other major versions or platforms
        /// the ref argument is left unchanged, so the caller's initial value acts as the fallback.
        /// </summary>
        public static void GetLogFileDirByOSVersion(ref string directory)
        {
            OperatingSystem os = Environment.OSVersion;
            Version osver = os.Version;
            if (os.Platform == PlatformID.Win32NT)
            {

                switch (osver.Major)
                {
                    case 3: // Windows NT version 3.51
                    case 4: // Windows NT 4.0
                    case 5: // Windows 2000,XP,Server
                        {
                            directory = AppDomain.CurrentDomain.BaseDirectory;
                            break;
                        }

                    case 6: // Windows Vista, Windows 7
                        {
                            directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Finds the first null element. On a hit the loop ends without advancing i, so [a, null,
        /// null] returns true with idxFound 1; when nothing is found, idxFound keeps the caller's
        /// value.
        /// </summary>
        public static bool Verify4NullParams(ArrayList inParams, ref int idxFound)
        {
            int i = 0;
            bool bRet = false;
            while (i < inParams.Count && bRet == false)
            {
                if (inParams[i] == null)
                {
                    bRet = true;
                    idxFound = i;
                }
                else
                    i++;
            }
            return bRet;
        }

        /// <summary>
        /// Produces "Last, First"; a null part concatenates as an empty string.
        /// </summary>
        public static string MakeFullName(string lastName, string firstName)
        {
            string fullName = string.Empty;
            fullName = lastName;
            fullName = fullName + ", " + firstName;
            return fullName;
           
        }

        /// <summary>
        /// Produces "Last, First Middle". Only string.Empty suppresses the middle name, so a null
        /// midName still appends a trailing space.
        /// </summary>
        public static string MakeFullName(string lastName, string midName, string firstName)
        {
            string fullName = string.Empty;
            fullName = lastName;
            fullName = fullName + ", " + firstName;
            if (midName != string.Empty)
                fullName = fullName + " " + midName;
            return fullName;
        }

        /// <summary>
        /// True only when every character is a digit: "007" is true, while "-5", "1.5" and " 7" are
        /// false. A long digit string such as 20 digits also passes, although it exceeds the int
        /// range.
        /// </summary>
        public static bool IsNumeric(string s)
        {
            if (String.IsNullOrEmpty(s))
                return false;

            int i = 0;
            while (i < s.Length && Char.IsDigit(s, i))
            {
                i++;
            }

            //the string has only digits
            if (i == s.Length)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only DBNull maps to an empty string; a null reference passes the check, and ToString on
        /// it throws.
        /// </summary>
        public static string IsStringDBNull(Object obj)
        {
            if (obj != DBNull.Value)
                return obj.ToString();
            else
                return string.Empty;        
        }

        /// <summary>
        /// DBNull maps to 0; other values go through Convert.ToInt32, so "12" gives 12 and
        /// non-numeric text throws.
        /// </summary>
        public static int IsIntDBNull(Object obj)
        {
            if (obj != DBNull.Value)
                return Convert.ToInt32(obj);
            else
                return 0;
        }

        /// <summary>
        /// The conversion is to UInt16 even though the return type is uint, so values above 65535
        /// throw OverflowException.
        /// </summary>
        public static uint IsUInt16DBNull(Object obj)
        {
            if (obj != DBNull.Value)
                return Convert.ToUInt16(obj);
            else
                return 0;
        }

        public static uint IsUInt32DBNull(Object obj)
        {
            if (obj != DBNull.Value)
                return Convert.ToUInt32(obj);
            else
                return 0;
        }

        /// <summary>
        /// Convert.ToBoolean treats any nonzero number as true and accepts "True" or "False" text;
        /// DBNull maps to false.
        /// </summary>
        public static bool IsBitDBNull(Object obj)
        {
            if (obj != DBNull.Value)
                return Convert.ToBoolean(obj);
            else
                return false;
        }

        /// <summary>
        /// Fixed date to be used since SQL Server data type datetime can't handle a date less than 1/1/1753
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static DateTime IsDateTimeDBNull(Object obj)
        {
            if (obj != DBNull.Value)
                return Convert.ToDateTime(obj);
            else
                return new DateTime(2000,1,1,0,0,0);
        }

        /// <summary>
        /// Checks only the first table; rows in later tables are ignored.
        /// </summary>
        public static bool ValidateDataSet(DataSet inSet)
        {          
            return (inSet != null && inSet.Tables.Count > 0 && inSet.Tables[0].Rows.Count > 0);
        }

        /// <summary>
        /// True as soon as one table exists, even if every table is empty.
        /// </summary>
        public static bool ValidateDataSetOnly(DataSet inSet)
        {
            return (inSet != null && inSet.Tables.Count > 0);
        }

        /// <summary>
        /// True only when every table has at least one row. The loop stops at the first empty
        /// table: row counts 4, 0, 2 stop at index 1 and return false. A null DataSet or one with
        /// no tables also returns false.
        /// </summary>
        public static bool ValidateComplexDataSet(DataSet inSet)
        {
            bool rt = false;
            bool bSentinel = false;
            int i = 0;

            if (inSet != null)
            {
                if (inSet.Tables.Count > 0)
                {
                    do
                    {
                        if (inSet.Tables[i].Rows.Count <= 0)
                        {
                            bSentinel = true;
                        }

                        i++;
                    } while ((i < inSet.Tables.Count) && (bSentinel != true));


                    if (bSentinel == true)
                        //If any table in the dataset has a value of 0 in the row table
                        rt = false;
                    else
                        //All tables in the dataset have some rows in it.
                        rt = true;
                }
            }
            return rt;
        }

        /// <summary>
        /// True only for a non-null table holding at least one row.
        /// </summary>
        public static bool ValidateDataTable(DataTable inTable)
        {
            bool rt = false;
            if (inTable != null)
                if( inTable.Rows.Count > 0)
                    rt= true;
           
            return rt;
        }

        public string GetFileVersion()
        {
            return "To be Updated";
        }

        public string GetProductVersion()
        {
            return "To be Updated";
        }

        public string GetTopVersion()
        {
            return "To be Updated";
        }

        public string GetComputerName(string val)
        {
            return "To be Updated";
        }

        public string GetSqlServerName(string val)
        {
            return "To be Updated";
        }
        #endregion
    }
}
