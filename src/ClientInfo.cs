using System.Net.Sockets;

namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Called when a server accepts a client; the bool result is for the handler to decide.
    /// </summary>
    public delegate bool ClientConnect(Server serv, ClientInfo new_client);

    /// <summary>
    /// Framing kinds for received data, matching the ConnectionRead, ConnectionReadBytes and
    /// ConnectionReadMessage callbacks.
    /// </summary>
    public enum MessageType
    {
        Unmessaged,
        EndMarker,
        Length,
        CodeAndLength
    }

    public enum ClientDirection
    {
        In,
        Out,
        Left,
        Right,
        Both
    }

    public delegate void ConnectionRead(ClientInfo ci, string text);
    public delegate void ConnectionReadBytes(ClientInfo ci, byte[] bytes, int len);
    /// <summary>
    /// code carries the message code used with CodeAndLength framing; len gives the valid bytes.
    /// </summary>
    public delegate void ConnectionReadMessage(ClientInfo ci, uint code, byte[] bytes, int len);
    public delegate void ConnectionClosed(ClientInfo ci);
}
