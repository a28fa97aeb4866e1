/*
 * Wraps a TCP client socket that receives length-prefixed ASCII messages. Connect waits up to 5
 * seconds and then calls OnConnected. OnConnected resets the framing state and starts a receive
 * loop in which OnDataReceived passes each chunk to parseData and re-arms the receive. parseData
 * reads a two-byte big-endian length, collects that many bytes across chunks, and raises
 * OnResponseReceived for each complete message; leftover bytes start the next message. Failures
 * inside Connect are written to the console rather than thrown, while receive-path socket errors
 * raise OnSocketError.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.BOCA
{
    public class TCPSocket2 : IDisposable
    {
        public delegate void ResponseReceived(string data);
        public delegate void SocketConnected();
        public delegate void SocketError(Exception exception);

        public event ResponseReceived OnResponseReceived;
        public event SocketConnected OnSocketConnected;
        public event SocketError OnSocketError;

        private Socket _socket;
        private byte[] _receivedDataBuffer;

        public void Connect(IPEndPoint serverEndPoint)
        {
            try
            {
                new SocketPermission(NetworkAccess.Accept, TransportType.Tcp, "", SocketPermission.AllPorts);
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                var result = _socket.BeginConnect(serverEndPoint, null, _socket);
                // The wait result is ignored, and only _socket.Connected decides success.
                result.AsyncWaitHandle.WaitOne(5000, true);

                if (_socket.Connected)
                {
                    OnConnected(result);
                }
                else
                {
                    // AsyncState is the _socket passed to BeginConnect, so the first branch closes
                    // that socket.
                    var socket = (Socket)result.AsyncState;
                    if (socket != null)
                    {
                        socket.Close();
                        socket.Dispose();
                    } else
                    {
                        _socket.Close();
                        _socket.Dispose();
                    }
                    // The catch below only logs this exception. A caller learns of a failed
                    // connect only because OnSocketConnected does not fire.
                    throw new ApplicationException("Failed to connect server.");
                }
            }
            catch (SocketException ex)
            {
                System.Console.WriteLine("SOCKET EX >>> " + ex.ErrorCode.ToString());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SOCKET EX >>> " + ex.Message);
            }

        }
        /// <summary>
        /// Called directly by Connect after the wait, not as a BeginConnect callback. EndConnect
        /// completes the connect started there.
        /// </summary>
        private void OnConnected(IAsyncResult Result)
        {
            System.Console.WriteLine("Socket OnConnected");
            var socket = (Socket)Result.AsyncState;
            try
            {
                if (!socket.Connected)
                { return; }
                    

                socket.EndConnect(Result);
                if (socket.Connected)
                {
                    this._receivedDataBuffer = new byte[socket.ReceiveBufferSize];
                    // The framing state is reset before the first receive, so bytes left from an
                    // earlier connection cannot join new ones.
                    incomingMessageLength = 0;
                    incomingMessageReceived = 0;
                    incomingMessage = null;
                    pendingPrefixByte = -1;
                    socket.BeginReceive(_receivedDataBuffer, 0, _receivedDataBuffer.Length, SocketFlags.None, OnDataReceived, socket);
                    // The event fires after the first receive is posted, so data may arrive before
                    // connected handlers have run.
                    OnSocketConnected?.Invoke();
                }
            }
            catch (SocketException ex)
            {
              System.Console.WriteLine("SOCKET EX >>> " + ex.ErrorCode.ToString());
                OnSocketError?.Invoke(ex);
            }
        }

        private void OnDataReceived(IAsyncResult Result)
        {
            Console.WriteLine("Received Socket 2: " + DateTime.Now.ToString("hh.mm.ss.fff"));

            var socket = (Socket)Result.AsyncState;
            if (socket.Connected)
            {
                try
                {
                    // A length of 0 means the peer closed the connection. The loop then stops
                    // without re-arming and without raising any event.
                    int length = socket.EndReceive(Result);
                    if (length > 0)
                    {
                        parseData(_receivedDataBuffer.Take(length).ToArray());
                        // The same buffer is reused, which is possible because Take/ToArray has
                        // already copied the chunk before it is refilled.
                        socket.BeginReceive(_receivedDataBuffer, 0, _receivedDataBuffer.Length, SocketFlags.None, OnDataReceived, socket);
                    }
                }
                catch (SocketException ex)
                {
                    System.Console.WriteLine("SOCKET EX >>> " + ex.ErrorCode.ToString());
                    OnSocketError?.Invoke(ex);
                }
                catch (ObjectDisposedException Ex)
                { Console.WriteLine("disposed ex >>> " + Ex.Message); }
            }
            else
            {
                // When the socket is no longer connected, a partly received message is dropped.
                incomingMessageLength = 0;
                incomingMessageReceived = 0;
                incomingMessage = null;
            }
        }


        /// <summary>
        /// When incomingMessageLength is 0, no message is in progress. pendingPrefixByte holds the
        /// first length byte when a chunk ended right after it, and is -1 otherwise.
        /// </summary>
        int incomingMessageLength = 0;
        int incomingMessageReceived = 0;
        byte[] incomingMessage = null;
        int pendingPrefixByte = -1;

        private void parseData(byte[] input_data)
        {
            if (input_data.Length == 0) { return;}
            byte[] data;
            if (incomingMessageLength == 0)
            {
                // A prefix split across chunks is completed from the byte held back from the
                // previous chunk.
                if (pendingPrefixByte >= 0)
                {
                    input_data = new[] { (byte)pendingPrefixByte }.Concat(input_data).ToArray();
                    pendingPrefixByte = -1;
                }
                // A lone byte cannot form the two-byte prefix, so it is held until the next chunk.
                if (input_data.Length == 1) { pendingPrefixByte = input_data[0]; return; }
                // The prefix is big-endian; for example, bytes 0x01 0x2C give 256*1 + 44 = 300
                // message bytes.
                incomingMessageLength = 256*input_data[0] + input_data[1];
                data = input_data.Skip(2).ToArray();
                incomingMessage = new byte[incomingMessageLength];
            }
            else
            {
                data = input_data;
            }

            // A chunk holding only the prefix waits for the body in the next chunk. With a length
            // of 0, the next chunk is again read as a prefix.
            if (data.Length == 0) {return;}
            // Takes no more than the bytes still missing. For example, with 300 expected, 250
            // received and a 100-byte chunk, 50 are copied and 50 are left for the next message.
            int taken = Math.Min(incomingMessageLength - incomingMessageReceived, data.Length);
            Array.Copy(data, 0, incomingMessage, incomingMessageReceived, taken);
            incomingMessageReceived += taken;

            data = data.Skip(taken).ToArray();

            // A length of 0 followed by more bytes in the same chunk matches here at once and
            // raises an empty message.
            if (incomingMessageReceived == incomingMessageLength)
            {
                // ASCII decoding turns bytes above 127 into '?'.
                string message = Encoding.ASCII.GetString(incomingMessage, 0, incomingMessage.Length);
                incomingMessage = null;
                incomingMessageLength = 0;
                incomingMessageReceived = 0;
                Console.WriteLine("OnResponse:" + message);
                OnResponseReceived?.Invoke(message);
            }
            if (data.Length != 0)
            {
                // The recursion handles several messages arriving in one chunk, one message per
                // level.
                parseData(data);
            }
        }

        byte[] _sentDataBuffer;
        public void SendData(byte[] Data)
        {
            // Connect must have created a socket first. If the socket is not connected, the data
            // is dropped without an error.
            if (_socket.Connected)
            {
                _sentDataBuffer = Data;
                _socket.BeginSend(_sentDataBuffer, 0, _sentDataBuffer.Length, SocketFlags.None, OnDataSent, _socket);
            }
        }

        private void OnDataSent(IAsyncResult Result)
        {
            Console.WriteLine("Sent: " + DateTime.Now.ToString("hh.mm.ss.fff"));
            Socket socket = (Socket)Result.AsyncState;
            try
            {
                socket.EndSend(Result);
            }
            catch (SocketException ex)
            {
                System.Console.WriteLine("SOCKET EX >>> " + ex.ErrorCode.ToString());
            }
            catch (ObjectDisposedException){ }
        }

        public void Dispose()
        {
            // A connected socket is shut down in both directions before closing. Otherwise it is
            // only closed, and any error is ignored.
            if (_socket?.Connected ?? false)
            {
                _socket?.Shutdown(SocketShutdown.Both);
                _socket.Close();
            } else
            {
                if (_socket != null)
                {
                    try
                    {
                        _socket.Close();
                    } catch (Exception)
                    {
                        
                    }
                }
            }
        }
    }
}
