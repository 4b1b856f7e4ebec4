using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Symelor.Framework.Toolbox;

namespace Example
{
    class Program
    {
        static ManualResetEvent oLineRead = new ManualResetEvent(false);
        static ManualResetEvent oWatchExpired = new ManualResetEvent(false);

        static bool OnConnect(Server serv, ClientInfo oClient)
        {
            //--- a message first, then lines
            oClient.MessageType = MessageType.CodeAndLength;
            oClient.OnReadMessage += OnReadMessage;
            oClient.OnRead += OnRead;
            return true;
        }

        static void OnReadMessage(ClientInfo ci, uint code, byte[] bytes, int len)
        {
            Console.WriteLine("Server received message " + code + ": " + Encoding.UTF8.GetString(bytes, 0, len));
            ci.MessageType = MessageType.EndMarker;
        }

        static void OnRead(ClientInfo ci, string text)
        {
            Console.WriteLine("Server received line: " + text);
            oLineRead.Set();
        }

        static void OnTimeout(uint RefTransNumber, object UserObject)
        {
            Console.WriteLine("Watch " + RefTransNumber + " expired: " + UserObject);
            oWatchExpired.Set();
        }

        static void Main(string[] args)
        {
            //--- TCP messaging on loopback
            Server oServer = new Server(0, OnConnect);
            Socket oSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            oSocket.Connect(IPAddress.Loopback, oServer.Port);
            ClientInfo oClient = new ClientInfo(oSocket);
            oClient.SendMessage(7, Encoding.UTF8.GetBytes("room 101"));
            oClient.MessageType = MessageType.EndMarker;
            oClient.Send("check-in done");
            oLineRead.WaitOne(10000);
            oClient.Close();
            oServer.Close();

            //--- timeout watcher
            TimeoutWatcher.Granularity = TimeoutWatcher.eGranularity.Seconds;
            LogMessages oLog = new LogMessages("Example.log");
            TimeoutWatcher.InitWatch(OnTimeout, ref oLog);
            TimeoutWatcher.AddWatch(1, 1, "transaction one");
            TimeoutWatcher.AddWatch(1, 2, "transaction two");
            Console.WriteLine("RemoveWatch(2): " + TimeoutWatcher.RemoveWatch(2));
            oWatchExpired.WaitOne(10000);
            TimeoutWatcher.Dispose();

            //--- debug file, switched on by WriteDebugInfoFile in App.config
            new KIMTools();
            KIMTools.WriteToDebugFile("Example ran");
            string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DebugInfo.txt");
            Console.WriteLine(strFile + " holds \"Example ran\": " + File.ReadAllText(strFile).Contains("Example ran"));
        }
    }
}
