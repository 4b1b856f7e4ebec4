using System;
using System.Net;
using System.Net.Sockets;

namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Listens on a port of this machine and hands each accepted connection, as a ClientInfo, to
    /// the ClientConnect handler: true starts receiving on it, false closes it.
    /// </summary>
    public class Server
    {
        private Socket oListener = null;
        private ClientConnect oConnect = null;

        /// <param name="port">0: a free port that the system picks, read back from Port</param>
        public Server(int port, ClientConnect connect)
        {
            oConnect = connect;
            oListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            oListener.Bind(new IPEndPoint(IPAddress.Any, port));
            oListener.Listen(100);
            oListener.BeginAccept(new AsyncCallback(AcceptCallback), null);
        }

        public int Port
        {
            get { return ((IPEndPoint)oListener.LocalEndPoint).Port; }
        }

        public void Close()
        {
            oListener.Close();
        }

        private void AcceptCallback(IAsyncResult ar)
        {
            ClientInfo oClient = null;
            try
            {
                oClient = new ClientInfo(oListener.EndAccept(ar));
                oListener.BeginAccept(new AsyncCallback(AcceptCallback), null);
            }
            catch
            {
                //the listener is closed
            }
            if (oClient == null)
                return;

            if (oConnect(this, oClient))
                oClient.BeginReceive();
            else
                oClient.Close();
        }
    }
}
