/*
 * Wraps one socket so that sends are framed by MessageType and received bytes are cut back into
 * whole pieces, however TCP splits or joins them. Send picks the framing and Write joins the parts
 * into a single socket write under a lock on the socket. Receiving starts only when BeginReceive
 * is called: each ReceiveCallback appends to a pending buffer, lets ReadPiece raise an event per
 * complete piece, keeps the leftover and re-arms the receive. An empty or failed read leads to
 * Close, which runs its body once and then raises OnClose.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace Symelor.Framework.Toolbox
{
    public delegate bool ClientConnect(Server serv, ClientInfo new_client);

    public enum MessageType
    {
        /// <summary>
        /// Raw bytes: each receive is handed on as it arrives, with no piece boundaries.
        /// </summary>
        Unmessaged,
        /// <summary>
        /// Each piece ends with Delimiter, encoded as UTF-8.
        /// </summary>
        EndMarker,
        /// <summary>
        /// Each piece is preceded by its length as a 4-byte int in BitConverter's machine byte
        /// order.
        /// </summary>
        Length,
        /// <summary>
        /// Each piece is preceded by a 4-byte code and then a 4-byte length.
        /// </summary>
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

    /// <summary>
    /// One connected socket: frames what is sent by MessageType and raises the read events for
    /// what is received, however TCP splits or joins the writes.
    /// </summary>
    public class ClientInfo
    {
        private Socket oSocket = null;
        /// <summary>
        /// Target of a single receive; it is copied into arrPending straight away, so it can be
        /// reused for the next receive.
        /// </summary>
        private byte[] arrReceived = new byte[8192];
        /// <summary>
        /// Bytes received but not yet used by a whole piece; nPending counts them from index 0, and
        /// the array grows when needed.
        /// </summary>
        private byte[] arrPending = new byte[8192];
        private int nPending = 0;
        /// <summary>
        /// Set under sychObj so that concurrent Close calls run the shutdown only once.
        /// </summary>
        private bool bClosed = false;
        private object sychObj = new Object();

        public MessageType MessageType = MessageType.Unmessaged;
        /// <summary>
        /// End marker of the EndMarker framing.
        /// </summary>
        public string Delimiter = "\n";

        public event ConnectionRead OnRead;
        public event ConnectionReadBytes OnReadBytes;
        public event ConnectionReadMessage OnReadMessage;
        public event ConnectionClosed OnClose;

        public ClientInfo(Socket sock)
        {
            oSocket = sock;
        }

        public void BeginReceive()
        {
            try
            {
                oSocket.BeginReceive(arrReceived, 0, arrReceived.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), null);
            }
            catch
            {
                Close();
            }
        }

        public void Send(string text)
        {
            Send(Encoding.UTF8.GetBytes(text));
        }

        public void Send(byte[] bytes)
        {
            switch (MessageType)
            {
                case MessageType.EndMarker:
                    Write(bytes, Encoding.UTF8.GetBytes(Delimiter));
                    break;
                case MessageType.Length:
                    // Sending 3 bytes writes 4 length bytes holding 3, followed by the 3 bytes: 7
                    // bytes in one write.
                    Write(BitConverter.GetBytes(bytes.Length), bytes);
                    break;
                case MessageType.CodeAndLength:
                    // Send always uses code 0; call SendMessage to give a code.
                    SendMessage(0, bytes);
                    break;
                default:
                    Write(bytes);
                    break;
            }
        }

        public void SendMessage(uint code, byte[] bytes)
        {
            Write(BitConverter.GetBytes(code), BitConverter.GetBytes(bytes.Length), bytes);
        }

        public void Close()
        {
            lock (sychObj)
            {
                if (bClosed)
                    return;
                bClosed = true;
            }
            try
            {
                oSocket.Shutdown(SocketShutdown.Both);
            }
            catch
            {
                //the other end may be gone already
            }
            // Reached even when Shutdown threw, so the socket is released either way.
            oSocket.Close();
            if (OnClose != null)
                OnClose(this);
        }

        private void Write(params byte[][] arrParts)
        {
            //--- join the parts, so that one message goes out in one write
            int nLength = 0;
            foreach (byte[] arrPart in arrParts)
                nLength += arrPart.Length;
            byte[] arrAll = new byte[nLength];
            nLength = 0;
            foreach (byte[] arrPart in arrParts)
            {
                Buffer.BlockCopy(arrPart, 0, arrAll, nLength, arrPart.Length);
                nLength += arrPart.Length;
            }
            // Locking on the socket keeps whole messages from two threads from interleaving on the
            // wire.
            lock (oSocket)
            {
                oSocket.Send(arrAll);
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            int nRead = 0;
            try
            {
                nRead = oSocket.EndReceive(ar);
            }
            catch
            {
                //closed here or reset by the other end
            }
            // nRead stays 0 when EndReceive throws, so an orderly end by the peer and a failure
            // both close.
            if (nRead <= 0)
            {
                Close();
                return;
            }

            //--- keep what is received behind what is still pending
            if (nPending + nRead > arrPending.Length)
                Array.Resize(ref arrPending, Math.Max(arrPending.Length * 2, nPending + nRead));
            Buffer.BlockCopy(arrReceived, 0, arrPending, nPending, nRead);
            nPending += nRead;

            //--- raise an event for each whole piece; MessageType is read again for each one
            int nPos = 0;
            // Starts at 1 so that the loop runs at least once; a 0 from ReadPiece means the next
            // piece is still incomplete.
            int nUsed = 1;
            while (nUsed > 0 && nPending > nPos)
            {
                nUsed = ReadPiece(nPos);
                nPos += nUsed;
            }
            // Moves the unused tail to the front: with 10 pending and 7 used, 3 bytes move to
            // index 0 and nPending becomes 3.
            Buffer.BlockCopy(arrPending, nPos, arrPending, 0, nPending - nPos);
            nPending -= nPos;
            // Re-armed only after all events have run, so handlers never overlap on this
            // connection.
            BeginReceive();
        }

        /// <summary>
        /// Raises the event for the piece that starts at nPos; returns the bytes it takes, 0 while
        /// the piece is not whole yet.
        /// </summary>
        private int ReadPiece(int nPos)
        {
            int nAvailable = nPending - nPos;
            int nLength;
            switch (MessageType)
            {
                case MessageType.EndMarker:
                    byte[] arrMarker = Encoding.UTF8.GetBytes(Delimiter);
                    // For Delimiter "\n" and pending "ab\ncd", OnRead gets "ab", 3 is returned and
                    // "cd" waits for more bytes.
                    for (int i = nPos; i + arrMarker.Length <= nPending; i++)
                    {
                        int j = 0;
                        while (j < arrMarker.Length && arrPending[i + j] == arrMarker[j])
                            j++;
                        if (j == arrMarker.Length)
                        {
                            if (OnRead != null)
                                OnRead(this, Encoding.UTF8.GetString(arrPending, nPos, i - nPos));
                            return i + arrMarker.Length - nPos;
                        }
                    }
                    return 0;
                case MessageType.Length:
                    // The length is read only once 4 bytes exist; a length of 5 with 7 bytes
                    // available needs 9, so 0 is returned.
                    if (nAvailable < 4 || nAvailable - 4 < (nLength = BitConverter.ToInt32(arrPending, nPos)))
                        return 0;
                    if (OnReadBytes != null)
                        OnReadBytes(this, Copy(nPos + 4, nLength), nLength);
                    return 4 + nLength;
                case MessageType.CodeAndLength:
                    // The code sits at nPos and the length at nPos + 4; the payload is complete
                    // only when 8 + length bytes are available.
                    if (nAvailable < 8 || nAvailable - 8 < (nLength = BitConverter.ToInt32(arrPending, nPos + 4)))
                        return 0;
                    if (OnReadMessage != null)
                        OnReadMessage(this, BitConverter.ToUInt32(arrPending, nPos), Copy(nPos + 8, nLength), nLength);
                    return 8 + nLength;
                default:
                    // Takes everything available, so the loop in ReceiveCallback ends after this
                    // piece.
                    if (OnReadBytes != null)
                        OnReadBytes(this, Copy(nPos, nAvailable), nAvailable);
                    return nAvailable;
            }
        }

        /// <summary>
        /// Handlers get their own array, because arrPending is shifted and overwritten by later
        /// receives.
        /// </summary>
        private byte[] Copy(int nPos, int nLength)
        {
            byte[] arrBytes = new byte[nLength];
            Buffer.BlockCopy(arrPending, nPos, arrBytes, 0, nLength);
            return arrBytes;
        }
    }

    public delegate void ConnectionRead(ClientInfo ci, string text);
    /// <summary>
    /// len equals bytes.Length every time ClientInfo raises this.
    /// </summary>
    public delegate void ConnectionReadBytes(ClientInfo ci, byte[] bytes, int len);
    public delegate void ConnectionReadMessage(ClientInfo ci, uint code, byte[] bytes, int len);
    public delegate void ConnectionClosed(ClientInfo ci);
}
