// Stand-in for the Nito.Async socket library (not served): TCP sockets on System.Net.Sockets whose
// asynchronous operations report their completion as events, raised on the synchronization
// context of the thread that created the socket where it has one (the UI thread of a form), else
// on a worker thread. Writes and shutdowns on one socket run in the order they were asked for.
// After Close or AbortiveClose a socket raises no more events. SocketPacketProtocol frames each
// packet with a 4-byte little-endian length; a zero length is a keepalive and is not delivered.
// Written from its callers only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Nito.Async.Sockets
{
    /// <summary>
    /// Raises a socket's events in the order they happened, on its context where it has one.
    /// Each post runs the oldest waiting event, because Mono's Windows Forms context may run
    /// posts out of order.
    /// </summary>
    internal sealed class EventQueue
    {
        private readonly SynchronizationContext context;
        private readonly Queue<Action> waiting = new Queue<Action>();

        internal EventQueue(SynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>Set by Close: no more events are raised.</summary>
        internal volatile bool Closed;

        internal void Raise(Action raise)
        {
            if (context == null)
            {
                if (!Closed) raise();
                return;
            }
            lock (waiting)
            {
                waiting.Enqueue(raise);
            }
            context.Post(_ =>
            {
                Action next;
                lock (waiting)
                {
                    next = waiting.Dequeue();
                }
                if (!Closed) next();
            }, null);
        }
    }

    /// <summary>What the connected sockets of both ends share.</summary>
    public abstract class TcpSocketBase
    {
        private readonly object queueLock = new object();
        private Task queue = Task.FromResult(0);

        internal TcpSocketBase(SynchronizationContext context)
        {
            Events = new EventQueue(context);
        }

        internal EventQueue Events { get; }

        internal Socket Socket { get; set; }

        public IPEndPoint RemoteEndPoint { get; internal set; }

        public event Action<AsyncCompletedEventArgs> WriteCompleted;

        public event Action<AsyncCompletedEventArgs> ShutdownCompleted;

        /// <summary>Stops sending once the queued writes are done; the other end then reads the end of the stream.</summary>
        public void ShutdownAsync()
        {
            Enqueue(() => Socket.Shutdown(SocketShutdown.Send), e => ShutdownCompleted?.Invoke(e), null);
        }

        public void Close()
        {
            Events.Closed = true;
            Socket?.Close();
        }

        /// <summary>Closes at once with a reset, dropping unsent data.</summary>
        public void AbortiveClose()
        {
            Events.Closed = true;
            if (Socket != null)
            {
                Socket.LingerState = new LingerOption(true, 0);
                Socket.Close();
            }
        }

        internal void WriteAsync(byte[] data, object state)
        {
            Enqueue(() =>
            {
                for (int sent = 0; sent < data.Length;)
                {
                    sent += Socket.Send(data, sent, data.Length - sent, SocketFlags.None);
                }
            }, e => WriteCompleted?.Invoke(e), state);
        }

        private void Enqueue(Action work, Action<AsyncCompletedEventArgs> completed, object state)
        {
            lock (queueLock)
            {
                queue = queue.ContinueWith(_ =>
                {
                    Exception error = null;
                    try
                    {
                        work();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    Events.Raise(() => completed(new AsyncCompletedEventArgs(error, false, state)));
                }, TaskScheduler.Default);
            }
        }
    }

    /// <summary>The connection that a ServerTcpSocket accepted.</summary>
    public sealed class ServerChildTcpSocket : TcpSocketBase
    {
        internal ServerChildTcpSocket(Socket socket, SynchronizationContext context) : base(context)
        {
            Socket = socket;
            RemoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
        }
    }

    public sealed class ClientTcpSocket : TcpSocketBase
    {
        public ClientTcpSocket() : base(SynchronizationContext.Current)
        {
        }

        public event Action<AsyncCompletedEventArgs> ConnectCompleted;

        public void ConnectAsync(IPAddress address, int port)
        {
            Socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            RemoteEndPoint = new IPEndPoint(address, port);
            Socket.BeginConnect(RemoteEndPoint, result =>
            {
                Exception error = null;
                try
                {
                    Socket.EndConnect(result);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                Events.Raise(() => ConnectCompleted?.Invoke(new AsyncCompletedEventArgs(error, false, null)));
            }, null);
        }
    }

    /// <summary>Listens on a port of every local address and accepts connections one AcceptAsync at a time.</summary>
    public sealed class ServerTcpSocket : IDisposable
    {
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly EventQueue events;
        private Socket listener;

        public ServerTcpSocket()
        {
            events = new EventQueue(context);
        }

        public event Action<AsyncResultEventArgs<ServerChildTcpSocket>> AcceptCompleted;

        public void Bind(int port)
        {
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Lets the server bind again at once after a restart while old connections linger.
            listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Bind(new IPEndPoint(IPAddress.Any, port));
            listener.Listen(16);
        }

        public void AcceptAsync()
        {
            listener.BeginAccept(result =>
            {
                AsyncResultEventArgs<ServerChildTcpSocket> args;
                try
                {
                    args = new AsyncResultEventArgs<ServerChildTcpSocket>(new ServerChildTcpSocket(listener.EndAccept(result), context));
                }
                catch (Exception ex)
                {
                    args = new AsyncResultEventArgs<ServerChildTcpSocket>(ex);
                }
                events.Raise(() => AcceptCompleted?.Invoke(args));
            }, null);
        }

        public void Close()
        {
            events.Closed = true;
            listener?.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>
    /// Reads length-prefixed packets from a connected socket after Start. PacketArrived gets each
    /// packet, a null Result when the other end closed the connection, or the Error that stopped
    /// the reading.
    /// </summary>
    public class SocketPacketProtocol
    {
        private readonly TcpSocketBase socket;

        public SocketPacketProtocol(TcpSocketBase socket)
        {
            this.socket = socket;
        }

        public event Action<AsyncResultEventArgs<byte[]>> PacketArrived;

        public void Start()
        {
            new Thread(Read) { IsBackground = true, Name = "SocketPacketProtocol" }.Start();
        }

        public static void WritePacketAsync(TcpSocketBase socket, byte[] packet, object state = null)
        {
            byte[] data = new byte[4 + packet.Length];
            BitConverter.GetBytes(packet.Length).CopyTo(data, 0);
            packet.CopyTo(data, 4);
            socket.WriteAsync(data, state);
        }

        public static void WriteKeepaliveAsync(TcpSocketBase socket)
        {
            socket.WriteAsync(new byte[4], null);
        }

        private void Read()
        {
            try
            {
                while (true)
                {
                    byte[] prefix = ReadFully(4);
                    if (prefix == null)
                    {
                        Deliver(new AsyncResultEventArgs<byte[]>((byte[])null));
                        return;
                    }
                    int length = BitConverter.ToInt32(prefix, 0);
                    if (length == 0)
                    {
                        continue;
                    }
                    Deliver(new AsyncResultEventArgs<byte[]>(ReadFully(length) ?? throw new SocketException((int)SocketError.ConnectionReset)));
                }
            }
            catch (Exception ex)
            {
                Deliver(new AsyncResultEventArgs<byte[]>(ex));
            }
        }

        /// <summary>Reads count bytes; null when the stream ends before the first of them.</summary>
        private byte[] ReadFully(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = socket.Socket.Receive(buffer, read, count - read, SocketFlags.None);
                if (n == 0)
                {
                    if (read == 0) return null;
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                read += n;
            }
            return buffer;
        }

        private void Deliver(AsyncResultEventArgs<byte[]> args)
        {
            socket.Events.Raise(() => PacketArrived?.Invoke(args));
        }
    }
}
