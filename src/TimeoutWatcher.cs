using System;
using System.Collections;
using System.Threading;

namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Watches registered transactions and reports those whose time has run out.
    /// </summary>
    public class TimeoutWatcher
    {
        /// <summary>
        /// Receives the transaction number and user object of an entry whose deadline has passed;
        /// runs on the watcher thread.
        /// </summary>
        public delegate void MsgConsumerTimeoutCallbackHandler(uint RefTransNumber, object UserObject);
        /// <summary>
        /// Handlers are kept in the single field ae, so InitWatch calling it more than once stacks
        /// handlers rather than replacing them.
        /// </summary>
        private event MsgConsumerTimeoutCallbackHandler MsgConsumerTOCallback
        {
            add { ae += value; }
            remove { ae -= value; }
        }

        /// <summary>
        /// The singleton instance is stored here.
        /// </summary>
        private static volatile TimeoutWatcher instance = null;

        /// <summary>
        /// Private synchronisation object.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// This property is used to get the instance of this singleton.
        /// </summary>
        private static TimeoutWatcher Instance
        {
            get
            {
                // Use double-check locking to create 
                // and verify a synchronized threadsafe singleton pattern.
                if(instance == null)
                {
                    // No instance created yet?

                    // Protecting this statement with the private synchronisation object.
                    lock(syncRoot)
                    {
                        // Still no instance created?
                        if (instance == null)
                        {
                            // Create instance now!
                            instance = new TimeoutWatcher();
                        }
                    }
                }
                // Return instance
                return instance;
            }
        }

        public enum eGranularity
        {
            Seconds,
            Minutes,
            Hours
        }

        /// <summary>
        /// Setting this changes the check interval at once but only affects the deadline units of
        /// watches added afterwards; existing entries keep their computed end time.
        /// </summary>
        public static eGranularity Granularity
        {
            get { return Instance.eCurGranularity; }
            set
            {
                Instance.eCurGranularity = value;
                switch (Instance.eCurGranularity)
                {
                    case TimeoutWatcher.eGranularity.Hours:
                        // Hours means one check per hour, so an expired entry can wait up to an
                        // hour before its callback runs.
                        Instance.CheckEvery = 3600000;
                        break;
                    case TimeoutWatcher.eGranularity.Minutes:
                        Instance.CheckEvery = 60000;
                        break;
                    case TimeoutWatcher.eGranularity.Seconds:
                        Instance.CheckEvery = 1000;
                        break;
                }
            }
        }

        /// <summary>
        /// Holds syncRoot while adding, so it waits for RemoveWatch and for a scan of the watcher
        /// thread, which holds syncRoot too.
        /// </summary>
        public void AddListMessage(Object Message)
        {
            try
            {
                lock (syncRoot)
                {
                    RunTimeMessageCnt++;
                    // Waits until no scan or removal holds the add gate, then closes it for the
                    // duration of the Add.
                    manualAddListEvent.WaitOne(); manualAddListEvent.Reset();
                    Instance.TimeoutMsgsList.Add(Message);
                    manualAddListEvent.Set();
                    RunTimeMessageCnt--;
                }
            }
            catch (Exception ex)
            { if (LogEvent != null) LogEvent.LogError("AddListMessage failed: ", ex); }
        }

#pragma warning disable CS0414
        private static int RunTimeMessageCnt = 0;
#pragma warning restore CS0414

        private MsgConsumerTimeoutCallbackHandler ae = null;
        private LogMessages LogEvent = null;
        private Thread TimeoutMsgsListThreadID = null;
        private ArrayList TimeoutMsgsList = null;
        public string ListName = string.Empty;
        private ManualResetEvent manualWatchListEvent = new ManualResetEvent(true);
        private ManualResetEvent manualAddListEvent = new ManualResetEvent(true);
        private bool bStopThread = false;
        private eGranularity eCurGranularity = eGranularity.Minutes;
        private int CheckEvery = 60000; //every minute

        /// <summary>
        /// CTOR of the watcher (accessible only within the Singleton model!).
        /// </summary>
        private TimeoutWatcher()
        {
            TimeoutMsgsList = new ArrayList(512);

            ListName = "Timeout Watcher";
        }

        // To initialize the class at runtime
        //
        public static void InitWatch(MsgConsumerTimeoutCallbackHandler MessageConsumerTOHandler, ref LogMessages refLogEventHandler)
        {
            try
            {
                lock (syncRoot)
                {
                    Instance.LogEvent = refLogEventHandler;
                    // With a null handler every registered callback is dropped, yet the thread
                    // still starts and expired entries are silently discarded.
                    if (MessageConsumerTOHandler != null) Instance.MsgConsumerTOCallback += new MsgConsumerTimeoutCallbackHandler(MessageConsumerTOHandler);
                    else Instance.ae = null;
                    // Each call stops the thread of an earlier call and starts a new one.
                    Instance.StartWatchingTimeouts();
                }
            }
            catch (Exception ex)
            { if (Instance.LogEvent != null) Instance.LogEvent.LogError("InitWatch failed: ", ex); }
        }

        // To de-initialize the class at runtime
        //
        public static void Dispose()
        {
            //!!! WE Lock HERE 
            lock (syncRoot)
            {
                // The list is cleared after the thread is aborted, so pending watches are dropped
                // without callbacks.
                Instance.StopWatchingTimeouts();
                Instance.TimeoutMsgsList.Clear();
            }
        }

        /// <summary>
        /// Returns true only if an entry with this number was found and removed; only the first
        /// match is removed when numbers repeat.
        /// </summary>
        public static bool RemoveWatch(uint RefTransNumber)
        {
            bool RcVal = false;
            try
            {
                lock (syncRoot)
                {
                    Instance.manualAddListEvent.WaitOne();
                    // Blocks while the watcher thread is scanning, so removal never changes the
                    // list under its enumerator.
                    Instance.manualWatchListEvent.WaitOne(); Instance.manualWatchListEvent.Reset();
                    // look for the current RefTransNumber in the list of watched messages
                    TimeOutInfo tmpTOMsg;
                    int cnt = 0;
                    IEnumerator myEnumerator = Instance.TimeoutMsgsList.GetEnumerator();
                    while (Instance.TimeoutMsgsList.Count > cnt && !RcVal && myEnumerator.MoveNext())
                    {
                        tmpTOMsg = (TimeOutInfo)myEnumerator.Current;
                        // Check for match in the list of timeout-messages
                        if (tmpTOMsg.RefTransNumber == RefTransNumber)
                        { RcVal = true;
                          break; }
                        cnt++;
                    }
                    if (RcVal == true)
                    {
                        // If match, remove it from the list
                        Instance.manualAddListEvent.Reset();
                        // cnt is the index of the match because the loop breaks before
                        // incrementing it.
                        Instance.TimeoutMsgsList.RemoveAt(cnt);
                        Instance.manualAddListEvent.Set();
                    }
                    Instance.manualWatchListEvent.Set();
                }
                return RcVal;
            }
            catch (Exception ex)
            {
                if (Instance.LogEvent != null) Instance.LogEvent.LogError("RemoveWatch failed: ", ex);
                // Reopens the add gate on failure so later adds do not block forever.
                Instance.manualAddListEvent.Set();
                return false;
            }
        }

        /// <summary>
        /// DurationUnit is read in the current granularity: 5 with Minutes gives a deadline five
        /// minutes from now.
        /// </summary>
        public static void AddWatch(uint DurationUnit, uint RefTransNumber, Object UserObject)
        {
            try
            {
                TimeOutInfo tmpTOInfo = new TimeOutInfo();
                tmpTOInfo.Duration = DurationUnit;
                tmpTOInfo.RefTransNumber = RefTransNumber;
                // Local time is used, so a clock change shifts all pending deadlines.
                tmpTOInfo.EndDateTime = DateTime.Now;
                switch (Instance.eCurGranularity)
                {
                    case TimeoutWatcher.eGranularity.Hours:
                        tmpTOInfo.EndDateTime = tmpTOInfo.EndDateTime.AddHours(DurationUnit);
                        break;
                    case TimeoutWatcher.eGranularity.Minutes:
                        tmpTOInfo.EndDateTime = tmpTOInfo.EndDateTime.AddMinutes(DurationUnit);
                        break;
                    case TimeoutWatcher.eGranularity.Seconds:
                        tmpTOInfo.EndDateTime = tmpTOInfo.EndDateTime.AddSeconds(DurationUnit);
                        break;
                }
                tmpTOInfo.UserObj = UserObject;
                Object o = tmpTOInfo;
                Instance.AddListMessage(o);
            }
            catch (Exception ex)
            { if (Instance.LogEvent != null) Instance.LogEvent.LogError("AddWatch failed: ", ex); }
        }

        private void StopWatchingTimeouts()
        {
            try
            {
                //--- Stop the background thread
                //
                bStopThread = true;
                // Both gates are opened so no caller stays blocked once the thread stops.
                manualWatchListEvent.Set();
                manualAddListEvent.Set();
                if (TimeoutMsgsListThreadID != null)
                { TimeoutMsgsListThreadID.Abort();
                  TimeoutMsgsListThreadID = null; }
            }
            catch (Exception ex)
            {
                if (LogEvent != null) LogEvent.LogError("StopWatchingTimeouts failed: ", ex);
            }
        }

        private void StartWatchingTimeouts()
        {
            try
            {
                //--- Start the background thread
                //
                bStopThread = false;
                if (TimeoutMsgsListThreadID != null)
                    TimeoutMsgsListThreadID.Abort();
                TimeoutMsgsListThreadID = new Thread(new ThreadStart(WatchTimeOuts));
                TimeoutMsgsListThreadID.IsBackground = true;
                TimeoutMsgsListThreadID.Start();
            }
            catch (Exception ex)
            {
                if (LogEvent != null) LogEvent.LogError("StartWatchingTimeouts failed: ", ex);
            }
        }

        /// <summary>
        /// Thread loop: scans the list, fires and removes expired entries, then sleeps CheckEvery
        /// milliseconds.
        /// </summary>
        private void WatchTimeOuts()
        {
            try
            {
                TimeOutInfo tmpTOMsgInfo = new TimeOutInfo();
                int cnt;
                IEnumerator myEnumerator;
                bool bRes;
                do
                {
                    //!!! WE LOCK HERE !!! This Protective-Block MUST be as narrow as possible, 
                    //because RemoveWatch called from the main thread will hold until the lock is released
                    lock (syncRoot)
                    {
                        // Waits for both gates to be open before closing them, excluding
                        // RemoveWatch and AddListMessage for the whole scan.
                        manualWatchListEvent.WaitOne();      // Proper initialization of both manual events
                        manualAddListEvent.WaitOne();
                        manualWatchListEvent.Reset();       // makes sure RemoveWatch doesn't interfere memory corruption
                        manualAddListEvent.Reset();

                        cnt = 0;
                        myEnumerator = Instance.TimeoutMsgsList.GetEnumerator();
                        bRes = myEnumerator.MoveNext();
                        while (Instance.TimeoutMsgsList.Count > cnt && bRes)
                        {
                            tmpTOMsgInfo = (TimeOutInfo)myEnumerator.Current;
                            // Check for match in the list of timeout-messages
                            if (tmpTOMsgInfo.EndDateTime > DateTime.Now)        // Ignore all firm-instances that haven't reached their EOL yet ...
                            { bRes = myEnumerator.MoveNext();
                              cnt++;
                            }
                            else
                            {                                                   // For those that are, do something before removing ...
                                // If match, remove it from the list, invoke the timeout-delegate and restart
                                // the traversal of the list up to the point this instance was (it could have been removed by another thread)
                                Instance.TimeoutMsgsList.RemoveAt(cnt);
                                // The callback runs with both gates open, so it may call RemoveWatch
                                // or AddWatch; a callback that throws is logged and the scan goes on.
                                manualAddListEvent.Set();
                                manualWatchListEvent.Set();
                                try
                                { if (Instance.ae != null) Instance.ae(tmpTOMsgInfo.RefTransNumber, tmpTOMsgInfo.UserObj); }
                                catch (Exception ex)
                                { if (LogEvent != null) LogEvent.LogError("Timeout callback failed: ", ex); }
                                manualWatchListEvent.Reset();
                                manualAddListEvent.Reset();
                                if (Instance.TimeoutMsgsList.Count > cnt)
                                { myEnumerator = Instance.TimeoutMsgsList.GetEnumerator(cnt, Instance.TimeoutMsgsList.Count - cnt);
                                  bRes = myEnumerator.MoveNext();
                                }
                            }
                        }
                        manualAddListEvent.Set();
                        manualWatchListEvent.Set();
                    }
                    Thread.Sleep(CheckEvery);
                }
                while (!bStopThread);
            }
            catch
            {
                // the timeout-watcher has to be cancelled
                manualAddListEvent.Set();
                manualWatchListEvent.Set();
            }
        }

    /// <summary>
    /// The instance lives in a static field, so the finalizer only runs at process shutdown.
    /// </summary>
    ~TimeoutWatcher()
        {
            Dispose();
        }
    } // CLASS END TimeoutWatcher

} // NAMESPACE END
